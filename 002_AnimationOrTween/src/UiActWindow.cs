/*
 * Runs the action power HUD: a gauge, a current/max label and a countdown to the next recovery.
 * Init places the window from the screen size, builds both labels on the shared UI panel and hooks
 * the fade object's events. Each frame Update pulls values through upDateActionText, which redraws
 * the timer and calls setActionGauge when a refresh is due. setActionGauge compares against the
 * previously seen power to set the gauge target, and Update keeps the label in step while the
 * gauge animates. open and close slide the window and labels in and out.
 */
using System.Collections.Generic;
using UnityEngine;
using live;

public class UiActWindow : MonoBehaviour {
	/// <summary>
	/// When false, upDateActionText reuses the values from the last fetch instead of reading
	/// UserLegionData.
	/// </summary>
	public bool globalUpdataFlag = true;

	private const int STATE_NON = 0;
	private const int STATE_ACTIVE = 1;
	private const int STATE_NON_ACTIVE = 2;
	private const int STATE_ACTIVE_WAIT = 3;

	private const float selfHeight = 116.0f;	//窓の高さ

	/// <summary>
	/// Offset above the resting y, used as the start point for open and the target for close.
	/// </summary>
	private const float startY = 430.0f;

	private int state;

	public LevelupExpGauge mapUnitHpGauge;
	public GameObject apEffectObject;
	public FadeObject fade;

	private NGUILabel textActionPower;					// 行動力数値
	private NGUILabel textActionRecoveryTime;			// 行動力が回復するタイマー

    private List<NGUILabel> textList;					// 上記、NGUILabelをリストにして作った奴。透過はまとめて処理するためにリストに。
    /// <summary>
    /// Holds each label's resting y (baseY + 7), not an x, and is read when sliding the labels.
    /// </summary>
    private List<float> textPosXList;

    private bool actionPowerUpdateFlag;
    private float baseX;
    private float baseY;

    private WaitTimeObject waitTime;

	private bool updateRecoveryTime;
	/// <summary>
	/// Seconds until the next recovery; 125 is shown as 02:05.
	/// </summary>
	private int getRecoveryTime;
	private int getActionPowerNow;
	private int getActionPowerMax;

	/// <summary>
	/// Power seen on the previous gauge update, used to tell a drop from a rise.
	/// </summary>
	private int tempActionPower;
	private WaitTimeObject waitTimeApDown;
	private bool apDownFlag;

	/// <summary>
	/// 0 while the gauge is animating and 1 once the first idle frame has written the exact value,
	/// so that write and the sound stop happen once per animation.
	/// </summary>
	private int gaugeHendouFlag;

    private bool gaugeUpSoundFlag;

    private bool initFlag;

    void Start () {
	}

    private void Init()
    {
        if (initFlag) {
            return;
        }
        // With screenHeight 640 the window sits at y 204, which is 116 below the top edge.
        Util.set_y(base.gameObject, GlobalData.Get().screenHeight / 2.0f - selfHeight);
        baseY = base.transform.localPosition.y;

        tempActionPower = UserLegionData.Get().getActionPowerNow();
        float width = GlobalData.Get().screenWidth;
        // With screenWidth 960, baseX is -160, which is 320 in from the left edge.
        baseX = -width / 2 + 320;
        mapUnitHpGauge.Init();
        // The gauge starts at the current ratio, so the first update does not animate up from
        // empty.
        mapUnitHpGauge.setHpNow((float)UserLegionData.Get().getActionPowerNow() / (float)UserLegionData.Get().getActionPowerMax());
        mapUnitHpGauge.setHendouSpeed(10.0f);
        
        fade.onFadeIn += onFadeIn;
        fade.onFadeOut += onFadeOut;
        fade.onFadeInStop += onFadeInStop;
        fade.onFadeOutStop += onFadeOutStop;

        textList = new List<NGUILabel>();
        textPosXList = new List<float>();
        createText();

        initFlag = true;
    }

