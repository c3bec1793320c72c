/*
 * One ranking row finds its frame, icon and three labels among its children by name substring. It
 * then writes name, score and rank text into them, with an ordinal suffix and a medal icon for the
 * top three.
 */
using UnityEngine;

/// <summary>
/// One row of the ranking. Start sets sample values only on a row that no call has set up yet;
/// SetData replaces them.
/// </summary>
public class RankData : MonoBehaviour
{
	private string m_user_name;
	private int m_rank;
	private int m_score;
	
	private UISprite m_fram;
	private UISprite m_icon;
	
	private UILabel m_rank_lab;
	private UILabel m_name_lab;
	private UILabel m_score_lab;
	
	void Start ()
	{
		if(m_fram == null)
		{
			m_user_name = "404abc";
			m_rank = 0;
			m_score = 987654321;
		}
		
		Init();
	}
	
	void Init ()
	{
		// Lookup runs while no child sprite with "frame" in its name has been found, so every
		// public call may retry it.
		if(m_fram == null)
		{
			UISprite[] sprites = GetComponentsInChildren<UISprite>();
			
			UILabel[] labels = GetComponentsInChildren<UILabel>();
			
			foreach(UISprite s in sprites)
			{
				if(s.name.IndexOf("frame") != -1)
				{
					m_fram = s;
				}
				else if(s.name.IndexOf("icon") != -1)
				{
					m_icon = s;
				}
			}
			
			foreach(UILabel l in labels)
			{
				// "rank" is tested first, so a label whose name holds both "rank" and "name"
				// becomes the rank label.
				if(l.name.IndexOf("rank") != -1)
				{
					m_rank_lab = l;
				}
				else if(l.name.IndexOf("name") != -1)
				{
					m_name_lab = l;
				}
				else if(l.name.IndexOf("score") != -1)
				{
					m_score_lab = l;
				}
			}
		}
	}
	
	public void SetEnabled(bool is_enabled)
	{
		Init();
		
		m_fram.enabled = is_enabled;
		m_icon.enabled = is_enabled;
		
		m_rank_lab.enabled = is_enabled;
		m_name_lab.enabled = is_enabled;
		m_score_lab.enabled = is_enabled;
	}
	
	public void SetData(string name, int score)
	{
		Init();
		
		m_user_name = name;
		m_score = score;
		
		m_name_lab.text = m_user_name;
		m_score_lab.text = "" + ShareFunc.ConverNumber(score, 0) + "Pts";
	}
	
	public void SetRank(int rank)
	{
		Init();
		
		m_rank = rank;
		
		// Ranks 1–3 get "st", "nd" and "rd" with a matching medal. Any other value gets "th" and
		// hides the icon, e.g. 4 shows "4th", until SetEnabled(true) shows it again.
		string surfixx = "th";
		switch(m_rank)
		{
			case 1: surfixx = "st"; m_icon.spriteName = "ranking1st"; break;
			case 2: surfixx = "nd"; m_icon.spriteName = "ranking2nd"; break;
			case 3: surfixx = "rd"; m_icon.spriteName = "ranking3rd"; break;
			default: m_icon.enabled = false; break;
		}
		
		m_rank_lab.text = "" + m_rank + surfixx;
	}
	
	public string user_name
	{
		get
		{
			return m_user_name;
		}
	}
	public int rank
	{
		get
		{
			return m_rank;
		}
	}
	public int score
	{
		get
		{
			return m_score;
		}
	}
}
