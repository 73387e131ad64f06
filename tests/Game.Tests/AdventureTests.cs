/*
 * Scenario tests for adventures drive the adventure view through scripted UI commands and check
 * the player model afterwards. Meet picks which adventure loads next, and Bars reads the value
 * bars the result popup builds. Each test follows the same sequence. It picks an adventure or
 * hands ShowResultValues a list of results. It checks what changed on the ship, fuel and word
 * lists. Then it hides the results and expects the right view, save file or pending callback to
 * follow.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AdventureTests : GameTest
	{
		const string Adventure = "Canvas/AdventureView";

		/// <summary>
		/// Starts a fresh game and loads the adventure with the given id. NextAdventureId has to be
		/// set before LoadView, because LoadView is the call that opens the adventure.
		/// </summary>
		Player Meet(int id)
		{
			Player player = NewGame();
			DebugMode.Instance.NextAdventureId = id;
			View.Instance.AdventureView.LoadView();
			return player;
		}

		/// <summary>
		/// Returns every AdventureResultValueBar under the result panel, so its count tracks how
		/// many result rows are currently shown and drops to zero once the results are hidden.
		/// </summary>
		List<AdventureResultValueBar> Bars()
		{
			return new List<AdventureResultValueBar>(View.Instance.AdventureView.ui.PopupResultValuePanel.GetComponentsInChildren<AdventureResultValueBar>());
		}

		[Fact]
		public void ATripReportGoesStraightToItsResultsThenBackToTheSolarSystemWithASave()
		{
			// Adventure 1 has no choices, so it opens on the result text, not the choice popup,
			// with the modal panel already up.
			Player player = Meet(1);
			AdventureView view = View.Instance.AdventureView;
			Assert.True(view.ui.PopupResultText.IsVisible);
			Assert.False(view.ui.PopupAdventure.IsVisible);
			Assert.True(View.Instance.ModalPanelPopup.IsVisible);
			// Showing the values is what applies the reward here: 6 iron, shown as one bar, with
			// the Reward sound.
			Type("click " + Adventure + " ShowResultValues");
			Assert.Equal(6, player.SpaceShip.GetResourceCount(ResourceType.Iron));
			AdventureResultValueBar bar = Assert.Single(Bars());
			Assert.Equal(LanguageDictionary.Instance.GetResourceName("Iron"), bar.ui.Key.text);
			Assert.Equal("6", bar.ui.Quantity.text);
			Assert.Equal("Reward", SoundReference.Instance.LastSound.name);

			// Hiding the results clears the bars, closes the modal panel, returns to the solar
			// system view and leaves a save file behind.
			Type("click " + Adventure + " HideResultValues");
			Assert.Empty(Bars());
			Assert.False(View.Instance.ModalPanelPopup.IsVisible);
			Assert.Equal(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);
			Assert.True(SaveManager.Instance.ExistSaveFilePath());
		}

		[Fact]
		public void ChoicesAreOfferedByTheirConditionsAndTheChosenOneIsApplied()
		{
			// Adventure 3 offers two choices while the drill works; once the drill is out of
			// service, reloading drops Choice1.
			Player player = Meet(3);
			AdventureView view = View.Instance.AdventureView;
			string screen = Type("screen " + Adventure + "/PopupAdventure");
			Assert.Contains("Choice0", screen);
			Assert.Contains("Choice1", screen);
			player.SpaceShip.GetTechnology(TechnologyType.Drill).SetOutOfService();
			view.LoadView();
			Assert.DoesNotContain("Choice1", Type("screen " + Adventure + "/PopupAdventure"));

			// A "resource" condition holds only while the ship carries that resource: false with
			// no gold, true after 1 ton. A choice with no condition always passes.
			Assert.False(view.CheckCondition(new Choice { ConditionKey = "resource", ConditionValue = "Au" }));
			player.SpaceShip.AddResource(ResourceType.Gold, 1);
			Assert.True(view.CheckCondition(new Choice { ConditionKey = "resource", ConditionValue = "Au" }));
			Assert.True(view.CheckCondition(new Choice()));

			// Choosing option 0 swaps the choice popup for the result text. The applied result
			// brings gold to 5 in total, counting the 1 ton added above, and records the
			// equipment-destroyed achievement key.
			Type("click " + Adventure + " ChooseAction 0");
			Assert.False(view.ui.PopupAdventure.IsVisible);
			Assert.True(view.ui.PopupResultText.IsVisible);
			Type("click " + Adventure + " ShowResultValues");
			Assert.Equal(5, player.SpaceShip.GetResourceCount(ResourceType.Gold));
			Assert.True(PlayerPrefs.HasKey("AchievementEquipmentDestroyed"));
		}

		[Fact]
		public void TheTwentiethLogAndItsOmegaUnlockTheirAchievements()
		{
			// Loading log 20 sets its achievement key at once. Its choice 0 then plays the Omega
			// sound and sets the Omega achievement.
			Meet(20);
			Assert.True(PlayerPrefs.HasKey("AchievementReadLog20"));
			View.Instance.AdventureView.ChooseAction(0);
			View.Instance.AdventureView.ShowResultValues();
			Assert.Equal("Omega", SoundReference.Instance.LastSound.name);
			Assert.True(PlayerPrefs.HasKey("AchievementGetOmega"));
		}

		[Fact]
		public void EachResultChangesThePlayerAndShowsWhatHappened()
		{
			Player player = NewGame();
			AdventureView view = View.Instance.AdventureView;
			player.SpaceShip.AddResource(ResourceType.Iron, 10);
			player.ListKnownWords.Add("zorg");
			// The fixed seed settles which known word the "forget word" result drops, so the
			// assertions below are repeatable.
			Random.seed = 3;
			var results = new List<Result>
			{
				new Result("get", "Au", "5"), new Result("lose", "Fe", "4"), new Result("break", "TE", ""),
				new Result("learn", "word", "kelu"), new Result("learn", "technology", "SS"),
				new Result("hit", "fuel", "10"), new Result("heal", "fuel", "4"),
				new Result("destroy", "DR", ""), new Result("forget", "word", ""), new Result("forget", "SS", "")
			};
			view.ShowResultValues(results);
			Assert.Equal(5, player.SpaceShip.GetResourceCount(ResourceType.Gold));
			Assert.Equal(6 + 2, player.SpaceShip.GetResourceCount(ResourceType.Iron));
			Assert.False(player.SpaceShip.GetTechnology(TechnologyType.Telescope).IsWorking);
			// Fuel ends at 94 from a starting 100 after "hit fuel 10" and "heal fuel 4". "break
			// TE" stops the telescope and "destroy DR" removes the drill outright.
			Assert.Equal(94, player.Fuel);
			Assert.Null(player.SpaceShip.GetTechnology(TechnologyType.Drill));
			// "learn technology SS" puts solar sails on the learn list, while "forget SS" keeps
			// them off the known list.
			Assert.Contains(TechnologyType.SolarSails, player.ListLearnTechnologies);
			Assert.DoesNotContain(TechnologyType.SolarSails, player.ListKnownTechnologies);
			Assert.Single(player.ListKnownWords);

			// ShowResultValues writes each result's display text back into ResultName. Resource
			// results become "symbol;amount", word results become "word : meaning", and a
			// technology result keeps its code.
			Assert.Equal("Au;5", results[0].ResultName);
			Assert.Equal("Fe;4", results[1].ResultName);
			Assert.Equal("TE", results[2].ResultName);
			Assert.Equal("kelu : water", results[3].ResultName);
			Assert.Equal("10", results[5].ResultName);
			Assert.Equal("DR", results[7].ResultName);
			List<AdventureResultValueBar> bars = Bars();
			// The ten results produce eleven bars, and bar 2 shows the translated telescope name
			// for the "break" result.
			Assert.Equal(results.Count + 1, bars.Count);
			Assert.Contains(results[8].ResultName, new[] { "zorg", "kelu" });
			Assert.Equal(LanguageDictionary.Instance.GetTechnologyName("TE"), bars[2].ui.Key.text);

			// ForgetTechnology("all") echoes its argument and leaves only SpaceFolder known.
			// Breaking a technology or losing a resource that does not apply returns an empty
			// string.
			Assert.Equal("all", player.ForgetTechnology("all"));
			Assert.Equal(new List<TechnologyType> { TechnologyType.SpaceFolder }, player.ListKnownTechnologies);
			Assert.Equal(string.Empty, player.BreakTechnology("AN"));
			Assert.Equal(string.Empty, player.LoseResource("Pt", "2"));
		}

		[Fact]
		public void TheResultsCloseOnceAndRunThePendingActionOrTheWarp()
		{
			Player player = NewGame();
			AdventureView view = View.Instance.AdventureView;
			int after = 0;
			// The callback passed with the results runs once on the first HideResultValues. The
			// second call does nothing, and the view ends on the galaxy.
			view.ShowResultValues(new List<Result> { new Result("heal", "hull", "5") }, () => after++);
			view.HideResultValues();
			view.HideResultValues();
			Assert.Equal(1, after);
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);

			// A "warp forward 7" result moves the player to star 7 at once, counting one visited
			// star. CloseAdventure then starts the galaxy's scroll toward that star.
			view.ShowResultValues(new List<Result> { new Result("warp", "forward", "7") }, () => after++);
			Assert.Same(GalaxyView.Instance.Stars[7], player.CurrentStar);
			Assert.Equal(1, player.CountVisitedStars);
			view.CloseAdventure();
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);
			Assert.NotEqual(-1f, GalaxyView.Instance.StartTimeScrollingToStar);
			// An empty result list with no callback must not run the earlier callback again.
			view.ShowResultValues(new List<Result>());
			Assert.Equal(1, after);
		}

		[Fact]
		public void LosingTheEmbryoSaysSoThenGoesBackToTheSolarSystem()
		{
			Player player = NewGame();
			player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo);
			// Breaking the embryo clears aliveEmbryoId. Hiding the results then shows the
			// embryoLost message, and closing it returns to the solar system view after the 0.3 s
			// wait.
			View.Instance.AdventureView.ShowResultValues(new List<Result> { new Result("break", "EM", "") });
			Assert.Null(player.SpaceShip.aliveEmbryoId);
			View.Instance.AdventureView.HideResultValues();
			PopupMessage popup = View.Instance.ModalPanelPopup.GetComponentInChildren<PopupMessage>();
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("embryoLost"), popup.Text.text);
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");
			Assert.Equal(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);
		}

		[Fact]
		public void DebugModeRefillsTheGaugesAndBreaksATechnologyOnDemand()
		{
			Player player = NewGame();
			// Fuel drops to 40 first. The debug object is switched off and on, and after 2.1 s
			// with infinite resources enabled the test expects the gauge back at 100.
			GameplayManager.Instance.ChangeFuel(-60);
			DebugMode debug = DebugMode.Instance;
			debug.InfiniteRessources = true;
			debug.gameObject.SetActive(false);
			debug.gameObject.SetActive(true);
			Type("wait 2.1");
			Assert.Equal(100, player.Fuel);

			// Seed 8 fixes which technology breaks. The breakRandomTechno flag is consumed within
			// the 0.1 s wait and leaves exactly one technology not working.
			Random.seed = 8;
			debug.breakRandomTechno = true;
			Type("wait 0.1");
			Assert.False(debug.breakRandomTechno);
			Assert.Single(player.SpaceShip.GetTechnologies().FindAll(t => !t.IsWorking));
		}
	}
}
