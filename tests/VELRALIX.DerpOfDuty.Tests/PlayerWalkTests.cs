using Microsoft.Xna.Framework;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Enumerations;
using Xunit;

namespace VELRALIX.DerpOfDuty.Tests
{
	public class PlayerWalkTests
	{
		private readonly CLocation m_pCSource = new CLocation() { OID = 1, Position = new Vector2(100, 100) };
		private readonly CLocation m_pCDestination = new CLocation() { OID = 2, Position = new Vector2(124, 132) };
		private readonly CPlayer m_pCPlayer = new CPlayer();

		public PlayerWalkTests()
		{
			m_pCPlayer.Location = m_pCSource;
		}

		private void Update(int iFrames)
		{
			for (int i = 0; i < iFrames; i++)
			{
				m_pCPlayer.Update(new GameTime());
			}
		}

		private void AssertAt(float fX, float fY)
		{
			Assert.Equal(fX, m_pCPlayer.GetPosition().X, 0.01f);
			Assert.Equal(fY, m_pCPlayer.GetPosition().Y, 0.01f);
		}

		// Within 5 degrees of straight up or down is a ladder (Up/Down); otherwise the side of the
		// screen decides Right or Left.
		[Theory]
		[InlineData(0, -100, DirectionType.Up)]
		[InlineData(0, 100, DirectionType.Down)]
		[InlineData(100, 0, DirectionType.Right)]
		[InlineData(-100, 0, DirectionType.Left)]
		[InlineData(-8, -100, DirectionType.Up)]
		[InlineData(-9, -100, DirectionType.Left)]
		[InlineData(9, 100, DirectionType.Right)]
		public void DestinationAngleChoosesDirection(int iDX, int iDY, DirectionType enumDirection)
		{
			m_pCPlayer.SetPlayersDestination(new CLocation() { Position = m_pCSource.Position + new Vector2(iDX, iDY) });

			Assert.Equal(enumDirection, m_pCPlayer.GetDirection());
		}

		// The player walks the straight line in equal steps of about 4 and, on arrival, stands on
		// the destination.
		[Fact]
		public void WalkFollowsLineAndArrives()
		{
			m_pCPlayer.SetPlayersDestination(m_pCDestination);

			Update(5);
			AssertAt(112, 116);
			Assert.Null(m_pCPlayer.Location);
			Assert.False(m_pCPlayer.IsAtDestination());

			Update(5);
			Assert.Same(m_pCDestination, m_pCPlayer.Location);
			Assert.True(m_pCPlayer.IsAtDestination());
			AssertAt(124, 132);
		}

		// Turning back mid-walk faces the other way, continues from the same spot and arrives at
		// the place the walk started from.
		[Fact]
		public void ReverseTurnsBackFromSameSpot()
		{
			m_pCPlayer.SetPlayersDestination(m_pCDestination);
			Update(3);

			m_pCPlayer.ReverseDirection();
			Update(1);

			Assert.Equal(DirectionType.Left, m_pCPlayer.GetDirection());
			AssertAt(104.8f, 106.4f);
			Update(2);
			Assert.Same(m_pCSource, m_pCPlayer.Location);
		}
	}
}
