/*
 * Finds the in-game HUD widgets among its children once, then sets the two lane buttons, the life
 * display and the score label on request.
 */
using UnityEngine;

public class GameUIManager : MonoBehaviour {
	public GameManager game;

	private UIGameBtnLR m_btn_l;
	private UIGameBtnLR m_btn_r;
	private PlayerLife	m_player_life;
	private UILabel		m_score;
	private UISprite	m_vec_l;
	private UISprite	m_vec_r;

	/// <summary>
	/// Becomes greater than 0 after the one-time lookup, so that GameUIInit can run the lookup
	/// itself when it is called before Start.
	/// </summary>
	private int m_init;

	// Use this for initialization
	void Start () {
		m_init					= 0;
		Init();
	}

	private void Init()
	{
		if(m_init <= 0){
			string s;
			
			UIGameBtnLR[] btn = GetComponentsInChildren<UIGameBtnLR>();
			UISprite[] sprits = GetComponentsInChildren<UISprite>();
			foreach(UIGameBtnLR item in btn)
			{
				s = item.name;
				// Names containing "left" fill the left slot; any other name fills the right slot,
				// and the last match wins.
				if(s.IndexOf("left") != -1){
					m_btn_l = item;
				} else {
					m_btn_r = item;
				}
			}
			foreach(UISprite item in sprits)
			{
				s = item.name;
				if(s.IndexOf("left") != -1){
					m_vec_l = item;
				} else {
					m_vec_r = item;
				}
			}
			m_player_life = GetComponentInChildren<PlayerLife>();
			UILabel[] label = GetComponentsInChildren<UILabel>();
			foreach(UILabel item in label)
			{
				if(item.name == "heder_score"){
					m_score = item;
					break;
				}
			}
			m_init++;
		}
		// The buttons start enabled, since nothing is paused.
		SetPause(false);
	}

	// ポーズの有無
	public void SetPause(bool pause)
	{
		if(m_btn_l)	m_btn_l.IsBtnEnabled(!pause);
		if(m_btn_r)	m_btn_r.IsBtnEnabled(!pause);
	}

	// ゲームUIの初期化
	public void GameUIInit(long score)
	{
		if(m_init <= 0){
			Init();
		}
		m_btn_l.Init();
		m_btn_r.Init();
		m_player_life.UpdateLife();
		SetScore(score);
	}

	// プレイヤーライフの更新
	public void UpdatePlayerLife()
	{
		m_player_life.UpdateLife();
	}

	// スコアの設定
	public void SetScore(long score)
	{
		// The score is formatted by ShareFunc to GAME_SCORE_DIGIT digits.
		string sc = ShareFunc.ConverNumber(score, Define.GAME_SCORE_DIGIT);
		m_score.text = "SCORE:" + sc;
	}
}
