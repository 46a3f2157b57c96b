/*
 * Plays a keyframed animation built from three layers — an effect texture, an item texture and a
 * number sprite — together with a UV sheet effect, an image sequence effect and an optional movie
 * texture with sound. Setup loads the header and animation JSON, the textures and the number
 * sheet, then resets the per-layer cursors and sets m_bInit. Update waits for any movie to finish
 * loading before it starts the animation. Animation then advances each layer as the millisecond
 * clock from the base class passes its next keyframe. Once every part is finished it holds the
 * last frame for wait_time ms, restores the frame rate and marks the animation ended.
 */
using UnityEngine;
using System.Collections;
using MMT;
using System.Collections.Generic;

[RequireComponent(typeof(MMT.MobileMovieTexture))]
public class CAnimation : CAnimationBase
{
	/// <summary>
	/// Layer slots: 0 is the effect texture, 1 the item texture and 2 the number, matching the
	/// index arrays below and the calls in Animation.
	/// </summary>
	private const int ANIMATION_NUM = 3;

	MMT.MobileMovieTexture m_MobileMovieTexture = null;

	private struct stHeaderData
	{
		public string 	type;
		public string 	animation_key;
		public string 	movietexture_key;
		public string	number_key;
		public int		animation_type;
	};

	private struct stAnimationData
	{
		public string 	type;
		public int 		start_time;
		public int 		wait_time;
		public List<CAnimationData> effect_list;
		public List<CAnimationData> item_list;
		public List<CAnimationData> number_list;

		public override string ToString()
		{
			string ret = string.Format("[stAnimationData] {0} {1} {2} ", type, start_time, wait_time);
			ret += "[effect]";
			foreach (var data in effect_list) 
			{
				ret += "\n" +  data.ToString();
			}
			ret += "[item]";
			foreach (var data in item_list) 
			{
				ret += "\n" +  data.ToString();
			}
			ret += "[number]";
			foreach (var data in number_list) 
			{
				ret += "\n" +  data.ToString();
			}
			return ret;
		}
	};
	/// <summary>
	/// One keyframe. time is the clock value in ms after which the following keyframe may apply;
	/// pos_y is negated when applied, so positive values move down.
	/// </summary>
	private class CAnimationData
	{
		public int 		time;
		public int 		pos_x;
		public int 		pos_y;
		public float 	scale;
		public float 	alpha;

		public CAnimationData(){}

		public override string ToString(){
			return "data "
			+ " time " + time
			+ " pos " + pos_x
				+ " " + pos_y
				+ " scale " + scale
				+ " alpha " + alpha;
		}
	}

	[SerializeField]
	string m_HeaderName = "header";
	[SerializeField]
	string m_AnimationName = "animation";
	[SerializeField]
	string m_DirectoryName = "animation";

	[SerializeField]
	UITexture 		m_TextureEffect;
	[SerializeField]
	UITexture 		m_TextureItem;
	[SerializeField]
    CNumberTexture			m_Number;
	[SerializeField]
	UITexture 		m_MovieTexture;
	[SerializeField]
	CAnimationTextureUV m_EffectUV;
	[SerializeField]
	CAnimationTextureImage m_EffectImage;

    private bool    m_bRun;
    private bool    m_bInit;
    private stHeaderData    m_HeaderData;
	private stAnimationData m_AnimationData;
    private string    m_MovieTextureKey;

 	/// <summary>
 	/// Per-layer position in its keyframe list, and the clock value each layer must exceed before
 	/// its next keyframe applies.
 	/// </summary>
 	private int[]    	m_CurrentIndexArray;
	private float[] 	m_NextTimeArray = new float[ANIMATION_NUM];
	private float   	m_AnimationEndTime;

	private int		m_PlayTime_milli;

	private static Dictionary<string, int > cm = new Dictionary<string, int>();

	protected override void Start ()
	{
		base.Start ();
	}

