/*
 * Answers the retry prompt. Releasing a button whose name contains "yes" retries, and one whose
 * name contains "no" declines. Accepted releases are separated by a cooldown, and each press
 * outside the cooldown plays a push sound.
 */
using UnityEngine;

public class UIResultYesNo : MonoBehaviour {

    public ApplicationMainManager app_main;
    public ResultManager result;
    public float interval = 0.1f;
    private bool mIsPressed = false;
    private float mNextClick = 0f;

    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if (!isPressed && mNextClick < Time.realtimeSinceStartup) {

            // "yes" is checked first, so a name containing both substrings counts as yes. A name
            // containing neither still starts the cooldown.
            if(name.IndexOf("yes") != -1) {
                result.Retry(true);
            } else if(name.IndexOf("no") != -1) {
                result.Retry(false);
            }

            mNextClick = Time.realtimeSinceStartup + interval;
        } else if (mNextClick < Time.realtimeSinceStartup) {
            AudioManager audio_mgr = app_main.GetAudioManager();
            if(audio_mgr != null) {
                audio_mgr.PlaySE("menu_push");
            }
        }
    }
}
