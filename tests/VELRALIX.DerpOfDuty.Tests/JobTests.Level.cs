using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Screens;
using VELRALIX.DerpOfDuty.Tests.Jobs;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;

namespace VELRALIX.DerpOfDuty.Tests
{
	/// <summary>
	/// The jobs of the level (Xml/DERP.of.DUTY.Editor.Data): the map, the shop stage (location 21)
	/// with its clerk (actor 1001), items and mini-games, the trial end and the full version's
	/// acts, each played from the main menu with the pad.
	/// </summary>
	public partial class JobTests
	{
		#region Level jobs
		[Fact]
		public void MapWalksToConnectedLocationsAndEntersOnlyAnOpenOne()
		{
			PlayToMap();
			Assert.Equal(20, m_pGame.Get(() => Level.GetPlayer().Location.OID));
			// Left of the start lies location 22, locked: A there says so and enters nothing.
			WalkTo(-1, 22);
			m_pGame.Hold(Buttons.A, () => CAudioRenderer.IsSoundPlaying("Derp.Says.Locked"));
			Assert.IsType<CTrailerParkScreen>(m_pGame.Get(() => m_pGame.Top));
			// Back over the start to the shop, which A enters.
			WalkTo(1, 21);
			m_pGame.Until(() => CAudioRenderer.IsMusicPlaying("Episode.3.Map.Music"));
			Cue pMapCue = m_pGame.Get(() => (Cue)CGameHarness.Field(CAudioRenderer.GetInstance, "m_pMusicCue"));
			m_pGame.Press(Buttons.A);
			m_pGame.WaitFor<CTrailerScreen>();
			Assert.True(m_pGame.Get(() => Level.InTrailer));
			// The stage's music takes the place of the map's, whose cue is stopped and let go.
			m_pGame.Until(() => CAudioRenderer.IsMusicPlaying("Episode.3.Stage.Music"));
			Assert.True(m_pGame.Get(() => !pMapCue.IsPlaying && pMapCue.IsDisposed));
			// An actor drawn with a random alpha fades: its tint's alpha is scaled with its colour.
			m_pGame.Do(() => Level.FindActor(1001).RandomAlpha = true);
			Func<Color> pTint = () => (Color)CGameHarness.Field(CViewLocator.GetTrailerRenderer(), "m_pRandomAlphaColor");
			m_pGame.Until(() => pTint().R > 0);
			Color pColor = m_pGame.Get(pTint);
			Assert.Equal(pColor.R, pColor.A);
		}

		[Fact]
		public void ClerksAnswerThatTakesThePlayerIntoAStageLeavesWithHimForTheMap()
		{
			CTrailerScreen pStage = EnterShop();
			// "Nothing." on the topic "Work" takes him into the shop's stage once more, and waits
			// until he is out of the trailer.
			m_pGame.Do(() => Level.GetConversation(20002).GetLineByOid(1).AnswerList[3].CommandList.AddRange(new[]
			{
				new CCommand() { Action = ActionType.ENTER_TO_TRAILER_PARK, Param1 = "21" },
				new CCommand() { Action = ActionType.IF_NOT_IN_TRAILER }
			}));
			Click(pStage, 1001);
			WaitState(pStage, StageStateEnum.WaitingForConversationInput);
			m_pGame.Press(Buttons.DPadDown);
			m_pGame.Press(Buttons.A);
			Answer(pStage, 4);
			m_pGame.Until(() => m_pGame.Top is CTrailerScreen && m_pGame.Top != pStage && m_pGame.Top.ScreenState == ScreenState.Active);
			CTrailerScreen pInner = m_pGame.Get(() => (CTrailerScreen)m_pGame.Top);
			Answer(pInner);
			WaitState(pInner, StageStateEnum.WaitingForMouseInput);
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CTrailerParkScreen>();
			Assert.False(m_pGame.Get(() => Level.InTrailer));
		}

		[Fact]
		public void ClerksAnswerLeadsToTheNextLineAndTheNextTopic()
		{
			CTrailerScreen pStage = EnterShop();
			Click(pStage, 1001);
			WaitState(pStage, StageStateEnum.WaitingForConversationInput);
			m_pGame.Press(Buttons.A);
			Assert.Equal((20001, 1), Line(pStage));
			Answer(pStage, 1);
			Assert.Equal((20001, 2), Line(pStage));
			Answer(pStage);
			Assert.Equal((20001, 3), Line(pStage));
			// Line 3 hands over to the next conversation, the topic "Work".
			Answer(pStage);
			Assert.Equal((20002, 1), Line(pStage));
			Answer(pStage, 4);
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
		}

