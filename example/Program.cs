using System;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene, runs frames and turns typed commands into taps, drags and
/// waits. Logs are kept for `show` rather than printed as they come.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Echo = false;
		Commands.Start();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (line.Trim() == "quit")
				break;

			string output = Commands.Run(line);
			if (output.Length > 0)
				Console.WriteLine(output);
		}
	}
}