    /// <summary>
    /// With a null identifier no JSON is read and all three lists are empty, so only the item and
    /// effect textures and the sub-effects are set up. LoadAnimation must run before the texture
    /// loads because their flags depend on item_list.
    /// </summary>
    public void Setup( string _identifier, int _number, string _item_identifier = null, string _effect_identifier = null )
    {
		if (_identifier != null) {

			string headerPath = m_DirectoryName + "/" + _identifier + "/" + m_HeaderName + ".json";
			string animationPath = m_DirectoryName + "/" + _identifier + "/" + m_AnimationName + ".json";
			Hashtable headerhash = CFileManager.LoadJson (headerPath, true);
			Hashtable animationhash = CFileManager.LoadJson (animationPath, true);

			if (headerhash == null) {
				Debug.LogWarning ("noting header " + headerPath);
				return;
			}
			if (animationhash == null) {
				Debug.LogWarning ("noting animation " + animationPath);
				return;
			}
			LoadHeader (headerhash);
			LoadAnimation (animationhash);

			// A header without movietexture_key leaves the key null, so Update starts the
			// animation immediately instead of waiting for a movie.
			m_MovieTextureKey = (string)headerhash ["movietexture_key"];
			if (m_MovieTextureKey != null)
			{
				m_MobileMovieTexture = this.gameObject.GetComponent<MMT.MobileMovieTexture>();
				CMovieManager.Init( m_MobileMovieTexture );
				string soundPath = "movietexture/"+m_MovieTextureKey + "/sound.mp3";
				CMovieManager.Load( soundPath, m_MovieTextureKey, true );
			}
		} else {
			m_AnimationData.type = string.Empty;
			m_AnimationData.start_time = 0;
			m_AnimationData.wait_time = 0;
			m_AnimationData.effect_list = new List<CAnimationData>();
			m_AnimationData.item_list = new List<CAnimationData>();
			m_AnimationData.number_list = new List<CAnimationData>();
		}

		string file_ex = ".png";
		if (_item_identifier != null && _item_identifier.Length > 0){
			// True only when the animation has item keyframes; this flag is passed straight to
			// LoadTexture.
			bool dic = m_AnimationData.item_list.Count > 0 ? true : false;
			string itemPath = "item/"+_item_identifier+"/item_image_s" + file_ex;
			Texture itemtexture = CFileManager.LoadTexture (itemPath, dic);
			SetItemTexture (itemtexture);
		}

        if (_effect_identifier != null && _effect_identifier.Length > 0)
        {
            bool dic = m_AnimationData.item_list.Count > 0 ? true : false;
            string effectPath = "animation/" + _effect_identifier;
            Hashtable effectHash = CFileManager.LoadJson(effectPath + "/effect.json", true);
            if (effectHash != null)
            {
                string type = (string)effectHash["Type"];
                if(type != null)
                {
                    Texture effectTexture = CFileManager.LoadTexture(effectPath + "/image.png", dic);
                    SetEffectTexture(effectTexture);

                    // The effect texture is set for any non-null type, but only UvDetail or
                    // PngDetail loads data into a sub-animator; any other type leaves both
                    // unloaded.
                    switch (type)
                    {
                    case "UvDetail":
                        m_EffectUV.Load(effectPath, effectHash);
                        break;
                    case "PngDetail":
                        m_EffectImage.Load(effectPath, effectHash);
                        break;
                    default:
                        break;
                    }
                }
            }
        }
		// Both layers start hidden; ProgressAnimation activates each one when its first keyframe
		// applies.
		m_TextureEffect.gameObject.SetActive (false);
		m_TextureItem.gameObject.SetActive (false);

		if (_identifier != null) {
			string numberPath = "number/" + m_HeaderData.number_key + "/image.png";
			Texture numbetTexture = CFileManager.LoadTexture (numberPath, true);
			SetNumberTexture (numbetTexture);

			numberPath = "number/" + m_HeaderData.number_key + "/number.json";
			Hashtable numberHash = CFileManager.LoadJson (numberPath, true);
			SetNumberRect (numberHash);

			// The value is prepared now but stays hidden until a number keyframe shows it.
			SetNumber (_number);

			m_Number.gameObject.SetActive (false);
		} else {
			m_Number.gameObject.SetActive (false);
		}

		// Resetting the cursors, flags and clock here lets Setup be called again on the same
		// component to replay from the start.
		m_CurrentIndexArray = new int[ ANIMATION_NUM ];
		for( int i = 0; i < ANIMATION_NUM; ++i )
		{
			m_CurrentIndexArray[i] = 0;
			m_NextTimeArray[i] = 0;
	}

		m_bInit = true;
		m_bRun = false;
		m_bEndAnimation = false;

		m_TimeProgress = 0;
	}

