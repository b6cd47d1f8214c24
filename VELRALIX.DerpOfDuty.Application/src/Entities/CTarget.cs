/*
 * Represents a moving hit target built from a CImage. It copies the image's identity and sprite
 * sheet and keeps the same collision circle list object. Each constructor sets the per-update
 * movement vector, either random with unit length or given by the caller. Update moves the target
 * by that vector and, once IsDead is set, fades its alpha. Intersects tests a point against the
 * image's circles, with each radius scaled by Scale.
 */
using System;
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
	public class CTarget
	{
        private int                 m_iOID;
        public SpriteSheetEnum      m_pSpriteSheetEnum;
        private string              m_sName;
        private string              m_sFileName;
        private CImage              m_pCImage;
        private bool                m_bIsDead;
	    private KegColorEnum 	    m_pKegColorEnum;

        private int                 m_iQuantity;

        /// <summary>
        /// Taken from the image in each constructor, so it is the same List object as
        /// pCImage.CircleList and changes through either reference are seen by both.
        /// </summary>
        private List<CCircle> m_pCCircleList = new List<CCircle>();
        private Vector2 m_vecPosition = new Vector2();
        private Vector2 m_vecMovement = new Vector2();

        private float m_fUniformTargetWidth;
        private float m_fUniformTargetHeight;
        /// <summary>
        /// Scale and alpha default to 1. Only the constructor that takes uniform dimensions sets a
        /// different scale.
        /// </summary>
        private float m_fScale = 1;

        private float m_fAlpha = 1;
        
        /// <summary>
        /// Only this constructor sets keg color and quantity. The others leave them at their
        /// default values.
        /// </summary>
        public CTarget(CImage pCImage, Vector2 vecPosition, KegColorEnum pKegColorEnum, int iQuantity)
		{
			m_pKegColorEnum = pKegColorEnum;
            m_iQuantity = iQuantity;
            m_iOID = pCImage.OID;
            m_sName = pCImage.Name;
            m_sFileName = pCImage.FileName;

            m_pSpriteSheetEnum = pCImage.SpriteSheet;
            m_pCCircleList = pCImage.CircleList;
            m_pCImage = pCImage;
            // Each axis gets a random value between -1 and 1, and the vector is then normalized to
            // length 1, so targets move at one unit per update in a random direction. A zero
            // vector cannot be normalized and is left as it is, so that target stays still.
            m_vecMovement.X = CRandomUtility.RandomBetween(-1, 1);
            m_vecMovement.Y = CRandomUtility.RandomBetween(-1, 1);

            if (m_vecMovement.Length() > 0)
            {
                m_vecMovement.Normalize();
            }
            m_vecPosition = vecPosition;
		}

        /// <summary>
        /// Takes the movement as given, without normalizing, so its length is the speed per update.
        /// </summary>
        public CTarget(CImage pCImage, Vector2 vecPosition, Vector2 vecMovement, float fUniformTargetWidth,
                       float fUniformTargetHeight, float fUniformTargetScale)
        {
            m_iOID = pCImage.OID;
            m_sName = pCImage.Name;
            m_sFileName = pCImage.FileName;

            m_pSpriteSheetEnum = pCImage.SpriteSheet;
            m_pCCircleList = pCImage.CircleList;
            m_pCImage = pCImage;
            m_vecMovement = vecMovement;

            m_fUniformTargetWidth = fUniformTargetWidth;
            m_fUniformTargetHeight = fUniformTargetHeight;
            m_fScale = fUniformTargetScale;

            m_vecPosition = vecPosition;
        }

        public CTarget(CImage pCImage, Vector2 vecPosition)
        {
            m_iOID = pCImage.OID;
            m_sName = pCImage.Name;
            m_sFileName = pCImage.FileName;

            m_pSpriteSheetEnum = pCImage.SpriteSheet;
            m_pCCircleList = pCImage.CircleList;
            m_pCImage = pCImage;
            m_vecMovement.X = CRandomUtility.RandomBetween(-1, 1);
            m_vecMovement.Y = CRandomUtility.RandomBetween(-1, 1);
            if (m_vecMovement.Length() > 0)
            {
                m_vecMovement.Normalize();
            }
            m_vecPosition = vecPosition;
        }

        #region  Setters/Getters

        public int OID
        {
            get { return m_iOID; }
            set { m_iOID = value; }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string FileName
        {
            get { return m_sFileName; }
            set { m_sFileName = value; }
        }

        public SpriteSheetEnum SpriteSheet
        {
            get { return m_pSpriteSheetEnum; }
            set { m_pSpriteSheetEnum = value; }
        }

        public List<CCircle> CircleList
        {
            get { return m_pCCircleList; }
            set { m_pCCircleList = value; }
        }

        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }

        public CImage Image
        {
            get { return m_pCImage; }
            set { m_pCImage = value; }
        }

        public bool IsDead
        {
            get { return m_bIsDead; }
            set { m_bIsDead = value; }
        }

        public int Quantity
        {
            get { return m_iQuantity; }
            set { m_iQuantity = value; }
        }

		public KegColorEnum KegColorEnum
		{
			get { return m_pKegColorEnum; }
			set { m_pKegColorEnum = value; }
		}

        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }

        public float Alpha
        {
            get { return m_fAlpha; }
            set { m_fAlpha = value; }
        }

        #endregion

        /// <summary>
        /// The point is passed to CVectorUtility.BoundingCircle as a circle of radius 1. Each
        /// circle's radius is multiplied by Scale and truncated to int: radius 10 at scale 0.75
        /// gives 7. The circles come from the Image property, so replacing Image changes what is
        /// tested even though CircleList still holds the old list. With no image this returns
        /// false.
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

        /// <summary>
        /// Movement is applied once per call and is not scaled by elapsed time, so speed depends on
        /// how often Update runs.
        /// </summary>
        public void Update(GameTime pGameTime)
        {
            m_vecPosition += m_vecMovement;

            if (m_bIsDead)
            {
                // Removes one fifteenth per update, so alpha falls from 1 to about 0 in 15
                // updates. It is not clamped, so further updates take it below zero.
                m_fAlpha -= 0.0666667f;
            }
        }
    }
}
