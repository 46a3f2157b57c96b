/*
 * Unpacks in-memory zip archives and writes each entry through CFileManager.Save. It also connects
 * to an Android Java class that reports log lines and hands over entry bytes by index. Instance
 * creates one GameObject named CZip that is kept across scene loads. Awake runs when the component
 * is added, so objc is set before Instance returns.
 */
using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class CZip : MonoBehaviour {
    AndroidJavaClass objc;

    void Awake() {
        objc = new AndroidJavaClass("com.android.zip.MainActivity");
        // Passes the GameObject name CZip and the method name outputLog to the Java side; that
        // name matches the object Instance creates.
        objc.CallStatic("setLogReceiver", "CZip", "outputLog");
    }

    public bool CallUnzipByteToByte(byte[] _byte, string _openpath) {
        bool ret = unzip(_byte, _openpath);

        return ret;
    }

    public void outputLog( string _str )
    { 
        Debug.Log("# from android : " + _str);
    }

    public void SaveByte( string _index )
    { 
        int count = int.Parse(_index);
        byte[] byteData = objc.CallStatic<byte[]>("getUnzipByte", count);
        string name = objc.CallStatic<string>("getUnzipName", count);
        // Names that are empty or contain a .. path segment are logged and not saved.
        if (string.IsNullOrEmpty(name) || HasParentSegment(name)) {
            Debug.Log("# unzip entry skipped : " + name);
            return;
        }
        CFileManager.Save(name, byteData, true);
    }

    private static bool HasParentSegment(string _path)
    {
        // Splits on both separators, so a/../b and a\..\b return true while a..b returns false.
        foreach (string part in _path.Split('/', '\\')) {
            if (part == "..") {
                return true;
            }
        }
        return false;
    }

    public void CallZipDictionaryClear() {
    }

    private static CZip instance;
    public static CZip Instance {
        get {
            if (instance == null) {
                instance = new GameObject("CZip").AddComponent<CZip>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public bool unzip(byte[] _byte, string _openpath)
    {
        ZipEntry theEntry;
        ZipInputStream s = new ZipInputStream(new MemoryStream(_byte));

        bool isSuccess = true;
        while ((theEntry = s.GetNextEntry()) != null && isSuccess)
        {
            // Only the file-name part of the entry is kept, so entries with the same name in
            // different folders are written to the same path.
            string fileName = Path.GetFileName(theEntry.Name);
            string filePath = _openpath + "/" + fileName;

            byte[] assetBytes;
            MemoryStream memoryStream = new MemoryStream();

            ICSharpCode.SharpZipLib.Checksum.Crc32 crc32 = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            byte[] buffer = new byte[2048];
            int bufferSize;
            while ((bufferSize = s.Read(buffer, 0, buffer.Length)) > 0)
            {
                memoryStream.Write(buffer, 0, bufferSize);
                crc32.Update(new System.ArraySegment<byte>(buffer, 0, bufferSize));
            }
            memoryStream.Flush();
            assetBytes = memoryStream.ToArray();
            memoryStream.Close();


            // A CRC of -1 means the archive holds no checksum for the entry, and the entry is
            // accepted. Otherwise a mismatch sets isSuccess to false; the entry is still saved
            // below, and the loop condition stops before the next entry.
            long unCRC = theEntry.Crc;
            if (unCRC == -1)
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = unCRC == crc32.Value;
            }

            CFileManager.Save(filePath, assetBytes, true);

            memoryStream = null;
            crc32 = null;
        }
        s.Close();

        s = null;
        theEntry = null;

        return isSuccess;
    }
}
