/*
 * Word filter singleton. The first Instance access instantiates a prefab and builds one filter
 * slot per resource path. Load reads a slot's lines through CTextReader.ReadMultiLine, and Filter
 * checks text line by line with CStringCntrol, masking the first hit. A slot whose lines are
 * unloaded never matches. The order of m_ResourceList must follow eFILTER, because Init stores
 * each index as the slot's type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 文字列フィルター
/// 想定用途:
///	　キャラクターネームのNGワードチェック
///   文章のNGワードチェック
/// </summary>
public class CFilterManager : MonoBehaviour
{
	public enum eFILTER
	{
		PARTIAL_MATCH,			// 部分一致
		REGULAR_EXPRESSION,			// 正規表現
	}

	private string[] m_ResourceList =
	{
		"Filter/filter_partial",
		"Filter/filter_regular",
	};


	private List<CFilterParam> m_FilterList = new List<CFilterParam>();


	private class CFilterParam
	{
		public string[] m_FilterString;
		public string[] m_ReplaceString;
		public eFILTER m_FilterType;
	}




	//--------------------------------------
	//--
	//-- Staticインターフェース
	//--
	//---------------

	// 唯一のアクセス手段
	private static GameObject m_SingletonObject = null;
	public static CFilterManager Instance
	{
		get
		{
			if (m_SingletonObject == null)
			{
				// 初回アクセス時に動的インスタンス化
				m_SingletonObject = Instantiate(Resources.Load("Prefab/FilterManager")) as GameObject;

				// 初回アクセス時にだけInitを呼ぶ。
				m_SingletonObject.GetComponent<CFilterManager>().Init();
			}
			// GetComponent runs on every access. The object survives scene loads through the
			// DontDestroyOnLoad call in Init.
			return m_SingletonObject.GetComponent<CFilterManager>();
		}
	}

	private void Init()
	{
	
		DontDestroyOnLoad( this.gameObject );

		for (int i=0; i<m_ResourceList.Length; i++)
		{
			CFilterParam param = new CFilterParam();

			param.m_FilterString = null;
			param.m_ReplaceString = null;
			param.m_FilterType = (eFILTER)i;

			m_FilterList.Add( param );
		}
	}

	void Update()
	{
	}

	/// <summary>
	/// フィルターのロード
	/// </summary>
	public void Load(eFILTER _type, bool _bReload = false)
	{
		int index = (int)_type;

		CFilterParam param = m_FilterList[index];

		// Lines that are already loaded are kept unless _bReload is true, so repeated calls read
		// the resource only once.
		if (_bReload || param.m_FilterString == null)
		{
			param.m_FilterString = CTextReader.ReadMultiLine(m_ResourceList[index]);
		}
	}

	/// <summary>
	/// 全フィルターのロード
	/// </summary>
	public void LoadAll( bool _bReload = false )
	{
		for (int i=0; i<m_ResourceList.Length; i++)
		{
			CFilterParam param = m_FilterList[i];

			if (_bReload || param.m_FilterString == null)
			{
				param.m_FilterString = CTextReader.ReadMultiLine( m_ResourceList[i] );
			}
		}
	}

	/// <summary>
	/// フィルターのアンロード
	/// </summary>
	public void Unload(eFILTER _type)
	{
		int index = (int)_type;

		CFilterParam param = m_FilterList[index];

		param.m_FilterString = null;
	}

	/// <summary>
	/// フィルターを全てアンロード
	/// </summary>
	public void UnloadAll()
	{
		for (int i = 0; i < m_ResourceList.Length; i++)
		{
			CFilterParam param = m_FilterList[i];
			param.m_FilterString = null;
		}
	}

	/// <summary>
	/// フィルター(全フィルター)
	/// </summary>
	public bool FilterAll(string _str, out string _ret_str)
	{
		string retStr = _str;

		foreach (CFilterParam param in m_FilterList)
		{

			// Each filter checks the original _str, and the result from the first matching slot is
			// returned, so partial match is tried before the regular expression.
			if ( Filter(param.m_FilterType, _str, out retStr))
			{
				_ret_str = retStr;
				return true;
			}
		}

		// When nothing matches, this is the input unchanged, because both helpers return it as
		// given.
		_ret_str = retStr;
		return false;
	}

	/// <summary>
	/// フィルター
	/// </summary>
	/// <param name="_eFilter">0:部分一致 1:正規表現</param>
	/// <param name="_str">検査対象文字列</param>
	/// <param name="_ret">マッチした場合の変換文字列</param>
	/// <returns>true:マッチした/false　マッチせず</returns>
	public bool Filter(eFILTER _eFilter, string _str, out string _ret)
	{
		string retStr = _str;// 返却用テンポラリ
		string replace = "*";// デフォルト置換文字

		CFilterParam param = m_FilterList[(int)_eFilter];

		// Lines are tried in file order and the first matching line ends the search, so later
		// lines never mask the same text.
		if (param.m_FilterString != null)
		{
			// フィルター文字列用ループ
			for (int i = 0; i < param.m_FilterString.Length; i++)
			{
				// フィルター文字列　一行単位で扱う
				string filterStr = param.m_FilterString[i];

				switch (_eFilter)
				{
					case eFILTER.PARTIAL_MATCH:
						{
							// Because replace is non-null, a hit comes back masked: the line "abc"
							// turns "xabcx" into "x***x".
							if (CStringCntrol.Partial(_str, filterStr, out retStr, replace))
							{
								_ret = retStr;
								return true;
							}
						}
						break;
					case eFILTER.REGULAR_EXPRESSION:
						{
							// A line that matches only an empty string counts as no hit.
							if (CStringCntrol.Regular(_str, filterStr, out retStr, replace))
							{
								_ret = retStr;
								return true;
							}
						}
						break;
				}
			}
		}

		_ret = retStr;
		return false;

	}
	
}
