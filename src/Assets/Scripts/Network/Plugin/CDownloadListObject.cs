/*
 * Defines a fixed-layout download record and converts it to and from raw bytes through the interop
 * marshaller. This lets an array of records be stored as one byte block of equal-size entries and
 * read back. GetDictionary turns a read-back array into a lookup keyed by resource key and sums
 * the record sizes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;


public class CDownloadListObject : MonoBehaviour
{
	//------------------------------------------
	// 定数定義
	//------------------------------------------

	// リソース管理用データ構造のキーに使用できる最大文字数
	private const int		RESOURCE_KEY_MAX	= 256;								// リソースデータファイル名の最大文字数.
	private const int		RESOURCE_URL_MAX	= 256;								// リソースURLの最大バッファサイズ.
	private const int		RESOURCE_TYPE_MAX	= 256;								// リソースタイプの最大バッファサイズ.

	//リソースをダウンロードするためにリストにする構造体
	public struct sListStruct
	{
		/// <summary>
		/// ByValTStr keeps each string inside the record in a buffer of SizeConst characters, so
		/// every record has the same marshalled size and can be found by its index in a byte block.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESOURCE_KEY_MAX)]public string resource_key;	// GameObjectを管理する為のKey.
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESOURCE_URL_MAX)]public string url;	// URLだよ.
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESOURCE_TYPE_MAX)]public string resource_type;	// リソースタイプ
		public long resource_size;								//リソースサイズ

		public int mode;	//モード
		public int sub_revision;								//リソースバージョン
		public int type;									//種別
		/// <summary>
		/// The argument is unused; the constructor only sets the strings to empty and the numbers
		/// to zero.
		/// </summary>
		public sListStruct(int _init){
			resource_key=string.Empty;
			mode=0;
			sub_revision=0;
			type=0;
			url=string.Empty;
			resource_type=string.Empty;
			resource_size=0;
		}
	};

	public static Dictionary<string ,CDownloadListObject.sListStruct> GetDictionary(CDownloadListObject.sListStruct[] _str,ref long all_size)
	{
		Dictionary<string ,CDownloadListObject.sListStruct> tmpData = new Dictionary<string, CDownloadListObject.sListStruct>();
		int i=0;
		// all_size is reset before summing, so the caller's old value is discarded; a repeated
		// trimmed key makes Add throw ArgumentException.
		all_size=0;

		string key;
		for(i=0;i<_str.Length;i++)
		{
			key=_str[i].resource_key;
			// Trimming the NUL padding left by the fixed buffer makes the key match the string it
			// was saved from.
			key=key.TrimEnd('\0');
			tmpData.Add(key,_str[i]);
			all_size+=_str[i].resource_size;
		}
		return tmpData;
	}

	//------------------------------------------
	// 指定した個数分の構造体配列を作成して返すstatic
	//------------------------------------------
	public static CDownloadListObject.sListStruct[] GetStructArray( int _num )
	{
		// 戻り値用.
		 CDownloadListObject.sListStruct[] ret = new sListStruct[_num];
		// 元データが固定長バッファなので、初期化で終端文字を入れてやる.
		for( int i = 0; i < _num; ++i )
		{
			ret[i].resource_key = String.Empty;
			ret[i].url = String.Empty;
			ret[i].resource_type=String.Empty;
		}
		return ret;
	}
	//--------- ここから下は、外からも使える機能 -------------

	// 構造体 ⇔ バイト配列　変換
	public static byte[] ToBytes( CDownloadListObject.sListStruct obj )
	{
		int size = Marshal.SizeOf( typeof(CDownloadListObject.sListStruct) ) ;
		IntPtr ptr = Marshal.AllocHGlobal( size ) ;
		Marshal.StructureToPtr( obj, ptr, false ) ;
		byte[] bytes = new byte[size] ;
		Marshal.Copy( ptr, bytes, 0, size ) ;
		Marshal.FreeHGlobal( ptr ) ;
		return bytes;
	}

	public static byte[] ToBytes( CDownloadListObject.sListStruct[] obj )
	{
		int size = Marshal.SizeOf( typeof(CDownloadListObject.sListStruct) ) ;
		byte[] bytes = new byte[size*obj.Length] ;
		// One unmanaged buffer the size of a single record is reused for every element and copied
		// out at offset i*size, so element 2 starts at 2*size.
		IntPtr tmp_ptr = Marshal.AllocHGlobal( size ) ;
		for(int i=0;i<obj.Length;i++)
		{
			Marshal.StructureToPtr( obj[i], tmp_ptr, false ) ;
			Marshal.Copy( tmp_ptr, bytes , i*size, size ) ;
		}
		Marshal.FreeHGlobal( tmp_ptr ) ;
		return bytes;
	}
	public static CDownloadListObject.sListStruct[] ToStructs( byte[] bytes )
	{
		int size = Marshal.SizeOf(typeof(CDownloadListObject.sListStruct));
		// Integer division drops trailing bytes that do not fill a whole record; e.g. bytes worth
		// 2.5 records yield 2 structs.
		int num = (int)(bytes.Length/size) ;
		CDownloadListObject.sListStruct[] ret= new CDownloadListObject.sListStruct[num];
		byte[] tmp = new byte[size] ;
		for(int i=0;i<num;i++)
		{
			Array.Copy( bytes, (i*size), tmp, 0, size );
			ret[i] = ToStruct( tmp );
		}
		return ret;
	}
	public static CDownloadListObject.sListStruct ToStruct( byte[] bytes )
	{
		// The array is pinned so that its address stays fixed while PtrToStructure reads from it;
		// it must hold at least one record's worth of bytes.
		GCHandle handle = GCHandle.Alloc( bytes, GCHandleType.Pinned ) ;
		CDownloadListObject.sListStruct ret = ( CDownloadListObject.sListStruct )Marshal.PtrToStructure( handle.AddrOfPinnedObject(), typeof(CDownloadListObject.sListStruct) ) ;
		handle.Free();
		return ret;
	}
}
