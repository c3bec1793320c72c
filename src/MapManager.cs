/*
 * Builds a scrolling track from rows of text codes and lays a fixed set of child MapLine rows over
 * it. Init fills m_mapLineData with one string per track row: start rows, bridge rows, then data
 * and end rows whose codes depend on map_id and the lane count. Move and Init both go through
 * Arrangement, which clamps the travelled distance and calls UpdateMap for each MapLine. UpdateMap
 * places the line on screen and, when the line wraps to the other end, reloads its MapChip
 * children from the row string it now stands for. The getters turn distance_max and the lane count
 * into distances, lane bounds and the player's area type.
 */
using UnityEngine;


/*
 *	マップ
 */
public class MapManager : MonoBehaviour {
	public PlayerObj player;
	
	public GameManager game;

	public int map_id;
	public int mode;
	
	public UIPanel enemy_panel;
	
	/// <summary>
	/// Counts completed Init calls; it is reset to 0 only when the MapLine children are first
	/// collected.
	/// </summary>
	int m_init;
	
	/// <summary>
	/// Each entry is six comma-separated numbers; UpdateMap reads the tens digit of each as a chip
	/// type and the ones digit as its option.
	/// </summary>
	string[] m_mapLineData;
	
	MapLine[] m_lines;
	
	float m_current_distance;
	float m_old_distance;
	
	int m_distance_max = 10;
	int m_line_max = 10;
	
	int m_mapLane = 6;
	int m_mapInterval = 5;
	int m_mapPopEnemy = 20;
	int m_mapPopLife = 20;
	int m_mapPopObj = 20;
	int m_mapPopNull = 20;
	
	// Use this for initialization
	void Start () {
		// Start and Init both collect the MapLine children if that has not happened yet, so they
		// work in either order.
		if (m_lines == null){
			m_lines = GetComponentsInChildren<MapLine>();
			m_init = 0;
		}
		
	}
	/*! 初期化処理
	* \param stage_id ステージID
	* \param map_name マップ名
	* \param map_info マップ情報
	*/
	public void Init(int stage_id, string map_name, string map_info, int map_max, int map_lane, int map_interval, int pop_enemy, int pop_life, int pop_obj, int pop_null) {
		if (m_lines == null) {
			m_lines = GetComponentsInChildren<MapLine>();
			m_init = 0;
		}
		mode = 0;

		map_id = stage_id;
		if (map_id < 0){
			map_id = 0;
		}
		m_distance_max = map_max;
		m_mapLane = map_lane;
		m_mapInterval = map_interval;

		m_mapPopEnemy = pop_enemy;
		m_mapPopLife = pop_life;
		m_mapPopObj = pop_obj;
		m_mapPopNull = pop_null;

		int i = 0;
		int j = 0;
		// Sets the array size to 23 + distance_max, so map_max 100 gives 123 rows; the clamps in
		// Arrangement and UpdateMap use this size.
		m_line_max = 10 + 12 + m_distance_max + 1;
		m_mapLineData = new string[m_line_max];
		
		for (i = 0; i < Define.MAP_START_AREA; i++) {
			j = i;
			if (i == (Define.MAP_START_AREA-2)) {
				m_mapLineData[j] = "01,01,01,01,01,01";
			} else {
				m_mapLineData[j] = "01,01,01,01,01,01";
			}
		}
		// Needs game to be assigned before Init runs.
		game.CreateEffectObject("effect_fire", -150, -100, null, 0, -1);

		//スペーサー
		for (i = 0; i < Define.MAP_START_BRIDEG; i++) {
			j = i + Define.MAP_START_AREA;
			m_mapLineData[j] = "03,02,02,02,02,03";
		}
		//データエリア
		for (i = 0; i < m_distance_max; i++) {
			j = i + Define.MAP_START_AREA + Define.MAP_START_BRIDEG;
			// With map_id 2, lane 4 gives "23,21,21,21,21,22" and lane 2 gives
			// "24,23,21,21,22,24"; any other lane count gives six "21" fields.
			switch(m_mapLane) {
				case 4:
					m_mapLineData[j] = "" + map_id + "3," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "2";
					break;
				case 2:
					m_mapLineData[j] = "" + map_id + "4," + map_id + "3," + map_id + "1," + map_id + "1," + map_id + "2," + map_id + "4";
					break;
				default:
					m_mapLineData[j] = "" + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1";
					break;
			}
		}
		for (i = 0; i < Define.MAP_END_AREA; i++) {
			j = i + Define.MAP_START_AREA + Define.MAP_START_BRIDEG + m_distance_max;
			switch(m_mapLane) {
				case 4:
					m_mapLineData[j] = "" + map_id + "3," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "2";
					break;
				case 2:
					m_mapLineData[j] = "" + map_id + "4," + map_id + "3," + map_id + "1," + map_id + "1," + map_id + "2," + map_id + "4";
					break;
				default:
					m_mapLineData[j] = "" + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1," + map_id + "1";
					break;
			}
		}
		
		m_current_distance = 0f;
		
		// Passing init true makes every line take its own index as its row and load its chips,
		// whatever the old positions were.
		Arrangement(0f, true);
		m_init += 1;
	}
	
