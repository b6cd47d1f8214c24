/*
 * A horizontally moving sprite. Each Update shifts the position by Velocity and, every 100 ms,
 * steps a five-frame animation forward for positive velocity and backward otherwise. It may own a
 * CBeer, which Initialize hands a reference to this robot and which Update advances on each call.
 * Hit tests reuse the image's circles, with radii scaled by Scale.
 */
using System;
using VELRALIX.Utilities;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CRobot
    {
        // Attributes
        float m_fVelocity;
        bool m_bVisible;
        bool m_bIsDead;

        CImage m_pCImage = null;
        Vector2 m_vecPosition = new Vector2();
        /// <summary>
        /// Half size by default; used to shrink circle radii in Intersects.
        /// </summary>
        float m_fScale = 0.5f;

        int m_iFrame = 1;
        TimeSpan m_pElapsedTime = TimeSpan.Zero;

        CBeer m_pCBeer;

        public CRobot(CImage pCImage, Vector2 vecPosition, float fVelocity, CBeer pCBeer)
	    {
            m_iFrame = 1;

            m_fVelocity = fVelocity;
            // Robots start hidden until Visible is set.
            m_bVisible = false;

            m_vecPosition = vecPosition;
            m_pCImage = pCImage;

            m_pCBeer = pCBeer;
	    }

        public void Initialize()
        {
            if (m_pCBeer != null)
            {
                m_pCBeer.Initialize(this);
            }
        }

        /// <summary>
        /// Radii are multiplied by Scale and truncated to int: radius 30 at scale 0.5 gives 15, and
        /// radius 5 gives 2. Returns false when there is no image.
        /// </summary>
        public bool Intersects(Vector2 vecPosition)
        {
            if (m_pCImage != null)
            {
                foreach (CCircle pCircle in m_pCImage.CircleList)
                {
                    if (CVectorUtility.BoundingCircle(pCircle.GetTransformedPosition(), (int)(pCircle.GetRadius() * m_fScale), vecPosition, 1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        public int GetFrame()
        {
            return m_iFrame;
        }
        public CBeer GetBeer()
        {
            return m_pCBeer;
        }

        #region properties
        public Vector2 Position
        {
            set { m_vecPosition = value; }
            get { return m_vecPosition; }
        }
        public bool Visible
        {
            set { m_bVisible = value; }
            get { return m_bVisible; }
        }
        public bool IsDead
        {
            set { m_bIsDead = value; }
            get { return m_bIsDead; }
        }
        public float Velocity
        {
            set { m_fVelocity = value; }
            get { return m_fVelocity; }
        }
        public float Scale
        {
            set { m_fScale = value; }
            get { return m_fScale; }
        }
        #endregion

        #region update methods
        public void Update(GameTime pGameTime)
        {
            // Velocity is added per call rather than per elapsed time, so the speed depends on how
            // often Update runs.
            m_vecPosition.X += m_fVelocity;

            if (m_pCBeer != null)
            {
                m_pCBeer.Update(pGameTime);
            }

            // Elapsed time.
            m_pElapsedTime += pGameTime.ElapsedGameTime;



            if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
            {
                // Zero velocity takes the backward branch. Forward wraps from 5 to 1, and backward
                // wraps from 1 to 5.
                if (m_fVelocity > 0)
                {
                    m_iFrame++;
                    if (m_iFrame > 5)
                    {
                        m_iFrame = 1;
                    }
                }
                else
                {
                    m_iFrame--;
                    if (m_iFrame < 1)
                    {
                        m_iFrame = 5;
                    }
                }
                // Reset elapsed time.
                m_pElapsedTime = TimeSpan.Zero;
            }
        }
        #endregion
    }
}
