/*
 * Collects device details from Unity's SystemInfo and keeps a process-wide low-memory flag.
 * GetDevice classifies the platform by substrings of SystemInfo.operatingSystem, checked in the
 * order Windows, Mac, Android, iPhone. OnMaxMamory sets the flag from a size passed in as text,
 * and IsLowMemory reads it.
 */
using UnityEngine;
using System.IO;
using System;

public class CSystemInfo
{
  public enum eTYPE_MODEL
  {
    iPhone_640_960,
		iPhone_OTHER,
    Android,
		OTHER, 
	} 
  public enum eTYPE_OS
  {
    iOS,
    Android,
    OTHER
  }

  public class CDeviceData
  {
    public eTYPE_OS m_os;
    public eTYPE_MODEL m_model;
    public string m_generation;
    public string m_uniqueIdentifier;
    public string m_name;
    public string m_modelname;
    public string m_systemName;
    public string m_operatingSystem;
  }
  /// <summary>
  /// Starts false and is only ever set to true, so once set it stays set.
  /// </summary>
  static bool m_bLowMemory = false;


  public static void OnMaxMamory( string _memorySize )
  {
    long test_memory = long.Parse(_memorySize);
    // Integer division truncates. 524288000 / 1048576 = 500, which is below 700, so the flag is
    // set; 734003200 / 1048576 = 700 is not below 700. long.Parse throws on non-numeric text.
    if( test_memory/1048576 < 700) {
       m_bLowMemory = true;
    }
  }

  public static bool IsLowMemory()
  { 
    return m_bLowMemory;
  }

  public static CDeviceData GetDevice()
  {
    CDeviceData data = new CDeviceData();
    // m_systemName is never filled in.
    data.m_generation = string.Empty;
    data.m_uniqueIdentifier = UnityEngine.SystemInfo.deviceUniqueIdentifier.ToString();
    data.m_name = UnityEngine.SystemInfo.deviceName.ToString();
    data.m_modelname = UnityEngine.SystemInfo.deviceModel.ToString();
    data.m_operatingSystem = UnityEngine.SystemInfo.operatingSystem.ToString();

    if( SystemInfo.operatingSystem.Contains("Windows" ) )
    {

      if( SystemInfo.operatingSystem.Contains("64bit" ) )
      { 
        data.m_os = eTYPE_OS.OTHER;
      	data.m_model = eTYPE_MODEL.OTHER;
      }
      else
      { 
       data.m_os = eTYPE_OS.OTHER;
       data.m_model = eTYPE_MODEL.OTHER;
      }
    }
    else if( SystemInfo.operatingSystem.Contains("Mac" ) )
    {
      data.m_os = eTYPE_OS.OTHER;
      data.m_model = eTYPE_MODEL.OTHER;
    }
    else if( SystemInfo.operatingSystem.Contains("Android" ) )
    {
      data.m_os = eTYPE_OS.Android;
      data.m_model = eTYPE_MODEL.Android;
    }
    else if( SystemInfo.operatingSystem.Contains("iPhone" ) )
    {
      data.m_os = eTYPE_OS.iOS;
      // Only the exact model string iPhone4,1 maps to iPhone_640_960; any other iPhone model gets
      // iPhone_OTHER.
      if( data.m_modelname.CompareTo("iPhone4,1") == 0 ) 
      { 
        data.m_model = eTYPE_MODEL.iPhone_640_960;
      }
      else {
        data.m_model = eTYPE_MODEL.iPhone_OTHER;
      }
    }
    // If no branch matched, m_os and m_model keep their zero defaults, which are the first enum
    // members, iOS and iPhone_640_960.
    return data;
  }


  public static void GetDrives()
	{

		DriveInfo[] di = DriveInfo.GetDrives();

    foreach( DriveInfo d in di )
    { 
      if( Application.persistentDataPath.StartsWith(d.Name) == false )
      { 
        continue;
      }
    }
  }
}
