/*
 * Moves linearly to m_Target over m_MoveSecond seconds. The rate grows by deltaTime / m_MoveSecond
 * and is capped at 1, and m_Current keeps the position captured in Awake, so the base lerp runs
 * from that fixed start with a rising factor. Reset rewinds the position and the rate.
 */
using UnityEngine;

public class CMove : CLarpBase {

    //  移動にかける秒数
    [SerializeField]
    float m_MoveSecond = 1.0f;

    float m_AddMoveRate = 0.0f;

    void Awake()
    {
        // Runs before any Start, so the lerp origin is the position the object had when it was
        // created.
        m_Current = m_Start = this.transform.localPosition;
    }

    // Update is called once per frame
    protected override Vector3 Update()
    {
        if (m_bRun)
        {
            if (this.name == "Effect_Star1")
                Debug.Log(m_LarpRate);

            // With m_MoveSecond 2, after one second the rate is 0.5 and the object is halfway to
            // the target.
            m_LarpRate += Time.deltaTime/m_MoveSecond;
            if (m_LarpRate > 1.0f)
            {
                m_LarpRate = 1.0f;
            }
            this.transform.localPosition = base.Update();
        }

        return this.transform.localPosition;
    }

    /// <summary>
    /// Does not change m_Current, so a replay lerps from the same Awake position.
    /// </summary>
    public void Reset()
    {
        this.transform.localPosition = m_Start;
        m_LarpRate = 0.0f;
        if (m_bAutoRun)
        {
            m_bRun = true;
        }
    }
}
