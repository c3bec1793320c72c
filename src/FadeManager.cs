/*
 * Runs one named FadeBase child at a time and blocks input while it runs by enabling the
 * BoxCollider under the cover sprite. SetFade picks the fade by object name and starts it with a
 * mode and a callback. Update releases the collider and drops the target once that fade reports
 * itself disabled. Start or Init must run before SetFade, because they fill the cached fade list
 * and the cover.
 */
using UnityEngine;

public class FadeManager:MonoBehaviour
{

	UISprite m_cover;
	FadeBase m_target;
	FadeBase[] m_fade_objs;
	// Use this for initialization
	void Start ()
	{
		if( m_fade_objs == null ){
			m_fade_objs  = GetComponentsInChildren<FadeBase>();
			m_cover = GetComponentInChildren<UISprite>();
		}
		BoxCollider temp_bc = m_cover.GetComponentInChildren<BoxCollider>();
		temp_bc.enabled = false;
	}

	public void Init(){
		if( m_fade_objs == null ){
			m_fade_objs  = GetComponentsInChildren<FadeBase>();
			m_cover = GetComponentInChildren<UISprite>();
		}
		foreach(FadeBase f in m_fade_objs){
			f.Init();
		}

		BoxCollider temp_bc = m_cover.GetComponentInChildren<BoxCollider>();
		temp_bc.enabled = false;
	}

	/// <summary>
	/// Unknown names leave no target and release the cover's collider, so GetEnabled then reports
	/// false and input stays open.
	/// </summary>
	public void SetFade(string fade_name,int fade_mode,FadeBase.CallBack del){
		m_target = null;
		// Released before the search so the block from an earlier fade does not carry over.
		m_cover.GetComponentInChildren<BoxCollider>().enabled = false;
		foreach(FadeBase f in m_fade_objs){
			if(f.name == fade_name){
				m_target = f;
				m_target.Init();
				m_target.SetMode(fade_mode);
				m_target.SetCallBack(del);
				m_target.SetEnabled(true);
				BoxCollider temp_bc = m_cover.GetComponentInChildren<BoxCollider>();
				temp_bc.enabled = true;
				break;
			}
		}
	}

	/// <summary>
	/// True only while a target exists and reports itself enabled.
	/// </summary>
	public bool GetEnabled(){
		if(m_target != null){
			return m_target.GetEnabled();
		}
		return false;
	}


	// Update is called once per frame
	void Update () {
		// Once the fade turns itself off, input is released and the target cleared, so GetEnabled
		// returns false from then on.
		if(m_target != null
		   && !m_target.GetEnabled()
		   ){
				BoxCollider temp_bc = m_cover.GetComponentInChildren<BoxCollider>();
				temp_bc.enabled = false;
			m_target = null;
		}
	}
}
