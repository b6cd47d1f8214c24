/*
 * Names the fifteen stage screen states, from entering the stage through choosing a conversation,
 * showing lines, waiting for answer, mouse or inventory input and running command lists, to
 * leaving. Values run 0 to 14 in declaration order.
 */
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	#region StageStateEnum
	/*==========================================================
	 * StageStateEnum
	 * 
	 * @comment Stage state enumeration for use in stage screen.
	 *==========================================================*/
	public enum StageStateEnum
	{
		EnteringStage,
		SelectConversation,
		WaitingForConversationInput,
		ExecutingPreLineCommands,
		DisplayingLine,
		WaitingForAnswerInput,
		ExecutingResponseCommands,
		ExecutingPostLineCommands,
		AdvancingDialogue,
		WaitingForMouseInput,
		WaitingForInventoryScreen,
		WaitingForUseMouseInput,
		InitializingOnExitCommands,
		ExecutingOnExitCommands,
		LeavingStage
	}
	#endregion
}
