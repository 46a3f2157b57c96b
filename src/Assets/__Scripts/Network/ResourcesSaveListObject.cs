/*
 * Defines a fixed-size record of resource key, sub revision and resource type. Arrays of it are
 * converted to and from raw bytes by marshaling through unmanaged memory, and GetDictionary
 * indexes records by key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ResourcesSaveListObject : MonoBehaviour {

	//*************************************
	#region 定数定義

	private const int RESOURCE_KEY_MAX = 256;
	private const int RESOURCE_TYPE_MAX = 256;

	#endregion
	//　定数定義
	//*************************************
	
	//*************************************
	#region 構造体

	public struct sSaveListStruct{

		/// <summary>
		/// ByValTStr stores the string inline in a fixed 256-character buffer, so every record has
		/// the same marshaled size; ToStructs relies on this to split bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESOURCE_KEY_MAX)]
		public string resource_key;
		
		public int sub_revision;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESOURCE_TYPE_MAX)]
		public string resource_type;

		
		
		public sSaveListStruct(int _init){
			resource_key = "";
			sub_revision = 0;
			resource_type = "";
		}
		
		
	}
	#endregion
	// 構造体
	//*************************************
	
	
	
	
	
	public static Dictionary<string, sSaveListStruct> GetDictionary(sSaveListStruct[] _str)
	{
		Dictionary <string, sSaveListStruct> rtn = new Dictionary<string, sSaveListStruct>();
		
		for(int i=0; i<_str.Length; i++)
		{
			// Add throws on a repeated resource key, so keys in the array must be unique.
			rtn.Add(_str[i].resource_key, _str[i]);
		}
		
		return rtn;
	}

	//_num の分だけ配列の領域を確保する。
	public static sSaveListStruct[] GetStructArray(int _num)
	{
		sSaveListStruct[] arr = new sSaveListStruct[_num];

		for(int i=0; i<_num; i++)
		{
			// Strings are set to empty rather than left null.
			arr[i].resource_key = String.Empty;
			arr[i].resource_type = String.Empty;
		}

		return arr;
	}	
	
	public static byte[] ToBytes(sSaveListStruct obj){
	
		int nSize = Marshal.SizeOf(typeof(sSaveListStruct));
		
		IntPtr ptr = Marshal.AllocHGlobal(nSize);
		Marshal.StructureToPtr(obj, ptr, false);
		
		byte[] byteArray = new byte[nSize];
		Marshal.Copy(ptr, byteArray, 0, nSize);
		
		Marshal.FreeHGlobal(ptr);
		
		return byteArray;
		
	}
	
	public static byte[] ToBytes(sSaveListStruct[] obj){

		int nSize = Marshal.SizeOf(typeof(sSaveListStruct));
		byte[] byteArray = new byte[nSize*obj.Length];
		

		// One unmanaged buffer is reused for every record and freed once. Record i lands at i
		// times the record size.
		IntPtr ptr = Marshal.AllocHGlobal(nSize);
		for(int i=0; i<obj.Length; i++){

			Marshal.StructureToPtr(obj[i], ptr, false);
			Marshal.Copy(ptr, byteArray, (i * nSize), nSize);

		}
		
		
		Marshal.FreeHGlobal(ptr);
		
		return byteArray;
		
	}
	
	
	public static sSaveListStruct[] ToStructs(byte[] bytes){
	
		int		nSize	= Marshal.SizeOf(typeof(sSaveListStruct));
		// Trailing bytes shorter than a record are ignored, so 2 records plus 5 bytes yields 2.
		int		nDataCunt	=  bytes.Length  / nSize;
		
		sSaveListStruct[] structArray = new sSaveListStruct[nDataCunt];
		
		byte[]	bytesTemp = new byte[nSize];
		


		for(int i=0,nOfset=0; i<nDataCunt; ++i, nOfset+=nSize){
			Array.Copy(bytes, nOfset, bytesTemp, 0, nSize);
			
			structArray[i] = ToStruct(bytesTemp);
		}
		
		return structArray;
	}
	
	public static sSaveListStruct ToStruct(byte[] bytes){
	
		// Pinning keeps the array in place while its address is read.
		GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
		sSaveListStruct res = (sSaveListStruct)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(sSaveListStruct));
		handle.Free();
		
		return res;
	}	
	
	
}
