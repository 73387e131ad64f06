using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Starts the game at its first scene (the splash, or the scene named as argument) and reads the
	/// player's commands from standard input until its end.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Scenes.Start(args.Length > 0 ? args[0] : Scenes.Splash);
			Engine.Wait(Commands.FramesAfterCommand);
			Console.WriteLine("Scene " + Engine.LoadedScene);
			Commands commands = new Commands(Console.Out);
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				commands.Run(line);
			}
			if (!Engine.QuitRequested)
			{
				Application.Quit();
			}
			Console.WriteLine("Quit");
			return 0;
		}
	}
}
