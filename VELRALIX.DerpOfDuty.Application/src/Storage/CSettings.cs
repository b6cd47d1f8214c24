namespace VELRALIX.DerpOfDuty.Application.Storage
{
    /// <summary>
    /// Stores settings; persists.
    /// </summary>
    public class CSettings
    {
        #region Data

        /// <summary>
        /// Filename.
        /// </summary>
        const string m_sFilename = "Settings.xml";

        /// <summary>
        /// Stores effects volume.
        /// </summary>
        private int m_iEffectsVolume;

        /// <summary>
        /// Stores voice over volume.
        /// </summary>
        private int m_iVoiceOverVolume;

        /// <summary>
        /// Stores thrust control.
        /// </summary>
        private int m_iThrustControl;

        /// <summary>
        /// Stores debug information.
        /// </summary>
        private bool m_bDebugInformation;

        #endregion


        #region Properties

        public int EffectsVolume
        {
            get { return m_iEffectsVolume; }
            set { m_iEffectsVolume = value; }
        }

        public int VoiceOverVolume
        {
            get { return m_iVoiceOverVolume; }
            set { m_iVoiceOverVolume = value; }
        }

        public int ThrustControl
        {
            get { return m_iThrustControl; }
            set { m_iThrustControl = value; }
        }

        public bool DebugInformation
        {
            get { return m_bDebugInformation; }
            set { m_bDebugInformation = value; }
        }

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Constructor. Initializes settings.
        /// </summary>
        public CSettings()
        {
            // Effects start at 100 while voice-over starts at 1, so the two volumes are evidently
            // not on the same scale by default.
            m_iEffectsVolume = 100;
            m_iVoiceOverVolume = 1;
            m_iThrustControl = 0;
            m_bDebugInformation = false;    // Default off.
        }

        #endregion
    }
}
