/*
 * Moves a runner along a one-dimensional track and steers it between lanes. Each frame, Update
 * turns speed and the sign of mode into a step. Move scrolls the map by that step, and Arrangement
 * clamps the track distance into a window ahead of the map and sets the vertical screen position.
 * Move then slides x toward the target lane, or toward fixed x positions outside the normal area.
 * MoveLeft and MoveRight only change the target lane. The collision handlers, which the game runs
 * on staggered frames, change life, combo and end state by the sign of mode, while UpdateMotion
 * and UpdateEffect alternate frames to animate the sprite and popups.
 */
using UnityEngine;

public class PlayerObj : MonoBehaviour
{
	public static class STATE_ID
	{
		public const int FRONT_GUARD = 1;
	}

	public GameManager game;
	
	/// <summary>
	/// Sign decides direction: positive runs forward, negative runs back, zero stops, because
	/// Update multiplies speed by it.
	/// </summary>
	public int mode = 0;
	public float speed = 25.0f;
	/// <summary>
	/// Track position; Arrangement keeps it within 300..1000 of map.GetCurrentDistance() and at
	/// most game.GetGoal().
	/// </summary>
	public float _current_distance = -350.0f;
	public MapManager map;
	public GameObject combo;
	public UILabel score;
	
	private UILabel _combo_num;
	private UILabel _combo_text;

	private float _current_motion_time;
	private float _alive_time;
	private float _end_time;
	private float _combo_time = 0;
	private float _score_time = 0;
	/// <summary>
	/// Multiplier on the lateral slide speed, set to 1 whenever a new target lane is chosen.
	/// </summary>
	private float _move_lane_rate = 1.0f;
	/// <summary>
	/// Lane the input points at; _current_lane only catches up when Move finishes sliding there.
	/// </summary>
	private int _target_lane;
	private int _current_lane;
	private UISprite _image;
	
	/// <summary>
	/// Refreshed from the map after Move in Update, so each Move acts on the previous frame's area.
	/// </summary>
	private int _area_type;
	/// <summary>
	/// While above zero the player blinks and CheckCollision returns false; UpdateEffect counts it
	/// down.
	/// </summary>
	private float _damage_time;
	private float _zzz_time;
	private int _life;
	private int _zzz_cnt;
	
	private AudioManager m_audio;
	
