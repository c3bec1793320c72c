/*
 * Gathers the game-wide values that other classes read as Define.NAME: scene, result and
 * enemy-type ids, timings, map and collision sizes, sprite and sound names, and PlayerPrefs keys.
 * All of them are compile-time consts except DELTA_TIME and RATE, which are static fields. The
 * class derives from MonoBehaviour but holds nothing besides these values.
 */
using UnityEngine;

public class Define : MonoBehaviour {

	public const int NONE_ID = 0;

	// DEBUG
	public const bool DEBUG_MODE          = false;
	/// <summary>
	/// These switches are consts, so changing one takes a rebuild rather than a runtime setting.
	/// </summary>
	public const bool DEBUG_MODE_TUTORIAL = false;
	/// <summary>
	/// PlayerPrefs keys that GameData reads in its constructor and writes when progress or the
	/// sound setting changes. Renaming one loses earlier saves, since GetInt then returns 0 as for
	/// a key never saved.
	/// </summary>
	public const string SAVE_DATA_STAGE = "stage";
	public const string SAVE_DATA_SOUND = "sound";
	/// <summary>
	/// Text the dialog window shows when sign-in fails or no network is reported.
	/// </summary>
	public const string NETWORK_ERROR_TEXT = "Network Error";

	// GAME
	public const int    FPS           = 60;
	/// <summary>
	/// ApplicationMainManager subtracts this once per Update from its Escape lockout of 1.0, so the
	/// lockout spans about 60 frames.
	/// </summary>
	public const float  FPS_ONE_TIME  = 0.016666668f; // 1.0f / FPS
	public const float  SOUND_VOLUME  = 1.0f;         // SE,BGM Vol
	public const float	TUTORIAL_POS_ADD_X = 700.0f;
	public const float	GAME_COCK_TIME = 5.0f;
	public const int	CREDIT_TEXT_INIT_POS_Y = 305;
	

	/// <summary>
	/// MapData clamps the endless distance to this value.
	/// </summary>
	public const int    STAGE_DISTANCE_MAX = 500;
	/// <summary>
	/// Endless lengths in MapData.SettingEndlessData are built on top of this value, and a count of
	/// 1 or less uses it exactly.
	/// </summary>
	public const int    STAGE_DISTANCE_MIN = 100;
	public const int    STAGE_MAX          = 5;
	public const int    ENDLESS_STAGE_ID   = 11;
	public const int    STAGE_SELECT_CHANGE_TIME = 250;
	public const string STAGE_IMG_NOMAL  = "stageselect_sample_";
	public const string STAGE_IMG_ENDLESS = "stageselect_endless";

	public const float SWORD_GET_DELAY = 0.25f;
	public const float SWORD_GET_WAIT = 3.0f;

	public const int   COMBO_DRAW_TIME  = 1200;
	public const int   COMBO_CHAIN_MAX  = 41;
	public const int   COMBO_CHAIN_TIME = 1000;
	public const float COMBO_CHAIN_ADD  = 0.1f;
	public const float COMBO_CHAIN_MAX_RATE  = 5.0f;


	/// <summary>
	/// Reference screen size; RATE below is derived from the width.
	/// </summary>
	public const float  WINDOW_W      = 640.0f;
	public const float  WINDOW_H      = 960.0f;
	/// <summary>
	/// Unlike the consts around them, these two are static fields and can be changed at run time.
	/// </summary>
	public static float DELTA_TIME    = 0.0f;
	/// <summary>
	/// 640 × 0.765625 = 490. BgChip divides its pixel offsets by this to place its sprites.
	/// </summary>
	public static float RATE          = WINDOW_W*0.765625f;
	  
	
	// MAP
	public const string XML_MAP        = "/map.xml";
	public const string XML_ENEMY      = "/enemy.xml";
	public const int  MAP_LINE_MAX    = 14;
	public const int  MAP_LANE_MAX    = 6;
	public const int  MAP_SIZE        = 100;
	public const int  MAP_INIT_MIN    = -650;
	public const int  MAP_INIT_MAX    = 650;
	public const int  MAP_LENGTH      = 1400;
	public const int  MAP_START_AREA  = 7;
	public const int  MAP_START_BRIDEG= 5;
	public const int  MAP_END_AREA    = 11;
	public const int  MAP_UNFILLED    = 5;
	/// <summary>
	/// The 3 to 7 range matches Random.Range(3, 8) in MapData.SettingEndlessData, whose integer
	/// maximum is exclusive.
	/// </summary>
	public const int  MAP_ENDLESS_INTERVAL_MIN = 3;
	public const int  MAP_ENDLESS_INTERVAL_MAX = 7;

