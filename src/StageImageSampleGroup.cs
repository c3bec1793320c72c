/*
 * Runs a three-slot stage-select carousel over stages 1 to 5 plus a sixth entry for endless mode,
 * wrapping from 6 back to 1. Init sets the selected stage and its neighbours. ChangeNext and
 * ChangePrev start a 0.25-second slide, which Update animates through SampleImagePos. When the
 * slide ends, SampleImageSwitch renames the sprites so that their slot roles rotate and moves the
 * selection on. Slots are told apart by the digit 0, 1 or 2 in each child sprite's name (left,
 * centre, right), and every stop sends the selected stage's map name and data to the select
 * manager.
 */
using UnityEngine;

public class StageImageSampleGroup : MonoBehaviour {

    public SelectManager _select_mgr;
    private UISprite[] _sample_images;
    /// <summary>
    /// _current, _next and _prev hold values from 1 to 6, where 6 stands for the endless entry.
    /// </summary>
    private int _current;
    private int _next;
    private int _prev;
    /// <summary>
    /// Seconds left in the current slide; any value above zero means a slide is running.
    /// </summary>
    private float _change_time = 0f;
    /// <summary>
    /// Slide direction: -1 for ChangeNext, 1 for ChangePrev, and 0 when idle.
    /// </summary>
    private int _change = 0;

    /**
    * 初期化
    */
    public void Init(int stage_index) {
        _current = stage_index;
        // Out-of-range input is clamped. A value of 0 or less selects stage 1 with 6 on its left,
        // and anything above 5 selects 6 with 1 on its right.
        if(_current <= 1) {
            _current = 1;
            _prev = 6;
            _next = 2;
        } else if (_current >= 5) {
            if(_current > 5) {
                _current = 6;
                _next = 1;
            } else {
                _next = 6;
            }
            _prev = _current -1;
        } else {
            _next = _current + 1;
            _prev = _current -1;
        }
        
        // Sprites are collected only on the first Init, and SetEnabled depends on that collection
        // already being there.
        if(_sample_images == null) { _sample_images = GetComponentsInChildren<UISprite>();}

        // Map data is looked up with the raw stage_index, and anything above 5 is read as map 0.
        // Map 0 is used for the endless entry and gets -1 and false in place of a stage max.
        int index = stage_index;
        if (index > 5) {
            index = 0;
        }
        MapData map = Singleton<GameData>.instance.GetMapData(index);
        if(index == 0) {
            _select_mgr.SetInfo(map.name, -1, false);
        } else {
            GameData gameData = Singleton<GameData>.instance;
            // The flag passed is true only for stages below GetCurrentClearStage().
            if (index < gameData.GetCurrentClearStage()) {
                _select_mgr.SetInfo(map.name, map.max, true);
            } else {
                _select_mgr.SetInfo(map.name, map.max, false);
            }
        }
        SampleImagePos(0);
    }

    public void SetEnabled(bool is_enabled) {
        foreach (UISprite sprite in _sample_images) {
            sprite.enabled = is_enabled;
        }
    }

    /** 切り替え開始(次) */
    public bool ChangeNext() {
        // A request made while a slide is running is refused by returning false.
        if (_change_time > 0f) {
            return false;
        }
        _change_time = 0.25f;
        _change = -1;
        return true;
    }

    /** 切り替え開始(前) */
    public bool ChangePrev() {
        if (_change_time > 0f) {
            return false;
        }
        _change_time = 0.25f;
        _change = 1;
        return true;
    }

