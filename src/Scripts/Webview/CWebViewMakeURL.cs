using System.Collections;
using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 5.
public class CWebViewMakeURL
{
	private static CWebViewMakeURL instance;
	public static CWebViewMakeURL Instance { get { if (instance == null) instance = new CWebViewMakeURL(); return instance; } }

	private static System.Exception Todo() { return new System.NotImplementedException("CWebViewMakeURL (issue 5)"); }

	public string MakeURL(string _page) { throw Todo(); }
	public string MakeURL(string _page, Hashtable _params) { throw Todo(); }
	public string AddCommonKey(string _url) { throw Todo(); }
	public string AddCommonKeyOnCheck(string _url) { throw Todo(); }
}
