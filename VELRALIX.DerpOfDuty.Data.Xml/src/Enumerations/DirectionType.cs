namespace VELRALIX.DerpOfDuty.Enumerations
{
	#region DirectionType
	/// <summary>
	/// The four directions an avatar faces or walks in.
	/// </summary>
	public enum DirectionType
	{
		Right,
		Left,
		Up,
		Down
	}
	#endregion
}
