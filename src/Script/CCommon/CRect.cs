/**
 * 余白の割合 (左・上・右・下)
 * x:左 y:上 w:右 h:下
 */
public class CRect
{
	public float x;
	public float y;
	public float w;
	public float h;
}
