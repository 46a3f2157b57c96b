/*
 * On Escape, and unless the web view is command-locked, a popup is already shown or the common
 * manager is active, plays the cancel sound and opens a yes/no confirmation popup. The popup's
 * callback destroys the popup and quits on the first button. On application quit, a static Java
 * method is called through the class created in Start.
 */
using UnityEngine;

//アプリケーションの終了チェック
public class CEndApplicationCheck : MonoBehaviour
{
	[HideInInspector] public	bool			m_popup_visible;
	public						string			m_popup_message = "アプリを終了しますか？";
	private						AndroidJavaClass jc;

	// Use this for initialization
	private void Start ()
	{
		jc = new AndroidJavaClass ("com.obrito.androidplugin.StartActivity");
		m_popup_visible = false;
	}

	// Update is called once per frame
	private void Update()
	{
		if(Input.GetKeyDown (KeyCode.Escape)) {
			// 4つのタッチ操作があったらこの中に入らない.
			if(CWebView.Instance.IsCommandLock){
				return;
			}

			if(!m_popup_visible && !CCommonManager.Instance.GetActive()) {
				//SE.
				CSoundManager.PlayCommonSE(CSoundManager.CommonSeCancel);
				
				m_popup_visible = true;
				CPopup popup = new GameObject("Popup").AddComponent<CPopup>();
				popup.OnButtonPressed = new CPopup.m_press_func(OnPopupButtonPressed);
				popup.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, m_popup_message, CPopup.eBUTTON_TYPE.yes, CPopup.eBUTTON_TYPE.no);
			}
		}
	}
	
	private void OnPopupButtonPressed(CPopup popup, int index)
	{
		Destroy(popup.gameObject);
		m_popup_visible = false;
		
		// Index 0 is the first button passed to CreatePopup (yes); any other index only closes the
		// popup.
		if(index == 0) {
			Debug.Log("# Application Quit");
			Application.Quit();
		}
	}

	void OnApplicationQuit()
	{
		jc.CallStatic("callFinish");
	}
}
