using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//ダウンロードを管理するクラス ver1.1
[RequireComponent(typeof(CDownloadListObject))]
[RequireComponent(typeof(CDownloadPack))]
public class CDownloadManager : MonoBehaviour
{
	// ログ
	private void Log(object o)
	{
	}

	//1同じGameObjectの下にAddComponentしても、りすと分だけのコンポーネントが出来上がる。
	
	// 一つしか持たない
	public GameObject m_gameobj_task;

	public BetterList<CDownloadPack>   m_DL_List = new BetterList<CDownloadPack>();
	public BetterList<CDownloadPack>   m_DL_List_Task = new BetterList<CDownloadPack>();

	private int                m_uid;
	private bool               m_end = true;
	private bool               m_stop = false;
	private CDownloadDelegate  m_delegate; //デリゲート
	private CDownloadPack      m_work_now;

	// 表示用
	private float  m_advance;
	private int    m_count;
	private float  m_size_all;			//合計サイズ KB
	private float  m_size_now;			//現在サイズ KB
	private bool   m_advance_f = true;	//２回同じ呼び出しをしないためのもの

	// 仮ダウンロードの全てのファイルのサイズ.
	long m_tmp_all_size = 0;
	public CDownloadDelegate setDownloadDelegate {
		get {
			return m_delegate;
		}
		set {
			m_delegate = value;
		}
	}

	// 通常通信でも低速度に設定する.
	// true:低速化 k byte/s
	private bool m_slow_dlflg = false;
	public bool Slow_DLFlg { get { return m_slow_dlflg; } set { m_slow_dlflg = value; } }

	// 暫定実装
	public bool DownloadTmpCheck()
	{
		//　次に起動する時はない
		bool ff = false;

		CDownloadList.ResourceRevisionDataLoad();
	
		//　通信に失敗して、データがあったらゲーム起動時に確認だす
		string[] ListPathAll = CFileManager.GetFiles( CFileManager.GetPath("resource_list", false));
		if(ListPathAll != null){
		Log(ListPathAll.Length);
			if (ListPathAll.Length > 0) {
				ff = true;
			}
		}

		return ff;
	}

	/// <summary>
	/// あれるぎー開始
	/// </summary>
	public bool StartTmpDownload()
	{
		CDownloadList.ResourceRevisionDataLoad();
		string[] ListPathAll = CFileManager.GetFiles(CFileManager.GetPath("resource_list", false));
		Dictionary<string, CDownloadListObject.sListStruct> rdic = new Dictionary<string, CDownloadListObject.sListStruct>();
		bool is_reply = false;
		m_tmp_all_size = 0;
		if (ListPathAll != null) {
			int cc = 0;
			Log(ListPathAll.Length);
			
			for (; cc < ListPathAll.Length; cc++) {
				Log(ListPathAll[cc]);
				
				string[] strspl;
				// ここは記号をみないと.
				if (0 <= ListPathAll[cc].IndexOf("\\")) {
					strspl = ListPathAll[cc].Split('\\');
				} else {
					strspl = ListPathAll[cc].Split('/');
				}
				
				
				CDownloadList.ResourceTempDataLoad(CFileManager.GetHashPath("resource_list", false)+"/", strspl[strspl.Length - 1]);
				rdic = CDownloadList.GetTmpData();
				foreach (KeyValuePair<string, CDownloadListObject.sListStruct> _pair in rdic)
				{
					CDownloadListObject.sListStruct _data = _pair.Value;
					string url = _data.url.Replace("\\",string.Empty);
					url = url.TrimEnd('\0');

					string resource_key = _data.resource_key;
					resource_key = resource_key.TrimEnd('\0');

					string type = _data.resource_type;
					type = type.TrimEnd('\0');


					CDownloadList.eRVER_DATA_STATE b = CDownloadList.ResourceRevisionCheck(resource_key, _data.sub_revision, type);
					
					if(b != CDownloadList.eRVER_DATA_STATE.NOSTATE)
					{
						// サブリビジョンが異なるので落とす
						setStop(true);
						Download(url, null, resource_key, null, (int)_data.resource_size, _data);
						is_reply = true;
					}
					else
					{
						Log("noDL!!");
					}
				}
				
				m_tmp_all_size += CDownloadList.ResourceTempDataAllSize();

				CDownloadList.ResourceTempDataClear();

			}
		} else {
			Log("noFile!!");
		}
		
		if (is_reply) {
			setStop(false);
		}
		return is_reply;
	}

