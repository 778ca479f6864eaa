/*
 * A quest detail popup is built from a prefab by CreateObject, which runs Init to find its child
 * sprites, build four text labels and hide the popup. SetData fills the labels from the chapter's
 * unlock entries, greying unmet conditions and showing a check marker beside each met one.
 * SetStart and SetEnd drive a small state machine that Update advances with a timer: START grows
 * the window from zero height while it rises and fades in, then WAIT shows the labels, and END
 * collapses it before returning to NONE. The labels sit apart from this object, so they are
 * toggled and destroyed separately.
 */
using UnityEngine;
using System.Collections.Generic;


public class QuestSelectDetailMessage2 : MonoBehaviour
{

    //------------------------------------
    private enum State {
        /// <summary>
        /// Idle and hidden; SetEnd does nothing in this state.
        /// </summary>
        NONE,

        /// <summary>
        /// The open animation is running; Update moves to WAIT when the timer set in StartState
        /// runs out.
        /// </summary>
        START,
        /// <summary>
        /// Fully open with labels visible; no timer leaves this state, only a call to SetEnd or
        /// SetStart.
        /// </summary>
        WAIT,
        /// <summary>
        /// The close animation is running; when its timer runs out the state becomes NONE and the
        /// object is deactivated.
        /// </summary>
        END,
    }

    private enum TextIndex {
        DETAIL,

        UNLOCK_INFO_1,

        UNLOCK_INFO_2,

        UNLOCK_INFO_3,
    }

    /// <summary>
    /// Local position the window rises to while opening from local zero; closing moves it back to
    /// zero.
    /// </summary>
    private static readonly Vector3 VIEW_POS = new Vector3(0.0f, 250.0f, 0.0f);

    //初期状態はY方向にスケールを０にする
	private static readonly Vector3 FADE_IN_SCALE = new Vector3(1.0f, 0.0f, 1.0f);
    //------------------------------------
    SpriteRenderer windowSp;
    /// <summary>
    /// Entries 0 to 2 match UNLOCK_INFO_1 to UNLOCK_INFO_3 and are indexed by those positions in
    /// SetData.
    /// </summary>
    List<SpriteRenderer> markerList;
    /// <summary>
    /// The labels are given textLabelRoot rather than this object, so deactivating this GameObject
    /// leaves them as they are; SetTextActive and SetDestroy handle them instead.
    /// </summary>
    private Dictionary<TextIndex,NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

    private GameObject textLabelRoot;

    State state;

    /// <summary>
    /// One timer shared by START and END, replaced by StartState each time either state begins.
    /// </summary>
    WaitTimeObject waitTime;
    
    //------------------------------------

    private void Init(){
        this.textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("ChapterContainerTextRoot").gameObject;
        this.windowSp = this.transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer> ();
        
        this.markerList = new List<SpriteRenderer>();
        this.markerList.Add(this.transform.FindChild("ChackMarkSp1").gameObject.GetComponent<SpriteRenderer>());
        this.markerList.Add(this.transform.FindChild("ChackMarkSp2").gameObject.GetComponent<SpriteRenderer>());
        this.markerList.Add(this.transform.FindChild("ChackMarkSp3").gameObject.GetComponent<SpriteRenderer>());

        // CreateText reads transform.position, so it must run after CreateObject has parented and
        // positioned the object. Init runs only once; a second run would throw on the duplicate
        // dictionary keys.
        this.CreateText();
        this.gameObject.SetActive (false);
        
        this.state = State.NONE;
    }

    void Update () {
		if (this.state == State.START) {
			// Before the first SetStart the timer is null, so the check skips it.
			if (this.waitTime != null && this.waitTime.checkWaitTime ()) {
				this.SetState (State.WAIT);
			}
		} else if (this.state == State.WAIT) {
		} else if (this.state == State.END) {
			if (this.waitTime != null && this.waitTime.checkWaitTime ()) {
				this.SetState (State.NONE);
			}
		}
    }

