/*
 * Wraps an NGUI UILabel with integer codes for anchors and colours, plus small helpers for text,
 * size, depth and tweened effects. CreateObject instantiates the label prefab under a parent and
 * calls Init to cache the UILabel and UIWidget and reset the colour. It then applies an anchor
 * code and a position. The many aliases and nested constant classes all resolve to the same anchor
 * and colour codes, which setAnchor and setFontColor translate. Update only serves setDelay, and
 * colorDown tracks a dimmed state against baseColor.
 */
using UnityEngine;

public class NGUILabel : MonoBehaviour {
    /// <summary>
    /// Anchor codes 0 to 8 cover the top, middle and bottom rows; setAnchor maps each one to an
    /// NGUI pivot.
    /// </summary>
    public const int ANCHOR_LEFT        = 0;
    public const int ANCHOR_RIGHT       = 1;
    public const int ANCHOR_CENTER      = 2;

    public const int ANCHOR_LEFT_MID    = 3;
    public const int ANCHOR_RIGHT_MID   = 4;
    public const int ANCHOR_CENTER_MID  = 5;

    public const int ANCHOR_LEFT_BOT    = 6;
    public const int ANCHOR_RIGHT_BOT   = 7;
    public const int ANCHOR_CENTER_BOT  = 8;

    /// <summary>
    /// Colour codes read by setFontColor(int); any id outside 0 to 8 gives opaque black.
    /// </summary>
    public const int COLOR_BLACK    = 0;    //黒
    public const int COLOR_WHITE    = 1;    //白
    public const int COLOR_GRAY     = 2;    //灰
    public const int COLOR_GREEN    = 3;    //緑
    public const int COLOR_BLUE     = 4;    //青
    public const int COLOR_RED      = 5;    //赤
    public const int COLOR_ORANGE   = 6;    //オレンジ
    public const int COLOR_LIGHT_BLUE     = 7;    //水色
    public const int COLOR_DEEP_RASPBERRY = 8;    //赤紫

    /// <summary>
    /// Aliases only: each equals one of the codes above, so any of them may be passed where an int
    /// anchor is expected.
    /// </summary>
    public const int LEFT               = ANCHOR_LEFT;
    public const int RIGHT              = ANCHOR_RIGHT;
    public const int CENTER             = ANCHOR_CENTER;
    public const int ANCHOR_UP_LEFT     = ANCHOR_LEFT;
    public const int ANCHOR_UP_CENTER   = ANCHOR_CENTER;
    public const int ANCHOR_UPPER_LEFT  = ANCHOR_LEFT;
    public const int ANCHOR_UPPER_RIGHT = ANCHOR_RIGHT;

    public class ALIGNMENT {
        public const int LEFT   = ANCHOR_LEFT;
        public const int RIGHT  = ANCHOR_RIGHT;
        public const int CENTER = ANCHOR_CENTER;
    }
    public class POS {
        public const int LEFT   = ANCHOR_LEFT;
        public const int CENTOR = ANCHOR_CENTER;
    }
    public class LayerDepth {
        public const int NONE   = ANCHOR_LEFT;
    }
    /// <summary>
    /// PosBase values are the int anchor codes, so casting one to int gives a value setAnchor
    /// accepts.
    /// </summary>
    public enum PosBase {
        TOP_LEFT     = ANCHOR_LEFT,
        TOP_RIGHT    = ANCHOR_RIGHT,
        CENTER_LEFT  = ANCHOR_LEFT_MID,
        CENTER_RIGHT = ANCHOR_RIGHT_MID,
        CENTER       = ANCHOR_CENTER_MID,
    }
    public enum TEXT_ALIGNMENT {
        CENTER = ANCHOR_CENTER,
    }

