/*
 * Forwards each release on the result background to the result manager's Click. Releases that come
 * within interval seconds of the last accepted one are ignored.
 */
using UnityEngine;

public class UIResultBgClick : MonoBehaviour {

    public ApplicationMainManager app_main;
    public ResultManager result;
    public float interval = 0.1f;
    private bool mIsPressed = false;
    private float mNextClick = 0f;

    private void Start () {
        Init();
    }

    /** 初期化 */
    public void Init() {
        // Clearing the timestamp lets the very next release through.
        mNextClick = 0f;
    }

    /** press */
    private void OnPress(bool isPressed) {
        mIsPressed = isPressed;
        if (!isPressed && mNextClick < Time.realtimeSinceStartup) {
            result.Click();
            mNextClick = Time.realtimeSinceStartup + interval;
        }
    }
}
