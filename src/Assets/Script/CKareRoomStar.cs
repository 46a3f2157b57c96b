/*
 * Loops a constellation effect: after a wait it starts the lerp move and the blink together, and
 * once both report finished it snaps back to the start position and waits again. The same reset is
 * done in Start, so every cycle, the first included, begins from the starting position with a full
 * wait.
 */
using UnityEngine;

public class CKareRoomStar : MonoBehaviour {

    private const float WAIT_TIME = 5.0f;   //  スタートの待ち時間

    [SerializeField]
    CLarpMove m_LarpMove = null;            //  星座の移動
    [SerializeField]
    CBlinkUISprite m_BlinkSprite = null;    //  星座の点滅

            
    float m_WaitTime = 0.0f;                //  スタートの待ち時間

    Vector3 m_StartPos;                     //  スタート位置

    bool m_bRun = true;

    // Use this for initialization
    void Start()
    {
        m_StartPos = this.transform.localPosition;
        m_LarpMove.Reset(m_StartPos);
        m_WaitTime = WAIT_TIME;
        // Clears the field's true initializer so that the first cycle begins with the wait.
        m_bRun = false;
    }

    // Update is called once per frame
    void Update()
    {
        //  どっちも終わったら初期化
        if (m_bRun && m_LarpMove.IsEnd() && m_BlinkSprite.IsEnd())
        {
            m_LarpMove.Reset(m_StartPos);
            m_WaitTime = WAIT_TIME;
            m_bRun = false;
        }

        if (!m_bRun)
        {
            if (m_WaitTime <= 0.0f)
            {
                m_WaitTime = 0.0f;
                m_BlinkSprite.StartRun();
                m_LarpMove.StartRun();
                m_bRun = true;
            }
            else
            {
                // The wait drops by 1 each frame, not by elapsed seconds: from 5 it counts 4, 3,
                // 2, 1, 0, and the effect starts on the sixth Update.
                m_WaitTime--;
            }
        }
    }
}
