/*
 * Loads a Live2D model, its textures, physics, pose and idle-motion list through CFileManager,
 * then drives and draws it every frame. SetModel must run first: LoadJson fills the texture names,
 * physics, pose and idle list, and LoadModel then reads those names to bind textures. Update does
 * nothing until m_model_load_complete is set. After that, each frame feeds the action queue, the
 * mouth queue, physics and pose into the model, advances any fade, and draws. The sub camera
 * renders into m_rendertexture, which a UI plane displays. Fades move that plane's colour, scale
 * and position together, and hitTest checks screen points against the bounding boxes of named
 * drawables.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Text;

using live2d;
using live2d.framework;



public class CLive2D : MonoBehaviour {

	/// <summary>
	/// When true, OnRenderObject outlines the rectangles that CreateHitArea computes each frame.
	/// </summary>
	public bool m_draw_debug_line = false;

	/// <summary>
	/// Filled by ModelTextureLoad with up to four textures, indexed like the model's texture slots.
	/// </summary>
	[HideInInspector]
	public Texture2D[] m_textures = null;

	private GameObject m_live2D_base;                                 // Live2D Base
	private Live2DModelUnity m_live2D_model = null;                      // Live2D Model
	private Live2DMotion m_live2D_action_motion = null;                  // Live2D Action Motion
	private Live2DMotion m_live2D_mouth_motion = null;                   // Live2D Mouth Motion
	private MotionQueueManager m_action_motion_manager = null;       // Action Motion Manager
	private MotionQueueManager m_mouth_motion_manager = null;        // Mouth Motion Manager
	private EyeBlinkMotion m_eye_blink = null;
	/// <summary>
	/// UI widget that shows m_rendertexture. It is created in Awake and reparented in Start, and
	/// fades, scaling and positioning all act on it.
	/// </summary>
	private GameObject m_plane = null;

	/// <summary>
	/// Fade state: the start and end colours, plus the elapsed and total seconds. The public
	/// SetFade sets m_fade_first so that FadeUpdate restarts the timer on its next frame.
	/// </summary>
	private Color m_fade_color_target;
	private Color m_fade_color_base;
	private float m_fade_time_target;
	private float m_fade_time_now;
	private bool  m_fade_first  = false;

	/// <summary>
	/// While true, Update skips the mouth queue, so lip movement freezes without the motion being
	/// removed.
	/// </summary>
	private bool m_silent = false;
	/// <summary>
	/// Set by SetActionMotion and cleared in Update once the action queue finishes. While it is
	/// set, SetNeutralMotion only stores the idle list and does not start playback.
	/// </summary>
	private bool m_motion_playing = false;

	/// <summary>
	/// Matrix from the last Render; hitTest and DrawHitArea use it to map canvas coordinates into
	/// world space.
	/// </summary>
	private Matrix4x4 m_draw_mat;

	/// <summary>
	/// Start and end position and scale; FadeUpdate interpolates between them at the same rate as
	/// the colour.
	/// </summary>
	private float m_model_posX;
	private float m_model_endX;
	private float m_model_posY;
	private float m_model_endY;
	private float m_model_scale;
	private float m_model_scale_End;

	/// <summary>
	/// False while a model loads, and true once its textures are bound or when SetModel is called
	/// again with the same name.
	/// </summary>
	private bool m_model_load_complete = false;

	public string m_load_model_name;

	private Vector3 debug_cursor;					// デバッグ用
	private Rect	debug_hit_rect;					// デバッグ用
	private Vector3	debug_hitcursor;				// デバッグ用
	/// <summary>
	/// Idle motion names. Whenever the action queue finishes, Update plays one of them, chosen at
	/// random, once.
	/// </summary>
	private ArrayList m_neutral =  new ArrayList();

	[HideInInspector]
	public string[]  HIT_AREA_NAME = { "D_REF.PT_HEAD", "D_REF.PT_BODY" };
	private Material m_LineMaterial = null;
	private Rect[] debug_rect = new Rect[2];	// デバッグ用 矩形座標
	private string debug_string = string.Empty;
	private Camera m_live2dCamera = null;
	[SerializeField]
	private RenderTexture       m_rendertexture;
	[SerializeField]
	private GameObject m_subCamera;


	/// <summary>
	/// Texture file names from texture.json, four slots at most. ModelTextureLoad skips any null
	/// slot.
	/// </summary>
	string[] m_texture_name = new string[4];

	/// <summary>
	/// Both are optional: they stay null when their files are absent, and Update then skips them.
	/// </summary>
	private L2DPose m_pose;
	private L2DPhysics m_physics;

	/// <summary>
	/// GameObject.Find returns null when nothing matches, so a missing "Camera_Live2D" makes
	/// GetComponent throw here. "Live2D_Base" must also exist, because Start reads its name.
	/// </summary>
	void Awake()
	{
		// The texture is 1440x2048 but is shown at 720x1024: half size with the same 45:64 aspect.
		m_rendertexture = new RenderTexture(1440, 2048, 0);
		if(m_subCamera != null)
		{
			m_subCamera.GetComponent<Camera>().targetTexture = m_rendertexture;
		}

		m_plane = new GameObject("testobject");
		m_plane.AddComponent<UITexture>();
		m_plane.GetComponent<UITexture>().mainTexture = m_rendertexture;
		m_plane.GetComponent<UIWidget>().width = 720;
		m_plane.GetComponent<UIWidget>().height = 1024;
		m_plane.GetComponent<UIWidget>().depth = 10;

		if(m_action_motion_manager == null)
		{
			m_action_motion_manager = new MotionQueueManager();
		}
		if(m_mouth_motion_manager == null)
		{
			m_mouth_motion_manager = new MotionQueueManager();
		}

		m_live2dCamera = GameObject.Find("Camera_Live2D").GetComponent<Camera>();


		m_live2D_base = GameObject.Find("Live2D_Base");
	}

	/// <summary>
	/// Setting the parent keeps the world position and changes the local values. Saving lp and ls
	/// first and reapplying them restores the plane's original local placement under "Live2DChara".
	/// </summary>
	void Start()
	{
		Vector3 lp = m_plane.transform.localPosition;
		Vector3 ls = m_plane.transform.localScale;
		GameObject parent = GameObject.Find("Live2DChara");
		m_plane.transform.parent		 = parent.transform;
		m_plane.transform.localPosition  = lp;
		m_plane.transform.localScale     = ls;
		// The plane takes the base object's name; the manager may already have renamed that object
		// after the model file.
		m_plane.name = m_live2D_base.name;
	}

	void Update()
	{
		// タッチ入力の取得
		foreach(Touch touch in Input.touches )
		{
		    // いずれかの指でタッチされた場合
		}

		if(m_model_load_complete && m_live2D_model != null && m_action_motion_manager != null && m_mouth_motion_manager != null)
		{
			// LoadModel sets render mode 1, so a model loaded elsewhere with another mode is never
			// updated or drawn here.
			if(m_live2D_model.getRenderMode() == 1)
			{
				if(m_action_motion_manager.isFinished())
				{
					m_motion_playing = false;
					if(m_neutral.Count > 0)
					{
						// The integer Random.Range excludes its upper bound; with three idle
						// names, rnd is 0, 1 or 2.
						int rnd = UnityEngine.Random.Range(0, m_neutral.Count);
						// The idle motion is not looped, so once it ends the next frame picks
						// another one.
						LoadSetActionMotion((string)m_neutral[rnd], false);
					}
				}

				// The action queue's parameters are applied first, then the mouth, physics and
				// pose, and only after that are the model updated and drawn in Render.
				m_action_motion_manager.updateParam(m_live2D_model);

				if(!m_silent)
				{
					m_mouth_motion_manager.updateParam(m_live2D_model);
				}

				if(m_physics != null)
				{
					m_physics.updateParam(m_live2D_model);
				}

				if (m_pose != null)
				{
					m_pose.updateParam(m_live2D_model);
				}

				FadeUpdate();

				Render();
			}
		}
	}


	/// <summary>
	/// Releases the model textures and the render texture and destroys the plane. It then forces a
	/// GC and unloads unused assets so the dropped textures can be freed.
	/// </summary>
	void OnDestroy()
	{
		if(m_textures != null)
		{
			for(int i = 0 ; i < m_textures.Length ; i++)
			{
				m_textures[i]  = null;
			}
			m_textures  = null;
		}

		if(m_live2D_model != null)
		{
			m_live2D_model.deleteTextures();
			m_live2D_model  = null;
		}
		if(m_live2D_action_motion != null)
		{
			m_live2D_action_motion = null;
		}
		if(m_live2D_mouth_motion != null)
		{
			m_live2D_mouth_motion = null;
		}
		if(m_action_motion_manager != null)
		{
			m_action_motion_manager = null;
		}
		if(m_mouth_motion_manager != null)
		{
			m_mouth_motion_manager = null;
		}
		if(m_eye_blink != null)
		{
			m_eye_blink = null;
		}
		if(m_neutral != null)
		{
			m_neutral.Clear();
			m_neutral = null;
		}

		if(m_rendertexture != null)
		{
			m_rendertexture.Release();
			m_rendertexture = null;
		}

		if(m_plane != null)
		{
			Destroy(m_plane);
			m_plane = null;
		}

		System.GC.Collect ();
		Resources.UnloadUnusedAssets();

		Debug.Log("# CLive2D OnDestroy");
	}

	void OnRenderObject()
	{
		// デバッグ矩形描画
		if(m_draw_debug_line)
		{
			DrawHitArea();
		}
	}


	//========================================
	// 描画
	//========================================
	private void Render()
	{
		float width = m_live2D_model.getCanvasWidth();
		// Orthographic mapping of canvas units 0..width on both axes with y flipped, so y=0 is the
		// top. Using width for the height keeps the units square.
		Matrix4x4 proj_mat = Matrix4x4.Ortho(0f,width,width,0f,-50.0f,50.0f);
		Matrix4x4 convert_mat = transform.localToWorldMatrix;
		Matrix4x4 draw_mat = convert_mat * proj_mat;
		m_live2D_model.setMatrix(draw_mat);
		m_live2D_model.update();
		m_live2D_model.draw();

		m_draw_mat = draw_mat;

		// Rebuilds the debug rectangles after update() so they follow the current pose.
		CreateHitArea(draw_mat);
	}


	//========================================
	// 削除
	//========================================
	public void Delete()
	{
		MotionStop_All();
		m_live2D_model.deleteTextures();
	}


	//========================================
	// モデルロード
	//========================================
	public void SetModel(string _filename)
	{
		// 読み込むモデルが違っていたら
		if(m_load_model_name != _filename)
		{
			m_load_model_name = _filename;
			LoadJson(_filename);
			LoadModel(_filename);
		}
		else
		{
			m_model_load_complete = true;
		}
	}

	//========================================
	// モーション再生
	//========================================
	public void SetActionMotion(string _filename)
	{
		m_motion_playing = true;
		LoadSetActionMotion(_filename, false);
	}



	//========================================
	// モーション再生
	//========================================
	public void SetMouthMotion(string _filename)
	{
		LoadSetMouthMotion(_filename, false);
	}



	//========================================
	// ニュートラルモーション設定＋再生
	//========================================
	public void SetNeutralMotion(string _filename)
	{
		// ニュートラル待機モーションリストの設定
		SetNeutralAction(_filename);

		if(!m_motion_playing)
		{
			// ニュートラル待機モーションの再生
			LoadSetActionMotion(_filename, true);
		}
	}

	//========================================
	// ニュートラルモーション設定＋再生2
	//========================================
	public void SetNeutralMotion(ArrayList _filelist)
	{
		// ニュートラル待機モーションリストの設定
		SetNeutralAction(_filelist);

		if(!m_motion_playing)
		{
			// ニュートラル待機モーションの再生
			LoadSetActionMotion((string)_filelist[0], true);
		}
	}

	/// <summary>
	/// Stores the start and end scale for FadeUpdate and applies the start scale now.
	/// </summary>
	public void SetScale(float _scale, float _endscale)
	{
		m_model_scale = _scale;
		m_model_scale_End = _endscale;
		m_plane.transform.localScale  = new Vector3(_scale, _scale, 1.0f);
	}

	/// <summary>
	/// Applies a scale without touching the stored start and end values.
	/// </summary>
	public void SetScale(float _scale)
	{
		m_plane.transform.localScale  = new Vector3(_scale, _scale, 1.0f);
	}

	private void _SetPosition(int _posX, int _posY)
	{
		m_plane.transform.localPosition = new Vector3(_posX, _posY, 0);
	}

	/// <summary>
	/// A value of -2000 or less keeps the stored coordinate. For example, passing -2000 for both
	/// end values changes only the start position. The plane then moves to the stored start.
	/// </summary>
	public void SetPosition(int _posX, int _endX, int _posY, int _endY)
	{
		if(-2000 < _posX)
		{
			m_model_posX = _posX;
		}
		if(-2000 < _posY)
		{
			m_model_posY = _posY;
		}

		if(-2000 < _endX)
		{
			m_model_endX = _endX;
		}
		if(-2000 < _endY)
		{
			m_model_endY = _endY;
		}

		m_plane.transform.localPosition = new Vector3(m_model_posX, m_model_posY, 0);
	}

	//========================================
	// モデルの読み込み
	//========================================
	private void LoadModel(string _model_name)
	{
		m_model_load_complete = false;

		// モデル読み込み

		byte[] bytes = CFileManager.LoadBytes("live2d_model/"+_model_name+"/model.moc", true, true);

		if(bytes != null)
		{
			m_live2D_model = Live2DModelUnity.loadModel(bytes);
			m_live2D_model.setRenderMode(1);

			ModelTextureLoad(_model_name);
		}
		else
		{
			Debug.Log("model : null");
			debug_string += "model : null\n";
		}
	}


	/// <summary>
	/// For each named slot i, decodes the PNG bytes into a new texture and binds it to slot i of
	/// the model. Slot order therefore follows texture.json.
	/// </summary>
	private void ModelTextureLoad(string _model_name)
	{
		//テクスチャの明示的破棄-------
		if(m_textures != null)
		{
			for(int i=0; i < m_textures.Length; i++)
			{
				m_textures[i]  = null;
			}
			m_textures  = null;
		}

		// Four slots, matching m_texture_name.
		m_textures = new Texture2D[4];

		for(int i = 0; i < m_texture_name.Length; i++)
		{
			if(m_texture_name[i] != null)
			{
				// The size is a placeholder; LoadImage resizes the texture to the decoded image.
				m_textures[i]  = new Texture2D(0, 0);

				byte[] bytes = CFileManager.LoadBytes("live2d_model/"+_model_name+"/"+m_texture_name[i]+".png", true, true);


				m_textures[i].LoadImage ( bytes );

				if( m_textures[i] != null )
				{
					m_live2D_model.setTexture(i, m_textures[i] );
				}
				else
				{
					Debug.Log("texture["+i+"] : null");
					debug_string += "texture["+i+"] : null\n";
				}
			}
		}

		m_model_load_complete = true;
	}


	//========================================
	// Action モーションの読み込み
	//========================================
	private void LoadSetActionMotion(string _motion_name, bool _loop)
	{
		byte[] bytes = CFileManager.LoadBytes("live2d_motion/"+_motion_name+"/motion.mtn", true, true);

		if(bytes != null)
		{
			m_live2D_action_motion = Live2DMotion.loadMotion(bytes);
			m_live2D_action_motion.setLoop(_loop);
			m_action_motion_manager.startMotion(m_live2D_action_motion, true);
		}
		else
		{
			Debug.Log("# LoadMotion Failed : live2d_motion/"+_motion_name+"/motion.mtn");
		}
	}


	//========================================
	// Mouth モーションの読み込み
	//========================================
	private void LoadSetMouthMotion(string _motion_name, bool _loop)
	{
		byte[] bytes = CFileManager.LoadBytes("live2d_motion/"+_motion_name+"/motion.mtn", true, true);

		if(bytes != null)
		{
			m_live2D_mouth_motion = Live2DMotion.loadMotion(bytes);
			m_live2D_mouth_motion.setLoop(_loop);
			m_mouth_motion_manager.startMotion(m_live2D_mouth_motion, true);

		}
	}

	//========================================
	// ニュートラルモーション設定
	//========================================
	private void SetNeutralAction(string _neutral)
	{
		m_neutral.Clear();
		m_neutral.Add(_neutral);
	}

	/// <summary>
	/// Copies the entries, so later changes to the caller's list do not reach this one. Each
	/// element is cast to string, so a non-string entry throws InvalidCastException.
	/// </summary>
	private void SetNeutralAction(ArrayList _neutral)
	{
		m_neutral.Clear();
		for(int i = 0; i < _neutral.Count; i++)
		{
			m_neutral.Add((string)_neutral[i]);
		}
	}

    /// <summary>
    /// Builds a path into the Android package's assets folder and returns null, with a log line,
    /// when File.Exists reports no file.
    /// </summary>
    private byte[] LoadFileInByteArray(string _filename)
	{
	    byte[] bytes = null;
	    string path = "jar:file://"+Application.dataPath+"!/assets/"+_filename;
    
	    if(File.Exists(path))
	    {
	        bytes = File.ReadAllBytes(path);
	    }
	    else
	    {
	        Debug.Log("File Not Found : "+path);
	    }
    
	    return bytes;
	}

	private string LoadFileInString(string _filename)
	{
	    string text = null;
	    string path = "jar:file://"+Application.dataPath+"!/assets/"+_filename;
    
	    if(File.Exists(path))
	    {
	        text = File.ReadAllText(path);
	    }
	    else
	    {
	        Debug.Log("File Not Found : "+path);
	    }
    
	    return text;
	}

	/// <summary>
	/// Starts a fade from the plane's current colour to the same colour with alpha _end_alpha, over
	/// _time milliseconds. For example, 500 gives 0.5 s. Unlike the public overload, it does not
	/// set m_fade_first.
	/// </summary>
	private void SetFade(float _end_alpha, int _time)
	{
		if(m_plane)
		{
			m_fade_color_target = m_fade_color_base = m_plane.GetComponent<Renderer>().material.color;
			m_fade_color_target.a = _end_alpha;
			m_fade_time_now = 0.0f;
			m_fade_time_target = _time/1000.0f;
		}
		else
		{
            Debug.Log("m_plane not found !!");
        }
	}

	/// <summary>
	/// Shows _alpha immediately, then fades toward _end_alpha over _time milliseconds. FadeUpdate
	/// moves the scale and position along at the same rate.
	/// </summary>
	public void SetFade(float _alpha, float _end_alpha, int _time)
	{
		if(m_plane)
		{
			UIWidget widget = m_plane.GetComponent<UIWidget>();
			Color color = widget.color;
			color.a = _alpha;
			widget.color = color;
			m_fade_color_target = m_fade_color_base = color;
			m_fade_color_target.a = _end_alpha;
			m_fade_time_now = 0.0f;
			m_fade_time_target = _time/1000.0f;
			m_fade_first = true;
		}
		else
		{
			Debug.Log("m_plane not found !!");
		}
	}

	// フェードの更新
	private void FadeUpdate()
	{
		if(m_fade_first)
		{
			m_fade_first = false;
			m_fade_time_now = 0.0f;
			// When fading in, the first frame returns early, so the start alpha is shown for one
			// frame before it starts rising.
			if(m_fade_color_base.a < m_fade_color_target.a)
			{
				return;
			}
		}

		if(m_fade_time_now < m_fade_time_target)
		{
			if(m_plane)
			{
				m_fade_time_now += Time.deltaTime;
				float  rate;
				if(m_fade_time_target == 0)
				{
					rate = 1;
				}
				else
				{
					// For example, with a total of 0.5 s and frames of 0.1 s, rate is 0.2 after
					// the first step and reaches 1.0 on the fifth.
					rate = m_fade_time_now / m_fade_time_target;
				}
				m_plane.GetComponent<UIWidget>().color = Color.Lerp(m_fade_color_base, m_fade_color_target, rate);

				// Linear interpolation: a scale going from 1 to 2 at rate 0.25 gives 1.25.
				SetScale(((m_model_scale_End-m_model_scale)*rate) + m_model_scale);

				// The int cast truncates toward zero: going from 0 to 100 at rate 0.333 gives 33.
				int posX = (int)(((m_model_endX-m_model_posX)*rate) + m_model_posX);
				int posY = (int)(((m_model_endY-m_model_posY)*rate) + m_model_posY);
				_SetPosition(posX, posY);
			}
			else
			{
				Debug.Log("m_plane not found !!");
			}
		}
	}

	// モーション停止
	public void MotionStop_Mouth()
	{
		m_mouth_motion_manager.stopAllMotions();
	}

	public void MotionStop_All()
	{
		m_action_motion_manager.stopAllMotions();
		m_mouth_motion_manager.stopAllMotions();
	}

	// モーション再生
	public void MotionStart_Mouth()
	{
		if(m_live2D_mouth_motion != null)
		{
			m_silent = false;
			m_mouth_motion_manager.startMotion(m_live2D_mouth_motion, true);
		}
	}


	//========================================
	// あたり判定
	//========================================
	public bool hitTest(string id, float testX, float testY)
	{
		if(m_live2D_model != null && id != null)
		{
			int drawDataIndex = m_live2D_model.getDrawDataIndex(id);
			if(drawDataIndex < 0)
			{
				return false;
			}

			float[] points = m_live2D_model.getTransformedPoints(drawDataIndex);

			// Min values start at the canvas size and max values at 0, so the first point inside
			// the canvas replaces each of them.
			float left   = m_live2D_model.getCanvasWidth();
			float right  = 0;
			float top    = m_live2D_model.getCanvasHeight();
			float bottom = 0;
			// Transformed points are interleaved as x, y pairs.
			for(int j = 0 ; j < points.Length ; j += 2)
			{
				float x = points[j];
				float y = points[j+1];

				if(x < left )	left   = x;		// Min x
				if(x > right)	right  = x;		// Max x
				if(y < top  )	top    = y;		// Min y
				if(y > bottom)	bottom = y;		// Max y
			}

			// The projection flips y, so canvas (left, bottom) maps to the world's lower-left
			// corner and (right, top) to its upper-right.
			Vector3 debug_leftbottom = new Vector3(left, bottom);
			debug_leftbottom  = m_draw_mat.MultiplyPoint3x4(debug_leftbottom);
			Vector3 debug_righttop = new Vector3(right,top);
			debug_righttop  = m_draw_mat.MultiplyPoint3x4(debug_righttop);

			debug_hit_rect.xMin = debug_leftbottom.x;
			debug_hit_rect.xMax = debug_righttop.x;
			debug_hit_rect.yMin = debug_leftbottom.y;
			debug_hit_rect.yMax = debug_righttop.y;

			if(m_live2dCamera == null)
			{
				return false;
			}
			Vector3 hit = m_live2dCamera.ScreenToWorldPoint(new Vector3(testX, testY));
			hit.x += 20.0f;		// 辻褄あわせ

			debug_hitcursor = hit;

			if(hit.y > 0.56)		// 辻褄あわせ（ここより下部はタッチ判定しない
			{
				return false;
			}

			if( debug_leftbottom.x <= hit.x
			&&  hit.x <= debug_righttop.x
			&&  debug_leftbottom.y <= hit.y
			&&  hit.y <= debug_righttop.y )
			{
				return true;
			}
		}

		return false;
	}

	// あたり判定用のオブジェクト作成
	public void CreateHitArea(Matrix4x4 m3)
	{
		for(int i = 0; i < HIT_AREA_NAME.Length; i++)
		{
			int drawDataIndex = m_live2D_model.getDrawDataIndex(HIT_AREA_NAME[i]);
			if(drawDataIndex < 0)
			{
				continue;
			}

			float[] points = m_live2D_model.getTransformedPoints(drawDataIndex);

			float left   = m_live2D_model.getCanvasWidth();
			float right  = 0;
			float top    = m_live2D_model.getCanvasHeight();
			float bottom = 0;

			for(int j = 0 ; j < points.Length ; j += 2)
			{
				float x = points[j];
				float y = points[j+1];

				// Each chained assignment updates both the running extreme and the rectangle
				// field.
				if(x < left )	debug_rect[i].xMin  = left    = x;	// Min x
				if(x > right)	debug_rect[i].xMax  = right   = x;	// Max x
				if(y < top  )	debug_rect[i].yMin  = top     = y;	// Min y
				if(y > bottom)	debug_rect[i].yMax  = bottom  = y;	// Max y
			}
		}
	}

	// OnRenderObject 内で描画呼び出し
	private void DrawHitArea()
	{
		if(m_LineMaterial == null)
		{
			m_LineMaterial = CreateLineMaterial(Color.yellow);
		}

		GL.PushMatrix();
		GL.MultMatrix(m_draw_mat);
		m_LineMaterial.color = Color.yellow;
		m_LineMaterial.SetPass(0);
		for(int i = 0; i < debug_rect.Length; i++)
		{
			GL.Begin(GL.LINES);
			GL.Vertex(new Vector3(debug_rect[i].xMin, debug_rect[i].yMin, -5));
			GL.Vertex(new Vector3(debug_rect[i].xMax, debug_rect[i].yMin, -5));

			GL.Vertex(new Vector3(debug_rect[i].xMax, debug_rect[i].yMin, -5));
			GL.Vertex(new Vector3(debug_rect[i].xMax, debug_rect[i].yMax, -5));

			GL.Vertex(new Vector3(debug_rect[i].xMax, debug_rect[i].yMax, -5));
			GL.Vertex(new Vector3(debug_rect[i].xMin, debug_rect[i].yMax, -5));

			GL.Vertex(new Vector3(debug_rect[i].xMin, debug_rect[i].yMax, -5));
			GL.Vertex(new Vector3(debug_rect[i].xMin, debug_rect[i].yMin, -5));
			GL.End();
		}
		GL.PopMatrix();
	}

	// line material
	private Material CreateLineMaterial(Color color)
	{
		return new Material(
			"Shader \"Lines/Background\" { " +
			  "Properties { " +
			    "_Color (\"Main Color\", Color) = (" + color.r + "," + color.g + "," + color.b + "," + color.a + ") " +
			  "} SubShader { " +
			    "Pass { " +
				    "ZWrite on " +
				    "Blend SrcAlpha OneMinusSrcAlpha " +
				    "Colormask RGBA " +
				    "Lighting Off " +
				    "Offset 1, 1 " +
				    "Color[_Color] " +
			    "}" +
			  "}" +
			"}"
		);
	}

	//========================================
	// Jsonロード
	//========================================
	public void LoadJson(string _filename)
	{
		Debug.Log("LoadJson path : "+CFileManager.GetPath("live2d_model/"+_filename+"/header.json", false));

		Hashtable header_table = CFileManager.LoadJson("live2d_model/"+_filename+"/header.json", true);

		if(header_table != null)
		{
			m_physics = null;
			m_pose = null;

			// Physicsファイルロード
			LoadPhysicsJson(_filename);

			// テクスチャ情報ロード
			LoadTextureJson(_filename);

			// Poseファイルロード
			if(header_table.ContainsKey("live2d_pose_key"))
			{
				LoadPoseJson((string)header_table["live2d_pose_key"]);
			}

			// ニュートラルアクションリスト
			if(header_table.ContainsKey("default_idle_motion_key"))
			{
				SetNeutralAction((string)header_table["default_idle_motion_key"]);
			}

		}
	}

	// テストモデル専用
	public Hashtable LoadJsonData(string _filename)
	{
		string jsonText = LoadFileInString(_filename);		//文字列読み込み
		Hashtable json = CJsonmap.getData(jsonText);		//Json解析
		return json;
	}

	public void LoadTextureJson(string _filename)
	{
		Hashtable hashtable = CFileManager.LoadJson("live2d_model/"+_filename+"/texture.json", true);

		if(hashtable != null)
		{
			ArrayList texturelist = (ArrayList)hashtable["tex"];
			// Clears all four names first so slots from a previous model do not carry over.
			// Entries beyond four are ignored.
			Array.Clear(m_texture_name, 0, m_texture_name.Length);
			for(int i = 0; i < texturelist.Count && i < m_texture_name.Length; i++)
			{
				m_texture_name[i] = (string)texturelist[i];
			}
		}
	}

	public void LoadPoseJson(string _filename)
	{
		if(_filename == null) return;

		// Only IOException is caught; any other failure while parsing propagates.
		try
		{
			byte[] byt = CFileManager.LoadBytes("live2d_pose/"+_filename+"/pose.json", true, false);
			if(byt != null)
			{
				// L2DPose.load takes characters, so the bytes are decoded as UTF-8 into a char
				// array.
				char[] buf = Encoding.GetEncoding("UTF-8").GetString(byt,0,byt.Length).ToCharArray();
				m_pose = L2DPose.load(buf);
			}
		}
		catch(System.IO.IOException e){
			Debug.Log(e.StackTrace);
		}

	}

	public void LoadPhysicsJson(string _filename)
	{
		if(_filename == null) return;

		try
		{
			byte[] byt = CFileManager.LoadBytes("live2d_model/"+_filename+"/physics.json", true, false);
			if(byt != null)
			{
				char[] buf = Encoding.GetEncoding("UTF-8").GetString(byt,0,byt.Length).ToCharArray();
				m_physics = L2DPhysics.load(buf);
			}
		}
		catch(System.IO.IOException e){
			Debug.Log(e.StackTrace);
		}

	}

	// モーション実行中か取得
	public bool GetMotionPlaying()
	{
		return m_motion_playing;
	}

	// モーション連動口パクを停止するか
	public void SetMouthSilent(bool _flg)
	{
		m_silent = _flg;
	}

}
