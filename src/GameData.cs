/*
 * Loads saved progress and the sound setting from PlayerPrefs, and parses the map, enemy and
 * credit tables from XML text assets, all once in the constructor. ApplicationMainManager reaches
 * it through Singleton<GameData>.instance. Map and enemy rows become fresh MapData and EnemyData
 * objects on each request, and lookups outside a table return null.
 */
using UnityEngine;
using System.Xml;

public class GameData {

	private XmlNodeList m_map_dat    = null;
	private XmlNodeList m_enemy_dat  = null;
	private XmlNodeList m_credits_dat= null;
	private TextAsset   m_user_dat   = null;
	private int m_sound       = 0; 
	private bool m_first_play = false;
	private bool m_debug_guest= false;
	private int m_stage       = 6;

	public GameData(){

		m_debug_guest  = false;
		m_first_play   = false;
		// GetInt returns 0 for a key never saved, so 0 below means no saved value.
		m_stage        = PlayerPrefs.GetInt(Define.SAVE_DATA_STAGE);
		m_sound        = PlayerPrefs.GetInt(Define.SAVE_DATA_SOUND);
		TextAsset map  = (TextAsset)Resources.Load("Txt/map");
		TextAsset enemy= (TextAsset)Resources.Load("Txt/enemy");
		TextAsset credits = (TextAsset)Resources.Load("Txt/credits");

		// Sound is stored as 1 for on and 2 for off, which keeps 0 free to mean unset; a first run
		// saves 1.
		if(m_sound == 0){
			m_sound = 1;
			PlayerPrefs.SetInt(Define.SAVE_DATA_SOUND, m_sound);
		}

		// m_stage holds the first stage not yet cleared, so a fresh save starts at 1 and marks
		// first play.
		if(m_stage == 0){
			m_first_play = true;
			m_stage = 1;
		}

		XmlDocument map_xml = new XmlDocument();
		// Resources.Load returns null for a missing asset, and reading .text on it then throws, so
		// all three assets must exist.
		map_xml.LoadXml(map.text);
		// GetElementsByTagName collects every element named data at any depth, in document order.
		// The children of each one form one record.
		m_map_dat = map_xml.GetElementsByTagName("data");

		XmlDocument enemy_xml = new XmlDocument();
		enemy_xml.LoadXml(enemy.text);
		m_enemy_dat = enemy_xml.GetElementsByTagName("data");
		
		XmlDocument credits_xml = new XmlDocument();
		credits_xml.LoadXml(credits.text);
		m_credits_dat = credits_xml.GetElementsByTagName("data");
	}
	
	public MapData GetMapData(int index){
		
		MapData ret = null;
		XmlNodeList map_xml = this.GetMapXmlData(index);
		
		if(map_xml != null){
			ret = new MapData(map_xml);
		}
		
		return ret;
	}
	
	private XmlNodeList GetMapXmlData(int index){
		
		XmlNodeList ret = null;
		XmlNode map_node = null;

		// The index must lie between 0 and Count - 1; anything else yields null, and GetMapData
		// then returns null as well.
		if(m_map_dat != null && m_map_dat.Count > index && index >= 0){
			map_node = m_map_dat[index];
			ret = map_node.ChildNodes;
		}
		
		return ret;
	}
	
	public EnemyData GetEnemyData(int index){
		
		EnemyData ret = null;
		XmlNodeList enemy_xml = this.GetEnemyXmlData(index);
		
		if(enemy_xml != null){
			ret = new EnemyData(enemy_xml);
		}
		return ret;
	}

	public int GetEnemyMax(){
		
		int ret = 0;
		
		if(m_enemy_dat != null){
			ret = m_enemy_dat.Count;
		}
		
		return ret;
	}
	
	private XmlNodeList GetEnemyXmlData(int index){

		XmlNodeList ret = null;
		XmlNode enemy_node = null;
		
		if(m_enemy_dat != null && m_enemy_dat.Count > index && index >= 0){
			enemy_node = m_enemy_dat[index];
			ret = enemy_node.ChildNodes;
		}

		return ret;
	}

	/***********
	 * CREDITS *
	 ***********/

	public string GetCreditData(int index){
		
		string ret = string.Empty;

		// An out-of-range index returns null rather than the empty starting value, because that
		// value is replaced by this result.
		ret = this.GetCreditXmlData(index);
		
		return ret;
	}
	
	/// <summary>
	/// Returns null, not an empty array, when there are no credits.
	/// </summary>
	public string[] GetCreditDatas(){
		
		if(this.GetCreditMax() <= 0){
			return null;
		}
		
		string[] ret = new string[this.GetCreditMax()];
		int count = 0;
		
		foreach (XmlNode data in m_credits_dat){
			ret[count] = data.InnerText;
			count++;
		}
		
		return ret;
	}
	
	public int GetCreditMax(){

		int ret = 0;
		
		if(m_credits_dat != null){
			ret = m_credits_dat.Count;
		}
		
		return ret;
	}

	private string GetCreditXmlData(int index){
		
		string ret = null;
		XmlNode credits_node = null;

		if(m_credits_dat != null && m_credits_dat.Count > index && index >= 0){
			credits_node = m_credits_dat[index];
			ret = credits_node.InnerText;
		}
		
		return ret;
	}


	public bool GetFirstPlay(){
		return m_first_play;
	}
	
	public void SetFirstPlay(bool flag){
		m_first_play = flag;
	}
	
	public int GetCurrentClearStage(){
		return m_stage;
	}
	
	/// <summary>
	/// Only a stage at or beyond the current mark moves it forward. With m_stage 3, clearing 3
	/// saves 4 and returns true, while clearing 2 changes nothing and returns false.
	/// </summary>
	public bool SetCurrentClearStage(int stage_id){
		if(stage_id >= m_stage){
			m_first_play = false;
			m_stage = stage_id+1;
			PlayerPrefs.SetInt(Define.SAVE_DATA_STAGE, m_stage);
			return true;
		}
		return false;
	}
	
	public bool GetSoundFlag(){
		if(m_sound == 1){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Saves on every call and reports whether the stored value changed.
	/// </summary>
	public bool SetSoundFlag(bool sound_flag){

		bool is_change = false;

		if(sound_flag == true){
			if(m_sound != 1){
				is_change = true;
			}
			m_sound = 1;
		}
		else if (sound_flag == false){
			if(m_sound != 2){
				is_change = true;
			}
			m_sound = 2;
		}

		PlayerPrefs.SetInt(Define.SAVE_DATA_SOUND, m_sound);

		return is_change;
	}

	public bool GetDebugGuest(){
		return m_debug_guest;
	}

	public bool SetDebugGuest(bool debug_guest){
		// The flag is applied only when no network is reported; otherwise it is left unchanged and
		// false is returned.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			m_debug_guest = debug_guest;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Android only. Takes the current activity from UnityPlayer, builds an Intent for the named
	/// wall activity class, and starts it through Java calls.
	/// </summary>
	public static void SetAMoAdSdkWall(){
		
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass cls = new AndroidJavaClass("com.amoad.amoadsdk.AMoAdSdkWallActivity");
		AndroidJavaObject wallintent = new AndroidJavaObject("android.content.Intent",currentActivity, cls);
		currentActivity.Call("startActivity", wallintent);
	}
}
