/*
 * Keeps one lazily created, scene-persistent component whose static methods forward to private
 * instance methods that manage three sets of download bookkeeping. Records queued by
 * ResourceTempDataAdd collect in m_DLTemp until ResourceTempDataSave writes them to a file as
 * fixed-size records and empties the queue. ResourceTempDataLoad reads such a file back into
 * m_DLTempData, keyed by resource key, together with the sum of the record sizes. Separately,
 * m_DList holds the stored revision of each resource, grouped by resource type, and is loaded from
 * and saved to the file named by m_save_file_name. ResourceRevisionCheck and GetResourceRevision
 * read that table, and ResourceRevisionUpdate changes it only in memory until
 * ResourceRevisionDataSave is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CDownloadList : MonoBehaviour
{
	public enum eRESOURCEDATATYPE{
		RESOURCE,
	};

	/// <summary>
	/// Result of ResourceRevisionCheck: NEWDATA when the resource's directory, type bucket or entry
	/// is missing, UPDATE when the stored revision is lower than the one asked about, and NOSTATE
	/// otherwise.
	/// </summary>
	public enum eRVER_DATA_STATE{
		NOSTATE,
		NEWDATA,
		UPDATE,
	};
	//データタイプ管理辞書
	private Dictionary<string,int> TmpDataType = new Dictionary<string, int>( )
	{
		{"resource" , (int)eRESOURCEDATATYPE.RESOURCE}
	};

	/// <summary>
	/// Revision table mapping a resource type string to a Dictionary&lt;string,
	/// ResourcesSaveListObject.sSaveListStruct&gt; keyed by resource key; the Hashtable is untyped,
	/// so every read casts the value back to that dictionary type.
	/// </summary>
	private Hashtable m_DList;

	private ArrayList m_DLTemp;			//ダウンロードリスト作成用テンポラリ
	//テンポラリデータ

	private Dictionary<string ,CDownloadListObject.sListStruct> m_DLTempData;
	/// <summary>
	/// Sum of resource_size over the records last loaded into m_DLTempData; each successful load
	/// replaces it along with that dictionary, and the clear methods reset it to zero.
	/// </summary>
	private long m_DLTempDataAllSize;

	//シングルトンインスタンス
	private static CDownloadList Instance ;

	//インスタンスゲット
	public static CDownloadList instance {
		get {
			//未作成のときに作る処理
			if (Instance==null) {
				// AddComponent runs Awake at once, so the collections exist before the new
				// instance is returned; DontDestroyOnLoad keeps this one instance and its lists
				// alive across scene loads.
				Instance = new GameObject("CDownloadList").AddComponent<CDownloadList>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return Instance;
		}
	}

	//リソースリビジョンファイル名
	static private string m_save_file_name="ver2/api_revision";


	//------------------------------------------
	// ゲーム開始時に１回だけ呼ばれる
	//------------------------------------------
	void Awake()
	{
		m_DList=new Hashtable();
		m_DLTemp= new ArrayList();
		m_DLTempData = new Dictionary<string, CDownloadListObject.sListStruct>();
		m_DLTempDataAllSize = 0;
	}

	public static void ResourceTempDataAdd(string _resource_key,int _mode,int _sub_revision,string _type,string _url,string _resource_type,long _resource_size){
		instance._ResourceTempDataAdd(_resource_key,_mode,_sub_revision,_type,_url,_resource_type,_resource_size);
	}

	public static void ResourceTempDataSave(string _pash,string _fname)
	{
		instance._ResourceTempDataSave(_pash,_fname);
	}

	public static void ResourceTempDataLoad(string _pash,string _fname)
	{
		instance._ResourceTempDataLoad(_pash,_fname);
	}

	public static void ResourceTempDataLoad(string _pash)
	{
		instance._ResourceTempDataLoad(_pash);
	}

	public static bool ResourceRevisionDataLoad()
	{
		return(instance._ResourceRevisionDataLoad());
	}

	public static void ResourceRevisionDataSave()
	{
		instance._ResourceRevisionDataSave();
	}

	//指定したリソースをテンポラリにアップデートする
	public static void ResourceRevisionUpdate(string _file_name ,int _version, string _resource_type)
	{
		instance._ResourceRevisionUpdate(_file_name, _version, _resource_type);
	}

	public static eRVER_DATA_STATE ResourceRevisionCheck(string _file_name, int _version, string _resource_type)
	{
		return(instance._ResourceRevisionCheck(_file_name, _version,_resource_type));
	}

	public static void DeleteList()
	{
		instance._DeleteList();
	}
	//内部から呼ばれるテンプデータのバックアップをとる関数
	private void _ResourceTempDataAdd(string _resource_key,int _mode,int _sub_revision,string _type,  string _url ,string _resource_type,long _resource_size)
	{
		// Removes every backslash from the URL before it is stored, e.g. a\/b.png becomes a/b.png.
		_url = _url.Replace("\\", string.Empty);

		Debug.Log("###Add:"+_resource_key);

		CDownloadListObject.sListStruct tmpData= new CDownloadListObject.sListStruct(0);
		tmpData.resource_key=_resource_key;
		tmpData.mode=_mode;
		tmpData.sub_revision=_sub_revision;
		// TmpDataType holds only the key "resource", so any other _type makes the indexer throw
		// KeyNotFoundException and the record is not queued.
		tmpData.type=this.TmpDataType[_type];
		Debug.LogF("DL_URL:"+_url);
		tmpData.url=_url;
		Debug.LogF("Mode"+tmpData.mode);
		tmpData.resource_type=_resource_type;
		tmpData.resource_size=_resource_size;
		m_DLTemp.Add(tmpData);
	}
	//リソースダウンロードリストを指定ファイルにセーブする関数
	private void _ResourceTempDataSave(string _pash,string _fname)
	{
		// Passing the element type to ToArray yields a typed array that ToBytes can write as
		// consecutive fixed-size records.
		CDownloadListObject.sListStruct[] tmpArray = (CDownloadListObject.sListStruct[])m_DLTemp.ToArray(typeof(CDownloadListObject.sListStruct));
		CFileManager.Save(_pash+_fname,CDownloadListObject.ToBytes(tmpArray),true);

		// The queue is emptied only after Save returns, so the next round of Add calls starts a
		// new list.
		m_DLTemp.Clear();
	}

	//リソースダウンロードリストを指定ファイルからロードする
	private void _ResourceTempDataLoad(string _pash,string _fname)
	{
		Debug.Log (_pash+_fname);
		byte[] tmpData = CFileManager.Load(_pash+_fname,false,true);
		// On a failed load, the previous m_DLTempData and its total size are kept.
		if(tmpData==null){
			Debug.Log("LoadErrer!");
			return;
		}
		CDownloadListObject.sListStruct[] tmpStruct = CDownloadListObject.ToStructs(tmpData);
		// The whole dictionary is replaced rather than merged, and the total is recomputed through
		// the ref argument; a file holding the same key twice makes GetDictionary throw.
		m_DLTempData = CDownloadListObject.GetDictionary(tmpStruct,ref m_DLTempDataAllSize);
	}

	private void _ResourceTempDataLoad(string _pash)
	{
		// Same as the two-argument overload, except that it takes the full path and passes the
		// opposite pair of flags to CFileManager.Load.
		byte[] tmpData = CFileManager.Load(_pash,true,false);

		if(tmpData==null){
			Debug.Log("LoadErrer!");
		}else{
			CDownloadListObject.sListStruct[] tmpStruct = CDownloadListObject.ToStructs(tmpData);
			m_DLTempData = CDownloadListObject.GetDictionary(tmpStruct,ref m_DLTempDataAllSize);
			Debug.Log("ALLSIZE:"+m_DLTempDataAllSize);
		}
	}

	//リソースリビジョンファイルをロードする
	private bool _ResourceRevisionDataLoad()
	{
		bool ReturnData=false;
		// Records from the file are merged into m_DList rather than replacing it, so entries
		// already in memory but absent from the file survive; when Load returns null, the method
		// returns false and leaves m_DList untouched.
		byte[] tmpData = CFileManager.Load( m_save_file_name, true, false);
		if(tmpData!=null){
			ResourcesSaveListObject.sSaveListStruct[] tmpStruct =ResourcesSaveListObject.ToStructs(tmpData);
			Dictionary<string, ResourcesSaveListObject.sSaveListStruct> tmpList = null;
			string tmpKey=null;
			string tmp2=null;
			string tmp3=null;
			//データをテンポラリにアップデートする
			for(int i=0;i<tmpStruct.Length;i++)
			{
				tmp2=tmpStruct[i].resource_type;
				// Fixed-length string fields come back padded with NUL characters, which must be
				// trimmed so the keys match those used by the check and update methods.
				tmp2=tmp2.TrimEnd('\0');

				// The bucket is looked up again only when the type differs from the previous
				// record's; e.g. types a, a, b, a take three lookups, and each record still lands
				// in its own type's bucket.
				if( (tmpKey==null) || (tmpKey.CompareTo(tmp2)!=0) )
				{
					tmpKey=tmp2;
					if(m_DList.ContainsKey(tmpKey))
					{
						tmpList=(Dictionary<string ,ResourcesSaveListObject.sSaveListStruct>)m_DList[tmpKey];

					}else{
						tmpList= new Dictionary<string, ResourcesSaveListObject.sSaveListStruct>();
						m_DList.Add(tmpKey,tmpList);
					}
				}

				tmp3=tmpStruct[i].resource_key;
				tmp3=tmp3.TrimEnd('\0');
				//resource_key で参照できる
				if(tmpList.ContainsKey(tmp3))
				{
					tmpList[tmp3]=tmpStruct[i];
				}else{
					//resource_keyのリスト登録
					try{
						tmpList.Add(tmp3,tmpStruct[i]);
					}catch(System.ArgumentException e)
					{
						Debug.Log("An element with Key = "+tmp3+" already exists.");
						Debug.Log(e);
					}
				}
				m_DList[tmpKey]=tmpList;
			}

			ReturnData = true;
		}
		return ReturnData;
	}

	//ロードしているテンポラリリビジョンデータをセーブする
	private void _ResourceRevisionDataSave()
	{
		Dictionary<string, ResourcesSaveListObject.sSaveListStruct> tmpList=null;
		//m_DListからマスターデータの作成
		int datanum=0;
		//数のカウント
		foreach(DictionaryEntry t in m_DList)
		{
			// The first pass counts the entries across all type buckets so that the array can be
			// sized exactly.
			tmpList = (Dictionary<string, ResourcesSaveListObject.sSaveListStruct>)t.Value;
			datanum+=tmpList.Count;
		}
		//数に合わせて配列作成
		ResourcesSaveListObject.sSaveListStruct[] tmpMaster= new ResourcesSaveListObject.sSaveListStruct[datanum];
		datanum=0;
		//コピー
		foreach(DictionaryEntry t in m_DList)
		{
			tmpList = (Dictionary<string, ResourcesSaveListObject.sSaveListStruct>)t.Value;
			// The second pass copies each bucket's records at a running offset; e.g. buckets of 3
			// and 2 entries fill slots 0-2 and then 3-4 of a 5-slot array.
			tmpList.Values.CopyTo(tmpMaster,datanum);
			datanum+=tmpList.Count;
		}
		//セーブ
		CFileManager.Save( m_save_file_name, ResourcesSaveListObject.ToBytes(tmpMaster),true );
	}

	//ロードしているテンポラリリビジョンデータに対し指定したリソースをチェックする
	private eRVER_DATA_STATE _ResourceRevisionCheck(string _file_name ,int _version, string _resource_type)
	{
		eRVER_DATA_STATE Data=eRVER_DATA_STATE.NOSTATE;
		Dictionary<string, ResourcesSaveListObject.sSaveListStruct> tmpList=null;
		ResourcesSaveListObject.sSaveListStruct tmpStruct = new ResourcesSaveListObject.sSaveListStruct(0);
		// Dots in the name are read as folder separators for the directory check, e.g. a.b.c is
		// checked as a/b/c, while the table is still looked up with the dotted name.
		string tmp = _file_name.Replace(".","/");
		// A missing directory gives NEWDATA, whatever the table says.
		if(!CFileManager.CheckDirectory(tmp))
		{
			Debug.Log("##NoDirectory!!");//wwwフォルダが見つかんない
			Data=eRVER_DATA_STATE.NEWDATA;
		}else{
			if (m_DList.ContainsKey(_resource_type))
			{
				tmpList= (Dictionary<string, ResourcesSaveListObject.sSaveListStruct>)m_DList[_resource_type];

				if (tmpList.ContainsKey(_file_name))
				{
					tmpStruct=tmpList[_file_name];
					// Only a strictly lower stored revision means UPDATE: a stored 3 checked
					// against 5 gives UPDATE, but checked against 3 or 2 it stays NOSTATE.
					if(tmpStruct.sub_revision<_version){
						Data=eRVER_DATA_STATE.UPDATE;
					}
				}else{
					Data=eRVER_DATA_STATE.NEWDATA;
				}

			}else{
				Data=eRVER_DATA_STATE.NEWDATA;
			}
		}
		return Data;
	}


	//ロードしているテンポラリリビジョンデータに対し指定したリソースのリビジョンを更新する
	private void _ResourceRevisionUpdate(string _file_name ,int _version, string _resource_type)
	{
		Dictionary<string, ResourcesSaveListObject.sSaveListStruct> tmpList=null;
		ResourcesSaveListObject.sSaveListStruct tmpStruct = new ResourcesSaveListObject.sSaveListStruct(0);

		if(m_DList.ContainsKey(_resource_type))
		{
			tmpList= (Dictionary<string, ResourcesSaveListObject.sSaveListStruct>)m_DList[_resource_type];
		}else{
			tmpList= new Dictionary<string, ResourcesSaveListObject.sSaveListStruct>();
			m_DList.Add(_resource_type,tmpList);
		}

		// Changes stay in memory until ResourceRevisionDataSave writes the table.
		if (tmpList.ContainsKey(_file_name)){
			//対象リソースがあるので探して比べる
			tmpStruct=tmpList[_file_name];
			// The stored revision only rises: a stored 5 updated with 3 stays 5, and updated with
			// 7 becomes 7.
			if(tmpStruct.sub_revision<_version){
				tmpStruct.sub_revision=_version;
			}
			//登録内容の書き換え
			tmpList[_file_name]=tmpStruct;
		}else{
			//対象リソースがないので新リソース
			tmpStruct.sub_revision=_version;
			// A new entry records its type and key alongside the revision so that
			// _ResourceRevisionDataLoad can regroup it after a save.
			tmpStruct.resource_type=_resource_type;
			tmpStruct.resource_key=_file_name;

			tmpList.Add(_file_name,tmpStruct);
		}
		m_DList[_resource_type]=tmpList;
	}

	private void _DeleteList() 
	{
		// Resets the queued, loaded and revision data and the size total, then deletes the
		// revision file at the path GetPath returns for it.
		m_DLTempData.Clear();
		m_DLTemp.Clear();
		m_DList.Clear();
		m_DLTempDataAllSize=0;

		CFileManager.DeleteExe(CFileManager.GetPath(m_save_file_name,false) );
	}

	public static Dictionary<string,CDownloadListObject.sListStruct> GetTmpData()
	{
		// Returns the live dictionary, not a copy: the clear methods empty this same object, but a
		// later load replaces it, so a reference held from before a load does not show the newly
		// loaded data.
		return(instance.m_DLTempData);
	}

	public static void ResourceTempDataClear()
	{
		instance._ResourceTempDataClear();
	}

	public static long ResourceTempDataAllSize()
	{
		return(instance._ResourceTempDataAllSize());
	}

	private long _ResourceTempDataAllSize()
	{
		return(m_DLTempDataAllSize);
	}

	private void _ResourceTempDataClear()
	{
		// Only the loaded list and its total are cleared; the queue in m_DLTemp and the revision
		// table stay as they are.
		m_DLTempData.Clear();
		m_DLTempDataAllSize=0;
	}

	static public string SaveFaileName
	{
		get{
			return m_save_file_name;
		}
	}

	public static bool GetResourceRevision(string _filename,ref int _version ,string _resource_type)
	{
		return instance._GetResourceVersion(_filename,ref _version,_resource_type);
	}

	/// <summary>
	/// Gets the resource version.
	/// </summary>
	/// <returns><c>true</c>, if resource version was gotten, <c>false</c> otherwise.</returns>
	/// <param name="_file_name">リソースファイル名（フォルダの区切りは'/'ではなく'.'で）.</param>
	/// <param name="_version">Version.</param>
	/// <param name="_resource_type">_リソースタイプ.</param>
	private bool _GetResourceVersion(string _file_name,ref int _version ,string _resource_type)
	{
		Dictionary<string, ResourcesSaveListObject.sSaveListStruct> tmpList=null;
		ResourcesSaveListObject.sSaveListStruct tmpStruct = new ResourcesSaveListObject.sSaveListStruct(0);
		string tmp = _file_name.Replace(".","/");
		// Succeeds only when the directory for the dotted name exists and both the type and the
		// key are in the table; in every other case _version is set to -1 and false is returned.
		if(CFileManager.CheckDirectory(tmp))
		{
			if (m_DList.ContainsKey(_resource_type))
			{
				tmpList= (Dictionary<string, ResourcesSaveListObject.sSaveListStruct>)m_DList[_resource_type];
				if (tmpList.ContainsKey(_file_name))
				{
					tmpStruct=tmpList[_file_name];
					_version = tmpStruct.sub_revision;

					return true;
				}
			}
		}

		_version = -1;
		return false;
	}
}
