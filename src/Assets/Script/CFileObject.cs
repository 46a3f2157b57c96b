/*
 * Tracks the load of one file through FILE_MODE states advanced in Update. MODE_START moves to
 * MODE_START_SET and starts the coroutine named "LoadData" with m_FileName. MODE_LOAD moves to
 * MODE_LOAD_SET, after which each frame polls m_Www until it reports done, sets MODE_COMPLETE and
 * removes this component. The getters expose the mode, the file name, the bundle, the byte buffer
 * and the WWW object to callers.
 */
using UnityEngine;

//  ファイルロード
public class CFileObject : MonoBehaviour {

    public enum FILE_TYPE
    {
        TYPE_ASSETS,        //  アセットファイル
        TYPE_WWW,           //  通常ファイル
        TYPE_BYTE,          //  バイトで取得
    }

    /// <summary>
    /// States advance START to START_SET, and LOAD to LOAD_SET to COMPLETE; STOP makes Update do
    /// nothing.
    /// </summary>
    public enum FILE_MODE
    {
        MODE_STOP,          //  ロード停止中
        MODE_START,         //  ロード開始
        MODE_START_SET,     //  ロード開始
        MODE_LOAD,          //  ロード開始
        MODE_LOAD_SET,      //  ロード開始
        MODE_COMPLETE,      //  ロードされた
    }

    FILE_MODE m_Mode;

    string m_FileName = string.Empty;

    AssetBundle m_Assets = null;

    WWW m_Www;

    byte[] m_Buff;

    public AssetBundleCreateRequest m_AssetBundleCreateRequest;

    // Use this for initialization
    void Start () {
        //  何もしない
	}
	
	// Update is called once per frame
	void Update ()
    {
        if ( m_Mode == FILE_MODE.MODE_STOP )
        {
            return;
        }

        //  初回呼びだし
        if (m_Mode == FILE_MODE.MODE_START)
        {
            //  開始フレームタグ
            m_Mode = FILE_MODE.MODE_START_SET;
            // The mode is changed before the coroutine starts so that the next frame does not
            // start it a second time.
            StartCoroutine("LoadData", m_FileName);
        }
        if (m_Mode == FILE_MODE.MODE_LOAD)
        {
            m_Mode = FILE_MODE.MODE_LOAD_SET;
        }

        //  ロードしてるか？
        if (m_Mode == FILE_MODE.MODE_LOAD_SET)
        {
            // Completion is detected only through m_Www; Destroy(this) removes this component at
            // the end of the frame but not its GameObject.
            if (m_Www != null && m_Www.isDone)
            {
                //  ロードが完了した
                m_Mode = FILE_MODE.MODE_COMPLETE;
                Destroy(this);
            }
        }
    }

    public bool GetComplete()
    {
        if (m_Mode == FILE_MODE.MODE_COMPLETE)
        {
            return true;
        }
        return false;
    }

    public string GetFileName()
    {
        return m_FileName;
    }

    public AssetBundle GetAssetBundle()
    {
        return m_Assets;
    }

    public byte[] GetByte()
    {
        return m_Buff;
    }

    public WWW GetWWW()
    {
        return m_Www;
    }

    /// <summary>
    /// Only drops the reference to the bundle; the bundle itself is not unloaded here.
    /// </summary>
    public void Kill()
    {
        m_Assets = null;
    }
}
