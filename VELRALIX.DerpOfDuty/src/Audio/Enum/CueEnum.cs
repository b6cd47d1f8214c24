namespace VELRALIX.DerpOfDuty.Audio.Enum
{
	#region CueEnum
	public enum CueEnum
	{
		/// <summary>
		/// Sound names used through ToString(); each must match the alias CAudioRenderer loads.
		/// </summary>
		Hammering
	}
	#endregion
}
