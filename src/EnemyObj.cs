/*
 * Represents one enemy placed on a lane grid that scrolls with the map. SetEnemyData resets a
 * pooled instance from level data. Update moves, animates, spawns from and expires the enemy, and
 * CollisionPlayer measures the distance to the player and hands a hit to Break. The game's sword
 * count changes behaviour: moving enemies travel the other way, and a hit kills the enemy and
 * starts a 60-frame knock-away with blinking, after which it is switched off. Positions are kept
 * in distance units and divided by Define.RATE only when written to the transform.
 */
using UnityEngine;

public class EnemyObj : MonoBehaviour {

    public GameManager game;
    public MapManager map;

    //mode
    public int mode = 0;

    private float m_old_distance_y;

    private float m_distance_y;
    private float m_distance_x;
    private int m_init_x;
    private int m_init_y;
    private float m_current_motion_time;
    private float m_alive_time;
    private float m_create_time = 0f;

    private int m_lost_count;

    private int m_image_idx;
    private int m_type;
    private int m_alive;
    private AudioManager m_audio;

    private int m_lane;
    private float m_move_vec;

    private UISprite m_img;
    private float m_lost_move_y;
    private float m_lost_move_x;

    private string m_dat_name = "none";
    private int m_dat_atk;
    private int m_dat_point;
    private int m_dat_create;
    private int m_dat_create_time;
    private int m_dat_move;
    private int m_dat_alive_time;

    private int m_upd_count;

    private int m_use = 1;



    // Use this for initialization
    void Start()
    {
        m_img = GetComponentInChildren<UISprite>();
        m_current_motion_time = 0f;

        m_upd_count = 0;
    }

    public void SetEnemyData(int img_idx, int type , int x, int y, string enemy_name, int atk , int point , int create , int create_time , int move , int alive_time)
    {

        //UISprite参照
        if (m_img == null) {
            m_img = GetComponentInChildren<UISprite>();
        }


        // The knock-away starts with a fixed vertical speed and a horizontal speed whose sign is
        // random, because Random.Range(0,2) returns 0 or 1.
        m_lost_move_y = Define.ENEMY_LOST_MOVE_Y_INIT;
        if (Random.Range(0,2) == 0)
        {
            m_lost_move_x = Define.ENEMY_LOST_MOVE_X_INIT;
        }
        else {
            m_lost_move_x = -Define.ENEMY_LOST_MOVE_X_INIT;
        }
        m_upd_count = 0;
        mode = 0;
        m_lost_count = 0;
        m_alive = 1;
        m_current_motion_time = 0f;
 
        m_alive_time = 0f;
 
        // The first spawn is delayed by a random 0.3% to 29.7% of create_time. For example, 2000
        // ms with a roll of 50 gives 2 * 0.5 * 0.3 = 0.3 s.
        m_create_time = (create_time / 1000f) * ( Random.Range(1, 100) /100f ) * 0.3f;

        m_img.alpha= 1f;
        SetUse(1);


        m_lane = x;
        m_type = type;
        m_image_idx = img_idx;
        m_init_x = x;
        m_init_y = y;
        m_img.spriteName = "enemy_" + m_image_idx + "_1";

        // Row y is shifted past the start-area and bridge rows and scaled by MAP_SIZE. Columns are
        // MAP_SIZE apart, starting at -250.
        m_distance_y = ((y + Define.MAP_START_AREA + Define.MAP_START_BRIDEG) * Define.MAP_SIZE) + Define.MAP_INIT_MIN;
        m_distance_x = -250 + (x * Define.MAP_SIZE);
        this.transform.position = new Vector3(m_distance_x / Define.RATE, m_distance_y / Define.RATE, -100f / Define.RATE);
        // Seeds the previous transform y so that CollisionPlayer's previous-frame test has a value
        // before the first move.
        m_old_distance_y = this.transform.position.y;

        // Enemies with a lifetime are given depth 1, the others depth 0.
        if (alive_time > 0)
        {
            m_img.depth = 1;
        }
        else
        {
            m_img.depth = 0;
        }

        m_dat_name = enemy_name;
        m_dat_atk = atk;
        m_dat_point = point;
        m_dat_create = create;
        m_dat_create_time = create_time;
        m_dat_move = move;
        m_dat_alive_time = alive_time;
        // Moving enemies with a lifetime live at least 500 ms, so a short one cannot remove them at
        // once; a zero lifetime means no expiry.
        if (m_dat_move > 0 && m_dat_alive_time > 0 && m_dat_alive_time < 500)
        {
            m_dat_alive_time = 500;
        }

        // The audio manager is fetched lazily on the first spawn.
        m_audio = null;
    }

