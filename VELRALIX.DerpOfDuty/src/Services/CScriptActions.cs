/*
 * Runs scripted game commands one at a time against the current level, player, screens, audio and
 * input. The three-argument Update finds the first incomplete command in a list and passes it to
 * the four-argument Update. That method switches on the command's action, applies the effect, and
 * either marks the command complete or leaves it incomplete so the same command is tried again on
 * the next call. Some actions skip a block of the script by marking the commands after them
 * complete, which gives the scripts their conditional branches. Once the whole list is complete
 * and more than 300 ms have passed, every command is reset to incomplete and the execute flag is
 * cleared; Initialize must supply the screen manager before any action that opens screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.GSM.Screens;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.Utilities;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.ParticleSystem;

namespace VELRALIX.DerpOfDuty.Services
{
    /// <summary>
    /// This is a service class used for scripted Actions.
    /// </summary>
    public class CScriptActions
    {
        /// <summary>
        /// Fields
        /// </summary>
        private CScreenManager m_pCScreenManager;
        /// <summary>
        /// Set by ACT_TITLE and cleared only when a CENTER_MESSAGE_WAIT finishes; GetDisplayAct
        /// exposes it together with the title and subtitle builders.
        /// </summary>
        private bool m_bDisplayAct = false;
        /// <summary>
        /// Starts true; the list Update sets it false once every command is complete and the 300 ms
        /// pause has run out. No code in this class sets it back to true.
        /// </summary>
        private bool m_bExecuteCommands = true;
        /// <summary>
        /// ACT_TITLE empties and refills the title and subtitle builders in place rather than
        /// replacing them, so a caller that kept the reference returned by GetActTitle or
        /// GetActSubTitle sees the new text.
        /// </summary>
        private StringBuilder m_sbActTitle = new StringBuilder();
        private StringBuilder m_sbActSubTitle = new StringBuilder();
        /// <summary>
        /// Elapsed time gathered by CENTER_MESSAGE_WAIT. One field is enough because the list
        /// Update runs only one command at a time; the field is set back to zero when the wait
        /// ends.
        /// </summary>
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Elapsed time gathered by the list Update while every command is complete; once it passes
        /// 300 ms the list is reset and this goes back to zero.
        /// </summary>
        private TimeSpan m_tsCommandDelay = TimeSpan.Zero;

        /// <summary>
        /// Constructors
        /// </summary>
        public CScriptActions()
        {
        }

        /// <summary>
        /// Public Methods
        /// </summary>
        public void Initialize(CScreenManager pCScreenManager)
        {
            // Must be called before any action that uses the manager: the mini-game screens,
            // CENTER_MESSAGE (which reads its Game for a font), GAME_OVER and
            // ENTER_TO_TRAILER_PARK all dereference this field.
            m_pCScreenManager = pCScreenManager;
        }

        /// <summary>
        /// Returns the live builder, not a copy, so its contents change whenever an ACT_TITLE
        /// command runs.
        /// </summary>
        public StringBuilder GetActTitle()
        { return m_sbActTitle; }

        public StringBuilder GetActSubTitle()
        { return m_sbActSubTitle; }

        public bool GetDisplayAct()
        { return m_bDisplayAct; }

        public bool GetExecuteCommands()
        { return m_bExecuteCommands; }

        /// <summary>
        /// Applies one command. Each case either calls SetComplete(true) when its effect is done,
        /// or returns without it so the list Update hands back the same command on its next call;
        /// waits, conditions and stepped movement depend on that. Script data errors raise
        /// Exception with a message naming the bad value. pCCommandList is read only by the cases
        /// that skip ahead through the script, and pCTrailerScreen may be null: cases that need it
        /// either skip the screen step or throw.
        /// </summary>
        public void Update(GameTime pGameTime, CCommand pCCommand, List<CCommand> pCCommandList, CTrailerScreen pCTrailerScreen)
        {
            CLocation pCLocation = null;
            CStage pCStage = null;
            CActor pCActor = null;
            CConversation pCConversation = null;
            // The level, its player and the hamster ball are fetched on every call, even for
            // actions that never use them, so a level with a player must exist whenever any
            // command runs.
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            CHamsterBall pCHamsterBall = pCPlayer.HamsterBall;
            bool isSuccess;
            string[] sParams = null;
            int iCounter;
            bool bFound;
            Vector2 vecPosition;
            Vector2 vecTarget;
            vecPosition = Vector2.Zero;
            vecTarget = Vector2.Zero;


            // A null command leaves everything unchanged; the list Update only calls in here when
            // it has found an incomplete command.
            if (pCCommand != null)
            {
                // Param1 is normally a comma-separated list. CENTER_MESSAGE keeps it whole so
                // commas inside the message text survive. When Param1 is null or empty sParams
                // stays null, so every case that reads sParams needs a non-empty Param1. Example:
                // "12,2" gives sParams {"12", "2"}. Several cases ignore sParams and read Param1
                // and Param2 directly.
                if(pCCommand.Param1 != null)
                    if (pCCommand.Param1.Length > 0)
                        if (pCCommand.Action != ActionType.CENTER_MESSAGE)
                            sParams = pCCommand.Param1.Split(',');
                        else
                        {
                            sParams = new string[1];
                            sParams[0] = pCCommand.Param1;
                        }

                // Cases fall into three kinds: immediate effects that complete on the first call,
                // conditions and stepped moves that stay incomplete until their test passes, and
                // branches that mark later commands in pCCommandList complete to skip them.
                switch (pCCommand.Action)
                {
                    case ActionType.SHOW_MAP:

                        pCLevel.IsStaticVisible = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.HIDE_MAP:

                        pCLevel.IsStaticVisible = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_WHITE_LIGHT:

                        // Param1 must be a boolean string such as "true" or "False"; Boolean.Parse
                        // throws on anything else.
                        pCLevel.EnableWhiteLight = Boolean.Parse(pCCommand.Param1);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.GO_TO_LOCATION:

                        // The location is looked up on the selected map only. The player is given
                        // it as a destination and the command completes at once, so a following
                        // IS_AT_LOCATION is what holds the script until arrival.
                        pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[0]));
                        pCLevel.GetPlayer().SetPlayersDestination(pCLocation);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.IS_AT_LOCATION:

                        // Stays incomplete, and so holds every later command, until the player
                        // reports being at its destination.
                        if (pCLevel.GetPlayer().IsAtDestination())
                            pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_MINI_GAME:

                        // Hands the trailer screen's mouse position to the player before the
                        // mini-game screen opens; MINI_GAME_IS_OPEN copies it back once the
                        // mini-game has closed.
                        if (pCTrailerScreen != null)
                            pCPlayer.MousePosition = pCTrailerScreen.MousePosition;

                        // sParams[0] names the mini-game. For every name except Fake.Credits,
                        // sParams[1] is a location OID on the selected map and sParams[2] a
                        // 1-based stage number. Example: "Open.Safe,12,2" opens the safe screen
                        // for StageList[1] of location 12. Any name not listed here throws.
                        if (sParams[0] == "Open.Safe")
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[1]));
                            pCStage = pCLocation.StageList[(Int32.Parse(sParams[2]) - 1)];

                            // The shared mini-game model is reset before each screen receives it;
                            // IS_MINI_GAME_SUCCESSFUL, MINI_GAME_FAILURE and ADD_CONVERSATION_LINE
                            // later read its IsSuccess. IsMiniGameOpen is the flag
                            // MINI_GAME_IS_OPEN waits on.
                            CModelLocator.GetMiniGame().Reset();
                            m_pCScreenManager.AddScreen(new CSafeScreen(pCStage, CModelLocator.GetMiniGame()));
                            pCLevel.IsMiniGameOpen = true;
                            pCCommand.SetComplete(true);
                        }
                        else if (sParams[0] == "Elevator.Panel")
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[1]));
                            pCStage = pCLocation.StageList[(Int32.Parse(sParams[2]) - 1)];

                            CModelLocator.GetMiniGame().Reset();
                            m_pCScreenManager.AddScreen(new CElevatorScreen(pCStage, CModelLocator.GetMiniGame()));
                            pCLevel.IsMiniGameOpen = true;
                            pCCommand.SetComplete(true);
                        }
                        else if (sParams[0] == "Fake.Credits")
                        {
                            CModelLocator.GetMiniGame().Reset();
                            m_pCScreenManager.AddScreen(new CFakeCreditsScreen());
                            pCLevel.IsMiniGameOpen = true;
                            pCCommand.SetComplete(true);
                        }
                        else if (sParams[0] == "TargetShooter")
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[1]));
                            pCStage = pCLocation.StageList[(Int32.Parse(sParams[2]) - 1)];

                            CModelLocator.GetMiniGame().Reset();
                            m_pCScreenManager.AddScreen(new CTargetShooterScreen(pCStage, CModelLocator.GetMiniGame()));
                            pCLevel.IsMiniGameOpen = true;
                            pCCommand.SetComplete(true);
                        }
                        else if (sParams[0] == "VendingMachine")
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[1]));
                            pCStage = pCLocation.StageList[(Int32.Parse(sParams[2]) - 1)];

                            CModelLocator.GetMiniGame().Reset();
                            m_pCScreenManager.AddScreen(new CVendingMachineScreen(pCStage, CModelLocator.GetMiniGame()));
                            pCLevel.IsMiniGameOpen = true;
                            pCCommand.SetComplete(true);
                        }
                        else if (sParams[0] == "ToiletSafe")
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[1]));
                            pCStage = pCLocation.StageList[(Int32.Parse(sParams[2]) - 1)];

                            CModelLocator.GetMiniGame().Reset();
                            m_pCScreenManager.AddScreen(new CToiletSafeScreen(pCStage, CModelLocator.GetMiniGame()));
                            pCLevel.IsMiniGameOpen = true;
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Unknown Mini-Game");
                        
                        break;

                    case ActionType.CENTER_MESSAGE:

                        // The text is passed through CFormatText.AddLineBreaks with the
                        // MoireExtraBold36SpriteFont GUI font and a width of 930 before the level
                        // stores it as the map message.
                        SpriteFont pSpriteFont = CFontFactory.GetInstance().GetGuiFont(m_pCScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
                        pCLevel.SetMapMessage(CFormatText.AddLineBreaks(pSpriteFont, sParams[0], 930));
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.CENTER_MESSAGE_CLEAR:

                        pCLevel.ClearMapMessage();
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MINI_GAME_IS_OPEN:

                        // Waits until IsMiniGameOpen has been cleared elsewhere, then returns the
                        // player's stored mouse position to the trailer screen, if there is one,
                        // before completing.
                        if (!pCLevel.IsMiniGameOpen)
                        {
                            if (pCTrailerScreen != null)
                                pCTrailerScreen.MousePosition = pCPlayer.MousePosition;
                            pCCommand.SetComplete(true);
                        }
                        break;

                    case ActionType.RESET_INVENTORY:

                        pCLevel.ItemList.Clear();
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ADD_ITEM:

                        // sParams[0] is the actor OID. An optional second value of true adds an
                        // item even if the inventory already holds one for that actor; otherwise
                        // the actor is added only once. Example from an empty inventory: running
                        // "42" twice leaves one item, while "42,true" twice leaves two. An actor
                        // OID that FindActor cannot resolve throws.
                        CItem pCItem = new CItem();
                        CActor pCItemActor = null;
                        bool bFoundItem = false;
                        pCItemActor = pCLevel.FindActor(Int32.Parse(sParams[0]));
                        if (pCItemActor != null)
                        {
                            if (sParams.Length > 1 && Boolean.Parse(sParams[1]))
                            {
                                pCItem.Actor = pCItemActor;
                                pCLevel.ItemList.Add(pCItem);
                            }
                            else
                            {
                                foreach (CItem pCInventoryItem in pCLevel.ItemList)
                                {
                                    if (pCInventoryItem.Actor == pCItemActor)
                                    {
                                        bFoundItem = true;
                                        break;
                                    }
                                }
                                if (!bFoundItem)
                                {
                                    pCItem.Actor = pCItemActor;
                                    pCLevel.ItemList.Add(pCItem);
                                }
                            }

                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Actor NOT found!");
                        break;

                    case ActionType.SELECT_MAP:

                        // The parameter is a 1-based map number. Example: with three maps, "3"
                        // selects MapList[2], while "0" or "4" throws.
                        if (Int32.Parse(sParams[0]) <= pCLevel.MapList.Count && Int32.Parse(sParams[0]) > 0)
                        {
                            pCLevel.SelectedMap = pCLevel.MapList[Int32.Parse(sParams[0]) - 1];
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Invalid Map Selected!");
                        break;
                        
                    case ActionType.SET_AVATAR_BY_GENDER:                 

                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.REMOVE_ITEM:

                        bool bFoundLink = false;
                        // Removes only the first item tied to the actor. The break straight after
                        // Remove is required, because moving on in a foreach over a List after
                        // removing from it throws InvalidOperationException. An unknown actor, or
                        // an actor with no item in the inventory, throws.
                        pCActor = pCLevel.FindActor(Int32.Parse(sParams[0]));
                        if (pCActor != null)
                        {
                            foreach (CItem pCInventoryItem in pCLevel.ItemList)
                            {
                                if (pCInventoryItem.Actor == pCActor)
                                {
                                    bFoundLink = true;
                                    pCLevel.ItemList.Remove(pCInventoryItem);
                                    pCCommand.SetComplete(true);
                                    break;
                                }
                            }

                            if (!bFoundLink)
                                throw new Exception("Error: Unable to Find Item");
                        }
                        else
                            throw new Exception("Error: Actor NOT found!");
                        break;

                    case ActionType.ENABLE_CONVERSATIONS_IN_GROUP:

                        // A group number g covers conversation OIDs from g*10000 up to but not
                        // including (g+1)*10000. Example: "3" re-enables OIDs 30000 through 39999.
                        foreach (CConversation pCItemConversation in pCLevel.ConversationList)
                            if (pCItemConversation.OID >= Int32.Parse(sParams[0]) * 10000 && pCItemConversation.OID < (Int32.Parse(sParams[0]) + 1) * 10000)
                                pCItemConversation.IsDisabled = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.DISABLE_CONVERSATIONS_IN_GROUP:

                        // Uses the same 10000-wide group range as the enable case, setting
                        // IsDisabled instead of clearing it.
                        foreach (CConversation pCItemConversation in pCLevel.ConversationList)
                            if (pCItemConversation.OID >= Int32.Parse(sParams[0]) * 10000 && pCItemConversation.OID < (Int32.Parse(sParams[0]) + 1) * 10000)
                                pCItemConversation.IsDisabled = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.UNLOCK_CONVERSATION:

                        // Param1 and Param2 are read raw as an inclusive OID range; for example
                        // 100 and 105 cover six OIDs. Conversations with ExcludeWordCount set are
                        // skipped.
                        foreach (CConversation pCItemConversation in pCLevel.ConversationList)
                            if (pCItemConversation.OID >= Int32.Parse(pCCommand.Param1) && pCItemConversation.OID <= Int32.Parse(pCCommand.Param2))
                                if (!pCItemConversation.ExcludeWordCount)
                                    pCItemConversation.Unlock();
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.RESET_CONVERSATIONS:

                        // Uses the same inclusive Param1 to Param2 range, but calls SetLock(1) on
                        // every match, including conversations with ExcludeWordCount set.
                        foreach (CConversation pCItemConversation in pCLevel.ConversationList)
                            if (pCItemConversation.OID >= Int32.Parse(pCCommand.Param1) && pCItemConversation.OID <= Int32.Parse(pCCommand.Param2))
                                pCItemConversation.SetLock(1);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.TRAILER_MODE:

                        // Takes no parameters: every actor on every stage of every map is hidden
                        // and disabled.
                        foreach (CMap pCItemMap in pCLevel.MapList)
                            foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    foreach (CActor pCActor2 in pCItemStage.ActorList)
                                    {
                                        pCActor2.Visible = false;
                                        pCActor2.Enabled = false;
                                    }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SET_VISIBLE:

                        // Param1 is read raw as an actor OID and Param2 as a boolean. The break
                        // leaves only the innermost loop, so the search goes on through the
                        // remaining stages and the first match on each stage is set. An OID that
                        // matches nothing is not an error.
                        foreach (CMap pCItemMap in pCLevel.MapList)
                            foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    foreach (CActor pCActor2 in pCItemStage.ActorList)
                                        if (pCActor2.OID == Int32.Parse(pCCommand.Param1))
                                        {
                                            pCActor2.Visible = Boolean.Parse(pCCommand.Param2);
                                            break;
                                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SWITCH_VISIBLE:

                        // sParams[1] is shown before sParams[0] is hidden, so if both name the
                        // same actor it ends up hidden. Example: "7,9" shows actor 9 and hides
                        // actor 7. As in SET_VISIBLE, the first match on each stage changes and
                        // unmatched OIDs are ignored.
                        foreach (CMap pCItemMap in pCLevel.MapList)
                            foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    foreach (CActor pCActor2 in pCItemStage.ActorList)
                                        if (pCActor2.OID == Int32.Parse(sParams[1]))
                                        {
                                            pCActor2.Visible = true;
                                            break;
                                        }

                        foreach (CMap pCItemMap in pCLevel.MapList)
                            foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    foreach (CActor pCActor2 in pCItemStage.ActorList)
                                        if (pCActor2.OID == Int32.Parse(sParams[0]))
                                        {
                                            pCActor2.Visible = false;
                                            break;
                                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.DEVELOPER_ONLY_VISIBLE_TRUE:

                        // sParams[0] picks the conversation and sParams[1] the line within it.
                        // This case sets the line's Silent to true and the next case sets it to
                        // false.
                        pCLevel.GetConversation(Int32.Parse(sParams[0])).GetLineByOid(Int32.Parse(sParams[1])).Silent = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.DEVELOPER_ONLY_VISIBLE_FALSE:

                        pCLevel.GetConversation(Int32.Parse(sParams[0])).GetLineByOid(Int32.Parse(sParams[1])).Silent = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.LOCK_LOCATION:

                        // Each listed location OID is looked up on every map, not only the
                        // selected one. Locked rises by one on each map where the location has an
                        // active stage, so Locked works as a count. Ids are handled in order: with
                        // "12,15" where 15 is missing, 12 has already been incremented when the
                        // exception is thrown.
                        for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                        {
                            isSuccess = false;
                            foreach (CMap pCItemMap in pCLevel.MapList)
                            {
                                pCLocation = pCItemMap.FindLocationByOID(Int32.Parse(sParams[iCounter]));
                                if (pCLocation != null && pCLocation.GetActiveStage() != null)
                                {
                                    isSuccess = true;
                                    pCLocation.Locked += 1;
                                }
                            }
                            if (!isSuccess)
                                throw new Exception("Error: Unable to Lock Location = " + sParams[iCounter]);
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.UNLOCK_LOCATION:

                        // Mirror of LOCK_LOCATION that lowers the count by one, so two locks need
                        // two unlocks. Example: Locked at 0, two LOCK_LOCATION on 12, then one
                        // UNLOCK_LOCATION leaves it at 1.
                        for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                        {
                            isSuccess = false;
                            foreach (CMap pCItemMap in pCLevel.MapList)
                            {
                                pCLocation = pCItemMap.FindLocationByOID(Int32.Parse(sParams[iCounter]));
                                if (pCLocation != null && pCLocation.GetActiveStage() != null)
                                {
                                    isSuccess = true;
                                    pCLocation.Locked -= 1;
                                }
                            }
                            if (!isSuccess)
                                throw new Exception("Error: Unable to Unlock Location = " + sParams[iCounter]);
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.RESET_SONG:

                        // RESET_SONG clears AllowMusicToChange and PLAY_SONG_AGAIN sets it again.
                        pCLevel.AllowMusicToChange = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.PLAY_SONG_AGAIN:

                        pCLevel.AllowMusicToChange = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_MULTIPLE_ACTORS:

                        // Each listed OID is handled in turn. The bFound checks end the actor,
                        // stage and location loops at the first match within a map. If no map
                        // holds an actor with the OID, the case throws, and the ids before it in
                        // the list have already been shown.
                        for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                        {
                            bFound = false;
                            foreach (CMap pCItemMap in pCLevel.MapList)
                                foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                {
                                    foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    {
                                        foreach (CActor pCActor2 in pCItemStage.ActorList)
                                            if (pCActor2.OID == Int32.Parse(sParams[iCounter]))
                                            {
                                                pCActor2.Visible = true;
                                                bFound = true;
                                                break;
                                            }
                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                            if (!bFound)
                                throw new Exception("Error: Unable to find Actor = " + sParams[iCounter]);
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.HIDE_MULTIPLE_ACTORS:

                        // Same search and error handling as SHOW_MULTIPLE_ACTORS, hiding each
                        // matched actor instead.
                        for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                        {
                            bFound = false;
                            foreach (CMap pCItemMap in pCLevel.MapList)
                                foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                {
                                    foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    {
                                        foreach (CActor pCActor2 in pCItemStage.ActorList)
                                            if (pCActor2.OID == Int32.Parse(sParams[iCounter]))
                                            {
                                                pCActor2.Visible = false;
                                                bFound = true;
                                                break;
                                            }
                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                            if (!bFound)
                                throw new Exception("Error: Unable to find Actor = " + sParams[iCounter]);
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SET_ENABLE_TRUE_MULTIPLE_ACTORS:

                        // Same search and error handling as SHOW_MULTIPLE_ACTORS, enabling each
                        // matched actor instead of showing it.
                        for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                        {
                            bFound = false;
                            foreach (CMap pCItemMap in pCLevel.MapList)
                                foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                {
                                    foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    {
                                        foreach (CActor pCActor2 in pCItemStage.ActorList)
                                            if (pCActor2.OID == Int32.Parse(sParams[iCounter]))
                                            {
                                                pCActor2.Enabled = true;
                                                bFound = true;
                                                break;
                                            }
                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                            if (!bFound)
                                throw new Exception("Error: Unable to find Actor = " + sParams[iCounter]);
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SET_ENABLE_FALSE_MULTIPLE_ACTORS:

                        // Same search and error handling as SHOW_MULTIPLE_ACTORS, disabling each
                        // matched actor.
                        for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                        {
                            bFound = false;
                            foreach (CMap pCItemMap in pCLevel.MapList)
                                foreach (CLocation pCItemLocation in pCItemMap.LocationList)
                                {
                                    foreach (CStage pCItemStage in pCItemLocation.StageList)
                                    {
                                        foreach (CActor pCActor2 in pCItemStage.ActorList)
                                            if (pCActor2.OID == Int32.Parse(sParams[iCounter]))
                                            {
                                                pCActor2.Enabled = false;
                                                bFound = true;
                                                break;
                                            }
                                        if (bFound)
                                            break;
                                    }
                                    if (bFound)
                                        break;
                                }
                            if (!bFound)
                                throw new Exception("Error: Unable to find Actor = " + sParams[iCounter]);
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_BIGHEAD_X_POSITION:

                        // Param1 is read raw as a 1-based position in the big-head list and Param2
                        // as the new X; Y is kept. Example: Param1 "2" and Param2 "300" moves the
                        // second big head to X 300. A position past the end of the list changes
                        // nothing and still completes.
                        iCounter = 1;
                        foreach (CBigHead pCBigHead in pCLevel.GetBigHeadList())
                        {
                            if (iCounter == Int32.Parse(pCCommand.Param1))
                            {
                                vecPosition = Vector2.Zero;
                                vecPosition = pCBigHead.Position;
                                vecPosition.X = Int32.Parse(pCCommand.Param2);
                                pCBigHead.Position = vecPosition;

                            }
                            iCounter++;
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_BIGHEAD_Y_POSITION:

                        // Same 1-based lookup as the X case, replacing Y and keeping X.
                        iCounter = 1;
                        foreach (CBigHead pCBigHead in pCLevel.GetBigHeadList())
                        {
                            if (iCounter == Int32.Parse(pCCommand.Param1))
                            {
                                vecPosition = Vector2.Zero;
                                vecPosition = pCBigHead.Position;
                                vecPosition.Y = Int32.Parse(pCCommand.Param2);
                                pCBigHead.Position = vecPosition;
                            }
                            iCounter++;
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SET_BIGHEAD_VISIBLE:

                        // Here the position and the visibility flag both come from the split list.
                        // Example: "1,false" hides the first big head.
                        iCounter = 1;
                        foreach (CBigHead pCBigHead in pCLevel.GetBigHeadList())
                        {
                            if (iCounter == Int32.Parse(sParams[0]))
                            {
                                pCBigHead.Visible = Boolean.Parse(sParams[1]);
                            }
                            iCounter++;
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SET_ENABLE:

                        // Works like SET_VISIBLE: Param1 is the raw actor OID, Param2 the new
                        // Enabled value, the first match on each stage changes and an unmatched
                        // OID is ignored.
                        foreach(CMap pCItemMap in pCLevel.MapList)
                            foreach(CLocation pCLocation2 in pCItemMap.LocationList)
                                foreach (CStage pCStage2 in pCLocation2.StageList)
                                    foreach (CActor pCActor2 in pCStage2.ActorList)
                                        if (pCActor2.OID == Int32.Parse(pCCommand.Param1))
                                        {
                                            pCActor2.Enabled = Boolean.Parse(pCCommand.Param2);
                                            break;
                                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.DISABLE_VOICE:

                        // Param1 is read raw as a boolean and stored in the player's EnableSheep.
                        pCPlayer.EnableSheep = Boolean.Parse(pCCommand.Param1);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_HAMSTER_BALL_TO_POSITION:

                        // sParams gives the ball's new X and Y at once. Example: "400,300" places
                        // it at (400, 300).
                        vecPosition = Vector2.Zero;
                        vecPosition = pCHamsterBall.Position;
                        vecPosition.X = Int32.Parse(sParams[0]);
                        vecPosition.Y = Int32.Parse(sParams[1]);
                        pCHamsterBall.Position = vecPosition;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_HAMSTER_BALL_TO_LOCATION:

                        // Only X is taken from the location on the selected map; the ball keeps
                        // its current Y. The location must exist, because its Position is read
                        // without a null check.
                        vecPosition = Vector2.Zero;
                        vecPosition = pCHamsterBall.Position;
                        vecPosition.X = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[0])).Position.X;
                        pCHamsterBall.Position = vecPosition;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_KB_VAN_TO_POSITION:

                        // sParams holds target X, target Y and a step. The step is used twice on
                        // each call: it is added to the van's angle in degrees, and it is the
                        // distance moved toward the target. The angle wraps by one subtraction of
                        // 360 when it passes 360. Example: angle 355 with step 10 becomes 365,
                        // then 5.
                        vecPosition.X = pCLevel.GetPlayer().CubeVanPosition.X;
                        vecPosition.Y = pCLevel.GetPlayer().CubeVanPosition.Y;
                        vecTarget.X = Int32.Parse(sParams[0]);
                        vecTarget.Y = Int32.Parse(sParams[1]);

                        float fCubeVanAngle = pCLevel.GetPlayer().CubeVanAngle;
                        fCubeVanAngle += Int32.Parse(sParams[2]);
                        if (fCubeVanAngle > 360)
                            fCubeVanAngle -= 360;
                        pCLevel.GetPlayer().CubeVanAngle = fCubeVanAngle;                       
                        
                        // The numbered names keep these locals apart from the bus and offset-actor
                        // cases, because all sections of a C# switch share one declaration space.
                        float fAngleBetween1 = CVectorUtility.CalculateAngleBetween(vecPosition, vecTarget);
                        float fDistance1 = (float)CVectorUtility.CalculateDistance(vecPosition, vecTarget);
                        // When the remaining distance is no more than one step the van snaps to
                        // the target and the command completes; otherwise it moves one step, split
                        // with sine on X and negative cosine on Y, and stays incomplete for the
                        // next call. Example: step 10 with 7 units left snaps at once.
                        if (fDistance1 <= Int32.Parse(sParams[2]))
                        {
                            pCLevel.GetPlayer().CubeVanPosition = vecTarget;
                            pCCommand.SetComplete(true);
                        }
                        else
                        {
                            vecPosition.X = vecPosition.X + ((float)Math.Sin(fAngleBetween1) * Int32.Parse(sParams[2]));
                            vecPosition.Y = vecPosition.Y - ((float)Math.Cos(fAngleBetween1) * Int32.Parse(sParams[2]));
                            pCLevel.GetPlayer().CubeVanPosition = vecPosition;
                        }
                        break;

                    case ActionType.MOVE_BUS_TO_POSITION:

                        // Same stepping as the van case, applied to the player's bus position and
                        // angle: sParams holds target X, target Y and a step that is both the
                        // degrees turned and the distance moved per call.
                        vecPosition.X = pCLevel.GetPlayer().BusPosition.X;
                        vecPosition.Y = pCLevel.GetPlayer().BusPosition.Y;
                        vecTarget.X = Int32.Parse(sParams[0]);
                        vecTarget.Y = Int32.Parse(sParams[1]);

                        float fBusAngle = pCLevel.GetPlayer().BusAngle;
                        fBusAngle += Int32.Parse(sParams[2]);
                        if (fBusAngle > 360)
                            fBusAngle -= 360;
                        pCLevel.GetPlayer().BusAngle = fBusAngle;

                        float fAngleBetween2 = CVectorUtility.CalculateAngleBetween(vecPosition, vecTarget);
                        float fDistance2 = (float)CVectorUtility.CalculateDistance(vecPosition, vecTarget);
                        if (fDistance2 <= Int32.Parse(sParams[2]))
                        {
                            pCLevel.GetPlayer().BusPosition = vecTarget;
                            pCCommand.SetComplete(true);
                        }
                        else
                        {
                            vecPosition.X = vecPosition.X + ((float)Math.Sin(fAngleBetween2) * Int32.Parse(sParams[2]));
                            vecPosition.Y = vecPosition.Y - ((float)Math.Cos(fAngleBetween2) * Int32.Parse(sParams[2]));
                            pCLevel.GetPlayer().BusPosition = vecPosition;
                        }
                        break;

                    case ActionType.SHOW_AVATAR_SPRITE:
                        pCPlayer.IsAvatarVisible = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.HIDE_AVATAR_SPRITE:
                        pCPlayer.IsAvatarVisible = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_KB_VAN_SPRITE:
                        pCPlayer.IsCubeVanVisible = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_BUS_SPRITE:
                        pCPlayer.IsBusVisible = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SCALE_KB_VAN:
                        // sParams[0] is a percentage. Example: "150" gives a scale of 1.5.
                        pCPlayer.CubeVanScale = Int32.Parse(sParams[0]) * .01f;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.HIDE_KB_VAN_SPRITE:
                        pCPlayer.IsCubeVanVisible = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.HIDE_BUS_SPRITE:
                        pCPlayer.IsBusVisible = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_KB_VAN_TO:
                        // Places the van at the given X and Y at once, with none of the stepping
                        // done by MOVE_KB_VAN_TO_POSITION; MOVE_BUS_TO does the same for the bus.
                        vecPosition.X = Int32.Parse(sParams[0]);
                        vecPosition.Y = Int32.Parse(sParams[1]);
                        pCPlayer.CubeVanPosition = vecPosition;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MOVE_BUS_TO:
                        vecPosition.X = Int32.Parse(sParams[0]);
                        vecPosition.Y = Int32.Parse(sParams[1]);
                        pCPlayer.BusPosition = vecPosition;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_HAMSTER_BALL_SPRITE:
                        pCHamsterBall.Visible = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.LOCK_HAMSTER_BALL_MOVEMENT:
                        pCHamsterBall.IsMovementLocked = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.UNLOCK_HAMSTER_BALL_MOVEMENT:
                        pCHamsterBall.IsMovementLocked = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.HIDE_HAMSTER_BALL_SPRITE:
                        pCHamsterBall.Visible = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.TRAILER_IS_OVER:

                        pCPlayer.TrialIsOver = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.GAME_OVER:

                        m_pCScreenManager.ExitToMainMenu();
                        m_pCScreenManager.AddScreen(new CCreditsScreen());
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.JUMP_TO_LOCATION:

                        // Param1 is read raw as a location OID on the selected map. The player's
                        // Location and SheepLocation are both set, and the trailer screen, when
                        // present, is told to change location. An OID not found on that map
                        // throws.
                        pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                        if (pCLocation != null)
                        {
                            pCLevel.GetPlayer().Location = pCLocation;
                            pCLevel.GetPlayer().SheepLocation = pCLocation;
                            if (pCTrailerScreen != null)
                                pCTrailerScreen.ChangeLocation(pCLocation);
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Invalid Location = " + pCCommand.Param1);
                        break;

                    case ActionType.CLEAR_STAGE_MESSAGES:
                                   
                        // Takes no parameters: it clears the messages of the active stage at the
                        // player's current location. Param1 appears only in the error text.
                        pCLocation = pCLevel.GetPlayer().Location;
                        if (pCLocation != null)
                        {
                            pCStage = pCLocation.GetActiveStage();
                            if (pCStage != null)
                                pCStage.MessageList.Clear();
                            else
                                throw new Exception("Error: Invalid Stage = " + pCCommand.Param1);
                        }
                        else
                            throw new Exception("Error: Invalid Location = " + pCCommand.Param1);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ADD_STAGE_MESSAGE:
                        
                        // Param1 splits into x, y and style, and Param2 is the text. Example:
                        // Param1 "100,200,1" with Param2 "Hello" adds "Hello" at (100, 200) in
                        // style 1 to the active stage of the player's location.
                        pCLocation = pCLevel.GetPlayer().Location;
                        if (pCLocation != null)
                        {
                            pCStage = pCLocation.GetActiveStage();
                            if (pCStage != null)
                            {
                                CMessage pItemMessage = new CMessage();
                                pItemMessage.Style = Int32.Parse(sParams[2]);
                                vecPosition.X = Int32.Parse(sParams[0]);
                                vecPosition.Y = Int32.Parse(sParams[1]);
                                pItemMessage.Position = vecPosition;
                                pItemMessage.sbText = new StringBuilder(pCCommand.Param2);
                                pCStage.MessageList.Add(pItemMessage);
                            }
                            else
                                throw new Exception("Error: Invalid Stage = " + pCCommand.Param1);
                        }
                        else
                            throw new Exception("Error: Invalid Location = " + pCCommand.Param1);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.JUMP_TO_STAGE:
                        // Two parameter layouts are accepted: a location OID alone in Param1 with
                        // the stage number in Param2, or "location,stage" in Param1 alone.
                        // Example: Param1 "12" with Param2 "3" does the same as Param1 "12,3". The
                        // stage number goes into ActiveStage as given, and the trailer screen, if
                        // present, is told to change stage.
                        if (sParams.Length == 1)
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                            pCLocation.ActiveStage = Int32.Parse(pCCommand.Param2);
                            if (pCTrailerScreen != null)
                                pCTrailerScreen.ChangeStage(pCLocation);
                            pCCommand.SetComplete(true);
                        }
                        else if (sParams.Length == 2)
                        {
                            pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[0]));
                            pCLocation.ActiveStage = Int32.Parse(sParams[1]);
                            if (pCTrailerScreen != null)
                                pCTrailerScreen.ChangeStage(pCLocation);
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Invalid Number of Parameters = " + pCCommand.Action);
                        break;

                    case ActionType.UNLOCK_CONVERSATION_PARAM1:
                        // Param1 is read raw as a conversation OID. A conversation with
                        // ExcludeWordCount set is never unlocked here; the case throws with the
                        // not-found message instead.
                        if(!pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).ExcludeWordCount)
                        {
                            pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).Unlock();
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Unable to find Conversation = " + pCCommand.Param1);
                        break;

                    case ActionType.LOCK_CONVERSATION_PARAM1:

                        // Same rule as the unlock case: a conversation with ExcludeWordCount set
                        // throws instead of being locked.
                        if(!pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).ExcludeWordCount)
                        {                            
                            pCLevel.GetConversation(Int32.Parse(pCCommand.Param1)).Lock();
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Unable to find Conversation = " + pCCommand.Param1);
                        break;

                    case ActionType.MULTIPLE_CONVERSATION_LOCK:

                        // Each listed OID must name an existing conversation without
                        // ExcludeWordCount, or the case throws; the ids before the bad one are
                        // already locked. Example: "5,6" locks conversation 5, then 6.
                        if (sParams.Length > 0)
                        {
                            for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                            {
                                pCConversation = pCLevel.GetConversation(Int32.Parse(sParams[iCounter]));
                                if (pCConversation != null && !pCConversation.ExcludeWordCount)
                                    pCConversation.Lock();
                                else
                                    throw new Exception("Error: Unable to find Conversation = " + sParams[iCounter]);
                            }
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: No Params provided!");
                        break;

                    case ActionType.MULTIPLE_CONVERSATION_UNLOCK:

                        // Same checks and order as MULTIPLE_CONVERSATION_LOCK, unlocking each
                        // conversation instead.
                        if (sParams.Length > 0)
                        {
                            for (iCounter = 0; iCounter < sParams.Length; iCounter++)
                            {
                                pCConversation = pCLevel.GetConversation(Int32.Parse(sParams[iCounter]));
                                if (pCConversation != null && !pCConversation.ExcludeWordCount)
                                    pCConversation.Unlock();
                                else
                                    throw new Exception("Error: Unable to find Conversation = " + sParams[iCounter]);
                            }
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: No Params provided!");
                        break;

                    case ActionType.YOUR_TIME_IS_BETTER:

                        // Raises the end-of-day flag that WAIT_FOR_TIMED_END_OF_DAY waits on, and
                        // locks the player's movement.
                        pCLevel.IsEndOfDay = true;
                        pCLevel.GetPlayer().IsMovementLocked = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.IS_MINI_GAME_SUCCESSFUL:

                        // Branch. On success only this command completes and the following
                        // commands run in turn. On failure, every still-incomplete command from
                        // this one on is marked complete up to and including the first incomplete
                        // ELSE_SUCCESS, so execution resumes after it. Example: in [this, A, B,
                        // ELSE_SUCCESS, C], failure skips A and B and goes on to C; success runs
                        // A, B, ELSE_SUCCESS and C.
                        if (!CModelLocator.GetMiniGame().IsSuccess)
                        {
                            foreach (CCommand pCIsCommand in pCCommandList)
                                pCIsCommand.IsComplete();
                            foreach (CCommand pCIsCommand in pCCommandList)
                            {
                                if (!pCIsCommand.IsComplete())
                                {
                                    if (pCIsCommand.Action == ActionType.ELSE_SUCCESS)
                                    {
                                        pCIsCommand.SetComplete(true);
                                        break;
                                    }
                                    else
                                        pCIsCommand.SetComplete(true);
                                }
                            }
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ELSE_SUCCESS:

                        // When reached in order it only completes; its job is to be the stop point
                        // for the skip in IS_MINI_GAME_SUCCESSFUL.
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.IS_IN_TRIAL_MODE:

                        // Same skip as IS_MINI_GAME_SUCCESSFUL, ending at ELSE_TRIAL: outside
                        // trial mode the commands up to ELSE_TRIAL are skipped, so the block
                        // between them runs only in trial mode.
                        if (!CGuideService.IsTrialMode())
                        {
                            foreach (CCommand pCIsCommand in pCCommandList)
                                pCIsCommand.IsComplete();
                            foreach (CCommand pCIsCommand in pCCommandList)
                            {
                                if (!pCIsCommand.IsComplete())
                                {
                                    if (pCIsCommand.Action == ActionType.ELSE_TRIAL)
                                    {
                                        pCIsCommand.SetComplete(true);
                                        break;
                                    }
                                    else
                                        pCIsCommand.SetComplete(true);
                                }
                            }
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ELSE_TRIAL:

                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.MINI_GAME_FAILURE:

                        // Reverse of IS_MINI_GAME_SUCCESSFUL, ending at ELSE_FAILURE: after a
                        // successful mini-game the block is skipped, so it runs only after a
                        // failure.
                        if (CModelLocator.GetMiniGame().IsSuccess)
                        {
                            foreach (CCommand pCIsCommand in pCCommandList)
                                pCIsCommand.IsComplete();                            
                            foreach(CCommand pCIsCommand in pCCommandList)
                            {
                                if (!pCIsCommand.IsComplete())
                                {
                                    if (pCIsCommand.Action == ActionType.ELSE_FAILURE)
                                    {
                                        pCIsCommand.SetComplete(true);
                                        break;
                                    }
                                    else
                                        pCIsCommand.SetComplete(true);
                                }
                            }
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ELSE_FAILURE:

                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.IS_BOOL_TRUE:

                        // Param1 is a label and Param2 the tested value. When Param2 is true,
                        // commands are marked complete from the start of the list up to and
                        // including the first ELSE_BOOL whose Param1 equals the label, so the
                        // block between them is skipped; when false, the block runs. Example:
                        // "door" with "true" skips to the ELSE_BOOL labelled "door".
                        if (Boolean.Parse(pCCommand.Param2))
                        {
                            foreach (CCommand pCIsCommand in pCCommandList)
                            {
                                if (pCIsCommand.Action == ActionType.ELSE_BOOL && pCIsCommand.Param1 == pCCommand.Param1)
                                {
                                    pCIsCommand.SetComplete(true);
                                    break;
                                }
                                else
                                    pCIsCommand.SetComplete(true);
                            }
                        }
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ELSE_BOOL:

                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.TRANSITION_HAMSTER_BALL_LIGHTS_IN:

                        if (pCTrailerScreen != null)
                        {
                            // Param1 is a duration in milliseconds, assuming 60 calls a second:
                            // each call adds 1000/(Param1*60) to the alpha. Example: 500 adds 1/30
                            // per call, so a full rise from 0 takes 30 calls. Alpha is capped at
                            // 1, where the command completes; a Param1 of zero or less jumps
                            // straight to 1.
                            float fAlpha = pCTrailerScreen.GetLightsAlpha();
                            if (Single.Parse(pCCommand.Param1) > 0)
                            {
                                fAlpha += (1000.0f / (Single.Parse(pCCommand.Param1) * 60.0f));
                                if (fAlpha >= 1.0f)
                                {
                                    fAlpha = 1.0f;
                                    pCCommand.SetComplete(true);
                                }
                            }
                            else
                            {
                                fAlpha = 1.0f;
                                pCCommand.SetComplete(true);
                            }
                            pCTrailerScreen.SetLightsAlpha(fAlpha);
                        }
                        else
                            throw new Exception("Error: Command NOT Defined for Trailer Park Screen");
                        break;

                    case ActionType.TRANSITION_HAMSTER_BALL_LIGHTS_OUT:

                        if (pCTrailerScreen != null)
                        {
                            float fAlpha = pCTrailerScreen.GetLightsAlpha();
                            // Same rate as the fade in, subtracted and clamped at 0, where the
                            // command completes. Here only a Param1 of exactly 0 jumps straight to
                            // the end.
                            if(Single.Parse(pCCommand.Param1) != 0)
                            {
                                fAlpha -= (1000.0f / (Single.Parse(pCCommand.Param1) * 60.0f));
                                if (fAlpha <= 0.0f)
                                {
                                    fAlpha = 0.0f;
                                    pCCommand.SetComplete(true);
                                }
                            }
                            else
                            {
                                fAlpha = 0.0f;
                                pCCommand.SetComplete(true);
                            }
                            pCTrailerScreen.SetLightsAlpha(fAlpha);
                        }
                        else
                            throw new Exception("Error: Command NOT Defined for Trailer Park Screen");
                        break;

                    case ActionType.SET_QUEST_COMPLETE:

                        // Needs exactly one boolean parameter, which only decides whether the
                        // Alert sound plays. With any other count the case throws before the quest
                        // counter is raised.
                        if (sParams.Length == 1)
                        {
                            if (Boolean.Parse(sParams[0]))
                                CAudioRenderer.PlaySound("Alert");
                        }
                        else
                            throw new Exception("Error: SetQuestComplete missing bPlaySound Param");

                        pCLevel.CompletedQuestCounter += 1;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.RESET_QUEST_COMPLETE:

                        pCLevel.CompletedQuestCounter = 0;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.IS_QUEST_COMPLETE:

                        // Waits until the quest counter has reached sParams[0]. Example: after
                        // three SET_QUEST_COMPLETE commands, "3" passes at once while "4" keeps
                        // waiting.
                        if (pCLevel.CompletedQuestCounter >= Int32.Parse(sParams[0]))
                            pCCommand.SetComplete(true);
                        break;

                    case ActionType.ENABLE_AUTO_EXIT:

                        bFound = false;
                        // Every conversation with the OID is changed, since the loop has no break;
                        // the case throws only when none matches. DISABLE_AUTO_EXIT follows the
                        // same rule.
                        foreach (CConversation pCItemConversation in pCLevel.ConversationList)
                            if (pCItemConversation.OID == Int32.Parse(sParams[0])) 
                            {
                                pCItemConversation.AutoExitEnabled = true;
                                bFound = true;
                            }
                        if (bFound == true)
                            pCCommand.SetComplete(true);
                        else
                            throw new Exception("Error: Convervation Not Found = " + sParams[0]);
                        break;

                    case ActionType.DISABLE_AUTO_EXIT:

                        bFound = false;
                        foreach (CConversation pCItemConversation in pCLevel.ConversationList)
                            if (pCItemConversation.OID == Int32.Parse(sParams[0])) 
                            {
                                pCItemConversation.AutoExitEnabled = false;
                                bFound = true;
                            }
                        if (bFound == true)
                            pCCommand.SetComplete(true);
                        else
                            throw new Exception("Error: Convervation Not Found = " + sParams[0]);
                        break;

                    case ActionType.IF_IN_TRIAL_MODE:

                        // Completes only outside trial mode, so in trial mode the script stays on
                        // this command.
                        if (!CGuideService.IsTrialMode())
                            pCCommand.SetComplete(true);
                        break;

                    case ActionType.WAIT_FOR_TIMED_END_OF_DAY:

                        // Clears the end-of-day flag when it sees it, so the next such wait holds
                        // again until the flag is raised anew.
                        if (pCLevel.IsEndOfDay)
                        {
                            pCLevel.IsEndOfDay = false;
                            pCCommand.SetComplete(true);
                        }
                        break;

                    case ActionType.WAIT_FOR_GROUP_EOD:

                        {
                            // Param1 is read raw as N. Walking from the start of the list, every
                            // command is marked complete up to and including the N-th
                            // WAIT_FOR_TIMED_END_OF_DAY, so execution resumes after it; waits
                            // earlier in the list count toward N. Example: waits at positions 3
                            // and 7 with N = 2 leave everything through position 7 complete. N of
                            // 0 or less stops at the first wait, and too few waits completes the
                            // whole list.
                            Int32 iGroup = Int32.Parse(pCCommand.Param1);
                            foreach (CCommand pCIsCommand in pCCommandList)
                            {
                                if (pCIsCommand.Action == ActionType.WAIT_FOR_TIMED_END_OF_DAY)
                                {
                                    iGroup -= 1;
                                    if (iGroup <= 0)
                                    {
                                        pCIsCommand.SetComplete(true);
                                        break;
                                    }
                                }
                                pCIsCommand.SetComplete(true);
                            }
                            pCCommand.SetComplete(true);
                        }
                        break;

                    // The sound named Engine.In.Loop always loops at half volume. With three
                    // parameters they are name, volume percent and loop flag. Otherwise Param2 is
                    // the volume percent with no loop. Example: volume 80 becomes 0.8.
                    case ActionType.PLAY_SOUND_INSTANCE:
                    
                        if (pCCommand.Param1 == "Engine.In.Loop")
                            CAudioRenderer.PlaySoundInstance(pCCommand.Param1, true, 0.5f);
                        else if(sParams.Length == 3)
                            CAudioRenderer.PlaySoundInstance(sParams[0], Boolean.Parse(sParams[2]), (Int32.Parse(sParams[1]) * .01f));
                        else
                            CAudioRenderer.PlaySoundInstance(pCCommand.Param1, false, (Int32.Parse(pCCommand.Param2) * .01f));
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.PLAY_SOUND_IN_LOOP:

                        // Accepts exactly one value, the sound name, which plays looped at volume
                        // 1.0; any other count throws.
                        if (sParams.Length == 1)
                            CAudioRenderer.PlaySound(sParams[0], true, 1.0f);
                        else
                            throw new Exception("Error: Invalid Param Length with PlayOverSound");
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.STOP_SOUND:                  
                        
                        // Takes a sound name and a flag, both passed to StopSound. When the flag
                        // is false, this call then loops until the renderer no longer reports the
                        // sound as playing, so the command completes only after the sound has
                        // stopped.
                        if (sParams.Length == 2)
                        {
                            if (Boolean.Parse(sParams[1]))
                                CAudioRenderer.StopSound(sParams[0], Boolean.Parse(sParams[1]));
                            else
                            {
                                CAudioRenderer.StopSound(sParams[0], Boolean.Parse(sParams[1]));
                                while (CAudioRenderer.IsSoundPlaying(sParams[0]));  
                            }
                        }
                        else
                            throw new Exception("Error: Invalid Param Length with StopSound");
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.PLAY_XNB_MUSIC:

                        // sParams[0] names the music and sParams[1] is passed as a plain float,
                        // not scaled by 0.01 as the sound volumes are; a value of 1 passes 1.0.
                        CAudioRenderer.PlayXactMusic(sParams[0], Int32.Parse(sParams[1]) * 1.0f);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.STOP_XNB_MUSIC:

                        CAudioRenderer.StopXactMusic();
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.SHOW_EXPLOSION:

                        pCLevel.EnableExplosion = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ADD_SMALL_SMOKE:

                        CParticleRenderer pParticleRenderer = CViewLocator.GetParticleRenderer();
                        // sParams gives the X and Y where one small smoke effect is added.
                        pParticleRenderer.AddSmallSmoke(new Vector2(Int32.Parse(sParams[0]), Int32.Parse(sParams[1])));
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.IS_SOUND_OFF:

                        // Param1 is read raw as a sound name; the command waits until that sound
                        // is no longer playing.
                        if (!CAudioRenderer.IsSoundPlaying(pCCommand.Param1))
                            pCCommand.SetComplete(true);
                        break;

                    case ActionType.CENTER_MESSAGE_WAIT:

                        // Param1 is a delay in milliseconds, and this call's elapsed time is added
                        // to the shared timer. The test is strictly greater than, so with "2000"
                        // and 60 calls a second the wait ends on the 120th call, at about 2000.004
                        // ms. Completing also clears the act display flag set by ACT_TITLE.
                        m_tsWaitForTimerDelay += pGameTime.ElapsedGameTime;
                        if (m_tsWaitForTimerDelay > TimeSpan.FromMilliseconds(Double.Parse(pCCommand.Param1)))
                        {
                            m_tsWaitForTimerDelay = TimeSpan.Zero;
                            m_bDisplayAct = false;
                            pCCommand.SetComplete(true);
                        }
                        break;

                    case ActionType.ENTER_TO_TRAILER_PARK:

                        // Param1 is read raw as a location OID on the selected map. The player is
                        // placed there, the level is marked as in the trailer, which
                        // IF_NOT_IN_TRAILER waits on, and a trailer screen built for that location
                        // is pushed.
                        pCLevel.GetPlayer().Location = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                        pCLevel.InTrailer = true;
                        m_pCScreenManager.AddScreen(new CTrailerScreen(pCPlayer.Location));
                        pCCommand.SetComplete(true);
                        break;
                        
                    case ActionType.ACT_TITLE:

                        // Param1 becomes the title and Param2 the subtitle. m_bDisplayAct then
                        // stays true until a CENTER_MESSAGE_WAIT finishes.
                        m_sbActTitle.Length = 0;
                        m_sbActTitle.Append(pCCommand.Param1);
                        m_sbActSubTitle.Length = 0;
                        m_sbActSubTitle.Append(pCCommand.Param2);
                        m_bDisplayAct = true;

                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.TURN_ON_PAD_VIBRATION:

                        // Both motors run at half strength on the player index from the service
                        // locator until TURN_OFF_PAD_VIBRATION sets them back to zero.
                        CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.5f, 0.5f);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.TURN_OFF_PAD_VIBRATION:

                        CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.UNLOCK_LOCATION_PARAM1:

                        // This case and the next two look up Param1 on the selected map only. If
                        // the location is missing or has no active stage they do not complete, so
                        // the same command is tried again on every later call.
                        pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                        if (pCLocation != null && pCLocation.GetActiveStage() != null)
                        {
                            pCLocation.Locked -= 1;
                            pCCommand.SetComplete(true);
                        }
                        break;

                    case ActionType.SET_LOCKED_COUNT:

                        // Overwrites the lock count with Param2 instead of adjusting it. Example:
                        // "0" clears any number of earlier locks at once.
                        pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                        if (pCLocation != null && pCLocation.GetActiveStage() != null)
                        {
                            pCLocation.Locked = Int32.Parse(pCCommand.Param2);
                            pCCommand.SetComplete(true);
                        }
                        break;

                    case ActionType.SET_STAGE_TYPE:

                        // Param2 is cast to StageTypeEnum by its integer value and applied to the
                        // location's active stage.
                        pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(pCCommand.Param1));
                        if (pCLocation != null && pCLocation.GetActiveStage() != null)
                        {
                            pCLocation.GetActiveStage().StageType = (StageTypeEnum)Int32.Parse(pCCommand.Param2);
                            pCCommand.SetComplete(true);
                        }
                        break;

                    case ActionType.IF_NOT_IN_TRAILER:

                        // Waits while the level is still marked as in the trailer, the mark that
                        // ENTER_TO_TRAILER_PARK sets.
                        if (!pCLevel.InTrailer)
                            pCCommand.SetComplete(true);
                        break;

                    case ActionType.LOCK_MOUSE:

                        // LOCK_MOUSE and UNLOCK_MOUSE set the same player IsMovementLocked flag
                        // that YOUR_TIME_IS_BETTER also sets.
                        pCLevel.GetPlayer().IsMovementLocked = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.UNLOCK_MOUSE:

                        pCLevel.GetPlayer().IsMovementLocked = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.NIGHT_TIME_OFF:

                        pCLevel.IsDark = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.NIGHT_TIME_ON:

                        pCLevel.IsDark = true;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ACTOR_RANDOM_ALPHA:

                        // Param1 is read raw as an actor OID and Param2 as the boolean for the
                        // actor's RandomAlpha.
                        pCLevel.FindActor(Int32.Parse(pCCommand.Param1)).RandomAlpha = Boolean.Parse(pCCommand.Param2);
                        pCCommand.SetComplete(true);
                        break;
                   
                    case ActionType.MOVE_OFFSETACTOR_TO_POSITION:

                        // sParams holds actor OID, target X, target Y and step. The point moved is
                        // Position + Offset, and only Offset changes, so the actor's Position
                        // itself stays fixed. Each call steps toward the target as in the van
                        // case; an unknown actor throws.
                        CActor pCOffsetActor = pCLevel.FindActor(Int32.Parse(sParams[0]));
                        Vector2 vecOffset = new Vector2();

                        if (pCOffsetActor != null)
                        {
                            vecPosition.X = pCOffsetActor.Position.X;
                            vecPosition.Y = pCOffsetActor.Position.Y;
                            vecOffset.X = pCOffsetActor.Offset.X;
                            vecOffset.Y = pCOffsetActor.Offset.Y;
                            vecTarget.X = Int32.Parse(sParams[1]);
                            vecTarget.Y = Int32.Parse(sParams[2]);

                            float fAngleBetween3 = CVectorUtility.CalculateAngleBetween(vecPosition + vecOffset, vecTarget);
                            float fDistance3 = (float)CVectorUtility.CalculateDistance(vecPosition + vecOffset, vecTarget);
                            // On arrival Offset becomes target - Position, which puts Position +
                            // Offset exactly on the target. Example: Position (100,100), Offset
                            // (45,0), target (150,100), step 10: the distance is 5, so Offset
                            // snaps to (50,0) and the command completes.
                            if (fDistance3 <= Int32.Parse(sParams[3]))
                            {
                                vecOffset = vecTarget - vecPosition;
                                pCOffsetActor.Offset = vecOffset;
                                pCCommand.SetComplete(true);
                            }
                            else
                            {
                                vecOffset.X = vecOffset.X + ((float)Math.Sin(fAngleBetween3) * Int32.Parse(sParams[3]));
                                vecOffset.Y = vecOffset.Y - ((float)Math.Cos(fAngleBetween3) * Int32.Parse(sParams[3]));
                                pCOffsetActor.Offset = vecOffset;
                            }
                        }
                        else
                            throw new Exception("Error: Actor NOT found!");
                        break;

                    case ActionType.MOVE_ACTOR_TO_POSITION:

                        CActor pCMovedActor = pCLevel.FindActor(Int32.Parse(sParams[0]));
                        if (pCMovedActor != null)
                        {
                            // Places the actor at once and resets Offset to zero, so an offset
                            // left by MOVE_OFFSETACTOR_TO_POSITION no longer shifts it.
                            vecPosition.X = Int32.Parse(sParams[1]);
                            vecPosition.Y = Int32.Parse(sParams[2]);
                            pCMovedActor.Position = vecPosition;
                            pCMovedActor.Offset = Vector2.Zero;
                            pCCommand.SetComplete(true);
                        }
                        else
                            throw new Exception("Error: Actor NOT found!");
                        break;

                    case ActionType.SET_STAGE_EXIT_STATE:

                        // sParams holds a location OID on the selected map, a 1-based stage number
                        // and a flag. Example: "12,2,true" sets ExitLocked on StageList[1] of
                        // location 12.
                        pCLocation = pCLevel.SelectedMap.FindLocationByOID(Int32.Parse(sParams[0]));
                        pCStage = pCLocation.StageList[(Int32.Parse(sParams[1]) - 1)];
                        if (Boolean.Parse(sParams[2]))
                            pCStage.ExitLocked = true;
                        else
                            pCStage.ExitLocked = false;
                        pCCommand.SetComplete(true);
                        break;

                    case ActionType.ADD_CONVERSATION_LINE:

                        if (pCTrailerScreen != null)
                        {
                            pCConversation = pCTrailerScreen.GetActiveConversation();
                            if (pCConversation != null)
                            {
                                if (CModelLocator.GetMiniGame().IsSuccess)
                                {
                                    pCConversation.GetCurrentLine().CommandOverrideNextLineOID = Int32.Parse(sParams[0]);
                                    pCConversation.GetCurrentLine().CommandOverride = true;
                                }
                                else
                                {
                                    pCConversation.GetCurrentLine().CommandOverrideNextLineOID = Int32.Parse(sParams[1]);
                                    pCConversation.GetCurrentLine().CommandOverride = true;
                                }
                                pCCommand.SetComplete(true);
                            }
                            else
                                throw new Exception("Error: Conversation NOT found!");
                        }
                        else
                            throw new Exception("Error: Command NOT Defined for Trailer Park Screen");

                        break;

                    default:

                        // Any action with no case here throws, and the message names the action.
                        throw new Exception("Error: Command = " + pCCommand.Action + " NOT Found!");
                }
            }
        }

        /// <summary>
        /// Runs a script list one command per call. It finds the first incomplete command and
        /// applies it, so a command that stays incomplete holds back every command after it. Once
        /// every command is complete it gathers elapsed time, and after more than 300 ms it clears
        /// m_bExecuteCommands and marks all commands incomplete so the same list can run again from
        /// the top.
        /// </summary>
        public void Update(GameTime pGameTime, List<CCommand> pCCommandList, CTrailerScreen pCTrailerScreen)
        {
            CCommand pCEnabledCommand = null;
            Boolean bAllTrue = true;

            // Commands are taken in list order and the first incomplete one is run, which is what
            // lets the branch cases skip a block by marking its commands complete.
            foreach (CCommand pCIsCommand in pCCommandList)
            {
                if (!pCIsCommand.IsComplete())
                {
                    bAllTrue = false;
                    pCEnabledCommand = pCIsCommand;
                    break;
                }
            }

            if (!bAllTrue)
                this.Update(pGameTime, pCEnabledCommand, pCCommandList, pCTrailerScreen);

            if (bAllTrue)
            {
                // The pause counts only calls that find the list complete. Example: at 60 calls a
                // second the 300 ms limit is passed on the 18th such call, at about 300.0006 ms.
                m_tsCommandDelay += pGameTime.ElapsedGameTime;
                if (m_tsCommandDelay > TimeSpan.FromMilliseconds(300))
                {
                    m_bExecuteCommands = false;
                    m_tsCommandDelay = TimeSpan.Zero;
                    // Marking every command incomplete lets the same list run again from the first
                    // command; the cleared m_bExecuteCommands flag is not set again in this class.
                    foreach (CCommand pCIsCommand in pCCommandList)
                        pCIsCommand.SetComplete(false);
                }
            }
        }
    }
}
