/*
 * Shows item counts inside one of two digit layouts, a 2-digit object or a 3-digit object, chosen
 * by a game key. SetUseItemObject picks the layout and must run before GetItem, which forwards to
 * the CCommonItemConnect under that layout. Panel handling comes from CCommonNoUseScene, and the
 * SetActive override always passes false, so the panel is hidden whatever flag is given.
 */
using UnityEngine;

public class CCommonItem : CCommonNoUseScene {

    /// <summary>
    /// The numeric values index CCommonItemConnect.m_ItemList.
    /// </summary>
    public enum eITEM {
        JEWEL = 0,     //  宝石
        TICKET,        //  チケット
        COIN,          //  コイン
        WORK,          //  ワーク
    }

    [SerializeField]
    UISprite m_BG = null;   //  背景スプライト

    [SerializeField]
    string[] m_Work2DigitGamekey = null;

    [SerializeField]
    GameObject m_Work2Digit = null;

    [SerializeField]
    GameObject m_Work3Digit = null;

    /// <summary>
    /// Stays null until SetUseItemObject runs.
    /// </summary>
    GameObject m_WorkObject = null;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    //  ゲットアイテム
    public CNumber GetItem(eITEM _item)
    {
        CCommonItemConnect connect = m_WorkObject.GetComponentInChildren<CCommonItemConnect>();
        if (connect == null)
        {
            return null;
        }
        return connect.GetItem(_item);
    }

    //  高さを返す
    public float GetHeight()
    {
        return m_BG.height;
    }

    public void SetUseItemObject(string _game_key)
    {
        bool flag = false;
        // A game key found in the list, with null entries skipped, selects the 2-digit layout; any
        // other key selects the 3-digit one.
        foreach (var v in m_Work2DigitGamekey)
        {
            if (v == null)
            {
                continue;
            }
            if (_game_key == v)
            {
                flag = true;
                break;
            }
        }
        m_Work2Digit.SetActive(flag);
        m_Work3Digit.SetActive(!flag);

        m_WorkObject = flag ? m_Work2Digit : m_Work3Digit;
    }

    public override void SetActive(bool _flag)
    {
        base.SetActive(false);
    }
}
