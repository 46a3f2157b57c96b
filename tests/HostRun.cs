// Runs the host (the game's start) as its own process on an input script and collects the lines it prints.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

public sealed class HostRun
{
	public int ExitCode;
	public List<string> Lines = new List<string>();

	public bool Has(string text) { return Lines.Any(l => l.Contains(text)); }
	public int Index(string text) { return Lines.FindIndex(l => l.Contains(text)); }
	public override string ToString() { return string.Join("\n", Lines); }

	/// <summary>Starts the game with a script; fresh clears the phone's data folder first (a new install).</summary>
	public static HostRun Start(string script, bool fresh = true)
	{
		if (fresh && Directory.Exists(GameHost.DataFolder)) Directory.Delete(GameHost.DataFolder, true);
		string file = Path.GetTempFileName();
		File.WriteAllText(file, script);
		string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe");
		bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		ProcessStartInfo psi = new ProcessStartInfo(windows ? host : "mono", (windows ? "" : "\"" + host + "\" ") + "\"" + file + "\"")
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
		};
		HostRun run = new HostRun();
		using (Process p = Process.Start(psi))
		{
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (run.Lines) run.Lines.Add("[stderr] " + e.Data); };
			p.BeginErrorReadLine();
			string line;
			while ((line = p.StandardOutput.ReadLine()) != null) lock (run.Lines) run.Lines.Add(line);
			p.WaitForExit();
			run.ExitCode = p.ExitCode;
		}
		File.Delete(file);
		return run;
	}
}