		[Fact]
		public void ItemsAreTakenViewedCombinedAndUsed()
		{
			CTrailerScreen pStage = EnterShop();
			TakeKey(pStage);
			Click(pStage, 1004);
			Answer(pStage);
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
			Click(pStage, 1005);
			Answer(pStage);
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
			Assert.Equal(new[] { 1002, 1004, 1005 }, Items());

			m_pGame.Press(Buttons.Y);
			CInventoryScreen pInventory = m_pGame.WaitFor<CInventoryScreen>();
			m_pGame.Press(Buttons.Y);
			Assert.Equal(InventoryEnum.ViewItem, m_pGame.Get(() => CGameHarness.Field(pInventory, "m_pInventoryEnum")));
			m_pGame.Press(Buttons.B);
			// X on the handle, X on the blade: the hammering builds the tool out of them.
			SelectItem(pInventory, 2);
			m_pGame.Press(Buttons.X);
			SelectItem(pInventory, 3);
			m_pGame.Hold(Buttons.X, () => CAudioRenderer.IsSoundPlaying("Hammering"));
			m_pGame.Until(() => Level.ItemList.Count == 2);
			Assert.Equal(new[] { 1002, 1006 }, Items());

			// The key, used on the door, is given away.
			SelectItem(pInventory, 1);
			UseKeyOnDoor(pStage, false);
			Assert.Equal(new[] { 1006 }, Items());
			Assert.Equal(1, m_pGame.Get(() => Level.CompletedQuestCounter));
		}

		[Fact]
		public void PauseResumesWithItsSoundsOrQuitsToTheMainMenu()
		{
			PlayToMap();
			// A looping sound stands for what plays on when the pause comes (the level has none).
			m_pGame.Do(() => CAudioRenderer.PlaySoundInstance("Engine.In.Loop", true, 1f));
			Func<bool> pPlaying = () => CAudioRenderer.IsSoundPlaying("Engine.In.Loop");
			foreach (Buttons eClose in new[] { Buttons.A, Buttons.B })
			{
				m_pGame.Press(Buttons.Start);
				m_pGame.WaitFor<CPauseMenu>();
				Assert.False(m_pGame.Get(pPlaying));
				m_pGame.Press(eClose);
				m_pGame.WaitFor<CTrailerParkScreen>();
				Assert.True(m_pGame.Get(pPlaying));
			}
			m_pGame.Press(Buttons.Start);
			m_pGame.Choose(m_pGame.WaitFor<CPauseMenu>(), 1);
			m_pGame.WaitFor<CMainMenuScreen>();
			Assert.False(m_pGame.Get(pPlaying));
		}

		[Fact]
		public void TrialEndsAfterTheQuestInThePurchaseScreen()
		{
			CTrailerScreen pStage = EnterShop();
			TakeKey(pStage);
			UseKeyOnDoor(pStage, true);
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CTrailerParkScreen>();
			m_pGame.Until(() => Level.GetPlayer().TrialIsOver);
			m_pGame.Press(Buttons.A);
			m_pGame.WaitFor<CPurchaseScreen>();
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CTrailerParkScreen>();
		}

		[Fact]
		public void FinishedActEndsInTheCreditsOverTheMainMenu()
		{
			try
			{
				Guide.IsTrialMode = false;
				CTrailerScreen pStage = EnterShop();
				TakeKey(pStage);
				UseKeyOnDoor(pStage, true);
				m_pGame.Press(Buttons.B);
				m_pGame.WaitFor<CCreditsScreen>();
				IGameScreen[] pScreens = m_pGame.Get(() => m_pGame.Screens);
				Assert.IsType<CMainMenuScreen>(pScreens[pScreens.Length - 2]);
			}
			finally
			{
				EndFullVersion();
			}
		}

