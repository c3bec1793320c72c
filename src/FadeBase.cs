/*
 * Provides shared timing for scene-change fades. Once the fade is enabled, UpdateChgEffect, which
 * a subclass calls each frame, advances a clock and splits it into start, wait, end and finish
 * phases, each with a 0–1 progress rate. Subclasses read _effect_state and _effect_rate to draw
 * the fade, and the callback given to SetCallBack runs once during the wait phase.
 */
using UnityEngine;

public class FadeBase : MonoBehaviour
{
    public delegate void CallBack();

    public const int EFFECT_STATE_ID_START = 0;
    public const int EFFECT_STATE_ID_WAIT = 1;
    public const int EFFECT_STATE_ID_END = 2;
    public const int EFFECT_STATE_ID_FINISH = 3;

    protected bool _enable;
    protected int _effect_mode;
    protected float _effect_time;
    protected CallBack _call_back;

    protected int _effect_state;
    protected float _effect_rate;

    //初期化
    public virtual void Init(){
        _effect_time = 0f;
        _enable = false;
        _call_back = null;
    }

    public void SetCallBack(CallBack del){
        _call_back = del;
    }

    public bool IsCallBack(){
        if (_call_back != null){
            return true;
        }
        return false;
    }

    //有効無効切り替え
    public virtual void SetEnabled(bool is_enabled){
        // Enabling or disabling always rewinds the fade to the start phase at rate 0.
        _effect_time = 0;

        _effect_state = EFFECT_STATE_ID_START;
        _effect_rate = 0f;

        this._enable = is_enabled;
    }
    public bool GetEnabled(){
        return _enable;
    }

    public void SetMode(int mode)
    {
        _effect_mode = mode;
    }
    public int GetMode(){
        return _effect_mode;
    }

    protected void UpdateChgEffect()
    {
        if (this._enable)
        {
            // This uses Time.deltaTime, whereas the game objects use the fixed Define.DELTA_TIME
            // step.
            this._effect_time += Time.deltaTime;

            _effect_rate = 0f;
            if (_effect_time <= Define.SCENE_CHANGE_START){
                _effect_state = EFFECT_STATE_ID_START;
                // For example, with SCENE_CHANGE_START at 0.5, the rate at 0.25 s is 0.5.
                _effect_rate = _effect_time / Define.SCENE_CHANGE_START;
            }else if (_effect_time <= Define.SCENE_CHANGE_START + Define.SCENE_CHANGE_WAIT){
                _effect_state = EFFECT_STATE_ID_WAIT;
                _effect_rate = (_effect_time - Define.SCENE_CHANGE_START) / Define.SCENE_CHANGE_WAIT;
                //コールバック
                if (_call_back != null){
                    // The callback fires on the first frame in the wait phase and is then cleared,
                    // so it runs at most once per SetCallBack.
                    _call_back();
                    _call_back = null;
                }
            }
            else if (_effect_time <= Define.SCENE_CHANGE_START + Define.SCENE_CHANGE_WAIT + Define.SCENE_CHANGE_END){
                _effect_state = EFFECT_STATE_ID_END;
                _effect_rate = (_effect_time - (Define.SCENE_CHANGE_START + Define.SCENE_CHANGE_WAIT)) / Define.SCENE_CHANGE_END;
            }else{
                // The finish phase holds rate 1, and subclasses disable the fade when they reach
                // it.
                _effect_state = EFFECT_STATE_ID_FINISH;
                _effect_rate = 1f;
            }
        }
    }
}