    public void CollisionPlayer(PlayerObj player) {
        if (m_use <= 0)
        {
            return;
        }
        // No hit is checked while the player's collision is off, the player has no life left, or
        // this enemy is dead or unused.
        if (!player.CheckCollision())
        {
            return;
        }
        if (player.GetLife() <= 0)
        {
            return;
        }
        if (m_alive <= 0)
        {
            return;
        }
        float l = 0f;
        // l is the squared distance in distance units, and it is compared directly against the
        // Define thresholds.
        float dist_x = (this.transform.position.x - player.transform.position.x) * Define.RATE;
        float dist_y = (this.transform.position.y - player.transform.position.y) * Define.RATE;
        l = (dist_x * dist_x) + (dist_y * dist_y);

        if (l <= Define.COLLISION_DISTANCE)
        {
            Break(player);
        }
        else if (l <= Define.COLLISION_DISTANCE_L) {
            // For a near miss, a moving enemy is tested again using its y from before the last
            // move. This catches an enemy that stepped past the player within a single frame.
            dist_y = (this.m_old_distance_y - player.transform.position.y) * Define.RATE;
            l = (dist_x * dist_x) + (dist_y * dist_y);
            if (m_dat_move > 0)
            {
                if (l <= Define.COLLISION_DISTANCE_S)
                {
                    Break(player);
                }
            }
            
        }
    }

    public void Break(PlayerObj player)
    {
        // The player reacts first. The enemy dies only when the sword count is above zero;
        // otherwise it stays alive and can hit again.
        player.CollisionEnemy(this);
        if (game.GetSword() > 0)
        {
            // Setting m_lost_count to 1 starts the knock-away sequence in Update.
            m_lost_count = 1;
            m_alive = 0;
        }

    }


    public int GetTypeIndex() {
        return m_type;
    }
    public int GetAlive() {
        return m_alive;
    }
    public int GetAtk() {
        return m_dat_atk;
    }
    public int GetCreate() {
        return m_dat_create;
    }
    public int GetPoint() {
        return m_dat_point;
    }

    public float GetCurrentDistance() {
        return (m_distance_y - Define.MAP_INIT_MIN);
    }

