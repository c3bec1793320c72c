/*
 * Drag-scrolls a column of RankData rows. OnPress records the pointer y. While pressed, Update
 * moves every row by the pointer delta and builds momentum in m_move_add. After release it keeps
 * moving by the decaying momentum. The total offset stays within 0..5346. SettingList must run
 * first to collect the rows and collider.
 */
using UnityEngine;

public class RankingList : MonoBehaviour
{
	/// <summary>
	/// While pressed, used both as the per-frame decay fraction of momentum and as the threshold
	/// below which it stops.
	/// </summary>
	public const float RESITANCE_PRESSED = 0.5f;
	public const float RESITANCE_RELEASE = 0.2f;
	
	private bool mIsPressed;
	
	private float m_old_pos_y;
	private float m_current_pos_y;
	
	private float m_release_pos_y;
	private float m_move;
	private float m_move_add;
	/// <summary>
	/// Accumulated scroll offset; every move is trimmed so it stays in 0..5346.
	/// </summary>
	private float m_move_total;
	
	private BoxCollider m_box_collider;
	
	private RankData[] m_rank_datas = null;
		
	public bool SettingList ()
	{
		m_rank_datas = GetComponentsInChildren<RankData>();
		
		m_box_collider = GetComponentInChildren<BoxCollider>();
		
		m_move_total = 0;
		m_move_add = 0;
		
		// The lookup gives an empty array, not null, when the list has no rows.
		if(m_rank_datas == null || m_rank_datas.Length == 0)
		{
			return false;
		}
		
		return true;
	}
		
	public void SetEnabled(bool is_enabled)
	{
		if(m_box_collider != null)
		{
			m_box_collider.enabled = is_enabled;
		}
	}
	
	void OnPress (bool isPressed) 
	{
		mIsPressed = isPressed;
		
		if(isPressed)
		{
			m_old_pos_y = Input.mousePosition.y;
		}
		else
		{
			m_release_pos_y = Input.mousePosition.y;
			
			m_move = m_release_pos_y - m_old_pos_y;
		}
	}
	
	void Update()
	{
		if(mIsPressed)
		{
			m_current_pos_y = Input.mousePosition.y;
			
			if(m_move_add != 0)
			{
				
				m_move_add = m_move_add - (m_move_add * RESITANCE_PRESSED);
				
				if(Mathf.Abs(m_move_add) < RESITANCE_PRESSED)
				{
					m_move_add = 0;
				}
			}
			
			// Deltas of 1 pixel or less are ignored without resetting m_old_pos_y, so slow drags
			// accumulate until they exceed 1.
			if(Mathf.Abs(m_current_pos_y - m_old_pos_y) > 1.0f)
			{
				m_move = m_current_pos_y - m_old_pos_y;
				
				float distance_old = m_move_total;
				m_move_total = m_move_total + m_move;
				
				// Trims the move to land exactly on the bound: total 10 with move −30 becomes move
				// −10 and total 0.
				if(m_move_total < 0)
				{
					m_move = distance_old * -1;
					
					m_move_total = distance_old + m_move;
				}
				else if(m_move_total > 5346)//最大
				{
					m_move = 5346 - distance_old;
					
					m_move_total =  distance_old + m_move;
				}
				
				// Moves in the same direction add to momentum; a reversal restarts momentum from
				// this move alone.
				if( (m_move_add >= 0 && m_move > 0) || (m_move_add <= 0 && m_move < 0))
				{
					m_move_add = m_move_add + (m_move * (1.0f + 0.0f));
				}
				else if(m_move_add != 0)
				{
					m_move_add = 0;
					m_move_add = m_move_add + (m_move * (1.0f + 0.0f));
				}
				
				m_old_pos_y = m_current_pos_y;
				
				if(m_rank_datas != null)
				{
					foreach (RankData r in m_rank_datas)
					{
						r.transform.position = new Vector3(r.transform.position.x, r.transform.position.y + (m_move / Define.RATE), r.transform.position.z);
					}
				}
			}
		}
		else
		{
			if(m_move_add != 0)
			{
				// After release, momentum shrinks by a fixed fraction each frame, and scrolling
				// stops once it falls under 0.5.
				m_move_add = m_move_add - (m_move_add * Define.RANKING_FLICK_RESITANCE_RELEASE);
				
				if(Mathf.Abs(m_move_add) < 0.5f)
				{
					m_move_add = 0;
				}
				else
				{
					m_move = m_move_add;
				
					float distance_old = m_move_total;
					m_move_total = m_move_total + m_move;
					
					if(m_move_total < 0)//最小
					{
						m_move = distance_old * -1;
						
						m_move_total = distance_old + m_move;
					}
					else if(m_move_total > 5346)//最大
					{
						m_move = 5346 - distance_old;
						
						m_move_total =  distance_old + m_move;
					}
					
					if(m_rank_datas != null)
					{
						foreach (RankData r in m_rank_datas)
						{
							r.transform.position = new Vector3(r.transform.position.x, r.transform.position.y + (m_move / Define.RATE), r.transform.position.z);
						}
					}
				}
			}
		}
	}
}
