/*
 * Draws digits by showing one cell of a shared sprite-sheet texture in each UITexture through its
 * uvRect. The sheet holds digits 0 to 9 left to right in rows of texture_num_x cells, with the
 * first row at the top. SetTexture puts the sheet on every entry of m_TextureList. SetTextureSize,
 * SetSpriteSize and SetRect set the sizes that SetData uses to compute each cell. Relese destroys
 * the UITexture components.
 */
using UnityEngine;

public class CNumberTexture : CNumber {

    [SerializeField]
    UITexture[] m_TextureList;     //  数字設定用テクスチャ

    [SerializeField]
    Vector2 m_TextureSize;      //  テクスチャのサイズ

    [SerializeField]
    Vector2 m_SpriteSize;       //  スプライトのサイズ

    //  テクスチャ読み込み
    public void SetTexture( Texture _texture )
    {
        foreach( var v in m_TextureList )
        {
            v.mainTexture = _texture;    
        }
    }

    public void Relese()
    {
        foreach( var v in m_TextureList )
        {
            if (v != null)
            {
                // Destroys the UITexture components only, not their GameObjects.
                GameObject.Destroy(v);
            }
        }

    }

    //  スプライトの大きさを取得 SetTextureより後に処理すると効率がいいかも
    public void SetRect(Vector2 _rect)
    {
        m_SpriteSize = _rect;
    }

    //  スプライトのサイズを設定
    public void SetSpriteSize(float _x, float _y)
    {
        m_SpriteSize.x = _x;
        m_SpriteSize.y = _y;
    }

    //  テクスチャのサイズを設定
    public void SetTextureSize(float _x, float _y)
    {
        m_TextureSize.x = _x;
        m_TextureSize.y = _y;
    }

    //  テクスチャサイズを返す
    public Vector2 GetTextureSize()
    {
        return m_TextureSize;
    }
    //  数字を設定
    protected override void SetData(Transform _t, char _value)
    {
        UITexture texture = _t.GetComponent<UITexture>();
        //  数字以外（カンマ・マイナス）は表示しない
        if (_value < '0' || _value > '9')
        {
            texture.enabled = false;
            return;
        }
        texture.enabled = true;
        int number = _value - '0';

        //  テクスチャから割り当てられる？
        int texture_num_x = (int)(m_TextureSize.x / m_SpriteSize.x);

        //  数字の数
        int max = 9;
        
        float addRectX = m_SpriteSize.x / m_TextureSize.x;
        float addRectY = m_SpriteSize.y / m_TextureSize.y;
        // With a 512x384 sheet and 128x128 cells, addRectX is 0.25 and addRectY is 1/3. Digit 6
        // gives x = 0.5 and y1 = 1/3, and y2 is 2/3 because 9 falls in row 2. So rect_y = 1/3, the
        // middle row, since UV y counts up from the bottom.
        float rect_x = addRectX * (number % texture_num_x);
        float rect_y1 = (number /texture_num_x)*addRectY;
        float rect_y2 = ( max / texture_num_x ) * addRectY;
        float rect_y = rect_y2 - rect_y1;
        // Sizes the widget to one cell so each digit is drawn at cell size.
        texture.SetRect(0, 0, m_SpriteSize.x, m_SpriteSize.y);
        texture.uvRect = new Rect(rect_x, rect_y, addRectX, addRectY);
    }

    //  アルファ値を設定
    public override void SetAlpha( float _alpha )
    {
        foreach (var v in m_TextureList)
        {
            v.alpha = _alpha;
        }
    }

    //  サイズ取得
    protected override Vector2 GetSize(Transform _t)
    {
        UITexture tex = _t.GetComponent<UITexture>();
        return new Vector2(tex.width, tex.height);
    }
}