	// 暫定DLファイルのみのサイズ取得
	public long TmpDListAllSize {
		get {
			return m_tmp_all_size;
		}
	}

	public void DeleteTmpList()
	{
		Log("DeleteList!");

		// フォルダのタイムスタンプは変更されるので削除する
		string[] ListPathAll = CFileManager.GetFiles(CFileManager.GetPath("resource_list", false));
		if (ListPathAll != null) {
			for (int cc = 0; cc < ListPathAll.Length; cc++) {
				CFileManager.DeleteExe(ListPathAll[cc]);
			}
		}
	}
	
	private void Start()
	{
	}

	// フレーム監視
	private void Update()
	{
		// こっち先に定義しとかないと.
		// ------------------------
		// TASKリスト
		CDownloadPack[] ListTask = m_DL_List_Task.ToArray();

		// 本体リスト.
		CDownloadPack[] List = m_DL_List.ToArray();
		// 途中停止.
		if (m_stop) {
			return;
		}

		//----------------------------------------
		// 全体のサイズから至った、何％.
		// ----------------------------------------
		if (m_DL_List.size > 0) {
			// 量調整
			if(m_count > 20){
				m_count = 0;
				// サイズ合計を求める.
				m_size_now = 0;

				// size_allが正当かどうか
				foreach( CDownloadPack pack in List){
					if (!pack.get_Complete()) {
						if (pack.get_Mode() == 0) {
						} else {
							m_size_now += pack.get_Advance() * pack.get_Size();
						}
					} else {
						m_size_now += pack.get_Size();
					}
				}

				m_advance  = m_size_now / m_size_all;
				Log("m_advance:" + m_advance);
				Log("m_size_now:" + m_size_now);
				Log("m_size_all:" + m_size_all);
				// 総しめのデリゲート.
				// 一回叩いら消す.
				if (m_delegate != null && m_advance_f) {
					// 完了.
					m_delegate.Advance(m_advance);
					if(m_advance >= 1) {
						m_advance_f = false;
					}
				}


			}
			else 
			{
				m_count++;
			}

		}


		// ダウンロード処理
		// ------------------------
		// 送るものがあるとき
		if (m_DL_List_Task.size > 0) {
			// 送信中はやめ
			if (m_work_now == null) {
			// 0番の項目にする
			int _wnum = 0;
				foreach( CDownloadPack pack in ListTask) {
					if (pack.DownloadStart()) {
						pack.SlowDownload = m_slow_dlflg;
						m_work_now = pack;
						// マンスリーDL待ちの為.
						_wnum ++;
					}
					break;
				}
			}
		} else {
			// final 処理
			if (isComplete() && !m_end) {
				m_advance = 1.0f;
				
				// １回だけ.
				if (m_delegate != null && m_advance_f) {
					// 完了.
					m_delegate.Advance(m_advance);
					m_advance_f = false;
				}
				
				
				if (m_delegate != null) {
					CDownloadList.ResourceRevisionDataSave();

					m_delegate.finish(0);
				}
			}

			m_end = true;
		}
		
	}
	
	/// <summary>
	/// 途中停止するやつ
	/// </summary>
	/// <returns></returns>
	// true:停止中.
	public bool getStop()
	{
		return m_stop;
	}

	public void setStop(bool _ans)
	{
		m_stop = _ans;
		m_size_all = 0;
		if (!_ans) {
			
			
			// TASKリスト
			CDownloadPack[] ListTask = m_DL_List_Task.ToArray();
			
			// 本体リスト.
			CDownloadPack[] List = m_DL_List.ToArray();
			
			// size_allが正当かどうか
			if (List != null && ListTask != null) {
				foreach( CDownloadPack pack in List) {
					m_size_all += pack.get_Size();
				}
			}
		}
	}

	/// <summary>
	/// 管轄外から.
	/// </summary>
	/// <param name="w"></param>
	public void packDownComplete(CDownloadPack w) {

		if (w.isRevUpdate ()) {
			CDownloadList.ResourceRevisionUpdate (w.ResourceKey, w.ResourceVer, w.ResourceType);
		}

		// TASKのみ消してしまう
		m_DL_List_Task.Remove (w);

		// コンポーネント削除.
		Destroy (w);
		
		m_work_now = null;
		System.GC.Collect ();
	}
	
