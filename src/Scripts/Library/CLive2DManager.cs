/*
 * Singleton component that creates Live2D characters and tracks them under names chosen by the
 * caller. Instance builds a persistent object on first access. Init must then run before any
 * character exists, because it initialises the library and creates the "Live2DChara" object that
 * CLive2D.Start looks up. Each character is a "Live2D Model" prefab named "Base_"+name, whose
 * "Live2D_Base" child is renamed to the file name. m_live2d_namelist maps names to file names and
 * drives lookup, renaming and deletion. m_live2d holds the last CLive2D created or fetched.
 */
using UnityEngine;
using System;
using System.Collections;

using live2d;
using live2d.framework;

public class CLive2DManager : MonoBehaviour {

	protected GameObject m_live2d_root;
	protected GameObject m_live2d_chara;
	protected GameObject m_live2d_obj;
	/// <summary>
	/// MouthStop() and ModelDelete act on this, so they target whichever character was touched
	/// last.
	/// </summary>
	protected CLive2D m_live2d = new CLive2D();

	/// <summary>
	/// A single name marked as in use: SetName sets it, GetName compares against it, and DeleteName
	/// clears it.
	/// </summary>
	protected string m_name = null;
	protected int m_name_new = 0;
	protected int m_work_name_number;
	protected bool m_adv_flg;
	/// <summary>
	/// Increments with each creation and sets the new model's x offset.
	/// </summary>
	protected int m_count;          // 作成してる数
	
	/// <summary>
	/// Checked by GetLive2D before it falls back to a scene-wide Find.
	/// </summary>
	protected GameObject m_live2d_active = null;

	/// <summary>
	/// Character name to model file name, which is also the name of the renamed base child.
	/// </summary>
	private Hashtable m_live2d_namelist = new Hashtable();

	protected static CLive2DManager instance;
	/// <summary>
	/// DontDestroyOnLoad keeps the manager, and the character objects parented to it, alive across
	/// scene loads.
	/// </summary>
	public static CLive2DManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("CLive2DManager").AddComponent<CLive2DManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Start () {

	}
	
	void Update () {
	}

	/// <summary>
	/// Call once before creating characters; it also creates the UI root from Resources.
	/// </summary>
	public void Init()
	{
		Live2D.init();
		m_live2d_chara = (GameObject)Instantiate(Resources.Load("Live2D/Live2DChara"));
		m_live2d_chara.name = "Live2DChara";
		m_live2d_root = (GameObject)Instantiate(Resources.Load("Live2D/Live2D UIRoot"));
    }

	/// <summary>
	/// Disposes the library only after the shared objects are destroyed. Characters parented to the
	/// manager are destroyed along with it.
	/// </summary>
	public void OnDestroy()
	{
		if(m_live2d_chara != null)
		{
			Destroy(m_live2d_chara);
			m_live2d_chara = null;
		}

		if(m_live2d_root != null)
		{
			Destroy(m_live2d_root);
			m_live2d_root = null;
		}

		Live2D.dispose();
	}

	/// <summary>
	/// Returns null when the prefab cannot be loaded or has no CLive2D. In the second case the name
	/// is still recorded.
	/// </summary>
	public CLive2D CreateLive2D(string _name, string _filename)
	{
		//Live2Dプレハブの取得
		m_live2d_obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Live2D/Live2D Model"));
		
		if(m_live2d_obj == null)
		{
			Debug.Log("Live2DModel Not Found");
		}
		else
		{
			Debug.Log("# CreateLive2D");
			
			//Live2Dモデルを名前でわかりやすく
			m_live2d_obj.transform.parent = transform;
			m_live2d_obj.transform.name = "Base_"+_name;
			m_live2d_active = m_live2d_obj;

			if(_filename != null)
			{
				// The rename happens after Instantiate, so CLive2D.Awake has already found its
				// base by the old name. Its Start runs later and copies the new name onto its
				// plane.
				m_live2d_obj.transform.Find("Live2D_Base").name = _filename;
			}
			
			if(transform.childCount == 0){
				m_count = 1;
			}
			else {
				m_count++;
			}
			// Each model sits 20 units further along x. Starting from zero, the first is at 20 and
			// the third at 60.
			m_live2d_obj.transform.localPosition = new Vector3(20*m_count,0);
			
			//子供の中からCLive2Dを取る
			m_live2d = m_live2d_obj.GetComponentInChildren<CLive2D>();
			
			// Creating an existing name again simply overwrites its file name.
			if(m_live2d_namelist.ContainsKey(_name))
			{
				m_live2d_namelist[_name] = _filename;
			}
			else
			{
				m_live2d_namelist.Add(_name, _filename);
			}

			//nullじゃなかったら返す
			if(m_live2d != null)
			{
				return m_live2d;
			}
			//nullだったらエラー
			else {
				Debug.Log("CLive2D Not Found");
			}
		}

		return null;
	}

	// 上書き生成
	public void OverrideLive2D(GameObject _go, string _name, string _filename)
	{
		if(m_live2d_namelist.ContainsKey(_name))
		{
			//Live2Dモデルを名前でわかりやすく
			string filename     = (string)m_live2d_namelist[_name];
			Transform transform = _go.transform.Find(filename);

			transform.name = _filename;

			m_live2d_namelist[_name] = _filename;
		}
	}

	// 使えているNameを変更する用
	public void SetName(string _name)
	{
		m_name = _name;
	}

