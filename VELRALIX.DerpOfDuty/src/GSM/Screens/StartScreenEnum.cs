/*
 * Names the start screen's loading phases, ending with the Processing state.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region StartScreenEnum
	public enum StartScreenEnum
	{
		LoadingTextures,
		LoadingAudio,
		LoadingSpriteSheets,
		LoadingMisc,
		ConnectingComponentServices,
		Processing
	}
	#endregion
}
