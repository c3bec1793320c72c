/*
 * Drives one on-screen left or right button. A press moves the player one step in the direction
 * named by btn_name and shows the pressed sprite, unless the player's mode is
 * Define.PL_MODE_NOMAL.
 */
using UnityEngine;

public class UIGameBtnLR : MonoBehaviour {

    private const float DOUBLE_CLICK_TIME = 0.21f;
    
    public PlayerObj player;
    public GameManager game;

    public string btn_name = "right";
    public float interval = 0.25f;
    public string sprite_name = "b_main";
    public UISprite button_image;
    private bool mIsPressed = false;
    private float mNextClick = 0f;
    private bool m_flag = false;
    private float m_right_time = 0f;
    private float m_left_time = 0f;


    /** 開始時に実行 */
    public void Init() {
        // With the default field values the sprite name is "b_mainright_1"; the "_2" suffix is the
        // pressed look.
        button_image.spriteName = sprite_name + btn_name + "_1";
        IsBtnEnabled(true);
        m_right_time = 0f;
        m_left_time = 0f;
    }

    /** press */
    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if (mIsPressed == true) {
            // In this mode a press moves nothing. Once the game has ended with a clear or a game
            // over, the press advances the result screen instead, and the sprite stays unpressed.
            if(player.GetMode() == Define.PL_MODE_NOMAL) {
                if(game.GetEndId()==Define.GAME_END_ID_CLEA || game.GetEndId()==Define.GAME_END_ID_OVER) {
                    game.ResultNext();
                } else if(player.GetLife() > 0 && game.GetSword() > 0) {
                    /* なし*/
                }
                button_image.spriteName = sprite_name + btn_name + "_1";
            } else {
                // Any btn_name other than "right" moves the player left.
                if(btn_name == "right") {
                    player.MoveRight(1);
                } else {
                    player.MoveLeft(1);
                }
                button_image.spriteName = sprite_name + btn_name + "_2";
            }
        } else {
            button_image.spriteName = sprite_name + btn_name + "_1";
        }
        mNextClick = Time.realtimeSinceStartup + interval;
    }

    /** boxcollider off */
    public void IsBtnEnabled(bool btnEnabled) {
        UIButton button = GetComponentInChildren<UIButton>();
        if(button != null) {
            button.isEnabled = btnEnabled;
        }
    }
}
