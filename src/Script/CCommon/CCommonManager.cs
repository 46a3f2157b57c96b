using System.Collections;
using System.Text;
using UnityEngine;

// コモンの全体的な操作を行うクラス.
// ヘッダーとアイテムだけ.6tabは./CommonTab/C6TabCreater.
public class CCommonManager : MonoBehaviour
{
	// 停止画面などに使う.
	private static GameObject  m_Instance    = null;
	public static CCommonManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = GameObject.Find("CommonManager");
			}
			return m_Instance.GetComponent<CCommonManager>();
		}
	}

	// HEADER WORK ITEMS.
	[SerializeField]
	private CCommonHeader	m_CommonHeader;
	[SerializeField]
	private CCommon6Tab	m_Common6Tab;
	[SerializeField]
	private CCommonItem	m_CommonItem;

	// 選択チュウ可能.
	[SerializeField]
	private BoxCollider  m_CollisionBoard = null;

	[SerializeField]
	private GameObject[]  m_ButtonList = null;

	[SerializeField]
	private CButtonControl	m_ButtonControl  = null;
	
	// ボタンの定義順番と一致させる
	public EventDelegate[] m_ButtonAction;

	// 参照->シーンマネージャー
	private CSceneManager  m_SceneManager = null;
	private string  m_SceneBuffer = null;

	// ワークポイント.
	private int m_WorkPoint;
	private int m_WorkPointMax;
	private long m_WorkRecoveryTime;
	private long m_WorkIntervalBuff;

	private int[] m_BadgeTempArrey = new int[3];

	// タブ切り替え.
	public enum eMENU
	{
		HEADER,
		ITEMS,
		FOOTER,
	}
	
	// どのシーンなのか.
	public enum eCOMMON_HEADER_TYPE
	{
		NONE,				// ヘッダー無し.
		HEADER_ONLY,		// ヘッダーのみ.
		HEADER_AND_ITEMS,	// ヘッダーとアイテムのみ.
	}
	public enum eCOMMON_FOOTER_TYPE
	{
		NONE,			// フッター無し.
		MENU_TAB,		// 6メニュー.
	}
	
	// 各機能.
	public enum eFOOTER_BUTTON
	{
		MYPAGE,
		MYROOM,
		KARE,
		GATYA,
		SHOP,
		CONFIG,
	}

	// どのシーンなのか更新
	public bool UpdateView(string _scene)
	{
		if (m_SceneBuffer == _scene) {
			return false;
		}
		// アイテムzorderの特殊処理.
		m_CommonItem.SetUseItemObject(CGlobalConfig.GameKey);

		bool ret = m_CommonHeader.SetData(_scene);
		
		if(m_Common6Tab.SetActiveSceneName(_scene))
		{
			UpdateBadge();
		}
		
		// カバンはヘッダーのデータに依存.
		m_CommonItem.SetActiveSceneName(_scene);
		m_SceneBuffer = _scene;
		
		// ズバリ描画してくれ.
		return ret;
	}

	public void SetCurrentScene(string _scene_name)
	{
		m_SceneBuffer = _scene_name;
	}

	// コールバック関数**************************************************

	// ヘッダーのボタン種別の取得.
	public CCommonHeader.eBUTTON GetButton(GameObject _obj)
	{
		return m_CommonHeader.GetButton(_obj);
	}

	// ヘッダーのボタンがおされた.
	public void PressButton(GameObject _obj)
	{
		if (CWebView.Instance.IsCommandLock) {
			return;
		}
		CWebView.Instance.IsCommandLock = true;
		
		CCommonHeader.eBUTTON _type = m_CommonHeader.GetButton(_obj);
		EventDelegate     _func = m_ButtonAction[(int)_type];

		if (_func == null) {
			Debug.LogError("Error:[CCommonManager PressButton] noting callback function");
			return;
		}

		_func.Execute();
	}

	public void SetHeaderString(string _dummy, string _param)
	{
		m_CommonHeader.SetHeaderString(_param);
	}

	public void SetData(string _scene_name, string _type, string _title, string _tab)
	{
		
		switch(_type)
		{
		case "SINPLE":
			m_CommonHeader.SetData(CCommonHeader.eBUTTON.REMOVE, _title);
			m_CommonItem.SetActive(false);
			break;
		case "RICH":
			m_CommonHeader.SetData(CCommonHeader.eBUTTON.REMOVE, _title);
			m_CommonItem.SetActive(true);
			break;
		case "NONE":
			m_CommonHeader.SetData(CCommonHeader.eBUTTON.NONE, _title);
			m_CommonItem.SetActive(false);
			break;
		case "SE":
			m_CommonHeader.SetDataRight(CCommonHeader.eBUTTON.REMOVE, CCommonHeader.eBUTTON.VOLUME, _title);
			m_CommonItem.SetActive(false);
			break;
			
		case "SE_RICH":
			m_CommonHeader.SetDataRight(CCommonHeader.eBUTTON.REMOVE, CCommonHeader.eBUTTON.VOLUME, _title);
			m_CommonItem.SetActive(true);
			break;
		}
		
		bool ftab = false;
		switch(_tab){
		case "MYPAGE":
			CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.MYPAGE);
			ftab = true;
			break;
		case "MYROOM":
			CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.MYROOM);
			ftab = true;
			break;
		case "CHARACTER":
			CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.KARE);
			ftab = true;
			break;
		case "CAPSULE":
			CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.GATYA);
			ftab = true;
			break;
		case "SHOP":
			CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.SHOP);
			ftab = true;
			break;
		case "OPTION":
			CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.CONFIG);
			ftab = true;
			break;
			
		default:
			break;

		}
		
		m_Common6Tab.SetActive(ftab);
		
	}

	// 操作ロックの種類 (SetActive の _id).
	public enum eLOCK_TYPE
	{
		COMMAND = 2,
	}

	// フィードバック処理.
	public void SetActive(bool _flag, int _id = 0)
	{
		uint _move = 1;
		if (_id != 0) {
			_move <<= _id;
		} else {
			if (_flag) { m_set_count ++; }
			else { m_set_count --; }
			if (m_set_count < 0) { m_set_count = 0; }
		}

		if (_flag) {
			m_board_active_flg |= _move;
		} else {
			m_board_active_flg &= ~_move;
		}
		
		if (m_board_active_flg != 0 || m_set_count != 0) {
			m_CollisionBoard.gameObject.SetActive(true);
		} else {
			m_CollisionBoard.gameObject.SetActive(false);
		}
	}

	public void ActiveCountClear()
	{
		m_board_active_flg = 0;
		m_set_count = 0;
	}
	public void SetActiveOff()
	{
		if (m_board_active_flg == 0 && m_set_count == 0) {
			m_CollisionBoard.gameObject.SetActive(false);
		}
	}
	public bool GetActive()
	{
		return m_CollisionBoard.gameObject.activeInHierarchy;
	}

	// フッターのタブを選択に変化.
	public void SetFooterButton(eFOOTER_BUTTON _button)
	{
		GameObject _buff = m_ButtonList[(int)_button];
		m_ButtonControl.ActiveSprite(_buff);
	}

	// マイページからアイテムの情報を受け取る.
	public void UpdateItem()
	{	
		//	7.  1つのワレットに、
		//	「コイン」「チケット」「ジェム」等の支払いに使うものがあり、
		//		ワレットの中身を整理する必要
	
		Hashtable _header = CObjectLoad.PlayerWallet("header");
		
		if (_header == null) {
			return;
		}
		
		//{"delta":-1,"coin":20200,"jewel":0,"ticket":2026,"position":2,"created_at":"2014-07-22T12:54:28+09:00"}

		string[] tags = new string[]{ "jewel", "ticket","coin", "work_point"};
		for (int i = 0; i < tags.Length; ++i)
		{
			string tage = tags[i];
			
			int item = _header.ContainsKey(tage) ? (int)_header[tage] : 0;

			CNumber _obj = m_CommonItem.GetItem((CCommonItem.eITEM)i);
			if (_obj != null) {
				_obj.SetParam(_obj.transform, item);
			}
			
			// ワークポイントインターバルの回復
			if(i == 3){
				m_WorkPoint = item;
			}
		}
		
		//クローゼットの拡張分の送信処理
		int extensionPoint = _header.ContainsKey("closet_size") ? (int)_header["closet_size"] : 0;
		CAvatarManager.Instance.SetMaxClosetValue(extensionPoint);

		// ワークポイント回復インターバルの保管
		m_WorkRecoveryTime = _header.ContainsKey("work_point_recovery_time") ? (int)_header["work_point_recovery_time"] : 9999;
		//最大ワークポイントの保管
		m_WorkPointMax = _header.ContainsKey("work_point_max") ? (int)_header["work_point_max"] : 3;
	}

	// ワークポイント回復処理
	public void UpdateWorkPoint(){
		
		// 回復無し
		if(m_WorkRecoveryTime == 0){
			return;
		}

		long time = CTimeManager.Instance.GetIntarvalTime();
		if(time < 0){
			return;
		}
		
		if(m_WorkIntervalBuff != time)
		{
			
			int recoveryWP = (int)(time / m_WorkRecoveryTime);

			int resultWP = m_WorkPoint + recoveryWP;

			if(resultWP > m_WorkPointMax){
				resultWP = m_WorkPointMax;
			}

			CNumber _obj = m_CommonItem.GetItem(CCommonItem.eITEM.WORK);
			if (_obj != null) {
				_obj.SetParam(_obj.transform, resultWP);
			}
			
			m_WorkIntervalBuff = time;
		}
	}

	// バッジのセットオンリー.
	public void SetBadge(CCommon6Tab.eBADGE _badge, int _num)
	{
		m_BadgeTempArrey[(int)_badge] = _num;
	}

	// バッジアップデート.
	public void UpdateBadge()	
	{
		for(int i = 0; i < 3; i++)
		{
			int _num = m_BadgeTempArrey[i];
			m_Common6Tab.SetBadge((CCommon6Tab.eBADGE)i, _num);
		}
	}

	public int GetBadgeNum(CCommon6Tab.eBADGE _badge)
	{
		return m_Common6Tab.GetBadge(_badge);
	}

	public void ResetBadge()
	{
		int _num = 3;
		for(int i = 0; i < _num; i++)
		{
			m_Common6Tab.SetBadge((CCommon6Tab.eBADGE)i, 0);
		} // for.
	}

	// オブジェクトFADE要素********************************

	//　メニューのオブジェクトの非表示.
	public void SetVisible(eMENU _type, bool _flag)
	{
		// フェードの影響を受けない流し込み.	
		switch(_type)
		{
		case eMENU.HEADER:
			m_CommonHeader.gameObject.SetActive(_flag);
			break;
		case eMENU.ITEMS:
			m_CommonItem.SetActive(_flag);
			break;
		case eMENU.FOOTER:
			m_Common6Tab.SetActive(_flag);
			break;
		}
	}

	// CALLBACK関数.

	//空の触ってるぜ.
	public void CallBack_None()
	{
		CSoundManager.PlayCommonSE_OK();
		Debug.LogWarning("warning dummy");
	}
	public void CallBack_Remove ()
	{
		// 右側.
		CSoundManager.PlayCommonSE_Cancel();

		if (m_SceneManager.GetOldSceneName(1) == "Adventure") {
			m_SceneManager.SetNextSceneFadeType(eCOMMON_HEADER_TYPE.NONE, eCOMMON_FOOTER_TYPE.NONE);

			SetUpdateViewLock(false);
			// 手動で消す.
			SetVisible(eMENU.HEADER, false);
			SetVisible(eMENU.ITEMS, false);
			SetVisible(eMENU.FOOTER, false);
		}

		// シーン戻れ.
		m_SceneManager.BackScene(0.2f);
	}

	public void CallBack_Delete ()
	{
		// 右側.
		CSoundManager.PlayCommonSE_OK();
	
		// Webサーバにお知らせ
		StringBuilder _request = new StringBuilder();
		string vmail_id = ((int)m_SceneManager.getNextSceneData("vmail_id")).ToString();
		
		// ポップアップ処理
		_request.Append("popUpCommand(");
		_request.Append("DELETE_NO");
		_request.Append(",");
		_request.Append("MAILDELETE");
		_request.Append(",");
		_request.Append("このメールを削除しますか？");
		_request.Append(",");
		_request.Append("executionAPI");
		_request.Append("(");
		{
			// コマンド消去して実行.
			_request.Append("methods/delete_vmail");
			_request.Append(",");
			_request.Append("vmail_id:" + vmail_id);
		}
		_request.Append("))");

		CWebApiCommand.Instance.SetCommand(_request.ToString());
	}
	
	public void CallBack_Album()
	{
		// アルバムで回想画像へ.
		CSoundManager.PlayCommonSE_OK();
		m_SceneManager.NextSceneFadeAnime( "AlbumList", 0.17f, false, false, string.Empty);
	}
	public void CallBack_MyPage()
	{
		// マイページで新着メールへ.
		CSoundManager.PlayCommonSE_OK();
		m_SceneManager.NextSceneFadeAnime( "MyPage", 0.17f, false, false, string.Empty);
	}
	public void CallBack_Volume()
	{
		// OPTIONの上に移動するスイッチング.
		CSoundManager.PlayCommonSE_OK();
		m_SceneManager.NextSceneFadeAnime( "VolumeSetting", 0.17f, false, false, string.Empty);
	}
	
	public void CallBack_Save()
	{
		// アルバムで保存要求（ローカルに出力とか.
		CSoundManager.PlayCommonSE_OK();
	}

	// 参照を走らせて、一つは覚えさせておく
	// STATIC有りき.
	private void FindSceneObject()
	{
		// シーン管理スクリプトの取得
		GameObject sm = GameObject.Find("SceneManagerObject");
		if(sm) {
			m_SceneManager = sm.GetComponent<CSceneManager>();
		}
	}

	//////////////////////////////////////
	// 再起動下準備.
	private void Awake()
	{
		m_SceneManager = null;
		m_CollisionBoard.gameObject.SetActive(false);
		ResetBadge();
	}
	
	// シーンマネージャーがいなかったら探す.
	private void Update ()
	{	
		if (m_SceneManager == null) {
			FindSceneObject();
			return;
		}

		// 全体の描画.
		// シーン取得.
		string _scenename = m_SceneManager.GetSceneName();
		
		if (m_SceneBuffer != _scenename) {
			if(!m_bUpdateViewLock){
				UpdateView( _scenename );
			}
			m_SceneBuffer = _scenename;
		}
		
		UpdateWorkPoint();
	}

	private bool m_bUpdateViewLock = false;
	public void SetUpdateViewLock(bool _flag)
	{
		m_bUpdateViewLock = _flag;
	}

	// フラグ類.
	private uint m_board_active_flg = 0;
	private int m_set_count = 0;

	public void GetTypes(string _scene_name, ref eCOMMON_HEADER_TYPE _header, ref eCOMMON_FOOTER_TYPE _footer)
	{
		_header = GetHeaderType(_scene_name);
		_footer = GetFooterType(_scene_name);
	}

	public eCOMMON_HEADER_TYPE GetHeaderType()
	{
		if(m_CommonHeader.IsActive() && !m_CommonItem.IsActive()) {
			return eCOMMON_HEADER_TYPE.HEADER_ONLY;
		}
		if(m_CommonHeader.IsActive() && m_CommonItem.IsActive()) {
			return eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS;
		}
		return eCOMMON_HEADER_TYPE.NONE;
	}
	
	public eCOMMON_FOOTER_TYPE GetFooterType()
	{
		if(m_Common6Tab.IsActive()){
			return eCOMMON_FOOTER_TYPE.MENU_TAB;
		}
		return eCOMMON_FOOTER_TYPE.NONE;
	}


	public eCOMMON_HEADER_TYPE GetHeaderType(string _scene_name)
	{
		CCommonHeader.stHeaderParam _data = m_CommonHeader.GetData(_scene_name);
		bool b_header = m_CommonHeader.IsActive(_data);
		bool b_item = m_CommonItem.IsUseScene(_scene_name);
		if(b_header && !b_item) {
			return eCOMMON_HEADER_TYPE.HEADER_ONLY;
		}
		if(b_header && b_item) {
			return eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS;
		}
		return eCOMMON_HEADER_TYPE.NONE;
	}
	
	public eCOMMON_FOOTER_TYPE GetFooterType(string _scene_name)
	{
		bool b_footer = m_Common6Tab.IsUseScene(_scene_name);
		if(b_footer){
			return eCOMMON_FOOTER_TYPE.MENU_TAB;
		}
		return eCOMMON_FOOTER_TYPE.NONE;
	}

	public CRect GetMargin(string _scene_name)
	{
		CRect _ret = new CRect();
		// HEADER.
		if (m_CommonHeader.IsActive()) {
			_ret.y += m_CommonHeader.GetHeight();
		}

		// ITEMS.
		if (m_CommonItem.IsActive()) {
			_ret.y += m_CommonItem.GetHeight();
		}

		// FOOTER.
		if (m_Common6Tab.IsActive()) {
			_ret.h += m_Common6Tab.GetHeight();
		}

		// サイド余白サイズ.
		_ret.x = CGlobalConfig.DisplayMarginSide;
		_ret.w = CGlobalConfig.DisplayMarginSide;
		
		return _ret;
	}
	
	public CRect GetMarginRate(string _scene_name)
	{
		CRect _ret = new CRect();
		CRect _margin = GetMargin(_scene_name);
		_ret.x = _margin.x;
		_ret.y = _margin.y / CScreen.VirtualHeight;
		_ret.w = _margin.w;
		_ret.h = _margin.h / CScreen.VirtualHeight;
		
		return _ret;
	}
}
