/*
 * Drives a reward-acquisition popup through a small state machine that Update advances each frame.
 * CreateObject instantiates the prefab under the global UI panel, and Init loads the icon and
 * background sprites for an item, weapon or coin. Open then starts a flow that shows the message
 * first, while OpenChest plays a chest animation and shows the message after it. Once the message
 * closes, coins go straight to END, while items and weapons open a detail window that the icon
 * flies into, and closing that window leads to END. END fires onFinish, waits briefly and returns
 * to NONE, which checkFinish reports; every tween and wait duration is divided by the global
 * gameSpeed.
 */
using UnityEngine;
using System;

/// <summary>
/// 報酬獲得演出ウィンドウクラス
/// </summary>
public class ItemGetWindow : MonoBehaviour {

	// ステート
	enum State
	{
        NONE,               // なし

        MESSAGE,            // 宝箱開けるようにするときのメッセージ
        DETAIL,             // 詳細

        OPEN_CHEST,         // 宝箱を開けるエフェクト
        OPEN_CHEST_MESSAGE, // 宝箱を開けたとき
        
        END,                // 終了

        /// <summary>
        /// OPEN_CHEST_RARE is entered only through OpenChest(true), and like OPEN_CHEST it moves to
        /// OPEN_CHEST_MESSAGE once its timer elapses.
        /// </summary>
        OPEN_CHEST_RARE,    // 宝箱を開けるエフェクト(レア演出）
    }

    /// <summary>
    /// Invoked when leaving MESSAGE or OPEN_CHEST_MESSAGE and then cleared, so each assignment
    /// fires at most once.
    /// </summary>
    public System.Action onMessageFinish = null;
    /// <summary>
    /// Invoked on entering END, before the closing 0.3-second wait, and then cleared; checkFinish
    /// only turns true after that wait.
    /// </summary>
    public System.Action onFinish = null;

	// オブジェクト
	GameObject iconObj;
	UI2DSprite iconSp;
	UI2DSprite iconBgSp;
	UI2DSprite iconBgFrameSp;
    
	// ステート
	private State state = State.NONE;
	/// <summary>
	/// Timer of the current timed state (OPEN_CHEST, OPEN_CHEST_RARE or END), replaced on each such
	/// entry and polled by Update.
	/// </summary>
	private WaitTimeObject waitTime = null;
    /// <summary>
    /// Replaced each time a message state starts; Update polls its checkFinish to leave that state.
    /// </summary>
    private MessageWindow messageWindow = null;

	int itemType;
	int itemId;
	string message;
    /// <summary>
    /// Handed to a message window only when StartState creates it, so setSoundMuteFlag must be
    /// called before Open or OpenChest to take effect.
    /// </summary>
    private bool soundMuteFlag = false;

	/// <summary>
	/// Finds the children by name (Icon, and under it IconSp, IconBgSp and IconBgFrameSp) and picks
	/// sprites by itemType; the frame sprite keeps what the prefab holds. Any other type leaves
	/// both sprites null. Resetting to NONE means checkFinish already reports true before Open or
	/// OpenChest is called.
	/// </summary>
	void Init(int itemType , int itemId, string message) {
		this.itemType = itemType;
		this.itemId = itemId;
		this.message = message;
		iconObj = transform.FindChild("Icon").gameObject;
		iconSp = iconObj.transform.FindChild("IconSp").gameObject.GetComponent<UI2DSprite>();
		iconBgSp = iconObj.transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();
		iconBgFrameSp = iconObj.transform.FindChild("IconBgFrameSp").gameObject.GetComponent<UI2DSprite>();
		Sprite icon = null;
        Sprite iconBg = null;
		if (itemType == DropData.TYPE_ITEM) {
			ItemMasterData.Data data = ItemMasterData.Get(itemId);
			icon = ItemMasterData.GetIconSprite(data.imageId);
            iconBg = ItemMasterData.GetIconBgSprite(data);
        } else if (itemType == DropData.TYPE_WEAPON) {
			WeaponMasterData.Data data = WeaponMasterData.Get(itemId);
			icon = WeaponMasterData.GetIconSprite(data.weaponType , data.imageId);
            iconBg = WeaponMasterData.GetIconBgSprite(data);
        } else if (itemType == DropData.TYPE_COIN) {
			icon = Resources.Load< Sprite >("Sprites/ItemIcon/coin_icon");
            iconBg = ItemMasterData.GetIconNormalBgSprite();
		}
        
        this.iconSp.sprite2D = icon;
        this.iconBgSp.sprite2D = iconBg;

        state = State.NONE;
    }

