/*
 * Places one of four named scene props at a fixed map distance and scrolls it with the map each
 * frame. The props are tent, keep_out, treasure and sword. Init must run before Update, because it
 * fetches the MapManager and sets the prop's distance from its GameObject name. While on screen,
 * the tent alternates two frames by whole seconds and the treasure switches to its second frame
 * once the sword count is positive. The sword appears after a delay in guard mode, with a
 * repeating effect attached to it.
 */
using UnityEngine;

public class EventObj : MonoBehaviour {

	public GameManager game;

	private MapManager _map_mgr;

	private float _max;
	private float _pos;

	private float _effect_last_time;
	private float _current_time;
    private float m_sword_get_time;
    private EffectChip _last_ec;

    private UISprite _image;

	// Use this for initialization
	void Start () {
        _image = GetComponentInChildren<UISprite>();
    }

    public void Init(){
		this._map_mgr = this.game.GetMapManager ();
		this._max = this._map_mgr.GetMaxDistance ();
        _last_ec = null;
		this._effect_last_time = 0f;
		this._current_time = 0f;
        m_sword_get_time = 0f;
        

        if (_image == null)
        {
            _image = GetComponentInChildren<UISprite>();
        }



        // The distance is chosen by GameObject name, and any other name leaves _pos at 0.
        switch (this.name) {
			case "tent":
				this._pos = 400f;
				this.transform.position = new Vector3 (0f, (Define.MAP_INIT_MIN + this._pos) / Define.RATE, this.transform.position.z/Define.RATE );
                break;
            case "keep_out":
                this._pos =  this._map_mgr.GetEndDistance() + 300f ;
                this.transform.position = new Vector3(0f, (Define.MAP_INIT_MIN + this._pos) / Define.RATE, this.transform.position.z / Define.RATE);
                break;
            case "treasure":
				// The treasure and the sword share the same distance, 90 past the map end.
				this._pos = this._map_mgr.GetEndDistance() + 100f - 10f;
				this.transform.position = new Vector3 (0f, (Define.MAP_INIT_MIN + this._pos) /  Define.RATE, this.transform.position.z /  Define.RATE );
                _image.spriteName = "treasure_1";
                break;
            case "sword":
                this._pos = this._map_mgr.GetEndDistance() + 100f - 10f;
                this.transform.position = new Vector3(0f, (Define.MAP_INIT_MIN + this._pos) / Define.RATE, this.transform.position.z / Define.RATE);
                // The sword starts hidden, and Update reveals it.
                this._image.enabled = false;
                break;

        }
	}

	// Update is called once per frame
	void Update () {

		float map_pos = this._map_mgr.GetCurrentDistance ();
		
		// disp is the prop's on-screen distance: MAP_INIT_MIN plus its map distance, minus the
		// current scroll.
		float disp = (Define.MAP_INIT_MIN + this._pos) - map_pos;

        this._current_time += Define.DELTA_TIME;
		
		// Props outside the MAP_INIT_MIN to MAP_INIT_MAX window are neither updated nor moved.
		if (disp > Define.MAP_INIT_MIN && disp < Define.MAP_INIT_MAX) {
			
			if ("sword" == this.name) {

				if( this.game.GetSword() > 0){
                    if (this.game.GetMode() >= PlayerObj.STATE_ID.FRONT_GUARD){
                        // The sword stays hidden until more than SWORD_GET_DELAY seconds of guard
                        // mode have built up. Only Init resets this counter, so the time adds up
                        // across separate guard periods.
                        if (m_sword_get_time > Define.SWORD_GET_DELAY) {
                            // The sound plays only on the change from hidden to shown.
                            if (this._image.enabled == false) {
                                AudioManager audio = this.game.GetAudioManager();
                                audio.PlaySE("sword_get");
                            }
                            this._image.enabled = true;
                            // A new effect is created only when the previous one has ended and at
                            // least one second has passed since the last one was created.
                            if (_last_ec == null || _last_ec.GetUse() <= 0)
                            {
                                if ((this._effect_last_time <= 0) || (this._current_time >= (this._effect_last_time + 1)))
                                {
                                    this._last_ec = this.game.CreateEffect("effect_get", 0f, 0f, this.transform, -20f, -1);
                                    this._effect_last_time = this._current_time;
                                }
                            }
                        }
                        else {
                            m_sword_get_time += Define.DELTA_TIME;
                        }
                    }
					else{
                        // Leaving guard mode hides the sword and switches off any effect that is
                        // still running.
                        this._image.enabled = false;
                        if (_last_ec != null && _last_ec.GetUse() > 0)
                        {
                            _last_ec.SetUse(0);
                            _last_ec = null;
                            
						}
					}
				}
				else{
					this._image.enabled = false;
                    if (_last_ec != null && _last_ec.GetUse() > 0)
                    {
                        _last_ec.SetUse(0);
                        _last_ec = null;
                        
                    }

				}
			}
            else if ("treasure" == this.name)
            {
                if (this.game.GetSword() > 0){
                    _image.spriteName = "treasure_2";
                }
            }
            else if ("tent" == this.name)
            {
                int sec = (int)this._current_time;
                if((sec %2) == 0)
                {
                    _image.spriteName = "obj_0_0_0";
                }
                else
                {
                    _image.spriteName = "obj_0_0_1";
                }
            }

            // Keeps the z value that Init stored.
            this.transform.position = new Vector3( 0f, disp / Define.RATE, this.transform.position.z);
		}
	}


}
