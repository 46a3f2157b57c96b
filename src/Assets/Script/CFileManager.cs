using UnityEngine;
using System.IO;
using System.Collections;

[ExecuteInEditMode, RequireComponent(typeof(CFileObject))]
public class CFileManager : MonoBehaviour 
{
	public enum TYPE_PATH
	{
		TYPE_OBJECT,
		TYPE_SAVEDATA,
		TYPE_PIDDATA,
		TYPE_OTHER,
		TYPE_NO,
	};

	//==============================================================
	// Variable
	//==============================================================
	private static string FOLDER_PATH_NEWDIR = "datav2";
	private static string FOLDER_PATH_OLDDIR = "data";
	private static string FOLDER_PATH_DIR = FOLDER_PATH_NEWDIR;
	private static string HASH_FILE_EXTENSION = ".gsp";
	
	//=========================================================
	// プロパティ
	//=========================================================
	public static string APP_NAME_DEFO = "com.chip.daisy";
	public static string APP_NAME = APP_NAME_DEFO;
	private static bool DIFFICULT_ON = false;
	private static bool HASH_ON = true;
	private static string[] DIFFICULT_LIST = { ".txt" };
	private static string FOLDER_PATH = Application.persistentDataPath;
	private static bool m_PopUpFlg = false;

	public static void SetAppNameWeb(string _app_name)
	{
	}
	
	public static void SetAppNameApi(string _app_name)
	{
	}

	public static void ChangeNewDirPath()
	{
		FOLDER_PATH_DIR = FOLDER_PATH_NEWDIR;
	}

	public static void ChangeOldDirPath()
	{
		FOLDER_PATH_DIR = FOLDER_PATH_OLDDIR;
	}

	public static string GetPath(string _str, bool _hashOffFlg = false)
	{
		return CFileManager.GetPath(_str, FOLDER_PATH_DIR, _hashOffFlg);
	}
	public static string GetPath(string _str, string _fpath, bool _hashOffFlg = false)
	{
		return CFileManager.GetPath(_str, _fpath, CFileManager.TYPE_PATH.TYPE_OTHER, _hashOffFlg);
	}
	public static string GetPath(string _str, TYPE_PATH _type, bool _hashOffFlg = false)
	{
		return CFileManager.GetPath(_str, FOLDER_PATH_DIR, _type, _hashOffFlg);
	}

	public static string GetPath(string _str, string _fpath, TYPE_PATH _type, bool _hashOffFlg = false)
	{
		string _path_sub = CFileManager.GetHashPath(_str, _hashOffFlg);
		return GetPath (_type) + "/" + _fpath + "/" + _path_sub;
	}

	public static string GetPath(TYPE_PATH _type)
	{
		string _str = string.Empty;
		switch( _type )
		{
		case TYPE_PATH.TYPE_OBJECT:
			_str = "/data/data/" + APP_NAME + "/files" + CGlobalConfig.FolderAddPath;
			break;
		case TYPE_PATH.TYPE_SAVEDATA:
			_str = "/data/data/" + APP_NAME + "/files" + CGlobalConfig.FolderAddPath;
			break;
		case TYPE_PATH.TYPE_PIDDATA:
			_str = "/data/data/" + APP_NAME + "/files" + CGlobalConfig.FolderAddPath;
			break;
		case TYPE_PATH.TYPE_OTHER:
			_str = FOLDER_PATH + CGlobalConfig.FolderAddPath;
			break;
		}
		return _str;
	}

	public static void SetNoBackupFlag()
	{
#if UNITY_IPHONE
		string[] _path = new string[] {
			CFileManager.GetPath(TYPE_PATH.TYPE_SAVEDATA),
			CFileManager.GetPath(TYPE_PATH.TYPE_PIDDATA),
		};
		for (int i = 0; i < _path.Length; i++)
		{
			if (System.IO.Directory.Exists(_path[i]))
			{
				UnityEngine.iOS.Device.SetNoBackupFlag(_path[i]);
			}
		}
#endif
	}

	//==============================================================
	// データ管理
	//==============================================================
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _p : フォルダ名を含めたパス
	public static bool Delete( string _p )
	{
		return Delete(_p, FOLDER_PATH_DIR);
	}
	public static bool Delete( string _p, string _fl_path )
	{
		string _path = CFileManager.GetPath(TYPE_PATH.TYPE_OTHER) + "/" + _fl_path + "/" + _p;
		DeleteExe(_path);

		return true;
	}

