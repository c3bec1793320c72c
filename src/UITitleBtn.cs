/*
 * Title screen buttons, dispatched on the GameObject name once app_main reports a login. "play"
 * goes to stage select, "score" shows the platform leaderboard, "credit" asks TitleManager for
 * credits, and the icon buttons open store pages or make a GameData call. The network actions
 * check reachability first and show app_main's dialog when offline. Releases respect a cooldown,
 * presses play a menu sound, and IsBtnEnabled toggles the sprites and the collider.
 */
using UnityEngine;


public class UITitleBtn : MonoBehaviour {
    public ApplicationMainManager app_main = null;
    public TitleManager title = null;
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

        // Before login, every press and release is dropped, including the sound and the lazy
        // button lookup, and the cooldown does not advance.
        if(app_main.GetLoginFlag() == false)
        {
            return;
        }

        if (m_btn == null)
        {
            m_btn = GetComponentInChildren<UIImageButton>();
            mNextClick = 0f;
        }

        if (!isPressed && mNextClick < Time.realtimeSinceStartup)
        {

            switch(name)
            {
                case "play":
                    app_main.NextScene(Define.SCENE_ID_SELECT);
                    break;

                case "score":
                    // The offline check comes first, so neither the debug-guest dialog nor the
                    // leaderboard is reached without a network. Application.internetReachability
                    // reports only the device's connection type, not whether a server answers.
                    if(Application.internetReachability == NetworkReachability.NotReachable){
                        app_main.PopDialog();
                        break;
                    }else{
                        GameData gdata = Singleton<GameData>.instance;
                        // A debug guest gets its own dialog instead of the leaderboard.
                        if(gdata.GetDebugGuest()){
                            app_main.PopDialogDebugGuestCannot ();
                            break;
                        }else{
                            Social.ShowLeaderboardUI();
                            break;
                        }
                    }

                case "credit":
                    title.PopCredits();
                    break;

                case "icon_1":

                    if(Application.internetReachability == NetworkReachability.NotReachable){
                        app_main.PopDialog();
                        break;
                    }else{
                        // Each branch ends in break because C# forbids falling through into the
                        // next case.
                        Application.OpenURL("https://market.android.com/details?id=jp.fendevia.samuraif");
                        break;
                    }

                case "icon_2":

                    if(Application.internetReachability == NetworkReachability.NotReachable){
                        app_main.PopDialog();
                        break;
                    }else{
                        Application.OpenURL("https://market.android.com/details?id=jp.fendevia.bakumatsub");
                        break;
                    }

                case "icon_3":

                    if(Application.internetReachability == NetworkReachability.NotReachable){
                        app_main.PopDialog();
                        break;
                    }else{
                        // Static call on GameData, not on the singleton instance used above.
                        GameData.SetAMoAdSdkWall();
                        break;
                    }
                default:
                    break;
            }
            // Set even when the name matches no case, so any release starts the cooldown.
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
