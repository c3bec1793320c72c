/*
 * Pools EffectChip objects as children of this transform and hands them out for new effects.
 * CreateEffect rescans the children on every call, reuses the first chip whose use count is zero
 * or less, and instantiates one from the effect prefab when none is free. The chip is then
 * reparented, reset to unit scale, configured and linked to the game and its map. The overloads
 * call CreateEffect and then set depth or movement fields on the result. Reset and
 * deleteEfffectByName release chips by setting their use count to zero, which makes them eligible
 * for reuse.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {
	public GameManager game;
	public EffectChip effect;
	
	private int m_create_num;
	private EffectChip[] m_effects;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Reset(){
		m_effects = transform.GetComponentsInChildren<EffectChip>();
		if(m_effects != null){
			foreach(EffectChip e in m_effects){
				e.SetUse(0);
			}
		}
	}

	public EffectChip[] GetEffects(){
		m_effects = transform.GetComponentsInChildren<EffectChip>();
		return m_effects;
	}
	
	/// <summary>
	/// When tag is given, px and py are also stored as the chip's offsets from that transform.
	/// </summary>
	public EffectChip CreateEffect(int stage_id,string effect_name,int spd,int num,float px,float py,Transform tag,int loop){
		m_effects = transform.GetComponentsInChildren<EffectChip>();
		EffectChip ret = null;
		if(m_effects != null){
			foreach(EffectChip e in m_effects){
				if(e.GetUse() <= 0){
					ret = e;
					break;
				}
			}
		}else{
			m_create_num = 0;
		}
		
		if(ret == null){
			ret = (EffectChip)Instantiate(effect,new Vector3(0,0,0),Quaternion.identity);
		}
		UIAtlas temp_atlas = ret.GetSpriteAtlas();
		float temp_w = ret.transform.localScale.x;
		float temp_h = ret.transform.localScale.y;
		if(temp_atlas != null
		   && temp_atlas.GetSprite(effect_name + "_1") != null
		){
			 temp_w = temp_atlas.GetSprite(effect_name + "_1").width;
			temp_h = temp_atlas.GetSprite(effect_name + "_1").height;
		}

		// Parenting here makes a freshly instantiated chip appear in later GetComponentsInChildren
		// scans, so it joins the pool.
		ret.transform.parent = transform;		
		ret.transform.localScale = new Vector3(1f,1f,1f);
		
		ret.SetEffectData(stage_id,effect_name,spd,num,px,py,tag,loop);
		
		ret.map = game.GetMapManager();
		ret.game = game;
		if(tag != null){
			ret.offset_x = px;
			ret.offset_y = py;
		}
		// Rescanned so the array and count include a chip created above.
		m_effects = transform.GetComponentsInChildren<EffectChip>();
		m_create_num = m_effects.Length;
		return ret;
	}
	
	public EffectChip CreateEffect(int stage_id,string effect_name,int spd,int num,float px,float py,Transform tag,int loop,float offset_z){
		EffectChip ret = CreateEffect(stage_id,effect_name,spd,num,px,py,tag,loop);
		ret.offset_z = offset_z;
		return ret;
	}
	public EffectChip CreateEffectMove(int stage_id,string effect_name,int spd,int num,float px,float py,Transform tag,int loop,float offset_z
	                                   ,float offset_add_x,float offset_add_y,float move_rate_x,float move_rate_y,float move_x,float move_y){
		EffectChip ret = CreateEffect(stage_id,effect_name,spd,num,px,py,tag,loop);
		ret.offset_z = offset_z;
		ret.add_x = offset_add_x;
		ret.add_y = offset_add_y;
		ret.move_rate_x = move_rate_x;
		ret.move_rate_y = move_rate_y;
		ret.move_x = move_x;
		ret.move_y = move_y;
		return ret;
	}

	/// <summary>
	/// Uses the array from the last scan instead of rescanning. Any in-use chip whose sprite name
	/// contains effect_name as a substring is released, and the number released is returned; for
	/// example "hit" matches a sprite named "hit_3".
	/// </summary>
	public int deleteEfffectByName(string effect_name){
		int cnt = 0;
		
		if(m_effects != null){
			string name;
			foreach(EffectChip e in m_effects){
				if(e.GetUse() > 0){
					name = e.GetSpriteName();
					if(name.IndexOf(effect_name) != -1){
						e.SetUse(0);
						cnt++;
					}
				}
				
			}
		}
		
		return cnt;
	}
}
