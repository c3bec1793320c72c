/*
 * Shows one of two layouts on the result screen, chosen by whether the result manager's mode is
 * odd or even. Odd modes show a label over a half-transparent background; the others show the
 * retry image and the image buttons. SetRate fades the chosen layout in, and the first time the
 * rate reaches 1 it switches the buttons' colliders on. IsEnabled shows or hides everything and
 * resets that one-time step. Child widgets are looked up by the names "bg" and "retry_img"
 * whenever m_bg is still unset, so any of the three methods may be called first. A release on the
 * touch area moves the result manager to its UPLOAD mode.
 */
using UnityEngine;

public class UIResultTouch : MonoBehaviour {

    public ApplicationMainManager app_main;
    public ResultManager result;
    public float interval = 0.1f;
    private bool mIsPressed = false;
    /// <summary>
    /// Set once the button colliders have been switched on at full rate; only IsEnabled(false)
    /// clears it.
    /// </summary>
    private bool m_btn_flag = false;
    private float mNextClick = 0f;
    private UILabel m_lab;
    private UISprite m_bg;
    private UISprite m_retry;
    private UIImageButton[] m_buts;

    private void Start () {
        Init();
    }

    /** 初期化 */
    public void Init() {
        mNextClick = 0f;
        // The screen starts hidden, with every alpha at zero.
        IsEnabled(false);
        SetRate(0f);
    }

    /** press */
    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if(m_bg == null) {
            m_lab = this.gameObject.GetComponentInChildren<UILabel>();
            UISprite[] sprits = this.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprits) {
                if(sprite.name == "bg") { m_bg = sprite;}
                else if(sprite.name == "retry_img") { m_retry = sprite;}
            }
            m_buts = this.gameObject.GetComponentsInChildren<UIImageButton>();
        }
        if (!isPressed && mNextClick < Time.realtimeSinceStartup) {
            // Releases inside the cooldown are dropped.
            result.Next((int)ResultManager.ResultMode.UPLOAD);
            mNextClick = Time.realtimeSinceStartup + interval;
        }
    }

    /** 表示調整 */
    public void SetRate(float rate) {
        if(m_bg == null) {
            m_lab = this.gameObject.GetComponentInChildren<UILabel>();
            UISprite[] sprits = this.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprits) {
                if(sprite.name == "bg") { m_bg = sprite;}
                else if(sprite.name == "retry_img") { m_retry = sprite;}
            }
            m_buts = this.gameObject.GetComponentsInChildren<UIImageButton>();
        }
        int resultMode = result.GetResulMode();

        if (rate < 0f) {
            rate = 0f;
        } else if (rate >= 1f && m_btn_flag == false) {
            rate = 1f;
            if (resultMode % 2 != 1) {	//not retry
                foreach(UIImageButton but in m_buts){
                    BoxCollider b = but.GetComponentInChildren<BoxCollider>();
                    // The endless game-over mode enables every button, upload included; all other
                    // modes leave the upload collider off.
                    if (resultMode == Define.RESULT_MODE_ENDLESS_GAMEOVER) {
                        b.enabled = true; //clear

                    } else if (but.name.IndexOf("upload") != -1) {
                        b.enabled = false;

                    } else {
                        b.enabled = true;
                    }
                }
            }
            m_btn_flag = true;
        }
        if(resultMode % 2 == 1) {	//retry
            // At rate 0.5 in an odd mode, the label's alpha is 0.5 and the background's is 0.25,
            // while the retry image and the buttons stay invisible.
            m_lab.alpha = rate * 1f;
            m_bg.alpha = rate * 0.5f;
            m_retry.alpha = 0f;
            foreach (UIImageButton but in m_buts) {
                UISprite s = but.GetComponentInChildren<UISprite>();
                if (s != null) { s.alpha = 0f;}
            }
        } else {    //not retry
            m_lab.alpha = 0f;
            m_bg.alpha = 0f;
            m_retry.alpha = rate * 1f;
            foreach (UIImageButton but in m_buts) {
                UISprite s = but.GetComponentInChildren<UISprite>();
                if (s != null) {
                    if (resultMode == Define.RESULT_MODE_ENDLESS_GAMEOVER) {
                        s.alpha = rate * 1f;        //clear
                    } else if (but.name.IndexOf("upload") != -1) {
                        s.alpha = 0f;
                    } else {
                        s.alpha = rate * 1f;
                    }
                }
            }
        }
    }

    /** 表示on/off */
    public void IsEnabled(bool isEnabled) {
        if(m_bg == null) {
            m_lab = this.gameObject.GetComponentInChildren<UILabel>();
            UISprite[] sprits = this.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprits) {
                if(sprite.name == "bg") { m_bg = sprite;}
                else if(sprite.name == "retry_img") { m_retry = sprite;}
            }
            m_buts = this.gameObject.GetComponentsInChildren<UIImageButton>();
        }
        int resultMode = result.GetResulMode();
        if (isEnabled) {
            // Showing an even mode enables the button components but leaves their colliders to
            // SetRate. Showing an odd mode does not touch the buttons at all.
            if(resultMode % 2 == 0) {	//not retry
                m_lab.enabled = false;
                m_bg.enabled = false;
                m_retry.enabled = true;
                foreach (UIImageButton but in m_buts) {
                    if (but.name.IndexOf("upload") != -1) {
                        if (resultMode == Define.RESULT_MODE_ENDLESS_GAMEOVER) {
                            but.enabled = true; //clear upload
                        } else {
                            but.enabled = false;
                        }
                    } else {
                        but.enabled = true;
                    }
                }
            } else {					//retry
                m_lab.enabled = true;
                m_bg.enabled = true;
                m_retry.enabled = false;
            }
        } else {
            // Hiding disables every widget and every button collider, and clears the flag so that
            // the next fade-in can switch the colliders on again.
            m_lab.enabled = isEnabled;
            m_bg.enabled = isEnabled;
            m_retry.enabled = isEnabled;
            foreach (UIImageButton but in m_buts) {
                but.enabled = isEnabled;
                BoxCollider b = but.gameObject.GetComponentInChildren<BoxCollider>();
                b.enabled = isEnabled;
            }
            m_btn_flag = false;
        }
        // GetComponentInChildren also searches this GameObject itself, so this is the first
        // collider found from this object downward.
        BoxCollider col = this.gameObject.GetComponentInChildren<BoxCollider>();
        col.enabled = isEnabled;
    }
}
