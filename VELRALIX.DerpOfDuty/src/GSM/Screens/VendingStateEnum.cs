/*
 * Names the thirteen vending screen states. Most multi-frame steps come as a setup state followed
 * by a process state, such as ChooseFlashSequenceInitialize and then ChooseFlashSequenceProcess.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region VendingStateEnum
	public enum VendingStateEnum
	{
		TurnLightsOn,
		ChooseFlashSequenceInitialize,
		ChooseFlashSequenceProcess,
		FlashButtonSequenceInitialize,
		FlashButtonSequenceProcess,
		WaitingForInput,
		DisplayButtonPressInitialize,
		DisplayButtonPressProcess,
		ValidatingButtonPress,
		VictoryFlashStart,
		VictoryFlashProcess,
		TurnLightsOff,
		Exiting
	}
	#endregion
}
