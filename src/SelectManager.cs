/*
 * Drives the stage-select screen. SetEnabled shows or hides its sprites, labels and buttons, and
 * sets up the stage image group with the furthest stage cleared. SetInfo fills the stage name and
 * distance, marks the stage as cleared or not, and turns the left and right arrows on or off for
 * the stage shown. Update starts the menu BGM after a delay, once each time the screen is enabled.
 */
using UnityEngine;

public class SelectManager : MonoBehaviour {
	public ApplicationMainManager app_main;
	//シーンの情報
	float m_scene_time;
	bool m_bgm_flag;
	bool m_enabled;
	
	public void Init() {
		m_scene_time = 0;
		m_bgm_flag = false;
		m_enabled = false;
		
		SetEnabled(false);
	}
	
	public int GetStageID() {
		StageImageSampleGroup srg = GetComponentInChildren<StageImageSampleGroup>();
		if (srg != null) {
			return srg.GetStageID();
		}
		// Without a stage image group the stage ID is 1.
		return 1;
	}
	
	public void SetEnabled(bool is_enabled) {
		UISelectBtn[] btns = GetComponentsInChildren<UISelectBtn>();
		UISelectBtnLR[] btns_lr = GetComponentsInChildren<UISelectBtnLR>();
		UISprite[] sps = GetComponentsInChildren<UISprite>();
		
		UILabel[] lbs = GetComponentsInChildren<UILabel>();
		StageImageSampleGroup srg = GetComponentInChildren<StageImageSampleGroup>();

		GameData gd = Singleton<GameData>.instance;
		int curr_stage = gd.GetCurrentClearStage();
		
		foreach (var unit in sps)
		{
			unit.enabled = is_enabled;
		}
		
		if (srg != null) {
			srg.Init(curr_stage);
			srg.SetEnabled(is_enabled);
		}
		foreach(var unit in btns) {
			unit.IsBtnEnabled(is_enabled);
		}
		
		foreach(var unit in btns_lr) {
			// Until every stage is cleared, enabling turns off the right arrow and, at stage 1,
			// the left arrow. Other left arrows keep their state until SetInfo sets them.
			if (gd.GetCurrentClearStage() <= Define.STAGE_MAX) {
				if (is_enabled) {
					if (unit.name.IndexOf("left") != -1 && curr_stage == 1) {
						unit.IsBtnEnabled(false);
					} else if (unit.name.IndexOf("right") != -1) {
						unit.IsBtnEnabled(false);
					}
				} else {
					unit.IsBtnEnabled(is_enabled);
				}
			} else {
				unit.IsBtnEnabled(is_enabled);
			}
		}
		foreach(var unit in lbs) {
			unit.enabled = is_enabled;
		}
		
		m_enabled = is_enabled;
		
		m_scene_time = 0;
		m_bgm_flag = false;
	}
	
	public void SetInfo(string name, int distance, bool clear) {
		UILabel[] lbs = GetComponentsInChildren<UILabel>();
		UISelectBtnLR[] btns = GetComponentsInChildren<UISelectBtnLR>();
		
		StageImageSampleGroup srg = GetComponentInChildren<StageImageSampleGroup>();
		
		GameData gd = Singleton<GameData>.instance;
		int curr_stage = gd.GetCurrentClearStage();
		int disp_stage = 1;
		if (srg != null) {
			disp_stage = srg.GetStageID();
		}

		foreach(var unit in lbs) {
			if (unit.name == "stage_distance") {
				// A negative distance leaves the distance label blank.
				if (distance >= 0) {
					unit.text = "" + distance + "m";
				} else {
					unit.text = string.Empty;
				}
			} else {
				unit.text = name;
				// Other labels get the name text. With a negative distance the name is drawn
				// larger and lower, at scale 2 and y 270, instead of scale 1.5 and y 310.
				if (distance >= 0) {
					unit.transform.position = new Vector3(0, 310 / Define.RATE, unit.transform.position.z);
					unit.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
				} else {
					unit.transform.position = new Vector3(0, 270 / Define.RATE, unit.transform.position.z);
					unit.transform.localScale = new Vector3(2f, 2f, 1f);
				}
			}
		}
		
		foreach(var unit in btns) {
			if (curr_stage <= Define.STAGE_MAX) {
				if (unit.name.IndexOf("left") != -1) {
					if (disp_stage == 1) {
						unit.IsBtnEnabled(false);
					} else {
						unit.IsBtnEnabled(true);
					}
				} else if (unit.name.IndexOf("right") != -1) {
					// The right arrow stays off once the stage shown reaches the furthest cleared
					// stage. After all stages are cleared, both arrows are on.
					if (disp_stage >= curr_stage) {
						unit.IsBtnEnabled(false);
					} else {
						unit.IsBtnEnabled(true);
					}
				}
			} else {
				unit.IsBtnEnabled(true);
			}
		}
		
		UISprite[] sps = GetComponentsInChildren<UISprite>();
		foreach(var unit in sps) {
			// Every sprite whose name contains "clear" follows the clear flag.
			if (unit.name.IndexOf("clear") != -1) {
				unit.enabled = clear;
			}
		}
	}
	
	void Update () {
		if (!m_enabled) {
			return;
		}
		
		m_scene_time += Time.deltaTime;
		
		if (!m_bgm_flag) {
			AudioManager am = app_main.GetAudioManager();
			string curr_bgm = am.currentPlayBGM();
			// During the delay, any other BGM is stopped. After it, the menu track starts unless
			// it is already playing, and m_bgm_flag stops this check until SetEnabled clears it.
			if (m_scene_time > Define.SCENE_BGM_DELAY) {
				if (curr_bgm == null || curr_bgm != "title_stageselect_scores") {
					am.PlayBGM("title_stageselect_scores");
				}
				m_bgm_flag = true;
			} else {
				if (curr_bgm != null && curr_bgm != "title_stageselect_scores") {
					am.StopBGM();
				}
			}
		}
	}
}
