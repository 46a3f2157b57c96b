/**
 * 環境設定 (音量・バイブ・文字送り速度)
 * CSaveLoadManager の config に保存する。設定した値はその場で保存される
 */
public static class COption
{
	private const int VOLUME_MAX = 100;
	private const int DEFAULT_VOLUME = 100;
	private const int DEFAULT_MES_SPD = 50;
	private const int DEFAULT_VIBRATION = 1;

	private const string KEY_BGM = "bgm_volume";
	private const string KEY_SE = "se_volume";
	private const string KEY_VOICE = "voice_volume";
	private const string KEY_VIBRATION = "vibration";
	private const string KEY_MES_SPD = "text_speed";

	private static bool m_Loaded = false;
	private static int m_BGMVol;
	private static int m_SEVol;
	private static int m_VoiceVol;
	private static int m_MesSpd;
	private static bool m_Vibration;

	// 保存された設定を読む。無い値は初期値で保存しておく
	// (新しい config ファイルは全キー 0 で作られるので、先に全部読んでから保存する)
	public static void LoadSetting()
	{
		m_Loaded = true;
		string[] keys = { KEY_BGM, KEY_SE, KEY_VOICE, KEY_MES_SPD, KEY_VIBRATION };
		int[] defaults = { DEFAULT_VOLUME, DEFAULT_VOLUME, DEFAULT_VOLUME, DEFAULT_MES_SPD, DEFAULT_VIBRATION };
		int[] values = new int[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			values[i] = CSaveLoadManager.LoadInt(keys[i]);
		}
		for (int i = 0; i < keys.Length; i++)
		{
			if (values[i] == CSaveLoadManager.GetErrorCode())
			{
				values[i] = defaults[i];
				CSaveLoadManager.Save(keys[i], values[i]);
			}
		}
		m_BGMVol = values[0];
		m_SEVol = values[1];
		m_VoiceVol = values[2];
		m_MesSpd = values[3];
		m_Vibration = values[4] != 0;
	}

	// LoadSetting より前に呼ばれても読み込んでから返す
	private static void CheckLoad()
	{
		if (!m_Loaded)
		{
			LoadSetting();
		}
	}

	public static int GetBGMVol() { CheckLoad(); return m_BGMVol; }
	public static int GetSEVol() { CheckLoad(); return m_SEVol; }
	public static int GetVoiceVol() { CheckLoad(); return m_VoiceVol; }
	public static int GetMesSpd() { CheckLoad(); return m_MesSpd; }
	public static bool GetVibration() { CheckLoad(); return m_Vibration; }

	public static int GetBGMVolMax() { return VOLUME_MAX; }
	public static int GetSEVolMax() { return VOLUME_MAX; }
	public static int GetVoiceVolMax() { return VOLUME_MAX; }

	public static void SetBGMVol(int _vol) { CheckLoad(); m_BGMVol = Clamp(_vol); CSaveLoadManager.Save(KEY_BGM, m_BGMVol); }
	public static void SetSEVol(int _vol) { CheckLoad(); m_SEVol = Clamp(_vol); CSaveLoadManager.Save(KEY_SE, m_SEVol); }
	public static void SetVoiceVol(int _vol) { CheckLoad(); m_VoiceVol = Clamp(_vol); CSaveLoadManager.Save(KEY_VOICE, m_VoiceVol); }
	public static void SetMesSpd(int _spd) { CheckLoad(); m_MesSpd = Clamp(_spd); CSaveLoadManager.Save(KEY_MES_SPD, m_MesSpd); }

	public static void SetVibration(bool _flag)
	{
		CheckLoad();
		m_Vibration = _flag;
		CSaveLoadManager.Save(KEY_VIBRATION, _flag ? 1 : 0);
	}

	// 1文字あたりの待ち (1/60秒単位)。速度100で待ち無し
	public static float GetMesSpdBase()
	{
		return (VOLUME_MAX - GetMesSpd()) / 10.0f;
	}

	// 句読点・wait タグの待ちの倍率。速度50で等倍
	public static float GetMesSpdConv()
	{
		return GetMesSpdBase() / 5.0f;
	}

	private static int Clamp(int _v)
	{
		if (_v < 0) return 0;
		if (_v > VOLUME_MAX) return VOLUME_MAX;
		return _v;
	}
}