	// 使えているNameを削除する用
	public void DeleteName(string _name)
	{
		if(m_name == _name)
		{
			m_name = null;
		}
	}

	public bool GetName(string _name)
	{
		if(m_name == _name)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reuses the active object when its name matches and otherwise searches the scene. It creates
	/// a new character when none is found or the name is unregistered. Otherwise it makes the found
	/// object active and renames its base child if that child does not carry _filename yet.
	/// </summary>
	protected CLive2D GetLive2D(string _name, string _filename=null)
	{
		string objname = "Base_"+_name;

		GameObject base_obj;

		//オリジナルを優先する
		if(m_live2d_active == null || m_live2d_active.transform.name != objname)
		{
			base_obj = GameObject.Find(objname);
		}
		else
		{
			base_obj = m_live2d_active;
		}

		//もしなかったら作る
		if(base_obj == null || !m_live2d_namelist.ContainsKey(_name))
		{
			return CreateLive2D(_name, _filename);
		}
		else
		{
			//作った物をActiveにする
			m_live2d_active = base_obj;
			//ファイル名でGet
			Transform child = base_obj.transform.Find(_filename);
			//もしなかったら上書き
			if(child == null)
			{
				OverrideLive2D(base_obj, _name, _filename);
			}
			return base_obj.GetComponentInChildren<CLive2D>();
		}
	}

	// チェック用  ※ない場合は作らない
	protected CLive2D CheckLive2D(string _name)
	{
		string objname = "Base_"+_name;

		GameObject base_obj = GameObject.Find(objname);

		if(base_obj == null)
		{
			return null;
		}

		return base_obj.GetComponentInChildren<CLive2D>();
	}

	// 立ち絵削除
	public void DeleteLive2D(string _name)
	{
		if(m_live2d_namelist.ContainsKey(_name))
		{
			string filename = (string)m_live2d_namelist[_name];

			m_live2d_namelist.Remove(_name);

			GameObject base_obj = GameObject.Find(filename);

			if(base_obj != null)
			{
				GameObject deleteobj = base_obj.transform.parent.gameObject;
				if(deleteobj != null)
				{
					base_obj.GetComponent<CLive2D>().SetFade(0,0,0);
					Destroy(deleteobj);

					Debug.Log("# DeleteLive2D : "+filename);
				}
			}
		}
	}


	//暫定的に破壊不可オブジェクト以外を削除する
	public void DeleteAllLive2D()
	{
		// The keys are copied because DeleteLive2D removes entries. Removing from the Hashtable
		// while enumerating it directly would throw InvalidOperationException.
		foreach(string key in new ArrayList(m_live2d_namelist.Keys))
		{
			if(m_live2d_namelist[key] != null)
			{
				DeleteLive2D(key);
			}
		}
	}


	/// <summary>
	/// Destroys the Base_ objects but keeps their name entries in the map.
	/// </summary>
	public void DeleteAllLive2DObject()
	{
		foreach(string key in new ArrayList(m_live2d_namelist.Keys))
		{
			if(m_live2d_namelist[key] != null)
			{
				_DeleteLive2D(key);
			}
		}
	}

	private void _DeleteLive2D(string _name)
	{
		string objname = "Base_"+_name;

		GameObject base_obj = GameObject.Find(objname);

		Destroy(base_obj);
	}

	private bool _CheckLive2DModel(string _name)
	{
		for(int i = 0; i < m_live2d_namelist.Count; i++)
		{
			if((string)m_live2d_namelist[i] == _name)
			{
				return true;
			}
		}
		return false;
	}


	// モデルの解放
	protected void ModelDelete()
	{
		m_live2d.Delete();
	}


	// モーション停止
	public void MouthStop()
	{
		if(m_live2d != null)
		{
			m_live2d.MotionStop_Mouth();
		}
	}

	/// <summary>
	/// Goes through GetLive2D, so the character also becomes the active one and the new m_live2d.
	/// </summary>
	public void MouthStop(string _name)
	{
		if(m_live2d_namelist.ContainsKey(_name))
		{
			string l2d_filename = (string)m_live2d_namelist[_name];

			m_live2d = GetLive2D(_name, l2d_filename);

			if(m_live2d != null)
			{
				m_live2d.MotionStop_Mouth();
			}
		}
	}


	// モーション再生
	public void MouthStart(string _name)
	{
		if(m_live2d_namelist.ContainsKey(_name))
		{
			string l2d_filename = (string)m_live2d_namelist[_name];

			m_live2d = GetLive2D(_name, l2d_filename);

			if(m_live2d != null)
			{
				m_live2d.MotionStart_Mouth();
			}
		}
	}

	/// <summary>
	/// Moves the character root under _parent, keeping its local position, and puts it and its
	/// first child on the UI layer at a scale of 2.2.
	/// </summary>
	public void SetParent(Transform _parent)
	{
		Vector3 localpos = m_live2d_chara.transform.localPosition;
		m_live2d_chara.transform.parent = _parent;
		m_live2d_chara.layer = LayerMask.NameToLayer("UI");
		m_live2d_chara.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
		m_live2d_chara.transform.localPosition = localpos;
		m_live2d_chara.transform.localScale = new Vector3(2.2f,2.2f);

		//下記の処置を行わないと画像が表示されない場合があった

		m_live2d_chara.SetActive(false);
		m_live2d_chara.SetActive(true);
	}
}
