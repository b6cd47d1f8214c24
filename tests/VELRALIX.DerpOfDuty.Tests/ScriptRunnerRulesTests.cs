using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Services;
using Xunit;

namespace VELRALIX.DerpOfDuty.Tests
{
	/// <summary>
	/// Runs script lists the way the map and stage screens do: one step of the first incomplete
	/// command per frame, through CScriptActions, on a registered level with a player and a
	/// mini-game.
	/// </summary>
	internal static class CScriptRun
	{
		public static CLevel NewLevel()
		{
			CLevel pCLevel = new CLevel();
			pCLevel.SetPlayer(new CPlayer());
			CModelLocator.Register(pCLevel);
			CModelLocator.Register(new CMiniGame());
			return pCLevel;
		}

		public static CCommand C(ActionType enumAction, string sParam1 = null, string sParam2 = null)
		{
			return new CCommand() { Action = enumAction, Param1 = sParam1, Param2 = sParam2 };
		}

		/// <summary>
		/// Steps the list until every command is complete or 30 frames have passed.
		/// </summary>
		public static List<CCommand> Run(CScriptActions pCScriptActions, List<CCommand> pCCommandList)
		{
			for (int i = 0; i < 30 && pCCommandList.Any(pC => !pC.IsComplete()); i++)
			{
				pCScriptActions.Update(new GameTime(), pCCommandList, null);
			}
			return pCCommandList;
		}

		public static List<CCommand> Run(params CCommand[] pCCommands)
		{
			return Run(new CScriptActions(), pCCommands.ToList());
		}
	}

	public class ScriptRunnerRulesTests : IDisposable
	{
		private readonly CLevel m_pCLevel = CScriptRun.NewLevel();

		public void Dispose()
		{
			Guide.IsTrialMode = true;
		}

		// IS_MINI_GAME_SUCCESSFUL runs its block only on success and MINI_GAME_FAILURE only on
		// failure; otherwise the block is skipped up to the first pending matching else, so an else
		// already passed by an earlier check in the same list does not end it.
		[Theory]
		[InlineData(ActionType.IS_MINI_GAME_SUCCESSFUL, ActionType.ELSE_SUCCESS, true)]
		[InlineData(ActionType.IS_MINI_GAME_SUCCESSFUL, ActionType.ELSE_SUCCESS, false)]
		[InlineData(ActionType.MINI_GAME_FAILURE, ActionType.ELSE_FAILURE, true)]
		[InlineData(ActionType.MINI_GAME_FAILURE, ActionType.ELSE_FAILURE, false)]
		public void MiniGameChecksRunBlockOnlyOnTheirResult(ActionType enumCheck, ActionType enumElse, bool bSuccess)
		{
			CModelLocator.GetMiniGame().IsSuccess = bSuccess;

			CScriptRun.Run(
				CScriptRun.C(enumCheck), CScriptRun.C(enumElse), CScriptRun.C(enumCheck),
				CScriptRun.C(ActionType.NIGHT_TIME_OFF), CScriptRun.C(enumElse), CScriptRun.C(ActionType.SHOW_MAP));

			Assert.Equal((enumCheck == ActionType.IS_MINI_GAME_SUCCESSFUL) != bSuccess, m_pCLevel.IsDark);
			Assert.True(m_pCLevel.IsStaticVisible);
		}

		// The block between IS_IN_TRIAL_MODE and the next pending ELSE_TRIAL runs only in the trial.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TrialCheckRunsTrialBlockOnlyInTrial(bool bTrial)
		{
			Guide.IsTrialMode = bTrial;

			CScriptRun.Run(
				CScriptRun.C(ActionType.IS_IN_TRIAL_MODE), CScriptRun.C(ActionType.ELSE_TRIAL), CScriptRun.C(ActionType.IS_IN_TRIAL_MODE),
				CScriptRun.C(ActionType.NIGHT_TIME_OFF), CScriptRun.C(ActionType.ELSE_TRIAL), CScriptRun.C(ActionType.SHOW_MAP));

			Assert.Equal(!bTrial, m_pCLevel.IsDark);
			Assert.True(m_pCLevel.IsStaticVisible);
		}

