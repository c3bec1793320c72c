/*
 * Places a single distance-marker label according to how far the map has scrolled. At distance 0
 * it shows START, or FINISH once the game manager reports a sword count above zero. Every 10000
 * units after that it shows a count in metres.
 */
using UnityEngine;

public class Telop : MonoBehaviour {

    public GameManager game;
    private UILabel _label;
    private MapManager _map_mgr;
    private float _max;

    private void Start () {
        _label = GetComponentInChildren<UILabel>();
        _label.text = "START";
    }

    public void Init() {
        // This must run before the first Update, which reads the map manager set here.
        _map_mgr = game.GetMapManager();
        _max = _map_mgr.GetMaxDistance();
    }
	
    /** 更新 */
	private void Update () {
        float pos_y;
        float height =   _map_mgr.GetCurrentDistance();
        int label = 0;
        // The first mark that falls strictly between MAP_INIT_MIN and MAP_INIT_MAX is used. If no
        // mark falls in that range, the label keeps its last text and position.
        for(int i=0; i<=_max; i+=10000) {
            if(i==0) {
                pos_y = 1200-height+i+Define.MAP_INIT_MIN;
            } else {
                // Every mark after the first sits 100 units lower.
                pos_y = 1200-height+(i-100)+Define.MAP_INIT_MIN;
            }
            if(pos_y > Define.MAP_INIT_MIN && pos_y < Define.MAP_INIT_MAX) {
                if(i==0) {
                    if(game.GetSword()>0) {
                        _label.text = "FINISH";
                    } else {
                        _label.text = "START";
                    }
                } else {
                    // label counts the marks, so the mark at i = 20000 reads "200m".
                    _label.text = ""+label*100+"m";
                }
                transform.position = new Vector3(0, pos_y/Define.RATE, transform.position.z);
                break;
            }
            label++;
        }
	}
}