	/*! ライン配置処理
	 * \param distance 移動量
	 */
	void Arrangement(float distance, bool init) {
		int i = 0;
		// While the UpdateMap loop runs, m_old_distance holds the previous distance so each line
		// can tell the direction of travel; afterwards both values are equal.
		m_old_distance = m_current_distance;
		m_current_distance = distance;
		if (m_current_distance < 0) {
			m_current_distance = 0f;
		}
		// Clamps the distance so the last rows the lines can show are still inside m_lineMapData.
		if (m_current_distance >= (m_line_max - Define.MAP_LINE_MAX) * Define.MAP_SIZE) {
			m_current_distance = (m_line_max - Define.MAP_LINE_MAX) * Define.MAP_SIZE;
		}
		i = 0;
		foreach (var unit in m_lines)
		{
			UpdateMap(i, init);
			i++;
		}
		m_old_distance = m_current_distance;
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	
	/*! マップを進める処理
	 * \param add 移動量
	 */
	public void Move(float add) {
		// A negative add moves the map backwards; Arrangement stops the distance at 0.
		Arrangement(m_current_distance + add, false);
	}
	
	/*! 距離最大値取得処理
	 * \return 距離最大値
	 */
	public int GetMax() {
		return m_distance_max;
	}
	/*! マップ終点値取得処理
	 * \return マップ終点値
	 */
	public float GetMaxDistance() {
		return (12 + m_distance_max) * Define.MAP_SIZE;
	}
	/*! 車線数最大数取得処理
	 * \return 車線数
	 */
	public int GetLaneMax() {
		// Keeps the usable lanes centred. For example, with a lane maximum of 6 and m_mapLane 4,
		// GetLaneMin gives 1 and this gives 5.
		int max = Define.MAP_LANE_MAX - (Define.MAP_LANE_MAX - m_mapLane) / 2;
		return max;
	}
	/*! 車線数最小数取得処理
	 * \return 車線数
	 */
	public int GetLaneMin() {
		int min = (Define.MAP_LANE_MAX - m_mapLane) / 2;
		return min;
	}
	
	/*! 進行距離取得処理
	 * \return 進行距離
	 */
	public float GetCurrentDistance() {
		return m_current_distance;
	}
	/*! マップ終点値取得処理
	 * \return マップ終点値
	 */
	public float GetEndDistance() {
		return (12 + m_distance_max + 4) * Define.MAP_SIZE;
	}
	
	/*! プレイヤー位置取得処理
	 * \return 位置
	 */
	public int GetPlayerAreaType() {
		int ret = Define.PLAYER_POS_TYPE_NOMAL;
		// 0 通常
		// 1 スタートライン
		// 2 スプリントエリア
		// 3 ゴール周辺
		
		float dist = player.GetCurrentDistance();
		// Fixed thresholds of 700 and 1200 mark the start and bridge areas. The goal area starts
		// at the same distance that GetMaxDistance returns.
		if (dist <= 700f) {
			ret = Define.PLAYER_POS_TYPE_START_AREA;
		} else if (dist <= 1200f) {
			ret = Define.PLAYER_POS_TYPE_START_BRIDEG;
		} else if (dist >= (12 + m_distance_max) * Define.MAP_SIZE) {
			ret = Define.PLAYER_POS_TYPE_END_AREA;
		}
		return ret;
	}
	
	bool UpdateMap(int index, bool init) {
		int i = 0;
		int j = 0;
		bool newLine = false;
		
		//初期位置
		float posY = Define.MAP_INIT_MIN + Define.MAP_SIZE * index - m_current_distance;
		//座標値 unity単位
		float distance = 0f;
		//現在地 unity座標
		var transCurrentY = m_lines[index].transform.position.y;
		
		// A line that has scrolled below MAP_INIT_MIN is wrapped forward by whole MAP_LENGTH steps
		// and placed from 750, so the set of lines stays in a loop.
		float start_pos = posY - Define.MAP_INIT_MIN;
		if (start_pos < 0) {
			i = (int)(start_pos / -Define.MAP_LENGTH);
			posY = 750 + (start_pos + Define.MAP_LENGTH * i);
		}
		distance = posY / Define.RATE;
		if (m_current_distance != m_old_distance)
		{
			// A line is recycled only when its y crosses 0 in the direction of travel. Its
			// line_index then moves by MAP_LINE_MAX, one full loop of lines.
			if(transCurrentY > 0 && distance < 0 && !init && m_current_distance < m_old_distance)
			{
				//new Line
				newLine = true;
				//Lineindex 更新
				m_lines[index].line_index -= Define.MAP_LINE_MAX;
			}else if(transCurrentY < 0 && distance > 0 && !init && m_current_distance > m_old_distance)
			{
				//new Line
				newLine = true;
				//Lineindex 更新
				m_lines[index].line_index += Define.MAP_LINE_MAX;
			}else if(init)
			{
				newLine = true;
			}
		}
		
		if (init) {
			newLine = true;
			m_lines[index].line_index = index;
		}

		//座標設定
		m_lines[index].transform.position = new Vector3(0f, distance, 0f);
		
		//マップチップ情報更新
		MapChip[] chips = m_lines[index].GetComponentsInChildren<MapChip>();
		
		if (newLine)
		{
			i = 0;
			j = 0;
			int stepNum = m_lines[index].line_index;
			if (init) {
				stepNum = index;
			}
			// Clamps the row so indexes past the end reuse the last row.
			if (stepNum >= m_line_max) {
				stepNum = m_line_max - 1;
			}
			string strMapLine = m_mapLineData[stepNum];
			
			string[] strs = strMapLine.Split(new char[]{','});
			int data = 0;
			int type = 0;
			int option = 0;
			
			int line_id = 0;
			
			line_id = stepNum - 12;
			if (line_id <= 0) {
				line_id = 0;
			} else if (line_id >= m_distance_max) {
				line_id = m_distance_max;
			}
			
			foreach (var chip in chips)
			{
				
				// Each chip takes the next field in order, so a line must not hold more chips than
				// its row has fields. For example, "23" gives type 2, option 3 and a last argument
				// of 1, and "10" gives type 1, option 0 and a last argument of 0.
				data = int.Parse(strs[j]);
				type = data / 10;
				option = data % 10;
				if (option == 0) {
					chip.SetData(type, option, 0);
				} else {
					chip.SetData(type, option, 1);
				}
				j++;
			}
		}
		
		
		return newLine;
	}
}
