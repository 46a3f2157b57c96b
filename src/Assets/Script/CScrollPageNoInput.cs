using UnityEngine;

// SKELETON (wip): filled by issue 8.
public class CScrollPageNoInput : MonoBehaviour
{
	private static System.Exception Todo() { return new System.NotImplementedException("CScrollPageNoInput (issue 8)"); }
	public void Setup() { throw Todo(); }
	public void PageNext() { throw Todo(); }
	public void PagePrev() { throw Todo(); }
	public bool IsPagePrev() { throw Todo(); }
}