    /// <summary>
    /// FinishState runs before the assignment so that it still sees the outgoing state; StartState
    /// runs after it and sees the new one.
    /// </summary>
    private void SetState( State nextState ){
        this.FinishState(nextState);

        this.state = nextState;

        this.StartState();
    }

    private void FinishState( State nextState ){
		if( this.state == State.START ){
			// Leaving START shows the labels, so the text appears only once the open animation has
			// finished.
			this.SetTextActive(true);
		}else if( this.state == State.WAIT ){
		}else if( this.state == State.END ){
			// Leaving END hides the whole window once the close timer has run out.
			this.gameObject.SetActive(false);
		}
    }

    private void StartState(){
		if( this.state == State.START ){
			this.gameObject.SetActive(true);
			// Labels stay hidden while the window grows; they are shown again when START finishes.
			this.SetTextActive(false);

			// Resetting to local zero with zero Y scale means a restart during closing always
			// begins from the collapsed pose.
			transform.localPosition = Vector3.zero;
			transform.localScale = FADE_IN_SCALE;

			MyTween tween1 = MyTween.Add( this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween1.Move( QuestSelectDetailMessage2.VIEW_POS );
			tween1.Scale(Vector3.one);

			MyTween tween2 = MyTween.Add( this.windowSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween2.Fade( 0.0f, 1.0f );
			// The timer uses the same 0.3 as the tweens, so WAIT begins as the open motion ends.
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}else if( this.state == State.WAIT ){
		}else if( this.state == State.END ){
			// Text is hidden at once, before the 0.1 collapse starts.
			SetTextActive(false);
			MyTween tween1 = MyTween.Add( this.gameObject, 0.1f, 0.0f, MyTween.Loop.ONCE );
			tween1.Move( Vector3.zero );
			tween1.Scale(QuestSelectDetailMessage2.FADE_IN_SCALE);

			MyTween tween2 = MyTween.Add( this.windowSp.gameObject, 0.1f, 0.0f, MyTween.Loop.ONCE );
			tween2.Fade( 0.0f);


			this.waitTime = WaitTimeObject.startTime(0.1f);
		}
    }


	private void CreateText(){

		// World position at creation time; the labels are placed once and do not follow later
		// moves of this object.
		Vector3 pos = this.transform.position;

		// The detail block sits 218 left of and 420 above the window origin.
		NGUILabel detailSp = NGUILabel.CreateObject(this.textLabelRoot,string.Empty,  pos.x-218, pos.y+420, 0);
		detailSp.setFontSize(20);
		detailSp.setWidth(450);
		detailSp.setHeight(250);
		detailSp.setFontColor(NGUIText.textColor.normal);
        detailSp.setEffectOutline(Color.black);
        detailSp.gameObject.SetActive(false);

        this.dicText.Add(QuestSelectDetailMessage2.TextIndex.DETAIL,detailSp);


		// The three unlock rows share an x offset and step down 26 units each: y offsets 140, 114
		// and 88.
		NGUILabel unlockInfoSp1 = NGUILabel.CreateObject(this.textLabelRoot,string.Empty,  pos.x-198, pos.y+140, 0);
		unlockInfoSp1.setFontSize(18);
		unlockInfoSp1.setWidth(420);
		unlockInfoSp1.setHeight(18);
		unlockInfoSp1.setFontColor(NGUIText.textColor.normal);
        unlockInfoSp1.setEffectOutline(Color.black);
        unlockInfoSp1.gameObject.SetActive(false);

        this.dicText.Add(QuestSelectDetailMessage2.TextIndex.UNLOCK_INFO_1,unlockInfoSp1);


		NGUILabel unlockInfoSp2 = NGUILabel.CreateObject(this.textLabelRoot,string.Empty,  pos.x-198, pos.y+114, 0);
		unlockInfoSp2.setFontSize(18);
		unlockInfoSp2.setWidth(420);
		unlockInfoSp2.setHeight(18);
		unlockInfoSp2.setFontColor(NGUIText.textColor.normal);
        unlockInfoSp2.setEffectOutline(Color.black);
        unlockInfoSp2.gameObject.SetActive(false);

        this.dicText.Add(QuestSelectDetailMessage2.TextIndex.UNLOCK_INFO_2,unlockInfoSp2);


		NGUILabel unlockInfoSp3 = NGUILabel.CreateObject(this.textLabelRoot,string.Empty,  pos.x-198, pos.y+88, 0);
		unlockInfoSp3.setFontSize(18);
		unlockInfoSp3.setWidth(420);
		unlockInfoSp3.setHeight(18);
		unlockInfoSp3.setFontColor(NGUIText.textColor.normal);
        unlockInfoSp3.setEffectOutline(Color.black);
        unlockInfoSp3.gameObject.SetActive(false);

        this.dicText.Add(QuestSelectDetailMessage2.TextIndex.UNLOCK_INFO_3,unlockInfoSp3);

    }


    //------------------------------------

    public void SetStart(){
		// There is no guard, so calling this in any state restarts the open animation from the
		// collapsed pose.
		this.SetState( QuestSelectDetailMessage2.State.START);
    }

	public void SetEnd(){
		// Ignored when already idle or closing, so repeated calls do not restart the close tween
		// or its timer.
		if( this.state != QuestSelectDetailMessage2.State.NONE && this.state != QuestSelectDetailMessage2.State.END) {
			this.SetState( QuestSelectDetailMessage2.State.END);
		}
	}

	public void SetDestroy(){
        // Only the labels are destroyed, not this object. The dictionary is then empty, so SetData
        // would throw on its first lookup after this call.
        foreach (KeyValuePair<TextIndex, NGUILabel> pair in this.dicText) {
            GameObject.Destroy(pair.Value.gameObject);
        }
        this.dicText.Clear();
	}

    /// <summary>
    /// メインクエストで使う
    /// </summary>
    public void SetData(QuestMainMasterData.ChapterData questData)
    {
        List<QuestUnlockMasterData.UnlockInfo> unlockList = QuestUnlockMasterData.Get.GetUnlockMessage(
            QuestUnlockMasterData.QuestType.MAIN_CHAPTER, questData.id);

        // A missing entry becomes empty text with the flag true. With one entry, rows 2 and 3 get
        // "" and normal colour, and their markers stay off because the text is empty.
        string unlock1 = unlockList.Count >= 1 ? unlockList[0].unlockMessage : string.Empty;
        bool unlockOkFlg1 = unlockList.Count >= 1 ? unlockList[0].unlockClearFlg : true;

        string unlock2 = unlockList.Count >= 2 ? unlockList[1].unlockMessage : string.Empty;
        bool unlockOkFlg2 = unlockList.Count >= 2 ? unlockList[1].unlockClearFlg : true;

        string unlock3 = unlockList.Count >= 3 ? unlockList[2].unlockMessage : string.Empty;
        bool unlockOkFlg3 = unlockList.Count >= 3 ? unlockList[2].unlockClearFlg : true;

        this.SetData(questData.detail, unlock1, unlockOkFlg1, unlock2, unlockOkFlg2, unlock3, unlockOkFlg3);
    }
    /// <summary>
    /// イベントクエストで使う
    /// </summary>
    public void SetData(QuestEventMasterData.ChapterData questData)
    {
        List<QuestUnlockMasterData.UnlockInfo> unlockList = QuestUnlockMasterData.Get.GetUnlockMessage(
            QuestUnlockMasterData.QuestType.EVENT_CHAPTER, questData.id);

        string unlock1 = unlockList.Count >= 1 ? unlockList[0].unlockMessage : string.Empty;
        bool unlockOkFlg1 = unlockList.Count >= 1 ? unlockList[0].unlockClearFlg : true;

        string unlock2 = unlockList.Count >= 2 ? unlockList[1].unlockMessage : string.Empty;
        bool unlockOkFlg2 = unlockList.Count >= 2 ? unlockList[1].unlockClearFlg : true;

        string unlock3 = unlockList.Count >= 3 ? unlockList[2].unlockMessage : string.Empty;
        bool unlockOkFlg3 = unlockList.Count >= 3 ? unlockList[2].unlockClearFlg : true;

        this.SetData(questData.detail, unlock1, unlockOkFlg1, unlock2, unlockOkFlg2, unlock3, unlockOkFlg3);
    }

    /// <summary>
    /// Both public overloads end here after reducing their chapter data to a detail string and
    /// three message and flag pairs.
    /// </summary>
    private void SetData(string detail,string unlock1,bool unlockOkFlg1,string unlock2,bool unlockOkFlg2,string unlock3,bool unlockOkFlg3)
    {
        this.dicText[TextIndex.DETAIL].setText(detail);

        //解放条件メッヤージ１
        this.dicText[TextIndex.UNLOCK_INFO_1].setText(unlock1);
        // A false flag greys the row; a true flag, or a missing entry, keeps the normal colour.
        this.dicText[TextIndex.UNLOCK_INFO_1].setFontColor(unlockOkFlg1 ? NGUIText.textColor.normal : NGUIText.textColor.gray);

        //解放条件メッヤージ２
        this.dicText[TextIndex.UNLOCK_INFO_2].setText(unlock2);
        this.dicText[TextIndex.UNLOCK_INFO_2].setFontColor(unlockOkFlg2 ? NGUIText.textColor.normal : NGUIText.textColor.gray);

        //解放条件メッヤージ３
        this.dicText[TextIndex.UNLOCK_INFO_3].setText(unlock3);
        this.dicText[TextIndex.UNLOCK_INFO_3].setFontColor(unlockOkFlg3 ? NGUIText.textColor.normal : NGUIText.textColor.gray);


        // A marker shows only for a non-empty message whose flag is true. A single entry with the
        // flag false gives a grey row 1 and no markers at all.
        this.markerList[0].gameObject.SetActive( !string.IsNullOrEmpty(unlock1) && unlockOkFlg1);
        this.markerList[1].gameObject.SetActive( !string.IsNullOrEmpty(unlock2) && unlockOkFlg2);
        this.markerList[2].gameObject.SetActive( !string.IsNullOrEmpty(unlock3) && unlockOkFlg3);
    }

    /// <summary>
    /// This is the only way the labels are shown or hidden, because they do not sit under this
    /// object.
    /// </summary>
    public void SetTextActive(bool active ){
        foreach (KeyValuePair<TextIndex, NGUILabel> pair in this.dicText) {
            pair.Value.gameObject.SetActive(active);
        }
    }

    //------------------------------------
    public static QuestSelectDetailMessage2 CreateObject(GameObject parent) {
        string resourcePath = "Prefabs/SceneQuestSelect/QuestSelectDetailMessage2";
        // The object is instantiated at the origin with the parent's rotation, and its prefab
        // local transform is saved before parenting.
        GameObject resource = (GameObject)Instantiate(Resources.Load(resourcePath), new Vector3(0.0f, 0.0f, 0.0f), parent.transform.localRotation);
        Vector3 localPosition = resource.transform.localPosition;
        Quaternion localRotation = resource.transform.localRotation;
        Vector3 localScale = resource.transform.localScale;
        // Assigning parent keeps the world pose and so changes the local values; the saved prefab
        // values are restored right after.
        resource.transform.parent = parent.transform;
        resource.transform.localPosition = localPosition;
        resource.transform.localRotation = localRotation;
        resource.transform.localScale = localScale;
        QuestSelectDetailMessage2 result = resource.GetComponent<QuestSelectDetailMessage2>();
        // Init must run after parenting, because CreateText places labels from the final world
        // position.
        result.Init();
        return result;
    }
}
