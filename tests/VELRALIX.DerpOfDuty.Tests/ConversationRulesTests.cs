using System;
using System.Linq;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Enumerations;
using Xunit;

namespace VELRALIX.DerpOfDuty.Tests
{
	public class ConversationRulesTests
	{
		private readonly CLevel m_pCLevel = CScriptRun.NewLevel();
		private readonly CActor m_pCActor = new CActor();

		private CConversation Add(int iOID, int iLock, bool bExcludeWordCount = false)
		{
			CConversation pCConversation = new CConversation() { OID = iOID, Actor = m_pCActor, OnClickEnabled = true, ExcludeWordCount = bExcludeWordCount };
			pCConversation.SetLock(iLock);
			m_pCLevel.ConversationList.Add(pCConversation);
			return pCConversation;
		}

		// Group N is the OIDs N*10000 to (N+1)*10000-1.
		[Theory]
		[InlineData(ActionType.DISABLE_CONVERSATIONS_IN_GROUP, false)]
		[InlineData(ActionType.ENABLE_CONVERSATIONS_IN_GROUP, true)]
		public void GroupCommandsSwitchOnlyThatGroup(ActionType enumAction, bool bDisabledBefore)
		{
			foreach (int iOID in new[] { 29999, 30000, 39999, 40000 })
			{
				Add(iOID, 0).IsDisabled = bDisabledBefore;
			}

			CScriptRun.Run(CScriptRun.C(enumAction, "3"));

			Assert.Equal(new[] { bDisabledBefore, !bDisabledBefore, !bDisabledBefore, bDisabledBefore }, m_pCLevel.ConversationList.Select(pC => pC.IsDisabled));
		}

		// UNLOCK_CONVERSATION unlocks the inclusive OID range except ExcludeWordCount ones, and a
		// click on the actor then offers exactly its unlocked, enabled, on-click conversations.
		[Fact]
		public void UnlockedRangeIsWhatTheActorOffers()
		{
			foreach (int iOID in new[] { 9, 10, 20, 21 })
			{
				Add(iOID, 1);
			}
			Add(15, 1, true);
			Add(12, 0).IsDisabled = true;
			Add(13, 0).OnClickEnabled = false;

			CScriptRun.Run(CScriptRun.C(ActionType.UNLOCK_CONVERSATION, "10", "20"));

			Assert.Equal(new[] { 10, 20 }, m_pCLevel.FindConversationList(m_pCActor, false).Select(pC => pC.OID));
		}

		// RESET_CONVERSATIONS sets the lock of the inclusive OID range to 1, excluded ones too.
		[Fact]
		public void ResetLocksWholeRangeOnce()
		{
			Add(9, 0);
			Add(10, 0);
			Add(15, -1, true);
			Add(20, 3);
			Add(21, 0);

			CScriptRun.Run(CScriptRun.C(ActionType.RESET_CONVERSATIONS, "10", "20"));

			Assert.Equal(new[] { 0, 1, 1, 1, 0 }, m_pCLevel.ConversationList.Select(pC => pC.GetLock()));
		}

		// The lock is a counter: each lock needs its own unlock.
		[Theory]
		[InlineData(ActionType.LOCK_CONVERSATION_PARAM1, 2)]
		[InlineData(ActionType.UNLOCK_CONVERSATION_PARAM1, 0)]
		public void SingleLockCommandsCount(ActionType enumAction, int iLockAfter)
		{
			CConversation pCConversation = Add(10, 1);

			CScriptRun.Run(CScriptRun.C(enumAction, "10"));

			Assert.Equal(iLockAfter, pCConversation.GetLock());
		}

		// A conversation flagged ExcludeWordCount refuses single lock and unlock commands.
		[Theory]
		[InlineData(ActionType.LOCK_CONVERSATION_PARAM1)]
		[InlineData(ActionType.UNLOCK_CONVERSATION_PARAM1)]
		public void SingleLockCommandsRefuseExcluded(ActionType enumAction)
		{
			CConversation pCConversation = Add(10, 1, true);

			Assert.Throws<Exception>(() => CScriptRun.Run(CScriptRun.C(enumAction, "10")));
			Assert.Equal(1, pCConversation.GetLock());
		}
	}
}
