/*
 * Fades and slides the two game-over sprites, the child named "gameover_image" (the title) and the
 * child named "gameover_chara" (the character), as a single 0-to-1 rate advances. Init, IsEnabled
 * and SetRate each fill the child-sprite cache when it is empty, so any of them may be called
 * first. SetRate splits its rate into two staggered phases and hands each one to ObjMove, which
 * sets the sprite's alpha and its height relative to its parent.
 */
using UnityEngine;

public class ResultGameoverObj : MonoBehaviour {

    private UISprite[] _images;
    private UISprite _image;
    private UISprite _chara;

    public ResultGameoverObj() {}

    /**
    * 初期化
    */
    public void Init() {
        if (_images == null) {
            // The cache is filled only while it is empty; every later call reuses the same array,
            // and sprites with other names are hidden but never moved.
            _images = GetComponentsInChildren<UISprite>();
            foreach (UISprite image in _images) {
                image.alpha = 0f;
                image.enabled = true;
                switch (image.name) {
                    case "gameover_image":_image = image;break;
                    case "gameover_chara":_chara = image;break;
                }
            }
        } else {
            foreach (UISprite image in _images) {
                image.alpha = 0f;
                image.enabled = true;
            }
        }
    }

    /**
    * 有効化
    */
    public void IsEnabled(bool isEnabled) {
        // Here the cache is filled without a separate hiding pass, because the loop below sets
        // every alpha anyway.
        if (_images == null) { _images = GetComponentsInChildren<UISprite>();}
        foreach (UISprite image in _images) {
            if(isEnabled) {
                image.alpha = 1f;
            } else {
                image.alpha = 0f;
            }
            image.enabled = true;
            switch (image.name) {
                case "gameover_image":_image = image;break;
                case "gameover_chara":_chara = image;break;
            }
        }
    }

    /**
    * 演出
    */
    public void SetRate(float rate) {
        float s = 0.1f;
        float rate2 = 0f;
        if (rate < 0f) { rate = 0f;
        } else if (rate > 1f) { rate = 1f;}
        if (_images == null) {
            _images = GetComponentsInChildren<UISprite>();
            foreach (UISprite image in _images) {
                image.alpha = 0f;
                image.enabled = true;
                switch (image.name) {
                    case "gameover_image":_image = image;break;
                    case "gameover_chara":_chara = image;break;
                }
            }
        }
        /** GAMEOVER文字演出 */
        rate2 = (rate - s*2)/(s*3);
        ObjMove(_image, rate2);
        /** キャラ演出 */
        rate2 = (rate - s*5)/(s*3);
        ObjMove(_chara, rate2);
    }

    /**
    * 演出
    */
    private void ObjMove(UISprite obj, float rate) {
        if (rate < 0f) { rate = 0f;
        } else if (rate > 1f) { rate = 1f;}
        // Alpha is double the phase, so the sprite is fully opaque from the middle of its phase
        // onward.
        float alpha  = rate*2f;
        if (alpha >1f) { alpha = 1f;}
        float pos_y = obj.transform.parent.transform.position.y;
        // The bump is zero at both ends of the phase. At rate 0.5 it adds sin(0.5)*100 ≈ 48 units
        // before the division by Define.RATE, and at rate 1 the sprite is back at its resting
        // height.
        float pos_y2 = Mathf.Sin(rate)*(200f*(1f - rate));
        switch (obj.name) {
            // Resting heights sit 40 units above the parent for the title and 40 units below it
            // for the character.
            case "gameover_image": pos_y += 40/Define.RATE;break;
            case "gameover_chara": pos_y -= 40/Define.RATE;break;
        }
        pos_y += pos_y2/Define.RATE;
        obj.alpha =  alpha;
        obj.transform.position = new Vector3(obj.transform.position.x, pos_y, obj.transform.position.z); 
    }
}
