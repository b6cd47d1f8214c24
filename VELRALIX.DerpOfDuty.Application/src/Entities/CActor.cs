/*
 * Describes a placeable scene object: its identity, position and offset, scale, rotation and draw
 * order, its two images, and flags for visibility, inventory and combining. Hit testing goes
 * through the circles of its Image and uses each circle's transformed position. Those positions
 * must therefore be recalculated for the actor's current placement before Intersects is called.
 * Clone builds a field-by-field copy of a given actor that shares that actor's images.
 */
using Microsoft.Xna.Framework;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CActor
    {
        #region Variables
        private int m_iOID;
        private string m_sName;
        private Vector2 m_vecPosition = new Vector2();
        private Vector2 m_vecOffset = new Vector2();
        /// <summary>
        /// Scale defaults to 1, while Visible and Enabled start false, so a new actor is hidden and
        /// disabled until set.
        /// </summary>
        private float m_fScale = 1;
        private bool m_bVisible = false;
        private bool m_bEnabled = false;
        private bool m_bRandomAlpha = false;
        private CImage m_pCImage = null;
        private CImage m_pCInventoryImage = null;
        private int m_iDrawOrder = 0;
        private float m_fAngle = 0f;
        private bool m_bIsViewableAsInventory = false;
        private bool m_bIsPerson = false;
        /// <summary>
        /// Null means no combine group has been set.
        /// </summary>
        private int? m_iCombineGroup = null;
        private bool m_bIsCombineResult = false;        
        #endregion Variables

        #region Constructors
        public CActor( )
        { }
        #endregion Constructors

        #region Properties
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
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }
        public bool RandomAlpha
        {
            get { return m_bRandomAlpha; }
            set { m_bRandomAlpha = value; }
        }
        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }
        public Vector2 Offset
        {
            get { return m_vecOffset; }
            set { m_vecOffset = value; }
        }
        public CImage Image
        {
            get { return m_pCImage; }
            set { m_pCImage = value; }
        }
        public CImage InventoryImage
        {
            get { return m_pCInventoryImage; }
            set { m_pCInventoryImage = value; }
        }
        public int DrawOrder
        {
            get { return m_iDrawOrder; }
            set { m_iDrawOrder = value; }
        }
        public float Angle
        {
            get { return m_fAngle; }
            set { m_fAngle = value; }
         }
        public bool IsViewableAsInventory
        {
            get { return m_bIsViewableAsInventory; }
            set { m_bIsViewableAsInventory = value; }
        }
        public bool IsPerson
        {
            get { return m_bIsPerson; }
            set { m_bIsPerson = value; }
        }
        public int? CombineGroup
        {
            get { return m_iCombineGroup; }
            set { m_iCombineGroup = value; }
        }
        public bool IsCombineResult
        {
            get { return m_bIsCombineResult; }
            set { m_bIsCombineResult = value; }
        }
        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }
        #endregion Properties

        #region Public Methods
        // This method initializes the object.
        public void Initialize()
        {}
        public bool Intersects(Vector2 vecPosition)
        {
            // An actor with no Image can never be hit. Otherwise the point is treated as a circle
            // of radius 1 and tested against each of the image's circles in turn, and the first
            // overlap returns true.
            if (m_pCImage != null)
            {
                foreach (CCircle pCCircle in m_pCImage.CircleList)
                {
                    if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), pCCircle.GetRadius(), vecPosition, 1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public bool Intersects(Vector2 vecPosition, float fScale)
        {
            if (m_pCImage != null)
            {
                foreach (CCircle pCCircle in m_pCImage.CircleList)
                {
                    // The radius is scaled and then truncated to int: radius 10 at scale 0.55
                    // gives 5, and radius 1 at scale 0.5 gives 0. The transformed positions are
                    // not rescaled here.
                    if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), (int)(pCCircle.GetRadius() * fScale), vecPosition, 1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        // clones the actor
        public CActor Clone(CActor pCActor)
        {
            // Copies from pCActor, not from this instance. Vectors are value types, so the copy
            // gets its own position and offset. Image and InventoryImage are shared references, so
            // changes to those images affect both actors.
            CActor pClonedActor = new CActor();
            pClonedActor.OID = pCActor.OID;
            pClonedActor.Name = pCActor.Name;
            pClonedActor.Visible = pCActor.Visible;
            pClonedActor.Enabled = pCActor.Enabled;
            pClonedActor.RandomAlpha = pCActor.RandomAlpha;
            pClonedActor.m_vecPosition = new Vector2() { X= pCActor.m_vecPosition.X, Y = pCActor.m_vecPosition.Y};
            pClonedActor.m_vecOffset = new Vector2() { X = pCActor.m_vecOffset.X, Y = pCActor.m_vecOffset.Y };
            pClonedActor.Image = pCActor.Image;
            pClonedActor.InventoryImage = pCActor.InventoryImage;
            pClonedActor.DrawOrder = pCActor.m_iDrawOrder;
            pClonedActor.Angle = pCActor.Angle;
            pClonedActor.IsViewableAsInventory = pCActor.IsViewableAsInventory;
            pClonedActor.IsPerson = pCActor.IsPerson;
            pClonedActor.CombineGroup = pCActor.CombineGroup;
            pClonedActor.IsCombineResult = pCActor.IsCombineResult;
            pClonedActor.Scale = pCActor.Scale;
            return pClonedActor;
        }
        #endregion Public Methods
    }
}
