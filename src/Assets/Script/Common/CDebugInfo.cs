/**
 * 開発用のエラー報告
 */
public static class CDebugInfo
{
	// API の応答エラー
	public static void APIError(string _kind)
	{
		Debug.LogError("APIError : " + _kind);
	}

	// ファイルの読み込みエラー
	public static void FileError(string _path)
	{
		Debug.LogError("FileError : " + _path);
	}
}
