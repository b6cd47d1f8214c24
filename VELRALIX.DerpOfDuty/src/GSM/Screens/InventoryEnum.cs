/*
 * Names four inventory modes, from selecting an item to viewing one, with values running 0 to 3.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region InventoryEnum
	/*==========================================================
	 * InventoryEnum
	 * 
	 * @comment Inventory management enumeration.
	 *==========================================================*/
	public enum InventoryEnum
	{
		SelectItem,
		CombineItems,
		Buiding,
		ViewItem
	}
	#endregion
}
