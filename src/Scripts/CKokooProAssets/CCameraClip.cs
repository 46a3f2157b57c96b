/*
 * On Awake, sets the attached camera's viewport to one of the two side bands left outside a
 * centered 9:16 column. It uses the left band when isLeft is set and the right band otherwise. On
 * Is4SDisplay screens the camera is disabled, but the viewport is still computed.
 */
using UnityEngine;

public class CCameraClip : MonoBehaviour 
{
	// --------------------------------------------------------
	[SerializeField] bool isLeft;	// 左側ならTRUE.

	// --------------------------------------------------------
	void Aspect()
	{
		// カメラコンポーネントを取得する
		Camera _camera = GetComponent<Camera>();
		// カメラコンポーネントを取得でき ...
		if (_camera)
		{
			// 横幅を取得する
			float _screenWidth = Screen.width;
			// 高さを取得する
			float _screenHeight = Screen.height;

			// 本来のアスペクト比(16:9)
			float _initAspect = 0.5625f;//(9.0f / 16.0f);

			// 表示領域の幅
			float _viewportWidth = _screenHeight * _initAspect;
			// 比率計算
			float _viewportLossyAspect = 1 - (_viewportWidth / _screenWidth);

			// カメラの表示領域を設定する
			Rect _rect;
			// 左右回り込みを描画しない場合、左右回り込みの片側描画エリアを描画する.
			if(isLeft){
				// カメラの表示領域を設定する（左).
				_rect = new Rect(0, 0, _viewportLossyAspect / 2, 1);
			}else{
				// カメラの表示領域を設定する（右).
				_rect = new Rect(1 - (_viewportLossyAspect / 2), 0, _viewportLossyAspect / 2, 1);
			}
			// Example: on a 1440x1920 screen each band is 0.125 wide, so the left band starts at x
			// 0 and the right band at x 0.875.
			_camera.rect = _rect;
		}
	}
	
	// アスペクト比を調整する
	void Awake()
	{
		// 4Sの場合はクリッピングカメラ無効
		if(CScreen.Is4SDisplay){
			GetComponent<Camera>().enabled = false;
		}

		// アスペクト比を調整する
		Aspect();
	}
}