	// COLLISION	
	public const int COLLISION_INTERVAL  = 10;   // no hit target ms
	public const int COLLISION_SIZE      = 65;
	/// <summary>
	/// The square of COLLISION_SIZE, 4225. It is written as an expression so it follows any change
	/// to the size.
	/// </summary>
	public const int COLLISION_DISTANCE  = COLLISION_SIZE*COLLISION_SIZE;
	public const int COLLISION_DISTANCE_L= 6337;
	public const int COLLISION_DISTANCE_S= 2957;
	public const int OBSTACLE_BREAK_SPEED = 500;
	
	// COMMON
	public const int OBSTACLE_DAMAGE_POP  = 70;
	// ITEM
	public const int ITEM_SIZE  = 1;
	/// <summary>
	/// Twice MAP_SIZE, so 200.
	/// </summary>
	public const int ITEM_SIZE_D = MAP_SIZE * 2;
	
	// Player
	public const int   PLAYER_POS_MIN    = 3;      // 移動 x 座標 最小
	public const int   PLAYER_POS_MAX    = 10;     // 移動 x 座標 最大
	public const float PLAYER_MOVE_SPEED_LR = 8.0f;   // 移動 x 座標毎秒アドオン
	public const float PLAYER_DAMGE_TIME = 0.5f;   // Damge状態の秒数
	public const int   PL_MODE_NOMAL = 0;
	public const int   PLAYER_LIFE = 3;                // 残機
	public const int   PLAYER_MOTION_NOMAL_F_S     = 1; // 前進 coma start  1
	public const int   PLAYER_MOTION_NOMAL_F_E     = 2; // 前進 coma end    2
	public const int   PLAYER_MOTION_NOMAL_F_SPEED = 500;
	public const int   PLAYER_MOTION_NOMAL_B_S     = 3; // 停止 coma step   3
	public const int   PLAYER_MOTION_NOMAL_B_E     = 4; // 停止 coma end    4
	public const int   PLAYER_MOTION_NOMAL_B_SPEED = 500;
	
	public const int   PLAYER_SCORE_DRAW_TIME = 1200;
	
	// Enemy
	public const int   ENEMY_MOTION_NOMAL_F_S     = 3;
	/// <summary>
	/// Going by the names, enemy forward frames are 3 to 4 and back frames 1 to 2, the reverse of
	/// the player's forward 1 to 2.
	/// </summary>
	public const int   ENEMY_MOTION_NOMAL_F_E     = 4;
	public const int   ENEMY_MOTION_NOMAL_F_SPEED = 500;
	public const int   ENEMY_MOTION_NOMAL_B_S     = 1;
	public const int   ENEMY_MOTION_NOMAL_B_E     = 2;
	public const int   ENEMY_MOTION_NOMAL_B_SPEED = 500;
	
	public const int   ENEMY_TYPE_NONE     = 0;
	public const int   ENEMY_TYPE_NOMAL    = 1;
	public const int   ENEMY_TYPE_ATK      = 2;
	public const int   ENEMY_TYPE_LOST     = 3;

	public const float ENEMY_LOST_MOVE_Y_INIT = -11.0f;
	public const float ENEMY_LOST_MOVE_X_INIT = 9.0f;   // 敵の死亡時消失x方向のスピード
	public const float ENEMY_LOST_MOVE_Y_ADD = -0.5f;
	public const float ENEMY_LOST_MOVE_X_ADD = 0.2f;

	
	public const int  PLAYER_POS_TYPE_NOMAL      = 0;
	public const int  PLAYER_POS_TYPE_START_AREA = 1;
	public const int  PLAYER_POS_TYPE_START_BRIDEG = 2;
	public const int  PLAYER_POS_TYPE_END_AREA   = 3;

	//	SCENE
	public const int SCENE_ID_INIT          = 0;
	/// <summary>
	/// ApplicationMainManager uses these ids as switch case labels, so they must stay distinct
	/// constants. Its SceneId.SCENE_MAIN equals SCENE_ID_SELECT, 3.
	/// </summary>
	public const int SCENE_ID_TITLE         = 1;
	public const int SCENE_ID_SCORES        = 2;
	public const int SCENE_ID_SELECT        = 3;
	public const int SCENE_ID_GAME          = 4;

	// Result 
	public const int RESULT_ID_RETRY  = 0;
	public const int RESULT_ID_GIVEUP = 1;
	public const int RESULT_ID_NEXT   = 2;
	public const int RESULT_ID_UPLOAD = 3;
	
	// Satge End 
	public const int GAME_END_ID_NONE  = 0;
	public const int GAME_END_ID_OVER  = 1;
	public const int GAME_END_ID_CLEA  = 2;
	
	public const int   GAME_SCORE_DIGIT = 9;
	
	// Effect
	public const int DEF_EFFECT_MOVE_SPD = 500;
	public const int EFFECT_ANIM_COUNT = 3;
	
