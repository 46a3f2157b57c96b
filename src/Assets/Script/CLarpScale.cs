using UnityEngine;

public class CLarpScale : CLarpBase
{

    //  ラープ系ムーブ

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Scale eases from the current local scale toward m_Target.
        m_Current = this.transform.localScale;
    }

    // Update is called once per frame
    protected override Vector3 Update()
    {
        if (m_bRun)
        {
            // Feeding the result back into m_Current makes each step a fraction of the distance
            // that remains.
            this.transform.localScale = m_Current = base.Update(); 
        }

        return this.transform.localScale;
    }
}
