/*
 * Downloads one file with WWW and stores it locally, advancing each frame from Update through the
 * int m_mode states. DownloadSet stores the URL and target paths, DownloadStart moves STOP to
 * START, and Update creates the request and tracks its progress. Once the request is done, Update
 * picks a handler by file extension: .pak archives are split into files, .zip data is extracted
 * and anything else is saved as is. On completion the manager and delegate are told and the
 * response is dropped. A request error raises a retry popup, and a failed extraction starts the
 * download over. With SlowDownload set, coroutines do the same work and Update polls the flags
 * they set.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib;

public class CDownloadPack : MonoBehaviour {
	private CDownloadManager	m_download;
	private int			m_uid;
	private WWW			m_data;
	private int			m_mode;
	private int			m_retry;
	private float		m_advance;
	private string		m_pathkey;
	private string		m_path;
	private string		m_url				= string.Empty;
	private int			m_size;
	private string		m_temp				= string.Empty;
	private string      m_rtype             = string.Empty;
	private string      m_rkey              = string.Empty;
	private int         m_rver              = 0;
	private CDownloadDelegate m_delegate;
	/// <summary>
	/// DownloadStart sets this once and nothing here resets it, not even clear, so each object can
	/// be started only once.
	/// </summary>
	private bool		m_start				= false;
	private bool		m_success			= false;
	private bool		m_rev_update		= false;
	private bool 		m_Slow_Download_flg = false;
	/// <summary>
	/// This becomes true when extension dispatch has finished. The slow path waits for it together
	/// with m_unpack_state before finishing or retrying.
	/// </summary>
	private bool 		m_faile_state		= false;
	private bool 		m_start_rutin		= false;
	/// <summary>
	/// Only UnZipCoroutine changes this, so in the slow path non-zip files count as unpacked
	/// successfully.
	/// </summary>
	private bool 		m_unzip_success		= true;
	private bool 		m_unpack_state		= false;

	public enum MODETYPE {
		STOP,
		START,
		LOAD,
		COMPLETE,
		ERROR
	};

	/// <summary>
	/// This field is static, so it applies to every download. While it is false, .pak files are
	/// unpacked; otherwise they fall through to the plain save branch.
	/// </summary>
	static bool m_pac_streat_ON					= false;

	void Start () {
	}

	public bool SlowDownload {
		get { return m_Slow_Download_flg; }
		set { m_Slow_Download_flg = value;}
	}

	/// <summary>
	/// Backslashes are removed from the URL first. m_data stays null for one frame, so Update skips
	/// its progress and completion checks for that frame.
	/// </summary>
	public IEnumerator wwwCoroutine() {
		string pa_url = this.m_url.Replace("\\", string.Empty);
		yield return null;
		m_data	= new WWW(pa_url);
		yield return m_data;
	}

	private void SetErrorPopUp() {

		string str = "通信に失敗しました。\n電波の良いところで再度お試しください";

		// Setting ERROR before showing the popup makes Update's m_mode != ERROR check skip this
		// request. Only one popup appears until the retry button resets the state.
		m_mode	= (int)MODETYPE.ERROR;

		CPopup p = new GameObject("Popup_webapi_userdata_nohost").AddComponent<CPopup>();
		p.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.netfoul, 615, str, CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.none, true);
		p.OnButtonPressed	= OnPopupButtonPressedNoHost;
	}

		void Update () {
		// Once COMPLETE, Update does nothing more unless clear resets the mode.
		if(m_mode == (int)MODETYPE.COMPLETE)
			return;

		if (m_Slow_Download_flg) {
					if( m_mode==(int)MODETYPE.START ) {
							// Moving to LOAD before starting the coroutine means the request
							// starts only once.
							m_mode	= (int)MODETYPE.LOAD;

							StartCoroutine ("wwwCoroutine");
					}

			if( m_mode==(int)MODETYPE.LOAD && m_data!=null )
			{
				m_advance	= m_data.progress;
			}
			
			if( m_data!=null && m_mode!=(int)MODETYPE.ERROR ){
				if( m_data.error != null ) {

					//　何らかの原因でエラー
					SetErrorPopUp();

				} else
				if( m_data.isDone ) {
					// isDone stays true on every later frame, so this flag keeps the processing
					// coroutine from starting more than once per attempt.
					if( m_start_rutin == false )
					{
						m_start_rutin = true;
						StartCoroutine ("FileSaveTypeCheckCoroutine");
					}

					// Goes on only after the coroutine has dispatched and the chosen handler has
					// reached its end.
					if (m_faile_state == true && m_unpack_state == true)
					{
						if (m_unzip_success == true)
						{
							m_mode = (int)MODETYPE.COMPLETE;
							Debug.Log( "dobj MODETYPE.COMPLETE" );
							m_download.packDownComplete(this);
							if(m_delegate!=null) {
								m_delegate.Complete(this);
							}
							bytefree();
						}
						else
						{
							//解凍失敗のため、ダウンロードからやりなおす
							m_mode				= (int)MODETYPE.START;
							// Clearing the response and the three flags lets the next frame issue
							// a fresh request through the START branch.
							m_data				= null;
							m_start_rutin		= false;
							m_faile_state		= false;
							m_unpack_state		= false;
						}
					}
				}
			}
		} else {
			//　スリープモードFALSE
			if( m_mode==(int)MODETYPE.START ) {
				string cur_url = this.m_url.Replace("\\", string.Empty);
				m_data	= new WWW( cur_url );
				m_mode	= (int)MODETYPE.LOAD;
			}
			
			if( m_mode==(int)MODETYPE.LOAD && m_data!=null ) {
				m_advance	= m_data.progress;
			}
			
			if( m_data!=null && m_mode!=(int)MODETYPE.ERROR ) {
				if( m_data.error != null ) {

					//　何らかの原因でエラー
					SetErrorPopUp();

				} else
				if( m_data.isDone ) {
				
					// The whole unpack runs synchronously on the first frame the request is done.
					// A false result sends the mode back to START, so the next frame downloads
					// again.
					if( FileSaveTypeCheck() == true ) {
						m_mode = (int)MODETYPE.COMPLETE;
						Debug.Log( "dobj MODETYPE.COMPLETE" );
						m_download.packDownComplete(this);
						if(m_delegate!=null) {
							m_delegate.Complete(this);
						}
						bytefree();
					} else {
						//解凍失敗のため、ダウンロードからやりなおす
						m_data				= null;
						m_mode				= (int)MODETYPE.START;
					}
				}
			}
		}
	}

	/// <summary>
	/// The extension is everything after the last dot, so a.b.pak gives pak. A name with no dot is
	/// compared whole. Only a failed UnZip makes the result false.
	/// </summary>
	public bool FileSaveTypeCheck()
	{
		m_faile_state = false;
		//配信ファイル読込
		string	filename;
		filename		= get_filename();
		
		int		dot		= filename.LastIndexOf(".");
		string	ext		= filename.Substring(dot + 1);
		
		//暫定
		m_unpack_state = false;
		
		bool			file_status = true;
		//strm pakか？
		if( ext.CompareTo("pak")==0 && m_pac_streat_ON==false ) {
			UnPak();
		} else
		//画像zipか？
		if( ext.CompareTo("zip")==0 ) {
			file_status = UnZip();
		} else {
			FileSave();
			m_success	= true;
			file_status = true;
		}
		m_faile_state = true;
		return file_status;
	}

	/// <summary>
	/// Same dispatch as FileSaveTypeCheck, spread over frames. Yielding on the started coroutine
	/// waits for it to end, so m_faile_state is set only after the handler finishes.
	/// </summary>
	public IEnumerator FileSaveTypeCheckCoroutine()
	{
		m_faile_state = false;
		//配信ファイル読込
		string	filename;
		filename		= get_filename();
		
		yield return null;
		
		int		dot		= filename.LastIndexOf(".");
		
		yield return null;
		
		string	ext		= filename.Substring(dot + 1);
		
		yield return null;
		
		//暫定
		m_unpack_state = false;
		
		//strm pakか？
		if( ext.CompareTo("pak")==0 && m_pac_streat_ON==false ) {
			yield return StartCoroutine("UnPakCoroutine");
		} else
		//画像zipか？
		if( ext.CompareTo("zip")==0 ) {
			yield return StartCoroutine("UnZipCoroutine");
		} else {
			yield return StartCoroutine("FileSaveCoroutine");
			m_success = true;
		}
		m_faile_state = true;
	}

	public void clear() {
		m_data	= null;
		m_mode	= (int)MODETYPE.STOP;
		m_delegate			= null;
	}

	void OnDestroy () {
	}

	/// <summary>
	/// Pak layout read here: a 4-byte file count in machine byte order, then one header per file.
	/// Each header holds a zero-terminated UTF-8 name padded to a multiple of 4 bytes, then two
	/// ints giving the file's absolute offset and size in the whole buffer. Headers sit back to
	/// back, and only they advance offset; file data is copied from the stored position.
	/// </summary>
	public void UnPak() {
		byte[] bfile;
		bfile = get_byte();
		if( bfile == null ) {
			Debug.Log("UnPak data null : " + get_filename());
			return;
		}
		if( bfile.Length<=0 ) {
			Debug.Log("UnPak data Length0 : " + get_filename());
			return;
		}

		int		file_num = 0;
		byte[]	bfile_num	= new byte[sizeof(int)];
		System.Buffer.BlockCopy( bfile, 0, bfile_num, 0, sizeof(int) );
		file_num	= System.BitConverter.ToInt32( bfile_num, 0 );
		bfile_num	= null;
		
		int	offset = sizeof(int);
		int	size;
		int size_name	=0;
		int size_int	= sizeof(int);
		byte[] head = null;
		int fpos		= 0;
		int fsize		= 0;
		byte[] bfile_int= new byte[sizeof(int)];;
		string fpath;
		fpath		= string.Empty;

		string[]	path;
		// Each dot-separated part except the last becomes a folder, so ui.common.pak gives
		// ui/common/. With a path key, key plus .dm is split instead, so img.chara gives
		// img/chara/.
		path	= get_filename().Split( '.' );
		
		string pathkeyd = get_pathkey();
		if( pathkeyd!=null ) {
			pathkeyd		+= ".dm";
			path			= pathkeyd.Split( '.' );
		}

		for( int i=0; i<path.Length-1; i++ ) {
			fpath			+= path[i] + "/";
		}
		Debug.Log( "UnPak ======================================================================================" );
		
		for( int i=0; i<file_num; i++ ) {
			int j;
			int fname_num = 0;
			// Name length is the index of the first zero byte within 1024 bytes. If there is none
			// it stays 0 and the name is empty.
			for( j=0; j<1024; j++ ) {
				if( bfile[offset + j] == 0x00 ) {
					fname_num	= j;
					break;
				}
			}
			// Rounds up past the terminator to a 4-byte boundary. A 6-byte name takes 8 bytes and
			// an 8-byte name takes 12, so with the two ints the header is 16 or 20 bytes.
			size_name = (fname_num / sizeof(int) + 1) * sizeof(int);
			
			byte[] pname;
			pname = new byte[fname_num];
			for( j=0; j<fname_num; j++ ) {
				pname[j]	= bfile[offset + j];
			}
			string fname	= System.Text.Encoding.UTF8.GetString( pname );
			pname			= null;
			
			size		= size_name + 4*2;
			head		= new byte[size];
			System.Buffer.BlockCopy( bfile, offset, head, 0, size );
			offset		+= size;
		
			System.Buffer.BlockCopy( head, size_name, bfile_int, 0, sizeof(int) );
			fpos = System.BitConverter.ToInt32( bfile_int, 0 );
			
			System.Buffer.BlockCopy(  head, (size_name + size_int), bfile_int, 0, sizeof(int) );
			fsize = System.BitConverter.ToInt32( bfile_int, 0 );
			
			byte[] data = new byte[fsize];
			System.Buffer.BlockCopy( bfile, fpos, data, 0, fsize );
			
			CFileManager.Save( fpath + fname, data, true);
			
			data	= null;
			head	= null;
		}
		bfile_int		= null;
		m_success	= true;
		
		//暫定
		m_unpack_state = true;
	}

	/// <summary>
	/// Extracts into a folder named from the file name without its extension, so img.icons.zip
	/// gives img/icons. Returns false when data is missing or the extractor reports failure.
	/// </summary>
	public bool UnZip() {
		byte[] bfile;
		bfile = get_byte();
		if( bfile == null ) {
			Debug.Log("UnZip data null : " + get_filename());
			return false;
		}
		if( bfile.Length <= 0 ) {
			Debug.Log("UnZip data Length0 : " + get_filename());
			return false;
		}

		string fpath;
		fpath = string.Empty;
		
		string[] path;
		path	= get_filename().Split('.' );

		for (int i = 0; i < path.Length - 1; i++)
		{
			fpath += path[i] + "/";
		}

		string fpath2;
		fpath2 = fpath.Substring(0, fpath.Length - 1);

		bool unzip_result = CZip.Instance.CallUnzipByteToByte(bfile, fpath2);
		m_success = true;

		//暫定
		m_unpack_state = true;

		return unzip_result;
	}

	/// <summary>
	/// Saves the raw bytes under m_path, then the path key with dots turned into folders, then the
	/// file name. data, snd.bgm and track01 give data/snd/bgm/track01.dwn, because .dwn is added
	/// only when no dot appears anywhere in that path.
	/// </summary>
	public void FileSave() {
		string enpath = string.Empty;
		string pathkeyd = get_pathkey();
		if( pathkeyd != null ) {
			enpath	= pathkeyd.Replace( ".", "/" ) + "/";
		}
		Debug.Log( "enpath " + enpath );
		string filename = string.Empty;
		if( m_path != null ) {
			filename		= m_path + "/" + enpath + get_filename();
		} else {
			filename		= enpath + get_filename();
		}
		if(filename.IndexOf ('.') < 0)
		{
			filename+=".dwn";
		}
		Debug.Log("Download save!");
		CFileManager.Save( filename, get_byte(), true);
		
		//暫定
		m_unpack_state = true;
	}

	/// <summary>
	/// Same pak layout and destination as UnPak, but it yields at several steps of each entry so a
	/// large archive is spread over many frames.
	/// </summary>
	public IEnumerator UnPakCoroutine() {
		byte[] bfile;
		bfile = get_byte();
		if( bfile == null ) {
			Debug.Log("UnPak data null : " + get_filename());
			yield break;
		}
		if( bfile.Length<=0 ) {
			Debug.Log("UnPak data Length0 : " + get_filename());
			yield break;
		}

		int		file_num = 0;
		byte[]	bfile_num	= new byte[sizeof(int)];
		
		yield return null;
		
		System.Buffer.BlockCopy( bfile, 0, bfile_num, 0, sizeof(int) );
		
		yield return null;
		
		file_num	= System.BitConverter.ToInt32( bfile_num, 0 );
		
		yield return null;
		
		bfile_num	= null;
		
		yield return null;
		
		
		int	offset = sizeof(int);
		int	size;
		int size_name	=0;
		int size_int	= sizeof(int);
		byte[] head = null;
		int fpos		= 0;
		int fsize		= 0;
		byte[] bfile_int= new byte[sizeof(int)];;
		string fpath;
		fpath		= string.Empty;

		string[]	path;
		path	= get_filename().Split( '.' );
		
		string pathkeyd = get_pathkey();
		yield return null;
		if( pathkeyd!=null ) {
			pathkeyd		+= ".dm";
			path			= pathkeyd.Split( '.' );
		}
		
		yield return null;
		for( int i=0; i<path.Length-1; i++ ) {
			fpath			+= path[i] + "/";
		}
		Debug.Log( "UnPak ======================================================================================" );
		
		for( int i=0; i<file_num; i++ ) {
			yield return null;
			int j;
			int fname_num = 0;
			for( j=0; j<1024; j++ ) {
				if( bfile[offset + j] == 0x00 ) {
					fname_num	= j;
					break;
				}
			}
			size_name = (fname_num / sizeof(int) + 1) * sizeof(int);
			
			byte[] pname;
			pname = new byte[fname_num];
			for( j=0; j<fname_num; j++ ) {
				pname[j]	= bfile[offset + j];
			}
			yield return null;
			
			string fname	= System.Text.Encoding.UTF8.GetString( pname );
			pname			= null;
			
			yield return null;
			size		= size_name + 4*2;
			yield return null;
			head		= new byte[size];
			System.Buffer.BlockCopy( bfile, offset, head, 0, size );
			yield return null;
			offset		+= size;
		
			yield return null;
			System.Buffer.BlockCopy( head, size_name, bfile_int, 0, sizeof(int) );
			fpos = System.BitConverter.ToInt32( bfile_int, 0 );
			
			yield return null;
			System.Buffer.BlockCopy(  head, (size_name + size_int), bfile_int, 0, sizeof(int) );
			fsize = System.BitConverter.ToInt32( bfile_int, 0 );
			
			yield return null;
			byte[] data = new byte[fsize];
			System.Buffer.BlockCopy( bfile, fpos, data, 0, fsize );
			
			yield return null;
			
			CFileManager.Save( fpath + fname, data, true);
			
			data	= null;
			head	= null;
			
			yield return null;
		}
		bfile_int		= null;
		m_success	= true;
		
		//暫定
		m_unpack_state = true;
	}

	/// <summary>
	/// Unlike UnZip, the result goes into m_unzip_success, which Update reads to choose between
	/// completing and downloading again. Missing or empty data counts as failure.
	/// </summary>
	public IEnumerator UnZipCoroutine() {
		byte[] bfile;
		bfile = get_byte();
		if( bfile == null ) {
				Debug.Log("UnZip data null : " + get_filename());
				m_unzip_success = false;
				yield break;
		}
		if( bfile.Length <= 0 ) {
				Debug.Log("UnZip data Length0 : " + get_filename());
				m_unzip_success = false;
				yield break;
		}

		string fpath;
		fpath = string.Empty;
		
		string[] path;
		path	= get_filename().Split('.' );
		
		for (int i = 0; i < path.Length - 1; i++)
		{
			fpath += path[i] + "/";
		}
		
		yield return null;
		
		string fpath2;
		fpath2 = fpath.Substring(0, fpath.Length - 1);
		
		m_unzip_success = CZip.Instance.CallUnzipByteToByte(bfile, fpath2);
		
		yield return null;
		
		m_success = true;
		
		//暫定
		m_unpack_state = true;
	}

	public IEnumerator FileSaveCoroutine() {
		string enpath = string.Empty;
		string pathkeyd = get_pathkey();
		
		yield return null;
		
		if( pathkeyd != null ) {
			enpath	= pathkeyd.Replace( ".", "/" ) + "/";
		}
		Debug.Log( "enpath " + enpath );
		
		string filename = string.Empty;
		
		yield return null;
		
		if( m_path != null ) {
			filename		= m_path + "/" + enpath + get_filename();
		} else {
			filename		= enpath + get_filename();
		}
		
		yield return null;
		
		if(filename.IndexOf ('.') < 0)
		{
			filename+=".dwn";
		}
		Debug.Log("Download save!");
		
		yield return null;
		
		CFileManager.Save( filename, get_byte(), true);
		
		yield return null;
		
		//暫定
		m_unpack_state = true;
	}


	/// <summary>
	/// Stores the inputs and clears the response. The mode and flags are left as they are, so
	/// DownloadStart decides whether the download can begin.
	/// </summary>
	public void DownloadSet( string _u, int _id, CDownloadDelegate _d, string _p, string _pk, string _t, int _s, CDownloadManager _down ) {
		m_data				= null;
		m_download			= _down;

		m_url				= _u;
		m_uid				= _id;
		m_delegate			= _d;
		
		m_temp				= _t;
		m_size				= _s;
		m_pathkey			= _pk;
		m_path				= _p;
		

	}

	/// <summary>
	/// Refuses when already started or not in STOP. On success, Update picks up the START state on
	/// its next frame.
	/// </summary>
	public bool DownloadStart() {
		if( m_start || m_mode!=(int)MODETYPE.STOP ) {
			return false;
		}
		
		m_start				= true;
		m_mode				= (int)MODETYPE.START;
		
		return true;
	}

	public int get_Uid() {
		return m_uid;
	}
	public int get_Size() {
		return m_size;
	}
	public int get_Mode() {
		return m_mode;
	}
	public string get_Temp() {
		return m_temp;
	}
	
	
	/// <summary>
	/// After this, get_byte returns null, while get_Advance still reports 1 because its COMPLETE
	/// check comes first.
	/// </summary>
	public void bytefree() {
		m_data	= null;
	}


	public bool getSuccess() {
		return m_success;
	}

	/// <summary>
	/// Progress runs from 0 to 1: 1 once complete, 0 before a request exists, otherwise the last
	/// value Update copied.
	/// </summary>
	public float get_Advance() {
		if( m_mode==(int)MODETYPE.COMPLETE ) {
			return 1.0f;
		}
		if( m_data==null ) {
			return 0.0f;
		}
		return m_advance;
	}

	public bool get_Complete() {
		if( m_mode==(int)MODETYPE.COMPLETE ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// An empty response is reported as null, so the unpack methods treat it like a missing one.
	/// </summary>
	public byte[] get_byte() {
		if( m_data==null ) {
			return null;
		}
		if(m_data.bytes.Length <= 0 ){
			return null;
		}
		return m_data.bytes;
	}
	
	public string get_filename() {
		string filename;
		// Takes the last path segment, cuts any query string and unescapes it; files/a%20b.zip?v=3
		// gives a b.zip.
		filename				= Path.GetFileName(m_url);
		
		int param_index = filename.IndexOf("?");
		if(param_index >= 0){
			filename = filename.Substring(0, param_index);
		}
		
		filename = WWW.UnEscapeURL(filename);
		return filename;
	}
	
	public string get_pathkey() {
		return m_pathkey;		
	}
	
	public void add_retry() {
		m_retry++;
	}


	public string get_Url() {
		return m_url;
	}

	public void SetRevUpdateInfo(string _rkey, string _rtype, int _rver)
	{
		m_rtype = _rtype;
		m_rkey  = _rkey;
		m_rver  = _rver; 
		m_rev_update = true;
	}

	public string ResourceType
	{
		get{ return m_rtype;}
	}

	public string ResourceKey
	{
		get{ return m_rkey;}
	}

	public int ResourceVer
	{
		get{ return m_rver;}
	}

	public bool isRevUpdate()
	{
		return m_rev_update;
	}
	
	private void OnPopupButtonPressedNoHost( CPopup _popup, int _index ) {

		// Any button resets to START and clears the response and processing flags, so the next
		// Update issues a new request in whichever path is active.
		m_mode				= (int)MODETYPE.START;
		m_data				= null;
		m_start_rutin		= false;
		m_faile_state		= false;
		m_unpack_state		= false;
		
	}
	
}
