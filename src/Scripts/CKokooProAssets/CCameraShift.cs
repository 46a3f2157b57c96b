/*
 * On Awake and on each SetPosition call, positions and scales a UI object starting from the stored
 * default position. Unless scale mode is on, Y is shifted up or down, doubled when requested, by
 * the growth of the scaled height plus half the virtual height difference. When auto positioning
 * is off, a fixed offset is used on Is4SDisplay screens instead. The scale size is applied only on
 * those screens. Afterwards any UITexture or UISprite on the object is marked dirty so it
 * rebuilds.
 */
using UnityEngine;

public class CCameraShift : MonoBehaviour 
{
	// --------------------------------------------------------
	// Edit.
	[SerializeField] private bool		mScale			= false;
	[SerializeField] private bool		mShiftUpper		= false;
	[SerializeField] private bool		mDouble			= false;
	[SerializeField] Vector3			mDefault		= new Vector3(0, 0, 0);
	[SerializeField] bool				mAutoPosition	= true;
	[SerializeField] Vector3			m4SOffset		= new Vector3(0, 0, 0);
	[SerializeField] Vector3			mScaleSize		= new Vector3(1, 1, 1);

	// --------------------------------------------------------
	void UpdatePosition()
	{
		// スケール.
		if(mScale){
			transform.localPosition		= mDefault;
		}
		// ずらし.
		else{
			float shiftFlg = mShiftUpper ? 1 : -1;
			shiftFlg *= mDouble ? 2 : 1;
			
			// Example: scale Y 1.1, virtual height 1000, diff 0, shifting up doubled gives an
			// offset of (1100 - 1000) * 2 = 200.
			if(mAutoPosition)
				transform.localPosition = mDefault + new Vector3(0, (mScaleSize.y*CScreen.VirtualHeight - CScreen.VirtualHeight)*shiftFlg + (CScreen.VirtualHeightDiff / 2) * shiftFlg, 0);
			else if(CScreen.Is4SDisplay)
			{
				transform.localPosition = mDefault + m4SOffset;
			}
			else
				transform.localPosition	= mDefault;
		}

		if(CScreen.Is4SDisplay)
		{
			transform.localScale		= mScaleSize;
		}
		else
			transform.localScale		= new Vector3(1, 1, 1);

		var _ui_texture = GetComponent<UITexture>();
		if(_ui_texture != null) {
			_ui_texture.SetDirty();
		}
		var _ui_sprite = GetComponent<UISprite>();
		if(_ui_sprite != null) {
			_ui_sprite.SetDirty();
		}
	}
	
	private void Awake()
	{
		UpdatePosition();
	}

	// --------------------------------------------------------
	// Update is called once per frame
	private void Update () 
	{
	}

	public void SetPosition(Vector3 _position) 
	{
		mDefault = _position;
		UpdatePosition();
	}
}
