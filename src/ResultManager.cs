/*
 * Plays the end-of-game result screen as a timed sequence and routes the follow-up buttons. Init
 * hides every part. SetResult stops the BGM, fills the mileage, combo and score labels and starts
 * the timer. Each Update then fades in, in order, the dimmed background, the finish or game-over
 * banner, the three labels and the touch prompt. Each stage starts only once the one before it has
 * reached rate 1, and m_end is set when the last stage is done. Click and Next skip to the end
 * first; after that, Next, Upload and Retry pick the next scene or show the leaderboard.
 */
using UnityEngine;

public class ResultManager : MonoBehaviour {
	public enum ResultMode { UPLOAD = Define.RESULT_ID_UPLOAD }

	public GameManager game;
	
	UISprite m_bg;
	UILabel[] m_texts;
	UILabel m_lab_mileage;
	UILabel m_lab_combo;
	UILabel m_lab_score;
	ResultFinishObj m_finish;
	ResultGameoverObj m_gameover;
	UIResultTouch m_res_touch;
	
	/// <summary>
	/// m_draw turns on the timeline; m_end marks that every stage is fully shown.
	/// </summary>
	bool m_draw;
	bool m_end;
	float m_result_time;
	float m_next_click;
	string m_str_mileage;
	string m_str_combo;
	string m_str_score;

	/// <summary>
	/// Set to true when the end sound has been played, or when it should not play.
	/// </summary>
	bool m_se_flag;
	
	public void Init() {
		// Starts as true so Update plays no sound until SetResult clears it.
		m_se_flag = true;
		if (m_bg == null) {
			m_bg = GetComponentInChildren<UISprite>();
		}
		
		// Each label starts hidden and transparent; Update turns each one back on when its stage
		// is reached.
		if (m_texts == null) {
			m_texts = GetComponentsInChildren<UILabel>();
			foreach (var unit in m_texts) {
				unit.alpha = 0;
				switch (unit.name) {
				case "Mileage":
					m_lab_mileage = unit;
					break;
				case "Combo":
					m_lab_combo = unit;
					break;
				case "Score":
					m_lab_score = unit;
					break;
				}
				unit.enabled = false;
			}
		} else {
			foreach (var unit in m_texts) {
				unit.alpha = 0;
				switch (unit.name) {
				case "Mileage":
					m_lab_mileage = unit;
					break;
				case "Combo":
					m_lab_combo = unit;
					break;
				case "Score":
					m_lab_score = unit;
					break;
				}
				unit.enabled = false;
			}
		}
		if (m_finish == null) {
			m_finish = GetComponentInChildren<ResultFinishObj>();
		}
		if (m_gameover == null) {
			m_gameover = GetComponentInChildren<ResultGameoverObj>();
		}
		if (m_res_touch == null) {
			m_res_touch = GetComponentInChildren<UIResultTouch>();
		}
		
		m_bg.alpha = 0;
		m_bg.enabled = false;
		
		m_str_mileage = string.Empty;
		m_str_combo = string.Empty;
		m_str_score = string.Empty;
		
		m_result_time = 0;
		
		m_finish.Init();
		m_gameover.Init();
		m_res_touch.Init();
		
		m_draw = false;
		m_end = false;
		
		// The background's collider stays off until SetResult turns it on, so the background takes
		// touches only while a result is shown.
		BoxCollider collid = m_bg.GetComponentInChildren<BoxCollider>();
		collid.enabled = false;
	}
	
	public void SetResult() {
		m_draw = true;
		m_end = false;
		m_result_time = 0;
		m_se_flag = false;
		
		if (m_bg == null) {
			m_bg = GetComponentInChildren<UISprite>();
		}
		
		if (m_texts == null) {
			m_texts = GetComponentsInChildren<UILabel>();
			foreach (var unit in m_texts) {
				unit.alpha = 0;
				switch (unit.name) {
				case "Mileage":
					m_lab_mileage = unit;
					break;
				case "Combo":
					m_lab_combo = unit;
					break;
				case "Score":
					m_lab_score = unit;
					break;
				}
				unit.enabled = false;
			}
		} else {
			foreach (var unit in m_texts) {
				unit.alpha = 0;
				switch (unit.name) {
				case "Mileage":
					m_lab_mileage = unit;
					break;
				case "Combo":
					m_lab_combo = unit;
					break;
				case "Score":
					m_lab_score = unit;
					break;
				}
				unit.enabled = false;
			}
		}
		if (m_finish == null) {
			m_finish = GetComponentInChildren<ResultFinishObj>();
		}
		if (m_gameover == null) {
			m_gameover = GetComponentInChildren<ResultGameoverObj>();
		}
		if (m_res_touch == null) {
			m_res_touch = GetComponentInChildren<UIResultTouch>();
		}
		m_finish.Init();
		m_gameover.Init();
		m_res_touch.Init();
		
		
		game.StopBGM();
		
		// Both branches turn on the touch prompt.
		if (game.GetEndId() == Define.GAME_END_ID_CLEA) {
			m_res_touch.IsEnabled(true);
		} else {
			m_res_touch.IsEnabled(true);
		}
		
		m_bg.enabled = true;
		
		m_bg.alpha = 0;
		
		// The mileage, max combo and score come from game at the moment SetResult is called, so
		// the game must be finished by then.
		m_str_mileage = "Mileage    : " + ShareFunc.ConverNumber(game.GetPlayer().GetMigrationLength(), 0) + "m";
		m_str_combo = "Combo      : " + ShareFunc.ConverNumber(game.GetMaxCombo(), 0) + "hit";
		m_str_score = "Score        : " + ShareFunc.ConverNumber(game.GetScore(), 0) + "Pts";
		m_lab_mileage.text = m_str_mileage;
		m_lab_combo.text = m_str_combo;
		m_lab_score.text = m_str_score;
		
		BoxCollider collid = m_bg.GetComponentInChildren<BoxCollider>();
		collid.enabled = true;
	}
	
