/*
 * Builds a resizable nine-slice window from child UISprite parts found by name, with a close
 * button, a clipped display panel of stacked text labels, and drag scrolling. Init caches the
 * parts once; SetSize and SetScale lay out corners, edges and center around the root for a size in
 * pixels, dividing by Define.RATE to get world units. SetEnabled shows or hides everything either
 * at once or by starting a pop animation that Update advances over EFFECT_TIME seconds, and a
 * pop-up reveals the close button and labels only when it finishes. Update also scrolls the labels
 * while the pointer drags and with inertia after release, keeping the scrolled total between zero
 * and m_move_max.
 */
using UnityEngine;
public class WindowWideUse : MonoBehaviour {
	public const int EFFECT_TYPE_NONE = 0;
	public const int EFFECT_TYPE_POP = 1;
	const float KARI_RATE = 1.0f;
	const int TYPE_NONE = 0;
	const int TYPE_POP_UP = 1;
	const int TYPE_POP_DWON = 2;
	public const float EFFECT_TIME = 0.25f;
	public float sprite_size = 96f;
	public float window_width = 500f;
	public float window_height = 800f;



	public float close_btn_size = 85f;
	/// <summary>
	/// Scales the close button's offset from the root. With window width 500 and close_btn_size 85,
	/// the offset is (500 - 85 - 20) * 0.5 = 197.5 pixels times this rate: 1 puts it at the right,
	/// -1 at the left, 0 in the middle.
	/// </summary>
	public float close_btn_pos_x_rate;
	public float close_btn_pos_y_rate;

	public float display_area_width = 480f;
	public float display_area_height = 780f;
	public float display_area_center_x;
	public float display_area_center_y;
	public UILabel label_prefab;
	public UIPanel display_area;
	public bool close_app_end;

/***********************************************/
//ローカル変数
	private bool m_enabled = false;

	/// <summary>
	/// CloseWindow compares this against the EFFECT_TYPE_ constants. TYPE_POP_UP has the same value
	/// as EFFECT_TYPE_POP, so a window opened with a pop also closes with one, while TYPE_POP_DWON
	/// (2) falls to the default close with no effect.
	/// </summary>
	private int m_effect;
	/// <summary>
	/// Seconds since the pop animation started. Any positive value means an animation is running
	/// and zero means idle, which is why animations start at 0.001.
	/// </summary>
	private float m_effect_time;

	private float m_width;
	private float m_height;
	private float m_scale_x;
	private float m_scale_y;

