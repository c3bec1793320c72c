/*
 * Runs the app's top-level flow. Start builds the child managers, shows the title, prepares the
 * network-error dialog, and then either signs in through Social.localUser or raises that dialog.
 * NextScene is the single route for scene changes. It records the new scene id and hands titleCB,
 * scoreCB, selectCB or gameCB to the fade manager. Those callbacks decide which panel manager is
 * enabled. The stage picked on the select screen travels in m_stage_id from NextScene to gameCB.
 * On Android, Update turns Escape into a back or pause action for the current scene, with a
 * lockout between presses.
 */
using UnityEngine;

public class ApplicationMainManager : MonoBehaviour {

	public enum SceneId { SCENE_MAIN = Define.SCENE_ID_SELECT }

	public AudioManager audio_mrg = null;

	public WindowWideUse dialog_window = null;
	public UIPanel game_panel = null;
	public UIPanel title_panel = null;
	public UIPanel select_panel = null;
	public UIPanel scores_panel = null;

	private bool m_login = false;
	private bool m_init = false;

	/// <summary>
	/// Holds one of the Define.SCENE_ID_* values. It starts at SCENE_ID_INIT (0), which makes the
	/// first move to the title skip the fade.
	/// </summary>
	private int m_currnt_scene = 0;
	/// <summary>
	/// Read from the select manager whenever the select scene is left, then passed to StageCreate
	/// in gameCB.
	/// </summary>
	private int m_stage_id = 1;
	/// <summary>
	/// Escape lockout counter. It is set to 1.0 after a handled press and lowered by
	/// Define.FPS_ONE_TIME each frame, so about 60 frames pass before another press counts.
	/// </summary>
	private float m_android_btn = 0.0f;

	private FadeManager  m_fade_mrg   = null;
	private GameManager   m_game_mrg   = null;
	private TitleManager  m_title_mrg  = null;
	private SelectManager m_select_mrg = null;
	private ScoresManager m_scores_mrg = null;

	/************************
	 * Default unity functi *
	 ************************/
	
	private void Start() {

		m_login = false;
		// Init must come first, because NextScene does nothing while m_init is false. With the
		// scene still 0, the title appears without a fade.
		this.Init();
		this.NextScene(Define.SCENE_ID_TITLE);
		GooglePlayGames.PlayGamesPlatform.Activate();
		dialog_window.CreateLabel(new string[]{Define.NETWORK_ERROR_TEXT}, 30.0f);

		GameData game_dat_inst = Singleton<GameData>.instance;
		if(game_dat_inst.GetSoundFlag() == false){
			audio_mrg.VolumeOff();
		}

		// The game panel is hidden by moving it to x = 1000 instead of disabling it; gameCB moves
		// it back to the origin.
		game_panel.transform.position = new Vector3(1000.0f, 0.0f, 0.0f);
		// In the Windows editor no sign-in is attempted and the login flag is set directly.
		// SetDebugGuest only takes effect when no internet is reported.
		if(Application.platform == RuntimePlatform.WindowsEditor){
			dialog_window.close_app_end = false;
			game_dat_inst.SetDebugGuest(true);
			this.PopDialogDebugGuest();
			m_login = true;
		}
		else if(Application.internetReachability == NetworkReachability.NotReachable){
			this.PopDialog();
		}
		else{
			// The result arrives in the callback. Until success is reported, GetLoginFlag stays
			// false, and a failure raises the network-error dialog.
			Social.localUser.Authenticate((bool success) => {
				if (success){
					dialog_window.close_app_end = false;
					m_login = true;
				}
				else{
					this.PopDialog();
				}
			});
		}
	}

	public bool GetLoginFlag(){
		return m_login;
	}
	
	public void PopDialog(){
		dialog_window.SetLabel(Define.NETWORK_ERROR_TEXT, 0);
		dialog_window.SetEnabled(true, WindowWideUse.EFFECT_TYPE_POP);
	}

	public void PopDialogDebugGuest(){
	}

	public void PopDialogDebugGuestCannot(){
	}
	
	private void Update(){
		if(Application.platform == RuntimePlatform.Android){

			// Escape key
			if(Input.GetKey(KeyCode.Escape) && (m_fade_mrg.GetEnabled() == false)){
				
				if(m_android_btn <= 0.0f){

					switch(m_currnt_scene){

					case Define.SCENE_ID_INIT:
						//なにもしない
						break;

					case Define.SCENE_ID_TITLE:
						audio_mrg.PlaySE(Define.SE_MENU_CANCEL);
						m_android_btn = 1.0f;
						break;

					case Define.SCENE_ID_SCORES:
						audio_mrg.PlaySE(Define.SE_MENU_PUSH);
						this.NextScene(Define.SCENE_ID_SELECT);
						m_android_btn = 1.0f;
						break;

					case Define.SCENE_ID_SELECT:
						audio_mrg.PlaySE(Define.SE_MENU_PUSH);
						this.NextScene(Define.SCENE_ID_TITLE);
						m_android_btn = 1.0f;
						break;

					case Define.SCENE_ID_GAME:
						audio_mrg.PlaySE(Define.SE_MENU_PUSH);
						m_game_mrg.ChangePause();
						m_android_btn = 1.0f;
						break;
					default:
						break;
					}
				}
			}
			
			if(m_android_btn > 0.0f){
				// Counted in frames, not scaled time, so the lockout also runs out while paused.
				m_android_btn = m_android_btn - Define.FPS_ONE_TIME;
				if(m_android_btn <= 0.0f){
					m_android_btn = 0.0f;
				}
			}
		}
	}

