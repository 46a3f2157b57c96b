/*
 * Drives a shared header bar by applying per-scene settings (title bar or text label, and a kind
 * for each of the left and right buttons) to its child objects. The settings live in the Inspector
 * array m_HedarList and are found by scene name. Every SetData overload either finds or builds a
 * stHeaderParam and passes it to SetData(stHeaderParam), which is the one place that shows, hides
 * and paints the header. A button kind is stored by giving the button a sprite name from
 * m_ButtonNormalArray at the enum's index, and GetButton reverses this by matching that sprite
 * name back to an index.
 */
using UnityEngine;

public class CCommonHeader : MonoBehaviour
{
    [System.Serializable]
    public struct stHeaderParam
    {
        public string m_SceneName;      //  シーン名
        public bool m_bUseTitle;        //  タイトルを使っているか？
        public eBUTTON m_ButtonLeft;    //  左ボタン
        public eBUTTON m_ButtonRight;   //  右ボタン
        public string m_Label;          //  ラベル

        //  文字列で返す
        public override string ToString()
        {
            return "scene name [" + m_SceneName + "] use_title [" + m_bUseTitle + "] button [" + m_ButtonLeft + "," + m_ButtonRight + "] label [" + m_Label + "]";
        }
    };

    /// <summary>
    /// Entries are searched in order by m_SceneName, so when two entries share a scene name only
    /// the first is ever used.
    /// </summary>
    public stHeaderParam[] m_HedarList;

    /// <summary>
    /// Each member's numeric value is an index into m_ButtonNormalArray and m_ButtonHoverArray, so
    /// those arrays must follow this order and be long enough for every value used.
    /// </summary>
    public enum eBUTTON
    {
        NONE = 0,
        REMOVE,             //  はずす
        DELETE,             //  削除
        ALBUM,              //  アルバム
        MY_PAGE,            //  マイページ
        VOLUME,             //  音量
        SAVE,               //　上書き保存
    };



    /// <summary>
    /// Written only by SetData(stHeaderParam) and read back by IsActive().
    /// </summary>
    bool m_bActive = false;

    [SerializeField]
    GameObject m_Panel = null;  //  パネル

    [SerializeField]
    GameObject m_TitleBar = null;     //  タイトルバー

    [SerializeField]
    UILabel m_Label = null;   //  テキミルテキスト

    [SerializeField]
    GameObject m_ButtonLeft = null;

    [SerializeField]
    GameObject m_ButtonRight = null;

    [SerializeField]
    string[] m_ButtonNormalArray = null;      //  ボタン画像

    [SerializeField]
    string[] m_ButtonHoverArray = null;      //  ボタン画像
        
    [SerializeField]
    float m_BGHeight = 90.0f;     //  背景の高さ


    // Use this for initialization
    void Start ()
    {
        // The header stays hidden from the start until some SetData call shows it.
        m_Panel.SetActive(false);
	}

    //  指定シーン名のデータを返す
    public stHeaderParam GetData(string _scene_name)
    {
        // When no entry matches, a default struct is returned: label and scene name null, title
        // flag false and both buttons NONE.
        foreach (var v in m_HedarList)
        {
            if (_scene_name == v.m_SceneName)
            {
                return v;
            }
        }
        //  ここに来たら指定されたシーン名がIspector上に無い
        Debug.Log("Warning: CCommonHeader GetData noting");
        stHeaderParam param = new stHeaderParam();
        return param;
    }

    //  指定条件に応じてパラメータ設定
    public bool SetData(string _scene_name)
    {
        foreach (var v in m_HedarList)
        {
            if (_scene_name == v.m_SceneName)
            {
                SetData(v);
                return true;
            }
        }

        //  ここに来たら指定されたシーン名がIspector上に無い
        Debug.Log("Warning: CCommonHeader SetData noting");
        // The fallback carries only the scene name, so IsActive(param) is false and the header is
        // hidden; the false return tells the caller the scene had no entry.
        CCommonHeader.stHeaderParam param = new CCommonHeader.stHeaderParam();
        param.m_SceneName = _scene_name;
        SetData(param);

        return false;
    }

