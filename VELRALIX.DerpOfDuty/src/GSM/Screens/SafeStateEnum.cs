/*
 * Names the six safe screen states, from turning lights on to exiting.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region SafeStateEnum
	public enum SafeStateEnum
	{
		TurnLightsOn,
		WaitingForInput,
		BlinkGreen,
		BlinkRed,
		TurnLightsOff,
		Exiting
	}
	#endregion
}
