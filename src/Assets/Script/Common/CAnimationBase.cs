/*
 * Shared base for time-driven animations: while running and not ended, each Update calls the
 * Animation hook and then adds the frame time in ms to m_TimeProgress. IsEnd also requires
 * CMovieManager to report its movie finished.
 */
using UnityEngine;

public class CAnimationBase : MonoBehaviour {

    [SerializeField]
    private bool m_bAutoRun = false;

    protected bool m_bAnimation = false;
    protected bool m_bEndAnimation = false;

    protected float m_TimeProgress = 0;

    protected virtual void Start ()
	{
        if( m_bAutoRun )
        {
            StartAnimation();
        }
	}

    protected virtual void Update()
    {
        if (m_bAnimation && !m_bEndAnimation)
        {
            Animation();
            TimeProgress();
        }
    }

    protected void TimeProgress()
    {
        m_TimeProgress += Time.deltaTime * 1000;
    }

    protected virtual void Animation()
    {
    }

	public virtual void StartAnimation()
	{
		m_bAnimation = true;
		m_bEndAnimation = false;
	}

	public bool IsEnd()
	{
		bool isEnd = true;
		isEnd &= m_bEndAnimation;
		isEnd &= CMovieManager.IsFinished ();
		return isEnd;
	}

    public void Stop()
    {
        CMovieManager.Stop();
    }
}