	BoxCollider m_bc;
	UIImageButton m_close;
	UISprite[] m_parts;
	UISprite m_tl;
	UISprite m_tm;
	UISprite m_tr;
	UISprite m_bl;
	UISprite m_bm;
	UISprite m_br;
	UISprite m_lm;
	UISprite m_rm;
	UISprite m_bg;
	UISprite m_center;
	UISprite m_scroll_up;
	UISprite m_scroll_dwon;


bool mIsPressed;
	float m_old_pos_y;
	float m_current_pos_y;
	float m_release_pos_y;
	float m_move;
	float m_move_add;
	/// <summary>
	/// m_move_total is how far the labels have scrolled in pixels, kept within 0 to m_move_max;
	/// m_move_add is the inertia speed carried from frame to frame.
	/// </summary>
	float m_move_total;
	/// <summary>
	/// Start sets this to 0, so CreateLabel must run after Start for scrolling to take effect.
	/// </summary>
	float m_move_max;
/************************************************/
	void Start ()
	{
		Init();
		m_effect = EFFECT_TYPE_NONE;
		SetSize(m_width,m_height);
		SetEnabled(false,EFFECT_TYPE_NONE);
		m_move_max = 0f;
	}
	/// <summary>
	/// Returns false for an index out of range, or before CreateLabel has run.
	/// </summary>
	public bool SetLabel(string label_text,int label_index){
		if(m_text_labls != null
		   && m_text_labls.Length > label_index
		   && label_index >= 0
		   ){
			m_text_labls[label_index].text = label_text;
			return true;
		}
		return false;
	}
	UILabel[] m_text_labls;
	/// <summary>
	/// Works only once: later calls return false while labels exist. Each non-empty string gets a
	/// label 40 pixels below the previous slot; a null or empty entry still advances index and
	/// leaves a gap. For a display height of 780 with 20 entries, the last slot is 760 pixels down,
	/// which reaches past 700, so m_move_max becomes 60.
	/// </summary>
	public bool CreateLabel(string[] label_text,float init_y){
		if(m_text_labls == null){
			UILabel temp_label;
			int index = 0;
			float add_y = 0f;
			foreach(string l in label_text){
				if(l != null && l != string.Empty){
					add_y = 40f*index;
					temp_label = (UILabel)Object.Instantiate(label_prefab,
					                                         new Vector3(0,((init_y - add_y)/Define.RATE),display_area.transform.position.z),
					                                         Quaternion.identity);
					temp_label.transform.localScale = new Vector3(1.0f/Define.RATE,1.0f/Define.RATE,1.0f/Define.RATE);
					temp_label.transform.parent = display_area.transform;
					temp_label.text = l;
					if(add_y >= (display_area_height - 80)){
						m_move_max = add_y - (display_area_height - 80);
					}
				}
				index++;

			}
			// Collects every UILabel under the display area, including any that were already
			// there.
			m_text_labls = display_area.GetComponentsInChildren<UILabel>();
			return  true;
			}
		return false;
	}
	/// <summary>
	/// Parts are cached only while m_parts is null and the collider only while m_bc is null, so
	/// SetEnabled can call this every time without repeating the setup.
	/// </summary>
	void Init()
	{
		if(m_parts == null){
			m_close = GetComponentInChildren<UIImageButton>();
			m_close.enabled = false;
			m_height = window_height;
			m_width = window_width;
			m_parts = gameObject.GetComponentsInChildren<UISprite>();
			Vector3 root_pos = transform.position;
			foreach(UISprite sp in m_parts){
				sp.enabled = false;
				// Matching is by substring, in this order, so a name containing "center" is taken
				// before any later test; bottom parts are told apart by a second substring test.
				if(sp.name.IndexOf("center") != -1){
					m_center = sp;

				}else if(sp.name.IndexOf("left_middle") != -1){
					m_lm = sp;

				}else if(sp.name.IndexOf("right_middle") != -1){
					m_rm = sp;

				}else if(sp.name.IndexOf("top_left") != -1){
					m_tl = sp;

				}else if(sp.name.IndexOf("top_middle") != -1){
					m_tm = sp;

				}else if(sp.name.IndexOf("top_right") != -1){
					m_tr = sp;

				}else if(sp.name.IndexOf("bottom") != -1){
					if(sp.name.IndexOf("left") != -1){
						m_bl = sp;
					}else if(sp.name.IndexOf("middle") != -1){
						m_bm = sp;
					}else if(sp.name.IndexOf("right") != -1){
						m_br = sp;
					}else {

					}
				}else if(sp.name.IndexOf("scroll_up") != -1){
					m_scroll_up = sp;
					// Scroll arrows sit at the right edge of the display area, 45 percent of its
					// height above and below display_area_center_y.
					m_scroll_up.transform.position = new Vector3(root_pos.x+((display_area_width*0.5f)/Define.RATE),root_pos.y+(((display_area_center_y + display_area_height*0.45f))/Define.RATE),root_pos.z);


				}else if(sp.name.IndexOf("scroll_dwon") != -1) {
					m_scroll_dwon = sp;	
					m_scroll_dwon.transform.position = new Vector3(root_pos.x+((display_area_width*0.5f)/Define.RATE),root_pos.y+(((display_area_center_y - display_area_height*0.45f))/Define.RATE),root_pos.z);

				}else if(sp.name.IndexOf("bg") != -1) {
					m_bg = sp;	
					// Places the background 3 pixels further along z than the root.
					m_bg.transform.position = new Vector3(root_pos.x,root_pos.y,root_pos.z+(3/Define.RATE));


				}else {

				}
			}
		}
		if(m_bc == null){
			m_bc = GetComponentInChildren<BoxCollider>();
			// The collider is sized from the stored window size; SetSize keeps it in step.
			m_bc.size = new Vector3(m_width,m_height,1f);
			m_bc.enabled = false;
		}

	}
	public void CloseWindow(){
		if(close_app_end){
			Application.Quit();
		}else{
			switch(m_effect){
			case EFFECT_TYPE_NONE:
				SetEnabled(false,EFFECT_TYPE_NONE);
				break;
			case EFFECT_TYPE_POP:
				SetEnabled(false,EFFECT_TYPE_POP);
				break;
			default:
				SetEnabled(false,EFFECT_TYPE_NONE);
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Calls Init first, so the parts exist even before Start. With no effect, parts are shown or
	/// hidden at once at full size. With a pop, every part stays enabled: opening starts from scale
	/// 0 and alpha 0, closing starts from full size, and Update hides the parts when the pop-down
	/// ends. The close button and labels appear here only when opening without a pop.
	/// </summary>
	public void SetEnabled(bool set_enabled,int effect){
		Init();
		m_enabled = set_enabled;
		m_bc.enabled = set_enabled;
		BoxCollider temp_bc = m_bg.GetComponentInChildren<BoxCollider>();
		temp_bc.enabled = set_enabled;
		UpdateDisplayArea();
		switch(effect){
		case EFFECT_TYPE_NONE:
			m_effect = TYPE_NONE;
			// Full size again, also after a pop-down left the parts at its enlarged end state.
			SetScale(1f,1f);
			foreach(UISprite sp in m_parts){
				sp.enabled = set_enabled;
			}
			SetWindowAlpha(1.0f);
			break;
		case EFFECT_TYPE_POP:
			// m_enabled was just set from set_enabled, so this picks the direction of the pop.
			if(m_enabled){
				SetWindowAlpha(0.0f);
				m_effect = TYPE_POP_UP;
				m_effect_time = 0.001f;
				m_scale_x = 0f;
				m_scale_y = 0f;
			}else{
				SetWindowAlpha(1.0f);
				m_effect = TYPE_POP_DWON;
				m_effect_time = 0.001f;
				m_scale_x = 1f;
				m_scale_y = 1f;
			}
			SetScale(m_scale_x,m_scale_y);
			foreach(UISprite sp in m_parts){
				sp.enabled = true;
			}
			break;
		default:
			m_effect = TYPE_NONE;
			foreach(UISprite sp in m_parts){
				sp.enabled = set_enabled;
			}
			SetWindowAlpha(1.0f);
			break;
		}
		// Arrows are hidden here; Update turns them back on once no animation is running and the
		// window is enabled.
		m_scroll_up.enabled = false;
		m_scroll_dwon.enabled = false;
		if(set_enabled){
			if(effect == EFFECT_TYPE_POP){
				m_close.enabled = false;
				UISprite temp_sprite = m_close.GetComponentInChildren<UISprite>();
				temp_sprite.enabled = false;
				BoxCollider temp_btn_bc = m_close.GetComponentInChildren<BoxCollider>();
				temp_btn_bc.enabled = false;
				display_area.enabled = false;
				if(m_text_labls != null){
					foreach(UILabel l in m_text_labls){
						l.enabled = false;

					}
				}
			}else{
				UpdateClosePos();
				m_close.enabled = true;
				UISprite temp_sprite = m_close.GetComponentInChildren<UISprite>();
				temp_sprite.enabled = true;
				BoxCollider temp_btn_bc = m_close.GetComponentInChildren<BoxCollider>();
				temp_btn_bc.enabled = true;
				display_area.enabled = true;
				if(m_text_labls != null){
					foreach(UILabel l in m_text_labls){
						l.enabled = true;
						
					}
				}
			}
		}else{
			m_close.enabled = false;
			UISprite temp_sprite = m_close.GetComponentInChildren<UISprite>();
			temp_sprite.enabled = false;
			BoxCollider temp_btn_bc = m_close.GetComponentInChildren<BoxCollider>();
			temp_btn_bc.enabled = false;
			display_area.enabled = set_enabled;
			if(m_text_labls != null){
				foreach(UILabel l in m_text_labls){
					l.enabled = set_enabled;
					
				}
			}
		}
	}

	/// <summary>
	/// Corner sprites stay at sprite_size below twice that size they shrink, and above it the edge
	/// and center pieces stretch to cover the extra length. With sprite_size 96 and width 500,
	/// w_rate stays 1 and wide_use_width is 500 - 192 = 308, so the top and bottom edges scale to
	/// 160.16 and the corners sit 48 + 154 = 202 pixels left and right of the root.
	/// </summary>
	void SetSizeWindow(float width,float height){
		float w_rate = 1f;
		float h_rate = 1f;
		float wide_use_width = 0f;
		float wide_use_height = 0f;
		if(width < sprite_size*2){
			w_rate = width / (sprite_size*2);
		}
		if(height < sprite_size*2){
			h_rate = height / (sprite_size*2);
		}
		if(width > sprite_size*2){
			wide_use_width = width - (sprite_size*2);
		}
		if(height > sprite_size*2){
			wide_use_height = height - (sprite_size*2);
		}		
		
		m_tl.transform.localScale = new Vector3(w_rate,h_rate,1f);
		m_tr.transform.localScale = new Vector3(w_rate,h_rate,1f);
		m_bl.transform.localScale = new Vector3(w_rate,h_rate,1f);
		m_br.transform.localScale = new Vector3(w_rate,h_rate,1f);
		m_tm.transform.localScale = new Vector3(wide_use_width*0.52f,h_rate,1f);
		m_bm.transform.localScale = new Vector3(wide_use_width*0.52f,h_rate,1f);
		m_lm.transform.localScale = new Vector3(w_rate,wide_use_height*0.52f,1f);
		m_rm.transform.localScale = new Vector3(w_rate,wide_use_height*0.52f,1f);
		float center_use_width = wide_use_width*0.5f;
		float center_use_height = wide_use_height*0.5f;
		// Keeps the center from collapsing at small sizes. With width 150, which is under 192,
		// w_rate is 150 / 192, about 0.78, wide_use_width is 0, and the center width is held at 1
		// * 1.1.
		if(center_use_width < 1f)
			center_use_width = 1f;
		if(center_use_height < 1f)
			center_use_height = 1f;
		m_center.transform.localScale = new Vector3(center_use_width*1.1f,center_use_height*1.1f,1f);
		
		Vector3 root_pos = transform.position;
		// The root in pixels, so the corners below convert root and offset to world units together.
		Vector3 temp_pos = new Vector3(root_pos.x*Define.RATE,root_pos.y*Define.RATE,1f);
		
		
		float w_offset = 0;
		float h_offset = 0;
		
		w_offset = ((sprite_size*0.5f) * w_rate) + ((wide_use_width*0.5f)*1f);
		h_offset = ((sprite_size*0.5f) * h_rate) + ((wide_use_height*0.5f)*1f);
		m_tl.transform.position = new Vector3( (temp_pos.x-w_offset)/Define.RATE,(temp_pos.y+h_offset)/Define.RATE,root_pos.z);
		m_tr.transform.position = new Vector3( (temp_pos.x+w_offset)/Define.RATE,(temp_pos.y+h_offset)/Define.RATE,root_pos.z);
		m_bl.transform.position = new Vector3( (temp_pos.x-w_offset)/Define.RATE,(temp_pos.y-h_offset)/Define.RATE,root_pos.z);
		m_br.transform.position = new Vector3( (temp_pos.x+w_offset)/Define.RATE,(temp_pos.y-h_offset)/Define.RATE,root_pos.z);
		// Edge pieces take their y (or x) from the corners, so the corners must be placed first.
		m_tm.transform.position = new Vector3( root_pos.x+((wide_use_width + 2)/Define.RATE*0.51f),m_tl.transform.position.y,root_pos.z);
		m_bm.transform.position = new Vector3( root_pos.x+((wide_use_width + 2)/Define.RATE*0.51f),m_bl.transform.position.y,root_pos.z);
		m_lm.transform.position = new Vector3( m_tl.transform.position.x,root_pos.y+((wide_use_height + 2)/Define.RATE*0.51f),root_pos.z);
		m_rm.transform.position = new Vector3( m_tr.transform.position.x,root_pos.y+((wide_use_height + 2)/Define.RATE*0.51f),root_pos.z);
		m_center.transform.position = new Vector3( root_pos.x+((wide_use_width + 1)/Define.RATE*0.51f),root_pos.y+((wide_use_height + 1)/Define.RATE*0.51f),root_pos.z);
	}
	/// <summary>
	/// Changes only the laid-out size, not m_width, m_height or the collider, so the animations can
	/// scale the window and the stored size is kept.
	/// </summary>
	public void SetScale(float scale_x,float scale_y){
		SetSizeWindow(m_width*scale_x,m_height*scale_y);
	}
	/// <summary>
	/// Uses m_bc, so Init must have run first.
	/// </summary>
	public void SetSize(float width,float height){
		m_width = width;
		m_height = height;
		m_bc.size = new Vector3(m_width,m_height,1f);

		SetSizeWindow(m_width,m_height);
	}

	public bool IsEnabled(){
		return m_enabled;
	}
	/// <summary>
	/// Alpha is clamped to 0 to 1, and a part named exactly "bg" gets half of it; for example 0.75
	/// gives the background 0.375.
	/// </summary>
	void SetWindowAlpha(float alpha){
		if(alpha < 0f){
			alpha = 0f;
		}else if(alpha > 1f){
			alpha = 1f;
		}
		foreach(UISprite sp in m_parts){
			sp.alpha = alpha;
			if(sp.name == "bg")
				sp.alpha = alpha/2f;
		}
	}
	
	void UpdateClosePos(){
		Vector3 root_pos = transform.position;
		float o_x = ((m_width - close_btn_size - 20f)*0.5f)*close_btn_pos_x_rate;
		float o_y = ((m_height - close_btn_size - 20f)*0.5f)*close_btn_pos_y_rate;
		
		o_x = root_pos.x + (o_x/Define.RATE);
		o_y = root_pos.y + (o_y/Define.RATE);
		m_close.transform.position = new Vector3(o_x,o_y,m_close.transform.position.z);

	}
	/// <summary>
	/// Keeps the panel's clip offsets, sets its clip size to the display area size, and moves it to
	/// the display center relative to the root.
	/// </summary>
	void UpdateDisplayArea(){
		Vector3 root_pos = transform.position;
		float o_x = display_area_center_x;
		float o_y = display_area_center_y;
		
		o_x = root_pos.x + (o_x/Define.RATE);
		o_y = root_pos.y + (o_y/Define.RATE);
		display_area.clipRange = new Vector4(display_area.clipRange.x,display_area.clipRange.y,display_area_width,display_area_height);
		display_area.transform.position = new Vector3(o_x,o_y,display_area.transform.position.z);
		
		
	}
	void Update(){
		// Arrows show only while idle and enabled, and only in a direction that can still scroll:
		// up once scrolled past 0, down while short of m_move_max.
		if(m_effect_time <= 0f
		   &&　m_enabled
		   ){
			if(m_move_max > 0f){
				if(m_move_total > 0f){
					m_scroll_up.enabled = true;
				}else{
					m_scroll_up.enabled = false;
				}
				if(m_move_total < m_move_max){
					m_scroll_dwon.enabled = true;
				}else{
					m_scroll_dwon.enabled = false;
				}
			}else{
				m_scroll_dwon.enabled = false;
				m_scroll_up.enabled = false;
			}
		}

		if(m_effect_time > 0f){
			m_effect_time += Time.deltaTime;
			float timer_rate = m_effect_time/EFFECT_TIME;
			float effect_scale = 0;
			float effect_zoom = 0.1f;
			if(timer_rate < 0){
				timer_rate = 0;
			}else if(timer_rate > 1){
				timer_rate = 1;
			}
			switch(m_effect){
			case TYPE_NONE:
				
				break;
			case TYPE_POP_UP:
				
				SetWindowAlpha(timer_rate*1.5f);
				// Effect_scale rises as timer_rate * 1.2, overshoots to 1.1, then folds back: at
				// rate 0.5 it is 0.6, at rate 0.95 the raw 1.14 folds to 1.06, and at rate 1 it is
				// set to 1. The alpha reaches 1 at rate 2/3 because of the 1.5 factor and the
				// clamp.
				effect_scale = timer_rate*(1+(effect_zoom*2));
				if(effect_scale > 1+(effect_zoom*1)){
					effect_scale = 1+effect_zoom-(effect_scale-(1+effect_zoom));
				}
				if(timer_rate >= 1){
					effect_scale = 1;
				}
				m_scale_x = effect_scale;
				m_scale_y = effect_scale;
				SetScale(m_scale_x,m_scale_y);
				break;
			case TYPE_POP_DWON:
				SetWindowAlpha(1-(timer_rate*1.5f));
				// The pop-down grows the window toward 2.5 times its size while alpha falls to 0
				// at rate 2/3.
				effect_scale = 1+(timer_rate*1.5f);
				m_scale_x = effect_scale;
				m_scale_y = effect_scale;
				SetScale(m_scale_x,m_scale_y);
				break;
			default:
				break;
			}
			// Resetting the timer to 0 marks the animation finished. A pop-up then reveals the
			// labels and the close button, and a pop-down hides every part.
			if(m_effect_time >= EFFECT_TIME){
				m_effect_time = 0f;
				switch(m_effect){
				case TYPE_NONE:
					
					break;
				case TYPE_POP_UP:
					display_area.enabled = true;
					if(m_text_labls != null){
						foreach(UILabel l in m_text_labls){
							l.enabled = true;
							
						}
					}
					UpdateClosePos();
					m_close.enabled = true;
					UISprite temp_sprite = m_close.GetComponentInChildren<UISprite>();
					temp_sprite.enabled = true;
					BoxCollider temp_btn_bc = m_close.GetComponentInChildren<BoxCollider>();
					temp_btn_bc.enabled = true;
					
					break;
				case TYPE_POP_DWON:
					foreach(UISprite sp in m_parts){
						sp.enabled = false;
					}
					break;
				default:
					break;
				}
			}
		}
		
		// While pressed, the inertia halves each frame, and pointer movement of more than 1 pixel
		// since the last step scrolls the labels directly.
		if (mIsPressed )
		{		
			m_current_pos_y = Input.mousePosition.y;
			if(m_move_add != 0){
				m_move_add -= m_move_add*0.5f;
				if(Mathf.Abs(m_move_add) < 0.5f){
					m_move_add = 0f;
				}
			}
			if(Mathf.Abs(m_current_pos_y - m_old_pos_y) > 1){
				m_move = m_current_pos_y - m_old_pos_y;
				float o_total = m_move_total;
				m_move_total += m_move;
				// With total 10 and a move of -25, the total would be -15, so the move becomes -10
				// and the total 0; the labels move only as far as the range allows.
				if(m_move_total < 0f){
					m_move = o_total*-1f;
					m_move_total = o_total + m_move;
				}else if(m_move_total > m_move_max){
					m_move = m_move_max - o_total;
					m_move_total = o_total + m_move;
				}

				// A move in the same direction adds to the inertia; a reversal restarts it from
				// this frame's move.
				if((m_move_add >= 0 && m_move > 0) || (m_move_add <= 0 && m_move < 0)){
					m_move_add += (m_move*1f);
				}else if(m_move_add != 0){
					m_move_add = 0;
					m_move_add += (m_move*1f);
				}
				m_old_pos_y = m_current_pos_y;
				if(m_text_labls != null){
					foreach(UILabel l in m_text_labls){
						l.transform.position = new Vector3(l.transform.position.x,l.transform.position.y + m_move/Define.RATE,l.transform.position.z);

					}
				}
			}else{
			}
			
		}else{
			// After release, the inertia shrinks by 7.5 percent each frame (20 becomes 18.5) and
			// stops below 0.5 pixels; each remaining step moves the labels with the same clamp as
			// dragging.
			if(m_move_add != 0){
				m_move_add -= m_move_add*0.075f;
				if(Mathf.Abs(m_move_add) < 0.5f){
					m_move_add = 0f;
				}else{
					m_move = m_move_add;
					float o_total = m_move_total;
					m_move_total += m_move;
					if(m_move_total < 0f){
						m_move = o_total*-1f;
						m_move_total = o_total + m_move;
					}else if(m_move_total > m_move_max){
						m_move = m_move_max - o_total;
						m_move_total = o_total + m_move;
					}
					if(m_text_labls != null){
						foreach(UILabel l in m_text_labls){
							l.transform.position = new Vector3(l.transform.position.x,l.transform.position.y + m_move/Define.RATE,l.transform.position.z);

						}
					}
				}
			}
		}
		
	}
	/// <summary>
	/// A press records the starting pointer y that Update measures drag steps from.
	/// </summary>
	void OnPress(bool isPressed){
		mIsPressed = isPressed;
		if(isPressed){
			m_old_pos_y = Input.mousePosition.y;
		}else{
			m_release_pos_y = Input.mousePosition.y;
			m_move = m_release_pos_y - m_old_pos_y;
		}
	}
	
}
