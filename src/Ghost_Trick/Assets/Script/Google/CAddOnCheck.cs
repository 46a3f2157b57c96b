using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 7.
public class CAddOnCheck : MonoBehaviour
{
	private static CAddOnCheck instance;
	public static CAddOnCheck Instance
	{
		get { if (instance == null) instance = new GameObject("CAddOnCheck").AddComponent<CAddOnCheck>(); return instance; }
	}
	private static System.Exception Todo() { return new System.NotImplementedException("CAddOnCheck (issue 7)"); }

	public string m_received_addon_id;
	public bool m_getidlistcomplete;

	public bool getServerProductIDList() { throw Todo(); }
	public void getServerProductIDListInit() { throw Todo(); }
	public void setServerProductIDListComplete(bool _flag) { throw Todo(); }
	public void callTimeOutCheck() { throw Todo(); }
	public void callTimeOutStop() { throw Todo(); }
	public void resetPopupCount() { throw Todo(); }
	public int addPopupCount() { throw Todo(); }
	public bool dataCheck(int _buyaddon, string _receipt) { throw Todo(); }
	public void BuyAddon(string _addon_id, string _jewel_set_id) { throw Todo(); }
	public void OnBeginCheckStart() { throw Todo(); }
}
