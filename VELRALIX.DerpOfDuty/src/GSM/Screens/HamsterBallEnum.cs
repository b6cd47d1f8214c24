namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region HamsterBallEnum
	public enum HamsterBallEnum
	{
		/// <summary>
		/// Slots of the hamster ball source rectangles. Frames1 to Frames4 are 1 to 4 because the
		/// same array is also indexed by CHamsterBall.GetAnimationFrame(), which runs 1 to 4.
		/// </summary>
		Background = 0,
		Frames1 = 1,
		Frames2 = 2,
		Frames3 = 3,
		Frames4 = 4,
		ForegroundOuter = 5,
		ForegroundInner = 6
	}
	#endregion
}
