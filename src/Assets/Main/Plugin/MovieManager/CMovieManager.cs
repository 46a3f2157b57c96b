/*
 * A lazily created singleton component that lives across scene loads plays movie textures on
 * UITexture widgets and pairs each movie with a sound effect stored under a movie key. Static
 * wrappers forward to private instance methods on the one component found or created under the
 * name "MovieManagerObject". Init must run before any play call, because both PlayMovie overloads
 * return without doing anything while no MobileMovieTexture is held; Clear drops it again.
 * Key-based playback starts paused and hidden, and Update reveals it after a frame countdown.
 */
using UnityEngine;
using MMT;

public class CMovieManager : MonoBehaviour 
{
	private enum PLAY_MODE
	{
		OGG,
		MP4
	}
	
	/// <summary>
	/// Counted in Update calls: with 10, ten frames decrement the counter and the eleventh frame
	/// starts the movie and its sound.
	/// </summary>
	private const int START_DELAY = 10;
	
	private static CMovieManager instance = null;
	
	private MobileMovieTexture m_movieTexture;
	[SerializeField] private Material m_Material;
	
	private UITexture m_texture;
	private bool m_isFinish;
	private string m_MovieKey;
	
	private PLAY_MODE m_Mode;
	
	private bool m_Crypto_flg = false;

	private int m_StartDelay;
	private bool m_StartFlag;
			
