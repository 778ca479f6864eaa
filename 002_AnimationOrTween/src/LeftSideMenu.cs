/*
 * Drives a left side menu of eight buttons, each tied to one menu type by a shared index. Init
 * finds the child objects, adds colliders, wires press handlers and reads the unlock state. Open
 * and Close move a small state machine through timed show and hide phases, which Update advances
 * when a 0.9 second wait ends. RefreshUnlock greys locked buttons and queues unlock messages.
 * Their end callbacks reveal the button and its notification badge. A locked button shows its lock
 * message over a faded overlay. An unlocked one asks the listener to change scene or open another
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 左サイドメニュー
/// </summary>
public class LeftSideMenu : MonoBehaviour {

	/// <summary>
	/// Supplied by the owner through Init; the button handlers call it only when it is non-null.
	/// </summary>
	public interface EventListner
	{
		void OnEventSceneChange(string nextScene);
		void OnEventOpenOtherWindow();
	}

	/// <summary>
	/// Normal cycle: NON, then OPEN via Open(), then WAIT once the timer ends, then CLOSE via
	/// Close(), then NON once the timer ends again.
	/// </summary>
	private enum State
	{
		NON,
		WAIT,
		OPEN,
		CLOSE,
		TRANSITION_SCENE,  // シーン遷移中
	}

    private const float NOTIFICATION_TEXT_OFFSET_X = 76.0f;
    private const float NOTIFICATION_TEXT_OFFSET_Y = 33.0f;

	/// <summary>
	/// Order must match MENU_TYPES and the handler wiring in Init, because one index links the
	/// object, flag, badge and handler.
	/// </summary>
	private static readonly string[] BUTTON_OBJ_NAME_LIST = {
        "02 UI_leftside_2",
		"03 UI_leftside_3",
		"04 UI_leftside_4",
		"05 UI_leftside_5",
		"06 UI_leftside_6",
		"07 UI_leftside_7",
		"08 UI_leftside_8",
		"09 UI_leftside_9"
	};

	/// <summary>
	/// Given to each button's added BoxCollider2D, in the button sprite's local units.
	/// </summary>
	private static readonly Vector2 BUTTON_SIZE = new Vector2(120, 90);
	private static readonly Vector2 BUTTON_CENTER = new Vector2(40, 0);

	private State state = State.NON;
	private GameObject start;
	private GameObject wait;
	private GameObject end;
	/// <summary>
	/// Restarted on entering OPEN, CLOSE or TRANSITION_SCENE; Update only polls it in those states.
	/// </summary>
	private WaitTimeObject waitTime;
	private MessageWindow messageWindow;
	private LeftSideMenu.EventListner listner = null;
	/// <summary>
	/// These three lists are filled in parallel in Init, one entry per button name.
	/// </summary>
	private List<SpriteRenderer> buttons = new List<SpriteRenderer>();
    private List<SpriteRenderer> newFonts = new List<SpriteRenderer>();
    private List<SpriteRenderer> numbersIcons = new List<SpriteRenderer>();
    private UI2DSprite nguiFade;

    /// <summary>
    /// Index i here is the same menu as buttons[i] and unlockFlgs[i].
    /// </summary>
    private MenuUnlockMasterData.MenuType[] MENU_TYPES = {
        MenuUnlockMasterData.MenuType.CAMP,
        MenuUnlockMasterData.MenuType.BAR,
        MenuUnlockMasterData.MenuType.SHOP,
        MenuUnlockMasterData.MenuType.WEAPON,
        MenuUnlockMasterData.MenuType.MONSTER,
        MenuUnlockMasterData.MenuType.CLASS_CHANGE,
        MenuUnlockMasterData.MenuType.JEM_SHOP,
        MenuUnlockMasterData.MenuType.OTHER
    };
	/// <summary>
	/// Scene loaded by Update once the TRANSITION_SCENE wait ends.
	/// </summary>
	private string transitionSceneName = string.Empty;

    /// <summary>
    /// Holds one flag per menu type, all false after Init until RefreshUnlock sets them. The
    /// handlers read these flags to choose between opening a menu and showing its lock message.
    /// </summary>
    private List<bool> unlockFlgs = new List<bool>();
    /// <summary>
    /// Rebuilt by each RefreshUnlock call and handed out by reference, so a later refresh also
    /// empties a list the caller is still holding.
    /// </summary>
    private List<UnlockViewWindow.ViewData> unlockViewMessageList = new List<UnlockViewWindow.ViewData>();

	/// <summary>
	/// Must run before Open, Close or RefreshUnlock, since they use the child objects and lists
	/// built here.
	/// </summary>
	public void Init(LeftSideMenu.EventListner listner)
	{
		start = transform.FindChild("Left side start").gameObject;
		wait = transform.FindChild("Left side wait").gameObject;
		end = transform.FindChild("Left side end").gameObject;

		for (int i = 0; i < BUTTON_OBJ_NAME_LIST.Length; i++)
		{
			string name = BUTTON_OBJ_NAME_LIST[i];
			SpriteRenderer renderer = wait.transform.FindChild(name).GetComponent<SpriteRenderer>();
			// Buttons get their click area at runtime; the press handlers below are attached to
			// these same objects.
			BoxCollider2D collider = renderer.gameObject.AddComponent<BoxCollider2D>();
			
			collider.size = BUTTON_SIZE;
			collider.center = BUTTON_CENTER;
			
			buttons.Add(renderer);

            // 新規解放テキスト取得
            SpriteRenderer newFont = renderer.transform.FindChild("Font").gameObject.GetComponent<SpriteRenderer>();
            newFonts.Add( newFont);

            // 通知用アイコン
            SpriteRenderer numbersIcon = renderer.transform.FindChild("numbersIcon").gameObject.GetComponent<SpriteRenderer>();
            numbersIcons.Add(numbersIcon);
		}

        // Shared fade overlay on the UI panel, tweened behind lock messages.
        nguiFade = GlobalData.Get().uiPanel.transform.FindChild("fade").GetComponent<UI2DSprite>();

		// cnt steps 0 to 7, so each handler lands on the button of the matching
		// BUTTON_OBJ_NAME_LIST entry.
		int cnt = 0;

		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventCamp;
		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventBar;
		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventShop;
		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventWeaponClaft;
		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventMonster;
		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventClassChange;
		MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventJemShop;
        MyEventListener.Get(buttons[cnt++].gameObject).onUp = OnButtonEventOther; // その他

        // The flags have to exist before RefreshUnlock writes them by index.
        foreach (MenuUnlockMasterData.MenuType menuType in MENU_TYPES)
        {
            this.unlockFlgs.Add(false);
        }
        // プレイヤーデータからメニュー開放状態を確認する
        RefreshUnlock();
        // Set after RefreshUnlock, which never calls the listener.
        this.listner = listner;
	}

	void Update()
	{
		// OPEN and CLOSE each end after their 0.9 second wait; WAIT stays until Close() is called.
		if (state == State.OPEN)
		{
			if (waitTime.checkWaitTime())
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			if (waitTime.checkWaitTime())
			{
				SetState(State.NON);
			}
		}
        else if (state == State.TRANSITION_SCENE)
        {
            // 画面を閉じ切ったらシーン遷移
            if (waitTime.checkWaitTime())
            {
                // Called on every frame in which checkWaitTime returns true while the state is
                // still TRANSITION_SCENE.
                SceneTransition.LoadLevel(transitionSceneName);
            }
        }
	}

	/// <summary>
	/// 状態設定
	/// </summary>
	private void SetState(State nextState)
	{
		// Order matters: FinishState sees the old state, and StartState sees the new one.
		FinishState(nextState);

		state = nextState;

		StartState();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void FinishState(State nextState)
	{
		if (state == State.OPEN)
		{
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// Leaving CLOSE hides the closing visuals, so the menu is fully gone when it reaches
			// NON.
			end.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void StartState()
	{
		if (state == State.OPEN)
		{
			// The wait object holds the buttons, so they are shown from the start of the opening
			// phase.
			wait.gameObject.SetActive(true);

			// 待ち時間を計測
			waitTime = WaitTimeObject.startTime(0.9f);
		}
        else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// Swaps the button layer for the closing visuals for the 0.9 second close.
			wait.gameObject.SetActive(false);
			end.gameObject.SetActive(true);

			// 待ち時間を計測
			waitTime = WaitTimeObject.startTime(0.9f);
		}
        else if (state == State.TRANSITION_SCENE)
        {
            // Same visuals and timing as CLOSE, but Update ends this state with a scene load
            // instead of returning to NON.
            wait.gameObject.SetActive(false);
            end.gameObject.SetActive(true);
            // 待ち時間を計測
            waitTime = WaitTimeObject.startTime(0.9f);
        }
	}

	/// <summary>
	/// 表示する
	/// </summary>
	public void Open()
	{
		// Ignored unless the menu is fully closed, so repeated calls do not restart the animation.
		if (state == State.NON)
		{
			SetState(State.OPEN);
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Only a fully open menu can close; calls during opening are dropped.
		if (state == State.WAIT)
		{
			SetState(State.CLOSE);
		}
	}


    /// <summary>
    /// メニュー解放状態を更新
    /// </summary>
    public void RefreshUnlock()
    {
        // Messages from an earlier refresh are dropped, so read them with GetUnlockViewMessageList
        // before refreshing again.
        this.unlockViewMessageList.Clear();
        for (int i = 0; i < this.MENU_TYPES.Length; ++i)
        {
            MenuUnlockMasterData.MenuType menuType = this.MENU_TYPES[i];
            var unlockState = MenuUnlockPlayData.Get.GetUnlockState(menuType);
            // Only menus still stored as LOCK are re-checked against the master data conditions.
            // Any other stored state counts as unlocked.
            if (unlockState == MenuUnlockPlayData.UnlockState.LOCK)
            {
                this.unlockFlgs[i] = MenuUnlockMasterData.Get.CheckUnlock(menuType);
                // Default tint for the result; the branches below may override it.
                this.buttons[i].color = this.unlockFlgs[i] ? Color.white : Color.gray;
                if (this.unlockFlgs[i])
                {
                    string message = MenuUnlockMasterData.Get.GetUnlockMessage(menuType);
                    if (!string.IsNullOrEmpty(message))
                    {
                        SpriteRenderer button = buttons[i];
                        SpriteRenderer newFont = newFonts[i];
                        // The loop variable i is shared by every iteration of a for loop, so it is
                        // copied here. Otherwise a callback that runs later would see the final
                        // value of i.
                        int index = i;
                        button.color = Color.gray;
                        // Saved as UNLOCK at once, so the next refresh treats this menu as
                        // unlocked even if the message is never viewed. The button stays grey
                        // until the message has been shown.
                        MenuUnlockPlayData.Get.SetUnlockState(menuType, MenuUnlockPlayData.UnlockState.UNLOCK);

                        var viewData = new UnlockViewWindow.ViewData(
                            string.Empty,
                            message,
                            null,
                            0f,
                            null,
                            0f);

                        // Runs after the unlock message has been viewed. It then shows the new
                        // label, restores the button colour and computes that menu's badge.
                        viewData.onViewEnd += () =>
                        {
                            newFont.gameObject.SetActive(true);
                            button.color = Color.white;
                            CalcNotification(index);
                        };

                        this.unlockViewMessageList.Add(viewData);
                    }
                    else
                    {
                        // Unlocked without a message: the button turns white at once, but no badge
                        // is computed until a later refresh.
                        this.buttons[i].color = Color.white;
                    }
                }
                else
                {
                    buttons[i].color = Color.gray;
                }
            }
            else
            {
                this.unlockFlgs[i] = true;
                this.buttons[i].color = Color.white;
                // A badge is computed only for menus that were already unlocked before this call.
                CalcNotification(i);
            }
        }
    }

    /// <summary>
    /// ボタンナンバリング
    /// </summary>
    private void CalcNotification( int index)
    {
        // Only the bar (1) and weapon craft (3) compute a real badge count here; other indices
        // change nothing.
        switch (index)
        {
            case 0: // キャンプ
                break;
            case 1: // 酒場
                CalcBarNotification();
                break;
            case 2: // 商人
                break;
            case 3: // 武器クラフト
                CalcWeaponClaftNotification();
                break;
            case 4: // モンスター図鑑
                CalcMonstarNotification();
                break;
            case 5: // クラスチェンジ
                break;
        }
    }

    /// <summary>
    /// 通知要素計算（酒場）
    /// </summary>
    private void CalcBarNotification()
    {
        // Same index as the bar's entry in MENU_TYPES and the button lists.
        int index = 1;
        if (!this.unlockFlgs[index])
        {
            this.numbersIcons[index].gameObject.SetActive(false);
            return;
        }

        int notificationNum = 0;

        // クエスト報告受付中
        notificationNum += QuestSubMasterData.Get.GetOpenQuestNum();

        // The count is capped at 10 and picks sprite count - 1 from the sliced numbersIcon sheet.
        // For example, 3 open quests selects sprits[2] and 15 selects sprits[9]. The sheet
        // therefore needs at least 10 slices.
        if (notificationNum > 0)
        {
            if (notificationNum > 10)
            {
                notificationNum = 10;
            }

            this.numbersIcons[index].gameObject.SetActive(true);
            Sprite[] sprits = AssetBundleManager.instance.LoadSliceSprites("Sprites/Common", "numbersIcon", ".png");
            this.numbersIcons[index].sprite = sprits[notificationNum - 1];
        }
        else
        {
            this.numbersIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 通知要素計算（武器クラフト）
    /// </summary>
    private void CalcWeaponClaftNotification()
    {
        // Same index as weapon craft in MENU_TYPES and the button lists.
        int index = 3;
        if (!this.unlockFlgs[index])
        {
            this.numbersIcons[index].gameObject.SetActive(false);
            return;
        }

        int notificationNum = 0;
        // Contributes 1 only when the tutorial state is 1, so the badge, when shown, always uses
        // sprits[0].
        notificationNum += WeaponCompMasterData.Get.GetTutorialState() == 1 ? 1 : 0;

        if (notificationNum > 0)
        {
            if (notificationNum > 10)
            {
                notificationNum = 10;
            }

            this.numbersIcons[index].gameObject.SetActive(true);
            Sprite[] sprits = AssetBundleManager.instance.LoadSliceSprites("Sprites/Common", "numbersIcon", ".png");
            this.numbersIcons[index].sprite = sprits[notificationNum - 1];
        }
        else
        {
            this.numbersIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 通知要素計算（モンスター図鑑）
    /// </summary>
    private void CalcMonstarNotification()
    {
        int index = 4;
        if (!this.unlockFlgs[index])
        {
            this.numbersIcons[index].gameObject.SetActive(false);
            return;
        }

        int notificationNum = 0;


        if (notificationNum > 0)
        {
            if (notificationNum > 10)
            {
                notificationNum = 10;
            }

            this.numbersIcons[index].gameObject.SetActive(true);
            Sprite[] sprits = AssetBundleManager.instance.LoadSliceSprites("Sprites/Common", "numbersIcon", ".png");
            this.numbersIcons[index].sprite = sprits[notificationNum - 1];
        }
        else
        {
            this.numbersIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// メニュー解放メッセージ表示リスト取得
    /// </summary>
    public List<UnlockViewWindow.ViewData> GetUnlockViewMessageList()
    {
        // Returns the live list; ClearUnlockViewMessageList or RefreshUnlock empties it for every
        // holder.
        return this.unlockViewMessageList;
    }

    /// <summary>
    /// メニュー解放メッセージ表示リスト初期化
    /// </summary>
    public void ClearUnlockViewMessageList()
    {
        this.unlockViewMessageList.Clear();
    }

    /// <summary>
    /// キャンプボタン
    /// </summary>
	private void OnButtonEventCamp(GameObject _go)
	{
        // Index 0 is the camp entry in MENU_TYPES and unlockFlgs.
        int id = 0;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneCamp");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            // Darkens the UI behind the lock message by fading the overlay to 0.7.
            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            // The overlay is faded back only when this window reports onFinish.
            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
	}

    /// <summary>
    /// バーボタン
    /// </summary>
	private void OnButtonEventBar(GameObject _go)
	{
        // Same flow as the camp handler for index 1, the bar.
        int id = 1;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneBar");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
	}

    /// <summary>
    /// ショップボタン
    /// </summary>
	private void OnButtonEventShop(GameObject _go)
	{
        // Same flow as the camp handler for index 2, the shop.
        int id = 2;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneShop");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
	}

    /// <summary>
    /// 武器クラフトボタン
    /// </summary>
	private void OnButtonEventWeaponClaft(GameObject _go)
	{
        // Same flow as the camp handler for index 3, weapon craft.
        int id = 3;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneWeaponClaft");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
	}

    /// <summary>
    /// モンスター図鑑ボタン
    /// </summary>
    private void OnButtonEventMonster(GameObject _go)
    {
        // Same flow as the camp handler for index 4, the monster entry.
        int id = 4;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneMonster");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
    }

    /// <summary>
    /// クラスチェンジボタン
    /// </summary>
    private void OnButtonEventClassChange(GameObject _go)
    {
        // Same flow as the camp handler for index 5, class change.
        int id = 5;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneClassChange");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
    }

    /// <summary>
    /// ジェムショップボタン
    /// </summary>
    private void OnButtonEventJemShop(GameObject _go)
    {
        // Same flow as the camp handler for index 6, the gem shop.
        int id = 6;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventSceneChange("SceneJemShop");
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
    }

    /// <summary>
    /// その他ボタン
    /// </summary>
    private void OnButtonEventOther(GameObject _go)
    {
        // Same lock handling as the other buttons, but once unlocked it opens another window
        // instead of changing scene.
        int id = 7;
        if (unlockFlgs[id])
        {
            if (listner != null)
            {
                listner.OnEventOpenOtherWindow();
            }
        }
        else
        {
            string str = MenuUnlockMasterData.Get.GetLockMessage(MENU_TYPES[id]);

            MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0.7f);

            MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, 180);
            messageWindow.onFinish += () =>
            {
                MyTween.Add(this.nguiFade.gameObject, 0.1f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
            };
        }
    }

    /// <summary>
    /// デバック用ボタン用
    /// </summary>
	private void OnButtonEventDebugNoneJump(GameObject _go)
	{
	
	}
}
