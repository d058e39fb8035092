using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: plays the Unity web player's part for the game on the engine stand-in. It sets the
	/// page address and the prefs file, registers the scenes, loads "startup" and then runs the
	/// commands typed on standard input or read from a file.
	/// </summary>
	public static class Program
	{
		const string Usage = "usage: PELBEDOR.Host [--page URL] [--prefs FILE] [--step SECONDS] [FILE]";

		public static int Main(string[] args)
		{
			string page = "http://portal.example/game";
			string prefs = "pelbedor.prefs";
			float step = 1f / 30f;
			string file = null;

			for (int i = 0; i < args.Length; i++)
			{
				bool hasValue = i + 1 < args.Length;
				if ("--page" == args[i] && hasValue)
					page = args[++i];
				else if ("--prefs" == args[i] && hasValue)
					prefs = args[++i];
				else if ("--step" == args[i] && hasValue && float.TryParse(args[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out step) && step > 0f)
					i++;
				else if (!args[i].StartsWith("--") && null == file)
					file = args[i];
				else
				{
					Console.Error.WriteLine(Usage);
					return 2;
				}
			}

			EngineHost.SrcValue = page;
			EngineHost.PrefsPath = Path.GetFullPath(prefs);
			Scenes.Register();

			using (TextReader input = null == file ? Console.In : new StreamReader(file))
			{
				Session session = new Session(step, Console.Out);
				session.Start();
				string line;
				while (null != (line = input.ReadLine()) && session.Run(line))
				{
				}
				if (!session.Quitted)
					session.Quit();
			}
			return 0;
		}
	}
}
