namespace VELRALIX.DerpOfDuty.Enumerations
{
	#region SuspectStateEnum
	/// <summary>
	/// The state of one suspect slot of the player.
	/// </summary>
	public enum SuspectStateEnum
	{
		Dead
	}
	#endregion
}
