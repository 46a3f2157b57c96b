/*
 * Converts top-left screen coordinates with y pointing down into center-origin coordinates with y
 * up, shifting by half a texture's size when one is given.
 */
using UnityEngine;

public class CScriptPosition {
	public static float ConvX( float _x, Texture _tex ) {
		float offset = ( CVirtualScreen.width/2 );
		float x = _x - offset;
		if( _tex == null ) return( x );
		return( x + (_tex.width / 2) );
	}
	public static float ConvY( float _y, Texture _tex ) {
		float y = -_y + ( CVirtualScreen.height/2 );
		if( _tex == null ) return( y );
		return( y - (_tex.height/2) );
	}
}
