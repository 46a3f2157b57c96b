using UnityEngine;

public class CNumber2DSprite : CNumber
{
    public Sprite[] m_SpriteList;

    protected override void SetData(Transform _t, char _value)
    {
        int index = int.Parse(_value.ToString());
        _t.GetComponent<UI2DSprite>().sprite2D = m_SpriteList[index];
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
