/*
 * Holds the player's state and moves the avatar between CLocation nodes one step per update.
 * SetPlayersDestination records the current location as source, picks a facing and sheep mount
 * state from the heading, and clears Location. Update then advances the walk animation and calls
 * CalculatePosition, which steps along the straight segment until the destination is reached and
 * becomes the new Location. IsAtDestination and ReverseDirection read and change that same source,
 * destination and offset state mid-walk, while the remaining values are stored for other code to
 * read and write.
 */
using System;

using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CPlayer
    {
        // Attributes
        int m_iOID;
        string m_sName;
        int m_iMoney = 0;
        private float m_fMaxExperience = 100.0f;
        float m_fExperience = 0.0f;
        float m_fBankedExperience = 25.0f;
        /// <summary>
        /// Animation frame in the range 1 to 4; Update cycles it, and the idle branch parks it on 1
        /// or 3.
        /// </summary>
        int m_iFrame = 1;
        float m_fRotation = 0.0f;

        bool m_bIsMovementLocked = true;
        bool m_bIsAvatarVisible = true;

        bool m_bFootstepSound = false;
        bool m_bLadderSound = false;
        bool m_bTrialIsOver = false;
        bool m_bMountedSheep = false;
        bool m_bEnableSheep = false;
        bool m_bFlipSheep = false;

        /// <summary>
        /// Created with the player and initialized in Initialize; Update drives its animation while
        /// walking horizontally, or while mounted and idle.
        /// </summary>
        CSheep m_pCSheep = new CSheep();
        DirectionType m_enumDirection = DirectionType.Right;

        CHamsterBall m_pCHamsterBall = null;

        Vector2 m_vecPosition = Vector2.Zero;
        Vector2 m_vecSheepPosition = Vector2.Zero;
        Vector2 m_vecAdjustment = Vector2.Zero;
        Vector2 m_vecMousePosition = new Vector2();

        CLocation m_pCLocation = null;
        /// <summary>
        /// Where the sheep stands; the Location setter seeds it on the first assignment, and
        /// dismounting moves it to the player's location.
        /// </summary>
        CLocation m_pCSheepLocation = null;
        /// <summary>
        /// Filled by SetPlayersDestination and cleared by CalculatePosition on arrival; a null
        /// destination is what IsAtDestination treats as arrived.
        /// </summary>
        CLocation m_pCSourceLocation = null;
        CLocation m_pCDestinationLocation = null;

        /// <summary>
        /// Distance already covered from the source along the current segment, in the same units as
        /// the positions.
        /// </summary>
        float m_fMovementOffset = 0.0f;

        float m_fCubeVanScale = 1.0f;
        bool m_bIsCubeVanVisible = false;
        bool m_bIsBusVisible = false;
        Vector2 m_vecCubeVanPosition = new Vector2();
        Vector2 m_vecBusPosition = new Vector2();
        float m_fCubeVanAngle = 0.0f;
        float m_fBusAngle = 0.0f;

        /// <summary>
        /// Ten states read and written through 1-based indices by GetSuspectState and
        /// SetSuspectState; Initialize sets all of them to Dead.
        /// </summary>
        SuspectStateEnum[] m_pSuspectStateEnumArray = new SuspectStateEnum[10];

        float m_fScore = 0.0f;
        int m_iKingsWins = 0;
        int m_iTrucksWins = 0;

        /// <summary>
        /// Accumulates time between animation steps; it is reset only when a walking or vertical
        /// frame advances, so it keeps growing while idle and the first step of the next move can
        /// come at once.
        /// </summary>
        TimeSpan m_pElapsedTime = TimeSpan.Zero;

        
        public CPlayer()
        {
            m_iFrame = 1;
        }

        /// <summary>
        /// Sets every suspect state to Dead; before this runs, the array holds the enum's default
        /// value.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < 10; i++)
            {
                m_pSuspectStateEnumArray[i] = SuspectStateEnum.Dead;
            }
            m_pCSheep.Initialize();
        }

        #region properties
        public Vector2 MousePosition
        {
            get { return m_vecMousePosition; }
            set { m_vecMousePosition = value; }
        }
        public float CubeVanScale
        {
            get { return m_fCubeVanScale; }
            set { m_fCubeVanScale = value; }
        }
        public Vector2 CubeVanPosition
        {
            get { return m_vecCubeVanPosition; }
            set { m_vecCubeVanPosition = value; }
        }
        public Vector2 BusPosition
        {
            get { return m_vecBusPosition; }
            set { m_vecBusPosition = value; }
        }
        public bool IsAvatarVisible
        {
            get { return m_bIsAvatarVisible; }
            set { m_bIsAvatarVisible = value; }
        }
        public bool IsCubeVanVisible
        {
            get { return m_bIsCubeVanVisible; }
            set { m_bIsCubeVanVisible = value; }
        }
        public bool IsBusVisible
        {
            get { return m_bIsBusVisible; }
            set { m_bIsBusVisible = value; }
        }
        public float CubeVanAngle
        {
            get { return m_fCubeVanAngle; }
            set { m_fCubeVanAngle = value; }
        }
        public float BusAngle
        {
            get { return m_fBusAngle; }
            set { m_fBusAngle = value; }
        }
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
        public int Money
        {
            get { return m_iMoney; }
            set { m_iMoney = value; }
        }
        public bool IsMovementLocked
        {
            get { return m_bIsMovementLocked; }
            set { m_bIsMovementLocked = value; }
        }
        public bool MountedSheep
        {
            get { return m_bMountedSheep; }
            set { m_bMountedSheep = value; }
        }
        public bool EnableSheep
        {
            get { return m_bEnableSheep; }
            set { m_bEnableSheep = value; }
        }
        public bool FlipSheep
        {
            get { return m_bFlipSheep; }
            set { m_bFlipSheep = value; }
        }
        public float Experience
        {
            get { return m_fExperience; }
            set { m_fExperience = value; }
        }
        public float MaxExperience
        {
            get { return m_fMaxExperience; }
            set { m_fMaxExperience = value; }
        }
        public float Score
        {
            get { return m_fScore; }
            set { m_fScore = value; }
        }
        public int KingsWins
        {
            get { return m_iKingsWins; }
            set { m_iKingsWins = value; }
        }
        public int TrucksWins
        {
            get { return m_iTrucksWins; }
            set { m_iTrucksWins = value; }
        }
        public float BankedExperience
        {
            get { return m_fBankedExperience; }
            set { m_fBankedExperience = value; }
        }
        public CLocation Location
        {
            // The first assignment made while SheepLocation is still null also becomes the sheep's
            // location, so the sheep starts where the player is first placed.
            set { m_pCLocation = value; if (m_pCSheepLocation == null) {m_pCSheepLocation = m_pCLocation;} }
            get { return m_pCLocation; }
        }
        public CLocation SheepLocation
        {
            set { m_pCSheepLocation = value; }
            get { return m_pCSheepLocation; }
        }
        public CHamsterBall HamsterBall
        {
            set { m_pCHamsterBall = value; }
            get { return m_pCHamsterBall; }
        }
        public CLocation SourceLocation
        {
            set { m_pCSourceLocation = value; }
            get { return m_pCSourceLocation; }
        }
        public CLocation DestinationLocation
        {
            set { m_pCDestinationLocation = value; }
            get { return m_pCDestinationLocation; }
        }
        public float MovementOffset
        {
            set { m_fMovementOffset = value; }
            get { return m_fMovementOffset; }
        }
        public float Rotation
        {
            set { m_fRotation = value; }
            get { return m_fRotation; }
        }
        public bool TrialIsOver
        {
            set { m_bTrialIsOver = value; }
            get { return m_bTrialIsOver; }
        }
        #endregion

        #region accessor methods
        public CSheep GetSheep()
        {
            return m_pCSheep;
        }
        public Vector2 GetPosition()
        {
            return m_vecPosition;
        }
        public Vector2 GetSheepPosition()
        {
            return m_vecSheepPosition;
        }
        public DirectionType GetDirection()
        {
            return m_enumDirection;
        }
        public int GetAnimationFrame()
        {
            return m_iFrame;
        }
        /// <summary>
        /// iIndex is 1-based: 1 maps to element 0 and 10 to element 9; 0 or anything above 10
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void SetSuspectState(int iIndex, SuspectStateEnum pSuspectStateEnum)
        {
            m_pSuspectStateEnumArray[iIndex - 1] = pSuspectStateEnum;
        }
        public SuspectStateEnum GetSuspectState(int iIndex)
        {
            return m_pSuspectStateEnumArray[iIndex - 1];
        }
        public bool GetFootstepSound()
        {
            return m_bFootstepSound;
        }
        public bool GetLadderSound()
        {
            return m_bLadderSound;
        }
        /// <summary>
        /// True whenever no destination is pending, including before any move has been requested.
        /// </summary>
        public bool IsAtDestination()
        {
            if (m_pCDestinationLocation == null)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Runs at the end of every Update. With no current location and both ends of a segment
        /// set, it advances along the segment; with a current location it snaps to that location's
        /// Position. In both cases the sheep position is copied from the sheep's location when one
        /// is set.
        /// </summary>
        private void CalculatePosition()
        {
            if (m_pCLocation == null)
            {
                if (m_pCSourceLocation != null && m_pCDestinationLocation != null)
                {
                    float fAngleTo = CVectorUtility.CalculateAngleBetween(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
                    float fDistanceBetween = (float)CVectorUtility.CalculateDistance(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
                    float fSpeed = 4;
                    // Divides the segment into a whole number of equal steps of at least 4 units:
                    // for a distance of 10, (int)(10 / 4) is 2, so each step is 5 and two updates
                    // reach the end; for 100 it is 25 steps of exactly 4.
                    float fUpdateDistance = fDistanceBetween / ((int)(fDistanceBetween / fSpeed));

                    m_fMovementOffset += fUpdateDistance;

                    // With these signs a heading of 0 moves toward smaller Y and a heading of 90
                    // degrees toward larger X, matching the Up and Right cases chosen in
                    // SetPlayersDestination.
                    m_vecPosition.X = m_pCSourceLocation.Position.X + (float)Math.Sin(fAngleTo) * m_fMovementOffset;
                    m_vecPosition.Y = m_pCSourceLocation.Position.Y - (float)Math.Cos(fAngleTo) * m_fMovementOffset;
                    
                    // Arrival makes the destination the current location and clears the walk, so
                    // on the next call the else branch snaps the position exactly onto the
                    // destination.
                    if ((float)CVectorUtility.CalculateDistance(m_pCSourceLocation.Position, m_vecPosition) >= fDistanceBetween)
                    {
                        m_fMovementOffset = 0.0f;

                        m_pCLocation = m_pCDestinationLocation;

                        m_pCSourceLocation = null;
                        m_pCDestinationLocation = null;
                    }
                }
            }
            else
            {
                m_vecPosition = m_pCLocation.Position;
            }

            if (m_pCSheepLocation != null)
            {
                m_vecSheepPosition = m_pCSheepLocation.Position;
            }
        }

        /// <summary>
        /// Turns back mid-walk: swapping the ends and re-measuring the offset from the new source
        /// keeps the avatar at the same point. With a 100-unit segment and 30 units covered, the
        /// offset becomes 70. Both ends must be set, so it applies while a walk is in progress; the
        /// facing flips, and any other direction value is left as it is.
        /// </summary>
        public void ReverseDirection()
        {
            CLocation pCTemp = null;
            pCTemp = m_pCDestinationLocation;
            m_pCDestinationLocation = m_pCSourceLocation;
            m_pCSourceLocation = pCTemp;

            float fDistanceBetween = (float)CVectorUtility.CalculateDistance(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
            m_fMovementOffset = Math.Abs(m_fMovementOffset - fDistanceBetween);

            switch(m_enumDirection)
            {
                default:
                    break;
                case DirectionType.Right:
                    m_enumDirection = DirectionType.Left;
                    break;
                case DirectionType.Left:
                    m_enumDirection = DirectionType.Right;
                    break;
                case DirectionType.Up:
                    m_enumDirection = DirectionType.Down;
                    break;
                case DirectionType.Down:
                    m_enumDirection = DirectionType.Up;
                    break;
            }
        }
        #endregion
      

        #region mutator methods
        /// <summary>
        /// Needs a current Location, which becomes the source; clearing Location at the end is what
        /// starts CalculatePosition moving. A heading within 5 degrees of straight up or down is a
        /// vertical move, and otherwise the right or left half decides. Vertical moves drop the
        /// sheep at the current location, while horizontal moves remount it only when the player is
        /// standing where the sheep is.
        /// </summary>
        public void SetPlayersDestination(CLocation pCDestinationLocation)
        {
            m_pCDestinationLocation = pCDestinationLocation;
            m_pCSourceLocation = m_pCLocation;

            float fAngleTo = CVectorUtility.CalculateAngleBetween(m_pCSourceLocation.Position, m_pCDestinationLocation.Position);
            
            // Brings the heading into the 0 to 360 degree range by subtracting or adding one full
            // turn.
            if (fAngleTo > MathHelper.ToRadians(360))
            {
                fAngleTo = fAngleTo - MathHelper.ToRadians(360);
            }
            
            else if (fAngleTo < 0)
            {
                fAngleTo = fAngleTo + MathHelper.ToRadians(360);
            }

            if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngleTo, 0)) < MathHelper.ToRadians(5))
            {
                m_enumDirection = DirectionType.Up;

                if (m_bMountedSheep == true && m_bEnableSheep == true)
                {
                    m_bMountedSheep = false;
                    m_pCSheepLocation = m_pCLocation;
                    m_vecSheepPosition = m_pCLocation.Position;
                }              
            }
            
            else if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngleTo, MathHelper.ToRadians(180))) < MathHelper.ToRadians(5))
            {
                m_enumDirection = DirectionType.Down;

                if (m_bMountedSheep == true && m_bEnableSheep == true)
                {
                    m_bMountedSheep = false;
                    m_pCSheepLocation = m_pCLocation;
                    m_vecSheepPosition = m_pCLocation.Position;
                }              
            }

            else if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngleTo, MathHelper.ToRadians(90))) < MathHelper.ToRadians(90))
            {
                // Reached outside the two 5 degree vertical cones; for example, a heading of 45
                // degrees faces Right and 200 degrees faces Left.
                m_enumDirection = DirectionType.Right;

                // Remounts only when the sheep is enabled, not already mounted, and waiting at the
                // very location the player is leaving.
                if (m_bMountedSheep == false && m_bEnableSheep == true && m_pCLocation == m_pCSheepLocation)
                {
                    m_bMountedSheep = true;
                }   
            }

            else if (Math.Abs(CVectorUtility.CalculateAngleDifference(fAngleTo, MathHelper.ToRadians(270))) < MathHelper.ToRadians(90))
            {
                m_enumDirection = DirectionType.Left;

                if (m_bMountedSheep == false && m_bEnableSheep == true && m_pCLocation == m_pCSheepLocation)
                {
                    m_bMountedSheep = true;
                }   
            }

            m_pCLocation = null;
        }
        #endregion

        #region update methods
       
        /// <summary>
        /// Advances the animation and then the position once per game update. While a destination
        /// is set, horizontal moves step the frame every 100 ms and vertical moves every 80 ms,
        /// cycling 1 to 4. When idle, the frame is nudged forward on every call, with no timing,
        /// until it rests on 1 or 3; with the sheep mounted, the sheep is updated instead until its
        /// own frame is 1 or 5.
        /// </summary>
        public void Update(GameTime pGameTime)
        {
            // Elapsed time.
            m_pElapsedTime += pGameTime.ElapsedGameTime;

            // Cleared first so each sound flag is true for at most one update, on the step that
            // leaves frame 1 or 3; for example, going from 1 to 2 or from 3 to 4 raises it, while
            // going from 2 to 3 does not.
            m_bFootstepSound = false;
            m_bLadderSound = false;


            if (m_pCDestinationLocation != null)
            {
                if (m_enumDirection == DirectionType.Left || m_enumDirection == DirectionType.Right)
                {
                    if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
                    {
                        if (m_iFrame == 1 || m_iFrame == 3) {
                            m_bFootstepSound = true;
                        }

                        m_iFrame++;
                        if (m_iFrame > 4)
                        {
                            m_iFrame = 1;
                        }

                        // Reset elapsed time.
                        m_pElapsedTime = TimeSpan.Zero;
                    }
                    // The sheep animates on every update while walking horizontally, independent
                    // of the 100 ms player frame timer.
                    m_pCSheep.Update(pGameTime);
                }
                else if (m_enumDirection == DirectionType.Up || m_enumDirection == DirectionType.Down)
                {
                    if (m_pElapsedTime > TimeSpan.FromMilliseconds(80))
                    {
                        if (m_iFrame == 1 || m_iFrame == 3)
                        {
                            m_bLadderSound = true;
                        }
                        
                        m_iFrame++;
                        if (m_iFrame > 4)
                        {
                            m_iFrame = 1;
                        }

                        // Reset elapsed time.
                        m_pElapsedTime = TimeSpan.Zero;
                    }
                }
            }

            else
            {
                
                if (m_bEnableSheep == true && m_bMountedSheep == true)
                {
                    if (m_pCSheep.GetFrame() != 1 && m_pCSheep.GetFrame() != 5)
                    {
                        m_pCSheep.Update(pGameTime);
                    }
                }
                else
                {
                    // From frame 2 this stops at 3 on the next update; from frame 4 it wraps to 1.
                    if (m_iFrame != 1 && m_iFrame != 3)
                    {
                        m_iFrame++;

                        if (m_iFrame > 4)
                        {
                            m_iFrame = 1;
                        }
                    }
                }
                
            }

            CalculatePosition();
        }

        #endregion
    }
}
