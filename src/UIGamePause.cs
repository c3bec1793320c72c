/*
 * Handles the pause button. A press shows the "_2" sprite and plays a sound, and a release toggles
 * pause through the game manager once the cooldown has passed. Both steps apply only while the
 * game has not ended and player control is on.
 */
using UnityEngine;

public class UIGamePause : MonoBehaviour {

    public GameManager game;
    public float interval = 0.1f;
    public string sprite_name = "b_pause";
    private UISprite m_button_image;
    private bool mIsPressed = false;
    private float mNextClick = 0f;
    private int _counter = 0;
    private bool _flag = false;

    /** 開始時に実行 */
    public void Init() {
        if(m_button_image == null) {
            // The sprite is taken from inside the child UIButton, so this object needs one.
            UIButton button = GetComponentInChildren<UIButton>();
            m_button_image = button.GetComponentInChildren<UISprite>();
        }
        m_button_image.spriteName = sprite_name + "_1";
        IsBtnEnabled(true);
    }

    /** press */
    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if(m_button_image == null) {
            UIButton button = GetComponentInChildren<UIButton>();
            m_button_image = button.GetComponentInChildren<UISprite>();
        }
        // Time.realtimeSinceStartup is unaffected by Time.timeScale, so the cooldown keeps running
        // even if pausing changes the time scale.
        if (!isPressed && mNextClick < Time.realtimeSinceStartup && game.GetEndId() == Define.GAME_END_ID_NONE && game.GetPlayeCtrl()) {
            // Here the sprite is reset and the cooldown restarted only when ChangePause returns true.
            if(game.ChangePause()) {
                m_button_image.spriteName = sprite_name + "_1";
                mNextClick = Time.realtimeSinceStartup + interval;
            }
        } else if (isPressed && game.GetEndId() == Define.GAME_END_ID_NONE && game.GetPlayeCtrl()) {
            m_button_image.spriteName = sprite_name + "_2";
            AudioManager audio_mgr = game.GetAudioManager();
            if(audio_mgr != null) {
                audio_mgr.PlaySE("menu_push");
            }
        } else if (!isPressed) {
            // A release that toggles nothing, as within the cooldown, only lifts the button.
            m_button_image.spriteName = sprite_name + "_1";
        }
    }

    /** boxcollider off */
    public void IsBtnEnabled(bool btnEnabled) {
        UIButton button = GetComponentInChildren<UIButton>();
        if(button != null) {
            button.isEnabled = btnEnabled;
        }
    }
}
