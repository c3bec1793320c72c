/*
 * Plays a frame-by-frame sprite effect either at a map point or following a Transform, moving it
 * with a constant velocity plus a sine wobble and optionally fading it within each loop.
 * SetEffectData resets a reused chip and sets its frames, speed, loop count and target. Update
 * then advances a motion clock, positions the chip relative to the map scroll unless it follows a
 * target, and picks the frame "<name>_<n>". Once the requested number of loops has played, Update
 * switches the chip off with SetUse(0). A negative loop count repeats forever, and GetUse tells a
 * caller whether the chip is still active.
 */
using UnityEngine;

public class EffectChip : MonoBehaviour {


    public MapManager map;
    public GameManager game;

    //エフェクト表示オフセット
    public float offset_z = 0f;
    /// <summary>
    /// Offsets, velocities and wobble amplitudes are in distance units, which are divided by
    /// Define.RATE when written to the transform.
    /// </summary>
    public float offset_x = 0f;
    public float offset_y = 0f;

    //加算値
    public float add_x = 0f;
    public float add_y = 0f;

    //正弦移動加算
    public float move_rate_x = 0f;
    public float move_rate_y = 0f;
    public float move_x = 0f;
    public float move_y = 0f;

    //前後のフェードカット比
    public float fade_start_rate = 0f;
    /// <summary>
    /// These are the fractions of each loop over which alpha ramps up from 0 at the start or down
    /// to 0 at the end; a value of 0 turns that ramp off.
    /// </summary>
    public float fade_end_rate = 0f;

    private float m_distance_y;
    private float m_distance_x;

    private string m_effect_name;
    private int m_lost_count;
    private int m_alive;
    private UISprite m_img;
    private int m_stage_id;
    private int m_speed;
    private int m_num;
    private int m_one_speed;
    private int m_loop;
    private int m_loop_org;
    private int m_current_motion;
    private float m_motion_time;
    private int m_use = 1;
    private Transform m_target;


    // Use this for initialization
    void Start () {
        m_img = GetComponentInChildren<UISprite>();
        m_lost_count = 0;
        m_alive = 1;
        m_use = 1;
    }

    public UIAtlas GetSpriteAtlas() {
        if (m_img == null)
        {
            m_img = GetComponentInChildren<UISprite>();
        }
        return m_img.atlas;
    }
    public void SetSpriteName(string sprite_name) {
        if (m_img == null)
        {
            m_img = GetComponentInChildren<UISprite>();
        }
        m_img.spriteName = sprite_name;
    }
    public string GetSpriteName() {
        if (m_img == null)
        {
            m_img = GetComponentInChildren<UISprite>();
        }
        return m_img.spriteName;
    }