    /**
    * ステージサンプルを中央にセット
    */
    private void SampleImagePos(float offset) {
        foreach (UISprite sprite in _sample_images) {
            if(sprite.name.IndexOf('0') != -1) {    /** active_0 */
                // The slots sit at -600, 0 and 600 layout units, shifted by offset and divided by
                // Define.RATE. Any id above 5 shows the endless image.
                sprite.transform.position = new Vector3((-600 + offset)/Define.RATE, transform.position.y, transform.position.z);
                if(_prev <= 5) {
                    sprite.spriteName = "stageselect_sample_"+_prev;
                } else {
                    sprite.spriteName = "stageselect_endless";
                }
            } else if(sprite.name.IndexOf('1') != -1) {    /** active_1 */
                sprite.transform.position = new Vector3(offset/Define.RATE, transform.position.y, transform.position.z);
                if(_current <= 5) {
                    sprite.spriteName = "stageselect_sample_"+_current;
                } else {
                    sprite.spriteName = "stageselect_endless";
                }
            } else if(sprite.name.IndexOf('2') != -1) { /** active_2 */
                sprite.transform.position = new Vector3(( 600 + offset)/Define.RATE, transform.position.y, transform.position.z);
                if(_next <= 5) {
                    sprite.spriteName = "stageselect_sample_"+_next;
                } else {
                    sprite.spriteName = "stageselect_endless";
                }
            }
        }
    }

    /**
    * １ごとに画像を切り替え
    */
    private void SampleImageSwitch() {
        UISprite prev_image = null;
        UISprite current_image = null;
        UISprite next_image = null;
        foreach (UISprite sprite in _sample_images) {
            if(sprite.name.IndexOf('0') != -1) {        /** active_0 */
                prev_image = sprite;
            } else if(sprite.name.IndexOf('1') != -1) { /** active_1 */
                current_image = sprite;
            } else if(sprite.name.IndexOf('2') != -1) { /** active_2 */
                next_image = sprite;
            }
        }
        /** a0, a1, a2のスプライトをセット */
        if (prev_image != null) {
            // When moving back (change > 0), left becomes centre, centre becomes right, and right
            // wraps around to left. Moving forward rotates the other way.
            if (_change > 0) {
                prev_image.name = "stage_1";
            } else if (_change < 0) {
                prev_image.name = "stage_2";
            }
        }
        if (current_image != null) {
            if (_change > 0) {
                current_image.name = "stage_2";
            } else if (_change < 0) {
                current_image.name = "stage_0";
            }
        }
        if (next_image != null) {
            if (_change > 0) {
                next_image.name = "stage_0";
            } else if (_change < 0) {
                next_image.name = "stage_1";
            }
        }
        // Once the new centre is chosen, the neighbours are recomputed with wrap-around: from 6
        // the next entry is 1, and from 1 the previous entry is 6.
        if (_change > 0) {
            _current = _prev;
        } else if(_change < 0) {
            _current = _next;
        }
        _next = _current + 1;
        _prev = _current - 1;
        if (_next > 6) {
            _next = 1;
        }
        
        if (_prev < 1) {
            _prev = 6;
        }

        int index = _current;
        if (index > 5) {
            index = 0;
        }
        MapData map = Singleton<GameData>.instance.GetMapData(index);
        if(index == 0) {
            _select_mgr.SetInfo(map.name, -1, false);
        } else {
            GameData gameData = Singleton<GameData>.instance;
            if (index < gameData.GetCurrentClearStage()) {
                _select_mgr.SetInfo(map.name, map.max, true);
            } else {
                _select_mgr.SetInfo(map.name, map.max, false);
            }
        }
    }

    /**
    * マップＩＤ取得(1-5, 11) current_image
    */
    public int GetStageID() {
        // Maps internal id 6 to Define.ENDLESS_STAGE_ID; any value below 1 is read as 1.
        int stage_id = _current;
        if(stage_id<1) {
            stage_id = 1;
        } else if(stage_id>5) {
            stage_id = Define.ENDLESS_STAGE_ID;
        }
        return stage_id;
    }

    /** 更新 */
    void Update () {
        if(_change_time > 0f) {
            _change_time -= Time.deltaTime;
            if (_change_time <= 0f) {
                SampleImageSwitch();
                // After the sprites are renamed, the offset is reset to 0, so each renamed slot
                // lands on its resting spot and takes its new image.
                SampleImagePos(0);
                _change_time = 0f;
                _change = 0;
            } else {
                // Halfway through a slide (0.125 s left), rate is 0.5, so a forward slide shifts
                // every slot by -300 units.
                float rate = 1f - _change_time/0.25f;
                SampleImagePos(rate*600*_change);
            }
        }
    }
}
