/*
 * Gives access to one shared component of this type, found on a scene object named
 * BlackLabelObject or created on first use.
 */
using UnityEngine;

public class CBlackLabel : MonoBehaviour {
	AndroidJavaObject m_BlackLabelView = null;
	private static CBlackLabel instance = null;
	private string m_objectName = "BlackLabelObject";
	public static CBlackLabel Instance{ 
		get{
			// Lookup runs only while nothing is cached. An existing object of that name supplies
			// its component; otherwise a new object is made.
			if(instance == null){
				GameObject obj = GameObject.Find("BlackLabelObject");
				if(obj == null){
					CBlackLabel.instance = new GameObject("BlackLabelObject").AddComponent<CBlackLabel>();
				} else {
					instance = obj.GetComponent<CBlackLabel>();
				}
			}
			return instance;
		}
	}
	// Use this for initialization
	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnDestroy () {
	}
	
	public void DispOn(){

	}
	
	public void DispOff(){

	}


}
