/*
 * Sends a release on the upload button to the result manager once the cooldown has passed. A press
 * made outside the cooldown plays the push sound.
 */
using UnityEngine;

public class UIResultUpload : MonoBehaviour {

    public ApplicationMainManager app_main;
    public ResultManager result;
    public float interval = 0.1f;
    private bool mIsPressed = false;
    private float mNextClick = 0f;

    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if (!isPressed && mNextClick < Time.realtimeSinceStartup) {
            result.Upload();
            mNextClick = Time.realtimeSinceStartup + interval;
        } else if (mNextClick < Time.realtimeSinceStartup) {
            AudioManager audio_mgr = app_main.GetAudioManager();
            if(audio_mgr != null) {
                audio_mgr.PlaySE("menu_push");
            }
        }
    }
}
