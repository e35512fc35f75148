using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Zaltabex.Tests
{
	/// <summary>
	/// The README's start (the host with the game's start) on a data folder of its own, driven by
	/// host commands on standard input; `Show` reads back the screen it prints.
	/// </summary>
	public sealed class Game : IDisposable
	{
		public readonly string DataDir;
		readonly Process process;
		readonly StringBuilder log = new StringBuilder();

		public Game(string dataDir = null, string proxy = null, string project = "Player")
		{
			DataDir = dataDir ?? Directory.CreateTempSubdirectory("pedia").FullName;
			ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, project + ".dll")}\" --data \"{DataDir}\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			// nothing leaves this machine: the hosts the code names go to the stub web server, or nowhere
			info.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:9";
			process = Process.Start(info);
		}

		public Game Do(params string[] commands)
		{
			foreach (string command in commands)
				process.StandardInput.WriteLine(command);
			return this;
		}

		/// <summary>The lines of the next `show`.</summary>
		public string[] Show()
		{
			Do("show");
			StringBuilder screen = new StringBuilder();
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && line != "--")
			{
				log.AppendLine(line);
				if (!line.StartsWith("[")) screen.AppendLine(line);
			}
			return screen.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>Quits the game and gives back all it printed.</summary>
		public string Quit()
		{
			Do("quit");
			process.StandardInput.Close();
			log.Append(process.StandardOutput.ReadToEnd());
			process.WaitForExit();
			return log.ToString();
		}

		/// <summary>The value shown for the first line of that kind whose path ends with the given one.</summary>
		public static string Shown(string[] screen, string kind, string path)
		{
			string line = screen.FirstOrDefault(l => l.StartsWith(kind + " ") && l.Substring(0, l.IndexOf(": ")).EndsWith(path));
			return line?.Substring(line.IndexOf(": ") + 2);
		}

		/// <summary>The name of the first object shown of that kind under the given path.</summary>
		public static string NameUnder(string[] screen, string kind, string parentPath)
		{
			string path = screen.Select(l => l.Substring(0, l.IndexOf(": "))).First(l => l.StartsWith(kind + " ") && l.Contains(parentPath + "/"));
			return path.Substring(path.IndexOf(parentPath + "/") + parentPath.Length + 1).Split('/')[0];
		}

		public void Dispose()
		{
			if (!process.HasExited) { process.Kill(); process.WaitForExit(); }
			process.Dispose();
		}
	}
}
