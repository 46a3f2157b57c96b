/*
 * Moves saved data from an older storage layout. CheckFirstBoot looks for a saved pid in the
 * current location, then in two older ones, and copies a pid found there to the current location.
 * If the newer data folder is then missing, it calls DeleteOldResource. That method switches
 * CFileManager to old-directory mode and deletes every folder listed for four path types except
 * those on the keep-list, which Init fills with the pid's folder. It then switches back to new
 * mode.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class COldResourceDelete 
{
	//初期化終了.
	private static bool	m_initend						= false;
	//非削除リスト.
	static private List<string> m_NoDeleteDirList		= new List<string>();

	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	//初期化.
	static public void Init()
	{
		string no_deletePath = CSaveLoadManager.GetPath("pid");

		// Keeps everything before the last slash, so a pid path a/b/pid yields a/b; a path with no
		// slash makes Substring throw.
		no_deletePath = no_deletePath.Substring(0, no_deletePath.LastIndexOf("/"));

		// 非削除ディレクトリの追加.
		string[] NoDeleteDirArray = {
										no_deletePath,
									};

		// データ登録.
		foreach (string _dir_name in NoDeleteDirArray) 
		{
			m_NoDeleteDirList.Add(_dir_name);
		}

		// 初期化終了.
		m_initend = true;
	}

	//古いリソースの削除.
	static public void DeleteOldResource()
	{
		Debug.Log ("# DeleteOldResource");

		// 強制的に旧モードに変更.
		CFileManager.ChangeOldDirPath();
		
		//初期化がまだなら初期化.
		if(!m_initend)	Init();
		
		// すべてのフォルダパスを取得.
		string[] paths	= CFileManager.GetDirectories(string.Empty);
		// The default listing is always walked; each of these three is walked by DirDelete only
		// when its first entry differs from the default listing's first entry.
		string[] paths2	= CFileManager.GetDirectories(string.Empty, CFileManager.TYPE_PATH.TYPE_PIDDATA);
		string[] paths3	= CFileManager.GetDirectories(string.Empty, CFileManager.TYPE_PATH.TYPE_SAVEDATA);
		string[] paths4	= CFileManager.GetDirectories(string.Empty, CFileManager.TYPE_PATH.TYPE_OBJECT);
		string paths5 = CFileManager.GetPath(string.Empty, false);
		
		// Init has run by now, so the keep-list holds at least one entry.
		Debug.Log("### pid path : " + m_NoDeleteDirList[0] + " / other : " + paths5);
		
		Debug.Log ("# paths : " + paths.Length + " / paths2 : " + paths2.Length);
		Debug.Log ("# paths3 : " + paths3.Length + " / paths4 : " + paths4.Length);
		Debug.Log ("# pid : " + CSaveLoadManager.LoadInt("pid"));
		// ディレクトリ名.
		for(int i = 0; i < m_NoDeleteDirList.Count; i ++) {
			Debug.Log ("# NoDeleteDir[" + i + "] : " + m_NoDeleteDirList[i]);
		}
		for(int i = 0; i < paths.Length; i ++) {
			if(CheckPath(paths[i])) {
				Debug.Log ("# no delete # [" + i + "] " + paths[i]);
			}
			else {
				Debug.Log ("# delete # [" + i + "] " + paths[i]);
				CFileManager.DeleteFolderExe(paths[i]);
			}
		}
		DirDelete(paths, paths2);
		DirDelete(paths, paths3);
		DirDelete(paths, paths4);

		// 新モードに戻す.
		CFileManager.ChangeNewDirPath();
	}

	/// <summary>
	/// Two listings whose first entries match are treated as the same directory, and the second is
	/// skipped; otherwise each entry of _pathB not on the keep-list is deleted. Logged indices
	/// continue after _pathA, so after 5 entries the first one here logs as [5].
	/// </summary>
	static private void DirDelete(string[] _pathA, string[] _pathB)
	{
		// フォルダがあるか.
		if(_pathB.Length > 0) {
			// フォルダが同じならサーチを終了する.
			if(_pathA.Length > 0) {
				if(_pathA[0] == _pathB[0]) {
					return;
				}
			}
			for(int i = 0; i < _pathB.Length; i ++) {
				if(CheckPath(_pathB[i])) {
					Debug.Log ("# no delete # [" + (i+_pathA.Length) + "] " + _pathB[i]);
				}
				else {
					Debug.Log ("# delete # [" + (i+_pathA.Length) + "] " + _pathB[i]);
					CFileManager.DeleteFolderExe(_pathB[i]);
				}
			}
		}
	}
	
	static private bool CheckPath(string _path)
	{
		foreach(var _dir_name in m_NoDeleteDirList) 
		{
			// Only a whole-path match keeps a folder; String.CompareTo compares with the current
			// culture, and a path that merely starts with a kept folder is not matched.
			if(_path.CompareTo(_dir_name) == 0)
			{
				return true;
			}
		}
		return false;
	}
	
	//新バージョン書き込みフォルダの存在チェック.
	static public bool CheckVer2Folder()
	{
		bool _ret = false;
		string path = CFileManager.GetPath(string.Empty, false);
		// Drops the last character before the existence check, so "data/" is checked as "data".
		path = path.Substring(0, path.Length-1);
		_ret = Directory.Exists(path);
		Debug.Log ("# CheckVer2Folder path (" + _ret + ") : " + path);
		return _ret;
	}

	static public void CheckFirstBoot()
	{
		Debug.Log("# CheckFirstBoot()");
		int pid;
		// Either the error code or 0 counts as no pid.
		pid = CSaveLoadManager.LoadInt("pid");
		// pidがあれば通常のチェックに移行.
		if(pid != CSaveLoadManager.GetErrorCode() && pid != 0) {
			Debug.Log ("# CheckFirstBoot pid : " + pid);
		}
		else {
			Debug.Log ("# CheckFirstBoot pid : error");
			// 1.0.20迄のpid保存場所をチェック.
			CFileManager.ChangeOldDirPath();
			Debug.Log("oldpid path : " + CSaveLoadManager.GetPath("pid"));
			pid = CSaveLoadManager.LoadInt("pid");
			// New mode is restored before saving, so the recovered pid is written to the current
			// location.
			CFileManager.ChangeNewDirPath();
			if(pid != CSaveLoadManager.GetErrorCode() && pid != 0) {
				Debug.Log ("# CheckFirstBoot pid2 : " + pid);
				CSaveLoadManager.Save("pid", pid);
			}
			else {
				// Second fallback: reads the same key with the extra true argument, again in
				// old-directory mode.
				CFileManager.ChangeOldDirPath();
				Debug.Log("oldpid path : " + CSaveLoadManager.GetPath("pid", true));
				pid = CSaveLoadManager.LoadInt("pid", true);
				CFileManager.ChangeNewDirPath();
				if(pid != CSaveLoadManager.GetErrorCode() && pid != 0) {
					Debug.Log ("# CheckFirstBoot pid2 : " + pid);
					CSaveLoadManager.Save("pid", pid);
				}
				else {
					Debug.Log ("# CheckFirstBoot pid2 : error");
					//pid情報なし = 初回起動 というケースもありえるので何もしない.
					return;
				}
			}
			// Reached only after a pid was recovered from an old location; old folders are deleted
			// only when the newer folder is absent.
			if(!CheckVer2Folder()) {
				// 古いフォルダ削除.
				DeleteOldResource();
			}
		}
	}
}
