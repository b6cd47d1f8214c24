/*
 * Drives a companion ball that rolls horizontally toward its player. Update adds the frame's
 * elapsed time and, while movement is unlocked, steps a four-frame animation every 100 ms and
 * raises a footstep flag on frames 1 and 3. It moves the ball 2 units per call toward the player's
 * X and turns the rotation one degree in the direction of travel. Once the ball is near, the
 * animation is run on until it rests on frame 1 or 3. Callers read the frame, direction and sound
 * flags through the getters after each Update.
 */
using System;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CHamsterBall
    {
        private CPlayer                 m_pCPlayer;
        private int                     m_iOID;
        private int                     m_iFrame;
        private Vector2                 m_vecPosition;
        private float                   m_fRotation;

        private bool                    m_bFootstepSound;
        private bool                    m_bLadderSound;
        private bool                    m_bVisible;
        /// <summary>
        /// Starts locked, so Update only adds elapsed time until this is set to false. That time
        /// keeps adding up while locked, so the first frame after unlocking can advance at once.
        /// </summary>
        private bool                    m_bIsMovementLocked = true;

        /// <summary>
        /// Initialized to Right here and never changed by this class.
        /// </summary>
        private DirectionType           m_enumDirection = DirectionType.Right;
        private TimeSpan                m_pElapsedTime  = TimeSpan.Zero;

        public CHamsterBall(CPlayer pCPlayer)
        {
            m_pCPlayer      = pCPlayer;
            m_iFrame        = 1;
        }

        public void Initialize()
        {
        }

        #region  Setters/Getters

        public int OID
        {
            get { return m_iOID; }
            set { m_iOID = value; }
        }

        public bool IsMovementLocked
        {
            get { return m_bIsMovementLocked; }
            set { m_bIsMovementLocked = value; }
        }

        public CPlayer Player
        {
            get { return m_pCPlayer; }
            set { m_pCPlayer = value; }
        }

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

        public float Rotation
        {
            get { return m_fRotation; }
            set { m_fRotation = value; }
        }

        public DirectionType GetDirection()
        {
            return m_enumDirection;
        }

        public int GetAnimationFrame()
        {
            return m_iFrame;
        }

        public bool GetFootstepSound()
        {
            return m_bFootstepSound;
        }

        public bool GetLadderSound()
        {
            return m_bLadderSound;
        }

        #endregion

        /// <summary>
        /// Elapsed time is added on every call, even when locked, and is reset to zero only when a
        /// frame advances.
        /// </summary>
        public void Update(GameTime pGameTime)
        {
            m_pElapsedTime += pGameTime.ElapsedGameTime;

            if (m_bIsMovementLocked == false)
            {
                // Cleared on each unlocked update, so each flag is true for at most the one Update
                // that set it.
                m_bFootstepSound = false;
                m_bLadderSound = false;

                // The ball follows only while the distance returned by
                // CVectorUtility.CalculateDistance is above 200 and the X coordinates differ. Only
                // X moves, so any Y offset between the two is never closed by this code.
                if (CVectorUtility.CalculateDistance(m_pCPlayer.GetPosition(), m_vecPosition) > 200 && m_vecPosition.X - m_pCPlayer.GetPosition().X != 0)
                {
                    if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
                    {
                        // The footstep is checked against the frame before it advances, so the
                        // flag is raised on the steps 1→2 and 3→4.
                        if (m_iFrame == 1 || m_iFrame == 3)
                        {
                            m_bFootstepSound = true;
                        }

                        ++m_iFrame;

                        if (m_iFrame > 4)
                        {
                            m_iFrame = 1;
                        }

                        m_pElapsedTime = TimeSpan.Zero;
                    }

                    if (m_vecPosition.X < m_pCPlayer.GetPosition().X)
                    {
                        m_vecPosition.X += 2;

                        // Stops an overshoot: at X 499 with the player at 500, +2 gives 501, which
                        // is then set to 500.
                        if (m_vecPosition.X > m_pCPlayer.GetPosition().X)
                        {
                            m_vecPosition.X = m_pCPlayer.GetPosition().X;
                        }
                        
                        m_fRotation++;

                        // Keeps degrees in 0 to 359 while rolling right: 359 becomes 360 and is
                        // then set to 0.
                        if (m_fRotation >= 360)
                        {
                            m_fRotation = 0;
                        }
                        return;
                    }
                    else
                    {
                        m_vecPosition.X -= 2;

                        if (m_vecPosition.X < m_pCPlayer.GetPosition().X)
                        {
                            m_vecPosition.X = m_pCPlayer.GetPosition().X;
                        }

                        m_fRotation--;

                        // Rolling left wraps the other way: 1 becomes 0 and is then set to 360.
                        if (m_fRotation <= 0)
                        {
                            m_fRotation = 360;
                        }

                        return;
                    }
                }
                else if (m_iFrame != 1 &&
                         m_iFrame != 3 &&
                         m_pElapsedTime > TimeSpan.FromMilliseconds(100))
                {
                    ++m_iFrame;

                    if (m_iFrame > 4)
                    {
                        m_iFrame = 1;
                    }

                    m_pElapsedTime = TimeSpan.Zero;
                }
            }
        }
    }
}
