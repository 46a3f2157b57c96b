/**
 * Party Track (広告効果計測) の呼び出し
 */
public static class CPartyTrack
{
	// Party Track に登録したアプリの ID とキー
	private const int APP_ID = 0;
	private const string APP_KEY = "";

	private const string EVENT_NAME_END = "name_end";

	// 起動 (プレイ時間計測の開始)
	public static void Start()
	{
		Partytrack.start(APP_ID, APP_KEY);
	}

	// 名前入力が終わった
	public static void SendNameEnd()
	{
		Partytrack.sendEvent(EVENT_NAME_END);
	}
}