	// Update is called once per frame
	void Update () {

		if(state == State.MESSAGE) {
			if(messageWindow.checkFinish()) {
                // In MESSAGE, once the message closes, coins fade all three sprites out over
                // 0.3/gameSpeed seconds and go to END, while items and weapons go to DETAIL.
                if(itemType == DropData.TYPE_COIN) {
					MyTween.Add(iconSp.gameObject, 0.3f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
						FadeOutUIWidget();
					MyTween.Add(iconBgSp.gameObject, 0.3f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
						FadeOutUIWidget();
					MyTween.Add(iconBgFrameSp.gameObject, 0.3f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
						FadeOutUIWidget();
                    SetState(State.END);
                } else {
                    SetState(State.DETAIL);
                }
            }
		} else if(state == State.DETAIL) {
		} else if(state == State.OPEN_CHEST) {
            // DETAIL has no per-frame work because the detail window's onFinish moves to END; the
            // chest states only wait for the timer set in StartState, e.g. 0.5/gameSpeed seconds
            // for OPEN_CHEST, then show the message.
            if(waitTime.checkWaitTime()) {
                SetState(State.OPEN_CHEST_MESSAGE);
            }
		} else if(state == State.OPEN_CHEST_RARE) {
            if(waitTime.checkWaitTime()) {
                SetState(State.OPEN_CHEST_MESSAGE);
            }
        } else if(state == State.OPEN_CHEST_MESSAGE) {
            if(messageWindow.checkFinish()) {
                // After the chest message, coins go to END directly, with no fade-out step.
                SetState(itemType == DropData.TYPE_COIN ? State.END : State.DETAIL);
            }
        } else if(state == State.END) {
            // END lasts 0.3/gameSpeed seconds (0.15 at gameSpeed 2) before NONE.
            if(waitTime.checkWaitTime()) {
                SetState(State.NONE);
            }
		}
		
	}

    /// <summary>
    /// FinishState runs while state still holds the old value so it knows which state is being
    /// left, and StartState runs after the assignment so it sets up the new one; prevState is
    /// passed, but StartState does not read it.
    /// </summary>
    private void SetState(State nextState) {
        FinishState(nextState);

        State prevState = state;
        state = nextState;

        StartState(prevState);
    }

    /// <summary>
    /// Both message states share onMessageFinish, and clearing it after the call keeps it from
    /// running twice; nextState is not consulted.
    /// </summary>
    private void FinishState(State nextState) {
        if(state == State.MESSAGE) {
            if(onMessageFinish != null) {
                onMessageFinish();
                onMessageFinish = null;
            }

        } else if(state == State.DETAIL) {
        } else if(state == State.OPEN_CHEST_MESSAGE) {
            if(onMessageFinish != null) {
                onMessageFinish();
                onMessageFinish = null;
            }
        } else if(state == State.END) {
        }
    }

	void StartState(State prevState) {
		if(state == State.MESSAGE) {
            // The message window is placed below centre at minus (half its height + 180), e.g.
            // height 200 gives setY(-280); integer division drops the half for odd heights.
            this.messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, message, 180, false);
            messageWindow.setSoundMuteFlag(soundMuteFlag);
            // The decision sound on close is skipped when there is no sound manager.
            messageWindow.onClose += () => {
                if(GlobalData.Get().soundManager != null) {
                    GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
                }
            };
			int height = messageWindow.GetWindowHeight()/2 + 180;
			messageWindow.setY(-height);

			// While the message shows, the three sprites fade from transparent to opaque over
			// 0.3/gameSpeed seconds.
			MyTween.Add(iconSp.gameObject, 0.3f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
				FadeUIWidget(0.0f, 1.0f);
			MyTween.Add(iconBgSp.gameObject, 0.3f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
				FadeUIWidget(0.0f, 1.0f);
			MyTween.Add(iconBgFrameSp.gameObject, 0.3f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
				FadeUIWidget(0.0f, 1.0f);
		} else if(state == State.DETAIL) {

            if(itemType == DropData.TYPE_ITEM) {
                // The detail window starts with its colliders off and its own icon hidden, so the
                // icon flying in from this window stands in for it until the move ends.
                var window = ItemDetailWindow.CreateObject(true, false);
                window.SetData(itemId, -1);
                window.startSeFlg = false;
                window.onFinish += () => {
                    SetState(State.END);
                };
                window.SetStart();
                window.SetColliderEnable(false);

                window.iconSp.gameObject.SetActive(false);

                // Viewのアイコンへ移動
                Vector3 targetPos = window.iconSp.transform.localPosition;
                MyTween tween;
                // Over 0.5/gameSpeed seconds the icon moves to the detail icon's local position
                // and shrinks to a quarter scale; the background and frame follow the same path,
                // shrink to a third and fade to 0.
                tween = MyTween.Add(iconSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
                tween.Move(targetPos);
                tween.Scale(Vector3.one / 4);
                // When the move ends, the detail icon and input are switched on only if the window
                // still exists and has not finished.
                tween.OnFinish += () => {
                    if(window != null && !window.CheckFinished()) {
                        window.iconSp.gameObject.SetActive(true);
                        window.SetColliderEnable(true);
                    }
                };

                // Viewのアイコンへ移動
                tween = MyTween.Add(iconBgSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
                tween.Move(targetPos);
                tween.Scale(Vector3.one / 3);
                tween.FadeUIWidget(0.0f);

                // Viewのアイコンへ移動
                tween = MyTween.Add(iconBgFrameSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
                tween.Move(targetPos);
                tween.Scale(Vector3.one / 3);
                tween.FadeUIWidget(0.0f);

                // The flying icon is hidden after a fixed 0.61 seconds, a delay that is not
                // divided by gameSpeed.
                StartCoroutine(Util.DelaySetActive(iconSp.gameObject, false, 0.61f));
                
            } else if(itemType == DropData.TYPE_WEAPON) {
                // Repeats the item branch step for step, using WeaponDetailWindow.
                var window = WeaponDetailWindow.CreateObject(true, false);
                window.SetData(itemId, -1);
                window.startSeFlg = false;
                window.onFinish += () => {
                    SetState(State.END);
                };
                window.SetStart();
                window.SetColliderEnable(false);

                window.iconSp.gameObject.SetActive(false);

                // Viewのアイコンへ移動
                Vector3 targetPos = window.iconSp.transform.localPosition;
                MyTween tween;
                tween = MyTween.Add(iconSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
                tween.Move(targetPos);
                tween.Scale(Vector3.one / 4);
                tween.OnFinish += () => {
                    if(window != null && !window.CheckFinished()) {
                        window.iconSp.gameObject.SetActive(true);
                        window.SetColliderEnable(true);
                    }
                };

                // Viewのアイコンへ移動
                tween = MyTween.Add(iconBgSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
                tween.Move(targetPos);
                tween.Scale(Vector3.one / 3);
                tween.FadeUIWidget(0.0f);

                // Viewのアイコンへ移動
                tween = MyTween.Add(iconBgFrameSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
                tween.Move(targetPos);
                tween.Scale(Vector3.one / 3);
                tween.FadeUIWidget(0.0f);
            
                StartCoroutine(Util.DelaySetActive(iconSp.gameObject, false, 0.61f));
            }
			
		} else if(state == State.OPEN_CHEST) {
			// Each sprite jumps to 0.2 scale and 260 units below its y. Over 0.5/gameSpeed seconds
			// it then becomes opaque, grows to 1.2 and moves to the local origin with exponential
			// ease-out.
			Util.set_scale( iconSp.gameObject ,0.2f , 0.2f);
			Util.set_y(iconSp.gameObject , iconSp.transform.localPosition.y - 260);
			MyTween tween;
			tween = MyTween.Add(iconSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
			tween.FadeUIWidget(1.0f , 1.0f);
			tween.Scale(Vector3.one * 1.2f);
			tween.Move(Vector3.zero, new MyTween.Easing(MyTween.EaseExpoOut));

			Util.set_scale( iconBgSp.gameObject ,0.2f , 0.2f);
			Util.set_y(iconBgSp.gameObject , iconBgSp.transform.localPosition.y - 260);
			tween = MyTween.Add(iconBgSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
			tween.FadeUIWidget(1.0f , 1.0f);
			tween.Scale(Vector3.one * 1.2f);
			tween.Move(Vector3.zero, new MyTween.Easing(MyTween.EaseExpoOut));

			Util.set_scale( iconBgFrameSp.gameObject ,0.2f , 0.2f);
			Util.set_y(iconBgFrameSp.gameObject , iconBgFrameSp.transform.localPosition.y - 260);
			tween = MyTween.Add(iconBgFrameSp.gameObject, 0.5f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
			tween.FadeUIWidget(1.0f , 1.0f);
			tween.Scale(Vector3.one * 1.2f);
			tween.Move(Vector3.zero, new MyTween.Easing(MyTween.EaseExpoOut));
			// Only the frame tween gets this handler, and = replaces any earlier one; the handler
			// settles all three sprites.
			tween.OnFinish = onFinishOpenChest;
			// The wait equals the tween length, so the message opens about when the settle to
			// scale 1 begins.
			waitTime = WaitTimeObject.startTime( 0.5f/GlobalData.Get().gameSpeed);
        } else if(state == State.OPEN_CHEST_RARE) {
            // The rare effect keeps the sprites in place at 1.2 scale and fades them in from 0.01
            // alpha over 0.25/gameSpeed seconds.
            Util.set_scale(iconSp.gameObject, 1.2f, 1.2f);
            MyTween tween;
			tween = MyTween.Add(iconSp.gameObject, 0.25f/GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).
                FadeUIWidget(0.01f, 1.0f);

			Util.set_scale( iconBgSp.gameObject , 1.2f , 1.2f);
			tween = MyTween.Add(iconBgSp.gameObject, 0.25f/GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).
                FadeUIWidget(0.01f, 1.0f);

			Util.set_scale( iconBgFrameSp.gameObject , 1.2f , 1.2f);
			tween = MyTween.Add(iconBgFrameSp.gameObject, 0.25f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE).
                FadeUIWidget(0.01f, 1.0f);
			tween.OnFinish = onFinishOpenChest;
			// The 0.3-second wait is slightly longer than the 0.25-second fade, so the message
			// follows just after the settle starts.
			waitTime = WaitTimeObject.startTime( 0.3f/GlobalData.Get().gameSpeed);
		} else if(state == State.OPEN_CHEST_MESSAGE) {
            // Same placement as in MESSAGE but without the icon fade-in, because the chest
            // animation has already shown the sprites.
            this.messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, message, 180, false);
            messageWindow.setSoundMuteFlag(soundMuteFlag);
            messageWindow.onClose += () => {
                if(GlobalData.Get().soundManager != null) {
                    GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
                }
            };
			int height = messageWindow.GetWindowHeight()/2 + 180;
			messageWindow.setY(-height);

		} else if(state == State.END) {
            if(onFinish != null) {
                onFinish();
                onFinish = null;
            }
            // The state reaches NONE after this timer rather than when onFinish returns.
            waitTime = WaitTimeObject.startTime( 0.3f/GlobalData.Get().gameSpeed);
		}
	}

	/// <summary>
	/// Shrinks all three sprites from 1.2 back to scale 1 over 0.2/gameSpeed seconds with linear
	/// easing.
	/// </summary>
	void onFinishOpenChest() {
		MyTween tween;
		tween = MyTween.Add(iconSp.gameObject, 0.2f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
		tween.Scale(Vector3.one , MyTween.EaseLiner);

		tween = MyTween.Add(iconBgSp.gameObject, 0.2f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
		tween.Scale(Vector3.one , MyTween.EaseLiner);

		tween = MyTween.Add(iconBgFrameSp.gameObject, 0.2f/GlobalData.Get().gameSpeed, 0.0f , MyTween.Loop.ONCE);
		tween.Scale(Vector3.one , MyTween.EaseLiner);
	}

	/// <summary>
	/// 外部からオブジェクトを削除する
	/// </summary>
	public void DestroyObj() {
		// Works in any state and fires neither onMessageFinish nor onFinish.
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// 画面を開始する
	/// </summary>
	public void Open() {
		// Starts the message-first flow; only the callbacks assigned beforehand are used.
		SetState(State.MESSAGE);
	}

	public void OpenChest(bool isRare) {
        if(isRare) {
            SetState(State.OPEN_CHEST_RARE);
        } else {
            SetState(State.OPEN_CHEST);
        }
    }

	/// <summary>
	/// 詳細モーダルを開いているかのチェック
	/// </summary>
	public bool checkDetail() {
		// True from the start of DETAIL until the detail window's onFinish moves to END.
		return state == State.DETAIL;
	}

    /// <summary>
    /// 終了状態か
    /// </summary>
    public bool checkFinish() {
        // True both before Open or OpenChest and after END's wait has elapsed.
        return state == State.NONE;
    }

	/// <summary>
	/// オブジェクト作成
	/// </summary>
	public static ItemGetWindow CreateObject(int itemType , int itemId, string message) {
        Transform parentTransform = GlobalData.Get().uiPanel.transform;
        string prefabPath = "Prefabs/Common/ItemGetWindow";
        // Created at the origin with the panel's local rotation, then reparented below.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(prefabPath) , new Vector3(0,0,0) , parentTransform.transform.localRotation);
        
        var pos = obj.transform.localPosition;	
        var rot = obj.transform.localRotation;
        var scale = obj.transform.localScale;

        // Reparenting keeps the world transform, so the local values recorded above are restored
        // to make the prefab's own position, rotation and scale apply relative to the UI panel.
        obj.transform.parent = parentTransform.transform;
        
        obj.transform.localPosition = pos;
        obj.transform.localRotation = rot;
        obj.transform.localScale = scale;
        
		ItemGetWindow window = obj.GetComponent<ItemGetWindow>();
		// Init runs before returning, so the sprites are set before the caller picks Open or
		// OpenChest.
		window.Init(itemType , itemId, message);
		return window;
	}

    /// <summary>
    /// 一時的にメッセージのSE無し
    /// </summary>
    public void setSoundMuteFlag(bool _flag) {
        soundMuteFlag = _flag;
    }
}
