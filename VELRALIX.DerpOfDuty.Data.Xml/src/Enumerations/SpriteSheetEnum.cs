namespace VELRALIX.DerpOfDuty.Enumerations
{
	#region SpriteSheetEnum
	/// <summary>
	/// The sprite sheets. CSpriteSheetFactory reads slot (int)value - 1, so the values are fixed.
	/// Every GUI name asks for keys of the one Gui sheet, so they all share value 1; value 3 has no sheet.
	/// </summary>
	public enum SpriteSheetEnum
	{
		Gui = 1,
		GUI = 1,
		GuiTexture = 1,
		GUIControlIcons = 1,
		Common = 1,
		SpriteSheet01 = 1,
		Gameplay = 1,
		GAMEPLAY = 1,
		DODAtlas = 1,
		Hud = 1,
		Units = 1,
		SpriteSheetMainExtraContentRuntime = 1,
		Girl = 2,
		Exterior = 4,
		WardenAndCherry = 5,
		Items = 6,
		Furniture = 7,
		Rednecks = 8,
		Effects = 9,
		ToasterPuzzle = 10,
		BeerLifter = 11,
		TargetShooter = 12
	}
	#endregion
}
