/*
 * Drives a sprite-sheet effect that the owning CAnimation steps by calling ProgressAnimation once
 * per frame. Load reads the effect hash with its frame list and loop count, plus image.json for
 * the sheet size and header.json. Each step advances the clock and shows the next frame once the
 * previous frame's time has elapsed. Subclasses supply the frame parsing through CreateData and
 * the drawing through ViewAnimation, using GetUVRect to find a frame's cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CAnimationTextureBase : CAnimationBase {

    protected UITexture m_UITexture;

    // 効果切替(何かしらの効果を付与)
    [SerializeField]
    protected TextAsset m_TextImage;
    [SerializeField]
    protected TextAsset m_TextHeader;
    [SerializeField]
    protected TextAsset m_TextEffect;

    protected struct stEffectData
    {
        public string type;
        public string file_name;
        public int uv_x;
        public int uv_y;
        public int uv_w;
        public int uv_h;
        public int restart_count;

        public stAnimationData[] animation_data;

        public override string ToString(){
            return "EffectData type " + type
                + " file_name " + file_name
                + " uv " + uv_x + " " + uv_y + " " + uv_w + " " + uv_h
                + " restart_count " + restart_count;

        }
    }
    protected stEffectData m_EffectData;

    protected struct stAnimationData
    {
        public int index;
        public string file_name;
        public int time;

        public override string ToString()
        {
            return ""+index + " " + time;
		}
	}
    protected CJsonParam.stUVData m_ImageData;

    protected struct stHeaderData
    {
        public string type;
        public string effect_key;

        public override string ToString() {
            return "hedaer " + type + " " + effect_key;
        }
    }
    protected stHeaderData m_HeaderData;

    private float m_CurrentDiffTime;
    private int m_CurrentIndex;

    private int m_WaitTime = 0;

    protected override void Start ()
    {
        base.Start ();

        m_UITexture = GetComponent<UITexture>();
    }

    public virtual void Load(string _path, Hashtable _ht)
    {
        LoadEffect(_ht);
        LoadImageJson(_path+"/image.json");
        LoadHeaderJson(_path+"/header.json");
    }

    protected void LoadImageJson(string _path)
    {
        Hashtable _ht = CFileManager.LoadJson(_path, true);
        string str = CJson.getString(_ht);
        m_ImageData = CJsonParam.GetUVData(str);
    }

    protected void LoadHeaderJson(string _path){
        Hashtable _ht = CFileManager.LoadJson(_path, true);
        if (_ht == null) {
            return;
        }
        m_HeaderData.type = (string)_ht["type"];
        m_HeaderData.effect_key = (string)_ht["effect_key"];
    }

    protected void LoadEffect(Hashtable _ht)
    {
        if (_ht == null) {
            Debug.LogWarning ("noting LoadEffect");
            return;
        }
        m_EffectData.type = (string)_ht["type"];
        m_EffectData.file_name = (string)_ht["fileName"];
        m_EffectData.uv_x = (int)_ht["UV_X"];
        m_EffectData.uv_y = (int)_ht["UV_Y"];
        m_EffectData.uv_w = (int)_ht["UV_W"];
        m_EffectData.uv_h = (int)_ht["UV_H"];
        m_EffectData.restart_count = (int)_ht["restartCount"];
        m_EffectData.animation_data = CreateArray( (ArrayList)_ht["data"] );
    }

    /// <summary>
    /// Returns true only once the frames and every restart are used up. A restart moves only the
    /// index back, so timing continues from the last frame shown. restart_count 2 plays the
    /// sequence three times.
    /// </summary>
    public bool ProgressAnimation()
    {
        TimeProgress();

        if(m_EffectData.animation_data == null ||
            m_CurrentIndex >= m_EffectData.animation_data.Length)
        {
            if (m_EffectData.restart_count > 0)
            {
                m_EffectData.restart_count--;
                m_CurrentIndex = 0;
                return false;
            }

            m_bAnimation = false;
            m_bEndAnimation = true;
            return true;
        }
        stAnimationData data = m_EffectData.animation_data[m_CurrentIndex];
        float diff = m_TimeProgress - m_CurrentDiffTime;
        // m_WaitTime starts at 0, so the first frame shows as soon as any time has passed; each
        // later frame waits for the previous frame's time.
        if( diff > m_WaitTime)
        {
            ViewAnimation(data);
            m_WaitTime = data.time;
            m_CurrentDiffTime = m_TimeProgress;
            m_CurrentIndex++;
        }
        return false;
    }

    protected virtual void ViewAnimation(stAnimationData _data){
    }

    private stAnimationData[] CreateArray(ArrayList _array)
    {
        List<stAnimationData> list = new List<stAnimationData>();
        if (_array != null) {

            foreach (Hashtable item in _array)
            {
                stAnimationData data = CreateData(item);
                list.Add (data);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// The base version returns a default frame; subclasses read their own fields from the
    /// hashtable.
    /// </summary>
    protected virtual stAnimationData CreateData(Hashtable ht)
    {
        return new stAnimationData();
    }

    /// <summary>
    /// The sheet is split into cells of the effect's UV size, counted row by row from the top, with
    /// y flipped because UV origin is at the bottom. Example: 512x256 sheet with 128x128 cells
    /// gives 4 columns and 2 rows; index 5 is column 1, row 0, UV (0.25, 0, 0.25, 0.5). The cell
    /// sizes must be non-zero for the integer divisions, and the column count must be non-zero for
    /// the modulo.
    /// </summary>
    protected Rect GetUVRect(int _index)
    {
        Rect uv = new Rect();

        int yoko = m_ImageData.uv_w / m_EffectData.uv_w;
        int tate = m_ImageData.uv_h / m_EffectData.uv_h;
        int x = _index % yoko;
        int y = (tate-1) - _index / yoko;

        uv.x = (float)(m_EffectData.uv_w * x)  / (float)m_ImageData.uv_w;
        uv.y = (float)(m_EffectData.uv_h * y)  / (float)m_ImageData.uv_h;
        uv.width = m_ImageData.uv_w==0 ? 0 : (float)m_EffectData.uv_w  / (float)m_ImageData.uv_w;
        uv.height = m_ImageData.uv_h==0 ? 0 : (float)m_EffectData.uv_h / (float)m_ImageData.uv_h;

        return uv;
    }
}