	public const string EFFECT_NAME_HIT    = "effect_battle";
	public const string EFFECT_NAME_FIRE   = "effect_fire";
	public const string EFFECT_NAME_ATK    = "effect_slash";
	public const string EFFECT_NAME_GET    = "effect_get";
	public const string EFFECT_NAME_ZZZ    = "effect_zzz";
	public const string EFFECT_NAME_COCK   = "niwatori";
	public const string EFFECT_NAME_FINISH = "effect_finish";

	// IMG
	public const string IMG_PLAYER         = "player";
	public const string IMG_ENEMY          = "enemy";
	public const string IMG_MAP            = "map";

	// label
	public const string LABEL_TXT_SCORE      = "SCORE:";
	public const string LABEL_TXT_SCORE_UNIT = "Pts";
  
	
	// DRAW TIME
	public const int START_DRAW_TIME = 1000;
	// Result
	public const int RESULT_DRAW_BG_TIME        = 1000;
	public const int RESULT_DRAW_GAME_OVER_TIME = 1000;
	public const int RESULT_DRAW_CLEAR_TIME     = 1000;
	public const int RESULT_DRAW_MILEAGE_TIME   = 1000;
	public const int RESULT_DRAW_COMBO_TIME     = 1000;
	public const int RESULT_DRAW_SCORE_TIME     = 1000;
	public const int RESULT_DRAW_NEXT_TIME      = 1000;

	// Result mode
	public const int RESULT_MODE_NOMAL_GAMEOVER   = 0;
	public const int RESULT_MODE_NOMAL_CLEAR      = 1;
	public const int RESULT_MODE_ENDLESS_GAMEOVER = 2;
	public const int RESULT_MODE_ENDLESS_CLEAR    = 3;
	
	// Result label
	public const string RESULT_TXT_MILEAGE = "Mileage    : ";
	public const string RESULT_TXT_COMBO = "Combo      : ";
	public const string RESULT_TXT_SCORE = "Score        : ";
	public const string RESULT_TXT_MILEAGE_UNIT = "m";
	public const string RESULT_TXT_COMBO_UNIT = "hit";
	public const string RESULT_TXT_SCORE_UNIT = "Pts";
	
	// SE FILE
	public const string SE_MENU_PUSH       = "menu_push";
	/// <summary>
	/// Sound effect names passed to AudioManager.PlaySE; Escape handling uses the menu push and
	/// cancel sounds.
	/// </summary>
	public const string SE_MENU_CANCEL     = "menu_cancel";
	public const string SE_MENU_SELECT     = "stage_select";
	public const string SE_GAME_CONTROL    = "control";
	public const string SE_GAME_BREAK      = "break";
	public const string SE_GAME_COCK       = "cock";
	public const string SE_GAME_FIRE       = "fire";
	public const string SE_GAME_LIFE_DOWN  = "life_down";
	public const string SE_GAME_LIFE_UP    = "life_up";
	public const string SE_GAME_SLASH      = "slash";
	public const string SE_GAME_TREASURE   = "treasure";
	public const string SE_GAME_WALL       = "wall";
	public const string SE_GAME_SCORE_UP   = "scores_upload";
	public const string SE_JINGLE_FINISH   = "finish";
	public const string SE_JINGLE_GAMEOVER = "gameover";
	public const string SE_JINGLE_SWORD_GET = "sword_get";

	// Scene
	public const int SCENE_CHANGE_START_TIME = 300;
	/// <summary>
	/// These int times are the float values below multiplied by 1000: 300, 100 and 300 against 0.3,
	/// 0.1 and 0.3.
	/// </summary>
	public const int SCENE_CHANGE_WAIT_TIME  = 100;
	public const int SCENE_CHANGE_END_TIME   = 300;
	
	public const float SCENE_CHANGE_START = 0.3f;
	public const float SCENE_CHANGE_WAIT  = 0.1f;
	public const float SCENE_CHANGE_END   = 0.3f;
	public const float SCENE_BGM_DELAY    = 0.5f;

	/// <summary>
	/// The title, select and scores scenes share one music name.
	/// </summary>
	public const string SCENE_BGM_TITLE   = "title_stageselect_scores";
	public const string SCENE_BGM_SELECT  = "title_stageselect_scores";
	public const string SCENE_BGM_SCORE   = "title_stageselect_scores";
	public const string SCENE_BGM_GAME_STAGE  = "stage";
	public const string SCENE_BGM_GAME_REVENGE= "revenge";

	// RANKING
	public const int RANKING_MAX = 100;
	public const int RANKING_DRAW_MAX = 8;
	public const int RANKING_LIST_ADD_Y = 58;
	public const int RANKING_LIST_INIT_Y = -30; //ランキングリストの初期表示位置
	public const int RANKING_LIST_END_PLUS_Y = 10;//ランキングリストの最下位+10
	public const float RANKING_FLICK_SPEED_MAX = 10.0f;
	public const float RANKING_FLICK_RESITANCE_PRESSED = 0.5f;
	public const float RANKING_FLICK_RESITANCE_RELEASE = 0.075f;

	
}
