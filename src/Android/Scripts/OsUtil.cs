/*
 * Wraps an Android Java plugin object and exposes it through a lazily created singleton component.
 * COsUtility builds one CAndroidService in Awake, and that service creates its Java object in its
 * constructor. Callers go through Instance and then getAndroidService; getAndroidID returns null
 * whenever the Java object is absent.
 */
using UnityEngine;

public class CAndroidService
{
    private AndroidJavaObject m_servicePlugin;

    public CAndroidService ()
    {
        m_servicePlugin = new AndroidJavaObject ("com.service.AndroidServicePlugin");
	}

	/// <summary>
	/// The finalizer releases the Java reference, but it runs on the garbage collector's schedule,
	/// so the time of release is not predictable.
	/// </summary>
	~CAndroidService ()
	{
        if (m_servicePlugin != null)
        {
            m_servicePlugin.Dispose();
            m_servicePlugin = null;
        }
	}

	public string getAndroidID ()
	{
		string id = null;

		if (m_servicePlugin != null)
		{
            id = m_servicePlugin.Call<string>("getAndroidID");
		}
		return id;
	}
	
}

public class COsUtility : MonoBehaviour
{
    #region コールバック

    public delegate void resultFunc (string uu);
	public resultFunc m_onReturn;
	public resultFunc m_onMemory;
	#endregion

	#region インスタンス関係
	public COsUtility ()
	{
	}
	private static COsUtility instance = null;
	
	public static COsUtility Instance
    {
		get
        {
			if (instance == null)
            {
				Debug.Log ("OsUtilityInit");
				// The first access creates a new GameObject carrying the component. AddComponent
				// runs Awake on that active object, so the service exists before Instance returns.
				instance = new GameObject ("COsUtility").AddComponent<COsUtility> ();
			}
			return instance;
		}
	}
	#endregion

    private CAndroidService m_androidService;

    void Awake()
    {
        m_androidService = new CAndroidService();
    }

	void onSend(string str)
    {
		if (m_onReturn != null) m_onReturn(str);
	}
	void onMemorys(string str) {
		if (m_onMemory != null) m_onMemory(str);
	}
	public void getUUID1 ()
    {
	}
	
	public void getUUID ()
    {
	}
	
	public void getMEMORY ()
    {
	}
	
	public void release ()
    {
	}

    public CAndroidService getAndroidService ()
    {
        return m_androidService;
    }

	public float GetiOSVersion()
    {
		return -1;
	}
}
