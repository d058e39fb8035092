using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the built host (PELBEDOR.Host.dll beside the tests) as a user starts it, with its own
/// prefs file, typing the given commands; returns what it printed, which must hold no exception
/// and no click that missed its button.
/// </summary>
public sealed class HostRunner : IDisposable
{
	public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "pelbedor-" + Guid.NewGuid().ToString("N") + ".prefs");

	/// <summary>
	/// Saved progress to start from, as key=value lines.
	/// </summary>
	public HostRunner(string prefs = null)
	{
		if (null != prefs)
			File.WriteAllText(PrefsPath, prefs.Replace(' ', '\n'));
	}

	public string Prefs => File.Exists(PrefsPath) ? File.ReadAllText(PrefsPath) : "";

	public string Run(string commands, string page = null)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "PELBEDOR.Host.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false
		};
		start.ArgumentList.Add(dll);
		start.ArgumentList.Add("--prefs");
		start.ArgumentList.Add(PrefsPath);
		if (null != page)
		{
			start.ArgumentList.Add("--page");
			start.ArgumentList.Add(page);
		}

		using (Process host = Process.Start(start))
		{
			host.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			host.StandardInput.Close();
			var errors = host.StandardError.ReadToEndAsync();
			string output = host.StandardOutput.ReadToEnd();
			if (!host.WaitForExit(60000))
				host.Kill();
			output += errors.Result;
			Assert.DoesNotContain("[exception]", output);
			Assert.DoesNotContain("no button", output);
			return output;
		}
	}

	public void Dispose()
	{
		File.Delete(PrefsPath);
	}
}
