/*
 * Handles the pause-menu buttons, choosing each button's job from substrings of its GameObject
 * name. "close" resumes the game, "sound" toggles the audio, and "giveup" resumes and also loads
 * the main scene when the name contains "yes". A press plays a sound effect, and the action runs
 * on release once the cooldown has passed. SetBtnMode reaches the sibling buttons under the same
 * parent to swap which of the on and off sprites are shown. IsBtnEnabled fetches the audio
 * manager, so it must run, as Init makes it do, before any press.
 */
using UnityEngine;

public class UIGameBtnPauseMode : MonoBehaviour {

    public ApplicationMainManager app_main;
    public GameManager game;
    public float interval = 0.1f;
    /// <summary>
    /// This is set only in IsBtnEnabled, and the sound action depends on it being set.
    /// </summary>
    private AudioManager m_audio;
    private UIImageButton m_btn;
    private bool mIsPressed = false;
    private float mNextClick = 0f;

    /** 開始時に実行 */
    public void Init() {
        if(m_btn == null) { m_btn = GetComponentInChildren<UIImageButton>();}
        IsBtnEnabled(false);
    }

    /** press */
    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if(m_btn == null) { m_btn = GetComponentInChildren<UIImageButton>();}
        // A release inside the cooldown falls through to the else branch and plays the press sound
        // instead of acting.
        if (!isPressed && mNextClick < Time.realtimeSinceStartup) {
            if(name.IndexOf("close") != -1) {
                game.ChangePause();
            } else if(name.IndexOf("sound") != -1) {
                // The volume state decides which way the toggle goes. The game's own sound flag is
                // flipped separately and is not read back from the audio manager.
                if(m_audio.IsVolume()) {
                    m_audio.VolumeOff();
                    SetBtnMode(false, "btn_sound", "on", "off");
                } else {
                    m_audio.VolumeOn();
                    SetBtnMode(true, "btn_sound", "on", "off");
                }
                game.SetSoundMode(!game.GetSoundMode());
            } else if(name.IndexOf("giveup") != -1) {
                // A "giveup" button without "yes" in its name only resumes the game.
                if(name.IndexOf("yes") != -1) {
                    game.ChangePause();
                    app_main.NextScene((int)ApplicationMainManager.SceneId.SCENE_MAIN);
                } else {
                    game.ChangePause();
                }
            }
            mNextClick = Time.realtimeSinceStartup + interval;
        } else {
            if(name.IndexOf("close") != -1) {
                if(m_audio != null) {
                    m_audio.PlaySE("menu_cancel");
                }
            } else if(name.IndexOf("sound") != -1) {
                if(m_audio != null) {
                    m_audio.PlaySE("menu_push");
                }
            } else if(name.IndexOf("giveup") != -1) {
                if(m_audio != null) {
                    m_audio.PlaySE("menu_push");
                }
            }
        }
    }

    /** 表示off */
    public void IsEnabled(bool isEnabled) {
        if(m_btn == null) { m_btn = GetComponentInChildren<UIImageButton>();}
        // Turning a button off disables its component, its first collider, and every sprite under
        // it.
        m_btn.enabled = isEnabled;
        BoxCollider collider = m_btn.GetComponentInChildren<BoxCollider>();
        if (collider != null) { collider.enabled = isEnabled; }
        UISprite[] sprits = m_btn.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprits) {
            sprite.enabled = isEnabled;
        }
    }

    /** boxcollider off */
    public void IsBtnEnabled(bool btnEnabled) {
        m_audio = app_main.GetAudioManager();
        if(m_btn == null) { m_btn = GetComponentInChildren<UIImageButton>();}
        if (m_btn != null) {
            m_btn.enabled = btnEnabled;
            BoxCollider collider = m_btn.GetComponentInChildren<BoxCollider>();
            if (collider != null) { collider.enabled = btnEnabled; }
        }
        UISprite[] sprits = m_btn.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprits) {
            sprite.enabled = btnEnabled;
        }
        // Enabling a sound button makes its on and off sprites match the current volume.
        if(btnEnabled) {
            if(name.IndexOf("sound") != -1) {
                if(m_audio.IsVolume()) {
                    SetBtnMode(true, "btn_sound", "on", "off");
                } else {
                    SetBtnMode(false, "btn_sound", "on", "off");
                }
            }
        } else {
            IsEnabled(btnEnabled);
        }
    }
    /** ボタン2種をon offする。 */
    public void SetBtnMode(bool mode, string btn_name, string btn_1, string btn_2) {
        // Calling GetComponentsInChildren on the parent also returns this button itself, so it is
        // updated along with its active siblings.
        UIGameBtnPauseMode[] button = this.transform.parent.gameObject.GetComponentsInChildren<UIGameBtnPauseMode>();
        foreach (UIGameBtnPauseMode but in button) {
            if(but.name.IndexOf(btn_name) != -1) {
                // With mode true, every matching button is shown except those whose names contain
                // "on_2". With mode false, those containing "off_2" are hidden instead. For the
                // sound buttons, btn_1 is "on" and btn_2 is "off", and when a name matches several
                // checks the last one wins.
                if(mode) {
                    print("mode:"+mode);
                    if(but.name.IndexOf(btn_1+"_1") != -1) {
                        but.IsEnabled(true);
                    }
                    if(but.name.IndexOf(btn_1+"_2") != -1) {
                        but.IsEnabled(false);
                    }
                    if(but.name.IndexOf(btn_2+"_1") != -1) {
                        but.IsEnabled(true);
                    }
                    if(but.name.IndexOf(btn_2+"_2") != -1) {
                        but.IsEnabled(true);
                    }
                } else {
                    print("mode:"+mode);
                    if(but.name.IndexOf(btn_1+"_1") != -1) {
                        but.IsEnabled(true);
                    }
                    if(but.name.IndexOf(btn_1+"_2") != -1) {
                        but.IsEnabled(true);
                    }
                    if(but.name.IndexOf(btn_2+"_1") != -1) {
                        but.IsEnabled(true);
                    }
                    if(but.name.IndexOf(btn_2+"_2") != -1) {
                        but.IsEnabled(false);
                    }
                }
            }
        }
    }
}
