/*
 * Stage-select menu button. After the cooldown, a release of "title" loads the title scene, and
 * "go" loads the scores scene when GameData reports a first play, otherwise the game scene. A
 * press outside the cooldown plays a menu sound. IsBtnEnabled toggles the child button's sprites
 * and its hit area.
 */
using UnityEngine;

public class UISelectBtn : MonoBehaviour {
    public ApplicationMainManager app_main = null;
    public float interval = 0.1f;
    private UIImageButton m_btn = null;

    private bool mIsPressed= false;
    private float mNextClick = 0f;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (m_btn == null)
            m_btn = GetComponentInChildren<UIImageButton>();

        mNextClick = 0f;
    }

    void OnPress (bool isPressed)
    {
        mIsPressed = isPressed;

        if (m_btn == null)
        {
            m_btn = GetComponentInChildren<UIImageButton>();
            // A button found this late starts with no cooldown, so the current release can act.
            mNextClick = 0f;
        }

        if (!isPressed && mNextClick < Time.realtimeSinceStartup)
        {
            switch(name)
            {
            case "title":
                app_main.NextScene(Define.SCENE_ID_TITLE);
                break;
            case "go":
                GameData gdata = Singleton<GameData>.instance;
                if (gdata.GetFirstPlay ())
                {
                    app_main.NextScene(Define.SCENE_ID_SCORES);
                }
                else
                {
                    app_main.NextScene(Define.SCENE_ID_GAME);
                }
                break;
            default:
                break;
            }
            // Starts the cooldown after a release has been handled, so another release within
            // interval seconds is dropped.
            mNextClick = Time.realtimeSinceStartup + interval;
        }
        else if (mNextClick < Time.realtimeSinceStartup)
        {
            AudioManager audio = app_main.GetAudioManager();
            if (audio != null)
                audio.PlaySE("menu_push");
        }
    }

    public void IsBtnEnabled (bool btnEnabled)
    {
        if (m_btn == null)
            m_btn = GetComponentInChildren<UIImageButton>();

        UISprite[] sprites = m_btn.GetComponentsInChildren<UISprite>();

        foreach(UISprite	sprite	in	sprites)
            sprite.enabled = btnEnabled;

        m_btn.enabled = btnEnabled;
        BoxCollider collider = m_btn.GetComponentInChildren<BoxCollider>();

        // The collider stays enabled. Shrinking it to zero size stops it from taking hits, and 388
        // by 70 restores the tappable area.
        if (btnEnabled)
        {
            collider.size = new Vector3(388,70,0);
        }
        else
        {
            collider.size = new Vector3(0,0,0);
        }
    }
}
