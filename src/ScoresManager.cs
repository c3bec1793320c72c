/*
 * Runs a three-page sliding tutorial. SetEnabled puts the pages side by side, TUTORIAL_POS_ADD_X
 * apart, and turns the sprites and the background collider on or off. Click sets the next page as
 * the target, or, on the last page, clears the first-play flag and starts the game scene. Update
 * slides the pages toward the target and updates their positions until m_scroll arrives.
 */
using UnityEngine;

public class ScoresManager : MonoBehaviour {
	public ApplicationMainManager app_main;
	//シーンの情報
	int m_count;
	int m_target;
	float m_scene_time;
	float m_scroll;
	bool m_bgm_flag;
	bool m_enabled;
	
	Vector3 m_base_pos;
	UISprite[] m_sps;
	
	public void Init() {
		m_scene_time = 0;
		m_bgm_flag = false;
		m_enabled = false;
		SetEnabled(true);
	}
	
	public void SetEnabled(bool is_enabled) {
		m_scroll = 0;
		m_count = 0;
		m_target = 0;
		//エリアの設定
		m_sps = GetComponentsInChildren<UISprite>();
		m_base_pos = transform.position;
		
		foreach (var unit in m_sps)
		{
			if (unit.name == "bg") {
				var box_collider = unit.GetComponentInChildren<BoxCollider>();
				box_collider.enabled = is_enabled;
				// The background is moved back by 3 / RATE in z, so it sits behind the pages.
				unit.transform.position = new Vector3(m_base_pos.x, m_base_pos.y, m_base_pos.z + 3f / Define.RATE);
			} else if (unit.name == "tutorial_1") {
				unit.transform.position = new Vector3(m_base_pos.x, m_base_pos.y, m_base_pos.z);
			} else if (unit.name == "tutorial_2") {
				unit.transform.position = new Vector3(m_base_pos.x + Define.TUTORIAL_POS_ADD_X / Define.RATE, m_base_pos.y, m_base_pos.z);
			} else if (unit.name == "tutorial_3") {
				unit.transform.position = new Vector3(m_base_pos.x + Define.TUTORIAL_POS_ADD_X * 2 / Define.RATE, m_base_pos.y, m_base_pos.z);
			}
			unit.enabled = is_enabled;
		}
		
		m_enabled = is_enabled;
		
		m_scene_time = 0;
		m_bgm_flag = true;
	}
	
	public void Click() {
		// Clicks during a slide are ignored. Targets run from 0 to 2, and a click on page 2 leaves
		// the tutorial.
		if (m_count == m_target) {
			if (m_count < 2) {
				m_target = m_count + 1;
			} else {
				GameData gd = Singleton<GameData>.instance;
				gd.SetFirstPlay(false);
				app_main.NextScene(Define.SCENE_ID_GAME);
			}
		}
	}
	
	void Update () {
		if (!m_enabled) {
			return;
		}
		if (m_count == m_target) {
			return;
		}
		
		m_scene_time += Time.deltaTime;
		
		// The scroll speed is 50 units per frame, not per second, so the slide time depends on the
		// frame rate.
		float scroll_speed = 50;
		
		if (m_target > m_count) {
			m_scroll += scroll_speed;
			// Snaps to the exact page offset, for example 2 * TUTORIAL_POS_ADD_X for the last
			// page, so a step that goes past it does not leave a gap.
			if (m_scroll >= m_target * Define.TUTORIAL_POS_ADD_X) {
				m_scroll = m_target * Define.TUTORIAL_POS_ADD_X;
				m_count = m_target;
			}
		} else {
			m_scroll -= scroll_speed;
			if (m_scroll <= m_target * Define.TUTORIAL_POS_ADD_X) {
				m_scroll = m_target * Define.TUTORIAL_POS_ADD_X;
				m_count = m_target;
			}
		}
		
		foreach (var unit in m_sps)
		{
			if (unit.name == "tutorial_1") {
				// Page n sits at n * TUTORIAL_POS_ADD_X - m_scroll, so the target page lands at
				// the base x.
				unit.transform.position = new Vector3(m_base_pos.x + ((0 - m_scroll) / Define.RATE), m_base_pos.y, m_base_pos.z);
			} else if (unit.name == "tutorial_2") {
				unit.transform.position = new Vector3(m_base_pos.x + ((Define.TUTORIAL_POS_ADD_X - m_scroll) / Define.RATE), m_base_pos.y, m_base_pos.z);
			} else if (unit.name == "tutorial_3") {
				unit.transform.position = new Vector3(m_base_pos.x + ((Define.TUTORIAL_POS_ADD_X * 2 - m_scroll) / Define.RATE), m_base_pos.y, m_base_pos.z);
			}
		}
	}
}
