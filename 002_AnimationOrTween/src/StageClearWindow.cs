/*
 * Shows one of three banners (stage start, stage clear, game over) for a fixed time and then hides
 * itself. setActive picks the banner by type and enters OPEN. Update moves OPEN to CLOSE when its
 * timer runs out, and after CLOSE's 0.5 s it hides the banner and goes to NON, which deactivates
 * the whole object. Init runs once and moves every descendant sprite renderer to the MAP_INFO
 * sorting layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageClearWindow : MonoBehaviour {
    private const int STATE_NON = 0;
    private const int STATE_OPEN = 1;
    private const int STATE_WAIT = 2;
    private const int STATE_CLOSE = 3;

    public const int TYPE_STAGE_START = 0;
    public const int TYPE_STAGE_CLEAR = 1;
    public const int TYPE_GAMEOVER = 2;

    private bool initFlag;
    private GameObject stageStartObject;
    private GameObject stageClearObject;
    private GameObject gameOverObject;

    private int state;
    private int type;

    private BoxCollider2D boxCollider;
    private List<SpriteRenderer> spriteRendererList;

    private WaitTimeObject waitTime;

	void Start() {
	}

    private void Init()
    {
        if (!initFlag) {
            spriteRendererList = new List<SpriteRenderer>();
            setLayer(this.transform);
            stageStartObject = gameObject.transform.FindChild("stageStart").gameObject;
            stageClearObject = gameObject.transform.FindChild("stageClear").gameObject;
            gameOverObject = gameObject.transform.FindChild("gameOver").gameObject;
        }
        // The flag makes later calls skip the child lookups and the layer pass.
        initFlag = true;
    }

	void Update() {
        // NON deactivates the object, so Update stops running until setActive is called again.
        if (state == STATE_OPEN) {
            if (waitTime.checkWaitTime()) {
                setState(STATE_CLOSE);
            }
        } else if (state == STATE_CLOSE) {
            if (waitTime.checkWaitTime()) {
                if (type == TYPE_STAGE_START) {
                    stageStartObject.SetActive(false);
                } else if(type == TYPE_STAGE_CLEAR) {
                    stageClearObject.SetActive(false);
                }else if(type == TYPE_GAMEOVER) {
                    gameOverObject.SetActive(false);
                }
                waitTime = null;
                setState(STATE_NON);
            }
        }
	}

    private void setState(int _state) {
        state = _state;
        if (state == STATE_NON) {
            this.gameObject.SetActive(false);
        } else if (state == STATE_OPEN) {
            this.gameObject.SetActive(true);
            if (type == TYPE_STAGE_START) {
                stageStartObject.SetActive(true);
                waitTime = WaitTimeObject.startTime(3.0f);
            } else if (type == TYPE_STAGE_CLEAR) {
                stageClearObject.SetActive(true);
                waitTime = WaitTimeObject.startTime(3.0f);
            } else if (type == TYPE_GAMEOVER) {
                gameOverObject.SetActive(true);
                // Game over stays up 2.6 s and the other two types 3.0 s, each followed by the 0.5
                // s close wait.
                waitTime = WaitTimeObject.startTime(2.6f);
            }
        }else if(state == STATE_CLOSE) {
            if (type == TYPE_STAGE_START) {
            } else if (type == TYPE_STAGE_CLEAR) {
            } else if (type == TYPE_GAMEOVER) {
            }
            waitTime = WaitTimeObject.startTime(0.5f);
        }
    }

    public void setActive(int _type) {
        Init();
        // type must be set before setState, because OPEN chooses the banner from it.
        type = _type;
        setState(STATE_OPEN);
    }

    private void gameOverEffectFinish() {
    }


    public void OnTouch(GameObject _go) {
    }


    /* レイヤーを再帰的に設定する */
    void setLayer(Transform _t ) {

	    /* このゲームオブジェクトのすべての子供のレイヤーを変更する */
	    for ( int i = 0; i < _t.childCount; i++ ) {
		    // The recursive call runs before this child's own renderer is handled, so the deepest
		    // descendants are added to spriteRendererList first; the root's own renderer is not
		    // visited.
		    Transform childTransform= _t.GetChild(i);

		    /* 再帰関数で全ての子供のレイヤー設定 */
		    setLayer(childTransform);

            SpriteRenderer spriteRenderer = (SpriteRenderer)childTransform.GetComponent("SpriteRenderer");
            if (spriteRenderer != null) {
                spriteRendererList.Add(spriteRenderer);
                spriteRenderer.sortingLayerName = "MAP_INFO";
            }
	    }
    }

}
