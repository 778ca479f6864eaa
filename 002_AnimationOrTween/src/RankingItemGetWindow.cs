/*
 * Shows a popup for an item gained in a ranking event: an icon, a message window with the item
 * name and amount, and a point label that counts up. CreateObject instantiates the prefab and runs
 * Init, which resolves the name and icon sprites; Open then enters MESSAGE, and Update drives the
 * states from there. SetState calls FinishState while state still holds the old value and
 * StartState once it holds the new one, so callbacks fire on leaving MESSAGE and on entering END.
 * Callers set setSoundMuteFlag before Open, poll checkFinish until it reports NONE again, then
 * call DestroyObj.
 */
using System;
using UnityEngine;

public class RankingItemGetWindow : MonoBehaviour {

    private enum State {
        NONE,
        MESSAGE,
        ADD_POINT,
        END,
    }

    /// <summary>
    /// Invoked once when the MESSAGE state is left, then cleared so it cannot fire a second time.
    /// </summary>
    public System.Action onMessageFinish;
    /// <summary>
    /// Invoked once on entering END, before the point window is destroyed, then cleared.
    /// </summary>
    public System.Action onFinish;

    private GameObject iconObj;
    private UI2DSprite iconSp;
    private UI2DSprite iconBgSp;
    private UI2DSprite iconBgFrameSp;
    
    private State state;
	private WaitTimeObject waitTime;
    private MessageWindow messageWindow;

    private int itemType;
    private int itemId;
    private string itemName;
    /// <summary>
    /// Displayed total; Update adds one per step while getPoint drops toward zero, so the label can
    /// reach the starting total plus the gained amount.
    /// </summary>
    private int rankingPoint;
    private int getPoint;
    private string message;
    private GameObject pointWindow;
    private NGUILabel pointTextTitle;
    private NGUILabel pointTextValue;

    /// <summary>
    /// Only read when the message window is created in StartState, so it must be set before Open.
    /// </summary>
    private bool soundMuteFlag;

    private void Init(int itemType, int itemId, int _rankingPoint, int _getPoint)
    {
        this.itemType = itemType;
        this.itemId = itemId;
        this.rankingPoint = _rankingPoint;
        this.getPoint = _getPoint;

        // The name comes from the master of itemType; a currency is silver.
        if (itemType == (int)SeasonEventData.RankingItemType.WEAPON) {
            itemName = WeaponMasterData.Get(itemId).name;
        } else if (itemType == (int)SeasonEventData.RankingItemType.CURRENCY) {
            itemName = "銀貨";
        } else {
            itemName = ItemMasterData.Get(itemId).name;
        }
        message = itemName + "を " + getPoint + "個 手に入れた";

        // FindChild returns null for a missing child and the .gameObject access then throws, so
        // the prefab needs Icon with IconSp, IconBgSp and IconBgFrameSp under it, plus
        // pointWindow.
        iconObj = transform.FindChild("Icon").gameObject;
        iconSp = iconObj.transform.FindChild("IconSp").gameObject.GetComponent<UI2DSprite>();
        iconBgSp = iconObj.transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();
        iconBgFrameSp = iconObj.transform.FindChild("IconBgFrameSp").gameObject.GetComponent<UI2DSprite>();
        pointWindow = transform.FindChild("pointWindow").gameObject;

        // アイテムの画像をセット
        Sprite spriteIcon = null;
        Sprite spriteIconBg = null;
        // For a type that matches none of these branches, both sprites are assigned null.
        if (itemType == (int)SeasonEventData.RankingItemType.ITEM) {
            // アイテムマスター取得
            ItemMasterData.Data itemMData = ItemMasterData.Get(itemId);
            spriteIcon = ItemMasterData.GetIconSprite(itemMData.imageId);
            spriteIconBg = ItemMasterData.GetIconBgSprite(itemMData);
        } else if (itemType == (int)SeasonEventData.RankingItemType.WEAPON) {
            // 武器マスター取得
            WeaponMasterData.Data weaponData = WeaponMasterData.Get(itemId);
            spriteIcon = WeaponMasterData.GetIconSprite(weaponData.weaponType, weaponData.imageId);
            spriteIconBg = WeaponMasterData.GetIconBgSprite (weaponData);
        } else if (itemType == (int)SeasonEventData.RankingItemType.CURRENCY) {
            // 通貨の画像を取得
            spriteIcon = Resources.Load<Sprite> ("Sprites/ItemIcon/coin_icon");
            spriteIconBg = ItemMasterData.GetIconNormalBgSprite ();
        }

        iconSp.sprite2D = spriteIcon;
        iconBgSp.sprite2D = spriteIconBg;

        // NONE makes checkFinish return true until Open is called.
        state = State.NONE;
    }

