/*
 * Moves an animated object steadily to the right across the screen. Initialize places it hidden at
 * (530, 290) on frame 1. Each Update then moves it 3 units right and advances its frame in a loop
 * from 1 to 8.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Data.Xml;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CSheep
    {
        #region Variables
        private Vector2 m_vecPosition = new Vector2();
        private float m_fVelocity = 0;
        /// <summary>
        /// The frame stays 0 until Initialize sets it to 1.
        /// </summary>
        private int m_iFrame = 0;
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;
        private bool m_bVisible = false;
        #endregion Variables

        #region Constructors
        public CSheep()
        { }
        #endregion Constructors

        #region Properties
        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }
        public float Velocity
        {
            get { return m_fVelocity; }
            set { m_fVelocity = value; }
        }
        #endregion Properties

        #region Public Methods
        // This method initializes the object.
        public void Initialize()
        {
            m_vecPosition.X = 530;
            m_vecPosition.Y = 290;
            m_iFrame = 1;
            m_fVelocity = 0;
            m_bVisible = false;
            m_pElapsedTime = TimeSpan.Zero;
        }
        // This method returns the current animation frame.
        public int GetFrame()
        {
            return m_iFrame;
        }
        // This method updates the object.
        public void Update(GameTime pGameTime)
        {
            m_pElapsedTime += pGameTime.ElapsedGameTime;
            // Movement is a fixed 3 units per call, independent of elapsed time, so the speed
            // follows the update rate: at 60 updates per second it covers 180 units per second.
            m_vecPosition.X += 3;
            // The frame advances once the accumulated time passes 75 ms, and any remainder is
            // discarded because the accumulator resets to zero.
            if (m_pElapsedTime > TimeSpan.FromMilliseconds(75))
            {
                m_iFrame ++;
                if (m_iFrame > 8)
                {
                    m_iFrame = 1;
                }
                m_pElapsedTime = TimeSpan.Zero;
            }
        }
        #endregion Public Methods
    }
}
