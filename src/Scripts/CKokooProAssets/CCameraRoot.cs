/*
 * On Awake, sets the sibling UIRoot's height fields to the virtual screen height according to its
 * scaling style, so the UI is laid out against that height; without a UIRoot it does nothing.
 */
using UnityEngine;

public class CCameraRoot : MonoBehaviour 
{
	// --------------------------------------------------------
	void Adjust()
	{
		UIRoot root_camera = GetComponent<UIRoot>();
		if(root_camera == null) return;
		switch(root_camera.scalingStyle) 
		{
			case UIRoot.Scaling.PixelPerfect:
				root_camera.minimumHeight = CScreen.VirtualHeight;
				root_camera.maximumHeight = CScreen.VirtualHeight;
				break;
			case UIRoot.Scaling.FixedSize:
				root_camera.manualHeight = CScreen.VirtualHeight;
				break;
			// FixedSizeOnMobiles and any other style get all three heights set.
			case UIRoot.Scaling.FixedSizeOnMobiles:
			default:
				root_camera.manualHeight = CScreen.VirtualHeight;
				root_camera.minimumHeight = CScreen.VirtualHeight;
				root_camera.maximumHeight = CScreen.VirtualHeight;
				break;
		}
	}
	// --------------------------------------------------------
	private void Awake()
	{
		Adjust();
	}
}
