using System.Collections.Generic;
using UnityEngine;

// SKELETON (wip): filled by issue 8.
public class CScrollNormal : CScrollBase
{
	protected bool m_bSwipe;
	protected bool m_bSlide;
	protected bool m_bActive;

	private static System.Exception Todo() { return new System.NotImplementedException("CScrollNormal (issue 8)"); }
	public void Setup() { throw Todo(); }
	public void SetupLayout() { throw Todo(); }
	public void SetupNoLayout() { throw Todo(); }
	public void AddObject(GameObject _obj) { throw Todo(); }
	public List<GameObject> GetList() { throw Todo(); }
	public void SetLayout() { throw Todo(); }
	public Vector3 GetLayout(int _index) { throw Todo(); }
	public void CreateScrollArea() { throw Todo(); }
	public float GetScrollRate() { throw Todo(); }
	public void SetScrollRate(float _rate) { throw Todo(); }
	public void SetActive(bool _flag) { throw Todo(); }
	protected virtual void Swipe() { throw Todo(); }
	protected Vector3 GetMoveAverage(int _frame, eSCROLL_DIRECTION _direction) { throw Todo(); }
	protected void ResetMoveAverage() { throw Todo(); }
}
