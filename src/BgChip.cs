/*
 * At start-up, fills a grid of set_x_num by set_y_num copies of the chip sprite under this object.
 * SetEnabled then shows or hides them all together.
 */
using UnityEngine;

public class BgChip : MonoBehaviour {

	public UISprite chip = null;

	public string bg_name = null;
	public int size_w = 0;
	public int size_h = 0;
	public int add_x = 0;
	public int add_y = 0;
	public int init_x = 0;
	public int init_y = 0;
	public int set_x_num = 0;
	public int set_y_num = 0;

	private UISprite[] m_chips = null;

	// Use this for initialization
	void Start () {

		int x = 0;
		int y = 0;
		float xx = 0.0f;
		float yy = 0.0f;
		UISprite spr = null;
		
		for(x=0; x<set_x_num; x++){
			for(y=0; y<set_y_num; y++){
	
				// Columns step right and rows step down from the init point, and each pixel offset
				// is divided by Define.RATE (490). For example, init_x 0, add_x 98 and x 2 give
				// 196 / 490 = 0.4.
				xx = (init_x + x*add_x) / Define.RATE;
				yy = (init_y - y*add_y) / Define.RATE;

				spr = (UISprite)Instantiate(chip, new Vector3(xx,yy,this.transform.position.z), Quaternion.identity);
				spr.spriteName = bg_name;
				spr.transform.parent = this.transform;
				spr.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}

		m_chips = this.GetComponentsInChildren<UISprite>();

	}

	/// <summary>
	/// Does nothing until Start has collected the sprites.
	/// </summary>
	public void SetEnabled(bool chip_enabled){
		if(m_chips != null){
			foreach (var s in m_chips) {
				s.enabled = chip_enabled;
			}
		}
	}

}