	void Start()
	{
		_image = GetComponentInChildren<UISprite>();
		init(0);
		
		// Keeps the device screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void init(float distance)
	{
		if(_image == null)
		{
			_image = GetComponentInChildren<UISprite>();
		}
		
		// Stays hidden until Move gets a positive step while no end id is set.
		_image.enabled = false;
		
		// Last child label whose name holds "combo" and "num" becomes the number, and the last one
		// with "combo" and "text" becomes the caption.
		if(_combo_num == null || _combo_text == null)
		{
			UILabel[] labels = combo.GetComponentsInChildren<UILabel>();
			foreach(UILabel label in labels)
			{
				if(label.name.IndexOf("combo") != -1)
				{
					if(label.name.IndexOf("num") != -1)
					{
						_combo_num = label;
					}
					else if(label.name.IndexOf("text") != -1)
					{
						_combo_text = label;
					}
				}
			}
		}
		_zzz_time = 0;
		
		mode = 0;
		_combo_num.alpha = 0;
		_combo_text.alpha = 0;
		score.alpha = 0;
		_combo_time = 0;
		_score_time = 0;
		_end_time = 0;
		
		_current_lane = 2;
		_target_lane = 2;
		
		_damage_time = 0;
		
		_current_motion_time = 0;
		_alive_time = 0;
		_life = Define.PLAYER_LIFE;
		// Setting the distance first makes Arrangement see a step of 0, so it positions the player
		// without scrolling the map.
		_current_distance = distance;
		Arrangement(distance);
		
		transform.position = new Vector3(0 , transform.position.y , transform.position.z) ;
		
		combo.transform.position = transform.position;
		score.transform.position = transform.position;
		
		game.UpdatePlayerLife();
		
		// Fetched here, so every sound call checks it for null.
		m_audio = game.GetAudioManager();

	}
	
	
	private void Arrangement(float distance)
	{
		// Step size is taken before the distance is overwritten; it drives the extra map scroll
		// below.
		float add = distance - _current_distance;
		
		_current_distance = distance;
		
		// Reaching the goal pins the distance there, grants the sword and stops the run.
		if(_current_distance >= game.GetGoal())
		{
			_current_distance = game.GetGoal();
			game.SetSword();
			
			mode = 0;
		}
		else if(_current_distance <= 300 && mode < 0)
		{
			mode = 0;
			game.SetEndId(Define.GAME_END_ID_CLEA);
			
			if(_image != null)
			{
				_image.enabled = false;
			}
		}
		
		float distanceInMap = _current_distance - map.GetCurrentDistance();
		
		float dis = 0;
		
		// Window clamp: the player can never be less than 300 or more than 1000 ahead of the map.
		if(distanceInMap <= 300)
		{
			_current_distance = map.GetCurrentDistance() + 300;
			distanceInMap = 300;
		}
		if(distanceInMap >= 1000)
		{
			_current_distance = map.GetCurrentDistance() +  1000;
			distanceInMap = 1000;
		}
		
		// Extra scroll grows with how deep the player is in the window: factor = (distanceInMap −
		// 300)/100 forward, or (1000 − distanceInMap)/100 back, capped at 2.8. Example forward:
		// distanceInMap 500, add 6 gives dis 200, so map.Move(6/3 × 2) = 4.
		if(_area_type == Define.PLAYER_POS_TYPE_NOMAL)
		{
			if(mode > 0)
			{
				if (distanceInMap > 300)
				{
					dis = (distanceInMap - 300);
					if((dis / 100) < 2.8f)
					{
						map.Move(add / 3 * (dis / 100));
					}
					else
					{
						map.Move(add / 3 * 2.8f);
					}
				}
			}
			else if(mode < 0)
			{
				if(distanceInMap < 1000)
				{
					dis = (1000 - (distanceInMap));
					if((dis / 100) < 2.8f)
					{
						map.Move(add / 3 * (dis / 100));
					}
					else
					{
						map.Move(add / 3 * 2.8f);
					}
				}
			}			
		}
		
		//移動
		float px = Define.MAP_INIT_MIN + distanceInMap;
		
		if(_image == null)
		{
			_image = GetComponentInChildren<UISprite>();
		}
		
		transform.position = new Vector3(transform.position.x , px / Define.RATE, transform.position.z) ; 
		
	}
	
	public void SetCombo(int combo_num)
	{
		// Starts the 1.2-second popup timeline that UpdateEffect plays from this moment.
		_combo_time = Time.realtimeSinceStartup;
		
		if(_combo_num == null || _combo_text == null)
		{
			UILabel[] labels = combo.GetComponentsInChildren<UILabel>();
			foreach(UILabel label in labels)
			{
				if(label.name.IndexOf("combo") != -1)
				{
					if(label.name.IndexOf("num") != -1)
					{
						_combo_num = label;
					}
					else if(label.name.IndexOf("text") != -1)
					{
						_combo_text = label;
					}
				}
			}
		}
		
		_combo_num.alpha = 0;
		_combo_text.alpha = 0;
		
		_combo_num.text = "" + combo_num;
	}
	
	public void SetScore(int score_num)
	{
		_score_time = Time.realtimeSinceStartup;
		
		score.alpha = 0;
		
		// Zero and above get a "+" prefix, so 0 shows "+0".
		if(score_num >= 0)
		{
			score.text = "+" + score_num;
		}
		else
		{
			score.text = "" + score_num;
		}
	}

	public void ChangeMode(int next_mode)
	{
		mode = next_mode;
		game.ChangeMode(mode);
		
	}
	
	/// <summary>
	/// Turns track distance into the metre count on the label. (distance − 1200)/100 is clamped to
	/// 0..map.GetMax(). Once the sword is held, the count keeps rising on the way back: with max 50
	/// and current 30 it returns 50 + 20 = 70. The result is truncated to int.
	/// </summary>
	public int GetMigrationLength()
	{
		int dist = 0;
		int maxDistance = map.GetMax();
		float currentLength;
		currentLength = (_current_distance - 1200)/100;
		if(currentLength < 0)
		{
			currentLength = 0;
		}
		if(currentLength > maxDistance)
		{
			currentLength = maxDistance;
		}
		
		if(game.GetSword()>0)
		{
			dist = (int)(maxDistance + (maxDistance - currentLength));
		}
		else
		{
			dist = (int)currentLength;
		}
		
		return dist;
	}
	
	public float GetCurrentDistance()
	{
		return _current_distance;
	}
	
	public int GetLane()
	{
		return _current_lane;
	}
	
	public int GetLife()
	{
		return _life;
	}
	
	public int GetMode()
	{
		return mode;
	}
	
	public bool CheckCollision()
	{
		if(_damage_time > 0)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Ignored when dead or outside the normal area. From rest it steps the target down by add,
	/// clamped to lane_min with a wall sound. While already sliding left, and still above lane_min,
	/// another press extends the target. A press to the right while sliding left is ignored here.
	/// At lane_min the target stays put, so only the wall sound plays.
	/// </summary>
	public void MoveLeft(int add)
	{
		if(_life<=0)
		{
			return;
		}
		if(_area_type != Define.PLAYER_POS_TYPE_NOMAL)
		{
			return;
		}
		
		int lane_min = map.GetLaneMin();
		
		int saveLane = _target_lane;
		if(_target_lane == _current_lane)
		{
			_target_lane -= add;
			
			if(_target_lane < lane_min)
			{
				_target_lane = lane_min;
				
				if(m_audio != null){m_audio.PlaySE("wall");}
			}
			
			if (saveLane != _target_lane) {
				_move_lane_rate = 1.0f;
				if(m_audio != null){m_audio.PlaySE("control");}
			}
		}
		else if(_target_lane < _current_lane && _target_lane > lane_min)
		{
			_target_lane -= add;
			
			if(_target_lane < lane_min)
			{
				_target_lane = lane_min;
				
				if(m_audio != null){m_audio.PlaySE("wall");}
			}
			
			if (saveLane != _target_lane) {
				_move_lane_rate = 1.0f;
				if(m_audio != null){m_audio.PlaySE("control");}
			}
		}
	}
	
	public int GetCurrentPlayerArea()
	{
		return _area_type;
	}
	
	/// <summary>
	/// Mirror of MoveLeft, except the upper bound is exclusive: the highest lane reachable is
	/// lane_max − 1.
	/// </summary>
	public void MoveRight(int add)
	{
		if(_life<=0)
		{
			return;
		}
		if(_area_type != Define.PLAYER_POS_TYPE_NOMAL)
		{
			return;
		}

		int lane_max = map.GetLaneMax();
		
		int saveLane = _target_lane;
		
		if(_target_lane == _current_lane)
		{
			_target_lane += add;
			
			if(_target_lane >= lane_max)
			{
				_target_lane = lane_max-1;
				
				if(m_audio != null){m_audio.PlaySE("wall");}
			}
			
			if (saveLane != _target_lane) {
				_move_lane_rate = 1.0f;
				if(m_audio != null){m_audio.PlaySE("control");}
			}
		}
		else if(_target_lane > _current_lane && _target_lane < (lane_max-1))
		{
			_target_lane += add;
			
			if(_target_lane >= lane_max)
			{
				_target_lane = lane_max-1;
				
				if(m_audio != null){m_audio.PlaySE("wall");}
			}
			
			if (saveLane != _target_lane) {
				_move_lane_rate = 1.0f;
				
				if(m_audio != null){m_audio.PlaySE("control");}
			}
		}
	}
	
	public void Move(float add)
	{
		// The map scrolls by the full step first; Arrangement then measures the player against the
		// moved map and may scroll it further.
		map.Move(add);
		Arrangement(_current_distance + add);
		
		if(_image != null && _image.enabled == false && add > 0 && game.GetEndId() == Define.GAME_END_ID_NONE)
		{
			_image.enabled = true;
		}
		
		//横
		float px = transform.position.x * Define.RATE;
		
		float distance = 0;
		
		if(_area_type != Define.PLAYER_POS_TYPE_NOMAL)
		{
			float lane_xx = -50;
			
			if(mode > 0)
			{	
				switch(_area_type)
				{
					case Define.PLAYER_POS_TYPE_START_AREA:
					_current_lane = 2;
					_target_lane = 2;
					
					transform.position = new Vector3(0 , transform.position.y , transform.position.z) ;
					
					break;
					
					case Define.PLAYER_POS_TYPE_START_BRIDEG:
					
					if(px > lane_xx)
					{
						// Eases by 1/30 of the gap per call, clamped so it cannot pass the target:
						// px 100 toward −50 gives 100 − 150/30 = 95.
						distance = px + ((px - lane_xx)/-30);
						
						if(distance<=lane_xx)
						{
							distance = lane_xx;
						}
						
					}
					else
					{
						distance = px + ((px - lane_xx)/-30);
								
						if(distance>=lane_xx)
						{
							distance = lane_xx;
						}
					}
					transform.position = new Vector3(distance / Define.RATE, transform.position.y, transform.position.z);
					break;
					case Define.PLAYER_POS_TYPE_END_AREA:
					_current_lane = 2;
					_target_lane = 2;
					
					if(px > 0)
					{
						// Here x closes in on 0 at a constant speed × 0.75 per call, 18.75 at the
						// default speed 25.
						distance = px - (speed*(0.75f));
						if(distance<=0)
						{
							distance = 0;
						}
					}
					else if(px < 0)
					{
						distance = px + (speed* (0.75f));
						
						if(distance>=0)
						{
							distance = 0;
						}
					}
					transform.position = new Vector3(distance / Define.RATE, transform.position.y, transform.position.z);
					break;
				}
			}
			else if(mode < 0)
			{
				switch(_area_type)
				{
					
					case Define.PLAYER_POS_TYPE_START_AREA:
					_current_lane = 2;
					_target_lane = 2;
					
					if(px > 0)
					{
						// Backward start area eases toward 0 by 1/30 of x per call; the bridge
						// below uses 1/25.
						distance = px + ((px)/-30);
						
						if(distance<=0)
						{
							distance = 0;
						}
						
					}
					else if(px < 0)
					{
						distance = px + ((px)/-30);
								
						if(distance>=0)
						{
							distance = 0;
						}
					}
					transform.position = new Vector3(distance / Define.RATE, transform.position.y, transform.position.z);
					break;
					case Define.PLAYER_POS_TYPE_START_BRIDEG:
					
					if(px > 0)
					{
						distance = px + ((px)/-25);
						
						if(distance<=0)
						{
							distance = 0;
						}
						
					}
					else if(px < 0)
					{
						distance = px + ((px)/-25);
								
						if(distance>=0)
						{
							distance = 0;
						}
					}
					transform.position = new Vector3(distance / Define.RATE, transform.position.y, transform.position.z);
					break;
					case Define.PLAYER_POS_TYPE_END_AREA:
					_current_lane = 2;
					_target_lane = 2;
					
					if(px > lane_xx)
					{
						distance = px + ((px - lane_xx)/-30);
						
						if(distance<=lane_xx)
						{
							distance = lane_xx;
						}
						
					}
					else
					{
						distance = px + ((px - lane_xx)/-30);
								
						if(distance>=lane_xx)
						{
							distance = lane_xx;
						}
					}
					transform.position = new Vector3(distance / Define.RATE, transform.position.y, transform.position.z);
					break;
				}
			}
		}
		else
		{
			if(_current_lane != _target_lane)
			{
				// Lane x is −250 + MAP_SIZE × lane. The player slides PLAYER_MOVE_SPEED_LR ×
				// _move_lane_rate per call and snaps on arrival, and only then does _current_lane
				// change, which unlocks a fresh MoveLeft or MoveRight.
				float pos = -250 + Define.MAP_SIZE * _target_lane;
				
				if(px > pos)
				{
					distance = px - Define.PLAYER_MOVE_SPEED_LR * _move_lane_rate;
					if(distance <= pos)
					{
						distance = pos;
						
						_current_lane = _target_lane;
					}
				}
				else if(px < pos)
				{
					distance = px + Define.PLAYER_MOVE_SPEED_LR * _move_lane_rate;
					if(distance >= pos)
					{
						distance = pos;
						
						_current_lane =  _target_lane;
					}
				}
				else
				{
					distance = pos;
					
					_current_lane =  _target_lane;
				}
				
				transform.position = new Vector3(distance / Define.RATE, transform.position.y, transform.position.z);
			}
		}
		
		combo.transform.position = transform.position;
		// The score popup follows 25 screen units to the right of the player.
		score.transform.position = new Vector3(transform.position.x + 25 / Define.RATE, transform.position.y, transform.position.z);
	}
	
	public void CollisionItem(ItemChip item)
	{
		// Any index of 0 or more restores one life, capped at Define.PLAYER_LIFE; the sound plays
		// either way.
		if(item.GetTypeIndex() >= 0)
		{
			_life++;
			
			if(_life > Define.PLAYER_LIFE)
			{
				_life = Define.PLAYER_LIFE;
				
				if(m_audio != null){m_audio.PlaySE("life_up");}
			}
			else
			{
				if(m_audio != null){m_audio.PlaySE("life_up");}
			}
			
			//UIへ反映
			game.UpdatePlayerLife();
		}
	}
	
	public void CollisionObstacle(ObstacleChip obs)
	{
		// Index above 0 costs a life in either direction. Backward it also scores a combo while
		// the player survives. Reaching 0 stops the run with game over. With mode 0 only the
		// battle effect is shown.
		if(obs.GetTypeIndex() > 0)
		{
			game.CreateEffect("effect_battle", 0, 0, transform, 0);
			
			if(mode > 0)
			{
				_life--;
				
				if(m_audio != null){m_audio.PlaySE("break");}
				if(m_audio != null){m_audio.PlaySE("life_down");}
				
				if(_life > 0)
				{
					_damage_time = Define.PLAYER_DAMGE_TIME;
				}
				else
				{
					mode = 0;
					_life = 0;
					game.SetEndId(Define.GAME_END_ID_OVER);
				}
				
				game.UpdatePlayerLife();
			}
			else if(mode < 0)
			{
				_life--;
				
				if(m_audio != null){m_audio.PlaySE("break");}
				if(_life > 0)
				{
					
					if(m_audio != null){m_audio.PlaySE("slash");}
					game.AddCombo();
					
					game.CreateEffect("effect_slash", 0, 0, transform, -5.0f);
					
					_damage_time = Define.PLAYER_DAMGE_TIME;
				}
				else
				{
					mode = 0;
					_life = 0;
					game.SetEndId(Define.GAME_END_ID_OVER);
				}
				
				//UIへ反映
				game.UpdatePlayerLife();
			}
		}
		else
		{
			if(m_audio != null){m_audio.PlaySE("break");}
			if(mode < 0 && _life > 0)
			{
				game.AddCombo();
				
				game.CreateEffect("effect_slash", 0, 0, transform, -5.0f);
			}
		}
	}
	
	public void CollisionEnemy(EnemyObj enemy)
	{
		if(enemy.GetTypeIndex() > 0)
		{
			if(mode > 0)
			{
				// Forward hits subtract the enemy's attack. An attack of 0 still grants damage
				// time but plays only the break sound.
				_life = _life - enemy.GetAtk();
				
				if(_life > 0)
				{
					
					if(m_audio != null)
					{
						if(enemy.GetAtk()>0)
						{
							
							game.CreateEffect("effect_battle", 0, 0, transform, 0);
							
							m_audio.PlaySE("life_down");
						}
						else
						{
							m_audio.PlaySE("break");
						}
					}
					
					_damage_time = Define.PLAYER_DAMGE_TIME;
				}
				else
				{
					mode = 0;
					_life = 0;
					game.SetEndId(Define.GAME_END_ID_OVER);

				}
				
				//UIへ反映
				game.UpdatePlayerLife();
			}
			else if(mode < 0)
			{
				if(m_audio != null){m_audio.PlaySE("slash");}
				
				//エフェクト
				game.CreateEffect("effect_battle", 0, 0, transform, 0);
				
				game.CreateEffect("effect_slash", 0, 0, transform, -5.0f);
				
				game.AddCombo();
				
				game.AddScore(enemy);
			}
		}
	}
	
	void Update ()
	{
		if(game.IsEnabled() == false)
		{
			return;
		}
		if(Time.timeScale <= 0)
		{
			return ;
		}
		// Signed step for this frame; it is 0 when mode is 0, so Move still runs and can finish a
		// lane slide.
		float add = speed * mode * (Define.DELTA_TIME/Define.FPS_ONE_TIME);
		
		// Writes "[N m]" into the first UILabel found under the game object.
		UILabel playerLabel = game.gameObject.GetComponentInChildren<UILabel>();
		
		if (playerLabel != null)
		{
			playerLabel.text = "[" + GetMigrationLength() + "m]";
		}
		
		//走る
		Move(add);
		
		_area_type = map.GetPlayerAreaType();
		
		// Timers advance by the fixed Define.DELTA_TIME rather than real frame time.
		_current_motion_time += Define.DELTA_TIME;
		_alive_time += Define.DELTA_TIME;
		
		// Spreads work over a ten-frame cycle. Even slots animate the sprite and odd slots run
		// effects. Enemies are checked at 0 and 5, items at 3 and obstacles at 7.
		int cnt = Time.frameCount % 10;
		
		if(cnt % 2 == 0)
		{
			UpdateMotion();
		}
		else
		{
			UpdateEffect();
		}
		
		//当たり判定
		if(cnt == 0)
		{
			game.CollisionTypeEnemy(this);
		}
		else if(cnt == 3)
		{
			game.CollisionTypeItem(this);
		}
		else if(cnt ==5)
		{
			game.CollisionTypeEnemy(this);
		}
		else if(cnt == 7)
		{
			game.CollisionTypeObstacle(this);
		}
	}
	
	private void UpdateMotion()
	{
		// Two-frame run cycle: index = base + (ms / frame length) % 2. Stopped, a dead player
		// shows frame 6 and a sword holder frame 5; otherwise the sprite is left as is.
		int time = (int)(_current_motion_time*1000);
		int t = 0;
		int cnt = 0;
		int index = 0;
		
		if(mode < 0)
		{
			cnt = 2;
			t = time / Define.PLAYER_MOTION_NOMAL_B_SPEED ;
			index = Define.PLAYER_MOTION_NOMAL_B_S + t % cnt;
			
			_image.spriteName = "player_1_" + index;
		}
		else if(mode > 0)
		{
			
			cnt = 2;
			t = time / Define.PLAYER_MOTION_NOMAL_F_SPEED ;
			index = Define.PLAYER_MOTION_NOMAL_F_S + t % cnt;
			
			_image.spriteName = "player_1_" + index;
		}
		else if(_life <= 0)
		{
			_image.spriteName = "player_1_6";
		}
		else if(game.GetSword() > 0)
		{
			_image.spriteName = "player_1_5";
		}
	}
	
	private void UpdateEffect()
	{
		// Runs on every other frame only, so its timers count two frames a call.
		if(game.GetEndId() == Define.GAME_END_ID_CLEA)
		{
			_end_time += Define.DELTA_TIME * 2;
			_zzz_time -= Define.DELTA_TIME * 2;
			
			// After the clear has lasted a second, a sleep effect spawns every second, alternating
			// its horizontal parameter between −20 and +20.
			if(_zzz_time <= 0 && _end_time > 1.0f)
			{
				float rx = (0.2f);
				
				if(_zzz_cnt % 2 == 0)
				{
					rx = -0.2f;
				}
				
				EffectChip e = game.CreateEffectMove("effect_zzz", 5000, 1, 50, 0, transform, -80, 1, 5.0f, 20.0f, 3.0f, 0.0f, 1.0f * (rx) * 100, 0);
				e.fade_end_rate = 0.05f;
				e.fade_start_rate = 0.05f;
				_zzz_cnt++;
				
				_zzz_time = 1.0f;
				
			}
			
		}
		
		if(_combo_time > 0)
		{
			float dt = Time.realtimeSinceStartup - _combo_time;
			if(dt <= 1.2f)
			{
				float rate = dt / 1.2f;
				float num = 0;
				float alpha = 0;
				if(rate < 0)
				{
					rate = 0;
				}
				else if(rate > 1)
				{
					rate = 1;
				}
				
				// First 10% of the timeline: the scale runs up to 1.4 but is folded back at 1.2,
				// so rate 0.1 ends at 1.0 while alpha reaches 1. Last 10%: scale and alpha fall
				// from 1 to 0. In between, alpha is 1 and the scale is left as last set.
				if(rate <= 0.1f)
				{
					num = rate / 0.1f * 1.4f;
					alpha = rate / 0.1f;
					if(num > 1.2f)
					{
						num = 1.2f - (num - 1.2f);
					}
					_combo_num.transform.localScale = new Vector3(num, num, 1);
					_combo_text.transform.localScale = _combo_num.transform.localScale;
				}
				else if(rate >= 0.9f)
				{
					num = 1 - ((rate - 0.9f) / 0.1f);
					alpha = num;
					_combo_num.transform.localScale = new Vector3(num, num, 1);
					_combo_text.transform.localScale = _combo_num.transform.localScale;
				}
				else
				{
					alpha = 1;
				}
				
				_combo_num.alpha = alpha;
				_combo_text.alpha = alpha;
			}
			else
			{
				_combo_time = 0;
				
				_combo_num.alpha = 0;
				_combo_text.alpha = 0;
			}
		}
		
		if(_score_time > 0)
		{
			float dt = Time.realtimeSinceStartup - _score_time;
			if(dt <= 1.2f)
			{
				float rate = dt / 1.2f;
				float num = 0;
				float alpha = 0;
				if(rate < 0)
				{
					rate = 0;
				}
				else if(rate > 1)
				{
					rate = 1;
				}
				
				// Same timeline as the combo popup, but only alpha is applied to the score label.
				if(rate <= 0.1f)
				{
					num = rate / 0.1f * 1.4f;
					alpha = rate / 0.1f;
					if(num > 1.2f)
					{
						num = 1.2f - (num - 1.2f);
					}
				}
				else if(rate >= 0.9f)
				{
					num = 1 - ((rate - 0.9f) / 0.1f);
					alpha = num;
				}
				else
				{
					alpha = 1;
				}
				
				score.alpha = alpha;
			}
			else
			{
				_score_time = 0;
				
				score.alpha = 0;
			}
		}
		
		if(_damage_time > 0)
		{
			_damage_time -= Define.DELTA_TIME * 2;
			//点滅
			int t = (int)(Time.realtimeSinceStartup * 1000);
			
			// Blinks between 0.4 and 0.8 alpha every 100 ms of real time.
			if (t % 200 >=0 && t % 200 < 100 )
			{			
				_image.alpha = 0.4f;
			}
			else
			{
				_image.alpha = 0.8f;
			}
			
			if(_damage_time <= 0)
			{
				_damage_time = 0;
			}
		}
		else
		{
			_image.alpha = 1;
		}
	}
}
