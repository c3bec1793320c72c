/*
 * Places one obstacle on the scrolling map, tests it against the player and plays its break and
 * idle animations. SetObstacleData resets all state and turns a lane and row into map distances.
 * Update then positions the sprite relative to MapManager's current distance and advances the
 * animations. CollisionPlayer calls Break on contact, which tells the player and starts a
 * half-second break, after which Update stops processing the chip.
 */
using UnityEngine;

public class ObstacleChip : MonoBehaviour {
	int _stage_id;
	int _img_idx;
	int _type;
	int _alive;
	int _lane;

	float _old_distance_y;

	float _distance_y;

	float _distance_x;

	float _lost_time;
	float _alive_time;
	int	_use = 1;
	
	UISprite _img;

	public MapManager map;
	public GameManager game;
	
	int m_upd_count;

	/// <summary>
	/// 初回更新の前に処理開始
	/// </summary>
	void Start () {
		_img = GetComponentInChildren<UISprite>();
		_lost_time = 0;
		_alive_time = 0;
		_alive = 1;
		_use = 1;

		m_upd_count = 0;
	}
	
	public void SetObstacleData( int stage_id, int img_idx, int type, int x, int y ) {
		
		// Set-up can come before Start, so the sprite is fetched here when missing.
		if ( _img == null ) {
			_img = GetComponentInChildren<UISprite>();
		}

		m_upd_count = 0;
		
		// 表示へ
		_img.alpha = 1.0f;
		_alive_time = 0;
		SetUse( 1 );
		
		// ステージID
		_stage_id = stage_id;
	
		_lost_time = 0;
		_alive = 1;

		_lane = x;
		_type = type;
		_img_idx = img_idx;
	
		_img.spriteName = "obj_" + _stage_id + "_" + _img_idx + "_" + 1;

		

		// The row is offset by the start area and bridge, scaled by MAP_SIZE, then shifted by
		// MAP_INIT_MIN; GetCurrentDistance subtracts that shift again.
		_distance_y = (y + Define.MAP_START_AREA + Define.MAP_START_BRIDEG)*Define.MAP_SIZE+Define.MAP_INIT_MIN;

		// 当たり判定計算用
		if ( stage_id > 0 ) {
			_distance_x = x*Define.MAP_SIZE-250;
		} else {
			// Stage 0 obstacles get type −1, which makes CollisionPlayer skip them.
			_type = -1;
			_distance_x = 0f;
		}

		// Map distances are divided by RATE to get world positions; CollisionPlayer multiplies by
		// RATE to go back.
		transform.position = new Vector3( _distance_x/Define.RATE, _distance_y/Define.RATE, transform.parent.transform.position.z );
		_old_distance_y = transform.position.y;
	}
	
	/// <summary>
	/// オブジェクトとの衝突判定
	/// </summary>
	public void CollisionPlayer( PlayerObj player ) {
		if ( _use <= 0 ) {
			return;
		}

		if ( player.CheckCollision() == false ) {
			return;
		}
		
		if ( player.GetLife() <= 0 ) {
			return;
		}
		
		// 死んでいる場合は当たり判定しない
		if ( _alive <= 0 || _type < 0 ) {
			return;
		}

		// 当たり判定
		float length = 0;
		
		// Both offsets are in map units, and their squared sum is compared against
		// COLLISION_DISTANCE, so no square root is taken.
		float x = (transform.position.x - player.transform.position.x) * Define.RATE;
		float y = (transform.position.y - player.transform.position.y) * Define.RATE;
		
		// 三平方の定理
		length = (x*x) + (y*y);
		// 当たり判定の距離の平方と比べて小さかったら当たり
		if(length<=Define.COLLISION_DISTANCE) {
			Break(player);
		}
	}
	
