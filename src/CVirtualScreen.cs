/**
 * シナリオ座標の基準になる仮想画面の大きさ
 */
public static class CVirtualScreen
{
	public static int width
	{
		get { return CScreen.VirtualWidth; }
	}

	public static int height
	{
		get { return CScreen.VirtualHeightDefault; }
	}
}