	/**********************
	 * Application Method *
	 **********************/
	private void Init(){
		// The fade manager is searched for under this object and the other managers under their
		// panels. A missing one leaves its field null, and the Init call on it then throws.
		m_fade_mrg   = this.GetComponentInChildren<FadeManager>();
		m_fade_mrg.Init();

		m_game_mrg   = game_panel.GetComponentInChildren<GameManager>();
		m_game_mrg.Init();

		m_title_mrg  = title_panel.GetComponentInChildren<TitleManager>();
		m_title_mrg.Init();
		m_select_mrg = select_panel.GetComponentInChildren<SelectManager>();
		m_select_mrg.Init();
		m_scores_mrg = scores_panel.GetComponentInChildren<ScoresManager>();
		m_scores_mrg.Init(); 

		m_init = true;
	}
	
/*
	[ SELECT NEXT SCENE ]

	0:init
	1:title
	2:score
	3:select
	4:gameplay

*/
	public bool NextScene(int next){

		if(m_init == true){
			
			bool scene_effect = true;
			FadeBase.CallBack call_fnc = null;

			// The stage has to be read here, while the select scene is still current, before
			// m_currnt_scene is overwritten below.
			if(m_currnt_scene == Define.SCENE_ID_SELECT){
				m_stage_id = m_select_mrg.GetStageID();
			}

			switch(next){

			case Define.SCENE_ID_INIT: // init
				this.Init();
				this.NextScene(Define.SCENE_ID_TITLE);
				break;

			case Define.SCENE_ID_TITLE: // title
				// Only a move to the title from scene 0 applies titleCB at once; every other route
				// to the title goes through a fade.
				if(m_currnt_scene == Define.SCENE_ID_INIT){
					this.titleCB();
				}
				else {
					call_fnc = new FadeBase.CallBack(this.titleCB);
					m_fade_mrg.SetFade("BlindFade", BlindFade.EFFECT_MODE_ID_BLACK_V, call_fnc);		
				}
				break;
			
			case Define.SCENE_ID_SCORES: // score
				call_fnc = new FadeBase.CallBack(this.scoreCB);
				m_fade_mrg.SetFade("NomalFade", NomalFade.EFFECT_MODE_ID_WHITE, call_fnc);
				break;
			
			case Define.SCENE_ID_SELECT: // select
				call_fnc = new FadeBase.CallBack(this.selectCB);
				m_fade_mrg.SetFade("BlindFade", BlindFade.EFFECT_MODE_ID_WHITE_V, call_fnc);		
				break;

			case Define.SCENE_ID_GAME: // gameplay
				call_fnc = new FadeBase.CallBack(this.gameCB);
				m_fade_mrg.SetFade("BlindFade", BlindFade.EFFECT_MODE_ID_BLACK_T, call_fnc);		
				break;
			
			// An unknown id changes nothing and makes NextScene return false.
			default:
				scene_effect = false;
				break;
			}

			if(scene_effect == true){

				// Leaving gameplay resets the game manager through Init before the scene id
				// changes.
				if(m_currnt_scene == Define.SCENE_ID_GAME){
					m_game_mrg.Init();
				}

				m_currnt_scene = next;
			}

			return scene_effect;

		}

		return false;
	}

	public void initCB(){

		game_panel.transform.position = new Vector3(1000.0f, 0.0f, 0.0f);
		this.Init();
		this.NextScene(Define.SCENE_ID_TITLE);
	}

	/// <summary>
	/// Each scene callback parks the game panel and enables only the panel manager for its scene.
	/// gameCB instead brings the game panel in, enables none of the three and builds the stage from
	/// m_stage_id.
	/// </summary>
	public void titleCB(){
		
		game_panel.transform.position = new Vector3(1000.0f, 0.0f, 0.0f);
		m_title_mrg.SetEnabled(true);
		m_select_mrg.SetEnabled(false);
		m_scores_mrg.SetEnabled(false);
	}

	public void scoreCB(){
		
		game_panel.transform.position = new Vector3(1000.0f, 0.0f, 0.0f);
		m_title_mrg.SetEnabled(false);
		m_select_mrg.SetEnabled(false);
		m_scores_mrg.SetEnabled(true);
	}

	public void selectCB(){
		
		game_panel.transform.position = new Vector3(1000.0f, 0.0f, 0.0f);
		m_title_mrg.SetEnabled(false);
		m_select_mrg.SetEnabled(true);
		m_scores_mrg.SetEnabled(false);
	}
	
	public void gameCB(){
		
		game_panel.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		m_title_mrg.SetEnabled(false);
		m_select_mrg.SetEnabled(false);
		m_scores_mrg.SetEnabled(false);
		m_game_mrg.StageCreate(m_stage_id);
	}
	
	public AudioManager GetAudioManager(){
		return audio_mrg;
	}
	
}
