using UnityEngine;

//  Vector3を使ったLarp移動
public class CLarpMove : CLarpBase {

    //  ラープ系ムーブ

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // The current local position becomes both the start and the current point.
        Reset(this.transform.localPosition);
    }

    // Update is called once per frame
    protected override Vector3 Update()
    {
        if (m_bRun)
        {
            // Feeding the result back into m_Current makes each step a fraction of the distance
            // that remains.
            this.transform.localPosition = m_Current = base.Update();
        }

        return this.transform.localPosition;
    }

    //  指定位置でリセット
    public void Reset(Vector3 pos)
    {
        // Running state is left as it is.
        this.transform.localPosition = m_Start = m_Current = pos;
    }
}
