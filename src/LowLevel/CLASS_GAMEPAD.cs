/*
 * Turns keyboard and gamepad input into twenty per-frame button slots, each with a state that
 * marks the first frame of a press, a hold counter and, for the four left-stick directions, an
 * analog strength. A single instance is created through Ark_GpadInit and reached through the
 * static m_gpad field. Update works in two phases. Until a player is chosen, it only polls Start
 * and Back on all four pads, plus Space and Escape for pad 0, and SelectPlayer and PressBack read
 * those flags. Once SelectPlayer has locked a PlayerIndex, each Update reads that pad and the
 * keyboard and refreshes the slot arrays, which game code reads directly.
 */
namespace LowLevel
{
    #region INCLUDES

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    #endregion

    public class CLASS_GAMEPAD: GameComponent
	{
        /// <summary>
        /// Singleton reference, assigned both by the constructor and by Ark_GpadInit; game code
        /// reaches the slot arrays through it.
        /// </summary>
        public static CLASS_GAMEPAD m_gpad;
        /// <summary>
        /// Per-slot state for slots 0 to 19, one slot per block in Update. A held input moves from
        /// UP to PRESSED for exactly one Update, then stays DOWN until released, so PRESSED is the
        /// test for the first frame of a press.
        /// </summary>
        public GAMEPAD_STATE[] m_gpadButtons;
        /// <summary>
        /// Counts Updates since the slot went down: -1 while up, 0 on the PRESSED frame, then 1, 2
        /// and so on while held. Example: press on one frame gives 0, the next two held frames give
        /// 1 and 2, and release resets it to -1.
        /// </summary>
        public int[] m_gpadButtonsPressedTimer;
        /// <summary>
        /// Only slots 0 to 3 are ever written with nonzero values. They hold the stick magnitude in
        /// (0.5, 1] when the stick crosses the threshold, 1.0 when only an arrow key or the D-pad
        /// holds the slot, and 0 when up.
        /// </summary>
        public float[] m_gpadButtonsAnalogValue;
        /// <summary>
        /// Written only in the selected phase of Update; before a player is chosen it keeps its
        /// previous value.
        /// </summary>
        public bool m_gpadConnected;
        /// <summary>
        /// Set by SelectPlayer and cleared only by Initialize. It switches Update from scanning all
        /// pads to reading only m_gpadPlayerIndex.
        /// </summary>
        bool m_gpadPlayerIndexSelected;
        /// <summary>
        /// Pad read by the selected phase of Update; it holds the enum default, PlayerIndex.One,
        /// until SelectPlayer sets it.
        /// </summary>
        public PlayerIndex m_gpadPlayerIndex;
        /// <summary>
        /// Per-pad Start flags indexed by PlayerIndex value, written only in the selection phase;
        /// entry 0 also reflects the Space key.
        /// </summary>
        bool[] m_gpadBoutonStart;
        /// <summary>
        /// Per-pad Back flags, filled the same way as m_gpadBoutonStart; entry 0 also reflects
        /// Escape.
        /// </summary>
        bool[] m_gpadBoutonBack;

        #region INITIALIZATION

        /// <summary>
        /// Private, so instances come only from Ark_GpadInit. The arrays are allocated here, but
        /// their starting values are set by Initialize.
        /// </summary>
        CLASS_GAMEPAD(Game game): base(game)
        {
            m_gpad = this;
            m_gpadButtons = new GAMEPAD_STATE[20];
            m_gpadButtonsPressedTimer = new int[20];
            m_gpadButtonsAnalogValue = new float[20];
            m_gpadBoutonStart = new bool[4];
            m_gpadBoutonBack = new bool[4];
        }
        /// <summary>
        /// Creates the singleton for the given game. Initialize must run before the first Update so
        /// the timers start at -1 rather than 0.
        /// </summary>
        public static void Ark_GpadInit(Game _game)
        {
            m_gpad = new CLASS_GAMEPAD(_game);
        }