	// ダウンロードのはじまり.
	public CDownloadPack Download(string _url, string _path, string _pathkey, string _temp, int _size)
	{
		m_end = false;
		CDownloadListObject.sListStruct _s = new CDownloadListObject.sListStruct(0);
		return oneDownload(_url, _path, _pathkey, _temp, _size, _s);
	}

	public CDownloadPack Download(string _url, string _path, string _pathkey, string _temp, int _size,  CDownloadListObject.sListStruct _liststr)
	{
		m_end = false;

		return oneDownload(_url, _path, _pathkey, _temp, _size, _liststr);
	}

	// エラーをチェック.
	// この関数を実行した後は、消滅するみたいだから呼びな
	public int isError()
	{
		// 本体リスト.
		CDownloadPack[] List = m_DL_List.ToArray();
		foreach (CDownloadPack w in List) {
			if (!w.getSuccess()) {
				return -1;
			}
		}
		return 0; // 正常.
	}

	// ダウンロードの完了一対.
	public bool isComplete()
	{
		if (m_DL_List_Task == null) {
			return true;
		}

		if (m_DL_List_Task.size > 0) {
			return false;
		}

		return true;
	}

	
	private bool saveData(string _p, byte[] _b)
	{
		return true;
	}

	// 削除する
	public void clear()
	{
		// コンポーネント削除.
		CDownloadPack[] ListTask = m_DL_List_Task.ToArray();
		// 本体リスト.
		CDownloadPack[] List = m_DL_List.ToArray();
		
		// 残リストをけす
		int i = 0;
		for (i = 0; i < m_DL_List_Task.size; ++i) {
			CDownloadPack w = ListTask[i];
			w.clear();
		}
		
		// 本体
		for (i = 0;i < m_DL_List.size; ++i) {
			CDownloadPack w = List[i];
			w.clear();
		}
		
		if (m_DL_List.size > 0) {
			m_DL_List.Clear();
		}

		if (m_DL_List_Task.size > 0) {
			m_DL_List_Task.Clear();
		}

		// メモリ解放ぷりーず
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}


	// 解放.
	private void OnDestroy()
	{
		clear();
		
		// 作りなおし.
		m_DL_List = null;
		m_DL_List_Task = null;
	
		// メモリ解放ぷりーず
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
	

	// 現在の容量の取得
	private bool checkVersion()
	{
		if (m_DL_List_Task.size == 0) {
			return false;
		}
		
		return true;
	}
	
	// ダウンロードの中身をクラスに
	private CDownloadPack oneDownload(string _url, string _path, string _pathkey, string _temp, int _size, CDownloadListObject.sListStruct _liststr)
	{
		
		CDownloadPack p = null;
		m_advance_f = true;
		
		// 指定されたものが空だったらリストをつくる.
		if (m_gameobj_task == null) {
			// ダウンロードがなにもしてない.
			Log("gameobj_task null ");
		}
		
		p = m_gameobj_task.AddComponent<CDownloadPack>();
		if(!_liststr.resource_key.Equals(string.Empty))
		{
			p.SetRevUpdateInfo(_liststr.resource_key, _liststr.resource_type, _liststr.sub_revision);
		}

		m_DL_List.Add(p);
		m_DL_List_Task.Add(p);
		
		Log("TASK ADD ");
		
		// DLスタート.
		p.DownloadSet(_url, m_uid, m_delegate, _path, _pathkey, _temp, _size, this);
		m_uid++;

		// 実態返

		return p;
	}

	// マネージャーを作成
	private void Awake()
	{
		init();
	}

	// 残数を取得
	public int get_TaskNum()
	{
		return m_DL_List_Task.size;
	}

	protected void init()
	{
		if (m_gameobj_task == null) {
			m_gameobj_task = new GameObject();
			m_gameobj_task.transform.parent = transform;
			m_gameobj_task.name = "TASK";
		}
	}

	// シングルトンインスタンス
	static private CDownloadManager instance;
	public static CDownloadManager Instance {
		get {
			if (instance == null) {
				// 生成
				instance = new GameObject("CDownloadManager").AddComponent<CDownloadManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			
			return instance;
		}
	}
	
	
}
