using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace VELRALIX.DerpOfDuty.Views.Audio
{
	/// <summary>
	/// Holds the XACT engine, wave bank and sound bank of the game's music and hands out their
	/// cues and categories. The game registers it in Services, where CAudioRenderer finds it.
	/// </summary>
	public class CAudioComponent
	{
		#region Variables
		private Game			m_pGame;
		private AudioEngine		m_pAudioEngine;
		private WaveBank		m_pWaveBank;
		private SoundBank		m_pSoundBank;
		#endregion

		#region Initialize
		public CAudioComponent(Game pGame)
		{
			m_pGame = pGame;
		}

		/// <summary>
		/// Loads the XACT files from the Audio folder under the game's content root. The paths
		/// stay relative: MonoGame opens them from the executable's folder.
		/// </summary>
		public void Initialize()
		{
			String sAudioFolder = Path.Combine(m_pGame.Content.RootDirectory, "Audio");

			m_pAudioEngine = new AudioEngine(Path.Combine(sAudioFolder, "DerpOfDuty.xgs"));
			// The wave bank registers itself with the engine; the sound bank finds its waves there.
			m_pWaveBank = new WaveBank(m_pAudioEngine, Path.Combine(sAudioFolder, "DerpOfDuty.xwb"));
			m_pSoundBank = new SoundBank(m_pAudioEngine, Path.Combine(sAudioFolder, "DerpOfDuty.xsb"));
		}
		#endregion

		#region Methods
		/// <summary>
		/// A new cue on each call.
		/// </summary>
		public Cue GetCue(String sName)
		{
			return m_pSoundBank.GetCue(sName);
		}

		public AudioCategory GetAudioCategory(String sName)
		{
			return m_pAudioEngine.GetCategory(sName);
		}
		#endregion
	}
}