	public static bool DeleteExe(string _Path)
	{
		if( System.IO.File.Exists( _Path ) )
		{
			System.IO.File.Delete( _Path );
		}
		return true;
	}


	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _p : フォルダ名を含めたパス
	public static bool Exists( string _Path, bool _disp = false )
	{
		bool _ret = System.IO.File.Exists( CFileManager.GetPath(_Path, false) );
		if( _ret == false && _disp == true )
		{
			CDebugInfo.FileError( _Path );
		}
		return _ret;
	}

	public static bool DeleteFolder( string _p )
	{
		return DeleteFolder(_p, FOLDER_PATH_DIR);
	}
	public static bool DeleteFolder( string _p, string _fl_path )
	{
		string _path = CFileManager.GetPath(TYPE_PATH.TYPE_OTHER) + "/" + _fl_path + "/" + _p;
		DeleteFolderExe(_path);

		return true;
	}

	public static bool DeleteFolderExe(string _Path)
	{
		string[] _dirs = CFileManager.GetDirectories( _Path, string.Empty, TYPE_PATH.TYPE_NO );
		for (int i = 0; i < _dirs.Length; i++)
		{
			DeleteFolderExe(_dirs[i]);
		}
		_dirs = CFileManager.GetFiles( _Path, string.Empty, TYPE_PATH.TYPE_NO );
		for (int i = 0; i < _dirs.Length; i++)
		{
			DeleteExe(_dirs[i]);
		}

		if( System.IO.Directory.Exists( _Path ) )
		{
			System.IO.Directory.Delete( _Path );
		}
		
		return true;
	}

