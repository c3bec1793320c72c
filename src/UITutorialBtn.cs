/*
 * Tutorial button that passes a release after the cooldown to socre.Click() and plays a menu sound
 * on a press outside it. Unlike the other buttons, it has no UIImageButton or enable toggle.
 */
using UnityEngine;

public class UITutorialBtn : MonoBehaviour {
    public ApplicationMainManager app_main = null;
    public ScoresManager socre = null;
    public float interval = 0.1f;

    private bool mIsPressed= false;
    private float mNextClick = 0f;
    
    void Start()
    {
        Init();
    }

    public void Init()
    {
        mNextClick = 0f;
    }

    void OnPress (bool isPressed)
    {
        mIsPressed = isPressed;

        if (!isPressed && mNextClick < Time.realtimeSinceStartup)
        {
            socre.Click();
            mNextClick = Time.realtimeSinceStartup + interval;
        }
        else if (mNextClick < Time.realtimeSinceStartup)
        {
            AudioManager audio = app_main.GetAudioManager();
            if (audio != null)
                audio.PlaySE("menu_push");
        }
    }
}
