/*
 * Represents a pickup placed on the same lane grid as the enemies and scrolled with the map.
 * SetItemData resets a pooled instance. Update animates and positions the item while it is on
 * screen and runs a 60-frame blink after pickup. CollisionPlayer passes a touch to the player's
 * CollisionItem and starts that blink.
 */
using UnityEngine;

public class ItemChip : MonoBehaviour {

    public MapManager map;
    public GameManager game;

    private float _alive_time;

    private float _distance_y;
    private float _distance_x;
    private int _lost_count;

    private int _type;
    private int _alive;
    private int _lane;

    private UISprite _img;

    private int _use = 1;

    // Use this for initialization
    void Start () {

        _img = GetComponentInChildren<UISprite>();
        _lost_count = 0;
        _alive_time = 0f;
        _alive = 1;
        _use = 1;
    }

    public void SetItemData(int img_idx, int type, int x, int y){

        if (_img == null)
        {
            _img = GetComponentInChildren<UISprite>();
        }
        _img.alpha = 1f;
        _alive_time = 0f;
        SetUse(1);
        _lost_count = 0;
        _alive = 1;
        _lane = x;
        _type = type;
        _img.spriteName = "item_" + img_idx;
        // Uses the same row and column mapping as enemies: rows shifted past the start area and
        // bridge, and columns MAP_SIZE apart starting at -250.
        _distance_y = ((y + Define.MAP_START_AREA + Define.MAP_START_BRIDEG) * Define.MAP_SIZE) + Define.MAP_INIT_MIN ;
        _distance_x = -250 + (x * Define.MAP_SIZE);
        this.transform.position = new Vector3( _distance_x / Define.RATE, _distance_y / Define.RATE, this.transform.parent.transform.position.z);
    }

    public void CollisionPlayer(PlayerObj player){
        if (_use <= 0)
        {
            return;
        }
        // Items with a negative type can never be collected.
        if (_alive <= 0 ||_type < 0 )
        {
            return;
        }
        float l = 0;
        float x = (this.transform.position.x  - player.transform.position.x) * Define.RATE;
        float y = (this.transform.position.y  - player.transform.position.y) * Define.RATE;
        l = (x * x) + (y * y);
        // This compares the squared distance with COLLISION_DISTANCE. Both sword branches mark the
        // item as collected in the same way.
        if( l <= Define.COLLISION_DISTANCE){
            player.CollisionItem(this);
            if (game.GetSword() >0) {
                _lost_count = 1;
                _alive = 0;
            }else{
                _lost_count = 1;
                _alive = 0;
            }
        }
    }

    public int GetTypeIndex(){
        return _type;
    }
    public int GetAlive(){
        return _alive;
    }
    public float GetCurrentDistance(){
        return (_distance_y - Define.MAP_INIT_MIN);
    }

    public int GetLane(){
        return _lane;
    }

    public void SetUse(int use)
    {
        _use = use;
        if (_use > 0)
        {
            _img.enabled = true;
        }
        else
        {
            _img.enabled = false;
        }
    }
    public int GetUse()
    {
        return _use;
    }

    // Update is called once per frame
    void Update(){

        if (_use <= 0)
        {
            return;
        }

        _alive_time += Define.DELTA_TIME;
        bool in_range = false;
        float map_pos = 0;
        float draw_y = 0f;

        if (map){
            map_pos = map.GetCurrentDistance();
        }

        draw_y = _distance_y - map_pos;

        if (draw_y > -528 && draw_y < 528)
        {
            in_range = true;
            // Alternates item_1 and item_2 with each whole second of lifetime, replacing the
            // item_<img_idx> name set in SetItemData.
            int sec = (int)_alive_time;
            if ((sec % 2) == 1)
            {
                _img.spriteName = "item_" + 1;
            }
            else
            {
                _img.spriteName = "item_" + 2;
            }
        }


        if (in_range){
            transform.position = new Vector3(_distance_x / Define.RATE, draw_y / Define.RATE, this.transform.parent.transform.position.z);
        }


        if (_lost_count > 0 && _lost_count < 60)
        {
			_lost_count++;
			if (in_range){

                // Uses the same five-frame blink as enemies.
                if ((_lost_count % 10) >= 0 && (_lost_count % 10) < 5){
                    _img.alpha = 0.2f;
                }
                else
                {
                    _img.alpha = 0.7f;
                }
            }

			// At count 60 the item becomes fully transparent but, unlike an enemy, it is not
			// switched off.
			if (_lost_count >= 60) {
                _img.alpha = 0f;
                _alive = 0;
            }
        }

    }
    
}
