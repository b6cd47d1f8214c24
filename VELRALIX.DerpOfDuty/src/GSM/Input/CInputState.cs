/*
 * Keeps a current and a previous keyboard and gamepad snapshot for each of four player slots, and
 * answers menu and pause questions by comparing the two. Update must run once per frame before any
 * query, because it copies each current snapshot into the previous one and then reads fresh state.
 * Every "new press" check means down now and up in the previous snapshot, so a held button reports
 * true for one frame only. Menu direction queries combine a thumbstick crossing a 0.8 threshold
 * with a fresh D-pad press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.DerpOfDuty.GSM.Input
{
    public class CInputState
    {
        /// <summary>
        /// Every array below is indexed by the integer value of PlayerIndex, so each needs one slot
        /// per index from 0 to MaxInputs - 1.
        /// </summary>
        public const int MaxInputs = 4;
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;
        /// <summary>
        /// Static, so the dead zone is shared by every instance, and each constructor call sets it
        /// back to IndependentAxes; SetGamePadDeadZone only sticks if called after construction.
        /// </summary>
        private static GamePadDeadZone m_pGamePadDeadZone;

        public CInputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
            m_pGamePadDeadZone = GamePadDeadZone.IndependentAxes;
        }

        public static void SetGamePadDeadZone(GamePadDeadZone pGamePadDeadZone)
        {
            m_pGamePadDeadZone = pGamePadDeadZone;
        }

        public bool IsMenuDown(PlayerIndex pPlayerIndex)
        {
            GamePadThumbSticks oCurrentGamePadThumbSticks = CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks;
                // Fires only on the frame the stick crosses below -0.8: a previous Y of -0.5 and a
                // current -0.9 gives true, while holding at -0.9 on the next frame fails the
                // previous-value test, so one push moves the menu one step. The && terms bind
                // before the ||, so a fresh D-pad press alone is enough.
                if (oCurrentGamePadThumbSticks.Left.Y < -0.8f && LastGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > -0.8f || IsNewButtonPress(Buttons.DPadDown, pPlayerIndex))
                    return true;
            return false;
        }

        public bool IsMenuUp(PlayerIndex pPlayerIndex)
        {
            GamePadThumbSticks oCurrentGamePadThumbSticks = CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks;
                if (oCurrentGamePadThumbSticks.Left.Y > 0.8f && LastGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < 0.8f || IsNewButtonPress(Buttons.DPadUp, pPlayerIndex))
                    return true;
            return false;
        }

        public bool IsMenuRight(PlayerIndex pPlayerIndex)
        {
            GamePadThumbSticks oCurrentGamePadThumbSticks = CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks;
            if (oCurrentGamePadThumbSticks.Left.X > 0.8f && LastGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < 0.8f || IsNewButtonPress(Buttons.DPadRight, pPlayerIndex))
                return true;
            return false;
        }

        public bool IsMenuLeft(PlayerIndex pPlayerIndex)
        {
            GamePadThumbSticks oCurrentGamePadThumbSticks = CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks;
            if (oCurrentGamePadThumbSticks.Left.X < -0.8f && LastGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > -0.8f || IsNewButtonPress(Buttons.DPadLeft, pPlayerIndex))
                return true;
            return false;
        }

        public bool IsMenuSelect(PlayerIndex pPlayerIndex)
        {
            if (IsNewButtonPress(Buttons.A, pPlayerIndex))
                return true;
            return false;
        }

        public bool IsMenuCancel(PlayerIndex pPlayerIndex)
        {
            if (IsNewButtonPress(Buttons.B, pPlayerIndex))
                return true;
            return false;
        }

        public bool IsMenuSelect()
        {
            if (IsNewButtonPress(Buttons.A))
                return true;
            return false;
        }

        public bool IsMenuCancel()
        {
            if (IsNewButtonPress(Buttons.B))
                return true;
            return false;
        }

        public static void SetVibration(PlayerIndex pPlayerIndex, float fLeftMotor, float fRightMotor)
        {
            GamePad.SetVibration(pPlayerIndex, fLeftMotor, fRightMotor);
        }

        public bool PauseGame(PlayerIndex pPlayerIndex)
        {
            // Escape is checked on every keyboard slot, while Start is checked only on the given
            // player's gamepad.
            return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.Start, pPlayerIndex);
        }

        public void Update()
        {
            for (int iIndex = 0; iIndex < MaxInputs; ++iIndex)
            {
                // Copying before reading is what makes the previous snapshot one frame old; on the
                // very first call the previous states are defaults with nothing pressed, so
                // anything already held counts as a new press.
                LastKeyboardStates[iIndex] = CurrentKeyboardStates[iIndex];
                LastGamePadStates[iIndex] = CurrentGamePadStates[iIndex];

                CurrentKeyboardStates[iIndex] = Keyboard.GetState((PlayerIndex)iIndex);
                // Thumbstick values read here already have the shared dead zone applied, and the
                // 0.8 thresholds in the menu queries compare against them.
                CurrentGamePadStates[iIndex] = GamePad.GetState((PlayerIndex)iIndex, m_pGamePadDeadZone);
            }
        }

        /// <summary>
        /// True if any of the four slots saw the key go down this frame; it does not say which
        /// slot.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            for (int iIndex = 0; iIndex < MaxInputs; ++iIndex)
                if (IsNewKeyPress(key, (PlayerIndex)iIndex))
                    return true;
            return false;
        }

        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
            return (CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) &&
                LastKeyboardStates[(int)playerIndex].IsKeyUp(key));
        }

        public bool IsNewButtonPress(Buttons button)
        {
            for (int iIndex = 0; iIndex < MaxInputs; ++iIndex)
                if (IsNewButtonPress(button, (PlayerIndex)iIndex))
                    return true;
            return false;
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            // A button counts as newly pressed only when it is down in the current snapshot and up
            // in the previous one.
            return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) &&
                LastGamePadStates[(int)playerIndex].IsButtonUp(button));
        }
    }
}
