using System.Collections.Generic;
using Microsoft.Xna.Framework;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using Xunit;

namespace VELRALIX.DerpOfDuty.Tests
{
	public class HitCircleTests
	{
		private readonly CImage m_pCImage = new CImage() { CircleList = new List<CCircle>() { new CCircle(20, 10, 5) } };
		private readonly CStage m_pCStage = new CStage();

		private CActor Add(int iOID, int iDrawOrder, bool bEnabled)
		{
			CActor pCActor = new CActor() { OID = iOID, DrawOrder = iDrawOrder, Enabled = bEnabled, Image = m_pCImage, Position = new Vector2(90, 100), Offset = new Vector2(10, 0) };
			m_pCStage.ActorList.Add(pCActor);
			return pCActor;
		}

		// A circle sits at the actor's drawn point plus its offset with Y pointing up, turned by the
		// actor's angle in degrees; offset and radius grow with the actor's scale.
		[Theory]
		[InlineData(1f, 0f, 120, 90, true)]
		[InlineData(1f, 0f, 120, 110, false)]
		[InlineData(1f, 90f, 110, 120, true)]
		[InlineData(2f, 0f, 150, 80, true)]
		[InlineData(2f, 0f, 152, 80, false)]
		public void ClickHitsCircleMovedByActor(float fScale, float fAngle, int iX, int iY, bool bHit)
		{
			CActor pCActor = Add(1, 0, true);
			pCActor.Scale = fScale;
			pCActor.Angle = fAngle;

			Assert.Equal(bHit ? pCActor : null, m_pCStage.OnClick(new Vector2(iX, iY)));
		}

		// The click goes to the highest DrawOrder among enabled actors, the lower OID on a tie;
		// disabled actors let it through.
		[Fact]
		public void ClickPicksTopmostEnabledActor()
		{
			Add(1, 1, true);
			Add(2, 9, false);
			Add(7, 5, true);
			CActor pCExpected = Add(4, 5, true);

			Assert.Same(pCExpected, m_pCStage.OnClick(new Vector2(120, 90)));
		}

		// Hover reacts only when the topmost enabled actor under the cursor has a conversation; an
		// actor covered by another never reacts.
		[Fact]
		public void HoverIgnoresCoveredActor()
		{
			CLevel pCLevel = CScriptRun.NewLevel();
			CActor pCTop = Add(1, 5, true);
			pCLevel.ConversationList.Add(new CConversation() { Actor = Add(2, 1, true), OnClickEnabled = true });
			m_pCImage.CircleList[0].CalcTransformedPosition(new Vector2(100, 100), 0f, 1f);

			Assert.False(m_pCStage.OnHover(new Vector2(120, 90)));
			pCTop.Enabled = false;
			Assert.True(m_pCStage.OnHover(new Vector2(120, 90)));
		}

		// A shooter target's circles shrink with its scale: radius 20 at scale 0.5 reaches 10
		// (plus the shot's 1).
		[Theory]
		[InlineData(311, true)]
		[InlineData(315, false)]
		public void TargetHitScalesWithTarget(int iX, bool bHit)
		{
			CImage pCImage = new CImage() { CircleList = new List<CCircle>() { new CCircle(0, 0, 20) } };
			CTarget pCTarget = new CTarget(pCImage, new Vector2(300, 300), Vector2.Zero, 0f, 0f, 0.5f);
			foreach (CCircle pCCircle in pCTarget.CircleList)
			{
				pCCircle.CalcTransformedPosition(pCTarget.Position, 0, pCTarget.Scale);
			}

			Assert.Equal(bHit, pCTarget.Intersects(new Vector2(iX, 300)));
		}
	}
}
