using UnityEngine;

/**
 * ログ出力
 * UnityEngine.Debug の代わりにゲーム全体から呼ばれる
 */
public static class Debug
{
	public static void Log(object _message)
	{
		UnityEngine.Debug.Log(_message);
	}

	public static void LogWarning(object _message)
	{
		UnityEngine.Debug.LogWarning(_message);
	}

	public static void LogError(object _message)
	{
		UnityEngine.Debug.LogError(_message);
	}

	//リリースでも残すログ
	public static void LogF(object _message)
	{
		UnityEngine.Debug.Log(_message);
	}
}
