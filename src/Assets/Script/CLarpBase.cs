/*
 * Base for lerp animations. While running, each Update moves a fraction m_LarpRate of the way from
 * m_Current to m_Target and returns the new value; subclasses write it to the transform. When the
 * result comes within m_EndLength of the target, a looping run returns m_Start, while a one-shot
 * run returns the exact target, sets the end flag and stops. StartRun starts a run and clears the
 * end flag.
 */
using UnityEngine;

public class CLarpBase : MonoBehaviour {
    
    [SerializeField]
    protected bool m_bAutoRun = false;

    [SerializeField]
    protected bool m_bLoop = false;

    protected bool m_bRun = false;

    bool m_bEnd = false;

    protected Vector3 m_Start = new Vector3();

    public Vector3 m_Target = new Vector3();

    protected Vector3 m_Current = new Vector3();

    [SerializeField]
    protected float m_LarpRate = 0.1f;

    [SerializeField]
    protected float m_EndLength = 1.0f;
    
	// Use this for initialization
	protected virtual void Start () {
        if (m_bAutoRun)
        {
            m_bRun = true;
        }
	}
	
	// Update is called once per frame
    protected virtual Vector3 Update()
    {
        // While the run is stopped this zero vector is returned, so subclasses call the base only
        // while m_bRun is set.
        Vector3 ret = new Vector3();

        if (m_bRun)
        {
            // Clamps the rate to between 0 and 1.
            if (m_LarpRate < 0.0f)
            {
                m_LarpRate = 0.0f;
            }
            if ( m_LarpRate > 1.0f )
            {
                m_LarpRate = 1.0f;
            }

            // If a subclass stores each result back in m_Current, the motion eases out: from 0
            // toward 10 at rate 0.1 the value is 1, then 1.9, and so on. With m_EndLength 1 the
            // 22nd step lands within 1 of the target (10 × 0.9^22 ≈ 0.98) and snaps to it.
            ret = Vector3.Lerp(m_Current, m_Target, m_LarpRate);
            float length = (m_Target - ret).magnitude;
            if (length < m_EndLength)
            {
                // A looping run stays active and restarts from m_Start, so the end flag is never
                // set.
                if (m_bLoop)
                {
                    //  継続的に
                    ret = m_Start;
                }
                else
                {
                    ret = m_Target;
                    m_bEnd = true;
                    m_bRun = false;
                }
            }
        }
        return ret;
    }

    //  アニメーションクリア
    public void StartRun()
    {
        m_bRun = true;
        m_bEnd = false;
    }

    public void SetTarget(Vector3 _target)
    {
        m_Target = _target;
    }

    public bool IsEnd()
    {
        return m_bEnd;
    }

    public void SetLarpRate(float _rate)
    {
        m_LarpRate = _rate;
    }
}