    public const int FontColorWhite      = COLOR_WHITE;
    public const int FONT_COLOR_NAGATIVE = COLOR_RED;
    public const int BASE_COLOR_WHITE    = COLOR_WHITE;
    public const int BASE_COLOR_RED      = COLOR_RED;
    public class FontColor {
        public const int WHITE          = COLOR_WHITE;
        public const int NORMAL         = COLOR_WHITE;
        public const int LIGHT_BLUE     = COLOR_LIGHT_BLUE;
        public const int DEEP_RASPBERRY = COLOR_DEEP_RASPBERRY;
    }
    public class FONT_COLOR {
        public const int WHITE  = COLOR_WHITE;
    }
    public class FONT_COLOR_TYPE {
        public const int WHITE  = COLOR_WHITE;
    }
    public class COLOR {
        public const int WHITE  = COLOR_WHITE;
        public const int ORANGE = COLOR_ORANGE;
    }

    private UILabel uiLabel;
    private UIWidget uiWidget;
    /// <summary>
    /// True while setSideOn has raised the depth, so the 20-step raise is applied at most once.
    /// </summary>
    bool sideOnFlag = false;

    /// <summary>
    /// Records the last code given to setFontColor(int).
    /// </summary>
    int colorId;
    bool fadeFlag;
    /// <summary>
    /// baseColor holds the last rgb from setFontColor and endColor the dimmed colour; colorDown
    /// tweens between the two.
    /// </summary>
    Color baseColor;
    Color endColor;
    /// <summary>
    /// delayFlag and delayTime are set by setDelay and cleared by Update when the wait ends.
    /// </summary>
    bool delayFlag;
    WaitTimeObject delayTime;

	void Start () {
	
	}
    void Update()
    {
        //ディレイ
        if (delayFlag)
        {
            // Polled every frame; once the wait is over the label snaps to full alpha rather than
            // fading in.
            if (delayTime.checkWaitTime())
            {
                this.uiWidget.alpha = 1;
                delayFlag = false;
                delayTime = null;
            }
        }
    }

    public void Init(string _text)
    {
        // Init() must run first so that uiLabel and uiWidget are cached; the label then starts
        // black and undimmed.
        Init();
        uiLabel.text = _text;
        uiLabel.color = Color.black;
        fadeFlag = false;
        // Resets baseColor to all zeros; setFontColor later fills its rgb.
        baseColor = new Color();
    }
    public void Init()
    {
        uiLabel = (UILabel)this.gameObject.GetComponent("UILabel");
        uiWidget = (UIWidget)this.gameObject.GetComponent("UIWidget");
    }

    public static NGUILabel CreateObject(GameObject _parent, string _text)
    {
        return CreateObject(_parent, _text, 0.0f, 0.0f, ANCHOR_LEFT);
    }
    public static NGUILabel CreateObject(GameObject _parent, string _text, float _x, float _y, UIWidget.Pivot _pivot)
    {
        // Creates the label with a left anchor first, then overrides the pivot and applies _x and
        // _y again.
        NGUILabel script = CreateObject(_parent, _text, _x, _y, ANCHOR_LEFT);
        script.setAnchor(_pivot);
        script.setXY(_x, _y);
        return script;
    }
    public static NGUILabel CreateObject(GameObject _parent, string _text, float _x, float _y)
    {
        return CreateObject(_parent, _text, _x, _y, ANCHOR_LEFT);
    }
    public static NGUILabel CreateObject(GameObject _parent, string _text, float _x, float _y, int _anc)
    {
        // 本体作成
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/NGUILabel"),new Vector3(_x, _y,-1),_parent.transform.localRotation);
        Vector3 setPos = obj.transform.localPosition;
        Quaternion setRot = obj.transform.localRotation;
        Vector3 setScale = obj.transform.localScale;
        obj.transform.parent = _parent.transform;
        obj.transform.localPosition = setPos;
        obj.transform.localRotation = setRot;
        obj.transform.localScale = setScale;

        //スクリプト取得
        NGUILabel script = (NGUILabel)obj.GetComponent("NGUILabel");
        script.Init(_text);
        script.setAnchor(_anc);
        script.setXY(_x, _y);

        //戻り値
        return script;
    }

    public void setText(string _text)
    {
        uiLabel.text = _text;
    }
    /// <summary>
    /// フォントサイズ設定
    /// </summary>
    public void setFontSize(int _size)
    {
        uiLabel.fontSize = (_size);
    }

