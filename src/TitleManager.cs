/*
 * Runs the title screen. Start fills the credit window with text from GameData, and Init finds the
 * screen's sprites and buttons by child name and switches the scene on. SetEnabled shows or hides
 * all of these together, and Update starts the title music after a delay. SetEnabled uses the
 * fields Init fills, so Init must run first. PopCredits opens the credit window with a pop effect.
 */
using UnityEngine;

/// <summary>
/// タイトルシーンのマネージャー
/// </summary>
public class TitleManager : MonoBehaviour {
	/// <summary>
	/// アプリケーションのメインマネージャー
	/// </summary>
	public ApplicationMainManager app_main;
	/// <summary>
	/// ネイティブダイアログのアタッチ
	/// </summary>
	public WindowWideUse window;
	/// <summary>
	/// 背景
	/// </summary>
	private UISprite m_bg;
	/// <summary>
	/// ロゴ
	/// </summary>
	private UISprite m_logo;
	/// <summary>
	/// ベース
	/// </summary>
	private UISprite m_base;
	/// <summary>
	/// プレイ
	/// </summary>
	private UITitleBtn m_play;
	/// <summary>
	/// スコア
	/// </summary>
	private UITitleBtn m_score;
	/// <summary>
	/// 制作者
	/// </summary>
	private UITitleBtn m_credit;
	/// <summary>
	/// ツール
	/// </summary>
	private UITitleBtn m_icon_1;
	/// <summary>
	/// ツール
	/// </summary>
	private UITitleBtn m_icon_2;
	/// <summary>
	/// ツール
	/// </summary>
	private UITitleBtn m_icon_3;
	/// <summary>
	/// シーン開始からの経過時間
	/// </summary>
	private float m_scene_time;
	/// <summary>
	/// BGM再生を行ったかどうかのフラグ
	/// </summary>
	private bool m_bgm_flag;
	/// <summary>
	/// シーンの有効フラグ
	/// </summary>
	private bool m_enabled;

	/// <summary>
	/// 初回更新の前に処理開始
	/// </summary>
	void Start() {
		GameData data = Singleton<GameData>.instance;
		
		string[] datas = data.GetCreditDatas();

		window.CreateLabel( datas, Define.CREDIT_TEXT_INIT_POS_Y );
	}

	/// <summary>
	/// シーン開始時に必ず呼び出される初期位置
	/// </summary>
	public void Init() {
		// The credit window starts hidden each time the scene begins.
		window.SetEnabled(false, WindowWideUse.EFFECT_TYPE_NONE);
		
		m_scene_time = 0f;
		// The children are searched only while bg or logo is still missing, so later Init calls
		// reuse the cached references.
		if ( m_bg == null || m_logo == null ) {

			UISprite[] _sprites = GetComponentsInChildren<UISprite>();

			foreach ( UISprite _sprite in _sprites ) {
				// Matching is by GameObject name; a child with another name is ignored and leaves
				// its field null.
				if ( _sprite.name == "bg" ) {
					m_bg = _sprite;
				} else
				if ( _sprite.name == "logo" ) {
					m_logo = _sprite;
				}else
				if ( _sprite.name == "base" ) {
					m_base = _sprite;
				}
			}

			UITitleBtn[] _buttons = GetComponentsInChildren<UITitleBtn>();

			foreach ( UITitleBtn _btn in _buttons ) {
				if ( _btn.name == "play" ) {
					m_play = _btn;
				} else
				if ( _btn.name == "score" ) {
					m_score = _btn;
				} else
				if ( _btn.name == "credit" ) {
					m_credit = _btn;
				} else
				if ( _btn.name == "icon_1" ) {
					m_icon_1 = _btn;
				} else
				if ( _btn.name == "icon_2" ) {
					m_icon_2 = _btn;
				} else
				if ( _btn.name == "icon_3" ) {
					m_icon_3 = _btn;
				}
			}
		}
		// Cleared before SetEnabled, which resets the BGM state and timer again anyway.
		m_bgm_flag = false;
		m_enabled = false;

		SetEnabled( true );
	}

	/// <summary>
	/// 作者の表示
	/// </summary>
	public void PopCredits() {
		// 作者ウィンドウを表示
		window.SetEnabled(true, WindowWideUse.EFFECT_TYPE_POP);
	}
	
	/// <summary>
	/// シーンの有効と無効
	/// </summary>
	/// <param name="is_enabled">有効にするかどうか</param>
	public void SetEnabled( bool is_enabled ) {
		// Resetting the timer and flag means every re-enable waits out the BGM delay again.
		m_scene_time = 0f;
		m_bgm_flag = false;
		
		// The background's child collider is switched along with the visuals, so the scene does
		// not take input while hidden.
		BoxCollider collider = m_bg.GetComponentInChildren<BoxCollider>();
		
		m_bg.enabled = is_enabled;
		m_logo.enabled = is_enabled;
		m_base.enabled = is_enabled;
		
		m_play.IsBtnEnabled( is_enabled );
		m_score.IsBtnEnabled( is_enabled );
		m_credit.IsBtnEnabled( is_enabled );
		
		m_icon_1.IsBtnEnabled( is_enabled );
		m_icon_2.IsBtnEnabled( is_enabled );
		m_icon_3.IsBtnEnabled( is_enabled );
		
		collider.enabled = is_enabled;
		
		m_enabled = is_enabled;
	}

	/// <summary>
	/// 更新毎に呼び出される
	/// </summary>
	void Update() {
		// シーンが有効で無ければ処理しない
		if ( !m_enabled ) {
			return;
		}

		// Real frame time is used here, unlike ObstacleChip's fixed DELTA_TIME.
		m_scene_time += Time.deltaTime;

		// タイトルBGMを開始する処理
		if ( !m_bgm_flag ) {
			
			AudioManager audio = app_main.GetAudioManager();
			string bgm_name = audio.currentPlayBGM();
			// After the delay, the title track starts unless it is already playing, so music that
			// continues from a scene using the same track is not restarted.
			if ( m_scene_time > Define.SCENE_BGM_DELAY ) {
				if ( bgm_name == null || bgm_name != "title_stageselect_scores" ) {
					audio.PlayBGM("title_stageselect_scores");
				}
				m_bgm_flag = true;
			} else if ( bgm_name != null && bgm_name != "title_stageselect_scores" ) {
				audio.StopBGM();
			}
		}
	}
	

}
