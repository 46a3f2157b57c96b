using UnityEngine;

//  does not use the scene.
public class CCommonNoUseScene : MonoBehaviour {

    [SerializeField]
    GameObject m_Panel = null;      //  descripted in the Inspector. element access.

    //  descripted in the Inspector. use indicate scene name.
    [SerializeField]
    string[] m_NoUseSceneNameList = null;

    bool m_bActive = false;

    // Use this for initialization
    protected virtual void Start () {
        // The panel starts hidden until SetActiveSceneName decides.
        SetActive(false);
	}
	
    //  scene set name. scene name to return value is use determination(true = use, false = no use).
    public bool SetActiveSceneName( string _scene_name )
    {
        // The panel is shown in every scene not listed in m_NoUseSceneNameList.
        bool use_scene = IsUseScene(_scene_name);
        SetActive(use_scene);
        return use_scene;
    }

    //  set true/false use determination. 
    public virtual void SetActive( bool _flag )
    {
        m_Panel.SetActive(_flag);
    }

    //  return true/false determination. "is use determination"
    public bool IsActive()
    {
        // Uses the panel's own flag only, so a hidden parent still reads as active.
        return m_Panel.activeSelf;
    }

    //  use the scene to return true/false determination. "is use determination"
    public bool IsUseScene( string _scene_name )
    {
        // An empty list means every scene uses the panel.
        foreach( var v in m_NoUseSceneNameList )
        {
            if ( v == _scene_name )
            {
                return false;
            }
        }
        return true;
    }

    //  use nothing scene is nothing.
    public void SetUseScene( string _scene_name )
    {
        for( int i = 0 ; i < m_NoUseSceneNameList.Length ; i++ )
        {
            var v = m_NoUseSceneNameList[i];
            if (v == _scene_name)
            {
            }
        }
    }
}
