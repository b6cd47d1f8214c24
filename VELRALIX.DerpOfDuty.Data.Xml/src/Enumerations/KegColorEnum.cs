namespace VELRALIX.DerpOfDuty.Enumerations
{
	#region KegColorEnum
	/// <summary>
	/// The colour of a target keg.
	/// </summary>
	public enum KegColorEnum
	{
	}
	#endregion
}
