/*
 * Holds one enemy definition read from the child elements of a single XML data node, as passed in
 * by GameData.GetEnemyData. Each value is exposed through a read-only property, and fields whose
 * tag is absent keep 0 or null.
 */
using UnityEngine;
using System.Xml;

public class EnemyData {

	private bool   m_init        = false;
	private string m_name        = null;
	private int    m_type        = 0;
	private int    m_image_index = 0;
	private int    m_atk         = 0;
	private int    m_create      = 0;
	private int    m_create_time = 0;
	private int    m_point       = 0;
	private int    m_stage       = 0;
	private int    m_loop_min    = 0;
	private int    m_loop_max    = 0;
	private int    m_pop         = 0;
	
	public EnemyData(XmlNodeList data){
		
		// m_init records whether a list was passed; a null list leaves the record uninitialised.
		m_init = false;
		if(data != null){
			m_init = true;
		}
		if(!m_init){
			return;
		}

		// Tags are matched by exact, case-sensitive name. Unknown tags are skipped, and a repeated
		// tag overwrites the earlier value.
		foreach (XmlNode node in data){

			switch (node.Name){
			
			case "name":
				m_name = node.InnerText;
				break;
			
			case "type":
				// int.Parse throws on text that is not a whole number, including an empty element,
				// so one bad value makes the whole constructor fail.
				m_type = int.Parse(node.InnerText);
				break;
			
			case "image_index":
				m_image_index = int.Parse(node.InnerText);
				break;
			
			case "atk":
				m_atk = int.Parse(node.InnerText);
				break;
			
			case "create":
				m_create = int.Parse(node.InnerText);
				break;

			case "create_time":
				m_create_time = int.Parse(node.InnerText);
				break;

			case "point":
				m_point = int.Parse(node.InnerText);
				break;
			
			case "stage":
				m_stage = int.Parse(node.InnerText);
				break;
			
			case "loop_min":
				m_loop_min = int.Parse(node.InnerText);
				break;
			
			case "loop_max":
				m_loop_max = int.Parse(node.InnerText);
				break;
			
			case "pop":
				m_pop = int.Parse(node.InnerText);
				break;
			}
		}
	}

	public string name{
		get{ return m_name; }
	}

	public int type{
		get{ return m_type; }
	}

	public int image_index{
		get{ return m_image_index; }
	}

	public int atk{
		get{ return m_atk; }
	}

	public int create{
		get{ return m_create; }
	}

	public int create_time{
		get{ return m_create_time; }
	}

	public int point{
		get{ return m_point; }
	}

	public int stage{
		get{ return m_stage; }
	}

	public int loop_min{
		get{ return m_loop_min; }
	}

	public int loop_max{
		get{ return m_loop_max; }
	}

	public int pop{
		get{ return m_pop; }
	}
	
}
