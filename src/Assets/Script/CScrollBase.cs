/*
 * Shared base for the scroll components. It defines the scroll directions, provides empty
 * overridable Start and Update, and offers a point-in-rectangle test on a centre and size that
 * subclasses can use.
 */
using UnityEngine;

public class CScrollBase : MonoBehaviour {

    public enum eSCROLL_DIRECTION
    {
        HORIZONTAL,             //  左側からのスクロールにする
        VERTICAL,               //  右側からのスクロールにする
        FREE,                   //  タッチの入ったところからスクロールさせる
    };

    // Use this for initialization
    protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}

    public bool IsBoxHit(Vector3 _check, Vector3 _target_pos, Vector3 _target_size)
    {
        return ( IsBoxHit( _check.x, _check.y, _target_pos.x, _target_pos.y, _target_size.x, _target_size.y) );
    }

    //  矩形判定
    public bool IsBoxHit(float _check_x, float _check_y, float _x, float _y, float _w, float _h )
    {
        // The bounds are strict: for centre (0,0) and size 10x10 a point is inside only when x and
        // y are each strictly between −5 and 5, so a point on an edge does not count.
        if (_x - _w / 2 < _check_x && _x + _w / 2 > _check_x)
        {
            if (_y - _h / 2 < _check_y && _y + _h / 2 > _check_y)
            {
                return true;
            }
        }
        return false;
    }
}
