/*
 * String helpers for word checks. Partial and Regular find a filter in the text and mask each
 * matched character, while IsEm, IsEn and IsJapanese classify characters with regular expressions.
 * Every public method first runs the length warning.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CStringCntrol : MonoBehaviour
{
	static public int m_StringMax = 512;

	/// <summary>
	/// ※注 NGワードチェック用前提
	/// 文字列の部分一致 マッチした文字を置換する
	/// </summary>
	/// <param name="_str">チェック対象文字列</param>
	/// <param name="_filter">チェックする文字</param>
	/// <param name="_ret">返却文字列</param>
	/// <returns>部分一致:true／不一致:false</returns>
	static public bool 	Partial(string _str, string _filter, out string _ret, string _replaceString = "")
	{
		// 文字列の長さチェック
		IsStringOver(_str);

		if (_str.Contains(_filter))
		{
			// Any non-null replacement, even the default empty one, turns on masking. Each filter
			// character becomes "※" if IsEm and "*" otherwise, so "ab" masks to "**" wherever it
			// occurs.
			if (_replaceString != null)
			{
				// 文字列属性のチェック
				string replaceStr = string.Empty;

				for (int i=0; i<_filter.Length; i++)
				{
					if ( IsEm( _filter[i].ToString() ) )
					{
						replaceStr += "※";
					}
					else
					{
						replaceStr += "*";
					}
				}

				_str = _str.Replace(_filter, replaceStr);
			}

			_ret = _str;
			return true;

		}

		_ret = _str;
		return false;

	}

	/// <summary>
	/// ※注 NGワードチェック用の文字列前提
	/// 正規表現チェック
	/// </summary>
	/// <param name="_str">チェック対象文字列</param>
	/// <param name="_filter">チェックする正規表現文字列</param>
	/// <param name="_ret">返却文字列</param>
	/// <returns>マッチ:true／非マッチ:false</returns>
	static public bool Regular(string _str, string _filter, out string _ret, string _replace_string = null)
	{
		// 文字列の長さチェック

		IsStringOver(_str);

		bool is_fined = false;

		_ret = _str;

		// Regex.Match finds only the first match, but the Replace below masks every copy of that
		// text. For example, pattern "a+" on "baab aa" gives "b**b **".
		Match match = Regex.Match(_str, _filter);

		// A zero-length match counts as no match.
		if (match.Length > 0)
		{
			if (_replace_string != null)
			{
				// 文字列属性のチェック!
				string replaceStr = string.Empty;
				string work_str = match.ToString();


				for (int i = 0; i < work_str.Length; i++)
				{
					if (IsEm(work_str[i].ToString()))
					{
						replaceStr += "※";
					}
					else
					{
						replaceStr += "*";
					}
				}

				_str = _str.Replace(work_str, replaceStr);
			}

			

			is_fined = true;
		}

		_ret = _str;

		return is_fined;
	}

	static public bool IsEm(string _str)
	{
		IsStringOver(_str);
		// （文字列が空ならスルー）
		if ( _str.Length == 0 )
		{
			return false;
		}

		// 二バイト文字のみならマッチする。
		return Regex.IsMatch(_str, "^[^ -~｡-ﾟ]+$");

	}

	static public bool IsEn(string _str)
	{
		IsStringOver(_str);
		// （文字列が空ならスルー）
		if ( _str.Length == 0 )
		{
			return false;
		}

		// 二バイト文字を含むならマッチしない。
		return !Regex.IsMatch(_str, "[^ -~｡-ﾟ]");
	}

	static public bool IsJapanese(string _str)
	{
		IsStringOver(_str);
		// An empty string returns true because the loop never runs. The flag turns true as soon as
		// any of the three block tests matches the character.
		foreach (char c in _str)
		{
			string s = c.ToString();

			bool bNotJapanese = false;

			//	ひらがなと、カタカナと、漢字のみの文字列ならマッチする。
			//	全角記号は、マッチしない。（「ー」は、そもそもカタカナ。紛らわしいので注意）

			if (!bNotJapanese)
			{
				bNotJapanese |= Regex.IsMatch(s, @"^\p{IsHiragana}*$");
			}

			if (!bNotJapanese)
			{
				bNotJapanese |= Regex.IsMatch(s, @"^\p{IsKatakana}*$");
			}

			if (!bNotJapanese)
			{
				bNotJapanese |= Regex.IsMatch(s, @"^\p{IsCJKUnifiedIdeographs}*$");
			}

			if (!bNotJapanese)
			{
				return false;
			}
		}

		return true;
	}

	static private bool IsStringOver(string _str)
	{
		// Lengths of 512 or more log a warning and return true, and shorter strings return false.
		if ( _str.Length >= m_StringMax )
		{
			Debug.LogWarning("Warning CStringCntrol 文字列が長すぎる");
			return true;
		}

		return false;
	}
}
