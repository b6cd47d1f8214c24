/*
 * Names the toilet safe screen states, covering dial rotation in both directions and code
 * validation.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region ToiletSafeStateEnum
	public enum ToiletSafeStateEnum
	{
		TurnLightsOn,
		WaitingForInput,
		RotateDialClockwiseInitialize,
		RotateDialCounterClockwiseInitialize,
		RotateDial,
		ValidatingCode,
		TurnLightsOff,
		Exiting
	}
	#endregion
}