    public int GetLane() {
        return m_lane;
    }
    public int GetInitX() {
        return m_init_x;
    }
    public int GetInitY()
    {
        return m_init_y;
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

    // Update is called once per frame
    void Update () {
        // Nothing moves, ages or spawns while the game is disabled.
        if (!game.IsEnabled()) {
            return;
        }
        if (m_use <= 0)
        {
            return;
        }
        m_upd_count++;
        bool in_range = false;
        float map_pos = 0;
        float draw_y = 0f;
        float add_sec = Define.DELTA_TIME;
        m_current_motion_time += add_sec;


        m_alive_time += add_sec;

        if (map)
        {
            map_pos = map.GetCurrentDistance();
        }

        if (m_dat_move > 0)
        {
            if (game.GetSword() > 0)
            {
                // m_dat_move is a speed per second. With a sword the distance grows, and without
                // one it shrinks.
                m_distance_y += m_dat_move * add_sec;
            }
            else {
                m_distance_y -= m_dat_move * add_sec;
            }

        }

        // During knock-away, for counts 1 to 59, the horizontal speed decays by 3% per frame and
        // the vertical speed grows by ENEMY_LOST_MOVE_Y_ADD.
        if (m_lost_count > 0 && m_lost_count < 60 && add_sec > 0 )
        {
            m_lost_move_x *= 0.97f;
            m_lost_move_y += Define.ENEMY_LOST_MOVE_Y_ADD;
            m_distance_y += m_lost_move_y;
            m_distance_x += m_lost_move_x;
        }


        // draw_y is the enemy's distance relative to the current scroll position.
        draw_y = m_distance_y - map_pos;

        // The enemy spawns, animates and moves its transform only within ±672 of the scroll
        // position.
        if (draw_y > -672 && draw_y < 672)
        {
            in_range = true;
        }


        /////////////////////////////////////////////
        
        if ((m_dat_create > 0) && (m_dat_create_time > 0))
        {
            // Spawning needs both a create value and a period, and the countdown runs only while
            // the enemy is in range.
            if (in_range) {
                m_create_time -= add_sec;
                if (m_create_time < 0)
                {
                    m_create_time = 0f;
                }
                if (m_create_time <= 0)
                {
                    // A spawn fires only when the player is not in FRONT_GUARD and is in the
                    // normal area. Otherwise it retries after a fifth of the period, for example
                    // 0.4 s for 2000 ms.
                    if (game.GetPlayer().GetMode() != PlayerObj.STATE_ID.FRONT_GUARD && game.GetPlayer().GetCurrentPlayerArea() == Define.PLAYER_POS_TYPE_NOMAL ) {
                        if (m_audio == null)
                        {
                            m_audio = this.game.GetAudioManager();
                        }
                        m_audio.PlaySE("fire");
                        game.CreateEnemy(this);
                        // After a spawn, the full period starts again.
                        m_create_time = m_dat_create_time / 1000f;
                    }
                    else {
                        m_create_time = (m_dat_create_time / 1000f) * 0.2f;
                    }
                    
                }

            }

        }
         /////////////////////////////////////////////


        if (in_range)
        {
            UpdateMotion();
            // Saves the transform y before moving, for the previous-frame test in CollisionPlayer.
            this.m_old_distance_y = this.transform.position.y;
            transform.position = new Vector3(m_distance_x / Define.RATE, draw_y / Define.RATE, -100f / Define.RATE);
            
        }

        if (m_lost_count > 0 && m_lost_count < 60)
        {
            m_lost_count++;
            if (in_range)
            {
                // Blinks in halves of five frames: counts ending in 0–4 use alpha 0.2 and counts
                // ending in 5–9 use 0.7, starting from count 2.
                if ((m_lost_count % 10) >= 0 && (m_lost_count % 10) < 5)
                {
                    m_img.alpha = 0.2f;
                }
                else
                {
                    m_img.alpha = 0.7f;
                }
            }

            // At count 60 the enemy is made invisible, marked dead and switched off.
            if (m_lost_count >= 60)
            {
                m_img.alpha = 0f;
                m_alive = 0;
                SetUse(0);
            }
        }

        if (m_dat_alive_time > 0)
        {
            // The lifetime is given in milliseconds and compared in seconds against motion time,
            // which restarts only in SetEnemyData and Start.
            if (m_current_motion_time >= (m_dat_alive_time /1000f ))
            {
                m_alive = 0;
                SetUse(0);
            }
        }
    }


    private void UpdateMotion() {

        // The animation frame changes only on every third Update.
        if ((m_upd_count%3 ) != 0)
        {
            return;
        }

        int ms = (int)(m_current_motion_time * 1000);
        int div = 0;
        int div2 = 0;
        int motion = 0;


        if (mode < 0)
        {
            div2 = 2;

            // This is a two-frame cycle. A negative mode alternates the B frames every
            // ENEMY_MOTION_NOMAL_B_SPEED ms, and any other mode uses the F frames and speed.
            div = ms / Define.ENEMY_MOTION_NOMAL_B_SPEED;
            motion = Define.ENEMY_MOTION_NOMAL_B_S + (div % div2);
            m_img.spriteName = "enemy_" + m_image_idx + "_" + motion;
        }
        else
        {
            div2 = 2;
            div = ms / Define.ENEMY_MOTION_NOMAL_F_SPEED;

            motion = Define.ENEMY_MOTION_NOMAL_F_S + (div % div2);
            m_img.spriteName = "enemy_" + m_image_idx + "_" + motion;
        }
    }

    public void ChangeMode(int next_mode) {
        mode = next_mode;

        if (mode < 0)
        {
            // Enemies of type ENEMY_TYPE_LOST are switched off as soon as the mode turns negative.
            if (m_type == Define.ENEMY_TYPE_LOST)
            {
                this.SetUse(0);
            }
        }
    }
}
