/*
 * Holds a text message with an integer style and a screen position, and has no behaviour of its
 * own.
 */
using System.Text;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CMessage
    {
        #region Variables
        private int m_iStyle = 0;
        private Vector2 m_vecPosition = new Vector2();
        private StringBuilder m_sbText = new StringBuilder();
        #endregion Variables

        #region Constructors
        // Constructor for constructing a message entity.
        public CMessage()
        { }
        #endregion Constructors

        #region Properties
        public int Style
        {
            get { return m_iStyle; }
            set { m_iStyle = value; }
        }
        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }
        public StringBuilder sbText
        {
            get { return m_sbText; }
            // The setter replaces the builder, so a reference taken earlier keeps the old text.
            set { m_sbText = value; }
        }
        #endregion Properties
    }
}
