// Stand-in for the game's Java plug-in com.android.zip.MainActivity, which once unzipped archives on the Java side and
// handed each entry back: it sent SaveByte("<index>") to the receiving object and answered getUnzipByte/getUnzipName
// for that index. The game now unzips with SharpZipLib in CZip itself and never asks the Java side to unzip, so the
// list of unzipped entries stays empty unless a test fills it; both getters answer from that one list (null past its
// end). setLogReceiver records where the Java side's log lines would go.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugins
{
	[JavaClass("com.android.zip.MainActivity")]
	public sealed class ZipMainActivity
	{
		public sealed class Entry
		{
			public string Name;
			public byte[] Bytes;
		}

		/// <summary>Entries unzipped on the Java side, by index.</summary>
		public static readonly List<Entry> Entries = new List<Entry>();
		public static string LogObject { get; private set; }
		public static string LogMethod { get; private set; }

		public static void setLogReceiver(string objectName, string methodName)
		{
			LogObject = objectName;
			LogMethod = methodName;
		}

		public static byte[] getUnzipByte(int index)
		{
			return index >= 0 && index < Entries.Count ? Entries[index].Bytes : null;
		}

		public static string getUnzipName(int index)
		{
			return index >= 0 && index < Entries.Count ? Entries[index].Name : null;
		}
	}
}
