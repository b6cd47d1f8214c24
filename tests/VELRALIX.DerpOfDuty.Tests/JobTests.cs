/*
 * Each test plays one job on the game held by the shared CGameHarness: it presses pad buttons or
 * sets CTestPad directly, then waits for a screen or reads game state through m_pGame.Get. Most
 * tests first reach the main menu with ToMainMenu and pick an entry by its index with Choose. The
 * class-level attribute has CJobOrderer set the order in which the tests run.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using VELRALIX.DerpOfDuty.GSM.Screens;
using VELRALIX.DerpOfDuty.Tests.Jobs;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Views.Audio;

namespace VELRALIX.DerpOfDuty.Tests
{
	/// <summary>
	/// One test a job, played on the game that Program starts, with the pad.
	/// </summary>
	[TestCaseOrderer("VELRALIX.DerpOfDuty.Tests.Jobs.CJobOrderer", "VELRALIX.DerpOfDuty.Tests")]
	public partial class JobTests
	{
		private readonly CGameHarness m_pGame = CGameHarness.Get();

		[Fact]
		public void BootReachesTheStartScreenWithTheMenuMusic()
		{
			// Get() has booted the game through both logo screens to a loaded start screen.
			Assert.True(m_pGame.Get(() => m_pGame.Screens.Any(p => p is CStartScreen)));
			Assert.True(m_pGame.Get(() => CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music")));
		}

		[Fact]
		public void MusicEntryStopsAndRestartsTheMenuMusic()
		{
			CMainMenuScreen pMenu = m_pGame.ToMainMenu();
			m_pGame.Choose(pMenu, 1);
			// Entry 1 toggles the music: the first press turns it off and stops the menu track,
			// and A on the same entry turns both back on.
			Assert.False(m_pGame.Get(() => CAudioRenderer.IsMusicEnabled() || CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music")));
			m_pGame.Press(Buttons.A);
			Assert.True(m_pGame.Get(() => CAudioRenderer.IsMusicEnabled() && CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music")));
		}

		[Fact]
		public void OtherGamesShowsTheAdsUntilB()
		{
			m_pGame.Choose(m_pGame.ToMainMenu(), 2);
			m_pGame.WaitFor<CPelriLinMenuScreen>();
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CMainMenuScreen>();
		}

		[Fact]
		public void CreditsScrollUntilB()
		{
			m_pGame.Choose(m_pGame.ToMainMenu(), 3);
			m_pGame.WaitFor<CCreditsScreen>();
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CMainMenuScreen>();
		}

		[Fact]
		public void UnlockFullVersionAlertsWhenNobodyIsSignedIn()
		{
			// Entry 4 opens the purchase screen. Guide keeps the trial on, so X only raises an
			// alert, and IsTrialMode stays true afterwards.
			m_pGame.Choose(m_pGame.ToMainMenu(), 4);
			m_pGame.WaitFor<CPurchaseScreen>();
			m_pGame.Press(Buttons.X);
			m_pGame.WaitFor<CAlertMenu>();
			Assert.True(Guide.IsTrialMode);
			m_pGame.Press(Buttons.A);
			m_pGame.WaitFor<CPurchaseScreen>();
			m_pGame.Press(Buttons.B);
			m_pGame.WaitFor<CMainMenuScreen>();
		}

		[Fact]
		public void PlayOpensTheMap()
		{
			m_pGame.Choose(m_pGame.ToMainMenu(), 0);
			m_pGame.WaitFor<CTrailerParkScreen>(30);
		}

		[Fact]
		public void LinearDodgeAddsTheSpriteToWhatLiesUnderIt()
		{
			Color pResult = m_pGame.Get(() =>
			{
				GraphicsDevice pDevice = m_pGame.GraphicsDevice;
				using (RenderTarget2D pTarget = new RenderTarget2D(pDevice, 1, 1))
				using (Texture2D pPixel = new Texture2D(pDevice, 1, 1))
				using (SpriteBatch pSpriteBatch = new SpriteBatch(pDevice))
				{
					pPixel.SetData(new[] { Color.White });
					pDevice.SetRenderTarget(pTarget);
					// Worked example: the target is cleared to red 100 and a white pixel tinted
					// green 100 is drawn over it. Linear dodge adds the two colours, giving (100,
					// 100, 0).
					pDevice.Clear(new Color(100, 0, 0));
					pSpriteBatch.Begin(SpriteSortMode.Deferred, CPhotoShopBlendState.LinearDodge);
					pSpriteBatch.Draw(pPixel, Vector2.Zero, new Color(0, 100, 0));
					pSpriteBatch.End();
					// The target is unbound before GetData reads its single pixel back.
					pDevice.SetRenderTarget(null);
					Color[] pData = new Color[1];
					pTarget.GetData(pData);
					return pData[0];
				}
			});
			Assert.Equal(new Color(100, 100, 0), pResult);
		}

		[Fact]
		public void ExceptionInUpdateShowsTheCrashScreen()
		{
			m_pGame.ToMainMenu();
			Exception pException = new InvalidOperationException("test crash");
			// The game is crashed on purpose, and Recover at the end restores it so the tests that
			// follow run on a working game.
			m_pGame.Crash(pException);
			Assert.Same(pException, CGameHarness.Field(m_pGame.Game, "m_pException"));
			Assert.True((bool)CGameHarness.Field(m_pGame.Game, "m_bCrashOccurred"));
			// The crash screen is drawn in place of the screens while the game keeps running.
			System.Threading.Thread.Sleep(500);
			Assert.True(m_pGame.IsRunning);
			m_pGame.Recover();
		}

		[Fact]
		public void StartThenBackTwiceExitsTheGame()
		{
			m_pGame.ToMainMenu();
			// Back from the main menu leads to the start screen, and a second Back there exits the
			// game.
			m_pGame.Press(Buttons.Back);
			m_pGame.WaitFor<CStartScreen>();
			// Held down: the harness stops with the game, so it cannot let go.
			CTestPad.SetButton(Buttons.Back, true);
			Assert.True(m_pGame.WaitForExit(20));
		}
	}
}
