/*
 * Static helpers that read the current time, parse fixed-width yyyyMMddHHmmss strings and test
 * whether a time falls between two bounds. Every range check ends in the three-string overload,
 * which parses its strings as numbers, so bounds and check value must share one format: HHmmss for
 * RangeCheckTime, full yyyyMMddHHmmss for the others.
 */
using UnityEngine;
using System;

public class CTimeUtil : MonoBehaviour {

	public static string FORMAT_STR	= "yyyyMMddHHmmss";
	public static string TIME_FORMAT_STR = "HHmmss";
	
	/// <summary>
	/// 指定されたフォーマットで日時を取得
	/// </summary>
	public static string getNowTime(string format)
	{
		System.DateTime nowTime = System.DateTime.Now;
		string nowTimeStr = nowTime.ToString(format);
		
		return nowTimeStr ;
	}
	
	public static DateTime getNowTime()
	{
		return System.DateTime.Now;
	}
	
	public static DateTime getDateTime(string dateStr)
	{		
		// A string of any other length gives the current time instead of throwing; fields are read
		// by fixed offsets, so non-digits make int.Parse throw and out-of-range fields make the
		// DateTime constructor throw.
		if(dateStr.Length != ("yyyyMMddHHmmss").Length)
		{
			return System.DateTime.Now;
		}	
		int year	=	int.Parse(dateStr.Substring(0,4));
		int month	=	int.Parse(dateStr.Substring(4,2));
		int day		=	int.Parse(dateStr.Substring(6,2));
		int hour	=	int.Parse(dateStr.Substring(8,2));
		int minute	=	int.Parse(dateStr.Substring(10,2));
		int second	=	int.Parse(dateStr.Substring(12,2));

		DateTime	retDate	=	new System.DateTime(
			year,
			month,
			day,
			hour,
			minute,
			second);
		
		
		return retDate;
	}
	
	/// <summary>
	/// 指定した日付はstartTimeとendTimeの間の時間かどうかを判定する。
	/// 
	///  1: start=14：00:00 end=16:00:00    true
	///  2: start=22:00:00 end=23:00:00	   false
	///  3: start=22:00:00 end=9:00:00	   true
	///  3: start = 9：00:00 end=8:00:00    false
	///  4: start = 8:00:00 end=9:00:00    false
	/// 
	/// </summary>
	/// <param name="startTime">日付</param>
	/// <param name="endTime">日付</param>
	/// <returns>true: 時間内  false: 時間外</returns>
	public static bool RangeCheck(DateTime startTime, DateTime endTime)
	{
		// The current time is the value tested.
		return RangeCheck(startTime, endTime, System.DateTime.Now);
	}
	
	public static bool RangeCheck(DateTime startTime, DateTime endTime, DateTime checkTime)
	{
		string startTimeStr		=	startTime.ToString(FORMAT_STR);
		string endTimeStr		=	endTime.ToString(FORMAT_STR);
		string checkTimeStr		=	checkTime.ToString(FORMAT_STR);
		
		return RangeCheck(startTimeStr,endTimeStr,checkTimeStr);
	}
	
	/// <summary>
	/// 指定した時刻はstartTimeStrとendTimeStrの間の時間かどうかを判定する。
	/// startStr,endStrは時刻のみのデータです。(yyyyMMddHHmmssの時刻の部分のみ)
	/// 
	///  1: start="140000" end="160000"    true
	///  2: start="220000" end="230000"	   false
	///  3: start="220000" end="090000"	   true
	///  3: start="90000"  end="080000"    false
	///  4: start="80000"	 end="90000"    false
	/// 
	/// </summary>
	/// <param name="startStr">時刻のみ(年月日無し)</param>
	/// <param name="endStr">時刻のみ(年月日無し)</param>
	/// <returns>true: 時間内  false: 時間外</returns>
	public static bool RangeCheckTime(string startTimeStr, string endTimeStr)
	{
		DateTime nowTime = System.DateTime.Now;
		string nowTimeStr = nowTime.ToString(TIME_FORMAT_STR);
		// Now is formatted as HHmmss here, so the bounds must be six-digit times of day.
		return RangeCheck(startTimeStr, endTimeStr, nowTimeStr);
	}
	
	
	public static bool RangeCheck(string startTimeStr, string endTimeStr)
	{
		DateTime nowTime = System.DateTime.Now;
		string nowTimeStr = nowTime.ToString(FORMAT_STR);
		return RangeCheck(startTimeStr, endTimeStr, nowTimeStr);
	}
	
	public static bool RangeCheck(string startTimeStr, string endTimeStr, string checkTimeStr )
	{
		// long is needed because a 14-digit timestamp exceeds int; parsing as numbers also makes
		// "90000" equal to "090000".
		long start	= long.Parse(checkTimeStr);
		long startl	= long.Parse(startTimeStr);
		long endl	= long.Parse(endTimeStr);
		
		//start = 020000のようにstartTimeとendTimeでstartTimeがendTimeを超える場合は
		//一時保存して(温存して)の値で判定する。
		if(startl > endl){
			long buStartl	= startl;
			
			//境界値として追加
			long splitStart = long.Parse ("240000");
			long splitEnd	= long.Parse ("000000");
			
			long splitendl = endl;

			if( start > buStartl && start < splitStart ){
				return true;
			}
			
			if( start > splitEnd && start < splitendl ){
				return true;
			}
		}else if( start > startl && start < endl ){
			return true;
		}
		
		return false;
	}

		private bool isFront(DateTime checkTime, DateTime baseTime)
		{
			string baseTimeStr=baseTime.ToString(FORMAT_STR);
			string checkTimeStr=checkTime.ToString(FORMAT_STR);
			return isFront (checkTimeStr,baseTimeStr);
		}
		
		private bool isFront(string checkTime, string baseTime)
		{
			// Comparing fixed-width timestamps as numbers orders them in time, since the fields
			// run from year down to second.
			if (long.Parse (checkTime) < long.Parse (baseTime)) {
				return true;
			}
			return false;
		}
		
		private bool isBack(DateTime checkTime, DateTime baseTime)
		{
			string baseTimeStr=baseTime.ToString(FORMAT_STR);
			string checkTimeStr=checkTime.ToString(FORMAT_STR);
			return isBack (checkTimeStr,baseTimeStr);
		}
		
		private bool isBack(string checkTime, string baseTime)
		{
			if (long.Parse (checkTime) > long.Parse (baseTime)) {
				return true;
			}
			return false;
		}



	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