		// IF_IN_TRIAL_MODE holds the script for as long as the game is a trial.
		[Fact]
		public void TrialWaitHoldsScriptUntilFullVersion()
		{
			CScriptActions pCScriptActions = new CScriptActions();
			List<CCommand> pCCommandList = new List<CCommand>() { CScriptRun.C(ActionType.IF_IN_TRIAL_MODE), CScriptRun.C(ActionType.SHOW_MAP) };

			CScriptRun.Run(pCScriptActions, pCCommandList);
			Assert.False(m_pCLevel.IsStaticVisible);

			Guide.IsTrialMode = false;
			CScriptRun.Run(pCScriptActions, pCCommandList);
			Assert.True(m_pCLevel.IsStaticVisible);
		}

		// A true bool skips to the ELSE_BOOL with the same Param1, past other blocks' ELSE_BOOLs;
		// a false one runs the block.
		[Theory]
		[InlineData("true")]
		[InlineData("false")]
		public void BoolCheckSkipsToItsOwnElse(string sValue)
		{
			CScriptRun.Run(
				CScriptRun.C(ActionType.IS_BOOL_TRUE, "A", sValue), CScriptRun.C(ActionType.ELSE_BOOL, "B"),
				CScriptRun.C(ActionType.NIGHT_TIME_OFF), CScriptRun.C(ActionType.ELSE_BOOL, "A"),
				CScriptRun.C(ActionType.SHOW_MAP));

			Assert.Equal(Boolean.Parse(sValue), m_pCLevel.IsDark);
			Assert.True(m_pCLevel.IsStaticVisible);
		}

		// Each end of day releases one WAIT_FOR_TIMED_END_OF_DAY and is used up by it.
		[Fact]
		public void EndOfDayReleasesOneWait()
		{
			List<CCommand> pCCommandList = CScriptRun.Run(
				CScriptRun.C(ActionType.YOUR_TIME_IS_BETTER), CScriptRun.C(ActionType.WAIT_FOR_TIMED_END_OF_DAY),
				CScriptRun.C(ActionType.WAIT_FOR_TIMED_END_OF_DAY), CScriptRun.C(ActionType.SHOW_MAP));

			Assert.True(pCCommandList[1].IsComplete());
			Assert.False(pCCommandList[2].IsComplete());
			Assert.False(m_pCLevel.IsEndOfDay);
			Assert.False(m_pCLevel.IsStaticVisible);
		}

		// WAIT_FOR_GROUP_EOD n skips everything up to and including the n-th end-of-day wait.
		[Fact]
		public void GroupEndOfDaySkipsToNthWait()
		{
			CScriptRun.Run(
				CScriptRun.C(ActionType.WAIT_FOR_GROUP_EOD, "2"), CScriptRun.C(ActionType.NIGHT_TIME_OFF),
				CScriptRun.C(ActionType.WAIT_FOR_TIMED_END_OF_DAY), CScriptRun.C(ActionType.SHOW_MAP),
				CScriptRun.C(ActionType.WAIT_FOR_TIMED_END_OF_DAY), CScriptRun.C(ActionType.UNLOCK_MOUSE));

			Assert.True(m_pCLevel.IsDark);
			Assert.False(m_pCLevel.IsStaticVisible);
			Assert.False(m_pCLevel.GetPlayer().IsMovementLocked);
		}

		// LEVEL is only PositionLevel's act marker: the runner has no case for it and throws.
		[Fact]
		public void ActMarkerReachedByRunnerThrows()
		{
			Assert.Throws<Exception>(() => CScriptRun.Run(CScriptRun.C(ActionType.LEVEL, "ACT 2")));
		}

		// A finished list is held for more than 300 ms of frame time, then reset and reported done,
		// which ends the opening script on the map.
		[Fact]
		public void FinishedListEndsAfterGraceAndResets()
		{
			CScriptActions pCScriptActions = new CScriptActions();
			List<CCommand> pCCommandList = CScriptRun.Run(pCScriptActions, new List<CCommand>() { CScriptRun.C(ActionType.SHOW_MAP) });
			GameTime pGameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(200));

			pCScriptActions.Update(pGameTime, pCCommandList, null);
			Assert.True(pCScriptActions.GetExecuteCommands());
			Assert.True(pCCommandList[0].IsComplete());

			pCScriptActions.Update(pGameTime, pCCommandList, null);
			Assert.False(pCScriptActions.GetExecuteCommands());
			Assert.False(pCCommandList[0].IsComplete());
		}
	}
}
