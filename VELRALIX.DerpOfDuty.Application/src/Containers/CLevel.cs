/*
 * Holds the runtime state of one level: maps, conversations, images, items, robots, bullets,
 * script commands, waypoints, the player, and a set of interface and effect flags. Most methods
 * are linear searches over these lists. They look things up by OID, by name, by actor or by stage
 * type, and the neighbour searches return the nearest OID above or below a given one. Initialize
 * calls Initialize on every location of every map, then on every conversation, then on the player,
 * and then fills the big-head list, so SetPlayer must be called first. PositionLevel marks the
 * leading script commands complete, up to and including the LEVEL command for the selected act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.Application.Containers
{
    public class CLevel
    {
        #region Variables
        private bool m_bInTrailer = false;
        private bool m_bIsEndOfDay = false;
        private bool m_bIsMiniGameOpen = false;
        private bool m_bIsInventoryOpen = false;
        /// <summary>
        /// IsDark and AllowMusicToChange start true, and every other flag in this group starts
        /// false.
        /// </summary>
        private bool m_bIsDark = true;
        private bool m_bIsStaticVisible = false;
        private bool m_bAllowMusicToChange = true;
        private bool m_bEnableExplosion = false;
        private bool m_bEnableWhiteLight = false;
        /// <summary>
        /// This stays null until SetPlayer is called, and Initialize dereferences it, so SetPlayer
        /// has to come first.
        /// </summary>
        private CPlayer m_pCPlayer = null;
        private CMap m_pSelectedMap = null;
        private CItem m_pSelectedItem = null;
        private List<CImage> m_pCImageList = new List<CImage>();
        private List<CRobot> m_pCRobotList = new List<CRobot>();
        private List<CMap> m_pCMapList = new List<CMap>();
        private List<Vector2> m_vecWaypointList = new List<Vector2>();
        private List<CCommand> m_pCScriptCommandList = new List<CCommand>();
        private List<CConversation> m_pCConversationList = new List<CConversation>();
        private List<CItem> m_pCItemList = new List<CItem>();
        /// <summary>
        /// Only Initialize fills this list, appending two reset CBigHead objects per call. It is
        /// reachable only through GetBigHeadList, which has no setter.
        /// </summary>
        private List<CBigHead> m_pCBigHeadList = new List<CBigHead>();
        private List<CBullet> m_pCBulletList = new List<CBullet>();
        /// <summary>
        /// One builder is reused for the map message. SetMapMessage and ClearMapMessage reset its
        /// Length instead of replacing it, so a reference handed out by GetMapMessage keeps showing
        /// the current text.
        /// </summary>
        private StringBuilder m_sbMapMessage = new StringBuilder(200);
        private int m_iCompletedQuestCounter = 0;
        #endregion Variables

        #region Constructors
        public CLevel() { }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Each list property returns the live list, not a copy, so adding or removing through it
        /// changes the level directly. The setter swaps in a different list, and references
        /// obtained before that no longer track the level.
        /// </summary>
        public List<Vector2> WaypointList
        {
            get { return m_vecWaypointList; }
            set { m_vecWaypointList = value; }
        }
        public List<CCommand> ScriptCommandList
        {
            get { return m_pCScriptCommandList; }
            set { m_pCScriptCommandList = value; }
        }
        public List<CItem> ItemList
        {
            get { return m_pCItemList; }
            set { m_pCItemList = value; }
        }
        public List<CConversation> ConversationList
        {
            get { return m_pCConversationList; }
            set { m_pCConversationList = value; }
        }
        public List<CImage> ImageList
        {
            get { return m_pCImageList; }
            set { m_pCImageList = value; }
        }
        public List<CBullet> BulletList
        {
            get { return m_pCBulletList; }
            set { m_pCBulletList = value; }
        }
        public List<CRobot> RobotList
        {
            get { return m_pCRobotList; }
            set { m_pCRobotList = value; }
        }
        public bool InTrailer
        {
            get { return m_bInTrailer; }
            set { m_bInTrailer = value; }
        }
        public CItem SelectedItem
        {
            get { return m_pSelectedItem; }
            set { m_pSelectedItem = value; }
        }
        public CMap SelectedMap
        {
            get { return m_pSelectedMap; }
            set { m_pSelectedMap = value; }
        }
        public bool IsMiniGameOpen
        {
            get { return m_bIsMiniGameOpen; }
            set { m_bIsMiniGameOpen = value; }
        }
        public bool IsEndOfDay
        {
            get { return m_bIsEndOfDay; }
            set { m_bIsEndOfDay = value; }
        }
        public bool IsDark
        {
            get { return m_bIsDark; }
            set { m_bIsDark = value; }
        }
        public bool IsStaticVisible
        {
            get { return m_bIsStaticVisible; }
            set { m_bIsStaticVisible = value; }
        }
        public bool AllowMusicToChange
        {
            get { return m_bAllowMusicToChange; }
            set { m_bAllowMusicToChange = value; }
        }
        public bool IsInventoryOpen
        {
            get { return m_bIsInventoryOpen; }
            set { m_bIsInventoryOpen = value; }
        }
        public bool EnableExplosion
        {
            get { return m_bEnableExplosion; }
            set { m_bEnableExplosion = value; }
        }
        public bool EnableWhiteLight
        {
            get { return m_bEnableWhiteLight; }
            set { m_bEnableWhiteLight = value; }
        }
        public List<CMap> MapList
        {
            get { return m_pCMapList; }
            set { m_pCMapList = value; }
        }
        public int CompletedQuestCounter
        {
            get { return m_iCompletedQuestCounter; }
            set { m_iCompletedQuestCounter = value; }
        }
        #endregion Properties

        #region Public Methods
        // This method clears the Robot List
        public void ClearRobotList()
        {
            // This empties the list in place, so any reference taken earlier from RobotList also
            // sees it empty.
            m_pCRobotList.Clear();
        }
        // This is used to get the player
        public CPlayer GetPlayer()
        {
            return m_pCPlayer;
        }
        // This is used set the player
        public void SetPlayer(CPlayer pCPlayer)
        {
            m_pCPlayer = pCPlayer;
        }
        public void Reset()
        {
        }
        // This method returns the big head list
        public List<CBigHead> GetBigHeadList()
        {
            return m_pCBigHeadList;
        }
        // This method sets the Map Message
        public void SetMapMessage(StringBuilder sbText)
        {
            // Setting Length to 0 empties the builder but keeps its buffer. The characters of
            // sbText are then appended, so later edits to sbText do not show up in the stored
            // message.
            m_sbMapMessage.Length = 0;
            m_sbMapMessage.Append(sbText);
        }
        // This method clears the Map Message
        public void ClearMapMessage()
        {
            m_sbMapMessage.Length = 0;
        }
        // This method gets the Map Message
        public StringBuilder GetMapMessage()
        {
            // Returns the internal builder itself, so a caller that modifies it changes the stored
            // message.
            return m_sbMapMessage;
        }
        // This method will set the scripts to be complete if they are not part of the level that is about
        // to be played
        public void PositionLevel(int iSelectedLevel)
        {
            // Builds the key that is compared with Param1 of LEVEL commands; for example,
            // iSelectedLevel 3 gives "ACT 3".
            StringBuilder sbLevel = new StringBuilder(200);
            sbLevel.Append("ACT ");
            sbLevel.Append(iSelectedLevel);

            // Walks the commands in list order and marks each one complete until it reaches the
            // LEVEL command whose Param1 equals the key. That command is also marked complete, and
            // then the loop stops, so commands after it keep their state. With commands [X, LEVEL
            // "ACT 1", Y, LEVEL "ACT 2", Z] and level 2, the first four are completed and Z is
            // left alone. If no LEVEL command matches, every command ends up complete.
            foreach (CCommand pCCommand in m_pCScriptCommandList)
            {
                if (pCCommand.Action != ActionType.LEVEL)
                {
                    pCCommand.SetComplete(true);
                }
                else if (pCCommand.Param1 == sbLevel.ToString())
                {
                    pCCommand.SetComplete(true);
                    break;
                }
                else
                {
                    pCCommand.SetComplete(true);
                }
            }
        }
        // This method finds the next conversation based on an OID
        public CConversation FindNextConversation(int iOID)
        {
            // Returns the conversation with the smallest OID strictly greater than iOID, or null
            // if there is none; the list does not need to be sorted. With OIDs 3, 7, 5 and iOID 4,
            // the result is 5. If two conversations share that OID, the first in list order wins
            // because the comparison is strict.
            CConversation pNextCConversation = null;
            foreach (CConversation pCConversation in m_pCConversationList)
            {
                if (pCConversation.OID <= iOID) continue;
                if (pNextCConversation == null)
                {
                    pNextCConversation = pCConversation;
                }
                else if (pCConversation.OID < pNextCConversation.OID)
                {
                    pNextCConversation = pCConversation;
                }
            }
            return pNextCConversation;
        }
        // This method finds the next image based on an OID
        public CImage FindNextImage(int iOID)
        {
            // Same search as FindNextConversation, over the image list: the smallest OID above
            // iOID, or null when nothing is larger.
            CImage pNextCImage = null;
            foreach (CImage pCImage in m_pCImageList)
            {
                if (pCImage.OID <= iOID) continue;
                if (pNextCImage == null)
                {
                    pNextCImage = pCImage;
                }
                else if (pCImage.OID < pNextCImage.OID)
                {
                    pNextCImage = pCImage;
                }
            }
            return pNextCImage;
        }
        // This method finds the previous conversation based on an OID
        public CConversation FindPreviousConversation(int iOID)
        {
            // Mirror of FindNextConversation: returns the largest OID strictly below iOID, or
            // null. With OIDs 3, 7, 5 and iOID 6, the result is 5. Equal OIDs resolve to the
            // earlier entry in the list.
            CConversation pPrevCConversation = null;
            foreach (CConversation pCConversation in m_pCConversationList)
            {
                if (pCConversation.OID >= iOID) continue;
                if (pPrevCConversation == null)
                {
                    pPrevCConversation = pCConversation;
                }
                else if (pCConversation.OID > pPrevCConversation.OID)
                {
                    pPrevCConversation = pCConversation;
                }
            }
            return pPrevCConversation;
        }
        // This method finds the previous image based on an OID
        public CImage FindPreviousImage(int iOID)
        {
            // Same search as FindPreviousConversation, over the image list: the largest OID below
            // iOID, or null.
            CImage pPrevCImage = null;
            foreach (CImage pCImage in m_pCImageList)
            {
                if (pCImage.OID >= iOID) continue;
                if (pPrevCImage == null)
                {
                    pPrevCImage = pCImage;
                }
                else if (pCImage.OID > pPrevCImage.OID)
                {
                    pPrevCImage = pCImage;
                }
            }
            return pPrevCImage;
        }
        // This method finds the image based on an OID
        public CImage FindImage(int iOID)
        {
            // Returns the first image in list order with exactly this OID, or null if none has it.
            foreach (CImage pCImage in m_pCImageList)
            {
                if (pCImage.OID == iOID)
                {
                    return pCImage;
                }
            }
            return null;
        }
        // This method finds the image based on a string
        public CImage FindImage(string sText)
        {
            // Compares Name for exact, case-sensitive equality. The first match wins, and null
            // means no image has that name.
            foreach (CImage pCImage in m_pCImageList)
            {
                if (pCImage.Name == sText)
                {
                    return pCImage;
                }
            }
            return null;
        }
        // This method finds a conversation based on an OID
        public CConversation GetConversation(int iOID)
        {
            // Linear search that stops at the first conversation with this OID, and returns null
            // if none has it.
            CConversation pCConversation = null;
            foreach (CConversation pCConversationSearch in m_pCConversationList)
            {
                if (pCConversationSearch.OID == iOID)
                {
                    pCConversation = pCConversationSearch;
                    break;
                }
            }
            return pCConversation;
        }
        // This method will find the conversation based upon an actor
        public CConversation FindConversation(CActor pCActor, bool bLock)
        {
            CConversation pCConversation = null;
            // Returns the first conversation, in list order, that meets all of these: it is bound
            // to this same actor instance, OnClickEnabled is set, it is not disabled, and its
            // locked state equals bLock. Passing false therefore looks for unlocked conversations.
            // Returns null if nothing qualifies.
            foreach (CConversation pCConversationSearch in m_pCConversationList)
            {
                if (pCConversationSearch.Actor == pCActor && pCConversationSearch.OnClickEnabled && pCConversationSearch.IsLocked() == bLock && pCConversationSearch.IsDisabled == false)
                {
                    pCConversation = pCConversationSearch;
                    break;
                }
            }
            return pCConversation;
        }
        // This method will find the use conversation based upon an actor
        public CConversation FindUseConversation(CActor pCActor, CActor pItemActor, bool bLock)
        {
            CConversation pCConversation = null;
            // Works like FindConversation(CActor, bool), but it requires UseItemEnabled instead of
            // OnClickEnabled, and the conversation's item actor must be the same instance as
            // pItemActor.
            foreach (CConversation pCConversationSearch in m_pCConversationList)
            {
                if (pCConversationSearch.Actor == pCActor && pCConversationSearch.UseItemEnabled && pCConversationSearch.ItemActor == pItemActor && pCConversationSearch.IsLocked() == bLock && pCConversationSearch.IsDisabled == false)
                {
                    pCConversation = pCConversationSearch;
                    break;
                }
            }
            return pCConversation;
        }
        // This method will find the conversation based upon an actor
        public List<CConversation> FindConversationList(CActor pCActor, bool bLock)
        {
            // Uses the same filter as FindConversation(CActor, bool) but collects every match in
            // list order, not just the first. It returns an empty list, never null, when nothing
            // matches.
            List<CConversation> pCConversationList = new List<CConversation>();
            foreach (CConversation pCConversationSearch in m_pCConversationList)
            {
                if (pCConversationSearch.Actor == pCActor && pCConversationSearch.OnClickEnabled && pCConversationSearch.IsLocked() == bLock && pCConversationSearch.IsDisabled == false)
                {
                    pCConversationList.Add(pCConversationSearch);
                }
            }
            return pCConversationList;
        }
        // This method will find the conversation based upon a stage type annotation
        public CConversation FindConversation(Nullable<StageTypeEnum> pStageTypeEnum, bool bLock)
        {
            CConversation pCConversation = null;
            // Matches on StageType with AutoStartEnabled instead of an actor. Returns the first
            // conversation that is not disabled and whose locked state equals bLock, or null.
            foreach (CConversation pCConversationSearch in m_pCConversationList)
            {
                if (pCConversationSearch.StageType == pStageTypeEnum && pCConversationSearch.AutoStartEnabled && pCConversationSearch.IsLocked() == bLock && pCConversationSearch.IsDisabled == false)
                {
                    pCConversation = pCConversationSearch;
                    break;
                }
            }
            return pCConversation;
        }
        // This method will find the actor based upon an OID
        public CActor FindActor(int iOID)
        {
            // Searches depth-first through maps, then locations, then stages, then actors, and the
            // first actor with the OID wins. If an actor appears in several stages, the earliest
            // one in this order is returned.
            foreach (CMap pCMap in m_pCMapList)
            {
                foreach (CLocation pCLocation in pCMap.LocationList)
                {
                    foreach (CStage pCStage in pCLocation.StageList)
                    {
                        foreach (CActor pCActor in pCStage.ActorList)
                        {
                            if (pCActor.OID == iOID)
                            {
                                return pCActor;
                            }
                        }
                    }
                }
            }
            return null;
        }
        // This method will find the actor based upon what text is in the name
        public CActor FindActor(string sName)
        {
            // Same walk as FindActor(int), but it compares the whole Name for exact,
            // case-sensitive equality.
            foreach (CMap pCMap in m_pCMapList)
            {
                foreach (CLocation pCLocation in pCMap.LocationList)
                {
                    foreach (CStage pCStage in pCLocation.StageList)
                    {
                        foreach (CActor pCActor in pCStage.ActorList)
                        {
                            if (pCActor.Name == sName)
                            {
                                return pCActor;
                            }
                        }
                    }
                }
            }
            return null;
        }
        // This method finds the next map based on an OID
        public CMap FindNextMap(int iOID)
        {
            // Returns the map with the smallest OID strictly above iOID, or null, by the same
            // rules as FindNextConversation.
            CMap pNextCMap = null;
            foreach (CMap pCMap in m_pCMapList)
            {
                if (pCMap.OID <= iOID) continue;
                if (pNextCMap == null)
                {
                    pNextCMap = pCMap;
                }
                else if (pCMap.OID < pNextCMap.OID)
                {
                    pNextCMap = pCMap;
                }
            }
            return pNextCMap;
        }
        // This method finds the previous map based on an OID
        public CMap FindPreviousMap(int iOID)
        {
            // Returns the map with the largest OID strictly below iOID, or null, by the same rules
            // as FindPreviousConversation.
            CMap pPrevCMap = null;
            foreach (CMap pCMap in m_pCMapList)
            {
                if (pCMap.OID >= iOID) continue;
                if (pPrevCMap == null)
                {
                    pPrevCMap = pCMap;
                }
                else if (pCMap.OID > pPrevCMap.OID)
                {
                    pPrevCMap = pCMap;
                }
            }
            return pPrevCMap;
        }
        // This method initializes the level by passing it onto all the lower 
        // containers and entities.
        public void Initialize()
        {
            // The order is every location of every map, then every conversation, then the player,
            // then the big heads.
            foreach (CMap pCMap in m_pCMapList)
            {
                foreach (CLocation pCLocation in pCMap.LocationList)
                {
                    pCLocation.Initialize();
                }
            }
            foreach (CConversation pCConversation in m_pCConversationList)
            {
                pCConversation.Initialize();
            }
            // Throws NullReferenceException if SetPlayer has not been called before this.
            m_pCPlayer.Initialize();

            // Create the separate big head list
            CBigHead pCBigHead;
            // Each call appends two freshly reset big heads, so calling Initialize twice without
            // clearing leaves four.
            pCBigHead = new CBigHead();
            pCBigHead.Reset();
            m_pCBigHeadList.Add(pCBigHead);

            pCBigHead = new CBigHead();
            pCBigHead.Reset();
            m_pCBigHeadList.Add(pCBigHead);
        }
        // This method disposes the level by clearing the map list.
        public void Dispose()
        {
            foreach (CMap pCMap in m_pCMapList)
            {
                foreach (CLocation pCLocation in pCMap.LocationList)
                {
                }
            }
            // Only the map list is emptied; conversations, images, items and the other lists keep
            // their contents.
            m_pCMapList.Clear();
        }
        // This method updates the level.
        public void Update(GameTime pGameTime)
        {
        }



        #endregion Public Methods



    }
}
