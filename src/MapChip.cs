/*
 * Shows one map tile's sprite and keeps its type; SetData sets both, and GetChipType returns the
 * type.
 */
using UnityEngine;

public class MapChip : MonoBehaviour {
	public int chip_index;

	public int move_up;
	public int move_dwon;
	public int move_left;
	public int move_right;
	int _type;
	int _img_index;
	UISprite _img;
	
	/// <summary>
	/// 初回更新の前に処理開始
	/// </summary>
	void Start () {
		_img = GetComponentInChildren<UISprite>();
	}
	
	public void SetData( int stage_id, int img_idx, int type ) {
		_type = type;

		// SetData may be called before Start, so the sprite is looked up here if Start has not run
		// yet.
		if ( _img == null ) {
			_img = GetComponentInChildren<UISprite>();
		}
		// Stage 0 with image 0 hides the tile; otherwise stage 2, image 5 gives "map_2_5".
		if( stage_id == 0 && img_idx == 0 ) {
			_img.enabled = false;
		} else {
			_img.spriteName = "map_" + stage_id + "_" + img_idx;
		}
	}
	
	public int GetChipType() {
		return _type;
	}
	
}