        public override void Initialize()
        {
            // Each slot starts released, with timer -1 and analog 0, the same values Update writes
            // on release. A first press is therefore seen as PRESSED with timer 0.
            for (short i = 0; i < 20; i++)
            {
                m_gpadButtons[i] = GAMEPAD_STATE.UP;
                m_gpadButtonsPressedTimer[i] = -1;
                m_gpadButtonsAnalogValue[i] = 0.0f;
            }

            // Clearing the selection puts Update back into the phase that scans all four pads.
            m_gpadPlayerIndexSelected = false;
            for(int i=0;i<4;i++)
            {
                m_gpadBoutonStart[i]=false;
                m_gpadBoutonBack[i] = false;
            }

            base.Initialize();
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns true once any pad's Start was seen by a selection-phase Update, and stays true
        /// afterwards. The loop does not stop at the first hit, so the highest pressed index wins:
        /// Start on pads 0 and 2 selects PlayerIndex.Three. If no flag is set, the previous
        /// selection and index are kept.
        /// </summary>
        public bool SelectPlayer()
        {
            for(int i=0;i<4;i++)
            {
                if (m_gpadBoutonStart[i])
                {
                    m_gpadPlayerIndexSelected = true;
                    m_gpadPlayerIndex=(PlayerIndex)i;
                }
            }
            return m_gpadPlayerIndexSelected;
        }

        /// <summary>
        /// True when any of the four Back flags is set. It reads the flags filled by the selection
        /// phase of Update.
        /// </summary>
        public bool PressBack()
        {
            bool _pressed=false;
            for(int i=0;i<4;i++)
            {
                if(m_gpadBoutonBack[i])
                {
                    _pressed=true;
                }
            }
            return _pressed;
        }
        #endregion

        #region UPDATE

        /// <summary>
        /// Keyboard and pad are each read once per call, so every slot in one Update sees the same
        /// snapshot.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            KeyboardState _keyboardState = Keyboard.GetState();
            // Read in both phases, but the selection branch replaces _padState for each pad, so
            // this value is only used once a player is chosen.
            GamePadState _padState = GamePad.GetState(m_gpadPlayerIndex);
            GamePadCapabilities _padCapabilities;
            // Selected phase. Each slot block ORs keyboard keys with pad inputs to decide whether
            // the slot is held, then advances or resets its state and timer.
            if (m_gpadPlayerIndexSelected)
            {
                //--------------------------------------------------------------------------
                // BOUTON LEFT_STICK_LEFT
                if (_keyboardState.IsKeyDown(Keys.Left) || _padState.ThumbSticks.Left.X < -0.5f || _padState.IsButtonDown(Buttons.DPadLeft)) // KEYBOARD
                {
                    // Only the change from UP gives PRESSED; every later held frame becomes DOWN.
                    if (m_gpadButtons[0] == GAMEPAD_STATE.UP)
                        m_gpadButtons[0] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[0] = GAMEPAD_STATE.DOWN;

                    // The timer climbs from -1, so it reads 0 on the PRESSED frame.
                    m_gpadButtonsPressedTimer[0]++;
                    // Stick X is negative to the left, so it is negated to store a positive
                    // strength. Example: X = -0.8 stores 0.8; X = -0.3 with the D-pad held left
                    // fails the threshold and stores 1.0.
                    if (_padState.ThumbSticks.Left.X < -0.5f)
                        m_gpadButtonsAnalogValue[0] = -_padState.ThumbSticks.Left.X;
                    else
                        m_gpadButtonsAnalogValue[0] = 1.0f;
                }
                else
                {
                    // Release resets all three arrays for the slot to the values set in
                    // Initialize.
                    m_gpadButtons[0] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[0] = -1;
                    m_gpadButtonsAnalogValue[0] = 0.0f;
                }

                //--------------------------------------------------------------------------
                // BOUTON LEFT_STICK_RIGHT
                if (_keyboardState.IsKeyDown(Keys.Right) || _padState.ThumbSticks.Left.X > 0.5f || _padState.IsButtonDown(Buttons.DPadRight)) // KEYBOARD
                {
                    if (m_gpadButtons[1] == GAMEPAD_STATE.UP)
                        m_gpadButtons[1] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[1] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[1]++;
                    // Right is already positive, so no negation is needed and the stored value
                    // stays in (0.5, 1].
                    if (_padState.ThumbSticks.Left.X > 0.5f)
                        m_gpadButtonsAnalogValue[1] = _padState.ThumbSticks.Left.X;
                    else
                        m_gpadButtonsAnalogValue[1] = 1.0f;
                }
                else
                {
                    m_gpadButtons[1] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[1] = -1;
                    m_gpadButtonsAnalogValue[1] = 0.0f;
                }

                //--------------------------------------------------------------------------
                // BOUTON LEFT_STICK_UP
                if (_keyboardState.IsKeyDown(Keys.Up) || _padState.ThumbSticks.Left.Y > 0.5f || _padState.IsButtonDown(Buttons.DPadUp)) // KEYBOARD
                {
                    // Slots 2 and 3 repeat slots 0 and 1 on the Y axis: up reads positive from the
                    // stick, and down is negated like left.
                    if (m_gpadButtons[2] == GAMEPAD_STATE.UP)
                        m_gpadButtons[2] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[2] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[2]++;
                    if (_padState.ThumbSticks.Left.Y > 0.5f)
                        m_gpadButtonsAnalogValue[2] = _padState.ThumbSticks.Left.Y;
                    else
                        m_gpadButtonsAnalogValue[2] = 1.0f;
                }
                else
                {
                    m_gpadButtons[2] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[2] = -1;
                    m_gpadButtonsAnalogValue[2] = 0.0f;
                }

                //--------------------------------------------------------------------------
                // BOUTON LEFT_STICK_DOWN
                if (_keyboardState.IsKeyDown(Keys.Down) || _padState.ThumbSticks.Left.Y < -0.5f || _padState.IsButtonDown(Buttons.DPadDown)) // KEYBOARD
                {
                    if (m_gpadButtons[3] == GAMEPAD_STATE.UP)
                        m_gpadButtons[3] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[3] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[3]++;
                    if (_padState.ThumbSticks.Left.Y < -0.5f)
                        m_gpadButtonsAnalogValue[3] = -_padState.ThumbSticks.Left.Y;
                    else
                        m_gpadButtonsAnalogValue[3] = 1.0f;
                }
                else
                {
                    m_gpadButtons[3] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[3] = -1;
                    m_gpadButtonsAnalogValue[3] = 0.0f;
                }

                //--------------------------------------------------------------------------
                // BOUTON RIGHT_STICK_LEFT
                if (_keyboardState.IsKeyDown(Keys.NumPad4) || _keyboardState.IsKeyDown(Keys.S) || _padState.ThumbSticks.Right.X < -0.5f) // KEYBOARD
                {
                    // Slots 4 to 7 are the right-stick directions, also fed by the numeric keypad
                    // and by the S, F, E and D keys. They track only state and timer, so their
                    // analog entries stay 0.
                    if (m_gpadButtons[4] == GAMEPAD_STATE.UP)
                        m_gpadButtons[4] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[4] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[4]++;
                }
                else
                {
                    m_gpadButtons[4] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[4] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON RIGHT_STICK_RIGHT
                if (_keyboardState.IsKeyDown(Keys.NumPad6) || _keyboardState.IsKeyDown(Keys.F) || _padState.ThumbSticks.Right.X > 0.5f) // KEYBOARD
                {
                    if (m_gpadButtons[5] == GAMEPAD_STATE.UP)
                        m_gpadButtons[5] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[5] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[5]++;
                }
                else
                {
                    m_gpadButtons[5] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[5] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON RIGHT_STICK_UP
                if (_keyboardState.IsKeyDown(Keys.NumPad8) || _keyboardState.IsKeyDown(Keys.E) || _padState.ThumbSticks.Right.Y > 0.5f) // KEYBOARD
                {
                    if (m_gpadButtons[6] == GAMEPAD_STATE.UP)
                        m_gpadButtons[6] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[6] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[6]++;
                }
                else
                {
                    m_gpadButtons[6] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[6] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON RIGHT_STICK_DOWN
                if (_keyboardState.IsKeyDown(Keys.NumPad2) || _keyboardState.IsKeyDown(Keys.D) || _padState.ThumbSticks.Right.Y < -0.5f) // KEYBOARD
                {
                    if (m_gpadButtons[7] == GAMEPAD_STATE.UP)
                        m_gpadButtons[7] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[7] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[7]++;
                }
                else
                {
                    m_gpadButtons[7] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[7] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON A_BUTTON
                if (_keyboardState.IsKeyDown(Keys.A) || _padState.IsButtonDown(Buttons.A)) // KEYBOARD
                {
                    // Slots 8 to 11 map the face buttons to the keys with the same letters.
                    if (m_gpadButtons[8] == GAMEPAD_STATE.UP)
                        m_gpadButtons[8] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[8] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[8]++;
                }
                else
                {
                    m_gpadButtons[8] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[8] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON B_BUTTON
                if (_keyboardState.IsKeyDown(Keys.B) || _padState.IsButtonDown(Buttons.B)) // KEYBOARD
                {
                    if (m_gpadButtons[9] == GAMEPAD_STATE.UP)
                        m_gpadButtons[9] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[9] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[9]++;
                }
                else
                {
                    m_gpadButtons[9] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[9] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON X_BUTTON
                if (_keyboardState.IsKeyDown(Keys.X) || _padState.IsButtonDown(Buttons.X)) // KEYBOARD
                {
                    if (m_gpadButtons[10] == GAMEPAD_STATE.UP)
                        m_gpadButtons[10] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[10] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[10]++;
                }
                else
                {
                    m_gpadButtons[10] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[10] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON Y_BUTTON
                if (_keyboardState.IsKeyDown(Keys.Y) || _padState.IsButtonDown(Buttons.Y)) // KEYBOARD
                {
                    if (m_gpadButtons[11] == GAMEPAD_STATE.UP)
                        m_gpadButtons[11] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[11] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[11]++;
                }
                else
                {
                    m_gpadButtons[11] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[11] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON ANY BUMPER OR TRIGGER
                if (_keyboardState.IsKeyDown(Keys.PageDown) || _padState.IsButtonDown(Buttons.LeftShoulder) || _padState.IsButtonDown(Buttons.RightShoulder) ||
                    _padState.IsButtonDown(Buttons.LeftTrigger) || _padState.IsButtonDown(Buttons.RightTrigger)) // KEYBOARD
                {
                    // Slot 12 is held when any shoulder or trigger is down, so it is set together
                    // with one of slots 13 to 16 in the same Update.
                    if (m_gpadButtons[12] == GAMEPAD_STATE.UP)
                        m_gpadButtons[12] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[12] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[12]++;
                }
                else
                {
                    m_gpadButtons[12] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[12] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON LEFT_BUMPER
                if (_keyboardState.IsKeyDown(Keys.PageUp) || _padState.IsButtonDown(Buttons.LeftShoulder)) // KEYBOARD
                {
                    if (m_gpadButtons[13] == GAMEPAD_STATE.UP)
                        m_gpadButtons[13] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[13] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[13]++;
                }
                else
                {
                    m_gpadButtons[13] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[13] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON RIGHT_BUMPER
                if (_keyboardState.IsKeyDown(Keys.PageDown) || _padState.IsButtonDown(Buttons.RightShoulder)) // KEYBOARD
                {
                    // PageDown also drives slot 12, so one key press sets slots 12 and 14
                    // together, while PageUp sets only slot 13.
                    if (m_gpadButtons[14] == GAMEPAD_STATE.UP)
                        m_gpadButtons[14] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[14] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[14]++;
                }
                else
                {
                    m_gpadButtons[14] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[14] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON LEFT_TRIGGER
                if (_keyboardState.IsKeyDown(Keys.Subtract) || _padState.IsButtonDown(Buttons.LeftTrigger)) // KEYBOARD
                {
                    // On the keyboard, the trigger slots use the keypad minus and plus keys.
                    if (m_gpadButtons[15] == GAMEPAD_STATE.UP)
                        m_gpadButtons[15] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[15] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[15]++;
                }
                else
                {
                    m_gpadButtons[15] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[15] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON RIGHT_TRIGGER
                if (_keyboardState.IsKeyDown(Keys.Add) || _padState.IsButtonDown(Buttons.RightTrigger)) // KEYBOARD
                {
                    if (m_gpadButtons[16] == GAMEPAD_STATE.UP)
                        m_gpadButtons[16] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[16] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[16]++;
                }
                else
                {
                    m_gpadButtons[16] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[16] = -1;
                }

                //--------------------------------------------------------------------------
                // BOUTON START
                if (_keyboardState.IsKeyDown(Keys.Space) || _padState.IsButtonDown(Buttons.Start)) // KEYBOARD
                {
                    // Space is also pad 0's Start during selection, so the key that chose the
                    // player keeps acting as Start here.
                    if (m_gpadButtons[17] == GAMEPAD_STATE.UP)
                        m_gpadButtons[17] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[17] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[17]++;
                }
                else
                {
                    m_gpadButtons[17] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[17] = -1;
                }
                //--------------------------------------------------------------------------
                // BOUTON BACK
                if (_keyboardState.IsKeyDown(Keys.Escape) || _padState.IsButtonDown(Buttons.Back)) // KEYBOARD
                {
                    // Escape mirrors Back in both phases in the same way.
                    if (m_gpadButtons[18] == GAMEPAD_STATE.UP)
                        m_gpadButtons[18] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[18] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[18]++;
                }
                else
                {
                    m_gpadButtons[18] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[18] = -1;
                }
                //--------------------------------------------------------------------------
                // BOUTON BIG_X
                if (_padState.IsButtonDown(Buttons.BigButton))
                {
                    // Slot 19 has no keyboard key and becomes held only on pads that report
                    // BigButton.
                    if (m_gpadButtons[19] == GAMEPAD_STATE.UP)
                        m_gpadButtons[19] = GAMEPAD_STATE.PRESSED;
                    else
                        m_gpadButtons[19] = GAMEPAD_STATE.DOWN;

                    m_gpadButtonsPressedTimer[19]++;
                }
                else
                {
                    m_gpadButtons[19] = GAMEPAD_STATE.UP;
                    m_gpadButtonsPressedTimer[19] = -1;
                }

                // GAMEPAD CONNECTED
                m_gpadConnected = _padState.IsConnected;

            }
            else
            {
                // Selection phase: each pad's Start and Back flags are rebuilt from scratch on
                // every call. No slot array is touched here, so the slots keep their current
                // values.
                for (int i = 0; i < 4; i++)
                {
                    _padCapabilities = GamePad.GetCapabilities((PlayerIndex)i);
                    // Guitar-type pads always get false, so they can never select a player or
                    // report Back.
                    if (_padCapabilities.GamePadType == GamePadType.Guitar || (_padCapabilities.GamePadType == GamePadType.AlternateGuitar))
                    {
                        m_gpadBoutonStart[i] = false;
                        m_gpadBoutonBack[i] = false;
                    }
                    else
                    {
                        // Reuses _padState for this pad, replacing the earlier read of
                        // m_gpadPlayerIndex.
                        _padState = GamePad.GetState((PlayerIndex)i);
                        if (_padState.IsButtonDown(Buttons.Start))
                            m_gpadBoutonStart[i] = true;
                        else
                            m_gpadBoutonStart[i] = false;
                        if (_padState.IsButtonDown(Buttons.Back))
                            m_gpadBoutonBack[i] = true;
                        else
                            m_gpadBoutonBack[i] = false;
                    }
                }
                // The keyboard check runs after the pad loop, so it can only add to pad 0's flags
                // and never clears a pad-0 press. Space alone makes SelectPlayer choose
                // PlayerIndex.One unless a higher pad also holds Start.
                if (_keyboardState.IsKeyDown(Keys.Space))
                    m_gpadBoutonStart[0] = true;
                if (_keyboardState.IsKeyDown(Keys.Escape))
                    m_gpadBoutonBack[0] = true;
            }

            base.Update(gameTime);
        }
    
        #endregion
    }
}
