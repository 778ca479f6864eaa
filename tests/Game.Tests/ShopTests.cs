using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// Shop, gem shop and weapon craft: each job driven through its windows the way a click would, then their rules.
public class ShopTests
{
	// The title's first launch: a new player on the server (API 22), then the first unit in the save.
	static void NewPlayer(string scene)
	{
		// Clearing PlayerPrefs drops the previous test's save, so each test starts as a first
		// launch.
		PlayerPrefs.DeleteAll();
		GameHost.Load(scene);
		Host.Step(1);
		UserLegionData.Get().Init();
		// Every money assertion below counts from these 1000 silver.
		UserLegionData.Get().setMoneyHand(1000);
		ConnectObject.exec_check_word_name = "tester";
		ConnectObject connect = ConnectObject.createObject(new GameObject("entry"), 22, null, null, false);
		Wait(connect.checkFinish, "new player");
		UserLegionData.Get().firstUnit();
		UserLegionData.Get().Save(false);
		// Reloading after the save lets the scene start from the registered player and first unit,
		// not from the blank state it first loaded with.
		GameHost.Load(scene);
	}

	// What NGUI's camera sends on a tap.
	static void Press(GameObject go)
	{
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Host.Step(1);
	}

	static T Field<T>(object owner, string name)
	{
		// Walks up the base types because GetField on a derived type does not return private
		// fields declared by its bases.
		for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return (T)f.GetValue(owner);
		}
		throw new KeyNotFoundException(name);
	}

	// Steps frames until the condition holds; a server answer takes real time, so each frame also waits a little.
	static void Wait(System.Func<bool> condition, string what)
	{
		// 20 simulated seconds is 1200 frames. With the 2 ms sleep each frame, a failed wait costs
		// at least about 2.4 s of real time before the TimeoutException.
		GameHost.StepUntil(() => { System.Threading.Thread.Sleep(2); return condition(); }, 20, what);
	}

	static string State(object owner)
	{
		return Field<object>(owner, "state").ToString();
	}

	static void Until(object owner, string state)
	{
		Wait(() => State(owner) == state, owner.GetType().Name + " " + state);
	}

	// Answers the window's open select window (0: yes).
	static void Confirm(object owner, int button)
	{
		// Half a simulated second passes before the tap, so the select window and its buttons
		// exist when FindChild looks for them.
		Host.Step(30);
		SelectWindow window = Field<SelectWindow>(owner, "selectWindow");
		Press(window.transform.FindChild(button == 0 ? "ButtonYes" : "ButtonNo").gameObject);
	}

	static ShopItemBuyListWindow OpenBuyList()
	{
		SceneShopManager shop = GameObject.Find("SceneShopManager").GetComponent<SceneShopManager>();
		// The buy button field is set only once the shop menu is built, so its presence is what
		// the wait checks.
		GameHost.StepUntil(() => Field<CommonButton>(shop, "buttonBuy") != null, 5, "shop menu");
		Host.Step(30);
		Press(Field<CommonButton>(shop, "buttonBuy").buttonSp.gameObject);
		Until(shop.shopItemBuyListWindow, "WAIT");
		return shop.shopItemBuyListWindow;
	}

	// Picks a row, sets the count with the arrow, presses buy and picks storage as the receiver.
	static void BuyIntoStorage(ShopItemBuyListWindow list, int row, int count)
	{
		Press(Field<List<ShopBuyListContainer2>>(list, "containers")[row].gameObject);
		Host.Step(30);
		// The count starts at 1, so the right arrow is pressed count - 1 times. For a count of 2,
		// that is one press.
		for (int i = 1; i < count; i++) Press(list.buyWindow.transform.FindChild("ButtonRight").gameObject);
		Press(list.buyWindow.transform.FindChild("ButtonBuy").gameObject);
		Until(list, "UNIT_SELECT");
		Host.Step(30);
		// Storage is chosen as the receiver through the unit selector's storage icon. Whether the
		// buy then goes on to BUY_CONFIRM or stays refused is left to the caller.
		Press(Field<StorageSelectIcon>(Field<UnitSelectManager>(list, "unitSelectManager"), "storageSelectIcon").gameObject);
		Host.Step(5);
	}

	[Fact]
	public void BuyingTwoPotionsIntoStoragePaysTheirTotal()
	{
		NewPlayer("SceneShop");
		ShopItemBuyListWindow list = OpenBuyList();
		BuyIntoStorage(list, 0, 2);
		Until(list, "BUY_CONFIRM");
		Confirm(list, 0);
		Until(list, "BUY_MESSAGE");
		// 1000 - 800 means two row-0 potions cost 200 in total, so 100 each.
		Assert.Equal(800, UserLegionData.Get().getMoneyHand());
		Assert.Equal(2, UserLegionData.Get().getStorageItemNumber());
		Assert.Equal(1, UserLegionData.Get().getStorageItem(0).id);
	}

	// Opens storage in the sell screen, picks the row, sells it and says yes.
	static void Sell(int row)
	{
		SceneShopManager shop = GameObject.Find("SceneShopManager").GetComponent<SceneShopManager>();
		GameHost.StepUntil(() => Field<CommonButton>(shop, "buttonSell") != null, 5, "shop menu");
		Host.Step(30);
		Press(Field<CommonButton>(shop, "buttonSell").buttonSp.gameObject);
		Host.Step(30);
		// The sell screen lists storage only after its storage icon is pressed. The sell window is
		// then awaited in WAIT before a row is picked.
		Press(Field<StorageSelectIcon>(Field<UnitSelectManager>(shop, "unitSelectManager"), "storageSelectIcon").gameObject);
		ShopSellListWindow sell = shop.shopSellListListWindow;
		Until(sell, "WAIT");
		Press(Field<List<ShopSellListContainer>>(sell, "containers")[row].gameObject);
		Press(Field<CommonButton>(sell, "sellButton").buttonSp.gameObject);
		Until(sell, "CONFIRM");
		Confirm(sell, 0);
		Until(sell, "MESSAGE");
	}

	[Fact]
	public void SellingAPotionFromStorageCreditsItsPrice()
	{
		NewPlayer("SceneShop");
		UserLegionData.Get().addStorageItem(ItemData.TYPE_ITEM, 1);
		UserLegionData.Get().Save();
		GameHost.Load("SceneShop");
		Sell(0);
		// A full-use potion sells for its whole master price.
		Assert.Equal(1000 + ItemMasterData.Get(1).price, UserLegionData.Get().getMoneyHand());
		Assert.Equal(0, UserLegionData.Get().getStorageItemNumber());
	}

	// A new player with the given weapons in storage, in the weapon craft menu (after the first visit's API 46).
	static SceneWeaponClaftManager Smith(params ItemData[] storage)
	{
		NewPlayer("SceneWeaponClaft");
		foreach (ItemData item in storage) UserLegionData.Get().addStorageItem(item);
		UserLegionData.Get().Save();
		GameHost.Load("SceneWeaponClaft");
		SceneWeaponClaftManager smith = GameObject.Find("SceneWeaponClaftManager").GetComponent<SceneWeaponClaftManager>();
		// The craft scene calls the server on its first visit and reaches MAIN_MENU only after the
		// answer.
		Until(smith, "MAIN_MENU");
		Host.Step(30);
		return smith;
	}

	static ItemData Weapon(int id, int number)
	{
		return new ItemData { type = ItemData.TYPE_WEAPON, id = id, number = number };
	}

	static void SmithMenu(SceneWeaponClaftManager smith, int button)
	{
		Press(Field<List<CommonButton>>(smith, "buttonList")[button].buttonSp.gameObject);
	}

	[Fact]
	public void RepairingAWornStorageWeaponPaysSilverAndRestoresIt()
	{
		SceneWeaponClaftManager smith = Smith(Weapon(1, 10));
		WeaponClaftRepairListWindow repair = Repair(smith);
		Until(repair, "DIALOG_MESSAGE");
		WeaponMasterData.Data master = WeaponMasterData.Get(1);
		// Repair pays per missing use. For example, repair 5 with maxUseCounter 30 and 10 uses
		// left costs 5 * 20 = 100, leaving 900.
		Assert.Equal(1000 - master.repair * (master.maxUseCounter - 10), UserLegionData.Get().getMoneyHand());
		Assert.Equal(master.maxUseCounter, UserLegionData.Get().getStorageItem(0).number);
	}

	// Opens the repair of the first storage weapon and presses repair.
	static WeaponClaftRepairListWindow Repair(SceneWeaponClaftManager smith)
	{
		WeaponClaftRepairListWindow repair = RepairList(smith);
		// The tap goes to the row's WindowSp child, not to the container object itself.
		Press(Field<List<WeaponClaftRepairListContainer2>>(repair, "containerList")[0].transform.FindChild("WindowSp").gameObject);
		Host.Step(30);
		Press(repair.repairExecWindow.transform.FindChild("ButtonExec").gameObject);
		return repair;
	}

	// Opens the repair screen's list of storage weapons.
	static WeaponClaftRepairListWindow RepairList(SceneWeaponClaftManager smith)
	{
		SmithMenu(smith, 0);
		WeaponClaftRepairListWindow repair = smith.repairListWindow;
		// The repair list first asks for an owner; storage is picked the same way as in the shop.
		Until(repair, "SELECT_UNIT");
		Host.Step(30);
		Press(Field<StorageSelectIcon>(Field<UnitSelectManager>(repair, "unitSelectManager"), "storageSelectIcon").gameObject);
		Until(repair, "SELECT_WEAPON");
		Host.Step(30);
		return repair;
	}

	// Six weapons make a second page of one row; turning there and back, the rows left blank take taps again.
	[Fact]
	public void RepairListRowsBlankOnTheLastPageTakeTapsAgainBackOnTheFirst()
	{
		SceneWeaponClaftManager smith = Smith(Weapon(1, 10), Weapon(1, 10), Weapon(1, 10), Weapon(1, 10), Weapon(1, 10), Weapon(1, 10));
		WeaponClaftRepairListWindow repair = RepairList(smith);
		// The list has two pages. After two presses of the right arrow, the test expects the first
		// page again, where every row's collider must be enabled.
		Press(Field<GameObject>(repair, "pageButtonRight"));
		Press(Field<GameObject>(repair, "pageButtonRight"));
		foreach (WeaponClaftRepairListContainer2 row in Field<List<WeaponClaftRepairListContainer2>>(repair, "containerList"))
			Assert.True(row.transform.FindChild("WindowSp").gameObject.collider2D.enabled);
	}

	[Fact]
	public void StrengtheningAStorageWeaponPaysItsPriceAndUsesTheMaterial()
	{
		SceneWeaponClaftManager smith = Smith(Weapon(1, 30), new ItemData { type = ItemData.TYPE_ITEM, id = 20, number = 1 });
		SmithMenu(smith, 1);
		WeaponStrengthListWindow strength = smith.strengthListWindow;
		Until(strength, "BASE_SELECT");
		// The longer waits give the base list and the strengthening list time to fill before a row
		// is pressed.
		Host.Step(60);
		Press(Field<List<WeaponStrengthContainer>>(strength, "baseContainers")[0].gameObject);
		Until(strength, "STRENGTH_SELECT");
		Host.Step(60);
		Press(Field<List<WeaponStrengthAfterContainer>>(strength, "strengthContainers")[0].transform.FindChild("WindowSp").gameObject);
		Host.Step(30);
		Press(strength.execWindow.transform.FindChild("ButtonExec").gameObject);
		Until(strength, "DIALOG_CONFIRM");
		Confirm(strength, 0);
		// A strengthening can succeed or fail, so the wait only requires the state to leave the
		// confirm and connect states.
		Wait(() => State(strength) != "DIALOG_CONFIRM" && State(strength) != "DIALOG_CONNECT", "strengthening answered");
		// 1000 - 700 is the 300 the strengthening is expected to cost. The material item 20 must
		// be used up either way.
		Assert.Equal(700, UserLegionData.Get().getMoneyHand());
		Assert.Equal(0, UserLegionData.Get().getStrorageHasNum(ItemData.TYPE_ITEM, 20));
		// a success trades the sword for a long sword; a failure keeps only the sword
		Assert.Equal(1, UserLegionData.Get().getStorageItemNumber());
	}

	[Fact]
	public void BreakingDownAStorageWeaponTurnsItIntoItsMaterial()
	{
		SceneWeaponClaftManager smith = Smith(Weapon(1, 30));
		SmithMenu(smith, 2);
		WeaponBreakListWindow breaking = smith.breakListWindow;
		Until(breaking, "WAIT");
		Host.Step(30);
		Press(Field<List<WeaponBreakContainer>>(breaking, "containers")[0].gameObject);
		Host.Step(30);
		Press(breaking.execWindow.transform.FindChild("ButtonExec").gameObject);
		Until(breaking, "CONFIRM_DIALOG");
		Confirm(breaking, 0);
		// The server answer moves the window either into its animation or straight to the result
		// dialog, so both states end the wait.
		Wait(() => State(breaking) == "ANIMETION" || State(breaking) == "RESULT_DIALOG", "breaking answered");
		Assert.Equal(1, UserLegionData.Get().getStorageItemNumber());
		ItemData material = UserLegionData.Get().getStorageItem(0);
		Assert.Equal(ItemData.TYPE_ITEM, material.type);
		Assert.Equal(WeaponMasterData.Get(1).breakItemId, material.id);
	}

	static SceneJemShopManager JemShop()
	{
		// The store as a fresh start has it: no listener left by the screens of an earlier test.
		typeof(InAppPurchase).GetField("onPurchased", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(InAppPurchase.instance, null);
		NewPlayer("SceneJemShop");
		SceneJemShopManager shop = GameObject.Find("SceneJemShopManager").GetComponent<SceneJemShopManager>();
		Until(shop, "MAIN_MENU");
		Host.Step(30);
		return shop;
	}

	static void JemMenu(SceneJemShopManager shop, int button)
	{
		Press(Field<List<CommonButton>>(shop, "buttonList")[button].buttonSp.gameObject);
		Host.Step(30);
	}

	[Fact]
	public void BuyingGoldEndsCancelledWhileTheStoreAnswersUnpaid()
	{
		SceneJemShopManager shop = JemShop();
		JemMenu(shop, 0);
		JemBuyListWindow window = Field<JemBuyListWindow>(shop, "jemBuyWindow");
		Until(window, "WAIT");
		Press(window.listWindow.transform.FindChild("List").FindChild("List1").FindChild("Button").gameObject);
		Until(window, "MESSAGE");
		// A transaction id is recorded even though the store answers unpaid.
		Assert.NotEqual(string.Empty, Field<string>(window, "transactionId"));
		Assert.StartsWith("購入がキャンセルされました", Field<UILabel>(window, "messageLabel").text);
		// A new player starts with 0 gold, and the unpaid purchase must leave it there.
		Assert.Equal(0, UserLegionData.Get().getChargeMoneyHand());
	}

	[Fact]
	public void GoldBoughtOnAPaidPurchaseExtendsStorageForOneGold()
	{
		SceneJemShopManager shop = JemShop();
		int storageMax = UserLegionData.Get().getStorageItemMax();
		// Only the next purchase answers paid, so this call comes before the gold button is
		// pressed.
		InAppPurchase.instance.AnswerPaidOnce("paid-by-test");
		JemMenu(shop, 0);
		JemBuyListWindow window = Field<JemBuyListWindow>(shop, "jemBuyWindow");
		Until(window, "WAIT");
		Press(window.listWindow.transform.FindChild("List").FindChild("List1").FindChild("Button").gameObject);
		Until(window, "MESSAGE");
		// Gold goes up by the first purchase row's targetCount.
		Assert.Equal(PurchaseMasterData.Get.GetList()[0].targetCount, UserLegionData.Get().getChargeMoneyHand());
		Host.Step(30);
		// Tapping the message collider closes the gold window; isFinished reports that before the
		// menu is used again.
		Press(Field<BoxCollider>(window, "messageWindowCollider").gameObject);
		Wait(window.isFinished, "gold window closed");

		// Button 1 is pressed twice. The first press opens the item buy list and its wait state;
		// the second, once that list waits, is expected to ask for the storage box.
		JemMenu(shop, 1);
		Until(shop, "ITEM_BUY_WAIT");
		Host.Step(30);
		JemMenu(shop, 1);
		Until(shop, "ITEM_BUY_ITEM_BOX_CONFIRM");
		Confirm(shop, 0);
		Until(shop, "ITEM_BUY_ITEM_BOX_RESULT");
		Assert.Equal(PurchaseMasterData.Get.GetList()[0].targetCount - 1, UserLegionData.Get().getChargeMoneyHand());
		// One gold buys one extension of DefineData.BASENUM_BOX_ITEM slots.
		Assert.Equal(storageMax + DefineData.BASENUM_BOX_ITEM, UserLegionData.Get().getStorageItemMax());
	}

	// Rules the jobs rest on.

	[Fact]
	public void ABuyThatWouldOverfillStorageIsRefusedAndCostsNothing()
	{
		NewPlayer("SceneShop");
		int max = UserLegionData.Get().getStorageItemMax();
		// With max - 1 items already stored, a buy of 2 would overfill by one.
		for (int i = 0; i < max - 1; i++) UserLegionData.Get().addStorageItem(ItemData.TYPE_ITEM, 1);
		UserLegionData.Get().Save();
		GameHost.Load("SceneShop");
		ShopItemBuyListWindow list = OpenBuyList();
		BuyIntoStorage(list, 0, 2);
		// The refusal keeps the window in UNIT_SELECT: no confirm, no payment, no new item.
		Assert.Equal("UNIT_SELECT", State(list));
		Assert.Equal(1000, UserLegionData.Get().getMoneyHand());
		Assert.Equal(max - 1, UserLegionData.Get().getStorageItemNumber());
	}

	[Fact]
	public void TheBuyWindowCapsTheCountAtWhatTheSilverCoversAndLocksBuyingWithoutEnough()
	{
		NewPlayer("SceneShop");
		// With 250 silver and potions at 100, 250 / 100 = 2 is the most that can be bought. After
		// one right press the count is 2 and the arrow is hidden.
		UserLegionData.Get().setMoneyHand(250);
		ShopItemBuyListWindow list = OpenBuyList();
		Press(Field<List<ShopBuyListContainer2>>(list, "containers")[0].gameObject);
		Host.Step(30);
		Press(list.buyWindow.transform.FindChild("ButtonRight").gameObject);
		Assert.False(list.buyWindow.transform.FindChild("ButtonRight").gameObject.activeSelf);
		Assert.Equal(2, Field<int>(list.buyWindow, "buyNum"));

		Press(list.buyWindow.transform.FindChild("ButtonBack").gameObject);
		Host.Step(60);
		// Row 1 is expected to cost more than 250, so its buy button's collider is disabled.
		Press(Field<List<ShopBuyListContainer2>>(list, "containers")[1].gameObject);
		Host.Step(30);
		Assert.False(list.buyWindow.transform.FindChild("ButtonBuy").gameObject.collider.enabled);
	}

	[Fact]
	public void APartlyUsedItemSellsForTheShareOfItsUsesLeft()
	{
		NewPlayer("SceneShop");
		ItemMasterData.Data potion = ItemMasterData.Get(1);
		UserLegionData.Get().addStorageItem(ItemData.TYPE_ITEM, 1, potion.maxUseCounter - 1);
		UserLegionData.Get().Save();
		GameHost.Load("SceneShop");
		Sell(0);
		// Integer division of the price by the share of uses left. For example, price 30 with 3
		// uses, 2 of them left: 30 * 2 / 3 = 20.
		Assert.Equal(1000 + potion.price * (potion.maxUseCounter - 1) / potion.maxUseCounter, UserLegionData.Get().getMoneyHand());
	}

	[Fact]
	public void ExtendingStorageWithoutGoldAsksToBuyGoldAndChangesNothing()
	{
		SceneJemShopManager shop = JemShop();
		int storageMax = UserLegionData.Get().getStorageItemMax();
		JemMenu(shop, 1);
		Until(shop, "ITEM_BUY_WAIT");
		Host.Step(30);
		JemMenu(shop, 1);
		// A new player has no gold, so the box purchase goes to the shortage prompt. Answering no
		// (1) returns to the item list with the storage size unchanged.
		Until(shop, "SHORT_CONFIRM");
		Confirm(shop, 1);
		Until(shop, "ITEM_BUY_WAIT");
		Assert.Equal(storageMax, UserLegionData.Get().getStorageItemMax());
	}

	[Fact]
	public void ARepairShortOfSilverTakesOneGoldBoughtOnTheSpot()
	{
		SceneWeaponClaftManager smith = Smith(Weapon(1, 10));
		// With no silver, the repair moves to paying in gold. The player has no gold either, so
		// the second yes leads to buying some.
		UserLegionData.Get().setMoneyHand(0);
		WeaponClaftRepairListWindow repair = Repair(smith);
		Until(repair, "CONFIRM_USED_GOLD");
		Confirm(repair, 0);
		Until(repair, "SHORT_GOLD_SELECT");
		Confirm(repair, 0);
		Until(repair, "BUY_GOLD");
		JemBuyListWindow window = Field<JemBuyListWindow>(repair, "jemBuyListWindow");
		Until(window, "WAIT");
		// The paid answer is armed only once the gold list waits, right before its button is
		// pressed.
		InAppPurchase.instance.AnswerPaidOnce("repair-gold");
		Press(window.listWindow.transform.FindChild("List").FindChild("List1").FindChild("Button").gameObject);
		Until(window, "MESSAGE");
		Host.Step(30);
		Press(Field<BoxCollider>(window, "messageWindowCollider").gameObject);
		// Closing the gold message returns to the gold-use confirm. Answering yes there finishes
		// the repair.
		Until(repair, "CONFIRM_USED_GOLD");
		Confirm(repair, 0);
		Until(repair, "DIALOG_MESSAGE");
		// One gold of the purchase is spent on the repair. Silver stays at 0, and the weapon is
		// back at full uses.
		Assert.Equal(PurchaseMasterData.Get.GetList()[0].targetCount - 1, UserLegionData.Get().getChargeMoneyHand());
		Assert.Equal(0, UserLegionData.Get().getMoneyHand());
		Assert.Equal(WeaponMasterData.Get(1).maxUseCounter, UserLegionData.Get().getStorageItem(0).number);
	}
}
