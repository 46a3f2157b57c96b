using UnityEngine;

/**
 * シナリオ演出の時間
 */
public static class CScript
{
	// 前フレームからの経過秒
	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}
}
