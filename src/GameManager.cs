/*
 * Sets up and runs one stage of a lane-based run. StageCreate resets the run state and marks
 * pooled objects unused, then picks a stage type, builds the map through MapManager and fills the
 * map rows with enemies, items and obstacles chosen by weighted draws. During play, Update times
 * the stage BGM, the delayed revenge BGM, the `cock` sprite slide and any delayed pause toggle.
 * Public methods such as AddCombo, AddScore, SetSword and SetEndId update the shared combo, score,
 * sword and end state, and SetEndId hands the run to the result screen. Stage ids at or above
 * ENDLESS_STAGE_ID are endless loops; later loops keep the score.
 */
using UnityEngine;


public class GameManager : MonoBehaviour {
	public ApplicationMainManager			app_main;
	public MapManager						map_mgr;
	public EnemyManager						enemy_mgr;
	public UIPanel							object_panel;
	public UIPanel							event_panel;
	public Telop							telop;
	public PlayerObj						player;
	public ResultManager					resulet_mgr;
	public StartManager						start_mgr;
	public PauseManager						pause_mgr;
	public EffectManager					effect_mgr;
	public GameUIManager					game_ui;
	public ItemChip							item;
	public ObstacleChip						obstacle;
	public EnemyObj							enemy;
	public UISprite							cock;

	/// <summary>
	/// Stage id of the current run; values at or above ENDLESS_STAGE_ID count endless loops upward
	/// from that id.
	/// </summary>
	private int								m_current_stage_id;
	/// <summary>
	/// Map and enemy type used for the data lookups and the BGM name "stage" + type; in endless it
	/// is drawn again from 1 to 5 for each stage.
	/// </summary>
	private int								m_current_stage_type;
	private int								m_end_id;
	/// <summary>
	/// Mode value pushed to every pooled enemy by ChangeMode and given to enemies spawned by
	/// CreateEnemy.
	/// </summary>
	private int								m_mode;
	private int								m_sword;
	private int								m_combo;
	private int								m_max_combo;
	private int								m_score;
	private bool							m_pause;
	private bool							m_sound;
	/// <summary>
	/// Real time of the last combo hit; 0 means no hit yet, which AddCombo treats as a continuing
	/// combo.
	/// </summary>
	private float							m_last_combo_time;
	/// <summary>
	/// Seconds left before a delayed pause toggle; 0 or less means none is pending.
	/// </summary>
	private float							m_change_time;
	/// <summary>
	/// Countdown after the sword is held before the revenge BGM starts; Init and StageCreate arm
	/// it, and Start leaves it at 0.
	/// </summary>
	private float							m_sword_get_wait;
	/// <summary>
	/// Seconds since the stage was enabled; drives the BGM start and the `cock` animation in
	/// Update.
	/// </summary>
	private float							m_scene_time;
	private bool							m_bgm_flag;
	private bool							m_cock_flag;
	private bool							m_cock_call;
	/// <summary>
	/// Update returns at once while this is false; only StageCreate with an id above NONE_ID sets
	/// it.
	/// </summary>
	private bool							m_enabled;

	private MapData							m_current_map_dat;
	/// <summary>
	/// Object pools, read back from the panels' children at the end of SettingObject and reused by
	/// index in the next stage.
	/// </summary>
	private ItemChip[]						m_items;
	private ObstacleChip[]					m_obstacles;
	private EnemyObj[]						m_enemys;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate					= Define.FPS;
		m_score										= 0;
		m_sword_get_wait							= 0.0f;
		m_scene_time								= 0.0f;
		m_bgm_flag									= false;
		m_enabled									= false;
		m_cock_flag									= false;
		m_cock_call									= false;