	void Update() {
		bool flag = true;
		if(state == STATE_NON) {
		}else if(state == STATE_ACTIVE) {
		}else if(state == STATE_NON_ACTIVE) {
			// While inactive, neither the text nor the gauge is refreshed.
			flag = false;
		} else if (state == STATE_ACTIVE_WAIT) {
            if (waitTime.checkWaitTime()) {
                setState(STATE_ACTIVE);
            }
        }
		if(flag) {
			upDateActionText();
			if(apDownFlag == true) {
                // A drop moves the gauge only after the 0.5 s delay set in setActionGauge, so the
                // effect plays first.
                if (waitTimeApDown.checkWaitTime()) {
                    float target = 0.0f;
                    if (getActionPowerMax <= getActionPowerNow) {
                        target = 1.0f;
                    } else {
                        target = ((float)getActionPowerNow) / (float)getActionPowerMax;
                    }
                    mapUnitHpGauge.setHpTarget(target);
                    apDownFlag = false;
                }
			}

			if(mapUnitHpGauge.getHendouFlag() == true) {
                if (textActionPower != null) {
                    if (getActionPowerMax <= getActionPowerNow) {
                        textActionPower.setText(string.Empty + getActionPowerNow + "/" + getActionPowerMax);
                    } else {
                        // While animating, the number follows the gauge: with max 50 and the gauge
                        // at 0.43 it shows 21/50 after truncation. At or above max, the real value
                        // is shown.
                        textActionPower.setText(string.Empty + ((int)(getActionPowerMax * mapUnitHpGauge.getHpNow())) + "/" + getActionPowerMax);
                    }
                }
				gaugeHendouFlag = 0;
			} else {
				// On the first frame after the gauge stops, any looping meter sound is ended and
				// the exact value is shown.
				if(gaugeHendouFlag == 0) {
                    // SE
                    if (gaugeUpSoundFlag) {
                        GlobalData.Get().soundManager.stopSe_loop();
                        gaugeUpSoundFlag = false;
                    }
                    if (textActionPower != null) {
                        textActionPower.setText(string.Empty + getActionPowerNow + "/" + getActionPowerMax);
                    }
				}
				gaugeHendouFlag = 1;
			}
		}
	}

    private void setState(int _state) {
		state = _state;
		if(state == STATE_NON) {
		} else if (state == STATE_ACTIVE) {
			if(textList != null) {
                for (int i = 0; i < textList.Count; ++ i) {
                    textList[i].gameObject.SetActive(true);
                }
            }
		} else if (state == STATE_NON_ACTIVE) {
            if (textList != null) {
                for (int i = 0; i < textList.Count; ++i) {
                    textList[i].gameObject.SetActive(false);
                }
            }
            apEffectObject.SetActive(false);
		} else if(state == STATE_ACTIVE_WAIT) {
            // The labels become visible only after this 0.2 s, part way through the 0.3 s
            // slide-in.
            waitTime = WaitTimeObject.startTime(0.2f);
		}
	}

