/*
 * Runs a popup pause menu with Resume and Quit entries over the game screen. Loading the menu
 * pauses voice-over and sounds; Resume, or backing out, brings the audio back and closes the menu.
 * Quit moves a small state machine to FadingToBlack, where Update raises an overlay's opacity each
 * frame until it is fully opaque, then stops all sounds and returns to the main menu. Entries act
 * only while the state is Processing, so choices made during the fade are ignored. Draw dims the
 * screen, draws the window panel and its shadowed title, lays out the entries and finally draws
 * the fade overlay on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using VELRALIX.DerpOfDuty.GSM.Gadgets;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    class CPauseMenu : IMenuScreen
    {
        public CPauseMenu() : base("PAUSED")
        {
            IsPopup = true;

            // Create our menu entries.
            CMenuEntryLabel resumeGameMenuEntry = new CMenuEntryLabel("Resume Game", false);
            CMenuEntryLabel quitGameMenuEntry = new CMenuEntryLabel("Quit Game", false);

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += ResumeMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntryList.Add(resumeGameMenuEntry);
            MenuEntryList.Add(quitGameMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            ContentManager pContentManager = ScreenManager.Game.Content;

            // The viewport is cached here and used both for the screen centre and as the area the
            // fade overlay covers.
            m_pViewport = ScreenManager.GraphicsDevice.Viewport;

            m_vecCenterOfScreen.X = m_pViewport.Width * 0.5f;
            m_vecCenterOfScreen.Y = m_pViewport.Height * 0.5f;

            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
            m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GuiTexture);

            m_recPauseMenu = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GuiTexture,
                "Hud - Window - Pause Game");
            m_recSquare = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GuiTexture,
                "Quad-Black");

            // Audio is paused as the menu loads; only the Resume path undoes this, while Quit
            // stops the sounds outright.
            CAudioRenderer.PauseVoiceOver();
            CAudioRenderer.PauseSounds(true);
        }

        void ResumeMenuEntrySelected(object sender, EventArgs e)
        {
            // Only a menu still in Processing can resume, so Resume does nothing once a quit fade
            // has begun.
            if (m_pPauseMenuStateEnum == PauseMenuStateEnum.Processing)
            {
                CAudioRenderer.ResumeVoiceOver();
                CAudioRenderer.PauseSounds(false);
                ExitScreen();
            }
        }

        /// <summary>
        /// B leaves the pause menu the way Resume does, so the paused audio is restored.
        /// </summary>
        protected override void OnCancel()
        {
            ResumeMenuEntrySelected(this, EventArgs.Empty);
        }

        void QuitGameMenuEntrySelected(object sender, EventArgs e)
        {
            if (m_pPauseMenuStateEnum == PauseMenuStateEnum.Processing)
            {
                m_pPauseMenuStateEnum = PauseMenuStateEnum.FadingToBlack;
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (m_pPauseMenuStateEnum == PauseMenuStateEnum.FadingToBlack)
            {
                // Each update adds 1/30 to the overlay's opacity, so starting from zero it is
                // fully black after about thirty updates.
                m_fLightAlpha += 1.0f / 30.0f;
                if (m_fLightAlpha > 1.0f)
                {
                    m_fLightAlpha = 1.0f;
                    // Moving to Exiting stops further fading, but Draw keeps the overlay at full
                    // opacity while the menu exits.
                    m_pPauseMenuStateEnum = PauseMenuStateEnum.Exiting;
                    CAudioRenderer.StopSounds();
                    ScreenManager.ExitToMainMenu();
                }
            }

            // The fade advances before the base update runs, so it runs every frame no matter how
            // input or transitions are handled there.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            // The game behind is darkened by at most two thirds, reached when the menu has fully
            // transitioned on.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3f);

            // The panel's top-left corner is offset by half its size so the panel sits centred on
            // the screen.
            m_vecPosition.Y = m_vecCenterOfScreen.Y - m_recPauseMenu.Height / 2f;
            m_vecPosition.X = m_vecCenterOfScreen.X - m_recPauseMenu.Width / 2f;

            pSpriteBatch.Draw(m_pGuiTexture,
                m_vecPosition,
                m_recPauseMenu,
                Color.White * TransitionAlpha);

            // The title sits one line height plus 10 pixels below the panel's top edge and is
            // centred by its measured width.
            m_vecPosition.Y = m_vecCenterOfScreen.Y - m_recPauseMenu.Height / 2f + 10f + m_pMoireExtraBold36SpriteFont.LineSpacing;
            m_vecPosition.X = m_vecCenterOfScreen.X - m_pMoireExtraBold36SpriteFont.MeasureString("PAUSED").X / 2;

            // A black copy one pixel down and right is drawn first, so the red title drawn next
            // has a drop shadow.
            pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, "PAUSED", m_vecPosition + new Vector2(1f, 1f),
                Color.Black * TransitionAlpha);

            pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, "PAUSED", m_vecPosition,
                m_pRedColor * TransitionAlpha);

            DrawMenu(pGameTime);

            // The overlay is drawn last so it covers the panel, title and entries as it darkens.
            if (m_pPauseMenuStateEnum == PauseMenuStateEnum.FadingToBlack ||
                m_pPauseMenuStateEnum == PauseMenuStateEnum.Exiting)
            {
                pSpriteBatch.Draw(m_pGuiTexture, m_pViewport.Bounds, m_recSquare,
                    m_pAlphaColor * m_fLightAlpha);
            }
        }

        void DrawMenu(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            float fTotalHeight = 0;
            // Entries start at the screen centre, and this shared position vector is moved down as
            // each entry is drawn.
            m_vecPosition = m_vecCenterOfScreen;

            for (int i = 0; i < m_pIMenuEntry.Count; i++)
            {
                IMenuEntry pIMenuEntry = m_pIMenuEntry[i];

                fTotalHeight += pIMenuEntry.GetHeight(this);
            }

            fTotalHeight += (m_pMoireExtraBold36SpriteFont.LineSpacing * 1.25f) + 10f;
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            for (int i = 0; i < m_pIMenuEntry.Count; i++)
            {
                IMenuEntry pIMenuEntry = m_pIMenuEntry[i];

                // Only an active menu shows a selected entry, so no entry is highlighted while
                // another screen has focus.
                bool isSelected = IsActive && (i == m_iSelectedEntry);

                // Each entry is shifted left by half its width so it is centred on the screen's
                // middle column.
                m_vecOffset.X = (pIMenuEntry.GetWidth(this)) * 0.5f;

                pIMenuEntry.Draw(this, m_vecPosition - m_vecOffset, isSelected, isSelected, pGameTime);

                // Spacing is 1.25 times each entry's height, leaving a gap of a quarter entry
                // between rows.
                m_vecPosition.Y += pIMenuEntry.GetHeight(this) * 1.25f;
            }
        }       

        const float c_fFadeDelay = 500f;

        Color m_pRedColor = new Color(188, 69, 69);
        Color m_pAlphaColor = new Color(255, 255, 255);

        Vector2 m_vecOffset = Vector2.Zero;
        Vector2 m_vecPosition = Vector2.Zero;
        Vector2 m_vecCenterOfScreen = Vector2.Zero;
        
        Viewport m_pViewport;

        SpriteFont m_pMoireExtraBold36SpriteFont;

        Texture2D m_pGuiTexture;

        Rectangle m_recPauseMenu = Rectangle.Empty;
        Rectangle m_recSquare = Rectangle.Empty;
        
        /// <summary>
        /// Opacity of the fade overlay, from 0 to 1; it changes only while the state is
        /// FadingToBlack.
        /// </summary>
        float m_fLightAlpha;

        PauseMenuStateEnum m_pPauseMenuStateEnum;
    }
}
