/*
 * On Awake, narrows the attached camera's viewport to a centered 9:16 column sized from the screen
 * height, leaving equal bands at both sides.
 */
using UnityEngine;

public class CCameraAspect : MonoBehaviour
{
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
			Rect _rect = new Rect(_viewportLossyAspect / 2, 0, 1 - _viewportLossyAspect, 1);
			// Example: on a 1440x1920 screen the column is 1080 wide, the lossy value is 0.25, and
			// the rect starts at x 0.125 with width 0.75.
			_camera.rect = _rect;
		}
	}

	// アスペクト比を調整する
	void Awake()
	{
		// アスペクト比を調整する
		Aspect();
	}
}
