/*
 * Loads, plays and tracks background music (BGM), sound effects (SE) and voice clips as a single
 * scene-persistent Unity component, reached through static methods that forward to a lazily found
 * or created instance. Each category has a fixed pool of slot objects, each with its own
 * AudioSource (2 BGM, 5 SE, 2 voice). Each category also has an array of common sound objects
 * indexed by inspector-set IDs, and an ArrayList of sound objects loaded at runtime by key. Keyed
 * loads may run through Crypto.DecFileCreate in a coroutine, and the resulting file paths are kept
 * in a per-category Hashtable until the clip finishes loading or is deleted. Each frame, Update
 * advances every slot, removes those recorded files once their clips are loaded, and plays at most
 * one queued voice whose clip is ready. Volumes start at 1 and are replaced from COption at the
 * end of Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// サウンドマネージャー
/// SEは同時に5つ再生可能にする
/// </summary>
public class CSoundManager : MonoBehaviour
{

	#region 何を再生するか？
	//----------------------------------
	// 何を再生するか？
	//----------------------------------
	[SerializeField] private string[] COMMON_BGM_FILENAME = new string[]{};
	[SerializeField] private string[] COMMON_SE_FILENAME = new string[]{};
	[SerializeField] private string[] COMMON_VOICE_FILENAME = new string[]{};
	/// <summary>
	/// The *NAME arrays are read with the same index as the matching *_FILENAME arrays, but IDs are
	/// bounded only by the FILENAME length, so each NAME array must be at least as long as its
	/// FILENAME array.
	/// </summary>
	[SerializeField] private string[] COMMON_BGMNAME = new string[]{};
	[SerializeField] private string[] COMMON_SENAME = new string[]{};
	[SerializeField] private string[] COMMON_VOICENAME = new string[]{};
	/// <summary>
	/// These three values are indices into the common SE and BGM arrays and are exposed read-only
	/// through the static Common* properties below.
	/// </summary>
	[SerializeField] private int COMMON_SEOK;
	[SerializeField] private int COMMON_SECANCEL;
	[SerializeField] private int COMMON_BGMMAIN;
	//----------------------------------
	// 何を再生するか？
	//----------------------------------
	private CSoundObject[] m_AudioClipListCommonBGM = null;
	private ArrayList m_AudioClipListBGM = null;
	private CSoundObject[] m_AudioClipListCommonSE = null;		// ロードしているサウンド
	private ArrayList m_AudioClipListSE = null;		// ロードしているサウンド
	private CSoundObject[] m_AudioClipListCommonVOICE = null;		// ロードしているサウンド
	private ArrayList m_AudioClipListVOICE = null;		// ロードしているサウンド

	/// <summary>
	/// Voice keys waiting to be played; UpdateVOICE plays and removes the first one whose clip has
	/// finished loading.
	/// </summary>
	private ArrayList m_AudioClipPlayListVOICE = null;		// 再生待ちのボイスリスト
	/// <summary>
	/// Maps a sound key to the path returned by Crypto.DecFileCreate; the file at that path is
	/// deleted by CheckCryptLoad once the key's clip is loaded, or by the Delete methods.
	/// </summary>
	private Hashtable m_CryptBGMNameList = null;
	private Hashtable m_CryptSENameList = null;
	private Hashtable m_CryptVOICENameList = null;


	/// <summary>
	/// コモンボタンOKのSEID取得
	/// </summary>
	public static int CommonSeOK{get{return Instance.COMMON_SEOK;}}

	/// <summary>
	/// コモンボタンキャンセルのSEID取得
	/// </summary>
	public static int CommonSeCancel{get{return Instance.COMMON_SECANCEL;}}

	/// <summary>
	/// コモンメインBGMのID取得
	/// </summary>
	public static int CommonBgmMain{get{return Instance.COMMON_BGMMAIN;}}
	#endregion

	#region オンメモ
	/// <summary>
	/// Slot arrays are sized by the *_SLOTMAX enum members, giving 2 BGM slots, 5 SE slots and 2
	/// voice slots.
	/// </summary>
	private CSoundSlotObject[] m_AudioSlotListBGM = null;
	private CSoundSlotObject[] m_AudioSlotListSE = null;
	private CSoundSlotObject[] m_AudioSlotListVOICE = null;
	/// <summary>
	/// The BGM and voice indices are set to 0 in Init and nothing in this class changes them, so
	/// BGM and voice playback always goes through slot 0; only the SE index moves, through
	/// GetAudioSlotSE.
	/// </summary>
	private int m_PlayAudioSlotBGMID;
	private int m_PlayAudioSlotSEIndex;
	private int m_PlayAudioSlotVOICEIndex;


	/// <summary>
	/// The last member of each enum is the slot count used for array sizes and every per-slot loop.
	/// </summary>
	enum eAUDIOSOURCE_BGMSLOTID
	{
		BGM_SLOT1 = 0,
		BGM_SLOT2,
		BGM_SLOTMAX,
	}
	enum eAUDIOSOURCE_SESLOTID
	{
		SE_SLOT1 = 0,
		SE_SLOT2,
		SE_SLOT3,
		SE_SLOT4,
		SE_SLOT5,
		SE_SLOTMAX,
	}
	enum eAUDIOSOURCE_VOICESLOTID
	{
		VOICE_SLOT1 = 0,
		VOICE_SLOT2,
		VOICE_SLOTMAX,
	}

	/// <summary>
	/// BGMボリューム取得
	/// </summary>
	public float m_VolumeBGM {get;private set;}
	/// <summary>
	/// SEボリューム取得
	/// </summary>
	public float m_VolumeSE {get;private set;}
	/// <summary>
	/// ＶＯＩＣＥボリューム取得
	/// </summary>
	public float m_VolumeVOICE {get;private set;}
	#endregion

	//シングルトン対応
	static CSoundManager instance = null;
	/// <summary>
	/// Resolves the singleton on first use: finds the GameObject named SoundManagerObject and takes
	/// its CSoundManager, or creates that object and adds the component, which runs its Awake at
	/// once.
	/// </summary>
	static CSoundManager Instance{
		get{
			if(instance == null)
			{
				GameObject obj = GameObject.Find("SoundManagerObject");
				if(obj == null)
				{
					instance = new GameObject("SoundManagerObject").AddComponent<CSoundManager>();
				}else{
					instance = obj.GetComponent<CSoundManager>();
				}
			}
			return instance;
		}
	}



	void Awake(){
		// Keeps the manager and its AudioSources alive across scene loads, so loaded clips and
		// playing BGM survive a scene change.
		DontDestroyOnLoad(gameObject);

		//ロード内容初期化
		InitBGM();
		InitSE();
		InitVOICE();

		UpdateOptionData();
	}


	/// <summary>
	/// Runs every frame: each category first updates its slots, then removes files for clips that
	/// have loaded; the voice step also plays one ready queued voice.
	/// </summary>
	void Update(){
		UpdateBGM();
		UpdateSE();
		UpdateVOICE();
	}


	/// <summary>
	/// Clears the runtime lists and deletes their recorded files, resets the common entries to
	/// fresh empty objects, and only then nulls the slot entries.
	/// </summary>
	void OnDestroy(){
		_DeleteBGM();
		_DeleteSE();
		_DeleteVOICE();
		_DeleteCommonBGM();
		_DeleteCommonSE();
		_DeleteCommonVOICE();

		DeleteSlotBGM();
		DeleteSlotSE();
		DeleteSlotVOICE();
	}

	/// <summary>
	/// BGMの初期化
	/// </summary>
	private void InitBGM(){
		// ロードしているサウンド
		m_AudioClipListCommonBGM = new CSoundObject[COMMON_BGM_FILENAME.Length];

		//AudioSurceは同時に再生させたいので、ここで増やそう
		m_AudioSlotListBGM = new CSoundSlotObject[(int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX];

		// Placeholder volume; Awake replaces it with the option value through UpdateOptionData.
		m_VolumeBGM = 1.0f;

		//２つ作っておく
		for( int i = 0 ; i < (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX ; i++)
		{
			m_AudioSlotListBGM[i] = new CSoundSlotObject();
			// A separate AudioSource is added per slot so that sounds in different slots can play
			// at the same time.
			m_AudioSlotListBGM[i].SetAudioSource( this.gameObject.AddComponent<AudioSource>() );
			m_AudioSlotListBGM[i].SetAudioVolume(m_VolumeBGM);
		}

		for(int i = 0 ; i < COMMON_BGM_FILENAME.Length ; i++)
		{
			// Entries start empty; LoadClipCommon loads an entry only while its CheckSetAudioClip
			// reports false.
			m_AudioClipListCommonBGM[i] = new CSoundObject();
		}
		m_AudioClipListBGM = new ArrayList();

		m_CryptBGMNameList = new Hashtable();

		//最初に流す裏で再生中のBGMOBjectのID
		m_PlayAudioSlotBGMID = 0;
	}

	/// <summary>
	/// SEの初期化
	/// </summary>
	private void InitSE(){
		// ロードしているサウンド
		m_AudioClipListCommonSE = new CSoundObject[COMMON_SE_FILENAME.Length];

		//AudioSurceは同時に再生させたいので、ここで増やそう
		m_AudioSlotListSE = new CSoundSlotObject[(int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX];

		m_VolumeSE = 1.0f;
		//SE用の再生機能は同時に５つ再生可能にしておく
		for( int i = 0 ; i < (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX ; i++)
		{
			m_AudioSlotListSE[i] = new CSoundSlotObject();
			// Five SE sources let up to five effects overlap; GetAudioSlotSE chooses which one a
			// new effect uses.
			m_AudioSlotListSE[i].SetAudioSource( this.gameObject.AddComponent<AudioSource>() );
			m_AudioSlotListSE[i].SetAudioVolume(m_VolumeSE);
		}

		for(int i = 0 ; i < COMMON_SE_FILENAME.Length ; i++)
		{
			m_AudioClipListCommonSE[i] = new CSoundObject();
		}
		m_AudioClipListSE = new ArrayList();

		m_CryptSENameList = new Hashtable();

		//最初に流す裏で再生中のSEOBjectのID
		m_PlayAudioSlotSEIndex = 0;
	}

	private void InitVOICE(){
		// ロードしているサウンド
		m_AudioClipListCommonVOICE = new CSoundObject[COMMON_VOICE_FILENAME.Length];

		//AudioSurceは同時に再生させたいので、ここで増やそう
		m_AudioSlotListVOICE = new CSoundSlotObject[(int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX];

		m_VolumeVOICE  = 1.0f;

		//２つ作っておく
		for( int i = 0 ; i < (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX ; i++)
		{
			m_AudioSlotListVOICE[i] = new CSoundSlotObject();
			m_AudioSlotListVOICE[i].SetAudioSource( this.gameObject.AddComponent<AudioSource>() );
			m_AudioSlotListVOICE[i].SetAudioVolume(m_VolumeVOICE);
		}
		for(int i = 0 ; i < COMMON_VOICE_FILENAME.Length ; i++)
		{
			m_AudioClipListCommonVOICE[i] = new CSoundObject();
		}
		m_AudioClipListVOICE = new ArrayList();
		// Play queue used by the LoadVOICE_Play variants and drained by UpdateVOICE.
		m_AudioClipPlayListVOICE = new ArrayList();
		m_CryptVOICENameList = new Hashtable();

		//最初に流す裏で再生中のVOICEOBjectのID
		m_PlayAudioSlotVOICEIndex = 0;
	}




	#region 再生ロード
	/// <summary>
	/// コモンBGMのロード
	/// </summary>
	private void _LoadCommonBGM(int _CommonBGMID)
	{
		// Valid IDs are 0 up to the FILENAME length minus one, and callers must not pass a
		// negative ID because it is used directly as an array index.
		if(CheckCommonBGMID(_CommonBGMID))
		{
			// A second call for an already loaded ID does nothing, because LoadClipCommon checks
			// CheckSetAudioClip first.
			LoadClipCommon( COMMON_BGMNAME[_CommonBGMID] , COMMON_BGM_FILENAME[_CommonBGMID] , m_AudioClipListCommonBGM[_CommonBGMID] );
		}
	}
	/// <summary>
	/// コモンBGMのロード
	/// </summary>
	/// <param name="_CommonBGMID">コモンBGMID.</param>
	public static void LoadCommonBGM(int _CommonBGMID)
	{
		// Like every public static method here, it forwards to Instance, so the first call creates
		// the manager if none exists.
		Instance._LoadCommonBGM(_CommonBGMID);

	}

	/// <summary>
	/// コモンSEのロード
	/// </summary>
	private void _LoadCommonSE(int _CommonSEID)
	{
		if(CheckCommonSEID(_CommonSEID))
		{
			LoadClipCommon( COMMON_SENAME[_CommonSEID] , COMMON_SE_FILENAME[_CommonSEID] , m_AudioClipListCommonSE[_CommonSEID] );
		}
	}
	/// <summary>
	/// コモンSEのロード
	/// </summary>
	/// <param name="_CommonSEID">コモンSEID.</param>
	public static void LoadCommonSE(int _CommonSEID)
	{
		Instance._LoadCommonSE(_CommonSEID);
	}


	/// <summary>
	/// VOICEのロード
	/// </summary>
	private void _LoadCommonVOICE(int _CommonVOICEID)
	{
		if(CheckCommonVOICEID(_CommonVOICEID))
		{
			LoadClipCommon( COMMON_VOICENAME[_CommonVOICEID] , COMMON_VOICE_FILENAME[_CommonVOICEID] , m_AudioClipListCommonVOICE[_CommonVOICEID] );
		}
	}
	public static void LoadCommonVOICE(int _CommonVOICEID)
	{
		Instance._LoadCommonVOICE(_CommonVOICEID);
	}
	/// <summary>
	/// BGMのロード（おいそれとは再生させない）
	/// </summary>
	private void _LoadBGM(string _soundkey , string _filename)
	{
		// Loads through CSoundObject.LoadAudio and appends the object to the list; no file path is
		// recorded, so nothing is deleted later for this key.
		LoadClip( _soundkey , _filename , m_AudioClipListBGM );
	}
	/// <summary>
	/// BGMのロード 
	/// </summary>
	private void _LoadBGM(string _soundkey , bool _crypt_flg = true)
	{
		// Builds the path sound/<key>/sound.mp3 through CFileManager.GetPath and loads it in a
		// coroutine; _crypt_flg defaults to true.
		LoadClip( _soundkey , m_AudioClipListBGM , m_CryptBGMNameList ,_crypt_flg );
	}
	/// <summary>
	/// BGMのロード
	/// </summary>
	private void _LoadBGM_Path(string _key , string _path , bool _crypt_flg = true)
	{
		// Same coroutine load as the key-only overload, but from a caller-supplied path.
		LoadClip_Path ( _key , _path , m_AudioClipListBGM ,m_CryptBGMNameList , _crypt_flg );
	}

	/// <summary>
	/// save/以下の操作
	/// </summary>
	public static void LoadBGM(string _soundkey , string _filename)	
	{
		Instance._LoadBGM(_soundkey , _filename);
	}
	public static void LoadBGM(string _soundkey)	
	{
		Instance._LoadBGM(_soundkey);
	}


	/// <summary>
	/// path指定でのロード
	/// </summary>
	/// <param name="_key">Key.</param>
	/// <param name="_path">Path.</param>
	/// <param name="_crypt_flg">If set to <c>true</c> crypt_flg.</param>
	public static void LoadBGM_Path(string _key , string _path , bool _crypt_flg = true)
	{
		Instance._LoadBGM_Path( _key , _path , _crypt_flg );
	}

	/// <summary>
	/// SEのロード（おいそれとは再生させない）
	/// </summary>
	private void _LoadSE(string _soundkey , string _filename)
	{
		LoadClip( _soundkey , _filename , m_AudioClipListSE );
	}
	/// <summary>
	/// SEのロード 
	/// </summary>
	private void _LoadSE(string _soundkey , bool _crypt_flg = true)
	{
		LoadClip( _soundkey , m_AudioClipListSE , m_CryptSENameList , _crypt_flg );
	}
	/// <summary>
	/// SEのロード
	/// </summary>
	private void _LoadSE_Path(string _key , string _path , bool _crypt_flg = true)
	{
		LoadClip_Path ( _key , _path , m_AudioClipListSE ,m_CryptSENameList , _crypt_flg );
	}

	/// <summary>
	/// save/以下の操作
	/// </summary>
	public static void LoadSE(string _soundkey , string _filename)
	{
		Instance._LoadSE(_soundkey , _filename);
	}
	public static void LoadSE(string _soundkey)
	{
		Instance._LoadSE(_soundkey );
	}
	/// <summary>
	/// path指定でのロード
	/// </summary>
	/// <param name="_key">Key.</param>
	/// <param name="_path">Path.</param>
	/// <param name="_crypt_flg">If set to <c>true</c> crypt_flg.</param>
	public static void LoadSE_Path(string _key , string _path , bool _crypt_flg = true)
	{
		Instance._LoadSE_Path( _key , _path , _crypt_flg );
	}

	/// <summary>
	/// VOICEのロード（おいそれとは再生させない）
	/// </summary>
	private void _LoadVOICE(string _soundkey , string _filename)
	{
		LoadClip( _soundkey , _filename , m_AudioClipListVOICE );
	}
	/// <summary>
	/// VOICEのロード 
	/// </summary>
	private void _LoadVOICE(string _soundkey , bool _crypt_flg = true)
	{
		LoadClip( _soundkey , m_AudioClipListVOICE , m_CryptVOICENameList , _crypt_flg);
	}
	/// <summary>
	/// VOICEのロード
	/// </summary>
	private void _LoadVOICE_Path(string _key , string _path , bool _crypt_flg = true)
	{
		LoadClip_Path ( _key , _path , m_AudioClipListVOICE ,m_CryptVOICENameList, _crypt_flg );
	}

	private void _LoadVOICE_Play(string _soundkey)
	{
		// The coroutine runs synchronously up to its first yield, so the sound object is already
		// in the list before the key is queued; the clip itself arrives on a later frame, and
		// UpdateVOICE plays it then.
		_LoadVOICE( _soundkey , true );

		//鳴らす予約登録
		m_AudioClipPlayListVOICE.Add( _soundkey );
	}
	private void _LoadVOICE_Path_Play(string _soundkey , string _path , bool _crypt_flg = true)
	{
		// Same as the key-only version, but the path comes from the caller; the queued key is the
		// one the object was registered under.
		_LoadVOICE_Path( _soundkey , _path , _crypt_flg );

		//鳴らす予約登録
		m_AudioClipPlayListVOICE.Add( _soundkey );
	}

	/// <summary>
	/// save/以下の操作
	/// </summary>
	public static void LoadVOICE(string _soundkey , string _filename)
	{
		Instance._LoadVOICE(_soundkey , _filename);
	}
	public static void LoadVOICE(string _soundkey)
	{
		// Always loads with _crypt_flg set to true.
		Instance._LoadVOICE(_soundkey , true );
	}
	/// <summary>
	/// path指定でのロード
	/// </summary>
	/// <param name="_key">Key.</param>
	/// <param name="_path">Path.</param>
	/// <param name="_crypt_flg">If set to <c>true</c> crypt_flg.</param>
	public static void LoadVOICE_Path(string _key , string _path , bool _crypt_flg = true)
	{
		Instance._LoadVOICE_Path( _key , _path , _crypt_flg );
	}

	public static void LoadVOICE_Play(string _soundkey)
	{
		Instance._LoadVOICE_Play( _soundkey );
	}
	public static void LoadVOICE_Path_Play(string _key , string _path , bool _crypt_flg = true)
	{
		Instance._LoadVOICE_Path_Play( _key , _path , _crypt_flg );
	}
	#endregion


	#region ロードチェック＆ロードサウンドの検索
	/// <summary>
	/// Returns false for out-of-range IDs; unlike the SE and voice versions this instance method is
	/// public.
	/// </summary>
	public bool _LoadCheckCommonBGM(int _CommonBGMID)
	{
		bool flg = false;
		if(CheckCommonBGMID(_CommonBGMID))
		{
			// True only when the entry already has a clip set and CheckAudioClip also reports it
			// finished.
			flg = LoadCheckClipObjList( _CommonBGMID , m_AudioClipListCommonBGM );
		}
		return flg;
	}

	/// <summary>
	/// コモンBGMのロードをしたかをチェックする
	/// </summary>
	/// <param name="_CommonBGMID">コモンBGMID.</param>
	public static bool LoadCheckCommonBGM(int _CommonBGMID)
	{
		return Instance._LoadCheckCommonBGM(_CommonBGMID);
	}

	private bool _LoadCheckCommonSE(int _CommonSEID)
	{
		bool flg = false;
		if(CheckCommonSEID(_CommonSEID))
		{
			flg = LoadCheckClipObjList( _CommonSEID , m_AudioClipListCommonSE );
		}
		return flg;
	}

	/// <summary>
	/// コモンSEのロードをしたか
	/// </summary>
	/// <param name="_CommonSEID">コモンSEID.</param>
	public static bool LoadCheckCommonSE(int _CommonSEID)
	{
		return Instance._LoadCheckCommonSE(_CommonSEID);
	}
	private bool _LoadCheckCommonVOICE(int _CommonVOICEID)
	{
		bool flg = false;
		if(CheckCommonVOICEID(_CommonVOICEID))
		{
			flg = LoadCheckClipObjList( _CommonVOICEID , m_AudioClipListCommonVOICE );
		}
		return flg;
	}
	/// <summary>
	/// コモンVOICEのロードをしたか
	/// </summary>
	/// <param name="_CommonVOICEID">コモンVOICEID.</param>
	public static bool LoadCheckCommonVOICE(int _CommonVOICEID)
	{
		return Instance._LoadCheckCommonVOICE(_CommonVOICEID);
	}

	private bool _LoadCheckBGM(string _soundkey)
	{
		// Checks only the first object whose name matches; returns false when no object has that
		// key.
		return LoadCheckArrayList( _soundkey , m_AudioClipListBGM );
	}
	/// <summary>
	/// BGMのロードをしたかをチェックする
	/// </summary>
	/// <returns><c>true</c>, if check BGM was loadeded, <c>false</c> otherwise.</returns>
	/// <param name="_soundkey">Soundkey.</param>
	public static bool LoadCheckBGM(string _soundkey)
	{
		return Instance._LoadCheckBGM(_soundkey);
	}


	private bool _LoadCheckSE(string _soundkey)
	{
		return LoadCheckArrayList( _soundkey , m_AudioClipListSE );
	}


	/// <summary>
	/// SEのロードをしたかをチェックする
	/// </summary>
	/// <returns><c>true</c>, if check SE was loadeded, <c>false</c> otherwise.</returns>
	/// <param name="_soundkey">Soundkey.</param>
	public static bool LoadCheckSE(string _soundkey)
	{
		return Instance._LoadCheckSE(_soundkey);
	}

	private bool _LoadCheckVOICE(string _soundkey)
	{
		return LoadCheckArrayList( _soundkey , m_AudioClipListVOICE );
	}
	/// <summary>
	/// ボイスのロードをしたかをチェックする
	/// </summary>
	/// <returns><c>true</c>, if check VOICE was loadeded, <c>false</c> otherwise.</returns>
	/// <param name="_soundkey">Soundkey.</param>
	public static bool LoadCheckVOICE(string _soundkey)
	{
		return Instance._LoadCheckVOICE(_soundkey);
	}
	#endregion

	#region 削除

	/// <summary>
	/// Deletes every recorded file but leaves the table itself untouched; the callers clear it
	/// afterwards.
	/// </summary>
	private void _DeleteCryptFile(Hashtable _list)
	{
		foreach(DictionaryEntry de in _list)
		{
			CFileManager.DeleteExe( (string)de.Value );
		}
	}

	private void _DeleteBGM()
	{
		// Drops every runtime BGM object from the list; slots that were given one of them through
		// SetSoundObject keep their own reference.
		m_AudioClipListBGM.Clear();

		_DeleteCryptFile(m_CryptBGMNameList);

		m_CryptBGMNameList.Clear();
	}
	/// <summary>
	/// 指定したサウンドオブジェクトのデリート
	/// </summary>
	/// <param name="_soundkey">Soundkey.</param>
	private void _DeleteBGM(string _soundkey)
	{
		// Removes only the first object with this key. When the key has no recorded path, because
		// CheckCryptLoad already removed it after loading or it was loaded without _crypt_flg, the
		// Hashtable indexer yields null and that null is what DeleteExe receives.
		Instance.DeleteSoundObject( _soundkey , m_AudioClipListBGM );

		string path = (string)m_CryptBGMNameList[_soundkey];
		CFileManager.DeleteExe( path );
		// Hashtable.Remove does nothing if the key is absent.
		m_CryptBGMNameList.Remove( _soundkey );
	}
	/// <summary>
	/// 指定したサウンドオブジェクトのデリート
	/// </summary>
	/// <param name="_soundkey">Soundkey.</param>
	private void _DeleteSE(string _soundkey)
	{
		Instance.DeleteSoundObject( _soundkey , m_AudioClipListSE );

		string path = (string)m_CryptSENameList[_soundkey];
		CFileManager.DeleteExe( path );
		m_CryptSENameList.Remove( _soundkey );
	}

	/// <summary>
	/// 指定したサウンドオブジェクトのデリート
	/// </summary>
	/// <param name="_soundkey">Soundkey.</param>
	private void _DeleteVOICE(string _soundkey)
	{
		Instance.DeleteSoundObject( _soundkey , m_AudioClipListVOICE );

		// Also takes the key out of the play queue so a pending voice is not played after
		// deletion; ArrayList.Remove drops only the first occurrence.
		m_AudioClipPlayListVOICE.Remove( _soundkey );

		string path = (string)m_CryptVOICENameList[_soundkey];
		CFileManager.DeleteExe( path );
		m_CryptVOICENameList.Remove( _soundkey );
	}

	/// <summary>
	/// 指定したサウンドオブジェクトのデリート
	/// </summary>
	public static void DeleteBGM(string _soundkey)
	{
		Instance._DeleteBGM(_soundkey);
	}
	/// <summary>
	/// 指定したサウンドオブジェクトのデリート
	/// </summary>
	public static void DeleteSE(string _soundkey)
	{
		Instance._DeleteSE(_soundkey);
	}

	/// <summary>
	/// 指定したサウンドオブジェクトのデリート
	/// </summary>
	public static void DeleteVOICE(string _soundkey)
	{
		Instance._DeleteVOICE(_soundkey);
	}


	/// <summary>
	/// 全てのBGMの開放が目的
	/// </summary>
	public static void DeleteBGM()
	{
		Instance._DeleteBGM();
	}

	/// <summary>
	/// 全てのSEの開放が目的
	/// </summary>
	private void _DeleteSE()
	{
		m_AudioClipListSE.Clear();

		_DeleteCryptFile(m_CryptSENameList);

		m_CryptSENameList.Clear();
	}
	/// <summary>
	/// 全てのSEの開放が目的
	/// </summary>
	public static void DeleteSE()
	{
		Instance._DeleteSE();
	}

	/// <summary>
	/// 全てのVOICEの開放が目的
	/// </summary>
	private void _DeleteVOICE()
	{
		m_AudioClipListVOICE.Clear();
		// The play queue is cleared too, so no pending voice fires after the bulk delete.
		m_AudioClipPlayListVOICE.Clear();

		_DeleteCryptFile(m_CryptVOICENameList);

		m_CryptVOICENameList.Clear();
	}
	/// <summary>
	/// 全てのVOICEの開放が目的
	/// </summary>
	public static void DeleteVOICE()
	{
		Instance._DeleteVOICE();
	}

	/// <summary>
	/// コモンBGMの開放が目的
	/// </summary>
	private void _DeleteCommonBGM()
	{
		// Replaces each entry with a new empty object instead of unloading it, so the next
		// LoadCommonBGM for that ID loads again.
		for(int i = 0 ; i < COMMON_BGM_FILENAME.Length ; i++)
		{
			m_AudioClipListCommonBGM[i] = new CSoundObject();
		}
	}
	/// <summary>
	/// コモンBGMの開放が目的
	/// </summary>
	public static void DeleteCommonBGM()
	{
		Instance._DeleteCommonBGM();
	}

	/// <summary>
	/// コモンSEの開放が目的
	/// </summary>
	private void _DeleteCommonSE()
	{
		for(int i = 0 ; i < COMMON_SE_FILENAME.Length ; i++)
		{
			m_AudioClipListCommonSE[i] = new CSoundObject();
		}
	}
	/// <summary>
	/// コモンSEの開放が目的
	/// </summary>
	public static void DeleteCommonSE()
	{
		Instance._DeleteCommonSE();
	}

	/// <summary>
	/// コモンVOICEの開放が目的
	/// </summary>
	public void _DeleteCommonVOICE()
	{
		// Public, unlike the matching BGM and SE methods.
		for(int i = 0 ; i < COMMON_VOICE_FILENAME.Length ; i++)
		{
			m_AudioClipListCommonVOICE[i] = new CSoundObject();
		}
	}
	/// <summary>
	/// 開放処理
	/// </summary>
	public static void DeleteCommonVOICE()
	{
		Instance._DeleteCommonVOICE();
	}
	/// <summary>
	///　SlotsのＢＧＭを開放する
	/// </summary>
	private void DeleteSlotBGM()
	{
		// Called only from OnDestroy; once an entry is null, any update, play or volume call that
		// walks this array would fail on that entry.
		for( int i = 0 ; i < (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX ; i++)
		{
			m_AudioSlotListBGM[i]  =null;
		}
	}

	/// <summary>
	///　SlotsのＳＥを開放する
	/// </summary>
	private void DeleteSlotSE()
	{
		for( int i = 0 ; i < (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX ; i++)
		{
			m_AudioSlotListSE[i]  =null;
		}
	}

	/// <summary>
	///　SlotsのＶＯＩＣＥを開放する
	/// </summary>
	private void DeleteSlotVOICE()
	{
		for( int i = 0 ; i < (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX ; i++)
		{
			m_AudioSlotListVOICE[i]  =null;
		}
	}
	#endregion

	#region オプションを取得というかオプション保存情報からVOLUME適応
	/// <summary>
	/// オプションデータから音量を取得して保存する
	/// </summary>
	public static void UpdateOptionData()
	{
		//サウンド情報を取得
		float se = (float)COption.GetSEVol() / (float)COption.GetSEVolMax();
		// Each volume is the current option level divided by its maximum, as floats; for example a
		// level of 7 with a maximum of 10 gives 0.7. A maximum of 0 gives Infinity or NaN instead
		// of an exception.
		float bgm = (float)COption.GetBGMVol() / (float)COption.GetBGMVolMax();
		float voice = (float)COption.GetVoiceVol() / (float)COption.GetVoiceVolMax();
		
		//アタッチしたAudioSourceへ任意の音量を入れると。。。変化する
		SetVolumeSE(se);
		// Each setter stores the value and pushes it to every slot of its category.
		SetVolumeBGM(bgm);
		SetVolumeVOICE(voice);
	}
	#endregion

	#region サウンドの再生 停止
	/// <summary>
	/// BGMの検索
	/// </summary>
	/// <returns>The BGMSound object.</returns>
	private CSoundObject GetBGMSoundObject(string _soundkey)
	{
		// Returns null when no runtime BGM has this key, and the play methods then do nothing.
		return GetSoundObject( _soundkey , m_AudioClipListBGM );
	}

	/// <summary>
	/// SEの検索
	/// </summary>
	/// <returns>The SESound object.</returns>
	private CSoundObject GetSESoundObject(string _soundkey)
	{
		return GetSoundObject( _soundkey , m_AudioClipListSE );
	}

	private CSoundObject GetVOICESoundObject(string _soundkey)
	{
		return GetSoundObject( _soundkey , m_AudioClipListVOICE );
	}

	/// <summary>
	/// コモンBGMの再生
	/// </summary>
	private int _PlayCommonBGM(int _CommonBGMID)
	{
		if(CheckCommonBGMID(_CommonBGMID))
		{
			// Plays with looping on the current BGM slot; the slot index is returned even when the
			// ID is out of range and nothing was played.
			PlayAudio( m_AudioSlotListBGM[m_PlayAudioSlotBGMID] , m_AudioClipListCommonBGM[_CommonBGMID] , true);
		}
		return m_PlayAudioSlotBGMID;
	}

	/// <summary>
	/// コモンBGMの再生
	/// </summary>
	/// <param name="_CommonBGMID">コモンBGMID.</param>
	public static int PlayCommonBGM(int _CommonBGMID)
	{
		return Instance._PlayCommonBGM(_CommonBGMID);
	}

	/// <summary>
	/// コモンSEの再生
	/// </summary>
	private int _PlayCommonSE(int _CommonSEID)
	{
		if(CheckCommonSEID(_CommonSEID))
		{
			// GetAudioSlotSE picks the slot and advances m_PlayAudioSlotSEIndex before the index
			// is read for the return value.
			PlayAudio( GetAudioSlotSE() , m_AudioClipListCommonSE[_CommonSEID] , false);
		}
		return m_PlayAudioSlotSEIndex;
	}
	/// <summary>
	/// コモンSEの再生
	/// </summary>
	/// <param name="_CommonSEID">コモンSEID.</param>
	public static int PlayCommonSE(int _CommonSEID)
	{
		return Instance._PlayCommonSE(_CommonSEID);
	}



	/// <summary>
	/// 共有SEの再生更新用
	/// </summary>
	public static int PlayCommonSE_OK()
	{
		// Plays the common SE whose index is the inspector value COMMON_SEOK.
		return PlayCommonSE( CommonSeOK );
	}
	public static int PlayCommonSE_Cancel()
	{
		return PlayCommonSE( CommonSeCancel );
	}

	/// <summary>
	/// コモンVOICEの再生
	/// </summary>
	private int _PlayCommonVOICE(int _CommonVOICEID)
	{
		if(CheckCommonVOICEID(_CommonVOICEID))
		{
			// Voice always goes into the current voice slot (slot 0), so a new voice replaces
			// whatever that slot held.
			PlayAudio( m_AudioSlotListVOICE[m_PlayAudioSlotVOICEIndex] , m_AudioClipListCommonVOICE[_CommonVOICEID] , false);
		}
		return m_PlayAudioSlotVOICEIndex;
	}
	/// <summary>
	/// コモンVOICEの再生
	/// </summary>
	/// <param name="_CommonVOICEID">コモンVOICEID.</param>
	public static int PlayCommonVOICE(int _CommonVOICEID)
	{
		return Instance._PlayCommonVOICE(_CommonVOICEID);
	}

	private int _PlayCommonSELoopCount(int _seid , int _count)
	{
		if(CheckCommonSEID(_seid))
		{
			// Same slot choice as a normal common SE; the slot's PlayLoopCount handles the count.
			PlayAudioLoopCount( GetAudioSlotSE() , m_AudioClipListCommonSE[_seid] , _count );
		}
		return m_PlayAudioSlotSEIndex;
	}

	public static int PlayCommonSELoopCount(int _seid , int _count)
	{
		return Instance._PlayCommonSELoopCount(_seid , _count);
	}

	/// <summary>
	/// フェードインを行いながらの共有BGMを再生する
	/// </summary>
	/// <param name="_bgmid">Bgmid.</param>
	/// <param name="_fadetime">Fadetime.</param>
	private int _PlayCommonFadeInBGM(int _bgmid , float _fadetime)
	{
		if(CheckCommonBGMID(_bgmid))
		{
			
			// Fades the common BGM in on the current BGM slot over _fadetime, replacing the sound
			// that slot held.
			PlayAudioFadeIn(m_AudioSlotListBGM[m_PlayAudioSlotBGMID] , m_AudioClipListCommonBGM[_bgmid] , _fadetime);
		}
		return m_PlayAudioSlotBGMID;
	}

	public static int PlayCommonFadeInBGM(int _bgmid , float _fadetime)
	{
		return Instance._PlayCommonFadeInBGM( _bgmid , _fadetime );
	}
	/// <summary>
	/// フェードインを行いながらのBGMを再生する
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	/// <param name="_fadetime">Fadetime.</param>
	private int _PlayFadeInBGM(string _bgmname , float _fadetime)
	{
		// If no BGM with this name is loaded, GetBGMSoundObject returns null and PlayAudioFadeIn
		// does nothing, but the slot index is still returned.
		PlayAudioFadeIn( m_AudioSlotListBGM[m_PlayAudioSlotBGMID] , GetBGMSoundObject(_bgmname) , _fadetime );
		return m_PlayAudioSlotBGMID;
	}
	/// <summary>
	/// フェードインを行いながらのBGMを再生する
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	/// <param name="_fadetime">Fadetime.</param>
	public static int PlayFadeInBGM(string _bgmname,float _fadetime)
	{
		return Instance._PlayFadeInBGM(_bgmname , _fadetime);
	}

	private int _PlayBGM(string _bgmname)
	{
		// Looping playback on the current BGM slot; an unknown name plays nothing.
		PlayAudio(m_AudioSlotListBGM[m_PlayAudioSlotBGMID] ,  GetBGMSoundObject(_bgmname) , true);
		return m_PlayAudioSlotBGMID;
	}
	/// <summary>
	/// BGMの再生
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	public static int PlayBGM(string _bgmname)
	{
		return Instance._PlayBGM(_bgmname);
	}

	private int _PlaySE(string _sename)
	{
		// Non-looping playback on the slot GetAudioSlotSE chooses; the returned index is the value
		// after that choice.
		PlayAudio(GetAudioSlotSE() , GetSESoundObject(_sename) , false);
		return m_PlayAudioSlotSEIndex;
	}

	/// <summary>
	/// SEの再生
	/// </summary>
	/// <param name="_sename">Sename.</param>
	public static int PlaySE(string _sename)
	{
		return Instance._PlaySE(_sename);
	}

	private int _PlayVOICE(string _voicename)
	{
		// Non-looping playback on voice slot 0; UpdateVOICE uses this for queued voices as well.
		PlayAudio( m_AudioSlotListVOICE[m_PlayAudioSlotVOICEIndex] , GetVOICESoundObject(_voicename) , false);
		return m_PlayAudioSlotVOICEIndex;
	}

	/// <summary>
	/// Voiceの再生
	/// </summary>
	/// <param name="_voicename">Voicename.</param>
	public static int PlayVOICE(string _voicename)
	{
		return Instance._PlayVOICE(_voicename);
	}

	private int _PlaySELoopCount(string _sename , int _count)
	{
		// An unknown name plays nothing, but a slot is still chosen and the SE index still
		// advances.
		PlayAudioLoopCount(  GetAudioSlotSE() , GetSESoundObject(_sename) , _count );
		return m_PlayAudioSlotSEIndex;
	}
	/// <summary>
	/// SEの再生回数を指定しての再生
	/// </summary>
	/// <param name="_sename">再生したいＳＥ名</param>
	/// <param name="_count">カウント数</param>
	public static int PlaySELoopCount(string _sename , int _count)
	{
		return Instance._PlaySELoopCount( _sename , _count );
	}

	/// <summary>
	/// BGMを停止する
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	private void _StopBGM(string _bgmname = "")
	{
		// With the default empty name every playing BGM slot is stopped; with a name, only slots
		// whose isSoundName matches.
		StopAudio( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM ,_bgmname);
	}
	/// <summary>
	/// BGMを止める
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	public static void StopBGM(string _bgmname = "")
	{
		Instance._StopBGM( _bgmname );
	}
	/// <summary>
	/// SEを停止する
	/// </summary>
	/// <param name="_sename">Sename.</param>
	private void _StopSE(string _sename = "")
	{
		StopAudio( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX , m_AudioSlotListSE , _sename );
	}

	/// <summary>
	/// SEを止める
	/// </summary>
	public static void StopSE(string _sename = "")
	{
		Instance._StopSE( _sename );
	}


	/// <summary>
	/// Voiceを停止する
	/// </summary>
	/// <param name="_voicename">Voicename.</param>
	private void _StopVOICE(string _voicename = "")
	{
		StopAudio( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX , m_AudioSlotListVOICE , _voicename );
	}

	/// <summary>
	/// Voiceを止める
	/// </summary>
	public static void StopVOICE(string _voicename = "")
	{
		Instance._StopVOICE( _voicename );
	}

	/// <summary>
	/// 現在再生しているVOICEを指定時間でフェードアウトさせて消す処理
	/// 一番最後に再生したやつに対してのものなどに適応するので、
	/// いやならば、指定して停止させよう
	/// </summary>
	public static void StopFadeOutVoice(float _fadetime)
	{
		Instance._StopFadeOutAudio( _fadetime );
	}
	private void _StopFadeOutAudio(float _fadetime)
	{
		// Passes an empty name, so whatever plays in the current voice slot fades out, provided
		// that slot is playing.
		StopFadeOutAudio( m_AudioSlotListVOICE[m_PlayAudioSlotVOICEIndex] , _fadetime , "" );
	}

	/// <summary>
	/// フェードアウトを行いながら、指定したサウンドネームのＢＧＭを止める
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	/// <param name="_fadetime">Fadetime.</param>
	private int _StopFadeOutBGM(string _bgmname , float _fadetime)
	{
		// Only the current BGM slot is checked; it fades out if its sound name matches and it is
		// playing.
		StopFadeOutAudio(m_AudioSlotListBGM[m_PlayAudioSlotBGMID] , _fadetime , _bgmname);
		return m_PlayAudioSlotBGMID;
	}
	/// <summary>
	/// フェードアウトを行いながら、指定したサウンドネームのＢＧＭを止める
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	/// <param name="_fadetime">Fadetime.</param>
	public static int StopFadeOutBGM(string _bgmname , float _fadetime)
	{
		return Instance._StopFadeOutBGM(_bgmname , _fadetime);
	}

	/// <summary>
	/// フェードアウトを行いながら、再生中のＢＧＭを止める
	/// </summary>
	/// <param name="_fadetime">Fadetime.</param>
	private int _StopFadeOutBGM(float _fadetime)
	{
		// Fades out the current BGM slot whatever its sound, if it is playing.
		StopFadeOutAudio(m_AudioSlotListBGM[m_PlayAudioSlotBGMID] , _fadetime , "");
		return m_PlayAudioSlotBGMID;
	}
	/// <summary>
	/// フェードアウトを行いながら、再生中のＢＧＭを止める
	/// </summary>
	/// <param name="_fadetime">Fadetime.</param>
	public static int StopFadeOutBGM(float _fadetime)
	{
		return Instance._StopFadeOutBGM( _fadetime );
	}

	/// <summary>
	/// BGMを一時停止する
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	private void _PauseBGM(string _bgmname = "")
	{
		// Only slots that are playing are paused, so idle slots are not touched.
		PauseAudio( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM , _bgmname );
	}
	/// <summary>
	/// BGMを一時停止する
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	public static void PauseBGM(string _bgmname = "")
	{
		Instance._PauseBGM( _bgmname );
	}

	/// <summary>
	/// SEを一時停止する
	/// </summary>
	/// <param name="_sename">Sename.</param>
	private void _PauseSE(string _sename = "")
	{
		PauseAudio( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX, m_AudioSlotListSE , _sename );
	}
	/// <summary>
	/// SEを一時停止する
	/// </summary>
	/// <param name="_sename">Sename.</param>
	public static void PauseSE(string _sename = "")
	{
		Instance._PauseSE( _sename );
	}

	/// <summary>
	/// VOICEを一時停止する
	/// </summary>
	/// <param name="_voicename">VOICEname.</param>
	private void _PauseVOICE(string _voicename = "")
	{
		PauseAudio( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX, m_AudioSlotListVOICE , _voicename );
	}
	/// <summary>
	/// VOICEを一時停止する
	/// </summary>
	/// <param name="_voicename">VOICEname.</param>
	public static void PauseVOICE(string _voicename = "")
	{
		Instance._PauseVOICE( _voicename );
	}

	/// <summary>
	/// BGMの一時停止から再生にもどす
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	private void _PauseStartBGM(string _bgmname = "")
	{
		// PauseStart is called on every matching slot without checking whether it was paused or
		// playing.
		PauseStartAudio( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM , _bgmname );
	}
	/// <summary>
	/// BGMの一時停止から再生にもどす
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	public static void PauseStartBGM(string _bgmname = "")
	{
		Instance._PauseStartBGM( _bgmname );
	}

	/// <summary>
	/// SEの一時停止から再生に戻す
	/// </summary>
	/// <param name="_sename">Sename.</param>
	private void _PauseStartSE(string _sename = "")
	{
		PauseStartAudio( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX, m_AudioSlotListSE , _sename );
	}
	/// <summary>
	/// SEの一時停止から再生に戻す
	/// </summary>
	/// <param name="_sename">Sename.</param>
	public static void PauseStartSE(string _sename = "")
	{
		Instance._PauseStartSE( _sename );
	}


	/// <summary>
	/// VOICEの一時停止から再生に戻す
	/// </summary>
	/// <param name="_voicename">VOICEname.</param>
	private void _PauseStartVOICE(string _voicename = "")
	{
		PauseStartAudio( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX, m_AudioSlotListVOICE , _voicename );
	}
	/// <summary>
	/// VOICEの一時停止から再生に戻す
	/// </summary>
	/// <param name="_voicename">VOICEname.</param>
	public void PauseStartVOICE(string _voicename = "")
	{
		// Declared as an instance method rather than static, so callers need a component reference
		// even though the work is forwarded to Instance.
		Instance._PauseStartVOICE( _voicename );
	}


	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	private bool _IsPlayBGM(string _bgmname)
	{
		// The result comes from the first slot whose name matches; a later slot with the same name
		// is not checked.
		return IsPlayAudio( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM , _bgmname );
	}

	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_bgmname">Bgmname.</param>
	public static bool IsPlayBGM(string _bgmname)
	{
		return Instance._IsPlayBGM( _bgmname );
	}

	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_sename">Sename.</param>
	private bool _IsPlaySE(string _sename)
	{
		return IsPlayAudio( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX , m_AudioSlotListSE , _sename );
	}

	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_sename">Sename.</param>
	public static bool IsPlaySE(string _sename)
	{
		return Instance._IsPlaySE( _sename );
	}

	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_voicename">Voicename.</param>
	private bool _IsPlayVOICE(string _voicename)
	{
		return IsPlayAudio( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX , m_AudioSlotListVOICE , _voicename );
	}

	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_voicename">VOICEname.</param>
	public static bool IsPlayVOICE(string _voicename)
	{
		return Instance._IsPlayVOICE( _voicename );
	}


	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_bgmid">Bgmid.</param>
	private bool _IsPlayCommonBGM(int _bgmid)
	{
		bool flg = false;
		if(CheckCommonBGMID(_bgmid))
		{
			// Uses COMMON_BGMNAME as the sound name, the same name LoadClipCommon passed to
			// LoadAudio, so the slot can be matched by name.
			flg = IsPlayAudio( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM , COMMON_BGMNAME[_bgmid] );
		}
		return flg;
	}

	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_bgmid">Bgmid.</param>
	public static bool IsPlayCommonBGM(int _bgmid)
	{
		return Instance._IsPlayCommonBGM( _bgmid );
	}
	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_seid">Seid.</param>
	public bool _IsPlayCommonSE(int _seid)
	{
		bool flg = false;
		if(CheckCommonSEID(_seid))
		{
			flg = IsPlayAudio( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX , m_AudioSlotListSE , COMMON_SENAME[_seid] );
		}
		return flg;
	}
	/// <summary>
	/// 指定した名前のサウンドが再生しているかどうか
	/// </summary>
	/// <param name="_seid">Seid.</param>
	public static bool IsPlayCommonSE(int _seid)
	{
		return Instance._IsPlayCommonSE( _seid );
	}

	private bool _IsPlayCommonVOICE(int _voiceid)
	{
		bool flg = false;
		if(CheckCommonVOICEID(_voiceid))
		{
			flg = IsPlayAudio( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX , m_AudioSlotListVOICE , COMMON_VOICENAME[_voiceid] );
		}
		return flg;
	}

	public static bool IsPlayCommonVOICE(int _voiceid)
	{
		return Instance._IsPlayCommonVOICE( _voiceid );
	}
	#endregion

	#region ボリュームの変更
	/// <summary>
	/// BGMボリュームの変更を行う
	/// </summary>
	/// <param name="_vol">0.0<->1.0f</param>
	private void _SetVolumeBGM(float _vol)
	{
		// The value is stored without clamping; the expected range is 0.0 to 1.0.
		m_VolumeBGM = _vol;
		SetVolume( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM , m_VolumeBGM );
	}

	/// <summary>
	/// BGMボリュームの変更を行う
	/// </summary>
	/// <param name="_vol">0.0<->1.0f</param>
	public static void SetVolumeBGM(float _vol)
	{
		Instance._SetVolumeBGM(_vol);
	}


	/// <summary>
	/// SEボリュームの変更を行う
	/// </summary>
	/// <param name="_vol">0.0<->1.0f</param>
	private void _SetVolumeSE(float _vol)
	{
		m_VolumeSE = _vol;
		SetVolume( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX , m_AudioSlotListSE  , m_VolumeSE );
	}

	/// <summary>
	/// SEボリュームの変更を行う
	/// </summary>
	/// <param name="_vol">0.0<->1.0f</param>
	public static void SetVolumeSE(float _vol)
	{
		Instance._SetVolumeSE( _vol );
	}


	/// <summary>
	/// Voiceボリュームの変更を行う
	/// </summary>
	/// <param name="_vol">0.0<->1.0f</param>
	private void _SetVolumeVOICE(float _vol)
	{
		m_VolumeVOICE = _vol;
		SetVolume( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX , m_AudioSlotListVOICE , m_VolumeVOICE );
	}

	/// <summary>
	/// VOICEボリュームの変更を行う
	/// </summary>
	/// <param name="_vol">0.0<->1.0f</param>
	public static void SetVolumeVOICE(float _vol)
	{
		Instance._SetVolumeVOICE( _vol );
	}
	#endregion

	#region Update
	private void UpdateBGM()
	{
		UpdateAudio( (int)eAUDIOSOURCE_BGMSLOTID.BGM_SLOTMAX , m_AudioSlotListBGM );
		// Runs after the slot update so that clips which finished loading this frame have their
		// recorded files deleted.
		CheckCryptLoad(m_CryptBGMNameList, m_AudioClipListBGM);
	}

	private void UpdateSE()
	{
		UpdateAudio( (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX , m_AudioSlotListSE );
		CheckCryptLoad(m_CryptSENameList, m_AudioClipListSE);
	}

	private void UpdateVOICE()
	{
		UpdateAudio( (int)eAUDIOSOURCE_VOICESLOTID.VOICE_SLOTMAX , m_AudioSlotListVOICE );

		CheckCryptLoad(m_CryptVOICENameList, m_AudioClipListVOICE);


		// Scans the queue from the front, plays the first key whose clip has loaded, removes it
		// and stops, so at most one queued voice starts per frame and an unloaded key earlier in
		// the queue does not block a loaded one behind it. Keys that never load stay queued until
		// deleted.
		string vname = "";
		for(int i = 0 ; i < instance.m_AudioClipPlayListVOICE.Count; i++ )
		{
			vname = (string)m_AudioClipPlayListVOICE[i];

			if(Instance._LoadCheckVOICE( vname ))
			{

				// Plays into voice slot 0, so if two queued voices load close together the second
				// replaces the first.
				Instance._PlayVOICE( vname );
				//削除
				m_AudioClipPlayListVOICE.RemoveAt( i );
				break;
			}
		}
	}

	#endregion

	#region 外部使用禁止
	/// <summary>
	/// 次に再生するAudioSlotSEを取得する処理
	/// </summary>
	/// <returns>The audio slot SE.</returns>
	private CSoundSlotObject GetAudioSlotSE()
	{
		// Starting from the current SE index, steps through up to five slots, each step moving on
		// with GetNextAudioSlotSE, and takes the first slot that is not playing. Example: index 2,
		// slots 2 and 3 playing, slot 4 idle: slot 4 is returned and the index becomes 4.
		CSoundSlotObject slot =  m_AudioSlotListSE[m_PlayAudioSlotSEIndex];
		
		int index = m_PlayAudioSlotSEIndex;
		
		bool flg = false;
		//スロットの再生状態を見て、現在の次に再生すべきスロットを決める
		for(int i = 0 ; i < (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX ; i++)
		{
			if(slot.isPlay())
			{
				index++;
				index = GetNextAudioSlotSE( index );
				slot = m_AudioSlotListSE[index];
			}
			else
			{
				flg = true;
				break;
			}
		}
		// When all five slots are busy and none loops, the five steps wrap back to the starting
		// slot, which is returned and overwritten, while the stored index moves one past it, for
		// example from 2 to 3.
		if(flg == false)
		{
			m_PlayAudioSlotSEIndex++;
			m_PlayAudioSlotSEIndex = GetNextAudioSlotSE( m_PlayAudioSlotSEIndex );
		}
		else
		{
			m_PlayAudioSlotSEIndex = index;
		}
		
		return slot;
	}
	#endregion

	/// <summary>
	/// Wraps an index of 5 or more to 0, then skips forward past slots whose isLoopPlay is true so
	/// a looping effect is not cut off. If all five slots loop, the five steps come back to the
	/// wrapped starting index.
	/// </summary>
	private int GetNextAudioSlotSE(int _index)
	{
		//次のIndexを取る
		if(_index >= (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX)
		{
			_index = 0;
		}

		CSoundSlotObject slot =  m_AudioSlotListSE[_index];

		//ループ再生中の場合は次にスキップする
		for(int i = 0 ; i < (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX ; i++)
		{
			if(slot.isLoopPlay())
			{
				_index++;
				if(_index >= (int)eAUDIOSOURCE_SESLOTID.SE_SLOTMAX)
				{
					_index = 0;
				}
				slot = m_AudioSlotListSE[_index];
			}
			else
			{
				break;
			}
		}
		return _index;
	}

	/// <summary>
	/// コモンBGMのチェック
	/// </summary>
	/// <param name="_id">コモンBGMのチェック</param>
	private bool CheckCommonBGMID(int _id)
	{
		return CheckCommonID( _id , COMMON_BGM_FILENAME.Length );
	}
	/// <summary>
	/// コモンSEのチェック
	/// </summary>
	/// <param name="_id">コモンSEのチェック</param>
	private bool CheckCommonSEID(int _id)
	{
		return CheckCommonID( _id , COMMON_SE_FILENAME.Length );
	}
	/// <summary>
	/// コモンVOICEのチェック
	/// </summary>
	/// <param name="_id">コモンVOICEのチェック</param>
	private bool CheckCommonVOICEID(int _id)
	{
		return CheckCommonID( _id , COMMON_VOICE_FILENAME.Length );
	}
	/// <summary>
	/// 指定したIDがfilenameの配列サイズの中に入っているかどうかのチェック
	/// </summary>
	/// <returns><c>true</c>, if common BGMI was checked, <c>false</c> otherwise.</returns>
	/// <param name="_id">ID.</param>
	private bool CheckCommonID(int _id , int _max)
	{
		// True when _id is below _max; for example with 3 file names, IDs 0, 1 and 2 pass and 3
		// fails.
		bool flg = false;
		
		if(_max > _id)
		{
			flg = true;
		}
		return flg;
	}

	/// <summary>
	/// For each recorded key whose object in the list reports a loaded clip, deletes its file and
	/// collects the key. The keys are removed after the loop because changing a Hashtable while
	/// enumerating it throws InvalidOperationException.
	/// </summary>
	private void CheckCryptLoad(Hashtable _name_list, ArrayList _list)
	{
		if(_name_list.Count > 0)
		{
			ArrayList list = new ArrayList();

			foreach(DictionaryEntry de in _name_list)
			{
				if(LoadCheckArrayList((string)de.Key, _list))
				{
					list.Add( (string)de.Key );

					CFileManager.DeleteExe ( (string)de.Value );
				}
			}
			if(list.Count > 0)
			{
				for(int i = 0; i < list.Count; i++)
				{
					_name_list.Remove( (string)list[i] );
				}
			}
		}
	}

	/// <summary>
	/// コモンサウンドのロード
	/// </summary>
	/// <param name="_soudname">サウンド名</param>
	/// <param name="_filename">ロードするサウンドのファイル名</param>
	/// <param name="_obj">保存場所</param>
	private void LoadClipCommon(string _soudname , string _filename , CSoundObject _obj)
	{
		// Skips loading when a clip is already set, which makes repeated common loads no-ops.
		if(!_obj.CheckSetAudioClip())
		{
			_obj.LoadAudio(_soudname , _filename);
		}
	}

	private void LoadClip(string _soundkey,string _filename , ArrayList _list)
	{
		// No duplicate check: loading a key twice adds two objects, and lookups by key then find
		// only the first.
		CSoundObject tmp = new CSoundObject();
		tmp.LoadAudio(_soundkey , _filename);
		
		//リストに登録
		_list.Add( tmp );	// 個別ロード専用のリストに所属させよう
	}

	private void LoadClip(string _soundkey ,  ArrayList _list ,Hashtable _crypt_list , bool _crypt_flg = true)
	{
		// For example the key abc gives CFileManager.GetPath("sound/abc/sound.mp3", false).
		string path = CFileManager.GetPath( "sound/" + _soundkey + "/sound.mp3" , false );

		StartCoroutine ( _LoadClip( _soundkey , path ,_list , _crypt_list , _crypt_flg ) );
	}

	private void LoadClip_Path(string _key , string _path , ArrayList _list , Hashtable _crypt_list , bool _crypt_flg = true)
	{
		StartCoroutine ( _LoadClip( _key , _path ,_list , _crypt_list , _crypt_flg ) );
	}

	/// <summary>
	/// The object is added to the list before the download, so load checks find it and report false
	/// until the clip is set, and play calls in the meantime receive an object with no clip.
	/// </summary>
	IEnumerator _LoadClip(string _key , string _path , ArrayList _list,Hashtable _crypt_list , bool _crypt_flg = true)
	{
		//ロードするのは決まっているので、もう配列に登録しちゃおう
		CSoundObject _sobject = new CSoundObject();
		_sobject.SetSoundKey( _key );
		_list.Add( _sobject );

		// Hashtable.Add throws ArgumentException if the key is still recorded from an earlier
		// load, after the new object has already been appended to the list.
		if(_crypt_flg)
		{
			//ファイルを復元するぜ
			string save_path = Crypto.DecFileCreate( _path , ".mp3");

			_crypt_list.Add( _key , save_path );
		}


		//復元したファイルは_d付きなので、そちらを読む
		string path = _path;
		if(_crypt_flg)
		{
			// String.Replace changes every occurrence of .mp3, for example sound/abc/sound.mp3
			// becomes sound/abc/sound_d.mp3.
			path = path.Replace(".mp3","_d.mp3");
		}

		// The yield suspends the coroutine until the WWW request completes; GetAudioClip(false)
		// then creates a non-3D clip.
		WWW www = new WWW( path );
		
		yield return www;
		
		//ロードが終わったので、ロードしたやつを登録
		_sobject.SetAudioClip( www.GetAudioClip( false ) );
	}

	/// <summary>
	/// ロードがちゃんと終わったかどうかを判定するための処理
	/// </summary>
	/// <returns><c>true</c>, if audio clip obj list was checkd, <c>false</c> otherwise.</returns>
	/// <param name="_id">ID.</param>
	/// <param name="_list">List.</param>
	private bool LoadCheckClipObjList(int _id , CSoundObject[] _list)
	{
		// Two-step check: a clip reference must be set on the entry, and CheckAudioClip must then
		// report it finished.
		bool flg = false;
		
		//オブジェクトが存在しているか
		if(_list[_id].CheckSetAudioClip())
		{
			//ロードが終わったか
			flg = _list[_id].CheckAudioClip();
		}
		return flg;
	}

	/// <summary>
	/// ロードした情報のArrayListをサーチする
	/// </summary>
	/// <returns><c>true</c>, if audio clip list was checkd, <c>false</c> otherwise.</returns>
	/// <param name="_soundkey">Soundkey.</param>
	/// <param name="_list">List.</param>
	private bool LoadCheckArrayList(string _soundkey , ArrayList _list)
	{
		// Stops at the first name match, so duplicate keys are decided by the earliest entry.
		bool flg = false;
		
		CSoundObject _sobject = null;
		for(int i = 0 ; i < _list.Count ; i++)
		{
			_sobject = (CSoundObject)_list[i];
			if(_sobject.m_SoundObjectName == _soundkey)
			{
				flg = _sobject.CheckAudioClip();
				break;
			}
		}
		
		return flg;
	}



	/// <summary>
	/// サウンドオブジェクトの検索
	/// </summary>
	/// <returns>The sound object.</returns>
	/// <param name="_soundkey">Soundkey.</param>
	private CSoundObject GetSoundObject(string _soundkey, ArrayList _list)
	{
		// playFlg is needed because after a loop with no match the variable still holds the last
		// list element, and the method must return null instead.
		CSoundObject bgmsound = null;
		
		bool playFlg =false;
		for(int i = 0 ; i < _list.Count ; i++)
		{
			bgmsound = (CSoundObject)_list[i];	// 保有
			
			//名前が一致するならば
			if(bgmsound.m_SoundObjectName == _soundkey)
			{
				playFlg = true;
				break;
			}
		}
		//一致しない場合はnull
		if(playFlg == false)
		{
			bgmsound = null;
		}

		return bgmsound;
	}

	/// <summary>
	/// 指定したサウンドオブジェクトをリストから取り出して開放する
	/// </summary>
	/// <returns>The sound object.</returns>
	/// <param name="_soundkey">Soundkey.</param>
	private CSoundObject DeleteSoundObject(string _soundkey, ArrayList _list)
	{
		// Removes the first object with a matching key; the callers here ignore the returned
		// object.
		CSoundObject bgmsound = null;
		
		bool playFlg =false;
		int index = 0;
		for(index = 0 ; index < _list.Count ; index++)
		{

			bgmsound = (CSoundObject)_list[index];	// 保有
			
			//名前が一致するならば
			if(bgmsound.m_SoundObjectName == _soundkey)
			{
				playFlg = true;
				break;
			}
		}
		if(playFlg)
		{
			_list.RemoveAt( index );
		}

		return bgmsound;
	}


	private void PlayAudioLoopCount(CSoundSlotObject _AudioSlot , CSoundObject _AudioClip,int _count)
	{
		//参照があれば
		if(_AudioClip != null)
		{
			// Does nothing for a null sound object, which is what the name lookups return for an
			// unknown key.
			_AudioSlot.SetSoundObject( _AudioClip );	// 再生音をセット
			
			//再生
			_AudioSlot.PlayLoopCount( _count );
		}
	}


	private void PlayAudioFadeIn(CSoundSlotObject _AudioSlot , CSoundObject _AudioClip,float _fadetime )
	{
		//参照があれば
		if(_AudioClip != null)
		{
			_AudioSlot.SetSoundObject( _AudioClip );	// 再生音をセット
			
			//再生
			_AudioSlot.FadeInPlay( _fadetime );
		}
	}

	// サウンドを再生
	private void PlayAudio(CSoundSlotObject _AudioSlot , CSoundObject _AudioClip,bool _LoopFlg = false )
	{
		//参照があれば
		if(_AudioClip != null)
		{
			// The slot is given the sound object before Play, so the slot always plays the sound
			// named in this call.
			_AudioSlot.SetSoundObject( _AudioClip );	// 再生音をセット
			
			//再生
			_AudioSlot.Play( _LoopFlg );
		}
	}
	/// <summary>
	/// 「_fadetime」秒掛けて、再生しているサウンドをフェードアウトさせて停止させる
	/// </summary>
	private void StopFadeOutAudio(CSoundSlotObject _AudioSlot , float _fadetime , string _soundkey = "")
	{
		//名前が指定されていれば、同じ名前のものだけ停止させる
		if(_soundkey == string.Empty || _AudioSlot.isSoundName( _soundkey ))
		{
			//色々考えて、一応プレイヤーだったら、停止したいので、入れておく
			if(_AudioSlot.isPlay())
			{
				// Fades only if the name filter passes (empty name, or matching name) and the slot
				// is playing.
				_AudioSlot.FadeOutPlay( _fadetime );
			}
		}
	}

	/// <summary>
	/// In both branches only playing slots are stopped; the empty-name branch applies to every
	/// slot.
	/// </summary>
	private void StopAudio(int _SlotMax , CSoundSlotObject[] _AudioSlotList ,string _soundkey = "" )
	{
		CSoundSlotObject AudioSlot = null;
		
		for(int i = 0 ; i < _SlotMax ; i++)
		{
			AudioSlot = _AudioSlotList[i];

			//名前が指定されていない場合は
			if(_soundkey == string.Empty)
			{
				if(AudioSlot.isPlay())
				{
					AudioSlot.Stop();
				}
			}
			//名前が指定されれば
			else if(AudioSlot.isSoundName( _soundkey ))
			{
				//再生していればstopを行う
				if(AudioSlot.isPlay())
				{
					AudioSlot.Stop();
				}
			}
		}
	}

	/// <summary>
	/// Same selection rule as StopAudio, calling Pause instead of Stop.
	/// </summary>
	private void PauseAudio(int _SlotMax , CSoundSlotObject[] _SlotList ,string _soundkey = "")
	{
		CSoundSlotObject AudioSlot = null;
		
		for(int i = 0 ; i < _SlotMax ; i++)
		{
			AudioSlot = _SlotList[i];
			
			//名前が指定されていない場合は
			if(_soundkey == string.Empty)
			{
				if(AudioSlot.isPlay())
				{
					AudioSlot.Pause();
				}
			}
			//名前が指定されれば
			else if(AudioSlot.isSoundName( _soundkey ))
			{
				//一致するものが合って、プレイしているか
				if(AudioSlot.isPlay())
				{
					AudioSlot.Pause();
				}
			}
		}
	}
	/// <summary>
	/// Unlike StopAudio and PauseAudio, there is no playing check here; every slot that passes the
	/// name filter is told to resume.
	/// </summary>
	private void PauseStartAudio(int _SlotMax , CSoundSlotObject[] _SlotList ,string _soundkey = "")
	{
		CSoundSlotObject AudioSlot = null;
		
		for(int i = 0 ; i < _SlotMax ; i++)
		{
			AudioSlot = _SlotList[i];
			
			//名前が指定されていないか、名前が一致するか
			if(_soundkey == string.Empty || AudioSlot.isSoundName( _soundkey ))
			{
				AudioSlot.PauseStart();
			}
		}
	}
	private void UpdateAudio(int _SlotMax , CSoundSlotObject[] _SlotList)
	{
		// Guards only against a missing array; the slot entries themselves are used without a null
		// check.
		if(_SlotList == null)
		{
			Debug.LogError("update audio null");
			return;
		}
		CSoundSlotObject AudioSlot = null;
		for(int i = 0 ; i < _SlotMax ; i++)
		{
			AudioSlot = _SlotList[i];

			AudioSlot.Update();
		}
	}

	/// <summary>
	/// Returns false when no slot carries the name; otherwise the result is the playing state of
	/// the first slot that does.
	/// </summary>
	private bool IsPlayAudio(int _SlotMax , CSoundSlotObject[] _SlotList, string _soundkey)
	{
		CSoundSlotObject AudioSlot = null;
		bool flg = false;
		for(int i = 0 ; i < _SlotMax ; i++)
		{
			AudioSlot = _SlotList[i];

			//名前で判定
			if(AudioSlot.isSoundName( _soundkey ))
			{
				flg = AudioSlot.isPlay();
				break;
			}
		}
		return flg;
	}
	/// <summary>
	/// Applies the same volume to every slot of one category, whether or not it is playing.
	/// </summary>
	private void SetVolume(int _SlotMax , CSoundSlotObject[] _SlotList,float _vol)
	{
		CSoundSlotObject AudioSlot = null;
		
		for(int i = 0 ; i < _SlotMax ; i++)
		{
			AudioSlot = _SlotList[i];
			
			AudioSlot.SetAudioVolume(_vol);
		}
	}

}
