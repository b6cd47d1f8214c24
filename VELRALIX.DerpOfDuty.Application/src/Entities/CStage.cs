/*
 * Holds one stage's actors, script commands and messages, plus its music, exit and display
 * settings, and answers pointer queries about its actors. OnHover and OnClick walk the actors from
 * highest DrawOrder down, breaking ties by lowest OID, and stop at the first enabled actor under
 * the point, so that actor hides any beneath it. The finder methods scan the actor list and return
 * null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using VELRALIX.DerpOfDuty.Application.Entities;

using VELRALIX;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Data;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Application.Scripts;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CStage
    {
        // Attributes
        int m_iOID;
        string m_sName;
        StageTypeEnum m_pStageTypeEnum = new StageTypeEnum();

        bool m_bShowBeer = false;

        string m_sMusicName;
        int m_iMusicVolume;

        bool m_bExitToMap;
        bool m_bExitLocked;
        bool m_bPlayEntrySound = false;

        List<CActor> m_pCActorList = new List<CActor>();
        List<CCommand> m_pCScriptCommandList = new List<CCommand>();
        List<CMessage> m_pCMessageList = new List<CMessage>();

        public CStage()
        {
        }

	    public void Initialize() 
	    {
	    }

        #region properties
        public int OID
        {
            set { m_iOID = value; }
            get { return m_iOID; }
        }
        public string Name
        {
            set { m_sName = value; }
            get { return m_sName; }
        }
        public StageTypeEnum StageType
        {
            set { m_pStageTypeEnum = value; }
            get { return m_pStageTypeEnum; }
        }
        public bool ShowBeer
        {
            set { m_bShowBeer = value; }
            get { return m_bShowBeer; }
        }
        public string MusicName
        {
            set { m_sMusicName = value; }
            get { return m_sMusicName; }
        }
        public int MusicVolume
        {
            set { m_iMusicVolume = value; }
            get { return m_iMusicVolume; }
        }
        public bool ExitToMap
        {
            set { m_bExitToMap = value; }
            get { return m_bExitToMap; }
        }
        public bool ExitLocked
        {
            set { m_bExitLocked = value; }
            get { return m_bExitLocked; }
        }
        public bool PlayEntrySound
        {
            set { m_bPlayEntrySound = value; }
            get { return m_bPlayEntrySound; }
        }
        public List<CActor> ActorList
        {
            set { m_pCActorList = value; }
            get { return m_pCActorList; }
        }
        public List<CCommand> ScriptCommandList
        {
            set { m_pCScriptCommandList = value; }
            get { return m_pCScriptCommandList; }
        }
        public List<CMessage> MessageList
        {
            set { m_pCMessageList = value; }
            get { return m_pCMessageList; }
        }
        #endregion

        #region  GUI interaction methods
        /// <summary>
        /// True only when the topmost enabled actor under the point has a conversation according to
        /// CLevel.FindConversation. Disabled actors are passed over, but an enabled hit without a
        /// conversation ends the search with false, so actors beneath it are never checked.
        /// </summary>
        public bool OnHover(Vector2 vecPosition)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            // Ties on DrawOrder fall back to ascending OID so the hit order is deterministic.
            var order = m_pCActorList.OrderByDescending(element => element.DrawOrder).ThenBy(element => element.OID);
            foreach (CActor pCActor in order)
            {
                if (pCActor.Intersects(vecPosition, pCActor.Scale))
                {
                    if (pCActor.Enabled == true)
                    {
                        CConversation pCConversation = pCLevel.FindConversation(pCActor, false);
                        if (pCConversation != null)
                        {
                            return true;
                        }
                        break;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the topmost enabled actor under the point, or null. Each visited actor's circles
        /// are first placed from its Position plus Offset, its Angle converted from degrees to
        /// radians, and its Scale; actors after the hit are not visited, so this call does not
        /// update their circles.
        /// </summary>
        public CActor OnClick(Vector2 vecPosition)
        {
            CActor pClickedActor = null;

            var order = m_pCActorList.OrderByDescending(element => element.DrawOrder).ThenBy(element => element.OID);
            foreach (CActor pCActor in order)
            {
                foreach (CCircle pCircle in pCActor.Image.CircleList)
                {
                    pCircle.CalcTransformedPosition(pCActor.Position + pCActor.Offset, MathHelper.ToRadians(pCActor.Angle), pCActor.Scale);
                }

                if (pCActor.Intersects(vecPosition, pCActor.Scale))
                {
                    if (pCActor.Enabled == true)
                    {
                        pClickedActor = pCActor;
                        break;
                    }
                }
            }
            return pClickedActor;
        }


        #endregion


        #region finder methods
        /// <summary>
        /// Returns the first actor with this OID in list order, or null.
        /// </summary>
        public CActor FindActor(int iOID)
        {
            CActor pCActorFound = null;
            foreach (CActor pCActor in m_pCActorList)
            {
                if (pCActor.OID == iOID)
                {
                    pCActorFound = pCActor;
                    break;
                }
            }
            return pCActorFound;
        }
        /// <summary>
        /// Compares names with string equality, which is ordinal and case-sensitive; the first
        /// match in list order wins, or null if none matches.
        /// </summary>
        public CActor FindActor(string sText)
        {
            CActor pCActorFound = null;
            foreach (CActor pCActor in m_pCActorList)
            {
                if (pCActor.Name == sText)
                {
                    pCActorFound = pCActor;
                    break;
                }
            }
            return pCActorFound;
        }
        /// <summary>
        /// Finds the smallest OID strictly greater than iOID, whatever the list order: with OIDs 3,
        /// 7 and 5 and an iOID of 4 it returns 5, and with an iOID of 7 it returns null.
        /// </summary>
        public CActor FindNextActor(int iOID)
        {
            CActor pCActorFound = null;
            foreach (CActor pCActor in m_pCActorList)
            {
                if (pCActor.OID > iOID)
                {
                    if (pCActorFound == null || pCActor.OID < pCActorFound.OID)
                    {
                        pCActorFound = pCActor;
                    }
                }
            }
            return pCActorFound;
        }
        /// <summary>
        /// Mirror of FindNextActor, finding the largest OID strictly below iOID: with OIDs 3, 7 and
        /// 5 and an iOID of 6 it returns 5, and with an iOID of 3 it returns null.
        /// </summary>
        public CActor FindPreviousActor(int iOID)
        {
            CActor pCActorFound = null;
            foreach (CActor pCActor in m_pCActorList)
            {
                if (pCActor.OID < iOID)
                {
                    if (pCActorFound == null || pCActor.OID > pCActorFound.OID)
                    {
                        pCActorFound = pCActor;
                    }
                }
            }
            return pCActorFound;
        }
        #endregion

     }
}
