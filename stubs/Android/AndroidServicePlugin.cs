// Stand-in for the game's Java plug-in com.service.AndroidServicePlugin, which reads the phone's ANDROID_ID (a
// 64-bit number written as 16 hex digits, fixed for the phone). The host may set AndroidId; otherwise it is derived
// from SystemInfo.deviceUniqueIdentifier, so it stays the same from run to run.
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace AndroidPlugins
{
	[JavaClass("com.service.AndroidServicePlugin")]
	public sealed class AndroidServicePlugin
	{
		/// <summary>The id getAndroidID answers; null means derived from SystemInfo.deviceUniqueIdentifier.</summary>
		public static string AndroidId;

		public string getAndroidID()
		{
			if (AndroidId != null) return AndroidId;
			byte[] hash;
			using (MD5 md5 = MD5.Create()) hash = md5.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier ?? ""));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 8; i++) sb.Append(hash[i].ToString("x2"));
			return sb.ToString();
		}
	}
}
