using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Factory;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Data.Xml;
using Xunit;

namespace VELRALIX.DerpOfDuty.Tests
{
	/// <summary>
	/// Feeds CModelFactory.LoadLevel a level built in code: LoadLevel loads Content/Xml/&lt;name&gt;.xnb,
	/// so a one-object XNB is written whose reader (registered by name with MonoGame) hands back
	/// s_pCLevelXml.
	/// </summary>
	public class LevelLoaderTests
	{
		private const string c_sReaderName = "VELRALIX.DerpOfDuty.Tests.LevelXmlReader";
		private static CLevelXml s_pCLevelXml;

		private class CLevelXmlReader : ContentTypeReader<CLevelXml>
		{
			protected override CLevelXml Read(ContentReader pContentReader, CLevelXml pExisting)
			{
				return s_pCLevelXml;
			}
		}

		static LevelLoaderTests()
		{
			string sPath = Path.Combine(AppContext.BaseDirectory, "Content", "Xml", "Tests.Level.xnb");
			Directory.CreateDirectory(Path.GetDirectoryName(sPath));
			MemoryStream pStream = new MemoryStream();
			BinaryWriter pWriter = new BinaryWriter(pStream);
			pWriter.Write("XNBd".ToCharArray());
			pWriter.Write(new byte[] { 5, 0 });
			pWriter.Write(0);
			pWriter.Write7BitEncodedInt(1);
			pWriter.Write(c_sReaderName);
			pWriter.Write(0);
			pWriter.Write7BitEncodedInt(0);
			pWriter.Write7BitEncodedInt(1);
			pWriter.Seek(6, SeekOrigin.Begin);
			pWriter.Write((int)pStream.Length);
			File.WriteAllBytes(sPath, pStream.ToArray());
		}

		private static CLocationXml Location(int iOID, float fX, float fY)
		{
			return new CLocationXml() { m_iOID = iOID, m_vecPosition = new Vector2(fX, fY) };
		}

		// Map 1: locations 10, 20 and 30 joined 10-20 and 20-30, actor 500 on location 10.
		// Map 2: another location 20.
		private static CLevel Load(params int[] iItemActorOIDs)
		{
			CMapXml pCMap1 = new CMapXml() { m_iOID = 1 };
			pCMap1.m_pCLocationXmlList.AddRange(new[] { Location(10, 640, 360), Location(20, 700, 400), Location(30, 0, 0) });
			pCMap1.m_pCLocationXmlList[0].m_pCStageXmlList.Add(new CStageXml() { m_pCActorXmlList = new List<CActorXml>() { new CActorXml() { m_iOID = 500 } } });
			pCMap1.m_pCConnectionXmlList.Add(new CConnectionXml() { m_iOID1 = 10, m_iOID2 = 20 });
			pCMap1.m_pCConnectionXmlList.Add(new CConnectionXml() { m_iOID1 = 20, m_iOID2 = 30 });
			CMapXml pCMap2 = new CMapXml() { m_iOID = 2 };
			pCMap2.m_pCLocationXmlList.Add(Location(20, 640, 360));
			s_pCLevelXml = new CLevelXml();
			s_pCLevelXml.m_pCMapXmlList.AddRange(new[] { pCMap1, pCMap2 });
			foreach (int iOID in iItemActorOIDs)
			{
				s_pCLevelXml.m_pCItemXmlList.Add(new CItemXml() { m_iActorOID = iOID });
			}

			using (Game pGame = new Game())
			{
				// Registered per load: disposing a Game clears MonoGame's reader creators.
				ContentTypeReaderManager.AddTypeCreator(c_sReaderName, () => new CLevelXmlReader());
				CModelFactory.GetInstance().LoadLevel(pGame, "Tests.Level");
			}
			return CModelLocator.GetLevel();
		}

		// The first map is selected and the player stands on its location 20; stored positions are
		// taken relative to (640, 360); each connection joins both locations to each other.
		[Fact]
		public void LoadBuildsStartingMap()
		{
			CLevel pCLevel = Load();
			CMap pCMap = pCLevel.MapList[0];
			CLocation pCStart = pCLevel.GetPlayer().Location;

			Assert.Same(pCMap, pCLevel.SelectedMap);
			Assert.Same(pCMap.FindLocationByOID(20), pCStart);
			Assert.Equal(new Vector2(60, 40), pCStart.Position);
			Assert.Equal(new[] { pCMap.FindLocationByOID(10), pCMap.FindLocationByOID(30) }, pCStart.ConnectedLocationList);
			Assert.Equal(new[] { pCStart }, pCMap.FindLocationByOID(10).ConnectedLocationList);
		}

		// An item takes the actor with its OID; an OID that names no actor stops the load.
		[Fact]
		public void ItemNeedsExistingActor()
		{
			Assert.Equal(500, Load(500).ItemList[0].Actor.OID);
			Assert.Throws<Exception>(() => Load(501));
		}

		// A cloned actor keeps both its images: the one the stage draws and the one the inventory
		// shows.
		[Fact]
		public void CloneKeepsBothImages()
		{
			CActor pCActor = new CActor() { Image = new CImage(), InventoryImage = new CImage() };
			CActor pCClone = pCActor.Clone(pCActor);
			Assert.Same(pCActor.Image, pCClone.Image);
			Assert.Same(pCActor.InventoryImage, pCClone.InventoryImage);
		}

		// Both big heads of a loaded level start where CBigHead.Reset puts them, off screen.
		[Fact]
		public void LoadPutsBothBigHeadsAtResetPlace()
		{
			foreach (CBigHead pCBigHead in Load().GetBigHeadList())
			{
				Assert.Equal(new Vector2(640, 760), pCBigHead.Position);
			}
			Assert.Equal(2, CModelLocator.GetLevel().GetBigHeadList().Count);
		}
	}
}
