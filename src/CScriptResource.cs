/*
 * Loads script assets as bytes, textures, sound paths and strings through static methods. Awake
 * stores the CScriptDirectory found on the same object. While none is stored or it is local,
 * LoadBin reads the file system directly; otherwise it goes through CFileManager. The texture
 * loaders build each path from the directory's image or character folder, the given name and a
 * fixed file name.
 */
using UnityEngine;
using System;

public class CScriptResource : MonoBehaviour {
	// Singlton
	private static CScriptDirectory m_Directory = null;

	void Awake() {
		m_Directory = gameObject.GetComponent<CScriptDirectory>();
	}

	// ファイル読込
	public static byte[] LoadBin( string _path, bool _error_disp ) {
		if( m_Directory==null || m_Directory.isLocal ){
			if( !System.IO.File.Exists( _path ) ){
				if( _error_disp ) Debug.LogError( "file not found : "+_path );
				return( null );
			}
			System.IO.FileStream fs = new System.IO.FileStream(_path, System.IO.FileMode.Open);
			System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
			byte[] b = r.ReadBytes((int)r.BaseStream.Length);
			r.Close();
			return( b );
		}
		else{
			return( CFileManager.LoadBytes( _path, true, _error_disp ) );
		}
	}
	public static Texture2D LoadTexture( string _path, string _extension, FilterMode mode = FilterMode.Bilinear, bool _error_disp = true ) {
		string path = _path+_extension;
		// A path may contain the literal text "Application.dataPath", which is replaced with the
		// real data folder.
		path = path.Replace( "Application.dataPath", Application.dataPath );
		// Created at zero size; LoadImage resizes it to the decoded image. When no bytes are
		// found, null is returned instead.
		Texture2D tex = new Texture2D(0,0,TextureFormat.ARGB32, false);
		tex.filterMode = mode;
		byte[] bin = LoadBin( path, _error_disp );
		if( bin == null ) return(null);
		tex.wrapMode = TextureWrapMode.Clamp;
		tex.LoadImage( bin );	//画像読み込み
		return( tex );
	}
	public static Texture2D LoadBG( CScriptDirectory dir, string _path ) {
		Texture2D tex = LoadTexture( dir.GetImagePath()+_path, "/image.jpg" );
		return( tex );
	}
	public static Texture2D LoadSTILL( CScriptDirectory dir, string _path ) {
		Texture2D tex = LoadTexture( dir.GetImagePath()+_path, "/image.jpg" );
		return( tex );
	}
	public static Texture2D LoadIMAGE( CScriptDirectory dir, string _path ) {
		// Tries a JPEG first without logging a miss, then a PNG with errors logged.
		Texture2D tex = LoadTexture( dir.GetImagePath()+_path, "/image.jpg", FilterMode.Bilinear , false );
		if( tex == null ){
			tex = LoadTexture( dir.GetImagePath()+_path, "/image.png" );
		}
		if( tex == null ){
			Debug.Log("tex == null" );
		}
		return( tex );
	}
	public static Texture2D LoadCHARA( CScriptDirectory dir, string _path ) {
		return( LoadTexture( dir.GetCharaPath()+_path, "/base_image.png", FilterMode.Point, true ) );
	}
	public static Texture2D LoadCHARA_Pattern( CScriptDirectory dir, string _path, string _pattern ) {
		return( LoadTexture( dir.GetCharaPath()+_path, "/"+_pattern+".png", FilterMode.Point , true ) );
	}
	//汎用サウンドリソースロード
	public static string GetSoundPath( string _path ) {
		string path = CFileManager.GetPath( "sound/"+_path+"/sound.mp3", false );
		path = "file://"+path;
		return( path );
	}
	public static string LoadString( string _path, bool _error_disp = true ) {
		string ret = CFileManager.LoadString( _path, _error_disp );
		if( ret == null ) ret = string.Empty;
		return( ret );
	}
}
