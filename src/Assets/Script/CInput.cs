using UnityEngine;

/**
 * タッチ入力
 * 位置は UI の仮想座標 (画面中央が原点、上が +y) で返す
 */
public class CInput
{
	private static CInput instance = null;
	public static CInput Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CInput();
			}
			return instance;
		}
	}

	// NGUI の現在のタッチ
	public UICamera.MouseOrTouch GetTouch()
	{
		return UICamera.currentTouch;
	}

	// タッチ位置 (仮想座標)
	public Vector3 GetPos()
	{
		Vector3 pos = Input.mousePosition;
		if (Input.touchCount > 0)
		{
			pos = Input.GetTouch(0).position;
		}
		float scale = (float)CScreen.VirtualHeight / Screen.height;
		return new Vector3((pos.x - Screen.width / 2.0f) * scale, (pos.y - Screen.height / 2.0f) * scale, 0.0f);
	}
}
