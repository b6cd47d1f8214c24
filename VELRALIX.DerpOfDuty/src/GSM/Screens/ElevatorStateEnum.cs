/*
 * Names the six elevator screen states, from turning lights on to exiting.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region ElevatorStateEnum
	public enum ElevatorStateEnum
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