	/// <summary>
	/// Reuses a scene object with that name before creating one, so repeated calls share the same
	/// state.
	/// </summary>
	private static CMovieManager Instance
	{
	  get 
	  {
	    if( instance == null )
	    {
		  GameObject _object = GameObject.Find ("MovieManagerObject");
		  if (_object == null)
		  {
			instance = new GameObject("MovieManagerObject").AddComponent<CMovieManager>();
		  }
		  else
		  {
			instance = _object.GetComponent<CMovieManager>();
		  }
	    }
	    return instance;
	  }
	}
	
	
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_isFinish = true;
		m_MovieKey = string.Empty;
		m_texture = null;
	}
	
	
	private void Update()
	{
		if (m_StartFlag)
		{
			if (m_StartDelay > 0)
			{
				m_StartDelay--;
			}
			else
			{
				m_movieTexture.pause = false;
				m_movieTexture.gameObject.SetActive(true);
				CSoundManager.PlaySE(m_MovieKey);
				m_StartFlag = false;
			}			
		}
	}

	private void OnDestroy() 
	{
	}
	
	/// <summary>
	/// The path is built as "movietexture/&lt;key&gt;/movie.ogg" under the data folder, and the
	/// decrypted copy's path is kept in the texture so ClearMovie can delete it later.
	/// </summary>
	private void PlayMovie(string _movie_key, UITexture _texture, bool _crypto_flg)
	{
		if (m_movieTexture == null)
		{
			return;
		}
		
		m_MovieKey = _movie_key;
		string _path = CFileManager.GetPath("movietexture/" + m_MovieKey + "/movie.ogg", false);
		if (_crypto_flg)
		{
			m_Crypto_flg = _crypto_flg;
			_path = Crypto.DecFileCreate(_path, ".ogg");
		}
		m_movieTexture.Path = _path;
		Debug.Log(m_movieTexture.Path);
		_texture.material = m_movieTexture.MovieMaterial;
		m_movieTexture.Play();
		m_StartFlag = true;
		// Pausing right after Play and deactivating keeps the first frames hidden until the
		// countdown in Update ends, when the sound starts too.
		m_movieTexture.pause = true;
		m_StartDelay = START_DELAY;
		m_movieTexture.gameObject.SetActive(false);
		
		m_isFinish = false;
	}
	
	private void PlayMovie(string _movie_path, UITexture _texture, bool _absolutePath, bool _crypto_flg)
	{
		if (m_movieTexture == null)
		{
			return;
		}
		
		
		if( _movie_path.Contains("mp4") )
		{
		}
		else
		{
			if (_crypto_flg)
			{
				m_Crypto_flg = _crypto_flg;
				_movie_path = Crypto.DecFileCreate(_movie_path, ".ogg");
			}


			// "MOVIE" is the default key of Load, so a sound loaded with Load(path) is the one
			// played here.
			m_MovieKey = "MOVIE";
			m_movieTexture.Path = _movie_path;
			Material _material = Resources.Load("Movie/Material") as Material;
			_texture.material = _material;
			m_movieTexture.Play();
			CSoundManager.PlaySE(m_MovieKey);
			
			m_isFinish = false;
			m_Mode = PLAY_MODE.OGG;
			Debug.Log("OGG" + _movie_path);
		}
	}
	
	private void StopMovie()
	{
		if( m_Mode == PLAY_MODE.OGG )
		{
			if (m_movieTexture == null)
			{
				return;
			}
			m_movieTexture.Stop();
			m_texture = null;
			m_isFinish = true;
			CSoundManager.StopSE(m_MovieKey);
		}
	}
	
	private void OnFinished(MobileMovieTexture sender)
	{
		m_texture = null;
		m_isFinish = true;
		Debug.Log(sender.Path + " has finished ");
	}
	
	/// <summary>
	/// Reads true from Awake until a play call, then again after Stop or the onFinished callback.
	/// </summary>
	private bool IsFinishedMovie()
	{
		if( m_Mode == PLAY_MODE.MP4 )
		{
			return m_isFinish;
		}
		else
		{
			return m_isFinish;
		}
	}
	
	private void LoadSound(string _sound_path, string _movie_key, bool _crypto_flg = true)
	{
		m_MovieKey = _movie_key;
		if (m_MovieKey == "MOVIE")
		{
			CSoundManager.LoadSE_Path(m_MovieKey, _sound_path, _crypto_flg);
		}
		else
		{
			string _path = "file://" + CFileManager.GetPath("movietexture/" + m_MovieKey + "/sound.mp3", false);
			Debug.Log(_path);
			CSoundManager.LoadSE_Path(m_MovieKey, _path, _crypto_flg);
		}
	}
	
	private bool LoadSoundCheck()
	{
		// An empty key means nothing has been loaded or the state was cleared, so no sound lookup
		// is made.
		if (m_MovieKey == string.Empty)
		{
			return false;
		}
		return CSoundManager.LoadCheckSE(m_MovieKey);
	}
	
	private void InitMovie(MobileMovieTexture _movie_texture)
	{
		m_movieTexture = _movie_texture;
		// The callback marks playback finished when the texture reports its end.
		m_movieTexture.onFinished += OnFinished;
	}
	
	private void ClearMovie()
	{
		if (m_MovieKey != string.Empty)
		{
			m_isFinish = true;
			CSoundManager.DeleteSE();
			m_MovieKey = string.Empty;
			m_texture = null;
			// The decrypted file is deleted through m_movieTexture.Path, so this must run before
			// the texture reference is dropped; afterwards Init is needed before playing again.
			if (m_Crypto_flg)
			{
				CFileManager.DeleteExe(m_movieTexture.Path);
				m_Crypto_flg = false;
			}
			m_movieTexture = null;
			m_StartFlag = false;
			
		}
	}

	
	public static void PLay(string _movie_key, UITexture _texture, bool _crypto_flg = true)
	{
		Instance.PlayMovie(_movie_key, _texture, _crypto_flg);
	}
	public static void Play(string _movie_path, UITexture _texture, bool _absolutePath, bool _crypto_flg = true)
	{
		Instance.PlayMovie(_movie_path, _texture, _absolutePath, _crypto_flg);
	}

	public static void Stop()
	{
		Instance.StopMovie();
	}
	
	public static bool IsFinished()
	{
		return Instance.IsFinishedMovie();
	}
	
	public static void Load(string _sound_path, string _movie_key = "MOVIE", bool _crypto_flg = true)
	{
		Instance.LoadSound( _sound_path, _movie_key, _crypto_flg);
	}
	
	public static bool LoadCheck()
	{
		return Instance.LoadSoundCheck();
	}
	
	public static void Init(MobileMovieTexture _movie_texture)
	{
		Instance.InitMovie(_movie_texture);
	}
	
	public static void Clear()
	{
		Instance.ClearMovie();
	}
	

}
