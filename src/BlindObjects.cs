/*
 * Treats a set of child UISprite strips as one blind. SetEnabled shows or hides all of them at
 * alpha 0, and SetRate and SetRateR turn one 0–1 progress value into a staggered alpha for each
 * strip, so the strips appear one after another. Whichever method runs first fetches the strip
 * array.
 */
using UnityEngine;

public class BlindObjects : MonoBehaviour {

    private UISprite[] _objs;

	// Use this for initialization
	void Start () {
        if (_objs == null)
        {
            //チップ回収
            _objs = GetComponentsInChildren<UISprite>();
            //整理
            foreach (UISprite obj in _objs)
            {
                obj.enabled = false;
                obj.alpha = 0;
            }
        }
    }
    //チップ全体の有効無効
    public void SetEnabled(bool is_enabled)
    {
        if (_objs == null)
        {
            //チップ回収
            _objs = GetComponentsInChildren<UISprite>();
        }
        foreach (UISprite obj in _objs)
        {
            obj.enabled = is_enabled;
            obj.alpha = 0;
        }
    }

    public void SetRate(float rate)
    {
        if (_objs == null)
        {
            //チップ回収
            _objs = GetComponentsInChildren<UISprite>();
        }
        int max = _objs.Length;
        int i = 0;

        const float magm = 0.5f;
        const float md = 1.0f - magm;

        // With magm 0.5, each strip starts 0.5/max of progress after the one before it and takes
        // 0.5 to reach full alpha. For example, with 5 strips and rate 0.6, strip 2 gets (0.6 -
        // 0.2) / 0.5 = 0.8, and the last strip starts at 0.4, so every strip is opaque by rate 1.
        float prate = md / max;

        float Rate = 0f;
        foreach (UISprite obj in _objs)
        {
            Rate = rate - prate * i;
            if (Rate < 0)
            {
                Rate = 0f;
            }
            Rate /= magm;
            if (Rate > 1)
            {
                Rate = 1;
            }
            obj.alpha = Rate;
            i++;
        }
    }
    public void SetRateR(float rate)
    {
        if (_objs == null)
        {
            //チップ回収
            _objs = GetComponentsInChildren<UISprite>();
        }
        int max = _objs.Length;
        int i = 0;

        const float magm = 0.5f;
        const float md = 1.0f - magm;

        float prate = md / max;

        float Rate = 0f;
        foreach (UISprite obj in _objs)
        {
            // The offsets are mirrored here: the last strip has no delay and the first strip has
            // the largest.
            Rate = rate - prate * (max - i - 1);
            if (Rate < 0)
            {
                Rate = 0f;
            }
            Rate /= magm;
            if (Rate > 1)
            {
                Rate = 1;
            }
            obj.alpha = Rate;
            i++;
        }
    }
}