		[Fact]
		public void FullVersionMenuPlaysTheActPickedOnItsRow()
		{
			try
			{
				Guide.IsTrialMode = false;
				CMainMenuScreen pMenu = m_pGame.ToMainMenu();
				// Unlock Full Version goes and the act row opens under Play.
				m_pGame.Until(() => ((System.Collections.IList)CGameHarness.Field(pMenu, "m_pIMenuEntry")).Count == 4
					&& (int)CGameHarness.Field(pMenu, "m_iActMenuVerticalPosition") == (int)CGameHarness.Field(pMenu, "m_iActMenuVerticalMaximum"));
				m_pGame.Press(Buttons.DPadRight);
				m_pGame.Press(Buttons.A);
				m_pGame.WaitFor<CTrailerParkScreen>(30);
				m_pGame.Until(() => !Level.GetPlayer().IsMovementLocked);
				// Act 1's block is marked done unrun (its quest wait too); act 2's block runs.
				List<CCommand> pScript = m_pGame.Get(() => Level.ScriptCommandList);
				int iAct2 = pScript.FindIndex(p => p.Action == ActionType.LEVEL && p.Param1 == "ACT 2");
				Assert.True(m_pGame.Get(() => pScript.Take(iAct2 + 1).All(p => p.IsComplete())));
				Assert.False(m_pGame.Get(() => pScript.Skip(iAct2).First(p => p.Action == ActionType.IS_QUEST_COMPLETE).IsComplete()));
				Assert.Equal(0, m_pGame.Get(() => Level.CompletedQuestCounter));
			}
			finally
			{
				EndFullVersion();
			}
		}
		#endregion

		#region Mini-games
		[Fact]
		public void SafeOpensOn2013AndBLeavesIt()
		{
			CTrailerScreen pStage = EnterShop();
			Open<CSafeScreen>(pStage, 2, 1);
			m_pGame.Press(Buttons.B);
			Assert.Equal((20002, 3), Line(pStage));
			Answer(pStage);
			CSafeScreen pSafe = Open<CSafeScreen>(pStage, 2, 1);
			foreach (int iKey in new[] { 1102, 1100, 1101, 1103 })
			{
				m_pGame.PointAt(pSafe, ActorPosition(iKey));
				// The hand turns green over a key.
				Assert.Equal(Color.Green, m_pGame.Get(() => CGameHarness.Field(pSafe, "m_pMouseColor")));
				m_pGame.Press(Buttons.A);
			}
			Assert.Equal((20002, 2), Line(pStage));
		}

		[Fact]
		public void ElevatorTakes320AndBLeavesIt()
		{
			CTrailerScreen pStage = EnterShop();
			Open<CElevatorScreen>(pStage, 2, 2);
			m_pGame.Press(Buttons.B);
			Assert.Equal((20002, 3), Line(pStage));
			Answer(pStage);
			WinElevator(pStage);
		}

		[Fact]
		public void ToiletSafeOpensOnRed7Green1Blue4AndBLeavesIt()
		{
			CTrailerScreen pStage = EnterShop();
			Open<CToiletSafeScreen>(pStage, 2, 3);
			m_pGame.Press(Buttons.B);
			Assert.Equal((20002, 3), Line(pStage));
			Answer(pStage);
			CToiletSafeScreen pToilet = Open<CToiletSafeScreen>(pStage, 2, 3);
			// Red right 3 times, green left once, blue left 4 times; each click turns a dial 36°.
			foreach (int iArrow in new[] { 1302, 1302, 1302, 1303, 1305, 1305, 1305, 1305 })
			{
				m_pGame.Until(() => (ToiletSafeStateEnum)CGameHarness.Field(pToilet, "m_pToiletSafeStateEnum") == ToiletSafeStateEnum.WaitingForInput);
				Click(pToilet, iArrow);
			}
			Assert.Equal((20002, 2), Line(pStage));
		}

		[Fact]
		public void VendingMachineIsWonOverFiveRoundsAndBLeavesIt()
		{
			CTrailerScreen pStage = EnterShop();
			Open<CVendingMachineScreen>(pStage, 3, 1);
			m_pGame.Press(Buttons.B);
			Assert.Equal((20003, 3), Line(pStage));
			Answer(pStage);
			CVendingMachineScreen pVending = Open<CVendingMachineScreen>(pStage, 3, 1);
			// Each time the machine waits, the player presses the next button it flashed.
			while (!m_pGame.Get(() => CModelLocator.GetMiniGame().IsSuccess))
			{
				m_pGame.Until(() => CModelLocator.GetMiniGame().IsSuccess
					|| (VendingStateEnum)CGameHarness.Field(pVending, "m_pVendingStateEnum") == VendingStateEnum.WaitingForInput);
				if (!m_pGame.Get(() => CModelLocator.GetMiniGame().IsSuccess))
					Click(pVending, m_pGame.Get(() => ((List<int>)CGameHarness.Field(pVending, "m_iButtonPressList"))[0]));
			}
			Assert.Equal((20003, 2), Line(pStage));
		}