		// Builds the NONE_ID stage, which lays out map and objects but leaves m_enabled false, so
		// Update stays idle.
		StageCreate(Define.NONE_ID);
	}

	public void Init()
	{
		// Resets to stage 1 values without building a stage; unlike StageCreate it also zeroes the
		// score and scene timers.
		m_sword_get_wait							= Define.SWORD_GET_WAIT;

		m_current_stage_id							= 1;
		m_pause										= false;
		m_sound										= false;
		m_mode										= 0;
		m_sword										= 0;
		m_combo										= 0;
		m_max_combo									= 0;
		m_end_id									= 0;
		m_score										= 0;
		m_last_combo_time							= 0.0f;
		m_change_time								= 0.0f;
		m_scene_time								= 0.0f;
		m_bgm_flag									= false;
		m_enabled									= false;
		m_cock_flag									= false;
		m_cock_call									= false;

		// Puts the `cock` sprite back at its resting x, the same position Update uses when ox is
		// 0.
		cock.transform.position						= new Vector3(339.2f/Define.RATE, cock.transform.position.y, cock.transform.position.z);
		
		resulet_mgr.Init();
		pause_mgr.Init();
		start_mgr.Init();
	}

	public bool IsEndless()
	{
		if(m_current_stage_id >= Define.ENDLESS_STAGE_ID)return true;
		return false;
	}

	public bool ContinueEndless()
	{
		// Moves to the next endless loop id, so SettingMap and SettingObject use a loop count one
		// higher and the score is kept; outside endless it does nothing and returns false.
		if(IsEndless()){
			StageCreate(m_current_stage_id + 1);
			return true;
		}
		return false;
	}

	public bool StageRetry()
	{
		// A normal stage is rebuilt with the same id and true is returned; in endless the run
		// restarts at the first loop id, which resets the score, and false is returned.
		if(!IsEndless()){
			StageCreate(m_current_stage_id);
			return true;
		}else{
			StageCreate( Define.ENDLESS_STAGE_ID );
		}
		return false;
	}

	// Create Stage
	public void StageCreate(int stage_id)
	{
		// Per-stage state is reset before the map is built, because SettingObject and the pooled
		// objects depend on a clean stage.
		m_sword_get_wait							= Define.SWORD_GET_WAIT;

		m_current_stage_id							= stage_id;
		m_pause										= false;
		m_sound										= false;
		m_mode										= 0;
		m_sword										= 0;
		m_combo										= 0;
		m_max_combo									= 0;
		m_end_id									= 0;
		m_last_combo_time							= 0.0f;
		m_change_time								= 0.0f;

		resulet_mgr.Init();
		pause_mgr.Init();
		start_mgr.Init();
		effect_mgr.Reset();

		// Every pooled object from the previous stage is marked unused before SettingObject reuses
		// the pools by index.
		if(m_obstacles != null){
			foreach(ObstacleChip obj in m_obstacles){
				obj.SetUse(0);
			}
		}
		if(m_items != null){
			foreach(ItemChip item in m_items){
				item.SetUse(0);
			}
		}
		if(m_enemys != null){
			foreach(EnemyObj enemy in m_enemys){
				enemy.SetUse(0);
			}
		}

		// Endless stages draw a type from 1 to 5 that differs from the previous one.
		if(stage_id >= Define.ENDLESS_STAGE_ID){
			// ステージの設定
			int rand = Random.Range(1, 6); // ランダムステージIDリストからランダムで取得
			// A repeated draw moves to the next type, wrapping past 5: for example previous type 5
			// and a draw of 5 gives (5+1)%6 = 0, which becomes 1.
			if(m_current_stage_type == rand){
				// 同じ場合は加算
				rand = (rand+1) % 6;
				if(rand <= 0)rand = 1;
			}
			if(rand > 5){
				// ランダム/無限モードリストからとる
				rand = Random.Range(1, 4);
			}
			m_current_stage_type = rand;

			// マップの設定
			SettingMap(stage_id, m_current_stage_type);
			// オブジェクト、敵の設定
			SettingObject(stage_id, m_current_stage_type);
		} else {
			// In normal stages the type equals the stage id.
			m_current_stage_type = stage_id;
			// マップの設定
			SettingMap(stage_id, m_current_stage_type);
			// オブジェクト、敵の設定
			SettingObject(stage_id, m_current_stage_type);
		}

		// Effects left over from the previous stage are removed by name.
		effect_mgr.deleteEfffectByName("effect_zzz");
		effect_mgr.deleteEfffectByName("effect_battle");
		effect_mgr.deleteEfffectByName("effect_slash");

		// プレイヤーの設定
		if(stage_id > Define.ENDLESS_STAGE_ID) {
		} else {
			// The score resets for normal stages and for the first endless loop (id equal to
			// ENDLESS_STAGE_ID); later loops keep it.
			m_score = 0;
		}

		// Only a real stage restarts the BGM and `cock` timers and enables Update.
		if (stage_id > Define.NONE_ID) {
			m_scene_time = 0.0f;
			m_bgm_flag = false;
			m_cock_flag = false;
			m_cock_call = false;
			m_enabled = true;
		}

		// ゲームUI初期化
		game_ui.GameUIInit(m_score);
		start_mgr.SetStart();

		// オーディオマネージャーの取得
		AudioManager	mgr = app_main.GetAudioManager();
		// The BGM is stopped here, and Update starts the stage BGM again once GAME_COCK_TIME has
		// passed.
		mgr.StopBGM();
	}


	private int GetCurrentStageID()
	{
		// Maps endless ids back onto 1..STAGE_MAX; for example, if STAGE_MAX is 5,
		// ENDLESS_STAGE_ID+7 gives 7%5+1 = 3.
		int id = m_current_stage_id;
		if(m_current_stage_id >= Define.ENDLESS_STAGE_ID){
			// エンドレス時はステージを5種類ループする
			id = (m_current_stage_id - Define.ENDLESS_STAGE_ID) % Define.STAGE_MAX + 1;
		}
		return id;
	}

	// マップの設定
	private void SettingMap(int stage_id, int stage_type)
	{
		// Endless stages have a loop count of 1 at ENDLESS_STAGE_ID, 2 at the next id, and so on.
		bool isEnd = false;
		int  loop = 0;
		//エンドレス
		if(stage_id >= Define.ENDLESS_STAGE_ID){
			// エンドレス時のループ数
			loop = (stage_id - Define.ENDLESS_STAGE_ID) + 1;
			isEnd = true;
		}

		// Endless stages load map data 0 and let SettingEndlessData adjust it by loop count;
		// normal stages load the map data for stage_type.
		if (isEnd) {
			// エンドレス時
			m_current_map_dat = Singleton<GameData>.instance.GetMapData(0);
			m_current_map_dat.SettingEndlessData(loop);
		} else {
			// 通常時
			m_current_map_dat = Singleton<GameData>.instance.GetMapData(stage_type);
		}
		// 画面にマップ設定
		map_mgr.Init(stage_type, m_current_map_dat.name, m_current_map_dat.info, 
						m_current_map_dat.max, m_current_map_dat.lane, m_current_map_dat.interval,
						m_current_map_dat.pop_enemy, m_current_map_dat.pop_life, m_current_map_dat.pop_obj, m_current_map_dat.pop_null);

		telop.Init();

		// Each EventObj under event_panel is reset for the new stage.
		EventObj[] events = event_panel.GetComponentsInChildren<EventObj>();
		if(events != null){
			foreach(EventObj item in events){
				item.Init();
			}
		}

		// プレイヤー行動初期化
		player.init(0.0f);
	}

	// オブジェクトの設定
	private void SettingObject(int stage_id, int stage_type)
	{
		// Enemy candidates are chosen by loop range in endless and by stage type otherwise. Rows
		// from MAP_UNFILLED to max - MAP_UNFILLED are then walked, a wave is placed in all lanes
		// but one free lane, and pooled objects are reused before prefabs are instantiated.
		bool isEnd = false;
		int  loop  = 0;

		//エンドレス
		if(stage_id >= Define.ENDLESS_STAGE_ID){
			// エンドレス時はループ数で出現判定
			loop = (stage_id - Define.ENDLESS_STAGE_ID) + 1;
			isEnd = true;
		}

		GameData dat = Singleton<GameData>.instance;		
		int i = 0;
		int j = 0;
		int k = 0;
		int pop_rand = 0;
		int lane_0 = 0;
		int lane_1 = 0;
		int wait = 0;
		int prev_obj = 0;
		int same_enemy = 0;
		int same_item = 0;
		int same_obstacle = 0;
		
		int enemy_count = dat.GetEnemyMax();
		
		int item_num = 0;
		int item_max = 0;
		int obstacle_num = 0;
		int obstacle_max = 0;
		int enemy_obj_num = 0;
		int enemy_max = 0;
		
		// Pool sizes are 0 on the first call, so every object is then instantiated.
		if(m_obstacles != null){
			obstacle_max = m_obstacles.Length;
		}
		if(m_items != null){
			item_max = m_items.Length;
		}
		if(m_enemys != null){
			enemy_max = m_enemys.Length;
		}

		
		// 出現する敵データ番号リストの作成
		int stage = 0;
		int pop_lpp_min = 0; //出現する最小ループ回数
		int pop_lpp_max = 0; //出現する最大ループ回数
		int enemy_idx = 0;
		string pop_enemy_idx = string.Empty;
		// The indices of the eligible enemy data are collected as a comma-separated string.
		for(i=0; i<enemy_count; i++)
		{
			EnemyData edat = dat.GetEnemyData(i);
			stage = edat.stage;
			pop_lpp_min = edat.loop_min;
			pop_lpp_max = edat.loop_max;
			// In endless, an entry with NONE_ID as either loop bound is never chosen.
			if(isEnd){
				// エンドレス時はループ数で判定
				if(!(pop_lpp_min == Define.NONE_ID) && !(pop_lpp_max == Define.NONE_ID)){
					if(pop_lpp_min <= loop && pop_lpp_max >= loop){
						if(enemy_idx == 0){
							pop_enemy_idx = string.Empty+i;
						}else{
							pop_enemy_idx += ","+i;
						}
						enemy_idx++;
					}
				}
			} else {
				// 通常時はステージIDで判定
				if(stage == stage_type){
					if(enemy_idx == 0){
						pop_enemy_idx = string.Empty+i;
					}else{
						pop_enemy_idx += ","+i;
					}
					enemy_idx++;
				}
			}
		}
		// An empty list splits into one empty string, so enemy_dat always has at least one slot.
		string[] pop_enemy_array = pop_enemy_idx.Split(',');

		// 敵データを出現する敵リストから取得
		EnemyData[]	enemy_dat = new EnemyData[pop_enemy_array.Length];
		int pop_total = 0;
		for(i=0; i<pop_enemy_array.Length; i++)
		{
			// With no eligible enemy, that single slot falls back to enemy data 0.
			if(pop_enemy_idx == string.Empty){
				enemy_dat[i] = dat.GetEnemyData(0);
			} else {
				enemy_dat[i] = dat.GetEnemyData(int.Parse(pop_enemy_array[i]));
			}
			// pop_total is the sum of the weights, used for the weighted enemy pick below.
			pop_total += enemy_dat[i].pop;
		}

		// 敵の出現確率からランダムで出現する敵を抽出する
		EnemyData enemy_data;
		string 	enemy_name 				= "none";
		int		enemy_image_index		= 1;
		int		enemy_type 				= Define.ENEMY_TYPE_NOMAL;
		int 	enemy_atk				= 1;
		int 	enemy_point				= 0;
		int		enemy_create			= 0;
		int		enemy_create_time		= 0;
		int		enemy_run_rand			= 0;
		int		enemy_escape_rate		= 0;
		int		pop_sum					= 0;
		EnemyObj enemy_obj;
		ItemChip obj_item;
		ObstacleChip obj_obstacle;
		// i is the map row; the rows within MAP_UNFILLED of either end stay empty.
		for(i=Define.MAP_UNFILLED; i<m_current_map_dat.max - Define.MAP_UNFILLED; i++){
			// A wave is placed only once wait has counted down to 0; the other rows just count
			// down.
			if(wait <= 0){
				lane_1 = lane_0;
				// lane_0 is the lane left free in this wave; integer Random.Range excludes
				// GetLaneMax.
				lane_0 = Random.Range(map_mgr.GetLaneMin(), map_mgr.GetLaneMax());
				// A free lane equal to the previous wave's is drawn once more, which can still
				// give the same lane.
				if(i > Define.MAP_UNFILLED && lane_0 == lane_1){
					lane_0 = Random.Range(map_mgr.GetLaneMin(), map_mgr.GetLaneMax());
				}

				prev_obj = 0;
				// Each lane other than the free one gets one weighted draw.
				for(j=map_mgr.GetLaneMin(); j<map_mgr.GetLaneMax(); j++){
					if(lane_0 != j){
						int pt = 0;
						// prev_obj holds the kind placed in the previous lane of this row. After
						// a run of the same kind, the pt cases below leave that kind's band out of
						// the next draw.
						switch(prev_obj){
						case 1:
							same_enemy++;
							same_item = 0;
							same_obstacle = 0;
							if(m_current_map_dat.pop_life + m_current_map_dat.pop_obj > 0 && same_enemy > 2){
								pt = 1;
							}
							break;
						case 2:
							same_enemy = 0;
							same_item++;
							same_obstacle = 0;
							if(m_current_map_dat.pop_enemy + m_current_map_dat.pop_obj > 0 && same_item > 0	){
								pt = 2;
							}
							break;
						case 3:
							same_enemy = 0;
							same_item = 0;
							same_obstacle++;
							if(m_current_map_dat.pop_enemy + m_current_map_dat.pop_life > 0 && same_obstacle > 2	){
								pt = 3;
							}
							break;
						default:
							same_enemy = 0;
							same_item = 0;
							same_obstacle = 0;
							break;
						}

						// The draw is split into bands: 1..pop_enemy is an enemy, the next
						// pop_life values an item, the next pop_obj an obstacle and the rest
						// empty. pt leaves one band out: for example, with weights 3,2,2,3, case 1
						// draws 1..6 and adds 3, giving 4..9, so no enemy can come.
						switch(pt){
						case 1:
							pop_rand = Random.Range(1, m_current_map_dat.pop_life + m_current_map_dat.pop_obj + m_current_map_dat.pop_null);
							pop_rand = pop_rand + m_current_map_dat.pop_enemy;
							break;
						// Values above the enemy band are shifted past the item band, so no item
						// can come.
						case 2:
							pop_rand = Random.Range(1, m_current_map_dat.pop_enemy + m_current_map_dat.pop_obj + m_current_map_dat.pop_null);
							if(pop_rand > m_current_map_dat.pop_enemy){
								pop_rand = pop_rand + m_current_map_dat.pop_life;
							}
							break;
						// Values above the enemy and item bands are shifted past the obstacle band
						// into the empty band.
						case 3:
							pop_rand = Random.Range(1, m_current_map_dat.pop_enemy + m_current_map_dat.pop_life + m_current_map_dat.pop_null);
							if(pop_rand > m_current_map_dat.pop_enemy + m_current_map_dat.pop_life){
								pop_rand = pop_rand + m_current_map_dat.pop_obj;
							}
							break;
						default:
							pop_rand = Random.Range(1, m_current_map_dat.pop_enemy + m_current_map_dat.pop_life + m_current_map_dat.pop_obj + m_current_map_dat.pop_null);
							break;
						}
						// The enemy fields get defaults first, so a null data entry still yields a
						// plain enemy.
						if(pop_rand <= m_current_map_dat.pop_enemy){
							enemy_name = "none";
							enemy_image_index = 1;
							enemy_type = Define.ENEMY_TYPE_NOMAL;
							enemy_point = 0;
							enemy_atk = 1;
							enemy_create = 0;
							enemy_create_time = 0;
							enemy_run_rand = 0;
							enemy_escape_rate = 0;
							// The pool slot is reused while any remain; after that a new instance
							// is made from the prefab.
							if(enemy_obj_num < enemy_max){
								enemy_obj = m_enemys[enemy_obj_num];
							} else {
								enemy_obj = (EnemyObj)Instantiate(enemy, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
							}
							// Weighted pick: k is the first entry whose running total reaches the
							// draw; for example weights 2 and 5 with a draw of 3 give k = 1.
							pop_rand = Random.Range(1, pop_total + 1);
							pop_sum = 0;
							for(k=0; k<pop_enemy_array.Length; k++){
								if(pop_rand <= pop_sum + enemy_dat[k].pop){
									pop_rand = k;
									break;
								}
								pop_sum += enemy_dat[k].pop;
							}
							
							// The clamp keeps the index within enemy_dat, even when the loop above
							// finds no entry.
							if(pop_rand < 0)pop_rand = 0;
							if(pop_rand >= pop_enemy_array.Length)pop_rand = pop_enemy_array.Length - 1;
							
							enemy_data = enemy_dat[pop_rand];
							if(enemy_data != null){
								enemy_name = enemy_data.name;
								enemy_image_index = enemy_data.image_index;
								enemy_type = enemy_data.type;
								enemy_atk = enemy_data.atk;
								enemy_point = enemy_data.point;
								enemy_create = enemy_data.create;
								enemy_create_time = enemy_data.create_time;
								enemy_run_rand = 0;		//だっしゅの可能性を削除
								enemy_escape_rate = 0;	//だっしゅ返りの可能性を削除
							}

							// Attack-type enemies get a create value of 99 and a create time of
							// 1000 when theirs are unset; other types get 0 for both, and
							// CreateEnemy refuses a parent whose create value is 0 or less.
							if(enemy_type == Define.ENEMY_TYPE_ATK){
								if(enemy_create <= 0)enemy_create = 99;
								if(enemy_create_time <= 0)enemy_create_time = 1000;
							} else {
								enemy_create = 0;
								enemy_create_time = 0;
							}

							enemy_obj.transform.parent = enemy_mgr.transform;
							enemy_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
							// The enemy is placed at lane j and row i.
							enemy_obj.SetEnemyData(enemy_image_index, enemy_type, j, i, enemy_name, enemy_atk, enemy_point, 
													enemy_create, enemy_create_time, enemy_run_rand, enemy_escape_rate);
							enemy_obj.map = map_mgr;
							enemy_obj.game = this;
							enemy_obj.mode = 1;
		
							enemy_obj_num++;
							prev_obj = 1;
						} else if(pop_rand <= m_current_map_dat.pop_enemy + m_current_map_dat.pop_life){
							// Items take the next pool slot or a new instance, as enemies do.
							if(item_num < item_max){
								obj_item = m_items[item_num];
							} else {
								obj_item = (ItemChip)Instantiate(item, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
							}
							obj_item.transform.parent = object_panel.transform;
							obj_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
							obj_item.SetItemData(1, 1, j, i);
							obj_item.map = map_mgr;
							obj_item.game = this;
							item_num++;
							prev_obj = 2;
						} else if(pop_rand <= m_current_map_dat.pop_enemy + m_current_map_dat.pop_life + m_current_map_dat.pop_obj) {
							if(obstacle_num < obstacle_max){
								obj_obstacle = m_obstacles[obstacle_num];
							} else {
								obj_obstacle = (ObstacleChip)Instantiate(obstacle, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
							}
							obj_obstacle.transform.parent = object_panel.transform;
							obj_obstacle.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
							// Percent roll: a value up to OBSTACLE_DAMAGE_POP gives obstacle kind
							// 1 with value 1, otherwise kind 2 with value 0.
							int obstacle_rand = Random.Range(1, 101);
							if(obstacle_rand <= Define.OBSTACLE_DAMAGE_POP){
								// だんぼーる
								obj_obstacle.SetObstacleData(stage_type, 1, 1, j, i);
							} else {
								// てっこつ
								obj_obstacle.SetObstacleData(stage_type, 2, 0, j, i);
							}
							obj_obstacle.map = map_mgr;
							obj_obstacle.game = this;
							obstacle_num++;
							prev_obj = 3;
						} else {
							// An empty lane resets prev_obj, so the run counts for the next lane
							// start again.
							prev_obj = 0;
						}
					}
				}

				// In endless the gap depends on the lane count: with 4 lanes wait is 2..4, so the
				// next wave comes 3 to 5 rows later.
				if(isEnd)	{
					switch(m_current_map_dat.lane){
					case 2:
						wait = Random.Range(3, 5) - 1;
						break;
					case 4:
						wait = Random.Range(3, 6) - 1;
						break;
					case 6:
						wait = Random.Range(3, 7) - 1;
						break;
					default:
						wait = Random.Range(3, 7) - 1;
						break;
					}
				} else {
					// Normal stages place a wave every interval rows.
					wait = m_current_map_dat.interval - 1;
				}
			} else {
				wait--;
			}
		}

		// The pools are read back from the panels so that they include new instances; the
		// collision checks and the next StageCreate use these arrays.
		m_items = object_panel.gameObject.GetComponentsInChildren<ItemChip>();
		m_obstacles = object_panel.gameObject.GetComponentsInChildren<ObstacleChip>();
		m_enemys = enemy_mgr.gameObject.GetComponentsInChildren<EnemyObj>();
	}

	// 敵の生成
	public EnemyObj CreateEnemy(EnemyObj parent)
	{
		// Returns null for a missing parent or one whose create value is 0 or less.
		if(parent == null){
			return null;
		}
		
		if(parent.GetCreate() <= 0){
			return null;
		}
		
		EnemyObj enemy_obj = null;

        bool instance_create = false;

		string	enemy_name				= parent + "_atkbarrett";
		int 	enemy_image_index		= parent.GetCreate();
		int 	enemy_type 				= Define.ENEMY_TYPE_NOMAL;
		int 	enemy_atk				= parent.GetAtk();
		int 	enemy_point				= 0;
		int		enemy_create			= 0;
		int		enemy_create_time		= 0;
		
		int		def_enemy_move_time		= 300;
		int		def_enemy_wait_time		= 2000;
		
		enemy_atk = 1; // 必ず接近するので、攻撃力は１に（ゲームバランスによって変更）
		
		// The first pooled enemy whose GetUse() is 0 or less is reused.
		if(m_enemys != null){
			foreach(EnemyObj enemy in m_enemys){
				if(enemy.GetUse() <= 0){
					enemy_obj = enemy;
					break;
				}
			}
		}
		
		// When no pooled enemy is free, a new one is made from the prefab.
		if(enemy_obj == null){
			// 生成あり
			enemy_obj = (EnemyObj)Instantiate(enemy, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			instance_create = true;
		}
		
		enemy_obj.transform.parent = enemy_mgr.transform;
		enemy_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		int enemy_offset_y = 0;
		// The new enemy starts at the parent's initial lane and row, and 300 and 2000 go where
		// SettingObject passes the run and escape values.
		enemy_obj.SetEnemyData(enemy_image_index, enemy_type, parent.GetInitX(), parent.GetInitY() + enemy_offset_y, 
		                       enemy_name, enemy_atk, enemy_point, 
		                       enemy_create, enemy_create_time, def_enemy_move_time, def_enemy_wait_time);
		enemy_obj.map = map_mgr;
		enemy_obj.game = this;
		enemy_obj.mode = m_mode;
		
		// The pool is read again only when an instance was added, so that collisions and
		// ChangeMode reach it.
		if(instance_create){
	        m_enemys = enemy_mgr.gameObject.GetComponentsInChildren<EnemyObj>();
		}
		
		return enemy_obj;
	}

	// effect作成
	public EffectChip CreateEffectObject(string effect_name, float px, float py, Transform tag, float offset_z, int loop)
	{
		// Same as CreateEffect except that it passes an animation count of 2 instead of
		// EFFECT_ANIM_COUNT.
		return effect_mgr.CreateEffect(m_current_stage_id, effect_name, Define.DEF_EFFECT_MOVE_SPD, 2, px, py, tag, loop, offset_z);
	}
	public EffectChip CreateEffect(string effect_name, float px, float py, Transform tag, float offset_z)
	{
		return effect_mgr.CreateEffect(m_current_stage_id, effect_name, Define.DEF_EFFECT_MOVE_SPD, Define.EFFECT_ANIM_COUNT, px, py, tag, 1, offset_z);
	}
	public EffectChip CreateEffect(string effect_name, float px, float py, Transform tag, float offset_z, int loop)
	{
		return effect_mgr.CreateEffect(m_current_stage_id, effect_name, Define.DEF_EFFECT_MOVE_SPD, Define.EFFECT_ANIM_COUNT, px, py, tag, loop, offset_z);
	}
	
	// エフェクト作成
	public EffectChip CreateEffectMove(string effect_name, 
	                                   int spd, int num, 
	                                   float px, float py, Transform tag, float offset_z, int loop,
	                                   float offset_add_x, float offset_add_y,
	                                   float move_rate_x, float move_rate_y,
	                                   float move_x, float move_y)
	{
		return effect_mgr.CreateEffectMove(m_current_stage_id, effect_name, spd, num, px, py, tag, loop, offset_z,
		                                   offset_add_x, offset_add_y, 
		                                   move_rate_x, move_rate_y, 
		                                   move_x, move_y);
	}
	
	public int deleteEfffectByName(string effect_name)
	{
		return effect_mgr.deleteEfffectByName(effect_name);
	}

	// アイテムとの衝突判定
	public void CollisionTypeItem(PlayerObj player)
	{
		// 距離
		float dist = 0;
		// An object counts as hit when its distance lies strictly within ITEM_SIZE_D/2 of the
		// player's; for example, with 40 and a player at 100, hits are those between 80 and 120.
		float p_dist = player.GetCurrentDistance();
		
		foreach(ItemChip item in m_items){
			dist = item.GetCurrentDistance();
			if(((p_dist - (Define.ITEM_SIZE_D / 2)) < dist) && ((p_dist + (Define.ITEM_SIZE_D / 2)) > dist)){
				item.CollisionPlayer(player);
			}			
		}
	}
	
	public void CollisionTypeObstacle(PlayerObj player)
	{
		// 距離
		float dist = 0;
		float p_dist = player.GetCurrentDistance();
		
		foreach(ObstacleChip obj in m_obstacles){
			dist = obj.GetCurrentDistance();
			if(((p_dist - (Define.ITEM_SIZE_D / 2)) < dist) && ((p_dist + (Define.ITEM_SIZE_D / 2)) > dist)){
				obj.CollisionPlayer(player);
			}
		}
	}
	
	public void CollisionTypeEnemy(PlayerObj player)
	{
		// 距離
		float dist = 0;
		float p_dist = player.GetCurrentDistance();
		
		foreach(EnemyObj enemy in m_enemys){
			dist = enemy.GetCurrentDistance();
			if(((p_dist - (Define.ITEM_SIZE_D / 2)) < dist) && ((p_dist + (Define.ITEM_SIZE_D / 2)) > dist)){
				enemy.CollisionPlayer(player);
			}
		}
	}
	

	// プレイヤーとの衝突判定
	public void CollisionPlayer(PlayerObj player)
	{
		// 距離
		float item_dist = 0;
		float obst_dist = 0;
		float enemy_dist = 0;
		// Applies the same distance test as the single-type checks to items, then obstacles, then
		// enemies.
		float p_dist = player.GetCurrentDistance();

		foreach(ItemChip item in m_items){
			item_dist = item.GetCurrentDistance();
			if(((p_dist - (Define.ITEM_SIZE_D / 2)) < item_dist) && ((p_dist + (Define.ITEM_SIZE_D / 2)) > item_dist)){
				item.CollisionPlayer(player);
			}
		}

		foreach(ObstacleChip obj in m_obstacles){
			obst_dist = obj.GetCurrentDistance();
			if(((p_dist - (Define.ITEM_SIZE_D / 2)) < obst_dist) && ((p_dist + (Define.ITEM_SIZE_D / 2)) > obst_dist)){
				obj.CollisionPlayer(player);
			}
		}

		foreach(EnemyObj enemy in m_enemys){
			enemy_dist = enemy.GetCurrentDistance();
			if(((p_dist - (Define.ITEM_SIZE_D / 2)) < enemy_dist) && ((p_dist + (Define.ITEM_SIZE_D / 2)) > enemy_dist)){
				enemy.CollisionPlayer(player);
			}
		}
	}
	
	// モード変更
	public void ChangeMode(int next_mode)
	{
		// The new mode is kept for later spawns and pushed to every pooled enemy.
		m_mode = next_mode;
		
		if(m_enemys != null){
			foreach(EnemyObj enemy in m_enemys){
				enemy.ChangeMode(m_mode);
			}
		}
	}

	// プレイヤーライフの更新
	public void UpdatePlayerLife()
	{
		game_ui.UpdatePlayerLife();
	}

	// 現在ステージID
	public int GetStageID()
	{
		return m_current_stage_id;
	}

	// プレイヤーのライフ
	public int GetPlayerLife()
	{
		return player.GetLife();
	}

	// ゴールまでの距離
	public float GetGoal()
	{
		return map_mgr.GetEndDistance();
	}

	// 剣の有無
	public int GetSword()
	{
		return m_sword;
	}

	// モードの取得
	public int GetMode()
	{
		return m_mode;
	}

	// コンボ数の取得
	public int GetCombo()
	{
		return m_combo;
	}

	// 最大コンボ数の取得
	public int GetMaxCombo()
	{
		return m_max_combo;
	}
	
	public bool AddCombo()
	{
		// The first hit, or a hit within 1 real second of the previous one, extends the combo;
		// realtimeSinceStartup keeps counting while timeScale is 0. For example, hits at 10.0 and
		// 10.6 give a combo of 2, and a hit at 12.0 restarts at 1 and returns false.
		if((m_last_combo_time + 1.0f) > Time.realtimeSinceStartup || m_last_combo_time <= 0.0f){
			m_combo++;
			if(m_combo > m_max_combo){
				m_max_combo = m_combo;
			}
			m_last_combo_time = Time.realtimeSinceStartup;
			// The player shows the combo only from 2 upward.
			if(m_combo > 1){
				player.SetCombo(m_combo);
			}
			return true;
		}
		m_combo = 1;
		m_last_combo_time = Time.realtimeSinceStartup;
		return false;
	}

	// スコアの取得
	public int GetScore()
	{
		return m_score;
	}

	// スコアの加算
	public void AddScore(EnemyObj ene)
	{
		int		 add_score = ene.GetPoint();
		
		// The rate is 1 + (combo-1)*COMBO_CHAIN_ADD, clamped between 1 and COMBO_CHAIN_MAX_RATE;
		// for example, with 0.1, a combo of 4 and 100 points, the rate is 1.3 and the score 130. A
		// combo of 0 clamps to 1.
		float rate = 1.0f + ((m_combo - 1.0f) * Define.COMBO_CHAIN_ADD);
		if(rate < 1.0f)rate = 1.0f;
		if(rate > Define.COMBO_CHAIN_MAX_RATE)rate = Define.COMBO_CHAIN_MAX_RATE;
		
		// CeilToInt rounds a fractional score up.
		add_score = Mathf.CeilToInt(add_score * rate);
		
		// コンボ獲得演出
		if(add_score > 0){
			player.SetScore(add_score);
		}
		
		// プレイヤーが敵をたおしたらポイントを加算
		m_score += add_score;
		game_ui.SetScore(m_score);
	}

	// マップマネージャーの取得
	public MapManager GetMapManager()
	{
		return map_mgr;
	}

	// プレイヤーの取得
	public PlayerObj GetPlayer()
	{
		return player;
	}


	// 剣の取得
	public void SetSword()
	{
		// 初回取得時はBGMを止めて効果音
		if (m_sword == 0) {
			// On the first sword only, the BGM stops and an effect sound plays; Update starts the
			// revenge BGM after m_sword_get_wait.
			AudioManager	mgr = app_main.GetAudioManager();
			mgr.StopBGM();
			mgr.PlaySE("treasure");
		}
		m_sword = 1;
	}

	// ゲームの終了
	public void SetEndId(int end_id)
	{
		m_end_id = end_id;
		// NONE_ID means the run has not ended.
		if(m_end_id != Define.NONE_ID){
			if(m_pause){
				ChangePause();
			}
			// Only a clear of a normal stage is recorded as the cleared stage; endless clears are
			// not.
			if(m_end_id == Define.GAME_END_ID_CLEA){
				// クリア
				if(m_current_stage_id < Define.ENDLESS_STAGE_ID){
					GameData dat = Singleton<GameData>.instance;
					dat.SetCurrentClearStage(m_current_stage_id);
				}
				resulet_mgr.SetResult();
			} else if(m_end_id == Define.GAME_END_ID_OVER){
				// ゲームオーバー
				resulet_mgr.SetResult();
			}
		}
	}
	
	public void ResultNext()
	{
		// A cleared endless loop goes on to the next loop, with the score kept. Otherwise this
		// alternates between stages 1 and 2. For example stage 1 goes to 2, and stage 2 goes to 1.
		if(m_end_id == Define.GAME_END_ID_CLEA && ContinueEndless()){
			return;
		}
		StageCreate((GetStageID() % 2) + 1);
	}

	// 終了原因の取得
	public int GetEndId()
	{
		return m_end_id;
	}

	// プレイヤー操作可能判定
	public bool GetPlayeCtrl()
	{
		if(map_mgr.GetPlayerAreaType() == Define.PLAYER_POS_TYPE_NOMAL){
			return true;
		}
		return false;
	}

	// サウンドの有無
	public bool GetSoundMode()
	{
		return m_sound;
	}

	// サウンドの有無の変更
	public void SetSoundMode(bool sound)
	{
		m_sound = sound;
	}

	// ポーズの変更
	public bool ChangePause()
	{
		// Entering pause is refused once the run has ended or the player cannot act, but leaving
		// pause is always allowed.
		if(m_end_id != Define.NONE_ID || !GetPlayeCtrl()){
			if(!m_pause){// ポーズ解除はOK,ポーズ中での動作不可状態解除はOK
				return false;
			}
		}

		// timeScale 0 freezes everything driven by deltaTime until the pause is toggled off.
		m_pause = !m_pause;
		if(m_pause){
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = 1.0f;
		}
		pause_mgr.SetPause(m_pause);
		game_ui.SetPause(m_pause);
		
		return true;
	}

	// ポーズの遅延処理（一定時間後にポーズを変更）
	public bool ChangePause(int change_time)
	{
		// Milliseconds become seconds, so 500 gives 0.5 s; a request while one is pending is
		// ignored and returns false.
		if(m_change_time <= 0.0f){
			m_change_time = change_time / 1000.0f;
			return true;
		}
		return false;
	}

	// Update is called once per frame
	void Update () {
		if (!m_enabled)
			return ;

		// The frame delta is stored in the static Define.DELTA_TIME.
		Define.DELTA_TIME			= Time.deltaTime;

		m_scene_time += Define.DELTA_TIME;
		//BGM CALL
		if (m_scene_time > Define.GAME_COCK_TIME && player.GetMode() == Define.PL_MODE_NOMAL && !m_bgm_flag) {
			player.ChangeMode(PlayerObj.STATE_ID.FRONT_GUARD);
			//鳴らす
			AudioManager	mgr = app_main.GetAudioManager();
			string	curBgmName = mgr.currentPlayBGM();
			// The BGM is not restarted when "stage" + type is already playing.
			if ( curBgmName == null || curBgmName != "stage" + m_current_stage_type )  {
				mgr.PlayBGM("stage" + m_current_stage_type);
			}
			m_bgm_flag = true;
		}

		//Revenge BGM CALL
		// 剣を入手したら3秒後にBGM-Revengeを鳴らす
		if (player.GetMode() == Define.PL_MODE_NOMAL && GetSword() > 0 && m_sword_get_wait > 0.0f) {
			// Counts down only while the sword is held and the player is in normal mode.
			m_sword_get_wait -= Time.deltaTime;

			if (m_sword_get_wait <= 0.0f) {
				m_sword_get_wait = 0.0f;
				// プレイヤーモードを変更
				player.ChangeMode(-1);
				PlayRevengeBGM();			
			}
		}

		//鶏アニメ
		if(!m_cock_flag){
			// rate goes from 0 at 1 s to 1 at 5 s: the sprite slides in during the first tenth,
			// holds until 0.8, slides back by 0.9 and stops at 0.95. For example, at 1.2 s the
			// rate is 0.05 and ox is 0.5.
			float rate = (m_scene_time - 1.0f) / 4.0f;
			float ox = 0.0f;
			if(rate < 0.0f){
				rate = 0.0f;
			}
			if(rate < 0.95f){
				if(rate < 0.1f){
					ox = rate/0.1f;
				} else if(rate < 0.8f){
					ox = 1.0f;
				} else if(rate < 0.9f){
					ox = 1.0f - ((rate - 0.8f) / 0.1f);
				} else {
					ox = 0.0f;
				}
				// ox of 1 moves the sprite 100 units left of its resting x.
				cock.transform.position = new Vector3((339.2f-(100.0f * ox))/Define.RATE, cock.transform.position.y, cock.transform.position.z);
				// The sound plays once, when the rate passes 0.15 (1.6 s).
				if(rate > 0.15f && !m_cock_call){
					AudioManager	mgr = app_main.GetAudioManager();
					mgr.PlaySE("cock");
					m_cock_call = true;
				}
			} else {
				m_cock_flag = true;
			}
		}


		// ポーズをする遅延処理用
		if(m_change_time > 0.0f){
			// 実機対応
			if (Time.deltaTime > 0.0f) {
				// While paused, deltaTime is 0, so the fixed FPS_ONE_TIME step keeps a delayed
				// toggle counting down.
				m_change_time -= Time.deltaTime;
			} else {
				m_change_time -= Define.FPS_ONE_TIME;
			}
			// 遅延終了
			if(m_change_time <= 0.0f){
				// The pending toggle fires, and m_change_time is set to 0 so that new delays can
				// be accepted.
				ChangePause();
				m_change_time = 0.0f;
			}
		}
	}

	public bool PlayRevengeBGM() {
		// オーディオマネージャーの取得
		AudioManager	mgr = app_main.GetAudioManager();
		// The revenge BGM is not restarted when it is already playing.
		string	curBgmName = mgr.currentPlayBGM();

		// まだ変更していないBGM名なら再生を開始する
		if ( curBgmName == null || curBgmName != "revenge" )  {
			mgr.PlayBGM("revenge");
		}
		return true;
	}
	
	public bool StopBGM() {
		// オーディオマネージャーの取得
		AudioManager	mgr = app_main.GetAudioManager();
		return mgr.StopBGM();
	}
	
	public bool PlaySE(string se_name) {
		// オーディオマネージャーの取得
		AudioManager	mgr = app_main.GetAudioManager();
		mgr.PlaySE(se_name);
		return true;
	}
	
	public bool IsEnabled() {
		return m_enabled;
	}
	
	public bool NextScene(int next) {
		// 次のシーンへ
		return app_main.NextScene(next);
	}
	
	public AudioManager GetAudioManager() {
		return app_main.GetAudioManager();
	}
}
