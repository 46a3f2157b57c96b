/*
 * Fills a name-card bar with three name parts and a voice credit shown as "CV:" plus the name, and
 * tints the UITexture on the same object. The CMove is reset first so that the bar's slide replays
 * from its start. m_Texture is fetched in Start, so SetParam needs Start to have run.
 */
using UnityEngine;

public class CKareRoomBar : MonoBehaviour {

    [SerializeField]
    UILabel m_ObjectFirstName = null;

    [SerializeField]
    UILabel m_ObjectMiddleName = null;

    [SerializeField]
    UILabel m_ObjectLastName = null;

    [SerializeField]
    UILabel m_ObjectCV = null;

    //  名刺背景
    UITexture m_Texture = null;

    [SerializeField]
    CMove m_Move = null;
    

	// Use this for initialization
	void Start () {
        m_Texture = this.GetComponent<UITexture>();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void SetParam(Color _c, string _first, string _middle, string _last, string _cv)
    {

        //  位置を戻してから動かす
        m_Move.Reset();

        m_ObjectFirstName.text = _first;
        m_ObjectLastName.text = _last;
        m_ObjectMiddleName.text = _middle;
        m_ObjectCV.text = "CV:" + _cv;
        m_Texture.color = _c;
    }
}