	/// <summary>
	/// Returns true when the click was used to skip the sequence, and false once the sequence is
	/// over.
	/// </summary>
	public bool Click() {
		if (!m_end) {
			SkipResult();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A press during the sequence only skips it and returns false. Once the sequence is done, the
	/// press acts only when the result mode is odd, and the method returns true.
	/// </summary>
	public bool Next(int next_id) {
		if (!m_end) {
			SkipResult();
			return false;
		}
		int mode = GetResulMode();
		if (mode % 2 == 1) {
			switch (next_id) {
			case Define.RESULT_ID_RETRY:
				// In endless mode, retry goes back to stage select instead of restarting the
				// stage.
				if (game.IsEndless()) {
					game.NextScene(Define.SCENE_ID_SELECT);
				} else {
					game.StageRetry();
				}
				break;
			case Define.RESULT_ID_GIVEUP:
				game.NextScene(Define.SCENE_ID_SELECT);
				break;
			case Define.RESULT_ID_NEXT:
				//エンドレスの場合のコンテニュー
				if (game.IsEndless()) {
					game.ContinueEndless();
				} else {
					game.NextScene(Define.SCENE_ID_SELECT);
				}
				break;
			case Define.RESULT_ID_UPLOAD:
				game.NextScene(Define.SCENE_ID_SCORES);
				break;
			}
		}
		return true;
	}
	 
	/// <summary>
	/// Moves the timer to 6 seconds and marks the sequence as done. The next Update then draws each
	/// stage as it should look at 6000 ms.
	/// </summary>
	void SkipResult() {
		if (m_draw) {
			if (game.GetEndId() == Define.GAME_END_ID_CLEA) {
				m_result_time = 6f;
			} else {
				m_result_time = 6f;
			}
			m_end = true;
		}
	}
	
	void Update() {
		if (m_draw) {
			m_result_time += Time.deltaTime;
			// Converts the timer to whole milliseconds; 0.25 s becomes 250, and that value is
			// compared with the Define stage lengths.
			int rt = (int)(m_result_time * 1000);
			float rate = 0;
			float alpha = 0;
			int wl = 0;
			float rt2 = 0;

			// Plays the finish or game-over sound once, after one second has passed.
			if (!m_se_flag && m_result_time > 1f) {

				AudioManager am = game.GetAudioManager();

				if (game.GetEndId() == Define.GAME_END_ID_CLEA) {
					am.PlaySE("finish");
				} else {
					am.PlaySE("gameover");
				}

				m_se_flag = true;
			}

			// Fades the background up to half opacity. For example, with a stage length of 500 ms,
			// at 250 ms rate is 0.5 and alpha is 0.25.
			if (rt < Define.RESULT_DRAW_BG_TIME) {
				rt2 = rt;
				rate = rt2 / Define.RESULT_DRAW_BG_TIME;
				m_bg.alpha = 0.5f * rate;
			} else {
				rate = 1;
				m_bg.alpha = 0.5f;
			}

			if (game.GetEndId() == Define.GAME_END_ID_CLEA) {
				wl = Define.RESULT_DRAW_CLEAR_TIME;
				// The rate >= 1 check links the stages: a stage begins only after the one before
				// it has finished, and a finished stage is held at rate 1.
				if (rt < (Define.RESULT_DRAW_BG_TIME + wl) && rate >= 1) {
					rt2 = rt - Define.RESULT_DRAW_BG_TIME;
					rate = rt2 / wl;
					m_finish.SetRate(rate);
				} else if(rate >= 1) {
					rate = 1;
					m_finish.SetRate(rate);
				}
			} else {
				wl = Define.RESULT_DRAW_GAME_OVER_TIME;
				if (rt < (Define.RESULT_DRAW_BG_TIME + wl) && rate >= 1) {
					rt2 = rt - Define.RESULT_DRAW_BG_TIME;
					rate = rt2 / wl;
					m_gameover.SetRate(rate);
				} else if(rate >= 1) {
					rate = 1;
					m_gameover.SetRate(rate);
				}
			}
			
			if (rt < (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME) && rate >= 1) {
				rt2 = rt - (Define.RESULT_DRAW_BG_TIME + wl);
				rate = rt2 / Define.RESULT_DRAW_MILEAGE_TIME;
				
				// Each label becomes fully opaque after the first third of its stage, while the
				// rest of the stage runs as a pause.
				alpha = rate * 3;
				if (alpha > 1) {alpha = 1;}
				m_lab_mileage.enabled = true;
				m_lab_mileage.alpha = alpha;
			} else if(rate >= 1) {
				m_lab_mileage.enabled = true;
				m_lab_mileage.alpha = 1;
				rate = 1;
			}
			
			if (rt < (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME) && rate >= 1) {
				rt2 = rt - (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME);
				rate = rt2 / Define.RESULT_DRAW_COMBO_TIME;
				
				alpha = rate * 3;
				if (alpha > 1) {alpha = 1;}
				m_lab_combo.enabled = true;
				m_lab_combo.alpha = alpha;
			} else if(rate >= 1) {
				m_lab_combo.enabled = true;
				m_lab_combo.alpha = 1;
				rate = 1;
			}
			
			if (rt < (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME + Define.RESULT_DRAW_SCORE_TIME) && rate >= 1) {
				rt2 = rt - (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME);
				rate = rt2 / Define.RESULT_DRAW_SCORE_TIME;
				
				alpha = rate * 3;
				if (alpha > 1) {alpha = 1;}
				m_lab_score.enabled = true;
				m_lab_score.alpha = alpha;
			} else if(rate >= 1) {
				m_lab_score.enabled = true;
				m_lab_score.alpha = 1;
				rate = 1;
			}
			
			if (game.GetEndId() == Define.GAME_END_ID_CLEA) {
				if (rt < (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME + Define.RESULT_DRAW_SCORE_TIME + Define.RESULT_DRAW_NEXT_TIME) && rate >= 1) {
					rt2 = rt - (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME + Define.RESULT_DRAW_SCORE_TIME);
					rate = rt2 / wl;
					m_res_touch.SetRate(rate);
				} else if(rate >= 1) {
					rate = 1;
					m_res_touch.SetRate(rate);
				}
			} else {
				if (rt < (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME + Define.RESULT_DRAW_SCORE_TIME + Define.RESULT_DRAW_NEXT_TIME) && rate >= 1) {
					rt2 = rt - (Define.RESULT_DRAW_BG_TIME + wl + Define.RESULT_DRAW_MILEAGE_TIME + Define.RESULT_DRAW_COMBO_TIME + Define.RESULT_DRAW_SCORE_TIME);
					rate = rt2 / wl;
					m_res_touch.SetRate(rate);
				} else if(rate >= 1) {
					rate = 1;
					m_res_touch.SetRate(rate);
				}
			}
			// rate reaches 1 here only after the touch prompt stage is complete, so m_end means
			// the whole sequence has been shown.
			if (rate >= 1) {
				m_end = true;
			}
		}
	}
	
	public int GetResulMode() {
		int mode = Define.RESULT_MODE_NOMAL_GAMEOVER;
		if (game.GetEndId() == Define.GAME_END_ID_CLEA) {
			mode = Define.RESULT_MODE_NOMAL_CLEAR;
			if (game.IsEndless()) {
				mode = Define.RESULT_MODE_ENDLESS_CLEAR;
			}
		} else {
			mode = Define.RESULT_MODE_NOMAL_GAMEOVER;
			// A game over in endless mode gets the endless mode only if some score was made.
			if (game.IsEndless() && game.GetScore() > 0) {
				mode = Define.RESULT_MODE_ENDLESS_GAMEOVER;
			}
		}
		return mode;
	}
	
	//Result_Upload
	public bool Upload(){
		
		// With no network, or for a debug guest, a dialog opens and no score is sent. Every path
		// returns true.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			game.app_main.PopDialog();
			return true;
		}
		GameData gd = Singleton<GameData>.instance;
		if (gd.GetDebugGuest()) {
			game.app_main.PopDialogDebugGuestCannot();
			return true;
		}
		// The callback runs when the report finishes; it opens the leaderboard on success and the
		// dialog on failure.
		Social.ReportScore(game.GetScore(), "LEADERBOARD_ID", (bool success) => {
			if (success) {
				Social.ShowLeaderboardUI();
			} else {
				game.app_main.PopDialog();
			}
		});
		
		return true;
	}
	
	public bool Retry(bool yesno) {
		if (yesno) {
			// true restarts the stage and false goes to stage select.
			game.StageRetry();
		} else {
			game.NextScene(Define.SCENE_ID_SELECT);
		}
		return true;
	}
}
