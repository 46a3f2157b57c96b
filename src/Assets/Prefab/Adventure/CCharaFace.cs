/*
 * Shows one adventure character as a base image with animated eye and mouth patterns, drawn by a
 * separate camera rig into a render texture that the multi UITexture displays and that is moved,
 * scaled and faded. Set renderObject first, then Create with the face table, then baseTexture,
 * because those later steps use the sprites, camera and atlas that the earlier ones set up.
 * SetFace, Speak and SpeakEnd drive the eye and mouth through coroutines that share
 * _SetSpriteName. Update blends alpha, scale and position from their start values to their end
 * values, and GetCommand writes the current state back out as a CHARA command.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCharaFace : CScriptTransform
{
	private UISprite m_Base;
	private UISprite m_Pattern_Eye;
	private UISprite m_Pattern_Mouth;
	private IEnumerator m_EyeCoroutine;
	private IEnumerator m_MouthCoroutine;
	private UITexture m_MultiTex;
	private CScriptParserStruct.sCommandCHARA m_Chara;
	private Hashtable m_texidx;
	private Texture2D[] m_texlist;
	private Hashtable m_Hash;
	private CScriptParserStruct.eSpace m_space;
	
	public RenderTexture m_Render_Tex;
	public Transform m_Space;
	public Transform m_RenderObject;
	private Camera m_camera;
	
	/// <summary>
	/// Counts created render rigs so each one gets its own vertical offset; CountInit restarts the
	/// sequence from 0.
	/// </summary>
	private static int m_count = 0;
	public static void CountInit()
	{
		m_count = 0;
	}
	
	private string _filename;
	/// <summary>
	/// Empty strings are ignored, so the last non-empty value is kept and written by GetCommand.
	/// </summary>
	public string filename
	{
		get {return _filename;}
		set
		{
			if(value != string.Empty)
			{
				_filename = value;
			}
		}
	}
	
	private void Awake()
	{
		m_facename = string.Empty;
		_filename = string.Empty;
		m_MultiTex = transform.Find("space/multi").GetComponent<UITexture>();
		m_Space = transform.Find("space");
		m_space = CScriptParserStruct.eSpace.None;
		Init();
		m_Render_Tex = null;
		m_EyeCoroutine = null;
		m_MouthCoroutine = null;
	}
	
	/// <summary>
	/// Locates the base, eye and mouth sprites and the camera inside the rig, then places the rig's
	/// Render node at y = 0, 4100, 8200… in creation order so that the rigs do not overlap.
	/// </summary>
	public GameObject renderObject
	{
		set
		{
			m_RenderObject = value.transform;
			m_Base = m_RenderObject.Find("Render/Camera/Anchor/Panel/base").GetComponent<UISprite>();
			m_Pattern_Eye = m_RenderObject.Find("Render/Camera/Anchor/Panel/eye").GetComponent<UISprite>();
			m_Pattern_Mouth = m_RenderObject.Find("Render/Camera/Anchor/Panel/mouth").GetComponent<UISprite>();
			m_camera = m_RenderObject.Find("Render/Camera").GetComponent<Camera>();
			Transform rendertrans = m_RenderObject.Find("Render");
			Vector3 pos = rendertrans.localPosition;
			pos.y = (m_count++) * 4100;
			rendertrans.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Releases everything this face created: the base texture, the pattern sprites, each loaded
	/// pattern texture, the render texture and the separate render rig.
	/// </summary>
	void OnDestroy()
	{
		if(m_Base != null)
		{
			m_Base.enabled = false;
			if(m_Base.material.mainTexture != null)
			{
				Destroy(m_Base.material.mainTexture);
			}
			Destroy(m_Base);
		}
		if(m_Pattern_Eye != null)
		{
			m_Pattern_Eye.enabled = false;
			Destroy(m_Pattern_Eye);
		}
		if(m_Pattern_Mouth != null)
		{
			m_Pattern_Mouth.enabled = false;
			Destroy(m_Pattern_Mouth);
		}
		if(m_texlist != null)
		{
			foreach(Texture2D tex in m_texlist)
			{
				Destroy(tex);
			}
		}
		if(m_Render_Tex != null)
		{
			Destroy(m_Render_Tex);
		}
		parent = null;
		if(m_RenderObject != null)
		{
			Destroy(m_RenderObject.gameObject);
		}
	}
	
	/// <summary>
	/// Builds a one-sprite atlas covering the whole texture, with its own CharaBase material
	/// instance. The render texture is only recreated when its size differs from the texture's. For
	/// example, going from 512x1024 to 512x1024 keeps it, while 600x1024 replaces it. The camera
	/// then renders into it, the multi texture shows it, and the camera script gets the same screen
	/// size.
	/// </summary>
	public Texture2D baseTexture
	{
		set
		{
			if(m_Base.material != null && m_Base.material.mainTexture != null)
			{
				Destroy(m_Base.material.mainTexture);
			}
			List<UISpriteData> spriteList = new List<UISpriteData>();
			m_Base.gameObject.AddComponent<UIAtlas>();
			UIAtlas atlas = m_Base.GetComponent<UIAtlas>();
			UISpriteData sprite = new UISpriteData();
			sprite.name = "sprite";
			sprite.x = 0;
			sprite.y = 0;
			sprite.width = value.width;
			sprite.height = value.height;
			spriteList.Add(sprite);
			atlas.spriteMaterial = Instantiate(Resources.Load("Prefab/Adventure/CharaBase")) as Material;
			atlas.spriteList = spriteList;
			m_Base.atlas = atlas;
			m_Base.spriteName = "sprite";
			m_Base.material.mainTexture = value;
			m_Base.material.mainTextureOffset = new Vector2();
			m_Base.width = m_Base.material.mainTexture.width;
			m_Base.height = m_Base.material.mainTexture.height;
			m_Base.transform.localPosition = new Vector3(0,0,0);
			if(m_Render_Tex != null)
			{
				if(m_Render_Tex.width != value.width || m_Render_Tex.height != value.height)
				{
					Destroy(m_Render_Tex);
					m_Render_Tex = new RenderTexture(value.width, value.height, 24);
				}
			}
			else
			{
				m_Render_Tex = new RenderTexture(value.width, value.height, 24);
			}
			m_Render_Tex.filterMode = FilterMode.Bilinear;
			m_Render_Tex.wrapMode = TextureWrapMode.Clamp;
			m_camera.targetTexture = m_Render_Tex;
			m_MultiTex.mainTexture = m_Render_Tex;
			m_MultiTex.width = m_Base.material.mainTexture.width;
			m_MultiTex.height = m_Base.material.mainTexture.height;
			CScriptCharaCamera cam = m_RenderObject.GetComponent<CScriptCharaCamera>();
			cam.scr_width = m_Render_Tex.width;
			cam.scr_height = m_Render_Tex.height;
		}
	}
	
	public string charaname
	{
		set {gameObject.name = value;}
	}
	
	/// <summary>
	/// Assigning transform.parent keeps the world transform, so the local position, rotation and
	/// scale are saved and restored to keep the face's layout values.
	/// </summary>
	public Transform parent
	{
		set
		{
			Vector3 pos = transform.localPosition;
			Quaternion rot = transform.localRotation;
			Vector3 scale = transform.localScale;
			transform.parent = value;
			transform.localPosition = pos;
			transform.localRotation = rot;
			transform.localScale = scale;
		}
	}
	
	/// <summary>
	/// Adds one sprite per animation frame, named key plus a two-digit index, such as smile00. Each
	/// frame's cell is found in a grid whose column count is texture width / UV_W. For example,
	/// width 512, UV_W 128 and index 5 give 4 columns, so x = UV_X + 128 and y = UV_Y + UV_H.
	/// </summary>
	private void CreateSprite(ref List<UISpriteData> spriteList, string _key, int _count, string _hashKey)
	{
		Hashtable hash = (Hashtable)m_Hash[_key];
		Hashtable hashdata = (Hashtable)hash[_hashKey];
		// A face without this part still gets a zero-size sprite named key00, so that frame 0 can
		// be looked up by name.
		if(hashdata == null)
		{
			UISpriteData sprite = new UISpriteData();
			sprite.name = "" + _key + 0.ToString("D2");
			sprite.x = 0;
			sprite.y = 0;
			sprite.width = 0;
			sprite.height = 0;
			spriteList.Add(sprite);
		}
		else
		{
			int texnum = GetTextureNumber(_key, m_Hash, _hashKey);
			if(texnum != -1)
			{
				int width = m_texlist[texnum].width;
				int x = (int)hashdata["UV_X"];
				int y = (int)hashdata["UV_Y"];
				int cell_width = (int)hashdata["UV_W"];
				int cell_height = (int)hashdata["UV_H"];
				int cell_count = width / (int)hashdata["UV_W"];
				ArrayList list = (ArrayList)hashdata["data"];
				for(int i = 0; i < list.Count; i++)
				{
					UISpriteData sprite = new UISpriteData();
					sprite.name = "" + _key + i.ToString("D2");
					Hashtable hashsub = (Hashtable)list[i];
					int idx = (int)hashsub["index"];
					sprite.x = x + ((idx % cell_count) * cell_width);
					sprite.y = y + ((idx / cell_count) * cell_height);
					sprite.width = cell_width;
					sprite.height = cell_height;
					spriteList.Add(sprite);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the m_texlist index of the file used by this face part, 0 when the face has no entry
	/// for the part, and -1 when the face is not in the table.
	/// </summary>
	private int GetTextureNumber(string _face, Hashtable _hash, string _hashkey)
	{
		int i = 0;
		foreach(string key in _hash.Keys)
		{
			if(key == _face)
			{
				Hashtable hash = (Hashtable)((Hashtable)_hash[key])[_hashkey];
				if(hash == null)
				{
					return 0;
				}
				string fileName = (string)hash["fileName"];
				int num = (int)m_texidx[fileName];
				return num;
			}
			i++;
		}
		return -1;
	}
	
	/// <summary>
	/// Shows frame _count of a face part and reports that frame's duration in milliseconds plus the
	/// frame count. Both stay 5000 when the face is unknown or has no data for the part. The
	/// coroutines treat 5000 as their "no data" value.
	/// </summary>
	private void _SetSpriteName(ref UISprite _sprite, string _facename, string _hashKey, int _count, out int _time, out int _index)
	{
		_time = 5000;
		_index = 5000;
		int texnum = GetTextureNumber(_facename, m_Hash, _hashKey);
		if(texnum == -1)
		{
			return;
		}
		Texture2D tex = m_texlist[texnum];
		_sprite.material.mainTexture = tex;
		_sprite.material.mainTextureOffset = new Vector2();
		_sprite.spriteName = _facename + _count.ToString("D2");
		UISpriteData data = _sprite.GetAtlasSprite();
		_sprite.width = data.width;
		_sprite.height = data.height;
		// Turning the sprite off and on again makes it pick up the new texture, sprite and size.
		_sprite.enabled = false;
		_sprite.enabled = true;
		Hashtable hashdata = (Hashtable)m_Hash[_facename];
		if(hashdata != null)
		{
			Hashtable hash = (Hashtable)hashdata[_hashKey];
			if(hash != null)
			{
				float cell_width = (int)hash["UV_W"];
				float cell_height = (int)hash["UV_H"];
				int posX = (int)hash["posX"];
				int posY = (int)hash["posY"];
				_sprite.transform.localPosition = new Vector3();
				// Data y grows downward, so posY is negated to fit Unity's upward y axis.
				_sprite.transform.localPosition += new Vector3(posX, (-posY) - 0.01f, 0);
				
				ArrayList list = (ArrayList)hash["data"];
				if(_count < list.Count)
				{
					Hashtable hashsub = (Hashtable)list[_count];
					_time = (int)hashsub["time"];
				}
				_index = list.Count;
			}
		}
	}
	
	/// <summary>
	/// Loops for as long as it runs, waiting each frame's time. For example, three frames lasting
	/// 3000, 100 and 100 ms cycle 0,1,2,0…
	/// </summary>
	private IEnumerator EyeAnimation(string _facename)
	{
		int cnt = 0;
		while(true)
		{
			int _time, _index;
			_SetSpriteName(ref m_Pattern_Eye, _facename, "eyeData", cnt, out _time, out _index);
			yield return new WaitForSeconds((float)_time / 1000);
			cnt = (cnt + 1) % _index;
		}
	}
	
	/// <summary>
	/// Plays the mouth frames once and stops when the counter wraps to 0. For example, four frames
	/// play 0–3 and then end. With no data (_index 5000) it ends after a single 5 s wait.
	/// </summary>
	private IEnumerator MouthAnimation(string _facename)
	{
		int cnt = 0;
		do
		{
			int _time, _index;
			_SetSpriteName(ref m_Pattern_Mouth, _facename, "mouthData", cnt, out _time, out _index);
			yield return new WaitForSeconds((float)_time / 1000);
			cnt = _index == 5000 ? 0 : (cnt + 1) % _index;
		} while (cnt != 0);
	}
	
	private string m_facename;
	/// <summary>
	/// Stops both animations before switching. An empty name hides the eye and mouth. Any other
	/// name starts the endless eye loop and shows mouth frame 0.
	/// </summary>
	public void SetFace(string _facename)
	{
		if(m_MouthCoroutine != null)
		{
			StopCoroutine(m_MouthCoroutine);
			m_MouthCoroutine = null;
		}
		if(m_EyeCoroutine != null)
		{
			StopCoroutine(m_EyeCoroutine);
			m_EyeCoroutine = null;
		}
		m_facename = _facename;
		if(_facename == string.Empty)
		{
			if(m_Pattern_Eye != null)
			{
				m_Pattern_Eye.enabled = false;
			}
			if(m_Pattern_Mouth != null)
			{
				m_Pattern_Mouth.enabled = false;
			}
		}
		else
		{
			if(m_Pattern_Eye != null)
			{
				m_EyeCoroutine = EyeAnimation(_facename);
				StartCoroutine(m_EyeCoroutine);
			}
			if(m_Pattern_Eye != null)
			{
				int _time, _index;
				_SetSpriteName(ref m_Pattern_Mouth, _facename, "mouthData", 0, out _time, out _index);
			}
		}
	}
	
	/// <summary>
	/// Restarts the single pass of the mouth animation for the current face.
	/// </summary>
	public void Speak()
	{
		if(m_MouthCoroutine != null)
		{
			StopCoroutine(m_MouthCoroutine);
			m_MouthCoroutine = null;
		}
		if(m_Pattern_Mouth != null)
		{
			m_MouthCoroutine = MouthAnimation(m_facename);
			StartCoroutine(m_MouthCoroutine);
		}
	}
	
	/// <summary>
	/// The first lookup only finds the frame count. The second shows the last frame. For example,
	/// with 4 frames the mouth ends on sprite xx03.
	/// </summary>
	public void SpeakEnd()
	{
		if(m_MouthCoroutine != null)
		{
			StopCoroutine(m_MouthCoroutine);
			m_MouthCoroutine = null;
		}
		if(m_Pattern_Eye != null)
		{
			int _time, _index;
			_SetSpriteName(ref m_Pattern_Mouth, m_facename, "mouthData", 0, out _time, out _index);
			if(_index != 5000)
			{
				_SetSpriteName(ref m_Pattern_Mouth, m_facename, "mouthData", _index - 1, out _time, out _index);
			}
		}
	}
	
	//=================================================================================
	//キャラクター生成
	//=================================================================================
	public void Create(CScriptParserStruct.sCommandCHARA _charadata, Hashtable _hash, CScriptDirectory _dir)
	{
		m_Hash = _hash;
		m_Chara = _charadata;
		m_texidx = new Hashtable();
		ArrayList texlist = new ArrayList();
		foreach(string facename in _hash.Keys)
		{
			Hashtable faceinfo = (Hashtable)_hash[facename];
			Hashtable list = (Hashtable)faceinfo["eyeData"];
			if(list != null)
			{
				bool isSame = false;
				string name = (string)list["fileName"];
				for(int i = 0; i < texlist.Count; i++)
				{
					if(name.CompareTo((string)texlist[i]) == 0)
					{
						isSame = true;
						break;
					}
				}
				if(isSame == false)
				{
					m_texidx[name] = texlist.Count;
					texlist.Add(name);
				}
			}
			list = (Hashtable)faceinfo["mouthData"];
			if(list != null)
			{
				bool isSame = false;
				string name = (string)list["fileName"];
				for(int i = 0; i < texlist.Count; i++)
				{
					if(name.CompareTo((string)texlist[i]) == 0)
					{
						isSame = true;
						break;
					}
				}
				if(isSame == false)
				{
					m_texidx[name] = texlist.Count;
					texlist.Add(name);
				}
			}
		}
		{
			m_texlist = new Texture2D[texlist.Count];
			for(int i = 0; i < texlist.Count; i++)
			{
				m_texlist[i] = CScriptResource.LoadCHARA_Pattern(_dir, _charadata.common.filename, (string)texlist[i]);
			}
		}
		
		List<UISpriteData> spriteListEye = new List<UISpriteData>();
		List<UISpriteData> spriteListMouth = new List<UISpriteData>();
		
		int count = 0;
		// Iterates the same unchanged Hashtable as above, so the keys come in the same order for
		// the eye and mouth atlases.
		foreach(string facename in _hash.Keys)
		{
			CreateSprite(ref spriteListEye, facename, count, "eyeData");
			CreateSprite(ref spriteListMouth, facename, count, "mouthData");
			count++;
		}
		// Each atlas gets its own CharaFace material instance, so the eye and mouth can hold
		// different textures.
		m_Pattern_Eye.gameObject.AddComponent<UIAtlas>();
		UIAtlas eyeatlas = m_Pattern_Eye.GetComponent<UIAtlas>();
		eyeatlas.spriteMaterial = Instantiate(Resources.Load("Prefab/Adventure/CharaFace")) as Material;
		eyeatlas.spriteList = spriteListEye;
		m_Pattern_Eye.atlas = eyeatlas;
		m_Pattern_Mouth.gameObject.AddComponent<UIAtlas>();
		UIAtlas mouthatlas = m_Pattern_Mouth.GetComponent<UIAtlas>();
		mouthatlas.spriteMaterial = Instantiate(Resources.Load("Prefab/Adventure/CharaFace")) as Material;
		mouthatlas.spriteList = spriteListMouth;
		m_Pattern_Mouth.atlas = mouthatlas;
	}
	
	public void SetSpace(CScriptParserStruct.eSpace _space)
	{
		m_space = _space;
		UpdateSpace();
	}

	/// <summary>
	/// The base class stores the values, and the start alpha is applied at once.
	/// </summary>
	public void SetAlpha(float _alpha, float _endAlpha, bool _iscreate)
	{
		base.SetAlpha(_alpha, _endAlpha, _iscreate);
		SetAlpha(m_alpha);
	}

	/// <summary>
	/// Script coordinates start at the top-left of the virtual screen with y pointing down. For
	/// example, (100, 50) becomes (-VirtualWidth/2 + 100, VirtualHeightDefault/2 - 50).
	/// </summary>
	private void SetPosition(Vector3 _vec)
	{
		transform.localPosition = new Vector3(-(CScreen.VirtualWidth/2), CScreen.VirtualHeightDefault/2);
		transform.localPosition += new Vector3(_vec.x, -_vec.y, 0);
	}
	
	public void SetStartPosition(Vector3 _startPos, Vector3 _endPos)
	{
		base.SetStartPosition(_startPos, _endPos);
		SetPosition(m_startPos);
	}
	
	public void SetPosition(int _posX, int _posY, int _endX, int _endY, bool _iscreate)
	{
		base.SetPosition(_posX, _posY, _endX, _endY, _iscreate);
		SetPosition(m_startPos);
	}
	
	public void SetScale(float _scale, float _endScale, bool _iscreate)
	{
		base.SetScale(_scale, _endScale, _iscreate);
		SetScale(m_scale);
	}

	private void SetAlpha(float _alpha)
	{
		Color color = m_MultiTex.color;
		color.a = _alpha;
		m_MultiTex.color = color;
	}

	private void SetScale(float _scale)
	{
		m_MultiTex.transform.localScale = new Vector3(_scale, _scale);
		UpdateSpace();
	}

	/// <summary>
	/// Puts the space node on a horizontal slot: 180 units left or right of the middle, or the
	/// middle itself. When a base texture exists, it also shifts left by half its scaled width to
	/// centre the image. For example, width 400 at scale 1.5 shifts 300. None leaves x at 0.
	/// </summary>
	private void UpdateSpace()
	{
		float x=0, y=0;
		if(m_space == CScriptParserStruct.eSpace.Left)		{x = ((CScreen.VirtualWidth/2) - 180);}
		if(m_space == CScriptParserStruct.eSpace.Center)	{x = (CScreen.VirtualWidth/2);}
		if(m_space == CScriptParserStruct.eSpace.Right)		{x = ((CScreen.VirtualWidth/2) + 180);}
		if(m_space != CScriptParserStruct.eSpace.None && m_Base.mainTexture != null)
		{
			x -= (m_Base.width / 2) * m_MultiTex.transform.localScale.x;
		}
		m_Space.transform.localPosition = new Vector3(x, y);
	}

	/// <summary>
	/// Blends linearly by m_time / m_endTime, clamped at the end. An end time of 0 jumps straight
	/// to the end values and avoids dividing by zero.
	/// </summary>
	void Update()
	{
		float t = CScript.deltaTime;
		m_time += t;
		if(m_time >= m_endTime)
		{
			m_time = m_endTime;
		}
		if(m_endTime == 0)
		{
			SetAlpha(m_endAlpha);
			SetScale(m_endScale);
			SetPosition(m_endPos);
		}
		else
		{
			float ratio = m_time / m_endTime;
			float _alpha = m_alpha + (m_endAlpha - m_alpha) * (ratio);
			float _scale = m_scale + (m_endScale - m_scale) * (ratio);
			SetAlpha(_alpha);
			SetScale(_scale);
			SetPosition(new Vector3(	m_startPos.x + (m_endPos.x - m_startPos.x) * (ratio),
										m_startPos.y + (m_endPos.y - m_startPos.y) * (ratio),
										m_startPos.z + (m_endPos.z - m_startPos.z) * (ratio)));
		}
		UpdateSpace();
	}

	/// <summary>
	/// Relies on the clamp in Update setting m_time exactly to m_endTime.
	/// </summary>
	public bool IsAnimationEnd()
	{
		return (m_time == m_endTime);
	}
	
	public void ADVErrorPopup(string _text)
	{
	}

	public void OnPopupPress(CPopup popup, int index)
	{
	}

	/// <summary>
	/// Writes time=0 together with the start and end values, so a replayed command jumps straight
	/// to the end state. face is written only when set, and space only when it is not None.
	/// </summary>
	public string GetCommand()
	{
		string text;
		
		text = "CHARA(name=" + name
		+ ",filename=" + _filename + ",posX=" + (int)m_startPos.x + ",posY=" + (int)m_startPos.y + ",endX=" + (int)m_endPos.x + ",endY=" + (int)m_endPos.y + ",scale=" + m_scale + ",endScale=" + m_endScale + ",alpha=" + m_alpha + ",endAlpha=" + m_endAlpha + ",time=" + 0;
		if(m_facename != string.Empty)
		{
			text += ",face=";
			text += m_facename;
		}
		switch(m_space)
		{
		case CScriptParserStruct.eSpace.Center: text += ",space=center"; break;
		case CScriptParserStruct.eSpace.Right: text += ",space=right"; break;
		case CScriptParserStruct.eSpace.Left: text += ",space=left"; break;
		}
		text += ")";
		
		return text;
	}
}