		[Fact]
		public void TargetShooterIsWonOnFiveCalledTargetsAndLeftThroughThePause()
		{
			CTrailerScreen pStage = EnterShop();
			Open<CTargetShooterScreen>(pStage, 3, 2);
			// B does not leave the shooter; the pause menu's Quit does, to the main menu.
			m_pGame.Press(Buttons.B);
			m_pGame.Press(Buttons.Start);
			m_pGame.Choose(m_pGame.WaitFor<CPauseMenu>(), 1);
			m_pGame.WaitFor<CMainMenuScreen>();

			pStage = EnterShop();
			PlayTheShooter(Open<CTargetShooterScreen>(pStage, 3, 2));
			Assert.Equal((20003, 2), Line(pStage));
		}

		[Fact]
		public void FakeCreditsAfterAWonGameReadAsFailed()
		{
			CTrailerScreen pStage = EnterShop();
			WinElevator(pStage);
			Assert.True(m_pGame.Get(() => CModelLocator.GetMiniGame().IsSuccess));
			Answer(pStage);
			Open<CFakeCreditsScreen>(pStage, 3, 3);
			Assert.Equal((20003, 4), Line(pStage));
			Assert.False(m_pGame.Get(() => CModelLocator.GetMiniGame().IsSuccess));
		}
		#endregion

		#region Helpers
		private static CLevel Level
		{
			get { return CModelLocator.GetLevel(); }
		}

		private Vector2 ActorPosition(int iActor)
		{
			return m_pGame.Get(() => Level.FindActor(iActor).Position);
		}

		private int[] Items()
		{
			return m_pGame.Get(() => Level.ItemList.Select(p => p.Actor.OID).ToArray());
		}

		/// <summary>
		/// Play from the main menu, until the level script has lit the map and freed the player.
		/// </summary>
		private void PlayToMap()
		{
			m_pGame.Choose(m_pGame.ToMainMenu(), 0);
			m_pGame.WaitFor<CTrailerParkScreen>(30);
			m_pGame.Until(() => !Level.IsDark && !Level.GetPlayer().IsMovementLocked);
		}

		private void WalkTo(float fX, int iLocation)
		{
			m_pGame.Stick(fX, 0, () => Level.GetPlayer().Location?.OID == iLocation);
		}

		/// <summary>
		/// Into the shop and past its welcome line, to the cursor.
		/// </summary>
		private CTrailerScreen EnterShop()
		{
			PlayToMap();
			WalkTo(1, 21);
			m_pGame.Press(Buttons.A);
			CTrailerScreen pStage = m_pGame.WaitFor<CTrailerScreen>();
			Answer(pStage);
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
			return pStage;
		}

		private void WaitState(CTrailerScreen pStage, StageStateEnum eState)
		{
			m_pGame.Until(() => (StageStateEnum)CGameHarness.Field(pStage, "m_pStageStateEnum") == eState);
		}

		/// <summary>
		/// The conversation and line the stage shows, once it waits for an answer.
		/// </summary>
		private (int, int) Line(CTrailerScreen pStage)
		{
			WaitState(pStage, StageStateEnum.WaitingForAnswerInput);
			return m_pGame.Get(() => (pStage.GetActiveConversation().OID, pStage.GetActiveConversation().GetCurrentLine().OID));
		}

		/// <summary>
		/// Once a line is shown, moves down to the answer and presses A (A alone goes on from a
		/// line without answers).
		/// </summary>
		private void Answer(CTrailerScreen pStage, int iAnswer = 1)
		{
			WaitState(pStage, StageStateEnum.WaitingForAnswerInput);
			for (int iDown = 1; iDown < iAnswer; iDown++)
				m_pGame.Press(Buttons.DPadDown);
			m_pGame.Press(Buttons.A);
		}

		private void Click(IGameScreen pScreen, int iActor)
		{
			m_pGame.PointAt(pScreen, ActorPosition(iActor));
			m_pGame.Press(Buttons.A);
		}

		private void SelectItem(CInventoryScreen pInventory, int iItem)
		{
			int iSelected = m_pGame.Get(() => (int)CGameHarness.Field(pInventory, "m_iSelectedItem"));
			m_pGame.Stick(Math.Sign(iItem - iSelected), 0, () => (int)CGameHarness.Field(pInventory, "m_iSelectedItem") == iItem);
		}

		/// <summary>
		/// The clerk's topic "The key", answer "Yes, please." (ADD_ITEM), his lines, and "Nothing."
		/// on the topic "Work" that follows.
		/// </summary>
		private void TakeKey(CTrailerScreen pStage)
		{
			Click(pStage, 1001);
			WaitState(pStage, StageStateEnum.WaitingForConversationInput);
			m_pGame.Press(Buttons.A);
			Answer(pStage, 1);
			Answer(pStage);
			Answer(pStage);
			Answer(pStage, 4);
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
		}

