/*
 * On Awake, makes the attached camera render into CScreen.OffScreen instead of to the screen.
 */
using UnityEngine;

public class COffScreen : MonoBehaviour 
{
	void Awake () 
	{
		Camera targetCamera = GetComponent<Camera>();
		if(targetCamera == null) return;
		targetCamera.targetTexture = CScreen.OffScreen;
	}
}
