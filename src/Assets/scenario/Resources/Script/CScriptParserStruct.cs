/**
 * シナリオスクリプトのコマンド定義
 * CScriptParser が解析したコマンドの値を入れる
 */
public class CScriptParserStruct
{
	public enum eState
	{
		None,
		End,
		TextWait,
		SelectWait,
		WindowWait,
		AnimationWait,
		CharaAnimationWait,
		BGMWait,
		FadeInWait,
		FadeOutWait,
		CHECK_NUM_Wait,
		PassCommandWait,
		PassWebScene,
	}

	public enum eSpace { None, Left, Center, Right }
	public enum eRepeatType { Restart, Roundtrip }
	public enum eEaseType { None, In, Out, Inout }
	public enum ePage { Front, Back }
	public enum eVector { Left, Right, Up, Down }
	public enum eTransitionType { Fade, Push, Slide }
	public enum eCalc { Plus, Minus, Multipiled, Devided, Equal, RandomNum }
	public enum eComp { High, HighEqual, Equal, LowEqual, Low }
	public enum eQuakeType { All, BG, Window }
	public enum eWindowType { Alpha, Slide }
	public enum eAlbumType { Still, Voice }

	public struct sCommandCommon
	{
		public string name;
		public string filename;
		public int posX, posY, endX, endY;
		public int anchorX, anchorY;
		public bool curve;
		public float alpha, endAlpha;
		public float scale, endScale;
		public int time, repeat, wait, easePower;
		public eRepeatType repeatType;
		public eEaseType easeType;
		public ePage page;
	}

	public struct sCommandTime { public int time, wait; }
	public struct sCommandColor { public int r, g, b; }

	public struct sTextTag
	{
		public string m_text;
		public float m_wait;
		public int m_pos;
		public int m_len;
	}

	public struct sCommandBG { public sCommandCommon common; }
	public struct sCommandSTILL { public sCommandCommon common; }
	public struct sCommandIMAGE { public sCommandCommon common; }
	public struct sCommandEFFECT { public sCommandCommon common; }

	public struct sCommandCHARA
	{
		public sCommandCommon common;
		public string face;
		public eSpace space, endSpace;
	}

	public struct sCommandLive2D
	{
		public sCommandCommon common;
		public string action, mouth, neutral;
		public eSpace space, endSpace;
	}

	public struct sCommandTRANSITION
	{
		public eTransitionType type;
		public int time;
		public eVector vector;
	}

	public struct sCommandTRANSITION_RULE
	{
		public string fileName;
		public int time;
	}

	public struct sCommandSE { public string name, filename; public int time, count; }
	public struct sCommandSE_STOP { public string name; }
	public struct sCommandVOICE { public string filename; }
	public struct sCommandBGM { public string name, filename; public int fadeTime; }
	public struct sCommandBGM_STOP { public string name; public int fadeTime; }

	public struct sCommandMOVIE
	{
		public string filename, item, effect;
		public int count, fadeTime;
		public bool reload;
	}

	public struct sCommandFADE_OUT { public sCommandColor color; public sCommandTime time; }
	public struct sCommandFADE_IN { public sCommandTime time; }

	public struct sCommandWINDOW_VIEW
	{
		public bool hidden;
		public eWindowType type;
		public sCommandTime time;
	}

	public struct sCommandQUAKE
	{
		public int count, shakeX, shakeY, stepX, stepY;
		public eQuakeType type;
		public sCommandTime time;
	}

	public struct sCommandQUAKE_STOP { public eQuakeType type; }
	public struct sCommandSELECT_ADD { public string text, eventLabel, effect, savekey; }
	public struct sCommandGO_TO { public string eventLabel, filename; }

	public struct sCommandNUMBER
	{
		public string name;
		public eCalc type;
		public string value, valueName;
	}

	public struct sCommandCHECK_NUM_INT
	{
		public string name, type;
		public int value;
		public string eventLabel;
	}

	public struct sCommandCHECK_NUM_NUM { public string name, type, valueName, eventLabel; }
	public struct sCommandPASS { public string passkey, passtype, value, name, ng; }

	public struct sCommandALBUM_FLAG
	{
		public eAlbumType type;
		public string characterkey, albumkey;
	}

	public struct sCommandSEND_VMAIL { public string mailkey; }

	public struct sCommandPlaySerialAnimation
	{
		public string animation_key;
		public int count;
		public string effect, item;
	}
}
