/*
 * Holds stage settings read from one map XML record in the same way as EnemyData, with absent tags
 * left at 0 or null. SettingEndlessData instead fills the numbers with random values whose
 * distance grows with count.
 */
using UnityEngine;
using System.Xml;

public class MapData {
	
	private bool   m_init         = false;
	private string m_name         = null;
	private string m_info         = null;
	private int    m_max_distance = 0;
	private int    m_interval     = 0;
	private int    m_lane         = 0;
	private int    m_pop_enemy    = 0;
	private int    m_pop_life     = 0;
	private int    m_pop_obj      = 0;
	private int    m_pop_null     = 0;
	
	public MapData(XmlNodeList data){
		
		m_init = false;
		if(data != null){
			m_init = true;
		}
		// A null list leaves the record uninitialised.
		if(!m_init){
			return;
		}
		
		foreach (XmlNode node in data){
			
			switch (node.Name){
				
			case "name":
				m_name = node.InnerText;
				break;
			
			case "info":
				m_info = node.InnerText;
				break;
			
			case "max":
				m_max_distance = int.Parse(node.InnerText);
				break;
			
			case "lane":
				m_lane = int.Parse(node.InnerText);
				break;
			
			case "interval":
				m_interval = int.Parse(node.InnerText);
				break;
			
			case "enemy":
				m_pop_enemy = int.Parse(node.InnerText);
				break;
			
			case "life":
				m_pop_life = int.Parse(node.InnerText);
				break;
			
			case "obj":
				m_pop_obj = int.Parse(node.InnerText);
				break;
			
			case "null":
				m_pop_null = int.Parse(node.InnerText);
				break;
			}

		}

	}
	
	public void SettingEndlessData(int count){
		
		int random = 0;

		if(count > 1){
			// Integer Random.Range excludes its maximum. Count 3 gives 2 to 199, plus 100, so 102
			// to 299; count 6 reaches up to 599 and is clamped to 500.
			m_max_distance = Define.STAGE_DISTANCE_MIN + Random.Range(count-1, 100*(count-1));
			if(m_max_distance > Define.STAGE_DISTANCE_MAX){
				m_max_distance = Define.STAGE_DISTANCE_MAX;
			}
			// Lengths ending in 90 to 99 are pushed up by 10, so 195 becomes 205.
			if((m_max_distance % 100) >= 90){
				m_max_distance += 10;
			}

			// Clamped again because that push can pass the maximum, for example 495 becoming 505.
			if(m_max_distance > Define.STAGE_DISTANCE_MAX){
				m_max_distance = Define.STAGE_DISTANCE_MAX;
			}
			
			// The values 0 to 29 taken modulo 3, plus 1, give 1, 2 and 3 ten times each, so 2, 4
			// and 6 lanes are equally likely.
			random = (Random.Range(0, 30) % 3) + 1;

			switch(random){
			case 1:
				m_lane = 2;
				break;
			case 2:
				m_lane = 4;
				break;
			case 3:
				m_lane = 6;
				break;
			}
			
			m_interval   = Random.Range(3, 8);
			m_pop_enemy  = Random.Range(1, 5);
			m_pop_life   = Random.Range(0, 4);
			m_pop_obj    = Random.Range(0, 5);
			m_pop_null   = Random.Range(0, 5);
		}
		else{
			m_max_distance = Define.STAGE_DISTANCE_MIN;
			// Random.Range(2, 3) can only return 2, so this branch always sets 4 lanes. Its life,
			// obj and null counts also start at 1 instead of 0.
			random = Random.Range(2, 3);

			switch(random){
			case 1:
				m_lane = 2;
				break;
			case 2:
				m_lane = 4;
				break;
			case 3:
				m_lane = 6;
				break;
			}
			
			m_interval   = Random.Range(3, 8);
			m_pop_enemy  = Random.Range(1, 5);
			m_pop_life   = Random.Range(1, 4);
			m_pop_obj    = Random.Range(1, 5);
			m_pop_null   = Random.Range(1, 5);
		}	

	}
	
	public string name{
		get{ return m_name; }
	}
	
	public string info{
		get{ return m_info; }
	}
	
	public int max{
		get{ return m_max_distance; }
	}
	
	public int lane{
		get{ return m_lane; }
	}

	public int interval{
		get{ return m_interval; }
	}

	public int pop_enemy{
		get{ return m_pop_enemy; }
	}
	
	public int pop_life{
		get{ return m_pop_life; }
	}
	
	public int pop_obj{
		get{ return m_pop_obj; }
	}
	
	public int pop_null{
		get{ return m_pop_null; }
	}

}
