/*
 * Shows and hides the pause overlay and measures how long the game has been paused. Init caches
 * the background sprite and the named buttons and hides them. SetPause stores the state and calls
 * Setting, which shows or hides the background and turns the buttons on or off. Update adds to the
 * timer only while paused, and GetPauseTime reports 0 whenever the game is not paused.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour {
	public GameManager game;
	
	UISprite m_bg;

	UIGameBtnPauseMode[] m_btns;
	UIGameBtnPauseMode m_sound_on;
	UIGameBtnPauseMode m_sound_off;
	UIGameBtnPauseMode m_giveup_yes;
	UIGameBtnPauseMode m_giveup_no;
	
	UIGameBtnPauseMode m_close;
	
	bool m_pause;
	float m_pause_time;
	
	void Start () {
	}
	
	/*! ポーズ初期化処理
	 */
	public void Init() {
	
		if (m_bg == null) {
			m_bg = GetComponentInChildren<UISprite>();
		}
		
		if (m_btns == null) {
			m_btns = GetComponentsInChildren<UIGameBtnPauseMode>();
		}
		// Init starts with the overlay hidden and every button off, whatever state it was in
		// before.
		m_bg.enabled = false;
		
		foreach (var unit in m_btns)
		{
			// Links each button to its field by its GameObject name; buttons with other names are
			// only initialised.
			switch (unit.name) {
			case "sound_on":
				m_sound_on = unit;
				break;
			case "sound_off":
				m_sound_off = unit;
				break;
			case "giveup_yes":
				m_giveup_yes = unit;
				break;
			case "giveup_no":
				m_giveup_no = unit;
				break;
			case "close":
				m_close = unit;
				break;
			}
			
			unit.Init();
			
			unit.IsBtnEnabled(false);
		}
		// Needs game to be assigned before Init runs.
		game.GetSoundMode();
		
		m_pause = false;
		m_pause_time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_pause) {
			m_pause_time += Time.deltaTime;
			// Caps the timer at 100000 seconds.
			if (m_pause_time > 100000) {
				m_pause_time = 100000;
			}
		} else {
			m_pause_time = 0;
		}
	}
	
	/*! ポーズ表示設定処理
	 */
	void Setting() {
		
		if (m_bg == null) {
			m_bg = GetComponentInChildren<UISprite>();
		}
		
		if (m_btns == null) {
			m_btns = GetComponentsInChildren<UIGameBtnPauseMode>();
		}
		
		// Setting fetches any missing components itself, so SetPause also works before Init; the
		// same name mapping runs in both branches.
		if (m_pause) {
			m_bg.enabled = true;
			foreach (var unit in m_btns)
			{
				switch (unit.name) {
				case "sound_on":
					m_sound_on = unit;
					break;
				case "sound_off":
					m_sound_off = unit;
					break;
				case "giveup_yes":
					m_giveup_yes = unit;
					break;
				case "giveup_no":
					m_giveup_no = unit;
					break;
				case "close":
					m_close = unit;
					break;
				}
				unit.IsBtnEnabled(true);
			}
		} else {
			m_bg.enabled = false;
			foreach (var unit in m_btns)
			{
				switch (unit.name) {
				case "sound_on":
					m_sound_on = unit;
					break;
				case "sound_off":
					m_sound_off = unit;
					break;
				case "giveup_yes":
					m_giveup_yes = unit;
					break;
				case "giveup_no":
					m_giveup_no = unit;
					break;
				case "close":
					m_close = unit;
					break;
				}
				unit.IsBtnEnabled(false);
			}
		}
	}
	
	/*! ポーズ処理
	 * \param pause true : ポーズ false：解除
	 */
	public void SetPause(bool pause) {
		m_pause = pause;
		if (!m_pause) {
			m_pause_time = 0;
		}
		Setting();
	}
	
	/*! ポーズ時間取得処理
	 * \return ポーズ時間
	 */
	public float GetPauseTime() {
		// Also clears the stored time, so a stale value cannot be read after unpausing.
		if (!m_pause) {
			m_pause_time = 0;
		}
		return m_pause_time;
	}
	
}
