/*
 * Holds a line index and distance in public fields; Start does nothing.
 */
using UnityEngine;

public class MapLine : MonoBehaviour {
	public int line_index;

	public int distance;

	/// <summary>
	/// 初回更新の前に処理開始
	/// </summary>
	void Start () {
	}

}
