using UnityEngine;

// SKELETON (wip): filled by issue 3 (scenario part).
public class CMessageWindow : MonoBehaviour
{
	private static System.Exception Todo() { return new System.NotImplementedException("CMessageWindow (issue 3)"); }
	public void Set(string _text) { throw Todo(); }
	public bool GetEnd() { throw Todo(); }
	public void Skip() { throw Todo(); }
	public void Clear() { throw Todo(); }
	public void SetSpeaker(string[] _ids) { throw Todo(); }
}
