/*
 * Loading screen for the temporary download. On start it registers itself as the download
 * manager's delegate and loads its background and tip images from a local header JSON. It shows
 * the total download size in whole megabytes using up to four digit textures, then starts the
 * download. Advance fills the load bar. finish clears the download lists, saves the refresh and
 * update counters handed over in scene data, and leaves: to Title when NotDownLoadComplete was
 * passed, otherwise to the next scene. If the download cannot start, _Start does the same cleanup
 * and leaves at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CSceneLoading : CSceneBase, CDownloadDelegate {
	// 端末毎のオフセット値
	private const float iPHONE4S_OFFSET_LINE1 = -390.0f;
	private const float iPHONE4S_OFFSET_LINE2 = -340.0f;
	private const float iPHONE4S_OFFSET_LINE3 = -300.0f;

	[SerializeField]
	GameObject m_BgTexture;
	[SerializeField]
	GameObject m_TipsTexture;
	[SerializeField]
	GameObject m_LoadBarTexture;
	[SerializeField]
	GameObject m_LoadBarBgTexture;
	[SerializeField]
	GameObject m_WarningTexture;
	[SerializeField]
	GameObject m_MBTexture;
	[SerializeField]
	GameObject m_NowLoadingTexture;
	[SerializeField]
	GameObject m_Num0Texture;
	[SerializeField]
	GameObject m_Num1Texture;
	[SerializeField]
	GameObject m_Num2Texture;
	[SerializeField]
	GameObject m_Num3Texture;

	Texture m_BGTexture = null;

	[SerializeField]
	List<Texture> m_TipsTextureList = new List<Texture>();
	[SerializeField]
	List<Texture> m_NumTextureList = new List<Texture>();

	int m_TapNum;

	bool m_NotComplete;

	bool m_UseDownloadData = false;

	/// <summary>
	/// CSceneBase override
	/// </summary>
	protected override void _Start() {
		// Registered before the download is started further down.
		CDownloadManager.Instance.setDownloadDelegate = this;
		m_NotComplete = false;
		// True only when the header JSON loaded; OnDestroy uses this flag to decide whether to
		// destroy the loaded textures.
		m_UseDownloadData = getDownloadFile();

		IPhone4sDispChange();
		CScreen.SetNeverSleep();

		// The flag is read and then cleared, so finish uses the value captured here.
		if (m_csmanager.getNextSceneData("NotDownLoadComplete") != null) {
			m_NotComplete = (bool)m_csmanager.getNextSceneData("NotDownLoadComplete");
			m_csmanager.clearSceneData("NotDownLoadComplete");
		}

		m_TapNum = 0;

		bool dlcomp = CDownloadManager.Instance.StartTmpDownload();

		// ダウンロードサイズ表示
		bool sizecomp = SetDispDownLoadSize((int)CDownloadManager.Instance.TmpDListAllSize);
		
		// A failed start cleans up and leaves straight away. Otherwise, a size of at least 1 MB
		// fades the loading screen in, and a size under 1 MB, where SetDispDownLoadSize returned
		// true, shows the wait animation.
		if (!dlcomp) {
			// ファイル不正などでメモリ状態を正常状態に戻してタイトルへ	
			CDownloadManager.Instance.DeleteTmpList();
			CDownloadManager.Instance.clear();
			//ここでリフレッシュカウントを更新
			if (m_csmanager.getNextSceneData("REFRESH_COUNT") != null) {
				// The unboxing cast requires the stored scene value to be a boxed int.
				CSaveLoadManager.Save("refresh_count", (int)m_csmanager.getNextSceneData("REFRESH_COUNT"));
				m_csmanager.clearSceneData("REFRESH_COUNT");
			}
			//ここでアップデートカウントを更新
			if (m_csmanager.getNextSceneData("UPDATE_COUNT") != null) {
				CSaveLoadManager.Save("update_count", (int)m_csmanager.getNextSceneData("UPDATE_COUNT"));
				m_csmanager.clearSceneData("UPDATE_COUNT");
			}
			CScreen.EndNeverSleep();
			// Leaves with a 0.17 s fade, the same duration finish uses.
			m_csmanager.LoadScene_NextSceneFadeAnime(0.17f);
		}
		else if (!sizecomp) {
			// ロード画面通過
			m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime);
		}
		else {
			// ウェイトを読ませる
			CWaitAnime.waitStart();
		}
	}
	
	/// <summary>
	/// CSceneBase virtual
	/// </summary>
	protected override void _Update() {

		// タップされたらチップを切り替えよう
		if(Input.touchCount > 0){
				// touchCount is checked first, so GetTouch(0) in CheckTap always has a touch to
				// read.
				CheckTap();
		}

	}

	// シーン削除時
	void OnDestroy()
	{
		// Destroys only textures that getDownloadFile loaded at runtime. When the header failed to
		// load, the serialized textures are left alone.
		if( m_UseDownloadData ){
			// 細かく使っているのでリストの数分削除
			for( int i = 0; i < m_TipsTextureList.Count; i++ ){
				UnityEngine.Object.Destroy( m_TipsTextureList[i]);
			}
			UnityEngine.Object.Destroy( m_BGTexture );
		}
	}

	/// <summary>
	/// タップされたらTipsを切り替え
	/// </summary>
	private void CheckTap(){
		
		// タッチを取る
		if(Input.GetTouch(0).phase == TouchPhase.Ended){
			m_TapNum += 1;
			
			// Wraps the index, e.g. with six tips the taps go 0 through 5 and then back to 0. A
			// touch counts once, when finger 0 lifts.
			if(m_TipsTextureList.Count <= m_TapNum){
				m_TapNum = 0;
			}
			
			m_TipsTexture.GetComponent<UITexture>().mainTexture = m_TipsTextureList[m_TapNum];
		}
	}
	
	/// <summary>
	/// 報告
	/// </summary>
	public void Advance(float _ans) {
		Debug.Log(_ans);
		// The value is used directly as the fill fraction, so it is expected in the range 0 to 1.
		m_LoadBarTexture.GetComponent<UITexture>().fillAmount = _ans;
	}
	
	/// <summary>
	/// 完了
	/// </summary>
	public void Complete(CDownloadPack w) {
	}
	
	/// <summary>
	/// ロードシーン終了
	/// </summary>
	public void finish(int code) {

		// リストを削除
		CDownloadManager.Instance.DeleteTmpList();
		CDownloadManager.Instance.clear();
		CScreen.EndNeverSleep();
		// カウンターの保存
		if (m_csmanager.getNextSceneData("REFRESH_COUNT") != null) {
			CSaveLoadManager.Save("refresh_count", (int)m_csmanager.getNextSceneData("REFRESH_COUNT"));
			m_csmanager.clearSceneData("REFRESH_COUNT");
		}

		if (m_csmanager.getNextSceneData("UPDATE_COUNT") != null) {
			CSaveLoadManager.Save("update_count", (int)m_csmanager.getNextSceneData("UPDATE_COUNT"));
			m_csmanager.clearSceneData("UPDATE_COUNT");
		}
		// The flag comes from scene data read in _Start.
		if( m_NotComplete){
			// まだリソースファイルがない場合は通信無しでタイトルに戻す。
			m_csmanager.NextSceneFadeAnime( "Title", 0.17f, false, false, string.Empty);
		}else{
			// ロード画面通過
			m_csmanager.LoadScene_NextSceneFadeAnime(0.17f);
		}
		// ウェイト閉じる
		CWaitAnime.waitEnd();
	}

	/// <summary>
	/// ローディング画面でダウンロードサイズを表示する
	/// 4桁制限
	/// </summary>
	/// <param name="size">Size.</param>
	/// "/" + size で表示され、
	private bool SetDispDownLoadSize(int size){
		bool isCheckCapacity = false;
		// Integer division by 1048576 truncates, e.g. 5,500,000 bytes gives 5 and 900,000 gives 0.
		size = size / 1048576;// byteをMByteに変換
		if (m_Num0Texture != null) {
			// Any size under 1 MB is shown as 1 and makes the method return true.
			if( size <= 0 ){
				isCheckCapacity = true;
				size = 1;// 表示は0は避けて1にする
			}
			// Picks the digits from the right. For 1234 this gives 4, then (1234%100)/10 = 3, then
			// 234/100 = 2, then 1. Sizes of 10000 or more show only their last four digits.
			// m_NumTextureList needs ten entries.
			m_Num0Texture.GetComponent<UITexture>().mainTexture = m_NumTextureList[(size % 10)];
		}
		if (m_Num1Texture != null) {
			if( size < 10 ){
				// Leading digits are hidden rather than drawn as 0; nothing here turns them back
				// on.
				m_Num1Texture.GetComponent<UITexture>().enabled = false;
			}
			m_Num1Texture.GetComponent<UITexture>().mainTexture = m_NumTextureList[(size % 100) / 10];
		}
		if (m_Num2Texture != null) {
			if( size < 100 ){
				m_Num2Texture.GetComponent<UITexture>().enabled = false;
			}
			m_Num2Texture.GetComponent<UITexture>().mainTexture = m_NumTextureList[(size % 1000) / 100];
		}
		if (m_Num3Texture != null) {
			if( size < 1000 ){
				m_Num3Texture.GetComponent<UITexture>().enabled = false;
			}
			m_Num3Texture.GetComponent<UITexture>().mainTexture = m_NumTextureList[(size % 10000) / 1000];
		}
		return isCheckCapacity;
	}

	/// <summary>
	/// iPhone4s用にローディング画面の構成を少し変える
	/// </summary>
	void IPhone4sDispChange(){
		// On the 4S display, only the y position of the load bar, its background, the warning, and
		// the size labels moves to a fixed offset; x and z stay as they were.
		if (CScreen.Is4SDisplay) {
			Vector3 obj_pos_y;
			obj_pos_y = m_LoadBarTexture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE1;
			m_LoadBarTexture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_LoadBarBgTexture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE1;
			m_LoadBarBgTexture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_WarningTexture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE2;
			m_WarningTexture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_NowLoadingTexture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE3;
			m_NowLoadingTexture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_MBTexture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE3;
			m_MBTexture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_Num0Texture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE3;
			m_Num0Texture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_Num1Texture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE3;
			m_Num1Texture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_Num2Texture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE3;
			m_Num2Texture.transform.localPosition = obj_pos_y;
			obj_pos_y = m_Num3Texture.transform.localPosition;
			obj_pos_y.y = iPHONE4S_OFFSET_LINE3;
			m_Num3Texture.transform.localPosition = obj_pos_y;
		}
	}

	bool getDownloadFile()
	{
		string defpath = "loading/loading001/";
		//リストにjsonファイルを取得し、書かれているファイル名をTextureにいれる
		Hashtable header = CFileManager.LoadJson(defpath + "header.json", false);
		// Without a header, the method returns false and the serialized images stay in place.
		if( header == null ){
			return false;
		}
		m_BGTexture = CFileManager.LoadTexture(defpath + header["IMG_SYS_DOWNLOAD"], true);
		// Assigns by index, so the serialized list must already hold at least six entries;
		// otherwise the indexer throws.
		m_TipsTextureList[0] = CFileManager.LoadTexture(defpath + header["IMG_SYS_TIPS1"], true);
		m_TipsTextureList[1] = CFileManager.LoadTexture(defpath + header["IMG_SYS_TIPS2"], true);
		m_TipsTextureList[2] = CFileManager.LoadTexture(defpath + header["IMG_SYS_TIPS3"], true);
		m_TipsTextureList[3] = CFileManager.LoadTexture(defpath + header["IMG_SYS_TIPS4"], true);
		m_TipsTextureList[4] = CFileManager.LoadTexture(defpath + header["IMG_SYS_TIPS5"], true);
		m_TipsTextureList[5] = CFileManager.LoadTexture(defpath + header["IMG_SYS_TIPS6"], true);
		
		m_BgTexture.GetComponent<UITexture>().mainTexture = m_BGTexture;
		m_TipsTexture.GetComponent<UITexture>().mainTexture = m_TipsTextureList[0];
		return true;
	}
}