		/// <summary>
		/// A on the selected item (the key) in the inventory, then A on the door: its line's
		/// commands take the key (REMOVE_ITEM) and complete the quest.
		/// </summary>
		private void UseKeyOnDoor(CTrailerScreen pStage, bool bOpenInventory)
		{
			if (bOpenInventory)
			{
				m_pGame.Press(Buttons.Y);
				m_pGame.WaitFor<CInventoryScreen>();
			}
			m_pGame.Press(Buttons.A);
			WaitState(pStage, StageStateEnum.WaitingForUseMouseInput);
			Click(pStage, 1003);
			Answer(pStage);
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
		}

		/// <summary>
		/// The clerk's topic and answer whose commands open the mini-game (SHOW_MINI_GAME).
		/// </summary>
		private T Open<T>(CTrailerScreen pStage, int iTopic, int iAnswer) where T : IGameScreen
		{
			WaitState(pStage, StageStateEnum.WaitingForMouseInput);
			Click(pStage, 1001);
			WaitState(pStage, StageStateEnum.WaitingForConversationInput);
			for (int iDown = 1; iDown < iTopic; iDown++)
				m_pGame.Press(Buttons.DPadDown);
			m_pGame.Press(Buttons.A);
			Answer(pStage, iAnswer);
			return m_pGame.WaitFor<T>();
		}

		/// <summary>
		/// Types 3, 2, 0 on the elevator panel; its win branch follows.
		/// </summary>
		private void WinElevator(CTrailerScreen pStage)
		{
			CElevatorScreen pElevator = Open<CElevatorScreen>(pStage, 2, 2);
			foreach (int iKey in new[] { 1203, 1202, 1200 })
				Click(pElevator, iKey);
			// The typed code, which the panel's LED shows.
			Assert.Equal("320", m_pGame.Get(() => CGameHarness.Field(pElevator, "m_sbText").ToString()));
			Assert.Equal((20002, 2), Line(pStage));
		}

		/// <summary>
		/// Plays the shooter to its end from the middle column (x 640): the upper row of targets
		/// moves right, the lower left, 4 px an update. The crosshair goes to the row where the
		/// next target Vikki calls for comes, and A fires when that target will be under it as
		/// the shot lands, 16 updates (64 px) later.
		/// </summary>
		private void PlayTheShooter(CTargetShooterScreen pShooter)
		{
			string[] sCalled = { null, "Zamboni.Target", "Truck.Target", "Nikki.Target" };
			m_pGame.Until(() =>
			{
				if (!m_pGame.Screens.Contains(pShooter))
					return true;
				Vector2 vecAim = (Vector2)CGameHarness.Field(pShooter, "m_vecMousePosition");
				string sName = sCalled[(int)CGameHarness.Field(pShooter, "m_iTargetWord")];
				CTarget pNext = ((List<CTarget>)CGameHarness.Field(pShooter, "m_pCTargetList"))
					.Where(p => !p.IsDead && p.Name == sName)
					.Select(p => (pTarget: p, fAhead: (p.Position.Y < 360 ? 640 - p.Position.X : p.Position.X - 640) - 64))
					.Where(p => p.fAhead >= Math.Abs(p.pTarget.Position.Y - vecAim.Y) * 0.5f - 20)
					.OrderBy(p => p.fAhead).Select(p => p.pTarget).FirstOrDefault();
				float fRow = pNext == null ? vecAim.Y : pNext.Position.Y;
				CTestPad.SetLeftStick(0, Math.Abs(fRow - vecAim.Y) > 8 ? -Math.Sign(fRow - vecAim.Y) : 0);
				// A stays down while the shot lines up, which fires it once.
				CTestPad.SetButton(Buttons.A, pNext != null && Math.Abs(fRow - vecAim.Y) <= 8
					&& Math.Abs(pNext.Position.X + Math.Sign(360 - fRow) * 64 - 640) <= 20
					&& ((TimeSpan)CGameHarness.Field(pShooter, "m_tsWordTimerDelay")).TotalSeconds > 0.5);
				return false;
			}, 90);
			CTestPad.SetLeftStick(0, 0);
			CTestPad.SetButton(Buttons.A, false);
		}

		/// <summary>
		/// Back to the trial the game runs in, with a main menu built for it.
		/// </summary>
		private void EndFullVersion()
		{
			Guide.IsTrialMode = true;
			m_pGame.ToMainMenu();
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CStartScreen>();
		}
		#endregion
	}
}
