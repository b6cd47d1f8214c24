/*
 * Base class for screens held by a CScreenManager. It tracks a transition position from 0, fully
 * on, to 1, fully off, and derives the screen's state from it on each Update. Update picks the
 * target end from the exit flag and from whether another screen covers this one. UpdateTransition
 * then moves the position toward that end by the share of the transition time that has elapsed.
 * ExitScreen either removes the screen at once or sets the exit flag so that Update fades it off
 * first.
 */
using System;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.GSM.Managers;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    public abstract class IGameScreen
    {
        private TimeSpan m_pTransitionOnTimeSpan = TimeSpan.Zero;
        private TimeSpan m_pTransitionOffTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// Starts at 1, fully off, so a screen fades in unless LoadContent snaps it on.
        /// </summary>
        private float m_fTransitionPosition = 1;
        private bool m_bOtherScreenHasFocus;
        private bool m_bIsPopup;
        private bool m_bIsExiting;
        private CScreenManager m_pScreenManager;
        private ScreenState m_pScreenState;

        #region Properties

        /// <summary>
        /// This bool determines if this is a Pop Up Screen.
        /// </summary>
        public bool IsPopup
        {
            get { return m_bIsPopup; }
            protected set { m_bIsPopup = value; }
        }

        /// <summary>
        /// Transition On Time.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return m_pTransitionOnTimeSpan; }
            protected set { m_pTransitionOnTimeSpan = value; }
        }

        /// <summary>
        /// Transition Off Time.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return m_pTransitionOffTimeSpan; }
            protected set { m_pTransitionOffTimeSpan = value; }
        }

        /// <summary>
        /// TransitionPosition
        /// </summary>
        public float TransitionPosition
        {
            get { return m_fTransitionPosition; }
            protected set { m_fTransitionPosition = value; }
        }

        /// <summary>
        /// TransitionAlpha is the opacity of a screen fading.
        /// </summary>
        public float TransitionAlpha
        {
            // Position 0 gives alpha 1 and position 1 gives alpha 0.
            get { return 1.0f - TransitionPosition; }
        }

        /// <summary>
        /// Screen State.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return m_pScreenState; }
            protected set { m_pScreenState = value; }
        }

        /// <summary>
        /// Is Exiting.
        /// </summary>
        public bool IsExiting
        {
            get { return m_bIsExiting; }
            protected internal set { m_bIsExiting = value; }
        }

        /// <summary>
        /// IsActive
        /// </summary>
        public bool IsActive
        {
            // Screens that are transitioning on already count as active; screens transitioning off
            // or hidden do not.
            get
            { return !m_bOtherScreenHasFocus && (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active); }
        }

        /// <summary>
        /// ScreenManager
        /// </summary>
        public CScreenManager ScreenManager
        {
            get { return m_pScreenManager; }
            internal set { m_pScreenManager = value; }
        }

        #endregion


        public IGameScreen() { }

        public virtual void LoadContent()
        {
            // With no on-transition the position jumps straight to 0, so TransitionAlpha is
            // already 1 before the first Update.
            if (m_pTransitionOnTimeSpan == TimeSpan.Zero)
            {
                m_fTransitionPosition = 0;
            }
        }
        public virtual void UnloadContent() { }
        public virtual void HandleInput(CInputState input) { }

        public void ExitScreen()
        {
            // Without an off-transition the screen is removed at once and marked Hidden. Otherwise
            // only the flag is set, and Update removes the screen when the fade reaches 1.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
                m_pScreenState = ScreenState.Hidden;
            }
            else
            {
                m_bIsExiting = true;
            }
        }

        public virtual void Update(GameTime pGameTime, bool bOtherScreenHasFocus, bool bCoveredByOtherScreen)
        {
            m_bOtherScreenHasFocus = bOtherScreenHasFocus;

            // An exiting screen keeps fading off even while covered, and it is removed in the
            // Update where the position reaches 1.
            if (m_bIsExiting)
            {
                m_pScreenState = ScreenState.TransitionOff;
                
                if (!UpdateTransition(pGameTime, m_pTransitionOffTimeSpan, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (bCoveredByOtherScreen)
            {
                // A covered screen fades off toward 1 and becomes Hidden once there, but it is not
                // removed; when uncovered, the last branch fades it back on.
                if (UpdateTransition(pGameTime, m_pTransitionOffTimeSpan, 1))
                {
                    m_pScreenState = ScreenState.TransitionOff;
                }
                else
                {
                    m_pScreenState = ScreenState.Hidden;
                }
            }
            else
            {
                if (UpdateTransition(pGameTime, m_pTransitionOnTimeSpan, -1))
                {
                    m_pScreenState = ScreenState.TransitionOn;
                }
                else
                {
                    m_pScreenState = ScreenState.Active;
                }
            }
        }

        private bool UpdateTransition(GameTime pGameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            // A zero duration moves by a full step of 1, which covers the whole range, so the
            // transition ends in one call. Otherwise the step is the elapsed share of the
            // duration: a 16.7 ms frame in a 500 ms transition moves about 0.033, so roughly 30
            // frames.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(pGameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            m_fTransitionPosition += transitionDelta * direction;

            // Returns false once the target end is reached or passed, after clamping any overshoot
            // into 0 to 1; true means the screen is still transitioning.
            if (direction < 0 && m_fTransitionPosition <= 0 ||
                direction > 0 && m_fTransitionPosition >= 1)
            {
                // Don't forget to clamp!
                m_fTransitionPosition = MathHelper.Clamp(m_fTransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        public virtual void Draw(GameTime gameTime) { }
    }
}
