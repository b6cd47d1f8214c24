/*
 * Shows a full-screen credits roll that scrolls upward over a black quad, keeps the menu music cue
 * running, and closes itself after seven seconds of active time. Update advances a pixel scroll
 * offset and counts down the timer. Draw lays every line out from the bottom of the viewport minus
 * that offset and, once the last line has passed above the top, raises a flag that the next Update
 * consumes to restart the roll from zero. On exit it clears the current level's mini-game flag.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.GSM.Gadgets;
using VELRALIX.DerpOfDuty.GSM.Input;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// The Credits Screen
    /// </summary>
    internal class CFakeCreditsScreen : IGameScreen
    {
        #region Constructors
        /// <summary>
        /// Zero transition times make the screen appear and disappear at once, with no fade in or
        /// out.
        /// </summary>
        public CFakeCreditsScreen() : base()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0);
            TransitionOffTime = TimeSpan.FromSeconds(0);
        }
        #endregion

        #region Fields
        private ContentManager          m_pContentManager = null;
        private Texture2D               m_pSpriteSheetTexture;
        /// <summary>
        /// Captured in LoadContent; Draw uses this copy for the scroll start and the background
        /// size, so a later viewport change is not seen until content is loaded again.
        /// </summary>
        private Viewport                m_pViewport = new Viewport();
        /// <summary>
        /// Pixels the roll has moved up; it grows by a fixed 2 per active Update rather than by
        /// elapsed time, so the speed follows the update rate, for example 120 pixels per second at
        /// 60 updates per second.
        /// </summary>
        private float                   m_fScrollPosition = 0;
        /// <summary>
        /// Written by Draw and cleared by Update; the draw pass is the only place that knows where
        /// the last line ends, so this is how it asks for a restart.
        /// </summary>
        private bool                    m_bResetScroll = false;
        /// <summary>
        /// Countdown of active time left before the screen closes; it is set only here, so it
        /// starts at seven seconds once per instance.
        /// </summary>
        private TimeSpan                m_pElapsedTimeSpan = TimeSpan.FromSeconds(7);
        #endregion

        #region Initialization
        /// <summary>
        /// Loads the graphics content
        /// </summary>
        public override void LoadContent()
        {
            // Created only when absent, so a repeated LoadContent reuses the existing manager;
            // UnloadContent nulls it so the next load builds a fresh one.
            if (m_pContentManager == null)
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            m_pViewport = ScreenManager.GraphicsDevice.Viewport;
            // Restarting at zero on every load puts the top of the logo at the bottom edge of the
            // viewport.
            m_fScrollPosition = 0;

            // The texture comes from the shared sprite sheet factory, not from this screen's
            // content manager.
            m_pSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Common);

            base.LoadContent();
        }

        /// <summary>
        /// Unloads the graphics content
        /// </summary>
        public override void UnloadContent()
        {
            m_pContentManager.Unload();
            m_pContentManager = null;
            base.UnloadContent();
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Handles input for the credits screen.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();
            if(pCInputState.IsMenuSelect(playerIndex))
                return;

            if(pCInputState.IsMenuCancel(playerIndex))
            {
                return ;
            }

            if(pCInputState.IsNewButtonPress(Buttons.Start, playerIndex))
                return ;
		}

		protected virtual void OnCancel()
		{
        }

		protected void OnCancel(object sender, EventArgs e)
		{
			OnCancel();
		}

        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the state of credits screen
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen">true if this screen is covered by another screens. If this is true then
        /// it shouldn't move into the position to accept input.</param>
        public override void Update(GameTime pGameTime,
                bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Base update runs first so the IsActive and ScreenState checks below see the state it
            // leaves for this frame.
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Timer, music and scrolling advance only while both conditions hold, so they stand
            // still whenever either fails.
            if (IsActive && ScreenState == ScreenState.Active)
            {
                m_pElapsedTimeSpan -= pGameTime.ElapsedGameTime;
                // Checked on every active frame, so the cue is started again if it stops, but only
                // while music is enabled.
                if (!CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music") && CAudioRenderer.IsMusicEnabled())
                    CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100.0f);

                m_fScrollPosition += 2;
                // The increment above runs first, so on a reset frame the position ends at exactly
                // 0 and the next Draw starts the roll from the bottom again.
                if (m_bResetScroll == true)
                {
                    m_fScrollPosition = 0;
                    m_bResetScroll = false;
                }

                // With the field's starting value, about 7 seconds of active updates pass before
                // this branch runs; at 2 pixels per update and 60 updates per second the roll has
                // moved about 840 pixels by then.
                if (m_pElapsedTimeSpan <= TimeSpan.Zero)
                {
                    // Cleared before ExitScreen so the level no longer reports an open mini-game
                    // once this screen leaves.
                    CModelLocator.GetLevel().IsMiniGameOpen = false;
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Draws the credits screen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont pSpriteFont;

            Color pColorHeader = new Color(255, 163, 6) * TransitionAlpha;
            Color pColorText = new Color(255, 255, 255) * TransitionAlpha;
            Color pColorBlack = new Color(0, 0, 0) * TransitionAlpha;

            StringBuilder pStringBuilder = new StringBuilder(50);

            Rectangle pStudioLogo = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Common, "VELRALIX Logo");
            Rectangle pAlien = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Common, "Hud - Alien");
            Rectangle pBlack = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Common, "Quad-Black");

            pSpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire26SpriteFont);

            // X is the middle of the viewport; Y starts at the bottom edge and falls as the scroll
            // offset grows, so for a 720-pixel-high viewport and a scroll of 200 the logo top is
            // at 520. The black quad drawn next uses TransitionAlpha and covers the whole viewport
            // before any credits are drawn.
            Vector2 pPos = new Vector2(m_pViewport.Width * 0.5f, m_pViewport.Height - m_fScrollPosition);
            // Half the logo width as origin centers the logo on the middle column.
            Vector2 origin = new Vector2(pStudioLogo.Width * 0.5f, 0);

            //Fade the background and then draw the studio logo
            pSpriteBatch.Draw(m_pSpriteSheetTexture, new Rectangle(0, 0, m_pViewport.Width, m_pViewport.Height), pBlack, pColorBlack);
            pSpriteBatch.Draw(m_pSpriteSheetTexture, pPos, pStudioLogo, pColorText, 0.0f, origin, 1.0f, SpriteEffects.None, 0);
            // Every later line is placed relative to this running Y, so inserting or removing an
            // entry shifts everything below it by the same amount.
            pPos.Y += pStudioLogo.Height + pSpriteFont.LineSpacing * 1;

            // Setting Length to 0 empties the shared StringBuilder so each Append starts fresh;
            // DrawString and MeasureString both accept it directly.
            pStringBuilder.Length = 0;
            pStringBuilder.Append("WWW.PIXELWORKSHOP.EXAMPLE");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X / 2, 0), 1.0f, SpriteEffects.None, 0);

            pPos.Y += pSpriteFont.LineSpacing * 6;
            pStringBuilder.Length = 0;
            // The origin uses the unscaled half width, and SpriteBatch applies the 1.25 scale
            // around that origin, so the title stays centered.
            pSpriteBatch.DrawString(pSpriteFont, "CREDITS", pPos, pColorText, 0, new Vector2(pSpriteFont.MeasureString("CREDITS").X / 2, 0), 1.25f, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("DESIGN & DEVELOPMENT:");
            // The header's origin is its full width plus 5, so its right edge sits 5 pixels left
            // of center; the value beside it uses an origin of -5, so it starts 5 pixels right of
            // center, giving two columns split around the middle.
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            // The icon drawn after this name sits 255 pixels right of center on the same row, with
            // its top-left corner at that point.
            pSpriteBatch.DrawString(pSpriteFont, "DANA WELLS", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);

            //I can force a texture into the "credit" section
            pSpriteBatch.Draw(m_pSpriteSheetTexture, pPos + new Vector2(255, 0), pAlien, pColorText, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
            // Sections are separated by three line heights, while extra names inside one section
            // step down by a single line height.
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("STORY:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "RILEY M. STONE", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 1;
            pSpriteBatch.DrawString(pSpriteFont, "DANA WELLS", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("ART:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "JORDAN P. HALE", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("ADDITION ART:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "CASEY BROOKS", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("MUSIC:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "TAYLOR REED", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("SOUND EFFECTS:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "TAYLOR REED", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 1;
            pSpriteBatch.DrawString(pSpriteFont, "SOUNDSNAP.COM", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 1;
            pSpriteBatch.DrawString(pSpriteFont, "FREESOUND.ORG", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("PROJECT MANAGEMENT:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "DANA WELLS", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("SPECIAL THANKS:");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X + 5, 0), 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "REDNECKS", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 1;
            pSpriteBatch.DrawString(pSpriteFont, "ALIEN PROBING", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 1;
            pSpriteBatch.DrawString(pSpriteFont, "PIZZA", pPos, pColorText, 0, new Vector2(-5, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("AND LAST BUT NOT LEAST, THANK YOU FOR PURCHASING!");
            // The closing lines go back to centering on half their measured width, like the title.
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X / 2, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 6;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("FOLLOW US @PIXELWORKSHOP");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorText, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X / 2, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 3;

            pStringBuilder.Length = 0;
            pStringBuilder.Append("LIKE US ON FACEBOOK AT FACEBOOK.COM/PIXELWORKSHOP");
            pSpriteBatch.DrawString(pSpriteFont, pStringBuilder, pPos, pColorHeader, 0, new Vector2(pSpriteFont.MeasureString(pStringBuilder).X / 2, 0), 1, SpriteEffects.None, 0);
            pPos.Y += pSpriteFont.LineSpacing * 1;

            // pPos.Y is now the top of the slot below the last line, so adding one line height and
            // testing below 0 means the whole block has scrolled at least a line past the top
            // edge; with a 720-pixel viewport and a block height H, that happens once the scroll
            // exceeds 720 + H + LineSpacing.
            if (pPos.Y + pSpriteFont.LineSpacing < 0)
                m_bResetScroll = true;
        }
        #endregion
    }
}
