namespace VELRALIX.DerpOfDuty.Enumerations
{
	#region KegColorEmum
	/// <summary>
	/// The colour of a target keg.
	/// </summary>
	public enum KegColorEmum
	{
	}
	#endregion
}