	void LoadHeader( string _json )
	{
		Hashtable ht = CJsonmap.getData( _json );
		LoadHeader(ht);
	}
	/// <summary>
	/// Each field is cast directly from the hashtable; a missing animation_type unboxes null and
	/// throws a NullReferenceException.
	/// </summary>
	void LoadHeader( Hashtable _ht )
	{
		m_HeaderData = new stHeaderData ();
		m_HeaderData.type = (string)_ht["type"];
		m_HeaderData.animation_key = (string)_ht["animation_key"];
		m_HeaderData.movietexture_key = (string)_ht["movietexture_key"];
		m_HeaderData.number_key = (string)_ht["number_key"];
		m_HeaderData.animation_type = (int)_ht["animation_type"];
	}
	void LoadAnimation( string _json )
	{
		Hashtable ht = CJsonmap.getData( _json );
		LoadAnimation ( ht );
	}
	void LoadAnimation( Hashtable ht )
	{

		m_AnimationData.type = (string)ht ["type"];
		m_AnimationData.start_time = (int)ht ["startTime"];
		m_AnimationData.wait_time = (int)ht ["waitTime"];
		m_AnimationData.effect_list = CreateList ((ArrayList)ht ["effectStatus"]);
		m_AnimationData.item_list = CreateList ((ArrayList)ht ["itemStatus"]);
		m_AnimationData.number_list = CreateList ((ArrayList)ht ["numberStatus"]);
		Debug.Log ("AnimationData " + m_AnimationData);
	}

	void SetNumberRect( string _json )
	{
		Hashtable ht = CJsonmap.getData ( _json );
		SetNumberRect ( ht );
	}
	/// <summary>
	/// Sizes the number sprite from the UV_W and UV_H pixel values; Setup calls SetNumberTexture
	/// first so the texture size is already known.
	/// </summary>
	void SetNumberRect( Hashtable _ht )
	{
		if (_ht == null) {
			Debug.LogError ("CAnimation SetNumberRect ERR");
			return ;
		}
		Rect poition = new Rect ();
		poition.x = (int)_ht ["UV_X"];
		poition.y = (int)_ht ["UV_Y"];
		poition.width = (int)_ht ["UV_W"];
		poition.height = (int)_ht ["UV_H"];

		Rect uv = new Rect ();

		Vector2 sz = m_Number.GetTextureSize ();
		uv.x = poition.x / sz.x ;
		uv.y = poition.y / sz.y;
		uv.width = uv.x + poition.width / sz.x;
		uv.height = uv.y + poition.height / sz.y;
		m_Number.SetSpriteSize (poition.width, poition.height);
	}

    /// <summary>
    /// Does nothing until Setup has run. base.Update runs first, but the clock only advances once
    /// StartAnimation has set the running flag.
    /// </summary>
    protected override void Update ()
    {
		if (!m_bInit) {
			return;
		}
		base.Update ();

        if (!m_bRun)
        {
            if (m_MovieTextureKey != null)
            {
                // The animation and the movie start in the same frame, so keyframe times line up
                // with the movie.
                if (CMovieManager.LoadCheck() == true)
                {
                    StartAnimation();
                    CMovieManager.PLay(m_MovieTextureKey, m_MovieTexture, true);

                    m_bRun = true;
                }
            }
            else
            {
                StartAnimation();
                m_bRun = true;
            }
        }
	}

	public double GetPlayTime(){
		Debug.LogWarning ("please use defined 'MOVIE_ON'");
		return -1;
	}
	public double GetPlayTimeMilli(){
		// Because GetPlayTime returns -1, this returns -1000.
		return GetPlayTime () * 1000;
	}

	public void SetEffectTexture(Texture _texture)
	{
		if (_texture == null) {
			Debug.Log ("Animation Texture noting");
			return ;
		}
		m_TextureEffect.mainTexture = _texture;
		// A top-left pivot makes keyframe positions refer to the texture's top-left corner.
		m_TextureEffect.pivot = UIWidget.Pivot.TopLeft;
		m_TextureEffect.SetRect (0, 0, _texture.width, _texture.height);
	}

	public void SetItemTexture(Texture _texture)
	{
		if (_texture == null) {
			return ;
		}
		m_TextureItem.mainTexture = _texture;
		m_TextureItem.SetRect( 0, 0, _texture.width, _texture.height );
	}

	public void SetNumberTexture(Texture _texture)
	{
		if (_texture == null) {
			return ;
		}
		m_Number.SetTexture (_texture);
		m_Number.SetTextureSize (_texture.width, _texture.height);
	}

	public void SetNumber(int _value)
	{
		m_Number.SetParam (m_Number.transform, _value);
	}

	public override void StartAnimation()
	{
		base.StartAnimation ();

		m_Number.gameObject.SetActive (false);

		// 未読対策
		m_bEndAnimation = false;

		// The frame rate is raised to 30 for playback; EndAnimation restores it.
		CFPSController.SetFPS (30);

	}

