/*
 * Handles taps on a scores-screen button, choosing the action from the GameObject's own name.
 * After the cooldown, a release of "back" loads the title scene, and a release of any of the three
 * tab names loads the scores scene. A press outside the cooldown plays a menu sound through
 * app_main's AudioManager. IsBtnEnabled shows or hides the child UIImageButton, its sprites and
 * its collider together.
 */
using UnityEngine;

public class UIScoresBtn : MonoBehaviour {
    public ApplicationMainManager app_main = null;
    public float interval = 0.1f;
    private UIImageButton m_btn = null;

    private bool mIsPressed= false;
    /// <summary>
    /// Realtime before which taps are ignored; starting at 0 lets the first one through.
    /// </summary>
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
            mNextClick = 0f;
        }

        // Acts only on a release after the cooldown. With interval 0.1, a release at 5.0 sets the
        // cutoff to 5.1, so a press at 5.05 plays no sound and a release at 5.08 does nothing.
        if (!isPressed && mNextClick < Time.realtimeSinceStartup)
        {
            switch(name)
            {
                case "back":
                    app_main.NextScene(Define.SCENE_ID_TITLE);
                    break;

                case "btn_all":
                    app_main.NextScene(Define.SCENE_ID_SCORES);
                    break;

                case "btn_week":
                    app_main.NextScene(Define.SCENE_ID_SCORES);
                    break;

                case "btn_today":
                    app_main.NextScene(Define.SCENE_ID_SCORES);
                    break;
                default:
                    break;
            }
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
		collider.enabled =  btnEnabled;
		
		
	}
}