    /// <summary>
    /// 行間設定
    /// </summary>
    public void setSpacing(int _y)
    {
        uiLabel.spacingY = (_y);
    }
    /// <summary>
    /// ウィドス設定
    /// </summary>
    public void setWidth(int _w)
    {
        uiWidget.width = _w;
    }
    /// <summary>
    /// 高さ設定
    /// </summary>
    public void setHeight(int _h)
    {
        uiWidget.height = _h;
    }

    /// <summary>
    /// エフェクトの影つける
    /// </summary>
    public void setEffectOutline(Color _c)
    {
        uiLabel.effectStyle = UILabel.Effect.Outline;
        uiLabel.effectColor = _c;
    }

    public void setAnchor(int _anc)
    {
        // Codes without a branch leave the current pivot unchanged. ANCHOR_CENTER selects the
        // top-centre pivot, not the middle.
        if (_anc == ANCHOR_LEFT) {
            this.uiWidget.pivot = UIWidget.Pivot.TopLeft;
        }
        else if (_anc == ANCHOR_RIGHT) {
            this.uiWidget.pivot = UIWidget.Pivot.TopRight;
        }
        else if (_anc == ANCHOR_CENTER) {
            this.uiWidget.pivot = UIWidget.Pivot.Top;
        }
        else if (_anc == ANCHOR_LEFT_MID) {
            this.uiWidget.pivot = UIWidget.Pivot.Left;
        }
        else if (_anc == ANCHOR_RIGHT_MID) {
            this.uiWidget.pivot = UIWidget.Pivot.Right;
        }
        else if (_anc == ANCHOR_CENTER_MID) {
            this.uiWidget.pivot = UIWidget.Pivot.Center;
        }
        else if (_anc == ANCHOR_LEFT_BOT) {
            this.uiWidget.pivot = UIWidget.Pivot.BottomLeft;
        }
        else if (_anc == ANCHOR_RIGHT_BOT) {
            this.uiWidget.pivot = UIWidget.Pivot.BottomRight;
        }
        else if (_anc == ANCHOR_CENTER_BOT) {
            this.uiWidget.pivot = UIWidget.Pivot.Bottom;
        }
    }
    public void setAnchor(UIWidget.Pivot _pivot)
    {
        this.uiWidget.pivot = _pivot;
    }
    public void setAnchor(NGUIText.Alignment _alignment)
    {
        // Left and Right map directly; every other alignment falls to ANCHOR_CENTER, the
        // top-centre pivot.
        if (_alignment == NGUIText.Alignment.Left) {
            setAnchor(ANCHOR_LEFT);
        }
        else if (_alignment == NGUIText.Alignment.Right) {
            setAnchor(ANCHOR_RIGHT);
        }
        else {
            setAnchor(ANCHOR_CENTER);
        }
    }
    /// <summary>
    /// 座標設定
    /// </summary>
    public void setXY(float _x, float _y)
    {
        Util.set_xy(this.gameObject,_x,_y);
    }

    public void setFontColor(int _c)
    {
        // new Color() starts at 0,0,0,0 and alpha is then forced to 1, so an unknown code produces
        // opaque black.
        Color color;
        color = new Color();

        this.colorId = _c;
        color.a = 1;

        //黒
        if (_c == COLOR_BLACK) {
            color.r = 0f / 255f;
            color.g = 0f / 255f;
            color.b = 0f / 255f;
        }
        //白
        else if (_c == COLOR_WHITE) {
            // White is slightly warm: blue is 232/255, about 0.91.
            color.r = 255f / 255f;
            color.g = 255f / 255f;
            color.b = (232f / 255f);
        }
        //灰
        else if (_c == COLOR_GRAY) {
            color.r = 64 / 255f;
            color.g = 56 / 255f;
            color.b = 48 / 255f;
        }
        //緑
        else if (_c == COLOR_GREEN) {
            color.r = 79 / 255f;
            color.g = 232 / 255f;
            color.b = 64 / 255f;
        }
        //青
        else if (_c == COLOR_BLUE) {
            color.r = 0 / 255f;
            color.g = 0 / 255f;
            color.b = 255 / 255f;
        }
        //赤
        else if (_c == COLOR_RED) {
            // Red is taken from the first three entries of DefineData.FONT_RED.
            color.r = DefineData.FONT_RED[0];
            color.g = DefineData.FONT_RED[1];
            color.b = DefineData.FONT_RED[2];
        }
        //オレンジ
        else if (_c == COLOR_ORANGE) {
            color.r = 255 / 255f;
            color.g = 178 / 255f;
            color.b = 178 / 255f;
        }
        //水色
        else if (_c == COLOR_LIGHT_BLUE) {
            color.r = 128 / 255f;
            color.g = 200 / 255f;
            color.b = 255 / 255f;
        }
        //赤紫
        else if (_c == COLOR_DEEP_RASPBERRY) {
            color.r = 215 / 255f;
            color.g = 40 / 255f;
            color.b = 110 / 255f;
        }
        
        setFontColor(color);
    }
    /// <summary>
    /// 色設定
    /// </summary>
    public void setFontColor(Color col)
    {
        // Only rgb is copied into baseColor; the widget itself gets the full colour, including
        // alpha.
        this.baseColor.r = col.r;
        this.baseColor.g = col.g;
        this.baseColor.b = col.b;
        this.uiWidget.color = col;
    }
    public void setAlpha(float _alpha)
    {
        this.uiWidget.alpha = _alpha;
    }

