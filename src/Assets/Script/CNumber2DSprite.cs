/*
 * Draws each character by giving the child's UI2DSprite the entry of m_SpriteList for that digit.
 * Any character that is not a digit gets a null sprite. Size comes from the main texture, or is
 * zero without the component or texture.
 */
using UnityEngine;

public class CNumber2DSprite : CNumber
{
    public Sprite[] m_SpriteList;

    protected override void SetData(Transform _t, char _value)
    {
        int index;
        // m_SpriteList needs entries 0 to 9.
        _t.GetComponent<UI2DSprite>().sprite2D = int.TryParse(_value.ToString(), out index) ? m_SpriteList[index] : null;
    }

    protected override Vector2 GetSize(Transform _t)
    {
        Vector2 size = new Vector2();
        UI2DSprite obj = _t.GetComponent<UI2DSprite>();
        if (obj)
        {
            Texture t = obj.mainTexture;
            if (t)
            {
                size.x = t.width;
                size.y = t.height;
            }
        }
        return size;
    }
}
