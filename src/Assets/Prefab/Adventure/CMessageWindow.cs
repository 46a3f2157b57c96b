using UnityEngine;

// メッセージウィンドウの文字送り (UILabelExt と同じオブジェクトに付ける)
// CScriptParser が CScriptText.ConvertFullText 済みのテキストを渡す。
// 文字毎の表示開始時間は CScriptText が COption の文字送り速度から計算してある。
public class CMessageWindow : MonoBehaviour
{
	private UILabelExt m_Label;
	private string m_Source = string.Empty;		//改行前のテキスト (待ち時間の添字)
	private string m_Text = string.Empty;		//ウィンドウ幅で改行したテキスト
	private int m_Count;						//表示している文字数 (m_Text)
	private float m_Time;
	private string[] m_Speaker;
	private string[] m_Speaking;				//口を動かしている話者

	void Awake()
	{
		m_Label = GetComponent<UILabelExt>();
	}

	void Update()
	{
		if (GetEnd())
		{
			return;
		}
		m_Time += CScript.deltaTime;
		int count = CScriptText.PrepareGetMessageCount(m_Source, m_Time);
		//改行で増えた文字を飛ばして位置を合わせる
		int pos = 0;
		for (int i = 0; i < count && pos < m_Text.Length; pos++)
		{
			if (m_Text[pos] == m_Source[i])
			{
				i++;
			}
		}
		if (count >= m_Source.Length)
		{
			pos = m_Text.Length;
		}
		if (pos != m_Count)
		{
			m_Count = pos;
			m_Label.text = m_Text.Substring(0, m_Count);
		}
		if (GetEnd())
		{
			SpeakEnd();
		}
	}

	public void Set(string _text)
	{
		m_Source = _text;
		m_Text = CScriptText.PrepareSetMessage(_text, false);
		m_Time = 0.0f;
		m_Count = 0;
		m_Label.text = string.Empty;
		SpeakStart();
	}

	public bool GetEnd()
	{
		return m_Count >= m_Text.Length;
	}

	public void Skip()
	{
		m_Count = m_Text.Length;
		m_Label.text = m_Text;
		SpeakEnd();
	}

	public void Clear()
	{
		m_Source = string.Empty;
		m_Text = string.Empty;
		m_Count = 0;
		m_Label.text = string.Empty;
		SpeakEnd();
	}

	// 話者 (キャラ・Live2D の名前) : 文字送りの間 口を動かす
	public void SetSpeaker(string[] _ids)
	{
		m_Speaker = _ids;
	}

	private void SpeakStart()
	{
		SpeakEnd();
		if (m_Speaker == null)
		{
			return;
		}
		m_Speaking = m_Speaker;
		CScriptParser parser = GetParser();
		for (int i = 0; i < m_Speaking.Length; i++)
		{
			CLive2DManager_ADV.Instance.MouthStart(m_Speaking[i]);
			if (parser != null)
			{
				parser.CHARA_Speak(m_Speaking[i]);
			}
		}
	}

	private void SpeakEnd()
	{
		if (m_Speaking == null)
		{
			return;
		}
		CScriptParser parser = GetParser();
		for (int i = 0; i < m_Speaking.Length; i++)
		{
			CLive2DManager_ADV.Instance.MouthStop(m_Speaking[i]);
			if (parser != null)
			{
				parser.CHARA_SpeakEnd(m_Speaking[i]);
			}
		}
		m_Speaking = null;
	}

	private CScriptParser GetParser()
	{
		GameObject obj = GameObject.Find("SceneObject");
		return obj != null ? obj.GetComponent<CScriptParser>() : null;
	}
}
