/*
 * Shows an integer as a row of digit sprites. Start collects the child sprites, and Init clamps
 * the digit count, centres the rightmost keta sprites on this object and moves the rest aside.
 * SetNumber then renames the visible sprites, showing all nines once the value reaches the limit.
 */
using UnityEngine;

public class Number : MonoBehaviour {
	/// <summary>
	/// 数字で使われている画像のサイズ
	/// </summary>
	public const int NUM_SIZE_W = 30;
	public const int NUM_SIZE_H = 42;
	
	public const int NUM_KETA = 6;
	
	public int keta = 4;

	int current_num;
	int max;
	UISprite[] _image;
	
	/// <summary>
	/// 初回更新の前に処理開始
	/// </summary>
	void Start () {
		_image = gameObject.GetComponentsInChildren<UISprite>();
		Init(keta);
	}
	
	void Init( int k ) {
		keta = k;
		// keta ends up in the range 1 to 5.
		if ( keta < 1 ) {
			keta = 1;
		}
		if ( keta >= NUM_KETA ) {
			keta = 5;
		}
		
		// max is 10^keta − 1, the largest value that fits: keta 4 gives 9999.
		max = 1;
		for( int i = 0; i < keta; ++i ) {
			max *= 10;
		}
		max = max - 1;
		
		int index = 0;
		int pos = 0;
		
		// 自分の座標
		float me_pos_x = gameObject.transform.position.x;
		float me_pos_y = gameObject.transform.position.y;
		
		foreach(UISprite s in _image) {
			
			// Only the last keta sprites are laid out. With keta 4, indexes 2 to 5 get positions
			// and 0 and 1 are moved to x 5000.
			if ( NUM_KETA-index <= keta ) {
				
				// Offsets step by 28 from −14·(keta−1), so keta 4 gives −42, −14, 14, 42 before
				// scaling.
				s.transform.position = new Vector3(((-14*(keta-1))+28*pos)/460.0f + me_pos_x,me_pos_y,0);
				pos++;
			} else {
				s.transform.position = new Vector3(5000,0,0);
			}
			
			s.spriteName = "nc" + 0;
			
			index++;
		}
		
	}
	
	void Update() {
	}
	
	public void SetNumber( int num ) {
		
		int ketasa = 0;
		int bai = 1;
		
		int i = 0;

		if(num >= max) {
			for( i = 0;i<keta;++i ) {
				_image[NUM_KETA-i-1].spriteName = "nc" + 9;
			}
		} else {
			// Digit i counted from the right goes to sprite 5−i: 123 with keta 4 gives 3, 2, 1, 0
			// into sprites 5 down to 2.
			for( i = 0; i < keta; ++i ) {
				ketasa = num / bai;
				
				_image[NUM_KETA-i-1].spriteName = "nc" + ketasa%10;
				
				bai *= 10;
			}
		}
	}
}
