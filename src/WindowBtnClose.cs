/*
 * Closes the linked window when the button is released, at most once per interval seconds of real
 * time, and plays a cancel sound on a press made outside that wait.
 */
using UnityEngine;
public class WindowBtnClose : MonoBehaviour
{
	public ApplicationMainManager app_main;
	public WindowWideUse window;
	bool mIsPressed = false;
	float mNextClick = 0;
	public float interval = 0.1f;
	void OnPress (bool isPressed)
	{
		mIsPressed = isPressed;
		if(isPressed == false && mNextClick < Time.realtimeSinceStartup)
		{
			if(window != null)
			{
				window.CloseWindow();
				
			}
			mNextClick = Time.realtimeSinceStartup + interval;
		}
		else if ( mNextClick < Time.realtimeSinceStartup ){//効果音は溜めない
			AudioManager am = app_main.GetAudioManager();
			if( am != null ){
				am.PlaySE("menu_cancel");
			}
		}
	}
}