	public static byte[] Load( string _path, bool _hash = true, bool _error_return = true)
	{
		return LoadBytesApplePath(_path, FOLDER_PATH_DIR, TYPE_PATH.TYPE_OTHER, true, _hash, _error_return);
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static byte[] LoadBytes(string _path, bool _hash = true, bool _error_return = true)
	{
		return Load(_path, _hash, _error_return);
	}

	public static string GetPathChararr(string _str, TYPE_PATH _type)
	{
		string _pathCharArr = GetPath(TYPE_PATH.TYPE_OTHER) + "/" + _str;
		return _pathCharArr;
	}

	private static string[] OBJECTNAME_TABLE = new string[]
		{ "player.name"
		, "player.play_status"
		, "player.item"
		, "player.wallet"
		, "player.equip_item"
		, "character.album_still"
		, "character.album_voice"
		, "character.room"
		, "scenario.pass"
		, "player.vmail"
		, "character.status"
		, "character.banner"
		, "game.status"
	};

	public static System.Collections.Hashtable LoadJsonSelecter(string _path, bool _error_return = true)
	{
		bool _obj_flg = false;
		for (int i = 0; i < OBJECTNAME_TABLE.Length; i++)
		{
			if (_path.StartsWith(OBJECTNAME_TABLE[i]))
			{
				_obj_flg = true;
				break;
			}
		}

		if (_obj_flg)
		{
			return CFileManager.LoadJson(_path, CFileManager.TYPE_PATH.TYPE_OBJECT, true, true);
		}
		else
		{
			return CFileManager.LoadJson(_path, _error_return);
		}
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static System.Collections.Hashtable LoadJson(string _path, bool _error_return = true)
	{
		return LoadJson(_path, CFileManager.TYPE_PATH.TYPE_OTHER, true, _error_return);
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static System.Collections.Hashtable LoadJson(string _path, CFileManager.TYPE_PATH _type, bool _crypt_flg = true, bool _error_return = true, bool _hashOffFlg = false)
	{
		string _str = CFileManager.LoadString(_path, _type, _crypt_flg, _error_return, _hashOffFlg);
		if( _str == null )
		{
			return null;
		}
		Hashtable _obj;
		try
		{
			_obj = CJsonmap.getData( _str );
		}catch{
			return null;
		}
		return _obj;
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static char[] LoadCharArrary(string _path, bool _error_return = true)
	{
		string _str = CFileManager.LoadString(_path, _error_return);
		if( _str == null )
		{
			return null;
		}
		return _str.ToCharArray( );
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static Texture2D LoadTexture2D(string _path, bool _error_return = true)
	{
		Texture2D _tex = new Texture2D( 1, 1, TextureFormat.RGBA32, false );
		byte[] _bytes = LoadBytesApplePath(_path, FOLDER_PATH_DIR, TYPE_PATH.TYPE_OTHER, true, true, _error_return);
		if( _bytes == null )
		{
			return null;
		}
		_tex.LoadImage(_bytes);
		return _tex;
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static Texture LoadTexture(string _path, bool _error_return = true)
	{
		Texture2D _tex = new Texture2D( 1, 1, TextureFormat.RGBA32, false );
		byte[] _bytes = LoadBytesApplePath(_path, FOLDER_PATH_DIR, TYPE_PATH.TYPE_OTHER, true, true, _error_return);
		if( _bytes == null )
		{
			return null;
		}
		_tex.LoadImage(_bytes);
		return _tex;

	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static string LoadString(string _path, bool _error_return = true)
	{
		return LoadString(_path, CFileManager.TYPE_PATH.TYPE_OTHER, true, _error_return);
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static string LoadString(string _path, CFileManager.TYPE_PATH _type, bool _crypt_flg = true, bool _error_return = true, bool _hashOffFlg = false)
	{
		byte[] _bytes = LoadBytesApplePath(_path, FOLDER_PATH_DIR, _type, _crypt_flg, true, _error_return, _hashOffFlg);
		if( _bytes == null )
		{
			return null;
		}
		return System.Text.Encoding.UTF8.GetString( _bytes );
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static string LoadObject(string _path, bool _error_return = true)
	{
		byte[] _bytes = LoadBytesApplePath(_path, FOLDER_PATH_DIR, CFileManager.TYPE_PATH.TYPE_OBJECT, true, true, _error_return);
		if( _bytes == null )
		{
			return null;
		}
		return System.Text.Encoding.UTF8.GetString( _bytes );
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static byte[] LoadByteApp(string _path, bool _error_return = true)
	{
		return LoadBytesApplePath(_path, _error_return);
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static byte[] LoadByteApp(string _path, TYPE_PATH _type, bool _error_return = true)
	{
		return LoadBytesApplePath(_path, _type, _error_return);
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _str : パス
	// _p : ファイル名を含めたパス
	private static byte[] LoadBytesApplePath( string _path, bool _error_return = true )
	{
		return LoadBytesApplePath( _path, TYPE_PATH.TYPE_OTHER, _error_return);
	}

	private static byte[] LoadBytesApplePath( string _path, TYPE_PATH _type, bool _error_return = true )
	{
		byte[] _bytes = LoadBytesApplePath(_path, FOLDER_PATH_DIR, _type, true, true, _error_return);
		return _bytes;
	}

	private static byte[] LoadBytesApplePath( string _path, string _fl_path, TYPE_PATH _type, bool _crypt_flg = true, bool _hash = true, bool _error_return = true, bool _hashOffFlg = false )
	{
		string _move_path = _path;
		if (_hash == true)
		{
			_move_path = CFileManager.GetHashPath(_path, _hashOffFlg);
		}
		byte[] _bytes = LoadBytes( GetPath (_type) + "/" + _fl_path + "/" + _move_path, _path, _crypt_flg, _error_return );
		return _bytes;
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static string LoadStringApp( string _path, bool _error_return = true )
	{
		byte[] _bytes = LoadBytes( _path, _path, true, _error_return);
		if( _bytes == null )
		{
			return null;
		}
		return System.Text.Encoding.UTF8.GetString( _bytes );
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	// _moto_path : ファイルネームを含めたパスを変更したパス
	private static byte[] LoadBytes( string _path, string _moto_path, bool _crypt_flg = true, bool _error_return = true )
	{
		string _directory = System.IO.Path.GetDirectoryName(_path);
		if( !System.IO.Directory.Exists(_directory) )
		{
			// 不正解ポップアップ
			if (_error_return)
			{
				GameObject popup_object = new GameObject("Popup");
				CPopup popup = popup_object.AddComponent<CPopup>();
				string _message = "新しいデータがありますので更新します。" ;
				m_PopUpFlg = true;
				popup.OnButtonPressed = OnPopupButtonPressedReturnTitle;
				popup.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, CPopup.WINDOW_HEIGHT_BIG, _message, CPopup.eBUTTON_TYPE.yes, CPopup.eBUTTON_TYPE.none, true);
			}
			return null;
		}
		if( !System.IO.File.Exists(_path) )
		{
			Debug.Log("Read Error : " + _path );
			if (_error_return)
			{
				// 不正解ポップアップ
					GameObject popup_object = new GameObject("Popup");
					CPopup popup = popup_object.AddComponent<CPopup>();
					string _message = "新しいデータがありますので更新します。" ;
					m_PopUpFlg = true;
					popup.OnButtonPressed = OnPopupButtonPressedReturnTitle;
					popup.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, CPopup.WINDOW_HEIGHT_BIG, _message, CPopup.eBUTTON_TYPE.yes, CPopup.eBUTTON_TYPE.none, true);
			}
			return null;
		}

		FileStream _fs = new System.IO.FileStream(_path,System.IO.FileMode.Open);
		BinaryReader _reader = new BinaryReader(_fs);
		byte[] _bytes = null;
		if (_crypt_flg)
		{
			_bytes = Crypto.DecryptAddHeder(_reader.ReadBytes((int)_reader.BaseStream.Length));
		}
		else
		{
			_bytes = _reader.ReadBytes((int)_reader.BaseStream.Length);
		}
		_reader.Close();

		if (DIFFICULT_ON)
		{
			for (int i = 0; i < DIFFICULT_LIST.Length; i++)
			{
				FileInfo _file_info = new FileInfo( _moto_path );
				if (_file_info.Extension == DIFFICULT_LIST[i])
				{
					_bytes = CTextDifficulty.GetObfuscated(_bytes);
					break;
				}
			}
		}
		
	    _fs.Close();
		return _bytes;
	}

	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static bool SaveObject(string _p, string _h)
	{
		byte[] _bytes = System.Text.Encoding.UTF8.GetBytes(_h);
		CFileManager.Save(_p, _bytes, CFileManager.TYPE_PATH.TYPE_OBJECT);
		return true;
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static bool Save(string _p, System.Collections.Hashtable _h)
	{
		CFileManager.Save(_p, CJson.getString(_h));
		return true;
	}
	
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	public static bool Save(string _p, string _h)
	{
		CFileManager.Save(_p, _h, CFileManager.TYPE_PATH.TYPE_OTHER);
		return true;
	}
	
	public static bool Save(string _p, string _h, CFileManager.TYPE_PATH _type, bool _crypt_flg = true)
	{
		byte[] _bytes = System.Text.Encoding.UTF8.GetBytes(_h);
		CFileManager.Save(_p, _bytes, _type, _crypt_flg);
		return true;
	}
	//=------------------------------------------------------------
	// ●引数
	//=------------------------------------------------------------
	// _h : ファイル名を含めたパス
	// ハッシュ化してるので注意
	public static bool Save(string _p, byte[] _b, bool _crypt_flg = true)
	{
		return CFileManager.Save(_p, _b, FOLDER_PATH_DIR, CFileManager.TYPE_PATH.TYPE_OTHER, _crypt_flg);
	}
	

	public static bool Save(string _p, byte[] _b, CFileManager.TYPE_PATH _type, bool _crypt_flg = true)
	{
		return CFileManager.Save(_p, _b, FOLDER_PATH_DIR, _type, _crypt_flg);
	}
	
	public static bool Save(string _p, byte[] _b, string _fl_path, CFileManager.TYPE_PATH _type, bool _crypt_flg = true)
	{
		if (DIFFICULT_ON)
		{
			for (int i = 0; i < DIFFICULT_LIST.Length; i++)
			{
				FileInfo _file_info = new FileInfo( _p );
				if (_file_info.Extension == DIFFICULT_LIST[i])
				{
					_b = CTextDifficulty.GetObfuscated(_b);
					break;
				}
			}
		}
		

		//ここでpathからハッシュ化
		_p = CFileManager.GetHashPath(_p);
		CFileManager.CreateDirectory(_p, _fl_path, GetPath(_type));

		string _Path = CFileManager.GetPath(_type) + "/" + _fl_path + "/" + _p;
		return CFileManager.SavePath( _Path, _b, _crypt_flg );
	}
	
	public static bool SavePath( string _Path, byte[] _b, bool _crypt_flg = true )
	{
		byte[] _bytes = null;
		if (_crypt_flg)
		{
			_bytes = Crypto.EnCryptAddHeder( _b );
		}
		try{
			if (_crypt_flg)
			{
				System.IO.File.WriteAllBytes(_Path, _bytes);
			}
			else
			{
				System.IO.File.WriteAllBytes( _Path, _b );
			}
		}catch( System.Exception e){
			System.Console.WriteLine(e);
			return false;
		}
		return true;
	}
	
	public static bool SavePath( string _Path, Hashtable _data, bool _crypt_flg = true  )
	{
		string _text = CJson.getString(_data);
		byte[] _b = System.Text.Encoding.UTF8.GetBytes(_text);
		byte[] _bytes = Crypto.EnCryptAddHeder(_b);
		try{
			if (_crypt_flg)
			{
				System.IO.File.WriteAllBytes(_Path, _bytes);
			}
			else
			{
				System.IO.File.WriteAllBytes( _Path, _b );
			}
		}catch( System.Exception e){
			System.Console.WriteLine(e);
			return false;
		}
		return true;
	}

	//==============================================================
	// その他
	//==============================================================
	public static string GetHashPath(string _path, bool _hashOffFlg = false)
	{
		if (HASH_ON && !_hashOffFlg)
		{
			string[] _strArray = _path.Split('/');
			string _pathTmp = string.Empty;
			for (int i = 0; i < _strArray.Length; i++)
			{
				if (_strArray[i].ToString().Length <= 0)
				{
					_pathTmp += "/";
				} else {
					_pathTmp += _strArray[i].GetHashCode() + "/";
				}
			}

			if (_strArray[_strArray.Length - 1].ToString().IndexOf(".") >= 0)
			{
				if (FOLDER_PATH_DIR == FOLDER_PATH_OLDDIR)
				{
					return _pathTmp.Substring(0, _pathTmp.Length - 1) + CFileManager.GetHashPathOption();
				}
				else
				{
					string _ext_str = _strArray[_strArray.Length - 1].ToString();
					_ext_str = _ext_str.Substring(_ext_str.IndexOf("."));
					return _pathTmp.Substring(0, _pathTmp.Length - 1) + _ext_str;
				}
			}
			else
			{
				return _pathTmp.Substring(0, _pathTmp.Length - 1);
			}
		}
		else
		{
			return _path;
		}
	}

    public static string GetHashPathOption()
    {
		if (HASH_ON)
			return HASH_FILE_EXTENSION;
		else
			return string.Empty;
    }

	public static string[] GetDirectories( string _path)
	{
		return GetDirectories(_path, FOLDER_PATH_DIR);
	}
	public static string[] GetDirectories( string _path, TYPE_PATH _type )
	{
		return GetDirectories(_path, FOLDER_PATH_DIR, _type );
	}
	public static string[] GetDirectories( string _path, string _fl_path )
	{
		return GetDirectories(_path, _fl_path, TYPE_PATH.TYPE_OTHER);
	}
	public static string[] GetDirectories( string _path, string _fl_path, TYPE_PATH _type )
	{
		if ( _type != TYPE_PATH.TYPE_NO)
		{
			if (_path == null)
			{
				_path = GetPath(_type) + "/" + _fl_path + "/";
			}
			else if (_path.Length == 0)
			{
				_path = GetPath(_type) + "/" + _fl_path + "/";
			}
			else
			{
				_path = CFileManager.GetHashPath(_path);
				_path = GetPath(_type) + "/" + _fl_path + "/" + _path;
			}
		}
		if (!System.IO.Directory.Exists(_path))
		{
			return new string[0];
		}
		
		
		
	    string[] _dirs = System.IO.Directory.GetDirectories(_path, "*", System.IO.SearchOption.TopDirectoryOnly);
	    return _dirs;
	}
	
	public static string[] GetFiles( string _path)
	{
		return GetFiles(_path, FOLDER_PATH_DIR);
	}
	
	public static string[] GetFiles( string _path, TYPE_PATH _type )
	{
		return GetFiles(_path, FOLDER_PATH_DIR, _type );
	}
	public static string[] GetFiles( string _path, string _fl_path )
	{
		return GetFiles(_path, _fl_path, TYPE_PATH.TYPE_OTHER );
	}

	public static string[] GetFiles( string _path, string _fl_path, TYPE_PATH _type )
	{
		if ( _type != TYPE_PATH.TYPE_NO)
		{
			if (_path == null)
			{
				_path = GetPath(_type) + "/" + _fl_path + "/";
			}
			else if (_path.Length == 0)
			{
				_path = GetHashPath(_path);
				_path = GetPath(_type) + "/" + _fl_path + "/" + _path;
			}
		}

		if (!System.IO.Directory.Exists(_path))
		{
			return new string[0];
		}
		
		
		
	    string[] _dirs = System.IO.Directory.GetFiles(_path, "*", System.IO.SearchOption.TopDirectoryOnly);
	    return _dirs;
	}
	
	private static void OnPopupButtonPressed(CPopup popup, int index)
	{
		GameObject.Destroy( popup.gameObject );
		m_PopUpFlg = false;
	}
	private static void OnPopupButtonPressedReturnTitle(CPopup popup, int index)
	{
		GameObject.Destroy( popup.gameObject );
		m_PopUpFlg = false;
		
		CCommonManager.Instance.SetUpdateViewLock(false);
		
		GameObject _object = GameObject.Find("SceneManagerObject");
		CSceneManager _mgr = _object.GetComponent<CSceneManager>();
		_mgr.NextSceneFadeAnime("Title", 0.17f, false, false, string.Empty);
	}
	
	public static bool IsPopUp()
	{
		return m_PopUpFlg;
	}
	
	public static bool CheckDirectory(string _path)
	{
		return CheckDirectory(_path, FOLDER_PATH_DIR);
	}
	public static bool CheckDirectory(string _path, string _fl_path)
	{
		return CheckDirectory(_path, _fl_path, GetPath(TYPE_PATH.TYPE_OTHER));
	}
	public static bool CheckDirectory(string _path, string _fl_path, string _apppath)
	{
		bool _ret = true;
		if( _path == null)
		{
			string _path2 = _apppath + "/" + _fl_path + "/";
			if (!System.IO.Directory.Exists(_path2))
			{
				_ret = false;
			}
		} else {
			_path = _path.Replace("\\", "/");
			_path = CFileManager.GetHashPath(_path);
			string _path2 = _apppath + "/" + _fl_path + "/" + _path;
			_path2 = _path2.Replace("\\", "/");
			string[] _strArray = _path2.Split('/');
			Debug.Log ("#########1111 " + _path2);
			
			for (int i = 0; i < _strArray.Length; i++)
			{
				string _pathTmp = string.Empty;
				for (int j = 0; j < _strArray.Length; j++)
				{
					if (j <= i)
					{
						if (_strArray[j].Length > 0)
						{
							if (_pathTmp.Length == 0)
							{
								if (j == 0)
								{
									_pathTmp = _strArray[j];
								} else {
									_pathTmp = "/" + _strArray[j];
								}
							} else {
								_pathTmp = _pathTmp + "/" + _strArray[j];
							}
						}
					} else {
						break;
					}

				}
				if (_pathTmp.Length > 0)
				{
					if (!System.IO.Directory.Exists(_pathTmp))
					{
						_ret = false;
					}
				}
			}
		}
		return _ret;
	}
	
	public static void CreateDirectory(string _path)
	{
		CreateDirectory(_path, FOLDER_PATH_DIR);
	}
	public static void CreateDirectory(string _path, string _fl_path)
	{
		CreateDirectory(_path, _fl_path, GetPath(TYPE_PATH.TYPE_OTHER));
	}
	public static bool CreateDirectory(string _path, string _fl_path, string _apppath)
	{
		if( _path == null)
		{
			string _path2 = _apppath + "/" + _fl_path + "/";

			if( !System.IO.Directory.Exists( _path2 ) )
			{
			    try{
					System.IO.Directory.CreateDirectory(_path2);
				}catch( System.Exception e){
					System.Console.WriteLine(e);
					return false;
				}
			}
		} else {
			//パス分解
			_path = _path.Replace("\\", "/");
			string _path2 = _apppath + "/" + _fl_path + "/" + _path;
			_path2 = _path2.Replace("\\", "/");
			string[] _strArray = _path2.Split('/');
			for (int i = 0; i < _strArray.Length - 1; i++)
			{
				string _pathTmp = string.Empty;
				for (int j = 0; j < _strArray.Length; j++)
				{
					if (j <= i)
					{
						if (_strArray[j].Length > 0)
						{
							if (_pathTmp.Length == 0)
							{
								if (j == 0)
								{
									_pathTmp = _strArray[j];
								} else {
									_pathTmp = "/" + _strArray[j];
								}
							} else {
								_pathTmp = _pathTmp + "/" + _strArray[j];
							}
						}
					} else {
						break;
					}

				}
				if (_pathTmp.Length > 0)
				{
					if (!System.IO.Directory.Exists(_pathTmp))
					{
					    try{
							System.IO.Directory.CreateDirectory(_pathTmp);
						}catch( System.Exception e){
							System.Console.WriteLine(e);
							return false;
						}

					}
				}
			}
		}
		return true;
	}
}
