/*
 * Bottom tab menu that persists across scene loads and starts scene changes. Each button maps to
 * an ESceneType value, whose index selects both a scene name and a highlight object. SceneChange
 * does nothing if input is locked, if the target is already the current scene or if the current
 * scene is not in UPDATE. Otherwise it highlights the tab, detaches the menu from its parent,
 * starts a fade to the target scene and sets the input lock, which only Lock can clear. It also
 * sets NEW counts on two tabs and offers a static helper that moves the panel under UI Root's
 * camera.
 */
using UnityEngine;

public class CUnderMenu : MonoBehaviour
{
    /// <summary>
    /// One highlight object per ESceneType, in enum order, since the index is compared to the enum
    /// value.
    /// </summary>
    public GameObject[] m_raSelectObj;
    public GameObject m_rObjectMyRoom;
    public GameObject m_rObjectBoyFriend;

    private enum ESceneType
    {
        MyPage  = 0,
        MyRoom,
        BoyFriend,
        Gatya,
        Shop,
        Config
    };
    
    /// <summary>
    /// Indexed by ESceneType, so the order must match the enum.
    /// </summary>
    private string[] m_saSceneName = new string[]{"MyPage", "MyRoom", "BoyFriend", "Gatya", "Shop", "Config"};
    private string m_sSceneTemp;
    private bool m_bInputLock = false;
    
    public void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Highlights MyPage at start if the scene is in UPDATE; if MyPage is already the current
        // scene, nothing changes.
        SceneChange(ESceneType.MyPage);
    }
    
    public static void SetupUnderMenu()
    {
        // Each missing object is logged, and the panel is then left where it is.
        GameObject panelObj = GameObject.Find("PanelUnderMenu");
        if(panelObj == null)
        {
            Debug.LogError("noting \"PanelUnderMenu\"");
            return;
        }

        GameObject UIRootObj = GameObject.Find("UI Root");
        if(UIRootObj == null)
        {
            Debug.LogError("noting \"UI Root\"");
            return;
        }

        Transform cameraTransform = UIRootObj.transform.FindChild("Camera");
        if(cameraTransform == null)
        {
            Debug.LogError("noting \"Camera\"");
            return;
        }
        
        panelObj.transform.parent = cameraTransform;
    }
    
    /// <summary>
    /// 画面Lockのセッター.
    /// </summary>
    public void Lock(bool _bFlag)
    {
        m_bInputLock = _bFlag;
    }
    
    /// <summary>
    /// 表示のセッター.
    /// </summary>
    public void Visible(bool _bFlag)
    {
        this.gameObject.SetActive(_bFlag);
    }
    
    /// <summary>
    /// New件数のセット.
    /// </summary>
    public void SetNewIconMyRoom(int _iNum)
    {
        SetNewIcon(m_rObjectMyRoom , _iNum);
    }
    
    public void SetNewIconBoyFriend(int _iNum)
    {
        SetNewIcon(m_rObjectBoyFriend , _iNum);
    }
    
    private void SetNewIcon(GameObject _rObject , int _iNum)
    {
        GameObject newIconObj = _rObject.transform.FindChild("NewIcon").gameObject;
        GameObject labelObj = _rObject.transform.FindChild("Label").gameObject;
        
        // A positive count shows the icon and the number; zero or a negative count hides both.
        if(_iNum > 0)
        {
            newIconObj.SetActive(true);
            labelObj.SetActive(true);
            labelObj.GetComponent<UILabel>().text = _iNum.ToString();
        }
        else
        {
            newIconObj.SetActive(false);
            labelObj.SetActive(false);
        }
    }
    
    /// <summary>
    /// シーン変更処理.
    /// </summary>
    private void SceneChange(ESceneType _eSceneType)
    {
        if(m_bInputLock)
            return;
        
        GameObject sceneObj = GameObject.Find("SceneObject");
        CSceneBase sceneBase = (sceneObj != null) ? sceneObj.GetComponent<CSceneBase>() : null;
        string sceneName = GetSceneName(_eSceneType);
        
        if(sceneBase == null)
        {
            Debug.LogError("noting SceneObject");
            return;
        }
        
        // Choosing the scene already shown does nothing.
        if(sceneName == sceneBase.m_csmanager.GetSceneName())
            return;
        
        if(sceneBase.GetState() != CSceneBase.eSCENE_STATE.UPDATE)
            return;
        
        int count = 0;
        // Only the tab whose index matches the target stays active.
        foreach(GameObject _obj in m_raSelectObj)
        {
            bool flag = false;
            if(count == (int)_eSceneType)
            {
                flag = true;
            }
            _obj.SetActive(flag);
            ++count;
        }
        
        // DontDestroyOnLoadを解除して、シーン遷移時に削除される様に設定する
        gameObject.transform.parent = null;
        
        sceneBase.m_csmanager.NextSceneFadeAnime(sceneName, 0.17f);
        
        // Further tab presses are ignored until Lock(false) is called.
        Lock(true);
    }
    
    private string GetSceneName(ESceneType _eSceneType)
    {
        return m_saSceneName[(int)_eSceneType];
    }
    //----------------------------------------.
    // ボタン.
    
    public void OnClickMyPage()
    {
        SceneChange(ESceneType.MyPage);
    }
    public void OnClickMyRoom()
    {
        SceneChange(ESceneType.MyRoom);
    }
    public void OnClickBoyFriend()
    {
        SceneChange(ESceneType.BoyFriend);
    }
    public void OnClickGatya()
    {
        SceneChange(ESceneType.Gatya);
    }
    public void OnClickShop()
    {
        SceneChange(ESceneType.Shop);
    }
    public void OnClickConfig()
    {
        SceneChange(ESceneType.Config);
    }
}
