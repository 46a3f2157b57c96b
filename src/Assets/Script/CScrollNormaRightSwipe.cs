/*
 * A CScrollNormal variant in which a rightward swipe runs the callbacks in m_CallBack instead of
 * scrolling. A mainly vertical or leftward gesture is handed to the normal swipe handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class CScrollNormaRightSwipe : CScrollNormal {

    [SerializeField]
    private List<EventDelegate> m_CallBack = new List<EventDelegate>();       // 右スワイブした時のコールバック

    public float m_SwipeLength = 15.0f;      //　これ以上指がスワイプされたらコールバック実行

    /// <summary>
    /// Compared with the cosine of the angle from straight right; 0.8 allows about 36.9 degrees.
    /// </summary>
    public float m_SwipeDot = 0.8f;          //  そのままのベクトルの角度が何度以上で実行

    protected override void Swipe()
    {
        // Uses the average of the last 4 moves in free direction.
        var swipe = GetMoveAverage(4, CScrollBase.eSCROLL_DIRECTION.FREE);
        float dot = Vector3.Dot(swipe.normalized, Vector3.right);

        if (swipe.x > m_SwipeLength && dot > m_SwipeDot)
        {
            // Before running the callbacks it clears the move average, and afterwards it clears
            // the swipe, slide and active flags, so the gesture does not also scroll.
            ResetMoveAverage();
            foreach (EventDelegate e in m_CallBack)
            {
                e.Execute();
            }
            m_bSwipe = false;
            m_bSlide = false;
            m_bActive = false;
            return;

        }
        // A gesture within the angle limit but shorter than m_SwipeLength matches neither branch
        // and is ignored.
        if (dot < m_SwipeDot)
        {
            base.Swipe();
        }
    }

}
