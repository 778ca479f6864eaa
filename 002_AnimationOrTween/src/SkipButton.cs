/*
 * Slides a button in from the right when it is shown, and hides it at once otherwise. Init caches
 * the resting position on first use, so every later call tweens back to the same spot.
 */
using UnityEngine;
using live;

public class SkipButton : MonoBehaviour {
	private GameObject buttonObject;
    private GameObject decisionObject;

    private bool initFlag;

    private MyTween myTween;
    private float baseX;
    private float baseY;
    private float baseZ;
       

    private NGUILabel textSkip;

    void Start() {
    }

    private void Init()
    {
        if (initFlag) {
            return;
        }

        buttonObject = transform.FindChild("button").gameObject;
        baseX = this.transform.localPosition.x;
        baseY = this.transform.localPosition.y;
        baseZ = this.transform.localPosition.z;
        initFlag = true;
	}

	void Update() {
	}

	public void setActive(bool _active) {
        Init();
        gameObject.SetActive(_active);
        // Each call first puts the object 300 units right of its resting x, so activation always
        // slides it in over 0.4 s.
        Util.set_x(this.gameObject, baseX + 300.0f);
        if (_active) {
            myTween = MyTween.Add(this.gameObject, 0.4f, 0.0f, MyTween.Loop.ONCE);
            myTween.Move(new Vector3(baseX, baseY, baseZ));
        } else {
            this.gameObject.SetActive(false);
        }
	}


	public void decision() {
	}
    private void closeFinish() {
        this.gameObject.SetActive(false);
    }
}
