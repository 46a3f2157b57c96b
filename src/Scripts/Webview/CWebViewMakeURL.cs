using System.Collections;
using UnityEngine;

/// <summary>
/// WebViewで開くページのURL作成
/// url_web + ページ名 + ?key=value&... に共通キー(pid,appver,main_revision,hkey,update_count)を付ける
/// </summary>
public class CWebViewMakeURL
{
	private static CWebViewMakeURL instance;
	public static CWebViewMakeURL Instance { get { if (instance == null) instance = new CWebViewMakeURL(); return instance; } }

	public string MakeURL( string _page )
	{
		return MakeURL( _page, null );
	}

	// ページ名とGETパラメータ(nullの値は付けない)からURLを作る
	public string MakeURL( string _page, Hashtable _params )
	{
		return AddCommonKey( AddQuery( CGlobalConfig.UrlWeb + _page, _params ) );
	}

	// URLに共通キーを付ける(既にあるキーは付けない)
	public string AddCommonKey( string _url )
	{
		Hashtable common = new Hashtable();
		new CWebApiPostData().SetCommonHash( common );
		return AddQuery( _url, common );
	}

	// 自サーバのページへのリンクだけ共通キーを付ける
	public string AddCommonKeyOnCheck( string _url )
	{
		if( !_url.StartsWith( CGlobalConfig.UrlWeb ) )
		{
			return _url;
		}
		return AddCommonKey( _url );
	}

	private string AddQuery( string _url, Hashtable _params )
	{
		if( _params == null )
		{
			return _url;
		}
		string url = _url;
		foreach( DictionaryEntry pair in _params )
		{
			string key = pair.Key.ToString();
			int query = url.IndexOf('?');
			if( pair.Value == null || ( query >= 0 && ( "&" + url.Substring( query + 1 ) ).Contains( "&" + key + "=" ) ) )
			{
				continue;
			}
			url += ( query < 0 ? "?" : "&" ) + key + "=" + WWW.EscapeURL( pair.Value.ToString() );
		}
		return url;
	}
}
