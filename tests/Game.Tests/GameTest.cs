using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh start of the program for each test: its own local data folder (preferences and saves),
	/// a seeded Random, the host's scenes, and the host's commands to play as a player types them.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataFolder;
		protected readonly StringWriter Output = new StringWriter();
		protected readonly Commands Commands;

		protected GameTest()
		{
			DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Commands = new Commands(Output);
		}

		/// <summary>Starts the program at the scene as a new run does: no script's Instance left over, Random seeded.</summary>
		protected void Start(string scene, int seed = 1234)
		{
			foreach (Type type in typeof(GameplayManager).Assembly.GetTypes())
			{
				type.GetField("Instance", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, null);
			}
			UnityEngine.Random.seed = seed;
			Scenes.Start(scene);
			Engine.Wait(Commands.FramesAfterCommand);
		}

		/// <summary>The game from the loading scene, as the main menu would start it: a new one, or the saved one when there is a save.</summary>
		protected Player NewGame(bool tutorial = false, int seed = 1234)
		{
			PlayerPrefs.SetInt("IsPlayingTutorial", tutorial ? 1 : 0);
			PlayerPrefs.Save();
			Start(Assets.Code.Model.Configuration.Constant.LOADING_SCENE, seed);
			Type("wait 0.3");
			Assert.Equal(Assets.Code.Model.Configuration.Constant.GAME_SCENE, Engine.LoadedScene);
			return GameplayManager.Instance.Player;
		}

		/// <summary>Types the commands, one a line, and returns what they printed.</summary>
		protected string Type(params string[] lines)
		{
			Output.GetStringBuilder().Clear();
			foreach (string line in lines)
			{
				Commands.Run(line);
			}
			return Output.ToString();
		}

		public void Dispose()
		{
			Engine.Reset();
			try
			{
				Directory.Delete(DataFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