	public void open() {
        Init();
        // The window starts 430 above rest and tweens down over 0.3 s; the labels do the same, and
        // their colour is reset with no fade.
        Util.set_y(this.gameObject, baseY + startY);
        MyTween.Add(this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move(new Vector3(baseX, baseY));
        for (int i = 0; i < textList.Count; ++i) {
            textList[i].colorDown(false, 0.0f);
            float x = textPosXList[i];
            Util.set_y(textList[i].gameObject, x + startY);
            MyTween.Add(textList[i].gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move(new Vector3(textList[i].transform.localPosition.x, x));
        }
        // Forces upDateActionText to redraw on the next frame even if the recovery time has not
        // changed.
        actionPowerUpdateFlag = false;
        setActive(true);
	}
	public void close() {
        // The labels are snapped up rather than tweened, and NON_ACTIVE then hides them.
        MyTween.Add(this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move(new Vector3(baseX, baseY + startY));
        if (textList != null) {
            for (int i = 0; i < textList.Count; ++i) {
                Util.set_y(textList[i].gameObject, textPosXList[i] + startY);
            }
        }
        setState(STATE_NON_ACTIVE);
	}
	public void setActive(bool _active) {
        gameObject.SetActive(_active);
        if (_active) {
            setState(STATE_ACTIVE_WAIT);
        } else {
            setState(STATE_NON_ACTIVE);
        }
	}
	private void createText() {
        // Both labels are parented to the UI panel, not to this window, so open and close move
        // them separately.
        textActionPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, baseX-195, baseY+7, 2);
        textActionPower.setFontColor(NGUILabel.FontColor.WHITE);
        textActionPower.setEffectOutline(Color.black);
        textActionPower.setFontSize(20);
        textList.Add(textActionPower);
        textPosXList.Add(baseY + 7);

        textActionPower.setText(string.Empty + UserLegionData.Get().getActionPowerNow() + "/" + UserLegionData.Get().getActionPowerMax());

        // 行動力回復時間タイマー
        textActionRecoveryTime = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, baseX - 68, baseY + 7, 0);
        textActionRecoveryTime.setFontColor(NGUILabel.FontColor.WHITE);
        textActionRecoveryTime.setEffectOutline(Color.black);
        textActionRecoveryTime.setFontSize(20);
        textList.Add(textActionRecoveryTime);
        textPosXList.Add(baseY + 7);
    }

    public void upDateActionText() {
        // フラグがたたっているのならここで更新
        if (globalUpdataFlag) {
            updateRecoveryTime = UserLegionData.Get().updateRecoveryTime();
            getRecoveryTime = UserLegionData.Get().getRecoveryTime();
            getActionPowerNow = UserLegionData.Get().getActionPowerNow();
            getActionPowerMax = UserLegionData.Get().getActionPowerMax();
        }

        // Redraws only on the first frame after open, or when UserLegionData reports a
        // recovery-time change.
        if (actionPowerUpdateFlag == false || updateRecoveryTime) {
            if (textActionRecoveryTime != null) {
                // At full power the timer reads 00:00.
                if (getActionPowerMax <= getActionPowerNow) {
                    textActionRecoveryTime.setText("00:00");
                } else {
                    int m = getRecoveryTime / 60;
                    int s = getRecoveryTime % 60;
                    textActionRecoveryTime.setText(string.Empty + string.Format("{0:D2}", m) + ":" + string.Format("{0:D2}", s));
                }
                setActionGauge();
            }
            actionPowerUpdateFlag = true;
        }
    }

	public void setActionGauge() {
		if(getActionPowerNow < tempActionPower) {
			if(apEffectObject.activeSelf) {
				apEffectObject.SetActive(false);
			}
            // Deactivating first makes SetActive(true) restart the effect even if it is already
            // showing.
            apEffectObject.SetActive(true);
            apDownFlag = true;
			waitTimeApDown = WaitTimeObject.startTime(0.5f);
		} else if(getActionPowerNow > tempActionPower) {
            // Uses the integer half of max: with max 50, a rise of 26 or more starts the looping
            // meter sound, which Update stops when the gauge settles.
            if(getActionPowerNow - tempActionPower > (getActionPowerMax /2)) { 
                gaugeUpSoundFlag = true;
                GlobalData.Get().soundManager.playSe_loop(SoundManager.SE_METER);
            }
            float target = 0.0f;
            // Power above max gives a full gauge.
            if (getActionPowerMax < getActionPowerNow) {
                target = 1.0f;
            } else {
                target = ((float)getActionPowerNow) / (float)getActionPowerMax;
            }
            mapUnitHpGauge.setHpTarget(target);
            apDownFlag = false;
        }
		// Stored even when nothing changed, so the next call compares against this value.
		tempActionPower = getActionPowerNow;
	}

    // 表示、非表示切替
	public void setActiveText(bool _active) {
        if (textList != null) {
            for (int i = 0; i < textList.Count; ++i) {
                textList[i].gameObject.SetActive(_active);
            }
        }
    }

    /// <summary>
    /// The four fade handlers touch only active labels: they fade over 0.1 s or 0.2 s when a fade
    /// starts and apply at once when a fade stops.
    /// </summary>
    private void onFadeIn() {
        for (int i = 0; i < textList.Count; ++i) {
            if (textList[i].gameObject.activeSelf) {
                textList[i].colorDown(true, 0.1f);
            }
        }
    }
    private void onFadeOut() {
        for (int i = 0; i < textList.Count; ++i) {
            if (textList[i].gameObject.activeSelf) {
                textList[i].colorDown(false, 0.2f);
            }
        }
    }
    private void onFadeInStop() {
        for (int i = 0; i < textList.Count; ++i) {
            if (textList[i].gameObject.activeSelf) {
                textList[i].colorDown(false, 0.0f);
            }
        }
    }
    private void onFadeOutStop() {
        for (int i = 0; i < textList.Count; ++i) {
            if (textList[i].gameObject.activeSelf) {
                textList[i].colorDown(true, 0);
            }
        }
    }
}