        //エフェクトを生成
        public void SetEffectData(int stage_id, string effect_name , int spd, int num, float px, float py, Transform tag,int loop) {
        //スプライト情報
        if (m_img == null)
        {
            m_img = GetComponentInChildren<UISprite>();
        }
        m_img.alpha = 1f;

        //初期値系を明示的に初期化を行う
        this.offset_z = 0.0f;
        this.offset_x = 0.0f;
        this.offset_y = 0.0f;
        this.add_x = 0.0f;
        this.add_y = 0.0f;
        this.move_rate_x = 0.0f;
        this.move_rate_y = 0.0f;
        this.move_x = 0.0f;
        this.move_y = 0.0f;
        this.fade_start_rate = 0.0f;
        this.fade_end_rate = 0.0f;

        if (fade_start_rate > 0f)
        {
            m_img.alpha = 1f;
        }

        SetUse(1);
        m_lost_count = 0;
        m_alive = 1;
        m_motion_time = 0f;
        m_current_motion = 1;
        offset_x = 0f;
        // A default vertical offset of -30 replaces the zero set above.
        offset_y = -30f;

        m_stage_id = stage_id;
        m_target = tag;
        m_loop_org = loop;
        m_loop = loop;
        m_speed = spd;
        m_num = num;
        // This is the time per frame in whole milliseconds. Integer division means spd 500 with
        // num 3 gives 166, and num must be non-zero.
        m_one_speed = spd / num;
        m_effect_name = effect_name;
        m_img.spriteName = m_effect_name + "_" + m_current_motion;

        // "effect_zzz" is drawn at half scale. Every other effect is set back to full scale,
        // because a reused chip may still carry the half scale.
        if (m_effect_name == "effect_zzz")
        {
            m_img.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
        else
        {
            m_img.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        

        m_distance_y = py;
        m_distance_x = px;
        // With a target, px and py are ignored and the chip starts at the target's position scaled
        // by Define.RATE.
        if (m_target != null) {
            //軸
            m_distance_x = m_target.position.x * Define.RATE;
            m_distance_y = m_target.position.y * Define.RATE;
        }
        transform.position = new Vector3(m_distance_x / Define.RATE, m_distance_y / Define.RATE, this.transform.parent.transform.position.z + offset_z/Define.RATE);
       
    }

    public int GetAlive() {
        return m_alive;
    }
    public float GetCurrentDistance()
    {
        // Returns the chip's distance measured from MAP_INIT_MIN, the same measure the enemy and
        // item classes use.
        return (m_distance_y - Define.MAP_INIT_MIN);
    }

    public void SetUse(int use)
    {
        m_use = use;
        if (m_use > 0)
        {
            m_img.enabled = true;
        }
        else
        {
            m_img.enabled = false;
        }
    }
    public int GetUse()
    {
        return m_use;
    }
    public void SetVisible(bool visible) {
        m_img.enabled = visible;
    }
	
	// Update is called once per frame
	void Update () {
        // A chip switched off with SetUse(0) stops completely and keeps its last frame and
        // position.
        if (m_use <= 0)
        {
            return;
        }
        //生存時間が終わっていたら処理しない
        if (m_alive <= 0)
        {
            return;
        }
        bool in_range = false;
        //モーション
        long ms;
        long ms_pre;
        // Time is tracked in whole milliseconds before and after the step, so velocity movement
        // uses the truncated millisecond difference rather than DELTA_TIME itself.
        ms_pre = ms = (long)(m_motion_time * 1000f);
        long diff_ms = 0;
        float add_move_x = 0f;
        float add_move_y = 0f;
        float draw_y = 0f;
        //移動時間を加算
        m_motion_time += Define.DELTA_TIME;
        ms = (long)(m_motion_time * 1000f);
        //差分時間(ms)
        diff_ms = ms - ms_pre;
        //時間当たりの移動
        //算出
        if ((add_x != 0f) || (add_y != 0f) || (move_rate_x != 0f) || (move_rate_y != 0f)) {
            float sec = diff_ms / 1000f;
            //移動
            if (add_x != 0f || add_y != 0f) {
                offset_x += add_x * sec;
                offset_y += add_y * sec;
            }
            //正弦移動
            if (move_rate_x != 0f || move_rate_y != 0f) {
                // The wobble is a sine of the total motion time rather than an accumulated value,
                // so it stays within ±move_x and ±move_y around the path.
                add_move_x = Mathf.Sin(m_motion_time * move_rate_x) * move_x;
                add_move_y = Mathf.Sin(m_motion_time * move_rate_y) * move_y;
            }
        }
        

        float map_pos = 0;
        if (map) {
            map_pos = map.GetCurrentDistance();
        }

        // A followed target replaces the stored position every frame and sets the map offset to 0,
        // so the chip is placed in the target's own coordinates.
        if (m_target != null)
        {
            //軸
            m_distance_x = m_target.position.x * Define.RATE;
            m_distance_y = m_target.position.y * Define.RATE;
            map_pos = 0;
        }

        draw_y = (m_distance_y - map_pos + offset_y) + add_move_y;

        // Outside ±528 of the scroll position, the transform and the frame are not updated, but
        // the clock and loop counting keep running.
        if (draw_y > -528 && draw_y < 528)
        {
            in_range = true;
        }
        if (in_range) { 
            transform.position = new Vector3((m_distance_x + offset_x + add_move_x) / Define.RATE, draw_y / Define.RATE, this.transform.parent.transform.position.z + offset_z/Define.RATE);
        }

        ///////////////////////////////////////
        //アニメーション
        long animation_time = 0;
        // div counts completed loops of m_speed ms. For example, at 1250 ms with speed 500, div is
        // 2 and the position within the loop is 250 ms.
        int div = (int)(ms / m_speed);
        // A negative loop count means the animation repeats forever.
        if (m_loop_org < 0)
        {
            animation_time = ms - div * m_speed;
            if (animation_time > m_speed)
            {
                animation_time = m_speed;
            }
            // The frame index is 1-based. With speed 500, 3 frames of 166 ms each and a loop
            // position of 250 ms, frame 250/166 + 1 = 2 is shown.
            m_current_motion = (int)(animation_time / m_one_speed) + 1;
        }
        else if (m_loop_org <= div)
        {
            // The chip is switched off once div reaches the loop count. With loop 1 and speed 500,
            // this happens on the first frame at or after 500 ms.
            SetUse(0);
        }
        else
        {
            animation_time = ms - div * m_speed;
            if (animation_time > m_speed)
            {
                animation_time = m_speed;
            }
            m_current_motion = (int)(animation_time / m_one_speed) + 1;
        }

        // Integer rounding of m_one_speed can point past the last frame, for example 498/166 + 1 =
        // 4 with 3 frames, so the index is clamped.
        if (m_current_motion > m_num)
        {
            m_current_motion = m_num;
        }

        ///////////////////////////////////////
        //スプライト切り替え
        if (in_range) {
            if (fade_end_rate != 0f || fade_start_rate != 0f)
            {
                // op_rate is the fraction of the current loop that has elapsed. With
                // fade_start_rate 0.2, alpha rises linearly to 1 over the first fifth of each
                // loop.
                float op_rate = (float)animation_time / (float)m_speed;
                if (fade_start_rate > 0f && op_rate <= fade_start_rate)
                {
                    //開始からフェードイン
                    m_img.alpha = op_rate / fade_start_rate;
                }
                else if (fade_end_rate > 0f && op_rate >= 1f-fade_end_rate)
                {
                    //終わり際にフェードアウト
                    m_img.alpha = (1f - op_rate)/fade_end_rate;
                }
                else {
                    //通常表示
                    m_img.alpha = 1f;
                }
           }
            m_img.spriteName = m_effect_name + "_" + m_current_motion;
        }

    }


   
}
