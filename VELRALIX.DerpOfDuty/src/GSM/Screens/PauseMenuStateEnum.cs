/*
 * Names the pause menu's three states: processing, fading to black and exiting.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region PauseMenuStateEnum
	public enum PauseMenuStateEnum
	{
		Processing,
		FadingToBlack,
		Exiting
	}
	#endregion
}
