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
		PlayerPrefs.DeleteAll();
		GameHost.Load(scene);
		Host.Step(1);
		UserLegionData.Get().Init();
		UserLegionData.Get().setMoneyHand(1000);
		ConnectObject.exec_check_word_name = "tester";
		ConnectObject connect = ConnectObject.createObject(new GameObject("entry"), 22, null, null, false);
		Wait(connect.checkFinish, "new player");
		UserLegionData.Get().firstUnit();
		UserLegionData.Get().Save(false);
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

	static void Confirm(SelectWindow window, int button)
	{
		Host.Step(30);
		Press(window.transform.FindChild(button == 0 ? "ButtonYes" : "ButtonNo").gameObject);
	}

	static ShopItemBuyListWindow OpenBuyList()
	{
		SceneShopManager shop = GameObject.Find("SceneShopManager").GetComponent<SceneShopManager>();
		GameHost.StepUntil(() => Field<CommonButton>(shop, "buttonBuy") != null, 5, "shop menu");
		Host.Step(30);
		Press(Field<CommonButton>(shop, "buttonBuy").buttonSp.gameObject);
		Until(shop.shopItemBuyListWindow, "WAIT");
		return shop.shopItemBuyListWindow;
	}

	// Picks a row, sets the count with the arrow, buys into storage and says yes.
	static void Buy(ShopItemBuyListWindow list, int row, int count)
	{
		Press(Field<List<ShopBuyListContainer2>>(list, "containers")[row].gameObject);
		Host.Step(30);
		for (int i = 1; i < count; i++) Press(list.buyWindow.transform.FindChild("ButtonRight").gameObject);
		Press(list.buyWindow.transform.FindChild("ButtonBuy").gameObject);
		Until(list, "UNIT_SELECT");
		Host.Step(30);
		Press(Field<StorageSelectIcon>(Field<UnitSelectManager>(list, "unitSelectManager"), "storageSelectIcon").gameObject);
		Until(list, "BUY_CONFIRM");
		Confirm(Field<SelectWindow>(list, "selectWindow"), 0);
	}

	[Fact]
	public void BuyingTwoPotionsIntoStoragePaysTheirTotal()
	{
		NewPlayer("SceneShop");
		ShopItemBuyListWindow list = OpenBuyList();
		Buy(list, 0, 2);
		Until(list, "BUY_MESSAGE");
		Assert.Equal(800, UserLegionData.Get().getMoneyHand());
		Assert.Equal(2, UserLegionData.Get().getStorageItemNumber());
		Assert.Equal(1, UserLegionData.Get().getStorageItem(0).id);
	}

	// Opens storage in the sell screen, picks the given rows, sells them and says yes.
	static ShopSellListWindow Sell(params int[] rows)
	{
		SceneShopManager shop = GameObject.Find("SceneShopManager").GetComponent<SceneShopManager>();
		GameHost.StepUntil(() => Field<CommonButton>(shop, "buttonSell") != null, 5, "shop menu");
		Host.Step(30);
		Press(Field<CommonButton>(shop, "buttonSell").buttonSp.gameObject);
		Host.Step(30);
		Press(Field<StorageSelectIcon>(Field<UnitSelectManager>(shop, "unitSelectManager"), "storageSelectIcon").gameObject);
		ShopSellListWindow sell = shop.shopSellListListWindow;
		Until(sell, "WAIT");
		foreach (int row in rows) Press(Field<List<ShopSellListContainer>>(sell, "containers")[row].gameObject);
		Press(Field<CommonButton>(sell, "sellButton").buttonSp.gameObject);
		Until(sell, "CONFIRM");
		Confirm(Field<SelectWindow>(sell, "selectWindow"), 0);
		Until(sell, "MESSAGE");
		return sell;
	}

	[Fact]
	public void SellingAPotionFromStorageCreditsItsPrice()
	{
		NewPlayer("SceneShop");
		UserLegionData.Get().addStorageItem(ItemData.TYPE_ITEM, 1);
		UserLegionData.Get().Save();
		GameHost.Load("SceneShop");
		Sell(0);
		Assert.Equal(1000 + ItemMasterData.Get(1).price, UserLegionData.Get().getMoneyHand());
		Assert.Equal(0, UserLegionData.Get().getStorageItemNumber());
	}
}