	void Update () {
        if (state == State.MESSAGE) {
            // Once the message window reports finished, the three icon layers fade out and END
            // starts; the fade length is divided by gameSpeed, so at speed 2 it takes 0.15 s.
            if (messageWindow.checkFinish()) {
                MyTween.Add(iconSp.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeOutUIWidget();
                MyTween.Add(iconBgSp.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeOutUIWidget();
                MyTween.Add(iconBgFrameSp.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeOutUIWidget();
                SetState(State.END);
            }

            // Counts up one unit per tick while in MESSAGE: the first tick waits the 1.0 s set in
            // StartState, later ones 0.1 s, not scaled by gameSpeed. With rankingPoint 10 and
            // getPoint 3 the label reads 10, then 11, 12 and 13.
            if (0 < getPoint && waitTime.checkWaitTime()) {
                getPoint--;
                rankingPoint++;
                setPointTextValue();
                waitTime = WaitTimeObject.startTime(0.1f);
            }
        }else if (state == State.ADD_POINT) {
        }else if(state == State.END) {
            // END waits 0.3 / gameSpeed seconds, the same length as the icon fade-out, before
            // returning to NONE.
            if (waitTime.checkWaitTime()) {
                SetState(State.NONE);
            }
        }
	}

    private void SetState(State nextState) {
        // Must run before state is reassigned, because FinishState tests the state being left.
        FinishState(nextState);
        State prevState = state;
        state = nextState;
        StartState(prevState);
    }

    private void FinishState(State nextState) {
        if (state == State.MESSAGE) {
            if (onMessageFinish != null) {
                onMessageFinish();
                onMessageFinish = null;
            }
        } else if (state == State.END) {
        }
    }

    private void StartState(State prevState) {
        if (state == State.MESSAGE) {
            // The message window is parented to the shared UI panel, not to this object.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, message, 180, false);
            messageWindow.setSoundMuteFlag(soundMuteFlag);
            // Plays the decision sound when the message window closes, but only if a sound manager
            // exists.
            messageWindow.onClose += () => {
                if (GlobalData.Get().soundManager != null) {
                    GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
                }
            };

            // タイトル部分
            pointTextTitle = NGUILabel.CreateObject(pointWindow.gameObject, string.Empty + itemName, -120, 0f, 3);
            pointTextTitle.setDepth(200);
            pointTextTitle.setFontSize(24);
            pointTextTitle.setFontColor(NGUILabel.FontColor.WHITE);

            // 値部分
            pointTextValue = NGUILabel.CreateObject(pointWindow.gameObject, string.Empty, 120, 0f, 4);
            pointTextValue.setDepth(201);
            pointTextValue.setFontSize(24);
            pointTextValue.setFontColor(NGUILabel.FontColor.WHITE);
            setPointTextValue();

            // メッセージウインドウを画面の上に表示させる
            int windowY = messageWindow.GetWindowHeight() / 2 + 180;
            messageWindow.setY(-windowY);

            // The icon layers fade in over the same scaled 0.3 s that the fade-out uses.
            MyTween.Add(iconSp.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 1.0f);
            MyTween.Add(iconBgSp.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 1.0f);
            MyTween.Add(iconBgFrameSp.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 1.0f);
            waitTime = WaitTimeObject.startTime(1.0f);
        } else if (state == State.ADD_POINT) {
        }else if(state == State.END) {
            if (onFinish != null) {
                onFinish();
                onFinish = null;
            }
            if (pointWindow != null) {
                // Destroying pointWindow also removes both labels created under it.
                Destroy(pointWindow.gameObject);
            }
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }
	}
    private void onFinishOpenChest() {
        MyTween.Add(iconSp.gameObject, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(Vector3.one, MyTween.EaseLiner);
        MyTween.Add(iconBgSp.gameObject, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(Vector3.one, MyTween.EaseLiner);
        MyTween.Add(iconBgFrameSp.gameObject, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(Vector3.one, MyTween.EaseLiner);
    }

    /// <summary>
    /// Destroys only this window's object; the message window sits under the UI panel and is not
    /// destroyed here.
    /// </summary>
    public void DestroyObj() {
        Destroy(this.gameObject);
    }

    public bool checkFinish() {
        // True both before Open and after END's wait has run out.
        return (state == State.NONE);
    }

    public void Open() {
        SetState(State.MESSAGE);
    }

    private void setPointTextValue()
    {
        // Shows the running rankingPoint, not the amount gained.
        pointTextValue.setText(string.Empty + rankingPoint + " 個");
    }

    /// <summary>
    /// Setting transform.parent keeps the world pose and rewrites the local values, so the prefab's
    /// local position, rotation and scale are saved first and restored after attaching to the UI
    /// panel.
    /// </summary>
    public static RankingItemGetWindow CreateObject(int itemType, int itemId, int _rankingPoint, int _getPoint) {
        Transform topTransform = GlobalData.Get().uiPanel.transform;
        GameObject window = Instantiate(Resources.Load("Prefabs/MapUI/RankingItemGetWindow"), new Vector3(0.0f, 0.0f, 0.0f), topTransform.transform.localRotation) as GameObject;
        Vector3 localPos = window.transform.localPosition;
        Quaternion localRot = window.transform.localRotation;
        Vector3 localScale = window.transform.localScale;
        window.transform.parent = topTransform.transform;
        window.transform.localPosition = localPos;
        window.transform.localRotation = localRot;
        window.transform.localScale = localScale;

        RankingItemGetWindow script = window.GetComponent<RankingItemGetWindow>();
        script.Init(itemType, itemId, _rankingPoint, _getPoint);

        return script;
    }

    public void setSoundMuteFlag(bool _flag)
    {
        soundMuteFlag = _flag;
    }
}
