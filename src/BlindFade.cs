/*
 * Drives a blind-style screen transition. Init collects the BlindObjects children once and sorts
 * them by name into white or black, horizontal or vertical variants, and SetEnabled shows the one
 * matching the mode given to SetMode. Each frame, Update lets FadeBase advance the timing and then
 * feeds the chosen variant a progress rate. The strips sweep in during the start phase, stay full
 * while waiting, sweep out during the end phase, and the fade turns itself off on finish. SetMode
 * must be called before SetEnabled(true), because the mode is read only at the moment of enabling.
 */
using System;
using UnityEngine;

public class BlindFade : FadeBase
{
    //エフェクトモード
    public const int EFFECT_MODE_ID_NONE = 0;
    public const int EFFECT_MODE_ID_WHITE_T = 1;
    public const int EFFECT_MODE_ID_BLACK_T = 2;
    public const int EFFECT_MODE_ID_WHITE_V = 3;
    public const int EFFECT_MODE_ID_BLACK_V = 4;

    //ブラインドスプライト
    private BlindObjects[] _objs;
    private BlindObjects _blackT;
    private BlindObjects _whiteT;
    private BlindObjects _blackV;
    private BlindObjects _whiteV;
    private BlindObjects _target;


    //初期化
    public override void Init()
    {
        base.Init();

        // The child lookup and sorting run only on the first Init; later calls reuse the stored
        // references.
        if (_objs == null)
        {
            //ブラインドチップ回収
            _objs = GetComponentsInChildren<BlindObjects>();
            //整理
            foreach (BlindObjects obj in _objs)
            {
                // A name containing "Vertical" fills a vertical slot and any other name fills a
                // horizontal slot. A name with neither "Black" nor "White" stays in _objs but gets
                // no slot, and if several children match one slot, the last one found is kept.
                if (obj.name.IndexOf("Vertical") != -1)
                {
                    //縦描写
                    if (obj.name.IndexOf("Black") != -1)
                    {
                        _blackV = obj;
                    }
                    else if (obj.name.IndexOf("White") != -1)
                    {
                        _whiteV = obj;
                    }
                }
                else
                {
                    if (obj.name.IndexOf("Black") != -1)
                    {
                        _blackT = obj;
                    }
                    else if (obj.name.IndexOf("White") != -1)
                    {
                        _whiteT = obj;
                    }
                    //横描写
                }
            }
        }

        // Init leaves the fade off in white horizontal mode, so a caller must call SetMode and
        // then SetEnabled(true) to run it.
        _target = null;
        SetMode(BlindFade.EFFECT_MODE_ID_WHITE_T);
        SetEnabled(false);
    }

    //有効無効切り替え
    public override void SetEnabled(bool is_enabled)
    {
        base.SetEnabled(is_enabled);
        // Every variant is hidden first so that only one can show at a time. _objs must already be
        // filled by Init, or this foreach throws on null.
        foreach (BlindObjects obj in _objs)
        {
            obj.SetEnabled(false);
        }
        _target = null;
        if (is_enabled)
        {
            //エフェクトのモードによってエフェクト出力を変える 
            switch (_effect_mode)
            {
                //横
                case EFFECT_MODE_ID_WHITE_T:
                    _target = _whiteT;
                    break;
                case EFFECT_MODE_ID_BLACK_T:
                    _target = _blackT;
                    break;
                //縦
                case EFFECT_MODE_ID_WHITE_V:
                    _target = _whiteV;
                    break;
                case EFFECT_MODE_ID_BLACK_V:
                    _target = _blackV;
                    break;
                // Unknown modes, including EFFECT_MODE_ID_NONE, fall back to the white horizontal
                // blind.
                default:
                    _target = _whiteT;
                    break;
            }
            // The chosen variant must have been found by name in Init, or this call throws on
            // null.
            _target.SetEnabled(true);
        }
        this._enable = is_enabled;
    }

	// Update is called once per frame
	void Update () {
        UpdateChgEffect();
        // A disabled fade has no target, so nothing is drawn.
        if (_target == null)
        {
            return;
        }
        switch (_effect_state)
        {
            case EFFECT_STATE_ID_START:
                if (_target != null)
                {
                    _target.SetRate(_effect_rate);
                }
                break;
            case EFFECT_STATE_ID_WAIT:
                if (_target != null)
                {
                    _target.SetRate(1);
                }
                break;
            case EFFECT_STATE_ID_END:
                if (_target != null)
                {
                    // Passing 1 - rate runs the input from 1 down to 0. With SetRateR's reversed
                    // offsets, the first strip reaches zero first, so the strips leave in the same
                    // order they appeared.
                    _target.SetRateR(1 - _effect_rate);
                }
                break;
            case EFFECT_STATE_ID_FINISH:
                if (_target != null)
                {
                    _target.SetRate(0);
                }
                // Turning the fade off here also resets the FadeBase clock and state.
                this.SetEnabled(false);
                break;
        }
    }
}