    public void setSideOn(bool _flag)
    {
        if (_flag) {
            if (this.sideOnFlag == false) {
                // For example, depth 5 becomes 25 and returns to 5 on setSideOn(false). setDepth
                // in between does not reset sideOnFlag, so the later -20 is applied to the new
                // depth.
                this.uiWidget.depth += 20;
                this.sideOnFlag = true;
            }
        }
        else {
            if (this.sideOnFlag) {
                this.uiWidget.depth -= 20;
                this.sideOnFlag = false;
            }
        }
    }

    public void setDepth(int _depth) {
        uiWidget.depth = _depth;
    }

    public int getDepth()
    {
        return uiWidget.depth;
    }

    public void setFadeLoop()
    {
        // Fades alpha between 0 and 1 over 1 s in a ping-pong loop, with no wait.
        MyTween.Add(this.gameObject,1,0,MyTween.Loop.PING_PONG_LOOP).FadeUIWidget(0f,1f);

    }
    /// <summary>
    /// 表示遅延
    /// </summary>
    public void setDelay(float _delayTime)
    {
        // The label is hidden at once, and Update restores alpha 1 after _delayTime.
        this.uiWidget.alpha = 0;
        this.delayFlag = true;
        this.delayTime = WaitTimeObject.startTime(_delayTime);
    }

    /// <summary>
    /// オーバーフロー設定
    /// </summary>
    public void setOverflow(UILabel.Overflow _param)
    {
        this.uiLabel.overflowMethod = _param;
    }


    public void colorDown(bool _fade)
    {
        colorDown(_fade,0.2f);
    }
    public void colorDown(bool _fade,float _time)
    {
        // Repeated calls with the same flag are ignored, so dimming is never stacked.
        if (this.fadeFlag == _fade) {
            return;
        }
        this.fadeFlag = _fade;


        if (_fade) {
            // Each channel is divided by 2.5, e.g. the white code (1, 1, 0.91) dims to (0.4, 0.4,
            // about 0.36). The three-argument Color has alpha 1.
            this.endColor = new Color(this.baseColor.r / 2.5f, this.baseColor.g / 2.5f, this.baseColor.b / 2.5f);
            MyTween.Add(this.gameObject, _time,0f).ColorUIWidget(this.baseColor,this.endColor);
        }
        else {
            // Reached only after an earlier colorDown(true), since fadeFlag starts false, so
            // endColor is already set here.
            MyTween.Add(this.gameObject, _time,0f).ColorUIWidget(this.endColor,this.baseColor);
        }
    }

    /// <summary>
    /// フェードイン処理
    /// </summary>
    public void fadeIn( float _time = 0.3f, float _waitTime = 0f ) {
        // Fades alpha from 0 to 1 over _time, after waiting _waitTime.
        MyTween.Add(this.gameObject,_time,_waitTime).FadeUIWidget(0f,1f);
    }
}
