/*
 * Provides a plain full-screen fade built on FadeBase. Init finds the child sprites named Black
 * and White, and SetEnabled shows the one chosen by the mode at alpha 0. Update raises the
 * sprite's alpha during the start phase, holds it at 1 while waiting, lowers it during the end
 * phase, and turns the fade off on finish.
 */
using System;
using UnityEngine;

public class NomalFade : FadeBase{

    //エフェクトモード
    public const int EFFECT_MODE_ID_NONE = 0;
    public const int EFFECT_MODE_ID_WHITE = 1;
    public const int EFFECT_MODE_ID_BLACK = 2;

    //スプライト
    private UISprite[] _sprites;
    private UISprite _black;
    private UISprite _white;
    private UISprite _target;

    //初期化
    public override void Init()
    {
        base.Init();

        // Children are searched only on the first Init, and a name containing "Black" is taken
        // before "White" is checked.
        if (_sprites == null){
            _sprites = GetComponentsInChildren<UISprite>();
            foreach (UISprite obj in _sprites){
                if(obj.name.IndexOf("Black") != -1){
                    _black = obj;
                }else if(obj.name.IndexOf("White") != -1){
                    _white = obj;
                }
            }
        }

        _target = null;
        SetMode(NomalFade.EFFECT_MODE_ID_WHITE);
        SetEnabled(false);
    }

    //有効無効切り替え
    public override void SetEnabled(bool is_enabled){
        base.SetEnabled(is_enabled);
        // Every sprite is hidden each time, so only the target can show.
        foreach (UISprite obj in _sprites){
            obj.enabled = false;
        }
        _target = null;
        if (is_enabled){
            //エフェクトのモードによってエフェクト出力を変える 
            switch(_effect_mode){
                case NomalFade.EFFECT_MODE_ID_WHITE:
                    _target = _white;
                    break;
                case NomalFade.EFFECT_MODE_ID_BLACK:
                    _target = _black;
                    break;
                // Unknown modes, including EFFECT_MODE_ID_NONE, fall back to white.
                default:
                    _target = _white;
                    break;
            }
            _target.enabled = true;
            // The sprite starts transparent, and the first Update sets alpha from the start-phase
            // rate.
            _target.alpha = 0;
        }
        this._enable = is_enabled;
    }

    // Update is called once per frame
    void Update() {
        UpdateChgEffect();
        switch (_effect_state){
            case EFFECT_STATE_ID_START:
                if (_target != null){
                    _target.alpha = _effect_rate;
                }
                break;
            case EFFECT_STATE_ID_WAIT:
                if (_target != null){
                    _target.alpha = 1f;
                }
                break;
            case EFFECT_STATE_ID_END:
                if (_target != null){
                    // This mirrors the start phase: at an end rate of 0.25, alpha is 0.75.
                    _target.alpha = 1.0f - _effect_rate;
                }
                break;
            case EFFECT_STATE_ID_FINISH:
                if (_target != null){
                    _target.alpha = 0f;
                }
                // Turning the fade off clears the target and stops the clock, so later Updates
                // leave every sprite hidden.
                this.SetEnabled(false);
                break;
        }
    }
}
