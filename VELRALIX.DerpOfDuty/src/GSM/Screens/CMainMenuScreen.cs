/*
 * Runs the main menu screen: it builds the Play, Music, Other Games and Credits entries, plus an
 * unlock entry in trial mode. It reads pad input to move the selection and pick an act, and it
 * draws the title art, the entries and a five-act row under Play. LoadContent must run before
 * Update, HandleInput and Draw, because it fills the fonts, textures, rectangles and slide maximum
 * that they read. Update and DrawMenu share m_iActMenuVerticalPosition: Update slides it toward
 * the font's line spacing while Play is selected outside trial mode, and DrawMenu pushes the lower
 * entries down by it. HandleInput accepts left and right act choices only once that slide is
 * complete, and selecting Play opens CTrailerParkScreen with the chosen act, or with no act in
 * trial mode.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM;
using VELRALIX.DerpOfDuty.GSM.Gadgets;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.GSM.Screens;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;

using System.Text;            // Used for the [StringBuilder] class.

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    #region Using Directives

    #endregion

    /// <summary>
    /// Derives from IMenuScreen, which supplies MenuEntryList, m_pIMenuEntry, m_iSelectedEntry,
    /// ScreenManager and the transition values used here, since none of them are declared in this
    /// class.
    /// </summary>
    internal class CMainMenuScreen : IMenuScreen
    {
        #region Field Region

        /// <summary>
        /// Viewport captured in LoadContent; its width and height size m_recFullScreen.
        /// </summary>
        private Viewport m_pViewport;
        /// <summary>
        /// Gui sprite sheet texture that the Back button image is cut from using m_recBackButton.
        /// </summary>
        private Texture2D m_pGuiTexture;
        /// <summary>
        /// Title art that Draw stretches over the whole screen as the background.
        /// </summary>
        private Texture2D m_pTitleTexture;

        /// <summary>
        /// The 18-point font draws the act titles, and its LineSpacing becomes the slide maximum.
        /// </summary>
        private SpriteFont m_pCMoireExtraBold18SpriteFont;
        /// <summary>
        /// The 24-point font draws only the label beside the Back button.
        /// </summary>
        private SpriteFont m_pCMoireExtraBold24SpriteFont;

        /// <summary>
        /// Target slide distance in pixels, set to the 18-point font's LineSpacing in LoadContent,
        /// and zero before that.
        /// </summary>
        private int m_iActMenuVerticalMaximum;
        /// <summary>
        /// Current slide distance, kept between 0 and m_iActMenuVerticalMaximum by Update; DrawMenu
        /// adds it below Play, and the act row appears only when it has reached the maximum.
        /// </summary>
        private int m_iActMenuVerticalPosition;

        /// <summary>
        /// Kept as a field so the music toggle can rewrite this entry's text.
        /// </summary>
        private CMenuEntryLabel m_pMusicMenuEntryLabel;
        /// <summary>
        /// Created even outside trial mode but added to the menu only in trial mode; Update removes
        /// it and nulls it once the trial ends.
        /// </summary>
        private CMenuEntryLabel m_pCPurchaseMenuEntryLabel;

        /// <summary>
        /// Both rectangles stay empty until LoadContent fills them.
        /// </summary>
        private Rectangle m_recFullScreen = Rectangle.Empty;
        private Rectangle m_recBackButton = Rectangle.Empty;

        /// <summary>
        /// True while the game runs as a trial, which hides the act row and makes Play ignore the
        /// chosen act; Update clears it once a purchase is detected, and nothing here sets it back
        /// to true.
        /// </summary>
        private bool m_bTrailMode = true;

        /// <summary>
        /// Chosen act, numbered 1 to 5; HandleInput clamps it at both ends.
        /// </summary>
        private int m_iSelectedAct = 1;

        // Reusable buffer for the act titles.
        private StringBuilder m_sbText =
            new StringBuilder(200);

        #endregion

        #region Constructor Region

        /// <summary>
        /// Passes the menu title to the base screen and adds entries in a fixed order; index 0 must
        /// stay Play, because HandleInput, Update and DrawMenu treat entry 0 as the owner of the
        /// act row.
        /// </summary>
        public CMainMenuScreen()
            : base("MAIN MENU")
        {
            // Flag that there is no need for a transition.
            TransitionOnTime = TimeSpan.FromSeconds(0);
            // With both times at zero, the screen appears and leaves at once.
            TransitionOffTime = TimeSpan.FromSeconds(0);

            // Create our menu entries.
            CMenuEntryLabel pPlayGameMenuEntryLabel =
                new CMenuEntryLabel("Play", false);

            // The label reflects the music state at construction, for example "Music [off]" when
            // music is disabled.
            m_pMusicMenuEntryLabel =
                new CMenuEntryLabel("Music [" + (CAudioRenderer.IsMusicEnabled() ? "on" : "off") + "]", false);
            CMenuEntryLabel pCompanyMenuEntryLabel =
                new CMenuEntryLabel("Other Games", false);
            CMenuEntryLabel pCreditsMenuEntryLabel =
                new CMenuEntryLabel("Credits", false);

            // Hook up menu event handlers.
            pPlayGameMenuEntryLabel.Selected +=
                PlayGameMenuEntrySelected;
            pCompanyMenuEntryLabel.Selected +=
                CompanyMenuEntrySelected;
            m_pMusicMenuEntryLabel.Selected +=
                MusicMenuEntrySelected;
            pCreditsMenuEntryLabel.Selected +=
                CreditsMenuEntrySelected;

            // Add entries to the menu.
            MenuEntryList.Add(pPlayGameMenuEntryLabel);

            MenuEntryList.Add(m_pMusicMenuEntryLabel);
            MenuEntryList.Add(pCompanyMenuEntryLabel);
            MenuEntryList.Add(pCreditsMenuEntryLabel);

            // Trial state is read once here; Update checks it again on each active frame to catch
            // a later purchase.
            m_bTrailMode = CGuideService.IsTrialMode();

            m_pCPurchaseMenuEntryLabel =
               new CMenuEntryLabel("Unlock Full Version", false);
            m_pCPurchaseMenuEntryLabel.Selected +=
                BuyMenuEntrySelected;
            // The unlock entry goes last, after Credits, so in trial mode it sits at index 4.
            if (m_bTrailMode)
            {
                MenuEntryList.Add(m_pCPurchaseMenuEntryLabel);
            }
        }

        #endregion

        #region Method Region
        /// <summary>
        /// Loads the fonts, textures and rectangles that Draw, DrawMenu and HandleInput depend on,
        /// then calls the base LoadContent.
        /// </summary>
        public override void LoadContent()
        {
            m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);
            m_pCMoireExtraBold18SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold18SpriteFont);

            // IndependentAxes applies the dead zone to each thumbstick axis separately.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.IndependentAxes);

            // For example, with a LineSpacing of 24 and 4 px added per update, the slide completes
            // after 6 updates.
            m_iActMenuVerticalMaximum = m_pCMoireExtraBold18SpriteFont.LineSpacing;

            this.m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;
            this.m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);

            // For a 1280 by 720 viewport, this gives the rectangle (0, 0, 1280, 720).
            this.m_recFullScreen = new Rectangle(0, 0, m_pViewport.Width, m_pViewport.Height);
            this.m_pTitleTexture = this.ScreenManager.Game.Content.Load<Texture2D>("Textures\\Title.Screen");

            // Looks up the Back button image by name in the Gui sprite sheet.
            this.m_recBackButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button Back");

            base.LoadContent();
        }

        /// <summary>
        /// Handles Back, up and down, left and right for the act row, select and cancel, all for
        /// the player index given by CServiceLocator.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();
            // Throws for a null input state, after the player index has already been read.
            if (pCInputState == null)
                throw new ArgumentNullException("input");

            // Back exits the screen in the same way as OnCancel.
            if (pCInputState.IsNewButtonPress(
                Buttons.Back, playerIndex))
            {
                // Same code as the cancel.
                this.ExitScreen();
            }

            // Up and down stop at the first and last entries, and the sound plays only when the
            // selection actually moves.
            if (pCInputState.IsMenuUp(playerIndex))
            {
                // On the first selected item, do not go on up.
                if (m_iSelectedEntry > 0)
                {
                    m_iSelectedEntry--;
                    CAudioRenderer.PlaySound("Beer.Bottle.Open");
                }
            }
            else if (pCInputState.IsMenuDown(playerIndex))
            {
                // On the last row of selected item, do not go on down.
                if (m_iSelectedEntry < m_pIMenuEntry.Count - 1)
                {
                    m_iSelectedEntry++;
                    CAudioRenderer.PlaySound("Beer.Bottle.Open");
                }
            }

            // Act changes need Play selected and a finished slide; in trial mode the slide stays
            // at 0, so for any positive line spacing the act cannot change.
            if (m_iActMenuVerticalPosition >= m_iActMenuVerticalMaximum && m_iSelectedEntry == 0)
            {
                // Test for the right input.
                if (pCInputState.IsMenuRight(playerIndex))
                {
                    // For example, pressing right on act 5 gives 6, which is clamped back to 5.
                    this.m_iSelectedAct++;
                    if (m_iSelectedAct > 5)
                    {
                        this.m_iSelectedAct = 5;
                    }
                }
                else if (pCInputState.IsMenuLeft(playerIndex))
                {
                    this.m_iSelectedAct--;
                    if (m_iSelectedAct < 1)
                    {
                        this.m_iSelectedAct = 1;
                    }
                }
            }

            // Select hands the index to OnSelectEntry only when the index is inside MenuEntryList;
            // cancel is tested only when select was not pressed in the same frame.
            if (pCInputState.IsMenuSelect(playerIndex))
            {
                if (this.m_iSelectedEntry < this.MenuEntryList.Count)
                {
                    this.OnSelectEntry(m_iSelectedEntry);
                }
            }
            else
            {
                if (pCInputState.IsMenuCancel(playerIndex))
                {
                    OnCancel();
                }
            }
        }

        /// <summary>
        /// Starts the game: in trial mode it always starts without an act argument, and otherwise
        /// it starts at m_iSelectedAct.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, System.EventArgs e)
        {
            if (m_bTrailMode)
            {
                // Restart the game at the first act.
                CAudioRenderer.PlaySound("Sheep.Baa");
                this.ScreenManager.AddScreen(new CTrailerParkScreen());
            }
            else
            {
                if (this.m_iSelectedAct <= 5)
                {// Start the game at the selected act.
                    CAudioRenderer.PlaySound("Sheep.Baa");
                    // m_iSelectedAct is changed only by HandleInput, which keeps it between 1 and
                    // 5.
                    this.ScreenManager.AddScreen(new CTrailerParkScreen(this.m_iSelectedAct));
                }

            }
            return;
        }

        /// <summary>
        /// Opens the other games screen; TransitionOffTime stays at 0.5 seconds afterwards, because
        /// nothing here resets it to zero.
        /// </summary>
        void CompanyMenuEntrySelected(object sender, System.EventArgs e)
        {
            // Open the other games menu.
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.ScreenManager.AddScreen(new CPelriLinMenuScreen());
        }

        void CreditsMenuEntrySelected(object sender, System.EventArgs e)
        {
            this.ScreenManager.AddScreen(new CCreditsScreen());
        }

        /// <summary>
        /// Flips the music setting, then reads it back so that the label and playback both follow
        /// the new state.
        /// </summary>
        void MusicMenuEntrySelected(object sender, System.EventArgs e)
        {
            CAudioRenderer.EnableMusic(!CAudioRenderer.IsMusicEnabled());
            m_pMusicMenuEntryLabel.Text = "Music [" + (CAudioRenderer.IsMusicEnabled() ? "on" : "off") + "]";
            if (CAudioRenderer.IsMusicEnabled())
            {
                // Starts the menu cue only when it is not already playing, so enabling music does
                // not restart a running track.
                if (!CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"))
                {
                    CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100.0f);
                }
            }
            else
            {
                CAudioRenderer.StopXactMusic();
            }
        }

        /// <summary>
        /// Opens the purchase screen over this menu.
        /// </summary>
        void BuyMenuEntrySelected(object sender, System.EventArgs e)
        {
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();
            this.ScreenManager.AddScreen(new CPurchaseScreen());
        }

        /// <summary>
        /// Cancel leaves the screen through ExitScreen.
        /// </summary>
        protected override void OnCancel()
        {
            this.ExitScreen();
        }

        /// <summary>
        /// After the base update, and only while this screen is active, it keeps the menu music
        /// running, drops the unlock entry after a purchase, and advances the act-row slide.
        /// </summary>
        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive && ScreenState == ScreenState.Active)
            {
                // Start the main menu music if is not playing.
                if (CAudioRenderer.IsMusicEnabled())
                {
                    // Checked on every active update, so the menu cue starts again whenever it has
                    // stopped while music is enabled.
                    if (!CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"))
                    {
                        CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100.0f);
                    }
                }

                // Runs once, when trial mode has ended while this screen exists; the selection
                // goes back to 0 so that it cannot point at index 4 once the unlock entry is gone.
                if (!CGuideService.IsTrialMode() && m_bTrailMode)
                {// Purchased now, if the player has gone back to the menu.
                    this.m_bTrailMode = false;
                    m_iSelectedEntry = 0;
                    this.MenuEntryList.Remove(this.m_pCPurchaseMenuEntryLabel);
                    this.m_pCPurchaseMenuEntryLabel = null;
                }

                // Do not drag down the menu options until the difficulty options is open for all acts.
                if (m_bTrailMode == false)
                {
                    // Moves 4 px per update in either direction; with a maximum of 24, selecting
                    // Play gives 4, 8, and so on up to 24, and moving off Play counts back down to
                    // 0.
                    if (this.m_iSelectedEntry == 0)
                    {
                        m_iActMenuVerticalPosition += 4;
                        if (m_iActMenuVerticalPosition > m_iActMenuVerticalMaximum)
                        {
                            m_iActMenuVerticalPosition = m_iActMenuVerticalMaximum;
                            return;
                        }
                    }
                    else {
                        m_iActMenuVerticalPosition -= 4;
                        if (m_iActMenuVerticalPosition < 0)
                        {
                            m_iActMenuVerticalPosition = 0;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Draws the full-screen title art, then the menu, then the Back button with its label, all
        /// faded by TransitionAlpha.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch =
                     ScreenManager.SpriteBatch;

            Vector2 pVector2Origin = Vector2.Zero;
            Vector2 pVector2ShadowOffset = new Vector2(1.0f, 1.0f);
            Vector2 pVector2Position = Vector2.Zero;

            // Draw the title background.
            pSpriteBatch.Draw(m_pTitleTexture, m_recFullScreen, Color.White * TransitionAlpha);

            DrawMenu(pGameTime);

            pVector2Position.X = 126;
            // Uses a fixed screen height of 720: the button's bottom edge sits 72 px above row
            // 720, at x 126.
            pVector2Position.Y = 720 - 72 - m_recBackButton.Height;
            pVector2Origin.X = 000;
            pVector2Origin.Y = m_recBackButton.Height;

            pSpriteBatch.Draw(
                m_pGuiTexture,
                pVector2Position,
                m_recBackButton,
                Color.White * TransitionAlpha,
                0.0f,
                Vector2.Zero,
                1.0f,
                SpriteEffects.None,
                0
            );

            // The label starts 5 px to the right of the button.
            pVector2Position.X += m_recBackButton.Width + 5;
            // The text's bottom edge lines up with the same 72 px margin, moved 2 px lower.
            pVector2Position.Y = 720 - 72 - m_pCMoireExtraBold24SpriteFont.MeasureString("NEW PROFILE").Y + 2;
            // A negated shadow offset used as the origin draws the black copy 1 px right and 1 px
            // down; the white copy is then drawn on top.
            pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "NEW PROFILE", pVector2Position, Color.Black * TransitionAlpha, 0, -pVector2ShadowOffset, 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "NEW PROFILE", pVector2Position, Color.White * TransitionAlpha, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Lays out the entries top to bottom from a start point scaled to the viewport, with Play
        /// first, and puts the five act titles and the sliding gap between Play and the rest.
        /// </summary>
        private void DrawMenu(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch =
                     ScreenManager.SpriteBatch;

            SpriteFont spriteFont = ScreenManager.Font;              // Declare the sprite font used.
            Color spriteFontColourWhite = new Color(255, 255, 255) * TransitionAlpha; // !<-- Colour of the text displayed.
            Color spriteFontColourBlack = new Color(0, 0, 0) * TransitionAlpha; // !<-- Colour of the text dropped shadow.

            Color actTextColour = Color.White;

            Viewport pCViewport =
                ScreenManager.GraphicsDevice.Viewport;

            // For 1280 by 720, the start is (422.4, 295.2), and the next step lifts it by 20 px to
            // y 275.2.
            Vector2 pVector2Position =
                new Vector2(pCViewport.Width * 0.33f, pCViewport.Height * 0.41f);
            Vector2 pVector2PositionBackup = pVector2Position;
            Vector2 pVector2Origin = Vector2.Zero;
            Vector2 pVector2ActOrigin = Vector2.Zero;
            Vector2 pVector2ShadowOffset = new Vector2(1.0f, 1.0f);

            // Draws the act menu screen.
            pVector2Position.Y -= 20;
            float transitionOffset = (float)Math.Pow(
                TransitionPosition, 2);

            // Draw each menu entry in turn.
            for (int i = 0; i < m_pIMenuEntry.Count; i++)
            {
                IMenuEntry menuEntry = m_pIMenuEntry[i];

                // Work out whether this menu is selected or not.
                bool isSelected = IsActive && (i == m_iSelectedEntry);

                // X is reset for each entry, and subtracting half the entry's width centres it on
                // 34.2% of the width.
                pVector2Position.X = pCViewport.Width * 0.342f;

                pVector2Origin.X = menuEntry.GetWidth(this) * 0.5f;

                // Entry 0 gets false as its fourth draw argument, while the other entries pass
                // isSelected.
                if (i == 0)
                {// Is the menu entry to play a game.
                    // Play a game.
                    menuEntry.Draw(this, pVector2Position - pVector2Origin, isSelected, false, pGameTime);
                }
                else
                {// Draw the game options menu.
                    menuEntry.Draw(this, pVector2Position - pVector2Origin, isSelected, isSelected, pGameTime);
                }


                if (i == 0)
                {// Inject the act menu after the first menu option.
                    pVector2Position.Y += menuEntry.GetHeight(this) * 1.0f;

                    // Draw the act menu.
                    pVector2ActOrigin.X = 000;
                    // A vertical origin of half the line spacing centres the act titles on the
                    // pen's y.
                    pVector2ActOrigin.Y = m_pCMoireExtraBold18SpriteFont.LineSpacing * 0.5f;

                    // The row's start X centres all five titles, each plus a 20 px gap, on 34.2%
                    // of the width; for example, five titles 60 px wide total 400 px, so at a
                    // width of 1280 the row starts at 437.76 - 200 = 237.76.
                    if (this.m_iActMenuVerticalPosition >= m_iActMenuVerticalMaximum)
                    {// Render the act menu after the menu moves into place.
                        // Calculate the start position, so the act titles are centred.

                        pVector2Position.X =
                            pCViewport.Width * 0.342f -
                            (
                                this.m_pCMoireExtraBold18SpriteFont.MeasureString("ACT I").X + 20 +
                                this.m_pCMoireExtraBold18SpriteFont.MeasureString("ACT II").X + 20 +
                                this.m_pCMoireExtraBold18SpriteFont.MeasureString("ACT III").X + 20 +
                                this.m_pCMoireExtraBold18SpriteFont.MeasureString("ACT IV").X + 20 +
                                this.m_pCMoireExtraBold18SpriteFont.MeasureString("ACT V").X + 20
                            ) * 0.5f;

                        // Each title repeats these steps: refill the shared buffer, draw a 1 px
                        // black shadow only when the act is not chosen, draw the text black when
                        // chosen and white otherwise, then move X along.
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT I");
                        if (m_iSelectedAct == 1)
                        {
                            // The chosen act is drawn black with no shadow, which sets it apart
                            // from the white titles.
                            actTextColour = spriteFontColourBlack;
                        }
                        else
                        {
                            pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, spriteFontColourBlack, 0, pVector2ActOrigin - pVector2ShadowOffset, 1, SpriteEffects.None, 0);
                            actTextColour = spriteFontColourWhite;
                        }
                        pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, actTextColour, 0, pVector2ActOrigin, 1, SpriteEffects.None, 0);
                        // Moves X by the measured width plus the same 20 px gap used in the
                        // centring sum, so the row ends where the sum predicted.
                        pVector2Position.X += (this.m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);

                        // Draw Act II.
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT II");
                        if (m_iSelectedAct == 2)
                        {
                            actTextColour = spriteFontColourBlack;
                        }
                        else
                        {
                            pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, spriteFontColourBlack, 0, pVector2ActOrigin - pVector2ShadowOffset, 1, SpriteEffects.None, 0);
                            actTextColour = spriteFontColourWhite;
                        }
                        pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, actTextColour, 0, pVector2ActOrigin, 1, SpriteEffects.None, 0);
                        pVector2Position.X += (this.m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);

                        // Draw Act III.
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT III");
                        if (m_iSelectedAct == 3)
                        {
                            actTextColour = spriteFontColourBlack;
                        }
                        else
                        {
                            pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, spriteFontColourBlack, 0, pVector2ActOrigin - pVector2ShadowOffset, 1, SpriteEffects.None, 0);
                            actTextColour = spriteFontColourWhite;
                        }
                        pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, actTextColour, 0, pVector2ActOrigin, 1, SpriteEffects.None, 0);
                        pVector2Position.X += (this.m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);

                        // Draw Act IV.
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT IV");
                        if (m_iSelectedAct == 4)
                        {
                            actTextColour = spriteFontColourBlack;
                        }
                        else
                        {
                            pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, spriteFontColourBlack, 0, pVector2ActOrigin - pVector2ShadowOffset, 1, SpriteEffects.None, 0);
                            actTextColour = spriteFontColourWhite;
                        }
                        pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, actTextColour, 0, pVector2ActOrigin, 1, SpriteEffects.None, 0);
                        pVector2Position.X += (this.m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);

                        // Draw Act V.
                        m_sbText.Length = 0;
                        m_sbText.Append("ACT V");
                        if (m_iSelectedAct == 5)
                        {
                            actTextColour = spriteFontColourBlack;
                        }
                        else
                        {
                            pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, spriteFontColourBlack, 0, pVector2ActOrigin - pVector2ShadowOffset, 1, SpriteEffects.None, 0);
                            actTextColour = spriteFontColourWhite;
                        }
                        pSpriteBatch.DrawString(m_pCMoireExtraBold18SpriteFont, m_sbText, pVector2Position, actTextColour, 0, pVector2ActOrigin, 1, SpriteEffects.None, 0);
                        pVector2Position.X += (this.m_pCMoireExtraBold18SpriteFont.MeasureString(m_sbText).X + 20);
                    }
                    // Together with the earlier full height, this gives Play 1.25 times its height
                    // of spacing, for example 30 + 7.5 px for a 30 px entry.
                    pVector2Position.Y += (menuEntry.GetHeight(this) * 1.25f - menuEntry.GetHeight(this));

                    // Sets the vertical position of the menu.
                    pVector2Position.Y += m_iActMenuVerticalPosition;
                }
                else
                {// Set the next menu a bit down, after the act menu marker. 
                    // The other entries are spaced 1.25 times their own height apart.
                    pVector2Position.Y += menuEntry.GetHeight(this) * 1.25f;
                }
            }
        }

        #endregion

    }
}
