/*
 * Shows the remaining lives as a row of sprites, marking as many as the GameManager's life count
 * as full.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの残機管理
/// </summary>
public class PlayerLife : MonoBehaviour {
	UISprite[] _images;
	public GameManager game;
	
	/// <summary>
	/// 初回更新の前に処理開始
	/// </summary>
	void Start () {
		_images = gameObject.GetComponentsInChildren<UISprite>();
	}
	
	/// <summary>
	/// 残機表示の更新
	/// </summary>
	public void UpdateLife() {
		
		int life = game.GetPlayerLife();
		
		// UpdateLife may run before Start, so the sprites are collected here if needed.
		if ( _images == null ) {
			_images = gameObject.GetComponentsInChildren<UISprite>();
		}
		
		for( int i = 0; i < Define.PLAYER_LIFE; ++i ) {
			// With 2 lives, slots 0 and 1 show life_1 and every later slot shows life_2.
			if( i < life ) {
				_images[i].spriteName = "life_1";
			} else {
				_images[i].spriteName = "life_2";
			}
		}
	}
}
