using System.Linq;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Enumerations;
using Xunit;

namespace VELRALIX.DerpOfDuty.Tests
{
	public class LevelPositionTests
	{
		// Playing act n marks every level-script command up to and including the LEVEL "ACT n"
		// marker complete, so the script starts with that act's first command.
		[Fact]
		public void PositionLevelCompletesScriptThroughChosenAct()
		{
			CLevel pCLevel = new CLevel();
			pCLevel.ScriptCommandList.AddRange(new[] {
				CScriptRun.C(ActionType.SHOW_MAP), CScriptRun.C(ActionType.LEVEL, "ACT 1"), CScriptRun.C(ActionType.SHOW_MAP),
				CScriptRun.C(ActionType.LEVEL, "ACT 2"), CScriptRun.C(ActionType.SHOW_MAP), CScriptRun.C(ActionType.LEVEL, "ACT 3") });

			pCLevel.PositionLevel(2);

			Assert.Equal(new[] { true, true, true, true, false, false }, pCLevel.ScriptCommandList.Select(pC => pC.IsComplete()));
		}
	}
}