    //  パラメータ設定
    public void SetData(stHeaderParam _param)
    {
        // The header can be shown only while one of these six scenes is loaded; in any other scene
        // it is hidden whatever the param says.
        string scene_name = Application.loadedLevelName;
        if (scene_name == "VolumeSetting" ||
            scene_name == "TextSpeedSetting" ||
            scene_name == "ConfigAdv" ||
            scene_name == "TakeOverInput" ||
            scene_name == "ProfileDetail" ||
            scene_name == "HelpFaq")
        {
            m_bActive = IsActive(_param);
        }
        else
        {
            m_bActive = false;
        }
        // The root object and the panel are switched together, so the panel's state always matches
        // m_bActive after this call.
        this.gameObject.SetActive(m_bActive);
        m_Panel.SetActive(m_bActive);

        //  表示・非表示
        m_TitleBar.SetActive(_param.m_bUseTitle);
        m_Label.gameObject.SetActive(!_param.m_bUseTitle);
        m_Label.text = _param.m_Label;

        // A label of 15 or more characters is cut to its first 13 plus an ellipsis, so a
        // 20-character label becomes 14 characters while a 14-character label is kept whole.
        if (m_Label.text.Length >= 15)
        {
            m_Label.text = m_Label.text.Substring(0, 13);
            m_Label.text += "…";
        }

        //  ボタン類を設定
        eBUTTON[] button = new eBUTTON[2]{ _param.m_ButtonLeft, _param.m_ButtonRight };
        GameObject[] obj_button = new GameObject[2] { m_ButtonLeft, m_ButtonRight };
        for ( int i = 0 ; i < obj_button.Length ; i++ )
        {
            var v = obj_button[i];
            int num = (int)button[i];
            bool flag = false;
            if (button[i] != eBUTTON.NONE )
            {
                UIButton btn = v.GetComponent<UIButton>();
                // Normal and hover both use the normal image; only the pressed state uses the
                // hover image.
                btn.normalSprite = m_ButtonNormalArray[num];
                btn.hoverSprite = m_ButtonNormalArray[num];
                btn.pressedSprite = m_ButtonHoverArray[num];
                flag = true;
            }
            // A NONE kind hides that button and leaves its sprites unchanged.
            v.SetActive(flag);
        }
    }

    //  ラベル文字を設定
    public void SetHeaderString(string _param)
    {
        // Changes the text only: no truncation and no change to visibility.
        m_Label.text = _param;
    }

    //  文字列を定義して表示
    public void SetData(eBUTTON _button, string _title)
    {
        // Only the left button is set, the right stays NONE, and since the title flag is false the
        // label is shown instead of the title bar.
        stHeaderParam param = new stHeaderParam();
        param.m_ButtonLeft = _button;
        param.m_Label = _title;

        SetData(param);
    }

    //  ボタンとタイトル指定
    public void SetDataRight(eBUTTON _left_button, eBUTTON _right_button, string _title)
    {
        stHeaderParam param = new stHeaderParam();
        param.m_ButtonLeft = _left_button;
        param.m_ButtonRight = _right_button;
        param.m_Label = _title;

        SetData(param);
    }

    //  高さを取得
    public float GetHeight()
    {
        return m_BGHeight;
    }

    /// <summary>
    /// Because SetData writes normalSprite from m_ButtonNormalArray, the first index whose name
    /// matches is the kind that was applied. With no UIButton or no match, it logs a warning and
    /// returns NONE.
    /// </summary>
    public eBUTTON GetButton( GameObject _obj )
    {
        UIButton btn = _obj.GetComponent<UIButton>();
        if (btn != null)
        {
            for( int i = 0 ; i < m_ButtonNormalArray.Length ; i++ )
            {
                var v = m_ButtonNormalArray[i];
                if (btn.normalSprite == v)
                {
                    return (eBUTTON)i;
                }
            }
        }
        Debug.LogWarning("CCommonHeader GetButton Warning");
        return eBUTTON.NONE;
    }

    //  表示しているか？
    public bool IsActive()
    {
        return m_bActive;
    }

    /// <summary>
    /// The header is needed unless all three hold: no title bar, both buttons NONE, and a null or
    /// empty label.
    /// </summary>
    public bool IsActive(stHeaderParam _param)
    {
        if (_param.m_bUseTitle == false)
        {
            if (_param.m_ButtonLeft == eBUTTON.NONE &&
                _param.m_ButtonRight == eBUTTON.NONE )
            {
                if (_param.m_Label == string.Empty || _param.m_Label == null )
                {
                    return false;
                }
            }
        }
        return true;
    }
}
