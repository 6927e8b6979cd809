#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Reads the keyboard and gamepads, and answers the menu and player questions of the screens.
    /// The one keyboard stands in for pads: the menu keys and player one's keys act for
    /// PlayerIndex.One, player two's keys (GG.Tasti[1], fire as select) for PlayerIndex.Two. A
    /// real pad acts for its own index.
    /// </summary>
    public class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the latest state of the keyboard and gamepads.
        /// </summary>
        public void Update()
        {
            KeyboardState keyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = keyboardState;
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Keep track of whether a gamepad has ever been connected, so we can detect if
                // it is unplugged.
                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;
            }
        }

        /// <summary>
        /// Checks for a key newly pressed that belongs to keyOwner. With a controlling player,
        /// only that player's keys count; with null, any owner's, and playerIndex says whose.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex keyOwner, PlayerIndex? controllingPlayer,
                                  out PlayerIndex playerIndex)
        {
            playerIndex = keyOwner;
            if (controllingPlayer.HasValue && controllingPlayer.Value != keyOwner)
                return false;

            int i = (int)keyOwner;
            return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
        }

        /// <summary>
        /// Checks for a gamepad button newly pressed, on the controlling player's pad or, with
        /// null, on any pad; playerIndex says which.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                     out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) &&
                       LastGamePadStates[i].IsButtonUp(button);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                    return true;
            }
            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// A menu key of player one, or either of two buttons of a pad.
        /// </summary>
        bool IsMenuPress(Keys key, Buttons button1, Buttons button2, PlayerIndex? controllingPlayer,
                         out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(key, PlayerIndex.One, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(button1, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(button2, controllingPlayer, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Space, Buttons.A, Buttons.Start, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, PlayerIndex.One, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(GG.Tasti[1][(int)GG.Ts.F], PlayerIndex.Two, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Escape, Buttons.B, Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        public bool IsPauseGame(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuPress(Keys.Escape, Buttons.Back, Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Whether player PL holds the key of control t (GG.Tasti), or its pad the matching
        /// buttons: left stick or pad for turning, A to thrust, B to fire.
        /// </summary>
        bool IsHeld(PlayerIndex controllingPlayer, GG.Player PL, GG.Ts t, Buttons button1, Buttons button2)
        {
            int i = (int)controllingPlayer;
            return CurrentKeyboardStates[i].IsKeyDown(GG.Tasti[(int)PL][(int)t]) ||
                   CurrentGamePadStates[i].IsButtonDown(button1) ||
                   CurrentGamePadStates[i].IsButtonDown(button2);
        }

        public bool IsLeft(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return IsHeld(controllingPlayer, PL, GG.Ts.LT, Buttons.DPadLeft, Buttons.LeftThumbstickLeft);
        }

        public bool IsNotLeft(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return !IsLeft(controllingPlayer, PL);
        }

        public bool IsRight(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return IsHeld(controllingPlayer, PL, GG.Ts.RT, Buttons.DPadRight, Buttons.LeftThumbstickRight);
        }

        public bool IsNotRight(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return !IsRight(controllingPlayer, PL);
        }

        public bool IsThrust(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return IsHeld(controllingPlayer, PL, GG.Ts.T, Buttons.A, Buttons.A);
        }

        public bool IsNotThrust(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return !IsThrust(controllingPlayer, PL);
        }

        public bool IsFire(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return IsHeld(controllingPlayer, PL, GG.Ts.F, Buttons.B, Buttons.B);
        }

        public bool IsNotFire(PlayerIndex controllingPlayer, GG.Player PL)
        {
            return !IsFire(controllingPlayer, PL);
        }

        #endregion
    }
}