	/// <summary>
	/// Destroys the UITexture components themselves, while their GameObjects remain.
	/// </summary>
	public void Release()
	{
		if(m_TextureEffect != null){
			Destroy (m_TextureEffect);
		}
		if(m_TextureItem != null){
			Destroy (m_TextureItem);
		}
		if(m_MovieTexture != null){
			Destroy (m_MovieTexture);
		}
		m_Number.Relese ();
	}


	protected override void Animation () 
	{
		// Layers wait until start_time ms have passed on the clock.
		if( m_TimeProgress > m_AnimationData.start_time )
		{
			bool isEnd = true;
			// &= on bool does not short-circuit, so all five parts advance every frame even after
			// one reports done.
			isEnd &= ProgressAnimation( 0, m_TextureEffect.gameObject, m_AnimationData.effect_list );
			isEnd &= ProgressAnimation( 1, m_TextureItem.gameObject, m_AnimationData.item_list );
			isEnd &= ProgressAnimation( 2, m_Number.gameObject, m_AnimationData.number_list );
			isEnd &= m_EffectUV.ProgressAnimation();
			isEnd &= m_EffectImage.ProgressAnimation();

			if (isEnd)
			{
				// 最後の状態を一定時間表示してから終了する
				if( m_AnimationEndTime == 0 )
				{
					m_AnimationEndTime = m_TimeProgress;
				}
				float diffTime = m_TimeProgress - m_AnimationEndTime;
				if( diffTime > m_AnimationData.wait_time )
				{
					m_AnimationEndTime = 0;
					EndAnimation(  );
					m_bEndAnimation = true;
				}
			}
		}
	}

	/// <summary>
	/// Applies the keyframe at the cursor once the clock passes the stored threshold, then stores
	/// that keyframe's time as the next threshold. Example: with times 100 and 300, the first
	/// keyframe applies after 0, the second after 100, and true is returned after 300. The frame
	/// that applies the last keyframe still returns false.
	/// </summary>
	private bool ProgressAnimation(int _index, GameObject _obj, List<CAnimationData> _list)
	{
		if (m_TimeProgress > m_NextTimeArray [_index])
		{
			int index = m_CurrentIndexArray [_index];
			if (_list.Count <= index) {
				return true;
			}
			CAnimationData data = _list [index];

			if (!_obj.gameObject.activeSelf) {
				_obj.gameObject.SetActive (true);
			}
			_obj.transform.localPosition = new Vector3 (data.pos_x, -data.pos_y, 0);
            _obj.transform.localScale = new Vector3(data.scale, data.scale, 1 );

    		UITexture uit = _obj.GetComponent <UITexture>();
    		// UITexture layers take alpha directly; any other object receives it through
    		// CNumberTexture when that component is present.
    		if( uit )
            {
				uit.alpha = data.alpha;
            }
            else
            {
        		CNumberTexture n = _obj.GetComponent <CNumberTexture>();
        		if( n != null )
                {
        			n.SetAlpha( data.alpha );
                }
            }

			m_CurrentIndexArray [_index]++;
			m_NextTimeArray [_index] = data.time;

		}
		return false;
	}
	private void ResetAnimation()
	{
		for( int i = 0; i < ANIMATION_NUM; ++i )
		{
			m_CurrentIndexArray[i] = 0;
			m_NextTimeArray[i] = 0;
		}
	}

	private void EndAnimation()
	{
		CFPSController.ResetFPS ();

	}

	/// <summary>
	/// A null array gives an empty list, which makes that layer report done at once. Each element
	/// must be a Hashtable whose values are boxed exactly as int or float, or the cast throws.
	/// </summary>
	private List<CAnimationData> CreateList( ArrayList _array )
	{
		List<CAnimationData> list = new List<CAnimationData> ();
		if (_array != null) {
			
			foreach (Hashtable item in _array)
			{
				CAnimationData data = new CAnimationData ();
				data.time  = (int)item["time"];
				data.pos_x = (int)item["posX"];
				data.pos_y = (int)item["posY"];
				data.scale = (float)item["scale"];
				data.alpha  = (float)item["alpha"];

				// とりあえず、一番早い時間を保持しておく
				if (m_PlayTime_milli > data.time) {
					m_PlayTime_milli = data.time;
				}

				Debug.Log("add " + data);
				list.Add (data);
			}
		}

		return list;
	}

    /// <summary>
    /// Hiding also hides the number, but showing it again does not bring the number back.
    /// </summary>
    public void SetDispTexture( bool _disp ){
        m_MovieTexture.enabled = _disp;

        if( !_disp ){
            m_Number.gameObject.SetActive( false );
        }
    }
}
