using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the registered scrolls. This component does nothing per frame.
/// </summary>
public class CScrollManager : MonoBehaviour {

    //  リジット登録
    public List<CScrollNormal> m_ScrollList;

    //  Use this for initialization
    void Start () {
	
	}
	
    //  Update is called once per frame
    void Update () {
    
}
}
