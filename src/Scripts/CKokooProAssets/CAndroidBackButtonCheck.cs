/*
 * Each frame, checks for an Escape press and acts as a back button only when no common manager
 * overlay is active. It also needs the web view not to be command-locked and the scene manager to
 * report its update state. The scene must be one that allows the back button and must not be
 * MyPage; then it plays the cancel sound and calls the common manager's removal callback.
 */
using UnityEngine;

public class CAndroidBackButtonCheck : MonoBehaviour
{
	private CSceneManager m_scene_manager = null;

	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(CCommonManager.Instance.GetActive() == false) {
				
				if(m_scene_manager == null) {
					// The scene manager is looked up by object name on the first qualifying Escape
					// press and cached for later presses.
					m_scene_manager = GameObject.Find("SceneManagerObject").GetComponent<CSceneManager>();
				}
				if(CWebView.Instance.IsCommandLock) {
					return;
				}
				// 更新中なら判定に入らない.
				if(m_scene_manager.isSceneStateUpdate() == false) {
					return;
				}
				// マイページでは無効.
				// BackボタンOKのシーンのみ戻る処理.
				if(m_scene_manager.GetSceneName() != "MyPage" &&
					m_scene_manager.isSceneStateUpdate() &&
					m_scene_manager.isBackButtonScene() == true){
					//SE.
					CSoundManager.PlayCommonSE(CSoundManager.CommonSeCancel);
					CCommonManager.Instance.CallBack_Remove();
				}
			}
		}
	}
}
