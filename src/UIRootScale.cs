/*
 * When the object wakes, sizes the NGUI root to the screen's aspect ratio and publishes half the
 * root's height as Define.RATE, the divisor other scripts apply before writing positions.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class UIRootScale : MonoBehaviour
{
    private UIRoot m_root = null;

    /** UIサイズの比 */
	public float ratio{ get {
			// Without a root the ratio is 1.
			if(!m_root){return 1;}
			return (float)Screen.height/(float)m_root.manualHeight;
		} 
	}
	
    /** UIRootを取得してUIのサイズ調整 */
	void Awake(){
		m_root = GetComponent<UIRoot>();
		if(m_root ){} else { return; }
		int min = 960;
		float rate = Screen.height * Define.WINDOW_W / (Screen.width * Define.WINDOW_H);
		// The height never drops below 960; a rate of 2 gives a height of 1920 and a Define.RATE
		// of 960.
		if(rate > 1){ min = (int)(min*rate);}
        if(m_root.manualHeight != min) {
            m_root.manualHeight = min;
        }
        Define.RATE = m_root.manualHeight/2f;
    }
}
