/*
 * Shows a half-transparent start overlay for one second. SetStart makes it visible, and Update
 * holds its alpha at 0.5 before fading it out over the last 0.3 seconds. After that, end hides the
 * overlay. Init and end switch the child collider between full size and zero width and height.
 */
using UnityEngine;

public class StartManager : MonoBehaviour {
    
    public GameManager game;
    private UISprite _bg;
    private bool _draw = false;
    private float _start_time;

    public StartManager() {}

    /**
    * 初期化
    */
    public void Init() {
        if(_bg == null) { _bg = GetComponentInChildren<UISprite>();}
        _bg.alpha = 0f;
        _start_time = 0f;
        BoxCollider collider = _bg.GetComponentInChildren<BoxCollider>();
        if (collider != null) {
            collider.size = new Vector3(1f,1f,1f);
        }
    }
    
    /**
    * スタート時
    */
    public void SetStart() {
        if(_bg == null) { _bg = GetComponentInChildren<UISprite>();}
        _draw = true;
        _bg.alpha = 0.5f;
        _start_time = 0f;
    }

    /**
    * 終了
    */
    private void end() {
        if(_bg == null) { _bg = GetComponentInChildren<UISprite>();}
        _draw = false;
        _bg.alpha = 0f;
        BoxCollider collider = _bg.GetComponentInChildren<BoxCollider>();
        if (collider != null) {
            // The collider keeps a depth of 1 while its width and height drop to zero; Init sets
            // them back to 1.
            collider.size = new Vector3(0f,0f,1f);
        }
    }

    /**
    * 更新
    */
    private void Update() {
        if (_draw == true) {
            _start_time += Time.deltaTime;
            if (_start_time <= 1f) {
                float rate = 0f;
                rate = _start_time/1f;
                // At 0.85 s, rate is 0.85, which gives an alpha of 0.5 * (1 - 0.15/0.3) = 0.25.
                if(rate > 0.7f) {
                    _bg.alpha = 0.5f*(1f - (rate - 0.7f)/0.3f);
                } else {
                    _bg.alpha = 0.5f;
                }
            } else {
                end();
            }
        }
    }
}
