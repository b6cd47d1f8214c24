/*
 * Converts level data between the XML content types loaded through the XNA ContentManager and the
 * runtime model objects: levels, maps, locations, stages, actors, images, conversations, items and
 * script commands. LoadLevel reads a CLevelXml and builds images first, then maps with their
 * locations, stages and actors, then connections, the player, level scripts, conversations and
 * items, and finally calls CLevel.Initialize. The order matters because later steps look up, by
 * OID, objects that earlier steps created. The private Translate(CLevel) walks the same tree the
 * other way, undoing the location offset and writing each two-way connection once. State shared
 * between calls is the lazily created singleton, a static StringBuilder used to form the asset
 * name, and the start location OID held by the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Data.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


namespace VELRALIX.DerpOfDuty.Application.Factory
{
    /// <summary>
    /// Used to create and initialize models.
    /// </summary>
    public class CModelFactory
    {
        #region Properties

        #endregion


        #region Variables

        /// <summary>
        /// Reference singleton.
        /// </summary>
        static CModelFactory m_pCModelFactory = null;

        /// <summary>
        /// Reference to string builder.
        /// </summary>
        private static StringBuilder m_sbText = new StringBuilder(1, 50);

        /// <summary>
        /// Object Identifier, determines where player should start-off.
        /// </summary>
        private int m_iInitialLocationOID = 20;

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Instance factory.
        /// </summary>
        /// <returns>Reference to singleton.</returns>
        public static CModelFactory GetInstance()
        {
            // Creates the instance on the first call only; every later call returns that same
            // object, so all callers of LoadLevel share one m_iInitialLocationOID.
            if (m_pCModelFactory == null)
            {
                m_pCModelFactory = new CModelFactory();
            }

            return m_pCModelFactory;
        }


        /// <summary>
        /// Constructor. 
        /// </summary>
        private CModelFactory()
        {
        }

        #endregion


        #region Methods

        /// <summary>
        /// Creates command from xml command.
        /// </summary>
        /// <param name="pCCommandXml">Source of command.</param>
        /// <returns>Destination of command.</returns>
        public static CCommand CreateCommand(CCommandXml pCCommandXml)
        {
            // Copies the action and both parameters into a fresh command. Initialize then sets the
            // command delay to 0, and the elapsed time starts at zero, so IsReady(GameTime)
            // reports true on its first call unless the command is marked dead.
            CCommand pCCommand = new CCommand();
            pCCommand.Action = pCCommandXml.m_enumAction;
            pCCommand.Param1 = pCCommandXml.m_sParam1;
            pCCommand.Param2 = pCCommandXml.m_sParam2;
            pCCommand.Initialize();

            return pCCommand;
        }


        /// <summary>
        /// Created item from xml item.
        /// </summary>
        /// <param name="pCLevel">Reference to level.</param>
        /// <param name="pCItemXml">Source of item.</param>
        /// <returns>Destination of item.</returns>
        public static CItem CreateItem(CLevel pCLevel, CItemXml pCItemXml)
        {
            // Resolves the XML actor OID to an actor object by scanning every stage of every
            // location of every map in the level. It therefore has to run after LoadLevel has
            // built all maps and their actors.
            CItem pCItem = new CItem();

            foreach(CMap pCMap in pCLevel.MapList)
            {
                foreach(CLocation pCLocation in pCMap.LocationList)
                {
                    foreach(CStage pCStage in pCLocation.StageList)
                    {
                        foreach(CActor pCActor in pCStage.ActorList)
                        {
                            if (pCActor.OID == pCItemXml.m_iActorOID)
                            {
                                pCItem.Actor = pCActor;
                                // This break leaves only the innermost actor loop, so the scan
                                // goes on through the remaining stages, locations and maps. If two
                                // stages hold actors with the same OID, the last one found is
                                // kept.
                                break;
                            }
                        }
                    }
                }
            }

            // When no stage anywhere holds the OID, loading fails here with a generic exception
            // rather than returning an item whose Actor is null.
            if (pCItem.Actor == null)
            {
                throw new System.Exception("Error: Unable to find Actor OID");
            }

            return pCItem;
        }


        /// <summary>
        /// Translate cmodel command to xml command.
        /// </summary>
        /// <param name="pCCommand">Source.</param>
        /// <returns>Destination.</returns>
        public static CCommandXml Translate(CCommand pCCommand)
        {
            // Mirror of CreateCommand. Only the action and the two parameters reach the XML; the
            // delay, elapsed time and completion state of the command are not written.
            return new CCommandXml() 
            { 
                m_enumAction = pCCommand.Action, 
                m_sParam1 = pCCommand.Param1, 
                m_sParam2 = pCCommand.Param2 
            };
        }

        
        /// <summary>
        /// Translate cmodel item to xml item.
        /// </summary>
        /// <param name="pCItem">Source.</param>
        /// <returns>Destination.</returns>
        public static CItemXml Translate(CItem pCItem)
        {
            // Stores only the actor's OID, which CreateItem turns back into an actor on load.
            // Actor must be set; CreateItem guarantees this for every item it builds.
            return new CItemXml() 
            { 
                m_iActorOID = pCItem.Actor.OID 
            };
        }

        /// <summary>
        /// Translate cmodel to xml.
        /// </summary>
        /// <param name="pCLevel">Reference to level.</param>
        /// <returns>Reference to level xml.</returns>
        private static CLevelXml Translate(CLevel pCLevel)
        {
            // Builds the XML tree in the same order LoadLevel reads it: images, maps with
            // locations, stages, actors, stage scripts and connections, then level scripts,
            // conversations and items. Most nested lists are created only when their first element
            // arrives, so an empty collection is written as a null list. LoadLevel checks the
            // circle, stage, actor, stage script, line command and answer lists for null before
            // reading them.
            Vector2 vecPosition = new Vector2();
            CLevelXml pCLevelXml = new CLevelXml();
            pCLevelXml.m_pCMapXmlList = new List<CMapXml>();

            foreach (CImage pCImage in pCLevel.ImageList)
            {
                if (pCLevelXml.m_pCImageXmlList == null)
                    pCLevelXml.m_pCImageXmlList = new List<CImageXml>();

                CImageXml pCImageXml = new CImageXml();
                pCImageXml.m_iOID = pCImage.OID;
                pCImageXml.m_sName = pCImage.Name;
                pCImageXml.m_pSpriteSheetEnum = pCImage.SpriteSheet;
                pCImageXml.m_sFileName = pCImage.FileName;
                pCLevelXml.m_pCImageXmlList.Add(pCImageXml);

                // Each circle keeps its position and the radius read through GetRadius; LoadLevel
                // rebuilds circles from GetPosition and GetRadius on the XML side.
                foreach (CCircle pCCircle in pCImage.CircleList)
                {
                    if (pCImageXml.m_pCCircleXmlList == null)
                        pCImageXml.m_pCCircleXmlList = new List<CCircleXml>();

                    CCircleXml pCCircleXml = new CCircleXml();
                    pCCircleXml.m_vecPosition = pCCircle.Position;
                    pCCircleXml.m_iRadius = pCCircle.GetRadius();
                    pCImageXml.m_pCCircleXmlList.Add(pCCircleXml);
                }
            }

            // The map list was created before this loop, so a level with no maps writes an empty
            // list rather than null.
            foreach (CMap pCMap in pCLevel.MapList)
            {
                CMapXml pCMapXml = new CMapXml();
                pCMapXml.m_iOID = pCMap.OID;
                pCMapXml.m_sName = pCMap.Name;
                pCMapXml.m_sFileName = pCMap.FileName;

                foreach (CLocation pCLocation in pCMap.LocationList)
                {
                    if (pCMapXml.m_pCLocationXmlList == null)
                        pCMapXml.m_pCLocationXmlList = new List<CLocationXml>();

                    CLocationXml pCLocationXml = new CLocationXml();
                    pCLocationXml.m_iOID = pCLocation.OID;
                    pCLocationXml.m_sName = pCLocation.Name;
                    // Adds back the offset that LoadLevel subtracts: model positions are relative
                    // to the point (640, 360), and XML positions are not. A location at (-100, 40)
                    // in the model is written as (540, 400), which LoadLevel turns back into
                    // (-100, 40).
                    vecPosition.X = pCLocation.Position.X + 640;
                    vecPosition.Y = pCLocation.Position.Y + 360;
                    pCLocationXml.m_vecPosition = vecPosition;
                    pCLocationXml.m_iLocked = pCLocation.Locked;

                    // A location whose StageList is null is written without stages; stage script
                    // and actor lists are iterated as they are.
                    if (pCLocation.StageList != null)
                    {
                        foreach (CStage pCStage in pCLocation.StageList)
                        {
                            if (pCLocationXml.m_pCStageXmlList == null)
                                pCLocationXml.m_pCStageXmlList = new List<CStageXml>();

                            CStageXml pCStageXml = new CStageXml();
                            pCStageXml.m_iOID = pCStage.OID;
                            pCStageXml.m_sName = pCStage.Name;
                            pCStageXml.m_pStageTypeEnum = pCStage.StageType;
                            pCStageXml.m_sMusicName = pCStage.MusicName;
                            pCStageXml.m_iMusicVolume = pCStage.MusicVolume;
                            pCStageXml.m_bExitToMap = pCStage.ExitToMap;
                            pCStageXml.m_bExitLocked = pCStage.ExitLocked;
                            pCStageXml.m_bPlayEntrySound = pCStage.PlayEntrySound;

                            foreach (CActor pCActor in pCStage.ActorList)
                            {
                                if (pCStageXml.m_pCActorXmlList == null)
                                    pCStageXml.m_pCActorXmlList = new List<CActorXml>();

                                CActorXml pCActorXml = new CActorXml();
                                pCActorXml.m_iOID = pCActor.OID;
                                pCActorXml.m_sName = pCActor.Name;
                                pCActorXml.m_bVisible = pCActor.Visible;
                                pCActorXml.m_bEnabled = pCActor.Enabled;
                                pCActorXml.m_vecPosition = pCActor.Position;
                                pCActorXml.m_iDrawOrder = pCActor.DrawOrder;
                                pCActorXml.m_fAngle = pCActor.Angle;
                                pCActorXml.m_bIsViewableAsInventory = pCActor.IsViewableAsInventory;
                                pCActorXml.m_bIsPerson = pCActor.IsPerson;
                                pCActorXml.m_iCombineGroup = pCActor.CombineGroup;
                                pCActorXml.m_bIsCombineResult = pCActor.IsCombineResult;
                                pCActorXml.m_fScale = pCActor.Scale;

                                // Actors refer to images by OID. An actor without an image is
                                // written with a null OID, and LoadLevel skips the image lookup
                                // for a null OID.
                                if (pCActor.Image != null)
                                    pCActorXml.m_iImageOID = pCActor.Image.OID;
                                else
                                    pCActorXml.m_iImageOID = null;

                                // The inventory image follows the same rule and is resolved
                                // separately on load.
                                if (pCActor.InventoryImage != null)
                                    pCActorXml.m_iInventoryImageOID = pCActor.InventoryImage.OID;
                                else
                                    pCActorXml.m_iInventoryImageOID = null;

                                pCStageXml.m_pCActorXmlList.Add(pCActorXml);
                            }

                            // Stage script commands go through Translate(CCommand), so only the
                            // action and the parameters of each command are kept.
                            foreach (CCommand pCCommand in pCStage.ScriptCommandList)
                            {
                                if (pCStageXml.m_pCScriptCommandList == null)
                                    pCStageXml.m_pCScriptCommandList = new List<CCommandXml>();

                                CCommandXml pCCommandXml = Translate(pCCommand);
                                pCStageXml.m_pCScriptCommandList.Add(pCCommandXml);
                            }


                            pCLocationXml.m_pCStageXmlList.Add(pCStageXml);
                        }
                    }


                    // LoadLevel links every connection in both directions, so each pair appears in
                    // both locations' lists. Writing only when the current location has the
                    // smaller OID emits the pair once. For locations 3 and 7, visiting 3 writes
                    // (3, 7) and visiting 7 skips it; a location linked to itself is never
                    // written.
                    foreach (CLocation pCConnectedLocation in pCLocation.ConnectedLocationList)
                    {
                        // The connection list is created at the first connected location seen,
                        // even when that link is then skipped. A map can therefore write an empty
                        // but non-null connection list.
                        if (pCMapXml.m_pCConnectionXmlList == null)
                            pCMapXml.m_pCConnectionXmlList = new List<CConnectionXml>();

                        if (pCLocation.OID < pCConnectedLocation.OID)
                        {
                            CConnectionXml pCConnectionXml = new CConnectionXml();
                            pCConnectionXml.m_iOID1 = pCLocation.OID;
                            pCConnectionXml.m_iOID2 = pCConnectedLocation.OID;
                            pCMapXml.m_pCConnectionXmlList.Add(pCConnectionXml);
                        }
                    }

                    pCMapXml.m_pCLocationXmlList.Add(pCLocationXml);
                }

                pCLevelXml.m_pCMapXmlList.Add(pCMapXml);
            }

            // The level script list is always created, so a level without script commands writes
            // an empty list.
            pCLevelXml.m_pCScriptCommandXmlList = new List<CCommandXml>();
            foreach (CCommand pCCommand in pCLevel.ScriptCommandList)
            {
                CCommandXml pCCommandXml = Translate(pCCommand);
                pCLevelXml.m_pCScriptCommandXmlList.Add(pCCommandXml);
            }


            // Conversations copy their flags, lock value and stage type one to one, and LoadLevel
            // reads back the same set of fields.
            foreach (CConversation pCConversation in pCLevel.ConversationList)
            {

                CConversationXml pCConversationXml = new CConversationXml();
                pCConversationXml.m_iOID = pCConversation.OID;
                pCConversationXml.m_sText = pCConversation.Text;
                pCConversationXml.m_bAutoStartEnabled = pCConversation.AutoStartEnabled;
                pCConversationXml.m_bOnClickEnabled = pCConversation.OnClickEnabled;
                pCConversationXml.m_bAutoExitEnabled = pCConversation.AutoExitEnabled;
                pCConversationXml.m_bUseItemEnabled = pCConversation.UseItemEnabled;
                pCConversationXml.m_bLeaveConversationEnabled = pCConversation.LeaveConversationEnabled;
                pCConversationXml.m_iLock = pCConversation.m_iLock;
                pCConversationXml.m_pStageTypeEnum = pCConversation.StageType;
                pCConversationXml.m_bExcludeWordCount = pCConversation.ExcludeWordCount;
                pCConversationXml.m_bIsDisabled = pCConversation.IsDisabled;

                // Actor and ItemActor are stored as OIDs, and as null when unset. LoadLevel
                // resolves them by searching all stages of all maps.
                if (pCConversation.Actor != null)
                    pCConversationXml.m_iActorOID = pCConversation.Actor.OID;
                else
                    pCConversationXml.m_iActorOID = null;


                if (pCConversation.ItemActor != null)
                    pCConversationXml.m_iItemActorOID = pCConversation.ItemActor.OID;
                else
                    pCConversationXml.m_iItemActorOID = null;



                // Each line keeps its links to other lines and conversations as OIDs: next line,
                // fast forward line and next conversation. Neither this method nor LoadLevel turns
                // these OIDs into object references.
                foreach (CLine pCLine in pCConversation.LineList)
                {
                    CLineXml pCLineXml = new CLineXml();
                    pCLineXml.m_iOID = pCLine.OID;
                    pCLineXml.m_sText = pCLine.Text;
                    pCLineXml.m_sVoiceOverFileName = pCLine.VoiceOverFileName;
                    pCLineXml.m_iVoiceOverVolume = pCLine.VoiceOverVolume;
                    pCLineXml.m_iFastForwardLineOID = pCLine.FastForwardLineOID;
                    pCLineXml.m_iNextLineOID = pCLine.NextLineOID;
                    pCLineXml.m_iNextConversationOID = pCLine.NextConversationOID;
                    pCLineXml.m_bSilent = pCLine.Silent;

                    // Pre, dialog and post commands go to three separate lists. Each list is
                    // created only if the line has at least one command of that kind.
                    foreach (CCommand pCCommand in pCLine.PreCommandList)
                    {
                        if (pCLineXml.m_pCPreCommandXmlList == null)
                            pCLineXml.m_pCPreCommandXmlList = new List<CCommandXml>();

                        CCommandXml pCCommandXml = Translate(pCCommand);
                        pCLineXml.m_pCPreCommandXmlList.Add(pCCommandXml);
                    }

                    foreach (CCommand pCCommand in pCLine.DialogCommandList)
                    {
                        if (pCLineXml.m_pCDialogCommandXmlList == null)
                            pCLineXml.m_pCDialogCommandXmlList = new List<CCommandXml>();

                        CCommandXml pCCommandXml = Translate(pCCommand);
                        pCLineXml.m_pCDialogCommandXmlList.Add(pCCommandXml);
                    }

                    foreach (CCommand pCCommand in pCLine.PostCommandList)
                    {
                        if (pCLineXml.m_pCPostCommandXmlList == null)
                            pCLineXml.m_pCPostCommandXmlList = new List<CCommandXml>();

                        CCommandXml pCCommandXml = Translate(pCCommand);
                        pCLineXml.m_pCPostCommandXmlList.Add(pCCommandXml);
                    }


                    // Lines without answers may carry a null AnswerList, which is skipped here.
                    // LoadLevel creates the list only when the XML has one.
                    if (pCLine.AnswerList != null)
                    {
                        foreach (CAnswer pCAnswer in pCLine.AnswerList)
                        {
                            if (pCLineXml.m_pCAnswerXmlList == null)
                                pCLineXml.m_pCAnswerXmlList = new List<CAnswerXml>();

                            CAnswerXml pCAnswerXml = new CAnswerXml();
                            pCAnswerXml.m_sText = pCAnswer.Text;
                            pCAnswerXml.m_iNextLineOID = pCAnswer.NextLineOID;
                            pCAnswerXml.m_iNextConversationOID = pCAnswer.NextConversationOID;

                            foreach (CCommand pCCommand in pCAnswer.CommandList)
                            {
                                CCommandXml pCCommandXml = Translate(pCCommand);
                                pCAnswerXml.m_pCCommandXmlList.Add(pCCommandXml);
                            }

                            pCLineXml.m_pCAnswerXmlList.Add(pCAnswerXml);
                        }
                    }

                    pCConversationXml.m_pCLineXmlList.Add(pCLineXml);
                }

                pCLevelXml.m_pCConversationXmlList.Add(pCConversationXml);
            }

            // Items are written as actor OIDs through Translate(CItem).
            foreach (CItem pCItem in pCLevel.ItemList)
            {
                CItemXml pCItemXml = Translate(pCItem);
                pCLevelXml.m_pCItemXmlList.Add(pCItemXml);
            }

            return pCLevelXml;
        }


        /// <summary>
        /// Load level content.
        /// </summary>
        /// <param name="pGame">Reference to game.</param>
        /// <param name="sFileName">Name of file.</param>
        public void LoadLevel(Game pGame, string sFileName)
        {
            // This vector is reused for every location's offset conversion below. Vector2 is a
            // value type, so each assignment to Position stores a copy, and later changes to this
            // variable do not reach locations already built.
            Vector2 vecPosition = new Vector2();
            // A new ContentManager is created on every load and disposed once the level is
            // built, so the loaded data is not kept cached with it.
            ContentManager pCContentManager = new ContentManager(pGame.Services, "Content");

            // The static builder was created with capacity 1 and maximum capacity 50, so a file
            // name longer than 50 characters makes Append throw ArgumentOutOfRangeException.
            // Setting Length to 0 first drops the name left from the previous load.
            m_sbText.Length = 0;
            m_sbText.Append(sFileName);

            // Create and initialize level.
            CLevel pCLevel = new CLevel();
            // The new level is registered with the model locator before any content is loaded;
            // every step below fills this same object.
            CModelLocator.Register(pCLevel);
            // The asset name is the file name inside the Xml folder under the Content root. For
            // example, a file name of Level1 loads the asset Xml\Level1.
            CLevelXml pCLevelXml = pCContentManager.Load<CLevelXml>("Xml\\" + m_sbText.ToString());
            // Initialize runs on the loaded XML object before any of its lists are read below.
            pCLevelXml.Initialize();

            // Images are built first because each actor below finds its Image and InventoryImage
            // by OID in pCLevel.ImageList.
            foreach (CImageXml pCImageXml in pCLevelXml.m_pCImageXmlList)
            {
                CImage pCImage = new CImage();
                pCImage.OID = pCImageXml.m_iOID;
                pCImage.Name = pCImageXml.m_sName;
                pCImage.SpriteSheet = pCImageXml.m_pSpriteSheetEnum;
                pCImage.FileName = pCImageXml.m_sFileName;
                // A null circle list in the XML leaves the image with no circles added.
                if (pCImageXml.m_pCCircleXmlList != null)
                {
                    foreach (CCircleXml pCCircleXml in pCImageXml.m_pCCircleXmlList)
                    {
                        CCircle pCCircle = new CCircle();
                        pCCircle.Position = pCCircleXml.GetPosition();
                        pCCircle.Radius = pCCircleXml.GetRadius();
                        pCImage.CircleList.Add(pCCircle);
                    }
                }

                pCLevel.ImageList.Add(pCImage);
            }

            // Translate Xml into CModels.
            pCLevel.MapList = new List<CMap>();
            // Each map is built in full, with its locations, stages and actors, before its
            // connections are resolved, so every location a connection names already exists.
            foreach (CMapXml pCMapXml in pCLevelXml.m_pCMapXmlList)
            {
                CMap pCMap = new CMap();
                pCMap.OID = pCMapXml.m_iOID;
                pCMap.Name = pCMapXml.m_sName;
                pCMap.FileName = pCMapXml.m_sFileName;

                foreach (CLocationXml pCLocationXml in pCMapXml.GetLocationList())
                {
                    CLocation pCLocation = new CLocation();
                    pCLocation.OID = pCLocationXml.m_iOID;
                    pCLocation.Name = pCLocationXml.m_sName;
                    // This undoes the offset added in Translate(CLevel). XML (640, 360) becomes
                    // (0, 0), and XML (700, 300) becomes (60, -60).
                    vecPosition.X = pCLocationXml.m_vecPosition.X - 640;
                    vecPosition.Y = pCLocationXml.m_vecPosition.Y - 360;
                    pCLocation.Position = vecPosition;
                    pCLocation.Locked = pCLocationXml.m_iLocked;

                    if (pCLocationXml.m_pCStageXmlList != null)
                    {
                        foreach (CStageXml pCStageXml in pCLocationXml.m_pCStageXmlList)
                        {
                            CStage pCStage = new CStage();
                            pCStage.OID = pCStageXml.m_iOID;
                            pCStage.Name = pCStageXml.m_sName;
                            pCStage.StageType = pCStageXml.m_pStageTypeEnum;
                            pCStage.MusicName = pCStageXml.m_sMusicName;
                            pCStage.MusicVolume = pCStageXml.m_iMusicVolume;
                            pCStage.ExitToMap = pCStageXml.m_bExitToMap;
                            pCStage.ExitLocked = pCStageXml.m_bExitLocked;
                            pCStage.PlayEntrySound = pCStageXml.m_bPlayEntrySound;

                            if (pCStageXml.m_pCActorXmlList != null)
                            {
                                foreach (CActorXml pCActorXml in pCStageXml.m_pCActorXmlList)
                                {
                                    CActor pCActor = new CActor();
                                    pCActor.OID = pCActorXml.m_iOID;
                                    pCActor.Name = pCActorXml.m_sName;
                                    pCActor.Visible = pCActorXml.m_bVisible;
                                    pCActor.Enabled = pCActorXml.m_bEnabled;
                                    pCActor.Position = pCActorXml.m_vecPosition;
                                    pCActor.DrawOrder = pCActorXml.m_iDrawOrder;
                                    pCActor.Angle = pCActorXml.m_fAngle;
                                    pCActor.IsViewableAsInventory = pCActorXml.m_bIsViewableAsInventory;
                                    pCActor.IsPerson = pCActorXml.m_bIsPerson;
                                    pCActor.CombineGroup = pCActorXml.m_iCombineGroup;
                                    pCActor.IsCombineResult = pCActorXml.m_bIsCombineResult;
                                    pCActor.Scale = pCActorXml.m_fScale;

                                    // A null image OID leaves the actor's image unset, and so does
                                    // an OID that matches no image. If several images share an
                                    // OID, the first match wins, because break ends the only loop.
                                    if (pCActorXml.m_iImageOID != null)
                                    {
                                        // Find image.
                                        foreach (CImage pCImage in pCLevel.ImageList)
                                        {
                                            if (pCImage.OID == (int)pCActorXml.m_iImageOID)
                                            {
                                                pCActor.Image = pCImage;
                                                break;
                                            }
                                        }
                                    }

                                    // The inventory image is resolved the same way, against the
                                    // same image list.
                                    if (pCActorXml.m_iInventoryImageOID != null)
                                    {
                                        // Find image.
                                        foreach (CImage pCImage in pCLevel.ImageList)
                                        {
                                            if (pCImage.OID == (int)pCActorXml.m_iInventoryImageOID)
                                            {
                                                pCActor.InventoryImage = pCImage;
                                                break;
                                            }
                                        }
                                    }


                                    pCStage.ActorList.Add(pCActor);
                                }
                            }

                            if (pCStageXml.m_pCScriptCommandList != null)
                            {
                                foreach (CCommandXml pCCommandXml in pCStageXml.m_pCScriptCommandList)
                                {
                                    // Stage scripts go through CreateCommand, so each command has
                                    // Initialize called before it is added.
                                    CCommand pCCommand = CreateCommand(pCCommandXml);
                                    pCStage.ScriptCommandList.Add(pCCommand);
                                }
                            }

                            pCLocation.StageList.Add(pCStage);
                        }
                    }

                    pCMap.LocationList.Add(pCLocation);
                }

                // Each connection is added to both locations, which makes every link two-way.
                // Translate(CLevel) relies on this when it writes each pair only once.
                foreach (CConnectionXml pCConnectionXml in pCMapXml.GetConnectionList())
                {
                    CLocation pCLocation1 = pCMap.FindLocationByOID(pCConnectionXml.m_iOID1);
                    CLocation pCLocation2 = pCMap.FindLocationByOID(pCConnectionXml.m_iOID2);

                    pCLocation1.ConnectedLocationList.Add(pCLocation2);
                    pCLocation2.ConnectedLocationList.Add(pCLocation1);
                }

                pCLevel.MapList.Add(pCMap);
            }

            // The first map becomes the selected map. A level with no maps makes this index throw
            // ArgumentOutOfRangeException.
            pCLevel.SelectedMap = pCLevel.MapList[0];

            // Create and add player to level.
            {
                // Create player.
                CPlayer pCPlayer = new CPlayer();
                {
                    // Create hamster ball.
                    CHamsterBall pCHamsterBall = new CHamsterBall(pCPlayer);
   
                    // The ball is constructed with a reference to its player and then assigned to
                    // that player, so each points at the other before the player joins the level.
                    pCPlayer.HamsterBall = pCHamsterBall;
                }
                pCLevel.SetPlayer(pCPlayer);
                // The start location is the location with OID m_iInitialLocationOID, 20 unless
                // changed, and it is looked up only in the selected map.
                pCLevel.GetPlayer().Location = pCLevel.SelectedMap.FindLocationByOID(m_iInitialLocationOID);

                // Create script.
                pCLevel.ScriptCommandList = new List<CCommand>();
                // Level scripts are read into a new list, and each command goes through
                // CreateCommand.
                foreach (CCommandXml pCCommandXml in pCLevelXml.m_pCScriptCommandXmlList)
                {
                    CCommand pCCommand = CreateCommand(pCCommandXml);
                    pCLevel.ScriptCommandList.Add(pCCommand);
                }

                // Create conversations.
                foreach (CConversationXml pCConversationXml in pCLevelXml.m_pCConversationXmlList)
                {
                    // Conversations are built after all maps so that the actor searches below can
                    // reach every actor in the level.
                    CConversation pCConversation = new CConversation();
                    pCConversation.OID = pCConversationXml.m_iOID;
                    pCConversation.Text = pCConversationXml.m_sText;
                    pCConversation.AutoStartEnabled = pCConversationXml.m_bAutoStartEnabled;
                    pCConversation.OnClickEnabled = pCConversationXml.m_bOnClickEnabled;
                    pCConversation.AutoExitEnabled = pCConversationXml.m_bAutoExitEnabled;
                    pCConversation.LeaveConversationEnabled = pCConversationXml.m_bLeaveConversationEnabled;
                    pCConversation.UseItemEnabled = pCConversationXml.m_bUseItemEnabled;
                    pCConversation.m_iLock = pCConversationXml.m_iLock;
                    pCConversation.StageType = pCConversationXml.m_pStageTypeEnum;
                    pCConversation.ExcludeWordCount = pCConversationXml.m_bExcludeWordCount;
                    pCConversation.IsDisabled = pCConversationXml.m_bIsDisabled;

                    // Actor is set to null first, so a null or unmatched OID leaves the
                    // conversation without an actor. As in CreateItem, break exits only the actor
                    // loop, so with the same OID in several stages the last match is kept.
                    pCConversation.Actor = null;
                    if (pCConversationXml.m_iActorOID != null)
                    {
                        foreach(CMap pCMap in pCLevel.MapList)
                        {
                            foreach(CLocation pCLocation in pCMap.LocationList)
                            {
                                foreach(CStage pCStage in pCLocation.StageList)
                                {
                                    foreach(CActor pCActor in pCStage.ActorList)
                                    {
                                        if (pCActor.OID == (int)pCConversationXml.m_iActorOID)
                                        {
                                            pCConversation.Actor = pCActor;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // ItemActor is resolved by the same search over every map, location and stage,
                    // using its own OID.
                    pCConversation.ItemActor = null;
                    if (pCConversationXml.m_iItemActorOID != null)
                    {
                        foreach (CMap pCMap in pCLevel.MapList)
                        {
                            foreach (CLocation pCLocation in pCMap.LocationList)
                            {
                                foreach (CStage pCStage in pCLocation.StageList)
                                {
                                    foreach (CActor pCActor in pCStage.ActorList)
                                    {
                                        if (pCActor.OID == (int)pCConversationXml.m_iItemActorOID)
                                        {
                                            pCConversation.ItemActor = pCActor;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    foreach (CLineXml pCLineXml in pCConversationXml.m_pCLineXmlList)
                    {
                        CLine pCLine = new CLine();
                        pCLine.OID = pCLineXml.m_iOID;
                        pCLine.Text = pCLineXml.m_sText;
                        pCLine.VoiceOverFileName = pCLineXml.m_sVoiceOverFileName;
                        pCLine.VoiceOverVolume = pCLineXml.m_iVoiceOverVolume;
                        pCLine.FastForwardLineOID = pCLineXml.m_iFastForwardLineOID;
                        pCLine.NextLineOID = pCLineXml.m_iNextLineOID;
                        pCLine.NextConversationOID = pCLineXml.m_iNextConversationOID;
                        pCLine.Silent = pCLineXml.m_bSilent;

                        // Each of the three line command lists is read only when it is present,
                        // and every entry goes through CreateCommand.
                        if (pCLineXml.m_pCPreCommandXmlList != null)
                        {
                            foreach (CCommandXml pCCommandXml in pCLineXml.m_pCPreCommandXmlList)
                            {
                                CCommand pCCommand = CreateCommand(pCCommandXml);
                                pCLine.PreCommandList.Add(pCCommand);
                            }
                        }

                        if (pCLineXml.m_pCDialogCommandXmlList != null)
                        {
                            foreach (CCommandXml pCCommandXml in pCLineXml.m_pCDialogCommandXmlList)
                            {
                                CCommand pCCommand = CreateCommand(pCCommandXml);
                                pCLine.DialogCommandList.Add(pCCommand);
                            }
                        }

                        if (pCLineXml.m_pCPostCommandXmlList != null)
                        {
                            foreach (CCommandXml pCCommandXml in pCLineXml.m_pCPostCommandXmlList)
                            {
                                CCommand pCCommand = CreateCommand(pCCommandXml);
                                pCLine.PostCommandList.Add(pCCommand);
                            }
                        }

                        // AnswerList is created only when the XML has an answer list. Otherwise
                        // the line keeps whatever CLine starts with, and Translate(CLevel) allows
                        // that to be null.
                        if (pCLineXml.m_pCAnswerXmlList != null)
                        {
                            pCLine.AnswerList = new List<CAnswer>();

                            foreach(CAnswerXml pCAnswerXml in pCLineXml.m_pCAnswerXmlList)
                            {
                                CAnswer pCAnswer = new CAnswer();
                                pCAnswer.Text = pCAnswerXml.m_sText;
                                pCAnswer.NextLineOID = pCAnswerXml.m_iNextLineOID;
                                pCAnswer.NextConversationOID = pCAnswerXml.m_iNextConversationOID;

                                // Answer commands are built by copying the action and both
                                // parameters directly, not through CreateCommand.
                                foreach(CCommandXml pCCommandXml in pCAnswerXml.m_pCCommandXmlList)
                                {
                                    CCommand pCCommand = new CCommand();
                                    pCCommand.Action = pCCommandXml.m_enumAction;
                                    pCCommand.Param1 = pCCommandXml.m_sParam1;
                                    pCCommand.Param2 = pCCommandXml.m_sParam2;
                                    pCAnswer.CommandList.Add(pCCommand);
                                }

                                pCLine.AnswerList.Add(pCAnswer);
                            }

                        }

                        pCConversation.LineList.Add(pCLine);
                    }

                    pCLevel.ConversationList.Add(pCConversation);
                }

                // Create items.
                foreach (CItemXml pCItemXml in pCLevelXml.m_pCItemXmlList)
                {
                    // Items come last because CreateItem searches every stage for the item's
                    // actor. An unmatched OID throws out of LoadLevel, so pCLevel.Initialize is
                    // never reached.
                    CItem pCItem = CreateItem(pCLevel, pCItemXml);
                    pCLevel.ItemList.Add(pCItem);
                }


                // Initialize.
                pCLevel.Initialize();
            }
            // Disposes the content manager once the level has been built from the XML it loaded.
            pCContentManager.Dispose();
        }


        /// <summary>
        /// Unregisters reference from model locator.
        /// </summary>
        public void UnregisterLevel()
        {
            // Removal is left to CModelLocator.UnregisterLevel; LoadLevel registered the level
            // through CModelLocator.Register.
            CModelLocator.UnregisterLevel();
        }

        #endregion
    }
}