	/// <summary>
	/// オブジェクトに衝突した時に指定された壊れる時間に経過させる
	/// </summary>
	public void Break( PlayerObj player ) {
		// The player is notified before this chip is marked dead.
		player.CollisionObstacle(this);
		
		if(game.GetSword() > 0) {
			_lost_time = 0.5f;
			_alive = 0;
		} else {
			_lost_time = 0.5f;
			_alive = 0;
		}
	}
	
	public int GetTypeIndex() {
		return _type;
	}

	public int GetAlive() {
		return _alive;
	}
	
	public float GetCurrentDistance() {
		return _distance_y - Define.MAP_INIT_MIN ;
	}
	
	public int GetLane() {
		return _lane;
	}
	
	public void SetUse( int use ) {
		_use = use;
		
		if ( _use > 0 ) {
			_img.enabled = true;
		} else {
			_img.enabled = false;
		}
	}
	
	public int GetUse() {
		return _use;
	}
	
	/// <summary>
	/// オブジェクトが壊れた瞬間からの経過を振り向けるように
	/// </summary>
	void Update () {
		if ( _use <= 0 ) {
			return;
		}
		
		bool dsp = false;
		
		float map_pos_y = 0.0f;
		
		float pos_y = 0;
		float pos_x = 0;
		
		if ( map ) {
			map_pos_y = map.GetCurrentDistance();
		}
		
		// Distance relative to the map's current scroll, so the obstacle moves as the map
		// advances.
		pos_y = _distance_y - map_pos_y;
		
		// 画面内だけ表示処理
		if ( pos_y > -720 && pos_y < 720 ) {
			dsp = true;
		}
		
		// 画面内だけ処理
		if ( dsp ) {
			
			_old_distance_y = transform.position.y;
			
			transform.position = new Vector3( _distance_x/Define.RATE, pos_y/Define.RATE, transform.parent.transform.position.z );
		}

		// 壊れた時のアニメーション
		if(_lost_time > 0)
		{
			// The break timer counts down by a fixed DELTA_TIME per frame rather than real frame
			// time. For example, at 0.3 s left the elapsed share is 0.4, which selects sprite 2.
			_lost_time -= Define.DELTA_TIME;
			if(_lost_time < 0.0f)
				_lost_time = 0.0f;
			
			int spr_nm = 1;
			// r is the share of the 500 ms break still to run, and 1 - r the share gone: sprite 1
			// for the first 40%, then sprite 2.
			int now_time  = (int)(_lost_time*1000.0f);
			
			float r = now_time/500f;
			
			if(r<0.0f) r = 0.0f;
			else if(r>1.0f)r = 1.0f;
			
			r = 1.0f - r;
			
			if(r>=0.4f)spr_nm = 2;
			
			if(spr_nm<1)spr_nm = 1;
			if(spr_nm>3)spr_nm = 3;
			
			_img.spriteName = "obj_" + _stage_id + "_" + _img_idx + "_" +spr_nm;
																
			if(_lost_time <= 0.0f)
			{
				// 壊れた時のスプライト
				_img.spriteName = "obj_" + _stage_id + "_" +_img_idx + "_" + 3;
				_lost_time = 0.0f;
				
				// _use is set directly rather than through SetUse, so the broken sprite stays
				// enabled while Update and CollisionPlayer skip the chip.
				_alive = 0;
				
				_use = 0;
				
			}
		} 
		else if( _use > 0 && _lost_time <= 0.0f ) {
			_alive_time += Define.DELTA_TIME;
			
			if( m_upd_count % 3 != 0 ) {
				return;
			}
			
			// Whole seconds alive pick the frame: odd seconds show frame 4 and even seconds frame
			// 1, so the idle sprite alternates once per second.
			int iAlive = (int)_alive_time;
			
			if( iAlive %2 == 1 ) {
				_img.spriteName = "obj_" + _stage_id + "_" + _img_idx + "_" +4;
			} else {
				_img.spriteName = "obj_" + _stage_id + "_" + _img_idx + "_" +1;
			}
		}
	}
}
