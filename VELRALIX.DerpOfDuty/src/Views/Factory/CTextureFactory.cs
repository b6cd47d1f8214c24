/*
 * Maps each stage value to one background texture asset and loads it through a content manager
 * that this class creates itself. A caller constructs the factory, calls Initialize once with the
 * running game, then calls GetTexture for each stage it needs. Initialize creates the content
 * manager that GetTexture depends on, so this order is required. Stages that have no asset mapping
 * end in an exception rather than a null texture.
 */
using VELRALIX.DerpOfDuty.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace VELRALIX.DerpOfDuty.Views.Factory
{
   /// <summary>
   /// Holds no textures itself; the content manager it owns does all loading and caching.
   /// </summary>
   public class CTextureFactory
   {
      /// <summary>
      /// Created in Initialize and null until then, so any GetTexture call before Initialize throws
      /// a NullReferenceException.
      /// </summary>
      private ContentManager m_pContentManager;
      /// <summary>
      /// Kept only as the source of the service provider that the content manager uses to find the
      /// graphics device.
      /// </summary>
      private Game m_pGame;

      /// <summary>
      /// Nullable so that "no stage requested yet" can be told apart from every real stage value.
      /// </summary>
      private StageTypeEnum? m_pLastStageTypeEnum = null;

      /// <summary>
      /// Does no work, so the object cannot load anything until Initialize has run.
      /// </summary>
      public CTextureFactory ()
      {
      }

      /// <summary>
      /// Must run after the game's services, including the graphics device service, are registered.
      /// The content manager needs them when it loads its first texture.
      /// </summary>
      public void Initialize ( Game pGame )
      {
         m_pGame = pGame;
         // A separate content manager with its own cache, rooted at "Content", so every asset name
         // below is resolved relative to that folder.
         m_pContentManager = new ContentManager ( m_pGame.Services , "Content" );
      }

      /// <summary>
      /// Returns the texture for one stage by choosing its asset name in the switch and loading it.
      /// Repeated calls with the same stage reuse the content manager's cached instance, because
      /// XNA's ContentManager.Load caches assets by name.
      /// </summary>
      public Texture2D GetTexture ( StageTypeEnum pStageTypeEnum )
      {
         Texture2D pTexture2D = null;
         // Recorded before the switch, so the value is updated even when the default case throws
         // for an unmapped stage.
         m_pLastStageTypeEnum = pStageTypeEnum;

         // Each case names exactly one asset and then breaks. Adding a stage value to the
         // enumeration without a case here makes that stage fall through to the exception.
         switch ( pStageTypeEnum )
         {
            case StageTypeEnum.DERP_DELIVERY_VAN:
            {
               // Asset names carry no file extension; they refer to assets built by the content
               // pipeline. Load throws a ContentLoadException if the named asset does not exist.
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Cube.Van-Interior-Computer" );
               break;
            }
            case StageTypeEnum.DONUT_HOLE:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Donut.Hole-Dinning.Area" );
               break;
            }
            case StageTypeEnum.DONUT_HOLE_COUNTER:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Donut.Hole.Interior-Counter" );
               break;
            }
            case StageTypeEnum.DELIVERY_VAN_CABIN:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Cube.Van.Interior-Cabin" );
               break;
            }
            case StageTypeEnum.DELIVERY_VAN_LIVING_AREA:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Cube.Van-Interior-Living.Area" );
               break;
            }
            case StageTypeEnum.DELIVERY_VAN_BEDROOM:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Cube.Van-Interior-Derp's.Bed" );
               break;
            }
            case StageTypeEnum.GUN_SHOP_COUNTER:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Gun.Shop.Interior-Counter" );
               break;
            }
            case StageTypeEnum.POST_OFFICE_COUNTER:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Post.Office.Interior-Counter" );
               break;
            }
            case StageTypeEnum.NACHO_BEAST_HUNT:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Nacho.Beast.Interior-Greeting.Area" );
               break;
            }
            case StageTypeEnum.TUG_N_GRUB_HUNT:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Tug.N.Grub.Interior-Bar" );
               break;
            }
            case StageTypeEnum.TUG_N_GRUB_POKER:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Tacos.Club.Interior-Poker-Table" );
               break;
            }
            case StageTypeEnum.GRUB_N_TUG_HUNT_BATHROOM:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Grub.N.Tug.Interior-Bathroom" );
               break;
            }
            case StageTypeEnum.GRUB_N_TUG_HUNT_STALL_2:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Grub.N.Tug.Interior-Bathroom.Stall.2" );
               break;
            }
            case StageTypeEnum.GRUB_N_TUG_HUNT_STALL_1:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Grub.N.Tug.Interior-Bathroom.Stall.1" );
               break;
            }
            case StageTypeEnum.GRUB_N_TUG_HUNT_STALL_3:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Grub.N.Tug.Interior-Bathroom.Stall.3" );
               break;
            }
            case StageTypeEnum.NACHO_BEAST_ELEVATOR:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Nacho.Beast.Elevator" );
               break;
            }
            case StageTypeEnum.NACHO_BEAST_ELEVATOR_PANEL:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Nacho.Beast.Elevator.Panel" );
               break;
            }
            case StageTypeEnum.NACHO_BEAST_APARTMENT:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Nacho.Girls.Apartment" );
               break;
            }
            case StageTypeEnum.DERP_DELIVERY_VAN_LIVING_AREA_FIELD:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Cube.Van-Interior-Living.Area-Field" );
               break;
            }
            case StageTypeEnum.NACHO_BEAST_APARTMENT_COUNTER:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Nacho.Girl.In.Window" );
               break;
            }
            case StageTypeEnum.GUN_SHOP_SAFE_CLOSED:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Safe.Closed" );
               break;
            }
            case StageTypeEnum.GUN_SHOP_SAFE_OPENED:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Safe.Opened" );
               break;
            }
            case StageTypeEnum.DONUT_HOLE_NEWS_SEGMENT:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Bus.Stop.Bench" );
               break;
            }
            case StageTypeEnum.DONUT_HOLE_NEWS_SEGMENT_SUITCASE:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Suitcase" );
               break;
            }
            case StageTypeEnum.GUN_SHOP_SEWER_ENTRANCE:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Sewer.Entrance" );
               break;
            }
            case StageTypeEnum.GUN_SHOP_SEWER_TUNNEL:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Sewer.Tunnel-Back" );
               break;
            }
            case StageTypeEnum.GUN_SHOP_SEWER_HIDEOUT:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Sewer.Hideout" );
               break;
            }
            case StageTypeEnum.BOX_TOWN_RING:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Boxing.Ring" );
               break;
            }
            case StageTypeEnum.BOX_TOWN_DERP_CHAINS:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Derp.In.Chains" );
               break;
            }
            case StageTypeEnum.PROP_JIM_THE_DIRECTORS_SET:
            {
               pTexture2D = m_pContentManager.Load<Texture2D> ( "Textures/Director.Set" );
               break;
            }
            // Reached for any enum value without a case, including a number cast to the enum that
            // matches no named member. For such a number, ToString gives its digits, so the
            // message shows the number instead of a name.
            default:
            {
               throw new Exception ( "Error: Unable to find Texture '" + pStageTypeEnum.ToString () + "'" );
            }
         }

         // Reached only through one of the cases, so the returned texture always comes from a
         // successful Load call and is never the initial null.
         return pTexture2D;
      }
   }
}
