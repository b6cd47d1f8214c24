/*
 * Shows the level's carried items as a horizontal strip on a panel near the bottom of the screen,
 * and lets the player use an item, view it enlarged, or combine several into a new one.
 * HandleInput runs a small state machine stored in m_pInventoryEnum (SelectItem, CombineItems,
 * ViewItem, Buiding) and moves the 1-based m_iSelectedItem with the left stick. Update advances
 * the stick delay and, once the hammering sound has ended in Buiding, replaces the marked items
 * with the combine result. Draw reads the same mode and index to choose highlights and button
 * prompts. LoadContent must run before Draw, because Draw relies on the level, texture,
 * rectangles, viewport and font that it caches.
 */
#region Using Statements
using System;
using System.Linq;
using VELRALIX.DerpOfDuty.Audio.Enum;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    internal class CInventoryScreen : IGameScreen
    {
        /// <summary>
        /// Current mode of the screen. It starts in SelectItem, HandleInput switches between the
        /// modes, and Update returns from Buiding to SelectItem.
        /// </summary>
        private InventoryEnum m_pInventoryEnum = InventoryEnum.SelectItem; 
        /// <summary>
        /// One-based position in the level's ItemList, so every list access subtracts one. Stick
        /// movement keeps it between 1 and the item count.
        /// </summary>
        private int m_iSelectedItem = 1;
        /// <summary>
        /// Time since the last stick step. Update adds each frame's elapsed time, and a stick step
        /// happens only at 150 ms or more and then resets it, so holding the stick moves about one
        /// slot every 150 ms.
        /// </summary>
        private TimeSpan m_tsInputDelay = TimeSpan.Zero;

        /// <summary>
        /// Combine group of the item that started combining. When it is null, combine mode ignores
        /// X and only cancel leaves.
        /// </summary>
        private int? m_iCombineGroup = null;
        /// <summary>
        /// Counts down the items still to be picked. For example, a group with 3 non-result actors
        /// on the map gives 3, minus 1 for the starting item, which leaves 2. Each further valid X
        /// takes one off, and building starts at 0.
        /// </summary>
        private int m_iItemsRequiredToCombine = 0;
        /// <summary>
        /// Actor in the group flagged IsCombineResult. It becomes the new item's actor when
        /// building ends. If the scan meets several, the last one found is kept.
        /// </summary>
        private CActor m_pCCombineResultActor = null;

        /// <summary>
        /// Level cached in LoadContent and used by Draw and by the item-count checks in
        /// HandleInput.
        /// </summary>
        private CLevel m_pCLevel;
        private Texture2D m_pGuiTexture;
        private Viewport m_pViewport;
        private SpriteFont m_pMoire24SpriteFont;

        /// <summary>
        /// Source rectangles on the GUI sprite sheet, looked up by name in LoadContent and used
        /// only by Draw.
        /// </summary>
        private Rectangle m_recButtonA = Rectangle.Empty;
        private Rectangle m_recButtonB = Rectangle.Empty;
        private Rectangle m_recButtonX = Rectangle.Empty;
        private Rectangle m_recButtonY = Rectangle.Empty;
        private Rectangle m_recInventoryPanelSource = Rectangle.Empty;
        private Rectangle m_recItemHighlightSource = Rectangle.Empty;
        private Rectangle m_recItemCombineSource = Rectangle.Empty;
        private Rectangle m_recArrowSource = Rectangle.Empty;

        /// <summary>
        /// Top-centre anchor of the panel, set once in LoadContent.
        /// </summary>
        private Vector2 m_vecPanelPosition = Vector2.Zero;
        /// <summary>
        /// Scratch vectors reused by Draw. Every drawing step overwrites them before use, so the
        /// order in which Draw sets them matters.
        /// </summary>
        private Vector2 m_vecOrigin = Vector2.Zero;
        private Vector2 m_vecPosition = Vector2.Zero;


        /// <summary>
        /// Zero transition times make the screen appear and disappear at once, and bIsPopup is
        /// passed straight to IsPopup.
        /// </summary>
        public CInventoryScreen(bool bIsPopup) 
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.0);
            this.IsPopup = bIsPopup;
            this.SetMenuEntryText();
        }

        public override void LoadContent()
        {
            //Object References
            this.m_pCLevel = CModelLocator.GetLevel();
            this.m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GUI);
            this.m_recButtonA = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "xbox - Controller - Button A");
            this.m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "xbox - Controller - Button B");
            this.m_recButtonX = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "xbox - Controller - Button X");
            this.m_recButtonY = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "xbox - Controller - Button Y");
            this.m_recInventoryPanelSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "Panel-Inventory");
            this.m_recItemHighlightSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "Button-Inventory.Item.Highlight");
            this.m_recItemCombineSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "Button-Inventory.Item.Combine");
            this.m_recArrowSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUI, "Arrow.Button-Normal");
            // Captured once here, then used by Draw for the panel placement and to centre the view
            // image.
            this.m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;
            // Puts the panel's top edge its own height plus 68 pixels above the screen's lower
            // edge. X is the screen centre, and Draw uses a top-centre origin to match.
            this.m_vecPanelPosition = new Vector2(this.m_pViewport.Width * 0.5f, this.m_pViewport.Height - (68.0f + this.m_recInventoryPanelSource.Height));
            // The one font used for the prompt labels.
            this.m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            base.LoadContent();
        }

        /// <summary>
        /// Its body is empty, so the constructor's call to it has no effect.
        /// </summary>
        private void SetMenuEntryText()
        {
        }

        /// <summary>
        /// Reads the player index and the level from the locators on every call, then handles only
        /// the input that belongs to the current mode.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
            CLevel pCLevel = CModelLocator.GetLevel();
            if (this.m_pInventoryEnum == InventoryEnum.SelectItem)
            {
                // Cancel in select mode clears the level's inventory flag before leaving through
                // OnCancel.
                if (pCInputState.IsMenuCancel(pPlayerIndex))
                {
                    pCLevel.IsInventoryOpen = false;
                    this.OnCancel();
                }
                else if (pCInputState.IsNewButtonPress(Buttons.A, pPlayerIndex))
                {
                    // The count check keeps the index lookup from running on an empty list. A
                    // stores the chosen item as the level's SelectedItem, clears the open flag and
                    // exits.
                    if (this.m_pCLevel.ItemList.Count > 0)
                    {
                        pCLevel.SelectedItem = pCLevel.ItemList[this.m_iSelectedItem - 1];
                        pCLevel.IsInventoryOpen = false;
                        this.ExitScreen();
                    }
                }
                else if (pCInputState.IsNewButtonPress(Buttons.X,pPlayerIndex))
                {
                    if (this.m_pCLevel.ItemList.Count > 0)
                    {
                        // Marks the starting item and records its group, so its frame is drawn as
                        // selected for combining.
                        pCLevel.ItemList[this.m_iSelectedItem - 1].IsCombineSelected = true;
                        this.m_iCombineGroup = pCLevel.ItemList[this.m_iSelectedItem - 1].Actor.CombineGroup;
                        if (this.m_iCombineGroup != null)
                        {
                            this.m_iItemsRequiredToCombine = 0;
                            // Scans every actor on every stage of every location of the selected
                            // map, not just the carried items. It counts group members that are
                            // not the result and remembers the one that is.
                            foreach (CLocation pCLocation in pCLevel.SelectedMap.LocationList)
                            {
                                foreach (CStage pCStage in pCLocation.StageList)
                                {
                                    foreach (CActor pCActor in pCStage.ActorList)
                                    {
                                        if (m_iCombineGroup == pCActor.CombineGroup)
                                        {
                                            if (pCActor.IsCombineResult == false)
                                            {
                                                this.m_iItemsRequiredToCombine++;
                                            }
                                            else
                                            {
                                                this.m_pCCombineResultActor = pCActor;
                                            }
                                        }
                                    }
                                }
                            }
                            // Takes one off for the starting item, which is already marked.
                            this.m_iItemsRequiredToCombine--;
                        }
                        // Combine mode is entered even when the group is null. In that case only
                        // cancel has an effect there.
                        this.m_pInventoryEnum = InventoryEnum.CombineItems;
                    }
                }
                else if (pCInputState.IsNewButtonPress(Buttons.Y, pPlayerIndex))
                {
                    // View is allowed only when the selected item's actor is flagged as viewable.
                    // Draw checks the same flag before showing the Y prompt.
                    if (this.m_pCLevel.ItemList.Count > 0 && CModelLocator.GetLevel().ItemList[this.m_iSelectedItem - 1].Actor.IsViewableAsInventory == true)
                    {
                        this.m_pInventoryEnum = InventoryEnum.ViewItem;
                    }
                }
                else if (m_tsInputDelay >= TimeSpan.FromMilliseconds(150))
                {
                    // The stick counts as pushed only past 0.4 on the X axis: right moves forward
                    // and left moves back.
                    if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f)
                    {
                        if (pCLevel.ItemList != null)
                        {
                            this.m_iSelectedItem++;
                            // Clamps to the item count, so pushing right at the last item leaves
                            // the selection there.
                            if (m_iSelectedItem > pCLevel.ItemList.Count)
                            {
                                this.m_iSelectedItem = pCLevel.ItemList.Count;
                            }
                        }
                        // The delay is reset even when the list is null, so the next step still
                        // waits 150 ms.
                        this.m_tsInputDelay = TimeSpan.Zero;
                    }
                    else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                    {
                        if (pCLevel.ItemList != null)
                        {
                            this.m_iSelectedItem--;
                            if (m_iSelectedItem < 1)
                            {
                                this.m_iSelectedItem = 1;
                            }
                        }
                        this.m_tsInputDelay = TimeSpan.Zero;
                    }
                }
            }
            else if (this.m_pInventoryEnum == InventoryEnum.CombineItems)
            {
                // Cancel clears the mark on every item, including the starting one. The counters
                // are left as they are and are rebuilt on the next X in select mode when the item
                // has a group.
                if (pCInputState.IsMenuCancel(pPlayerIndex))
                {
                    foreach (CItem pCItem in pCLevel.ItemList)
                    {
                        pCItem.IsCombineSelected = false;
                    }
                    this.m_pInventoryEnum = InventoryEnum.SelectItem;
                }
                else if (pCInputState.IsNewButtonPress(Buttons.X, pPlayerIndex))
                {
                    if (this.m_iCombineGroup != null)
                    {
                        // Items already marked are skipped, so pressing X twice on one item counts
                        // it only once. Items from another group are ignored.
                        if (pCLevel.ItemList[this.m_iSelectedItem - 1].IsCombineSelected == false)
                        {
                            if (pCLevel.ItemList[this.m_iSelectedItem - 1].Actor.CombineGroup == this.m_iCombineGroup)
                            {
                                pCLevel.ItemList[this.m_iSelectedItem - 1].IsCombineSelected = true;
                                this.m_iItemsRequiredToCombine--;

                                // When the count reaches 0, the hammering sound starts and the
                                // mode becomes Buiding. Update then waits for the sound to end
                                // before swapping items.
                                if (this.m_iItemsRequiredToCombine == 0)
                                {
                                    CAudioRenderer.PlaySound(CueEnum.Hammering.ToString(), false, 1.0f);
                                    this.m_pInventoryEnum = InventoryEnum.Buiding;
                                }
                            }
                        }
                    }
                }
                else if (m_tsInputDelay >= TimeSpan.FromMilliseconds(150))
                {
                    if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f)
                    {
                        if (pCLevel.ItemList != null)
                        {
                            this.m_iSelectedItem++;
                            if (m_iSelectedItem > pCLevel.ItemList.Count)
                            {
                                this.m_iSelectedItem = pCLevel.ItemList.Count;
                            }
                        }
                        this.m_tsInputDelay = TimeSpan.Zero;
                    }
                    else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                    {
                        if (pCLevel.ItemList != null)
                        {
                            this.m_iSelectedItem--;
                            if (m_iSelectedItem < 1)
                            {
                                this.m_iSelectedItem = 1;
                            }
                        }
                        this.m_tsInputDelay = TimeSpan.Zero;
                    }
                }
            }
            else if (this.m_pInventoryEnum == InventoryEnum.ViewItem)
            {
                // In view mode, A and B both return to selection, and the stick is ignored.
                if (pCInputState.IsNewButtonPress(Buttons.A, pPlayerIndex))
                {
                    this.m_pInventoryEnum = InventoryEnum.SelectItem;
                }
                else if (pCInputState.IsNewButtonPress(Buttons.B, pPlayerIndex))
                {
                    this.m_pInventoryEnum = InventoryEnum.SelectItem;
                }
            }
        }

        /// <summary>
        /// Leaves the screen. The overload that takes a sender and EventArgs lets the same action
        /// be attached as an event handler.
        /// </summary>
        protected virtual void OnCancel()
        {
            this.ExitScreen();
        }

        protected void OnCancel(object sender, EventArgs e)
        {
            this.OnCancel();
        }

        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            // Grows every frame in every mode and is reset only by a stick step.
            this.m_tsInputDelay = this.m_tsInputDelay + pGameTime.ElapsedGameTime;
            if (this.m_pInventoryEnum == InventoryEnum.Buiding)
            {
                // The item swap waits until the hammering cue is no longer playing, so building
                // lasts as long as the sound.
                if (CAudioRenderer.IsSoundPlaying(CueEnum.Hammering.ToString()) == false)
                {
                    // Walks backwards so that RemoveAt does not shift the indices still to be
                    // visited. Every marked item is removed.
                    for (int i = pCLevel.ItemList.Count - 1; i >= 0; i--)
                    {
                        if (pCLevel.ItemList[i].IsCombineSelected == true)
                        {
                            pCLevel.ItemList.RemoveAt(i);
                        }
                    }
                    // Appends a new item wrapping the result actor and moves the selection onto it
                    // as the last entry.
                    CItem pCItem = new CItem();
                    pCItem.Actor = this.m_pCCombineResultActor;
                    pCLevel.ItemList.Add(pCItem);
                    this.m_iSelectedItem = pCLevel.ItemList.Count;
                    this.m_pInventoryEnum = InventoryEnum.SelectItem;
                }
            }
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the panel, a strip of up to eight item icons, scroll arrows and a row of button
        /// prompts. In view mode it also draws the enlarged image. The prompts are laid left to
        /// right by advancing the shared m_vecPosition.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pCSpriteBatch = this.ScreenManager.SpriteBatch;
            float fScaleRatio = 1.0f;
            float fScalePercent = 0.0f;
            int iMiddleSlot = 0;
            CItem pCItem = null;
            CSpriteSheetFactory pCSpriteSheetFactory = CViewLocator.GetSpriteSheetFactory();
            Texture2D pTexture = null;
            Rectangle pSourceRectangle;

            // A top-centre origin, to match the panel position chosen in LoadContent.
            this.m_vecOrigin.X = this.m_recInventoryPanelSource.Width * 0.5f;
            this.m_vecOrigin.Y = 0f;
            pCSpriteBatch.Draw(
                this.m_pGuiTexture, 
                this.m_vecPanelPosition,
                this.m_recInventoryPanelSource, 
                Color.White * base.TransitionAlpha, 
                0.0f, 
                this.m_vecOrigin, 
                1f, 
                SpriteEffects.None, 
                0f);

            // Places the selected item among the eight visible slots in proportion to how far
            // along the list it is. With 10 items and item 5 selected: 0.5 gives (int)3.5 = 3,
            // plus 1, so slot 4, and items 2 to 9 are shown. With item 10 selected: 1.0 gives slot
            // 8, and items 3 to 10 are shown.
            fScalePercent = (float)this.m_iSelectedItem / (float)this.m_pCLevel.ItemList.Count;
            iMiddleSlot = (int)(7 * fScalePercent) + 1;

            // The first slot centre is 255 px right of the panel's left edge and 128 px below its
            // top. Each later slot is 110 px further right.
            this.m_vecPosition.X = (this.m_vecPanelPosition.X - (this.m_recInventoryPanelSource.Width * 0.5f)) + 255;
            this.m_vecPosition.Y = this.m_vecPanelPosition.Y + 128;
            // Math.Max keeps the start at item 1. Math.Min stops after the last item. The
            // exclusive upper limit of start plus 8 allows at most eight icons.
            for (int i = Math.Max((this.m_iSelectedItem - iMiddleSlot) + 1, 1); i < Math.Min((this.m_iSelectedItem - iMiddleSlot) + 1 + 8, this.m_pCLevel.ItemList.Count + 1); i++)
            {
                pCItem = this.m_pCLevel.ItemList[i-1];
                // Every item marked for combining gets a half-transparent combine frame whose
                // alpha does not follow TransitionAlpha.
                if (pCItem.IsCombineSelected == true)
                {
                    this.m_vecOrigin.X = this.m_recItemCombineSource.Width * 0.5f;
                    this.m_vecOrigin.Y = this.m_recItemCombineSource.Height * 0.5f;
                    pCSpriteBatch.Draw(
                        this.m_pGuiTexture,
                        this.m_vecPosition,
                        this.m_recItemCombineSource,
                        Color.White * 0.5f,
                        0.0f,
                        this.m_vecOrigin,
                        1f,
                        SpriteEffects.None,
                        0f);
                }
                // The selected slot gets a full-alpha frame: the combine frame while combining or
                // building, the highlight frame otherwise.
                if (this.m_iSelectedItem == i)
                {
                    if(this.m_pInventoryEnum == InventoryEnum.CombineItems || this.m_pInventoryEnum == InventoryEnum.Buiding)
                    {
                        this.m_vecOrigin.X = this.m_recItemCombineSource.Width * 0.5f;
                        this.m_vecOrigin.Y = this.m_recItemCombineSource.Height * 0.5f;
                        pCSpriteBatch.Draw(
                            this.m_pGuiTexture,
                            this.m_vecPosition,
                            this.m_recItemCombineSource,
                            Color.White * base.TransitionAlpha,
                            0.0f,
                            this.m_vecOrigin,
                            1f,
                            SpriteEffects.None,
                            0f);
                    } 
                    else 
                    {
                        this.m_vecOrigin.X = this.m_recItemHighlightSource.Width * 0.5f;
                        this.m_vecOrigin.Y = this.m_recItemHighlightSource.Height * 0.5f;
                        pCSpriteBatch.Draw(
                            this.m_pGuiTexture,
                            this.m_vecPosition,
                            this.m_recItemHighlightSource,
                            Color.White * base.TransitionAlpha,
                            0.0f,
                            this.m_vecOrigin,
                            1f,
                            SpriteEffects.None,
                            0f);
                    }
                    
                }

                // The icon comes from the actor's Image on its own sprite sheet and is centred on
                // the slot.
                pTexture = pCSpriteSheetFactory.GetTexture(pCItem.Actor.Image.SpriteSheet);
                pSourceRectangle = pCSpriteSheetFactory.GetTextureRectangle(pCItem.Actor.Image.SpriteSheet, pCItem.Actor.Image.FileName);
                this.m_vecOrigin.X = pSourceRectangle.Width * 0.5f;
                this.m_vecOrigin.Y = pSourceRectangle.Height * 0.5f;
                // Scales the icon so its longer side fits an 81-pixel box: a 200x100 image gives
                // 0.405, and a 40x30 image gives 2.025.
                fScaleRatio = 81f / MathHelper.Max(pSourceRectangle.Width, pSourceRectangle.Height);
                pCSpriteBatch.Draw(
                    pTexture,
                    this.m_vecPosition,
                    pSourceRectangle,
                    Color.White * base.TransitionAlpha,
                    0f,
                    this.m_vecOrigin,
                    fScaleRatio,
                    SpriteEffects.None,
                    0f);
                // Moves on to the next slot centre.
                this.m_vecPosition.X += 110;
            }

            // The arrows sit 470 px left of and 468 px right of the panel centre, 133 px below its
            // top. The left arrow is the same sprite flipped.
            this.m_vecPosition.X = this.m_vecPanelPosition.X - 470;
            this.m_vecPosition.Y = this.m_vecPanelPosition.Y + 133;
            this.m_vecOrigin.X = this.m_recArrowSource.Width * 0.5f;
            this.m_vecOrigin.Y = this.m_recArrowSource.Height * 0.5f;
            // Drawn only when at least one item lies before the selection.
            if (this.m_iSelectedItem > 1)
            {
                pCSpriteBatch.Draw(
                    this.m_pGuiTexture,
                    this.m_vecPosition,
                    this.m_recArrowSource,
                    Color.White * base.TransitionAlpha,
                    0f,
                    this.m_vecOrigin,
                    1f,
                    SpriteEffects.FlipHorizontally,
                    0f);
            }

            // Drawn only when at least one item lies after the selection. This check reads the
            // level from the locator, not from the cached field.
            if (this.m_iSelectedItem < CModelLocator.GetLevel().ItemList.Count)
            {
                this.m_vecPosition.X = this.m_vecPanelPosition.X + 468;
                pCSpriteBatch.Draw(
                    this.m_pGuiTexture,
                    this.m_vecPosition,
                    this.m_recArrowSource,
                    Color.White * base.TransitionAlpha,
                    0f,
                    this.m_vecOrigin,
                    1f,
                    SpriteEffects.None,
                    0f);
            }
            
            // The prompt row starts 163 px (137 + 26) right of the panel's left edge. Its height
            // is set so that a B-button-high sprite ends 6 px above the panel's bottom edge.
            this.m_vecPosition.X = this.m_vecPanelPosition.X - (this.m_recInventoryPanelSource.Width / 2f) + 137 + 26;
            this.m_vecPosition.Y = this.m_vecPanelPosition.Y + this.m_recInventoryPanelSource.Height - (this.m_recButtonB.Height + 6);

            // The A/USE prompt appears only in select mode with at least one item.
            if (this.m_pCLevel.ItemList.Count > 0)
            {
                if (this.m_pInventoryEnum == InventoryEnum.SelectItem)
                {
                    //Draw A Button
                    pCSpriteBatch.Draw(
                        this.m_pGuiTexture, 
                        this.m_vecPosition, 
                        this.m_recButtonA, 
                        Color.White * base.TransitionAlpha, 
                        0.0f, 
                        Vector2.Zero, 
                        1f, 
                        SpriteEffects.None, 
                        0f);
                    // Steps past the button plus 5 px, then down by half the gap between button
                    // height and font line spacing to centre the text on it. For example, a 40 px
                    // button and a 30 px line spacing move the text down 5 px.
                    this.m_vecPosition.X += this.m_recButtonA.Width + 5;
                    this.m_vecPosition.Y += (this.m_recButtonA.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                    // The label is drawn twice. The black copy's origin of (-1, -1) shifts it one
                    // pixel right and down as a shadow, and the white copy is drawn on top at the
                    // plain position.
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "USE",
                        this.m_vecPosition,
                        Color.Black * base.TransitionAlpha,
                        0.0f,
                        new Vector2(-1f, -1f),
                        1f,
                        SpriteEffects.None,
                        0f);
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "USE",
                        this.m_vecPosition,
                        Color.White * base.TransitionAlpha);
                    // Advances by the label width plus a 20 px gap. Undoing the vertical offset
                    // afterwards puts the next button back on the shared top line.
                    this.m_vecPosition.X += this.m_pMoire24SpriteFont.MeasureString("USE").X + 20f;
                    this.m_vecPosition.Y -= (this.m_recButtonA.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                }
            }

            // The X/COMBINE prompt needs at least two items and is shown in select and combine
            // modes.
            if (this.m_pCLevel.ItemList.Count > 1)
            {
                if (this.m_pInventoryEnum == InventoryEnum.SelectItem || this.m_pInventoryEnum == InventoryEnum.CombineItems)
                {
                    //Draw X Button
                    pCSpriteBatch.Draw(
                        this.m_pGuiTexture,
                        this.m_vecPosition,
                        this.m_recButtonX,
                        Color.White * base.TransitionAlpha,
                        0.0f,
                        Vector2.Zero,
                        1f,
                        SpriteEffects.None,
                        0f);
                    this.m_vecPosition.X += this.m_recButtonX.Width + 5;
                    this.m_vecPosition.Y += (this.m_recButtonX.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "COMBINE",
                        this.m_vecPosition,
                        Color.Black * base.TransitionAlpha,
                        0.0f,
                        new Vector2(-1f, -1f),
                        1f,
                        SpriteEffects.None,
                        0f);
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "COMBINE",
                        this.m_vecPosition,
                        Color.White * base.TransitionAlpha);
                    this.m_vecPosition.X += this.m_pMoire24SpriteFont.MeasureString("COMBINE").X + 20f;
                    this.m_vecPosition.Y -= (this.m_recButtonX.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                }
            }

            // The Y/VIEW prompt appears only in select mode and only for an actor flagged as
            // viewable, the same test HandleInput uses.
            if (this.m_pCLevel.ItemList.Count > 0)
            {
                if (CModelLocator.GetLevel().ItemList[this.m_iSelectedItem - 1].Actor.IsViewableAsInventory == true)
                {
                    if (this.m_pInventoryEnum == InventoryEnum.SelectItem)
                    {
                        //Draw Y Button
                        pCSpriteBatch.Draw(
                            this.m_pGuiTexture,
                            this.m_vecPosition,
                            this.m_recButtonY,
                            Color.White * base.TransitionAlpha,
                            0.0f,
                            Vector2.Zero,
                            1f,
                            SpriteEffects.None,
                            0f);
                        this.m_vecPosition.X += this.m_recButtonY.Width + 5;
                        this.m_vecPosition.Y += (this.m_recButtonY.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                        pCSpriteBatch.DrawString(
                            this.m_pMoire24SpriteFont,
                            "VIEW",
                            this.m_vecPosition,
                            Color.Black * base.TransitionAlpha,
                            0.0f,
                            new Vector2(-1f, -1f),
                            1f,
                            SpriteEffects.None,
                            0f);
                        pCSpriteBatch.DrawString(
                            this.m_pMoire24SpriteFont,
                            "VIEW",
                            this.m_vecPosition,
                            Color.White * base.TransitionAlpha);
                        this.m_vecPosition.X += this.m_pMoire24SpriteFont.MeasureString("VIEW").X + 20f;
                        this.m_vecPosition.Y -= (this.m_recButtonY.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                    }
                }
            }

            // The B prompt is shown in select and combine modes. Its label is BACK in select mode
            // and CANCEL while combining. No B prompt is drawn in the view and building modes.
            if (this.m_pInventoryEnum == InventoryEnum.SelectItem || this.m_pInventoryEnum == InventoryEnum.CombineItems)
            {
                //Draw B Button
                pCSpriteBatch.Draw(
                    this.m_pGuiTexture,
                    this.m_vecPosition,
                    this.m_recButtonB,
                    Color.White * base.TransitionAlpha,
                    0.0f,
                    Vector2.Zero,
                    1f,
                    SpriteEffects.None,
                    0f);
                this.m_vecPosition.X += this.m_recButtonB.Width + 5;
                this.m_vecPosition.Y += (this.m_recButtonB.Height - this.m_pMoire24SpriteFont.LineSpacing) * 0.5f;
                if (this.m_pInventoryEnum == InventoryEnum.SelectItem)
                {
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "BACK",
                        this.m_vecPosition,
                        Color.Black * base.TransitionAlpha,
                        0.0f,
                        new Vector2(-1f, -1f),
                        1f,
                        SpriteEffects.None,
                        0f);
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "BACK",
                        this.m_vecPosition,
                        Color.White * base.TransitionAlpha);
                }
                else if (this.m_pInventoryEnum == InventoryEnum.CombineItems)
                {
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "CANCEL",
                        this.m_vecPosition,
                        Color.Black * base.TransitionAlpha,
                        0.0f,
                        new Vector2(-1f, -1f),
                        1f,
                        SpriteEffects.None,
                        0f);
                    pCSpriteBatch.DrawString(
                        this.m_pMoire24SpriteFont,
                        "CANCEL",
                        this.m_vecPosition,
                        Color.White * base.TransitionAlpha);
                }
            }

            // In view mode, the selected item is drawn at its source size, centred in the
            // viewport. Position and origin are set afresh, because the prompts have moved the
            // shared vectors.
            if (this.m_pCLevel.ItemList.Count > 0)
            {
                if (CModelLocator.GetLevel().ItemList[this.m_iSelectedItem - 1].Actor.IsViewableAsInventory == true)
                {
                    if (this.m_pInventoryEnum == InventoryEnum.ViewItem)
                    {
                        CItem pCViewItem = this.m_pCLevel.ItemList[this.m_iSelectedItem - 1];
                        // Uses the actor's InventoryImage when it has one, and falls back to the
                        // same Image shown in the strip.
                        if (pCViewItem.Actor.InventoryImage == null)
                        {
                            pTexture = pCSpriteSheetFactory.GetTexture(pCViewItem.Actor.Image.SpriteSheet);
                            pSourceRectangle = pCSpriteSheetFactory.GetTextureRectangle(pCViewItem.Actor.Image.SpriteSheet, pCViewItem.Actor.Image.FileName);
                        }
                        else
                        {
                            pTexture = pCSpriteSheetFactory.GetTexture(pCViewItem.Actor.InventoryImage.SpriteSheet);
                            pSourceRectangle = pCSpriteSheetFactory.GetTextureRectangle(pCViewItem.Actor.InventoryImage.SpriteSheet, pCViewItem.Actor.InventoryImage.FileName);
                        }

                        this.m_vecPosition.X = this.m_pViewport.Width * 0.5f;
                        this.m_vecPosition.Y = this.m_pViewport.Height * 0.5f;
                        this.m_vecOrigin.X = pSourceRectangle.Width * 0.5f;
                        this.m_vecOrigin.Y = pSourceRectangle.Height * 0.5f;
                        pCSpriteBatch.Draw(
                                pTexture,
                                this.m_vecPosition,
                                pSourceRectangle,
                                Color.White * base.TransitionAlpha,
                                0f,
                                this.m_vecOrigin,
                                1f,
                                SpriteEffects.None,
                                0f);
                    }
                }
            }

        }
    }
}
