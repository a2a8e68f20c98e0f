/*
 * Drives the player cat: its energy and healing, hits, drowning, toxic effects, the Maou gauge,
 * input, jump and gravity physics, tile collisions, and the choice of animation state. Each Update
 * first settles healing and any queued hit, then clears the input flags. Next it either reads the
 * gamepad, integrates velocity and resolves tile overlaps, or advances the drown-and-return
 * sequence. After that it picks an animation state, counts down the invincibility and toxic
 * timers, and runs the state object's Process. Flags set by HandleCollisions (isOnGround,
 * colLadder, forceDown, isOnIce) carry over and steer the next frame's input, physics and
 * animation. The constructor must call LoadContent before Reset, because Reset writes to
 * m_catState.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LowLevel;

namespace Scale.GAME
{
    /// <summary>
    /// Energy is counted in half-icon units. Each icon in level.m_sprItEnergy stands for two
    /// points, so full health is CAT_ENERGY * 2 = 6 and an energy value e maps to icon index e / 2.
    /// </summary>
    class GAME_Cat
    {
        // physic vars
        private float fact = 1;
        /// <summary>
        /// Number of energy icons. Code always uses it doubled as the maximum energy.
        /// </summary>
        public const short CAT_ENERGY = 3;
        /// <summary>
        /// Number of enemy kills that fills m_catMaouJauge and lets the trigger button start Maou.
        /// </summary>
        public const short CAT_MAOU_NB_ENEMIES = 5;
        public const int CAT_MAOU_WIDTH = 400;
        public const int CAT_MAOU_HEIGHT = 48;
        /// <summary>
        /// Toxic duration in Update calls: 60 * 2 * 60 = 7200. StartToxic refreshes it on every
        /// contact.
        /// </summary>
        public const int CAT_TOXIC_TIMER = 60 * 2 * 60;

        public GAME_CatState m_catState;
        float factJump = 1;
        /// <summary>
        /// Current energy, 0..CAT_ENERGY*2. Reaching 0 in LoseEnergy clears isAlive.
        /// </summary>
        public short m_catEnergy;
        /// <summary>
        /// Target energy that Update climbs toward, two points every eight frames. LoseEnergy
        /// resets it to the current energy, which cancels any pending heal.
        /// </summary>
        public short m_catEnergyHeal;
        /// <summary>
        /// Frames to wait before the next healing step. Update counts it down once per call.
        /// </summary>
        public short m_catEnergyHealTimer;
        /// <summary>
        /// Kill counter filled by EnemyKill and capped at CAT_MAOU_NB_ENEMIES. Taking a hit or
        /// starting Maou resets it to 0.
        /// </summary>
        public short m_catMaouJauge;

        private const float MoveAccelerationGround = 8120.0f;
        private const float MoveAccelerationIce = 500.0f;
        private const float MoveAccelerationAir = 9100.0f;
		private const float MaxMoveSpeedGround = 400.0f;
        private const float MaxMoveSpeedIce = 400.0f;
        private const float MaxMoveSpeedAir = 400.0f;
        private const float GroundDragFactor = 0.58f;
        private const float IceJumpDragFactor = 0.96f;
		private const float IceDragFactor = 0.98f;
        private const float IceDownDragFactor = 0.99f;
        private const float AirDragFactor = 0.65f;
        private const float MaxJumpTime = 0.35f;
        private const float MaxJumpTimeSpring = 0.7f;
        /// <summary>
        /// Y grows downward (gravity is positive), so launch velocities are negative. This one
        /// works out to -1650 per second.
        /// </summary>
        private const float JumpLaunchVelocity = -1000.0f * 1650 / 1000;
        /// <summary>
        /// Launch velocity for spring jumps, -7500 per second. DoJump scales it by a curve with a
        /// much flatter start.
        /// </summary>
        private const float JumpLaunchVelocitySpring = -1000.0f * 7500 / 1000;
        private const float GravityAcceleration = 5000.0f;
        private const float MaxFallSpeed = 800.0f;
        private const float MaxFallSpeedSpring = 1000.0f;
        private const float JumpControlPower = 0.5f;
        private const float JumpControlPowerSpring = 0.14f;
        private const float MoveStickScale = 1.0f;
        private const Buttons JumpButton = Buttons.A;

        #region audio

		        /// <summary>
		        /// Ladder loop cue. It is started and paused at construction, then paused every
		        /// frame in GACA_ProcessAnim and resumed only while climbing.
		        /// </summary>
		        Cue m_sndLadder;
				/// <summary>
				/// Particle generator that follows the cat while toxic. StopToxic kills it and sets
				/// it to null.
				/// </summary>
				CLASS_GEN m_genToxic;

        #endregion

        #region Movement State

        /// <summary>
        /// Remembers the last facing, so Draw keeps the sprite flipped while the cat stands still.
        /// </summary>
        bool m_wasFlip = false;

        // Movement vars

        private bool isAlive;
        private bool isOnGround;
        private bool isOnIce;
        /// <summary>
        /// Copied from isOnIce only while grounded. A jump off ice therefore keeps ice acceleration
        /// and drag in the air.
        /// </summary>
        private bool wasOnIce;
        private bool isJumping;
        private bool wasJumping;
        /// <summary>
        /// Seconds since the current jump began, or 0 when no jump is in progress. DoJump uses it
        /// as the time along the launch curve.
        /// </summary>
        private float jumpTime;
        private bool isRunning;
        private bool isDown;
        /// <summary>
        /// Set by HandleCollisions when the cat is crouched under a low ceiling on ice or cloud. It
        /// overrides all input and forces the crouch animation.
        /// </summary>
        private bool forceDown;
        private bool isSpringJumping;
        private bool wasSpringJumping;
        /// <summary>
        /// Index picked at random between m_enigmaToxicStart and m_enigmaToxicStop, both inclusive,
        /// when toxicity starts. -1 means none, and Draw checks it in SCAN mode.
        /// </summary>
        public short m_enigma = -1;
        public short m_enigmaToxicStart = -1;
        public short m_enigmaToxicStop = -1;
        private bool colLadder;
        private bool isRebound;
        private bool wasRebound;
        public bool isHit;
        bool isHitCrouch;
        bool wasHitJumping;
        /// <summary>
        /// Latches isHit after the upward part of the knock-back ends. Update clears it on landing,
        /// or in the air once invicibleTimer drops below 40, and the HIT animation stays on while
        /// it is set.
        /// </summary>
        public bool wasHit;
        /// <summary>
        /// Drown sequence step. 0 is normal play, 1 freezes the cat, 2 waits 60 frames, 3 aims at
        /// the last safe tile, 4 glides there, then back to 0.
        /// </summary>
        public int isDrawn;
        int drawnTimer;
        public int invicibleTimer;
        /// <summary>
        /// Tile coordinates of the last solid, ice or cloud tile landed on. The drown sequence
        /// returns the cat to a point 40 pixels above its top centre.
        /// </summary>
        Point lastGoodTile;
        Vector2 drownDirection;
        /// <summary>
        /// Toxic kind: 0 none, 1 reverses horizontal input and blocks crouching, 2 blocks jumping
        /// and crouching.
        /// </summary>
        public short isToxic;
        int toxicTimer;
        /// <summary>
        /// Tile coordinates of the sign in the collision scan, or Point.Zero when there is none.
        /// HandleCollisions activates and deactivates signs when this changes.
        /// </summary>
        public Point onSign;
        /// <summary>
        /// True only on the frame the trigger starts Maou, because Update clears it each frame.
        /// After that the MAOU animation state keeps input and physics skipped.
        /// </summary>
        public bool isMaou;
        bool isOnCloud;
        /// <summary>
        /// Hit queued by Hit(). It is applied at the start of the next Update through OnHit.
        /// </summary>
        bool toHit;
        short hitEnergy;

        #endregion

        // Input state
        private float movement; // Gets how much the Cat is moving horizontally.
		/// <summary>
		/// Vertical analog input on a ladder, negative for up. It stays 0 when not touching a
		/// ladder.
		/// </summary>
		private float climb;    // Gets how much the Cat is climbing vertically.
        
        #region Position and bounds
        
		public bool IsAlive
        {
            get { return isAlive; }
        }

        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
            }
        }
        private Vector2 previousPosition;

        private float previousBottom;

        private Vector2 velocity;
        public Vector2 Velocity
        {
            get { return velocity; }
            set
            {
                velocity = value;
            }
        }

		/// <summary>
		/// World-space collision box: sprite position minus sprite origin, plus the state's local
		/// bound offset. For example, position (100,200), origin (32,64) and local bound
		/// (10,20,44,40) give a 44x40 box at (78,156).
		/// </summary>
		public Rectangle BoundingRectangle
		{
			get
			{
				int left = (int)Math.Round(Position.X - m_catState.Origin.X) + m_catState.m_localBound.X;
				int top = (int)Math.Round(Position.Y - m_catState.Origin.Y) + m_catState.m_localBound.Y;

				return new Rectangle(left, top, m_catState.m_localBound.Width, m_catState.m_localBound.Height);
			}
		}
        #endregion

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private CLASS_FNT font;

        /// <summary>
        /// Loads the state object first, because Reset sets its state. It then builds a font
        /// holding the jump tuning values and starts the ladder cue paused, so later Resume calls
        /// continue it.
        /// </summary>
        public GAME_Cat(Level _level, Vector2 _position, SpriteBatch _spriteBatch)
        {
            level = _level;

            LoadContent(_spriteBatch);

            Reset(_position);

            font = new CLASS_FNT("tmp/hop", level.Content, _spriteBatch);

            string txt = "MaxJumpTime : {0}\n" +
                         "JumpLaunchVelocity : {1}\n" +
                         "GravityAcceleration : {2}\n" +
                         "MaxFallSpeed : {3}\n" +
                         "JumpControlPower : {4}";
            // Shows MaxJumpTime together with the spring values of launch velocity, fall speed and
            // control power.
            string text = String.Format(txt,
                                          MaxJumpTime,
                                          JumpLaunchVelocitySpring,
                                          GravityAcceleration,
                                          MaxFallSpeedSpring,
                                          JumpControlPowerSpring);
            font.m_fntScaleX = font.m_fntScaleY = 0.5f;
            font.Ark_FntSetText(text);
            font.m_fntOriginX = font.m_fntOriginY = 0;

            m_sndLadder = CLASS_SOUND.Ark_SndGetSound("SFX_GAME_Cat_ladder");
            // Play followed by Pause leaves the cue ready for the Resume calls in
            // GACA_ProcessAnim.
            m_sndLadder.Play();
            m_sndLadder.Pause();
        }

        // Loads the player content.
        public void LoadContent(SpriteBatch _spriteBatch)
        {
            // Must run before Reset, which immediately sets an IDLE state on this object.
            m_catState = new GAME_CatState(this.Level.Content, _spriteBatch);

        }

        /// <summary>
        /// When the Cat dies, restarts it.
        /// </summary>
        /// <param name="_position">The position to come to life at.</param>
        public void Reset(Vector2 _position)
        {
            // Restores full energy (CAT_ENERGY * 2 = 6), clears the Maou gauge and invincibility,
            // and zeroes velocity. Toxic, drown and jump flags are left as they are.
            Position = _position;
            Velocity = Vector2.Zero;
            isAlive = true;
			m_catMaouJauge = 0;
            isMaou = false;
            invicibleTimer = 0;
            m_catState.GACT_SetState(GACT_STATE.IDLE);
            m_catEnergy = CAT_ENERGY * 2;
            m_catEnergyHeal = m_catEnergy;
            m_catEnergyHealTimer = 0;
        }

        /// <summary>
        /// Queues damage instead of applying it now. Update calls OnHit with the stored amount
        /// before it clears the input flags.
        /// </summary>
        public void Hit(short _energy)
        {
            toHit = true;
            hitEnergy = _energy;
        }

        /// <summary>
        /// Applies damage with 100 frames of invincibility and sets isHit, which DoJump turns into
        /// an upward knock-back. On death it sets DEAD, stops input motion and stops the ladder
        /// cue. Any hit also empties the Maou gauge and shakes the camera.
        /// </summary>
        public void OnHit(short _energy)
        {
            isHit = true;
            invicibleTimer = 100;
            LoseEnergy(_energy);
            if (!IsAlive)
            {
                m_catState.GACT_SetState(GACT_STATE.DEAD);
                movement = 0;
                if (this.m_sndLadder != null && !m_sndLadder.IsDisposed)
                {
                    m_sndLadder.Stop(AudioStopOptions.Immediate);
                }
            }
            m_catMaouJauge = 0;
            GAME_Camera.GACM_SetEftShake(8.0f, -30.0f, 0.0f, 1.0f);
        }

        /// <summary>
        /// Crouch-under-ceiling variant of OnHit. It sets isHitCrouch for the HIT_CROUCH animation,
        /// gives no knock-back and leaves the Maou gauge untouched.
        /// </summary>
        public void OnHitCrouch(short _energy)
        {
            isHitCrouch = true;
            invicibleTimer = 100;
            LoseEnergy(_energy);
            if (!IsAlive)
            {
                m_catState.GACT_SetState(GACT_STATE.DEAD);
                movement = 0;
            }
            GAME_Camera.GACM_SetEftShake(8.0f, -30.0f, 0.0f, 1.0f);
        }

        public void onJump()
        {
            // Dust particles at the cat's feet, then a jump sound for a normal jump, or a spring
            // sound plus a jump sound for a spring jump.
            CLASS_GEN gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_JUMP);
            gen.Ark_GenSetCoordXY(position.X, position.Y);

            if (isJumping)
                CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_jump");
            if (isSpringJumping)
            {
                CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_jump_spring");
                CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_jump");
            }
        }

        /// <summary>
        /// Called on entering a water tile. It costs one energy point and starts the isDrawn
        /// sequence that Update runs, even when energy is already 0. Particles and the splash sound
        /// play only while the cat still has energy.
        /// </summary>
        public void OnDrawn()
        {
			if (m_catEnergy > 0)
			{
				// Particules
				CLASS_GEN gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_DROWN);
				gen.Ark_GenSetCoordXY(position.X, position.Y);

				// SFX
				CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_plouf");
			}

			// Gameplay
			isDrawn = 1;
			// If this kills the cat, GACA_ProcessAnim picks DEAD ahead of any drowned state.
			LoseEnergy(1);
        }

        public void OnReachedExit()
        {
            // Leaves the cat in WIN with no movement. Movement is not reset again until the next
            // Update.
            m_catState.GACT_SetState(GACT_STATE.WIN);
            movement = 0;

			// SFX
			// Comes from level update
        }

        /// <summary>
        /// Does nothing while energy is already 0, apart from syncing the heal target. It then
        /// spawns one particle per lost icon, starting at the icon of the new energy. Example: 6
        /// minus 1 gives 5; 5 is odd so _nb stays 1, one particle, at icon 5/2 = 2.
        /// </summary>
        public void LoseEnergy(short _nb)
        {
            if (m_catEnergy > 0)
            {
                m_catEnergy -= _nb;
                if (m_catEnergy <= 0)
                {
                    // On death, _nb is cut to what was actually lost. Example: energy 1 and _nb 2
                    // give -1, so _nb becomes 2 + (-1) = 1 and energy is pinned to 0.
                    _nb += m_catEnergy;
                    m_catEnergy = 0;
                    isAlive = false;

                    // SFX
                    CLASS_SOUND.Ark_SndPlaySound("MUS_GAME_Lose");
                }
                else
                {
                    // SFX
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_hit");
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_hit_plus");
                }

                // An even result means the last point lost filled a whole icon's boundary, so one
                // fewer icon is counted. Example: 6 minus 2 gives 4, even, so _nb becomes 1 and
                // nbJauge is 1/2 + 1 = 1, at icon 2.
                if (m_catEnergy % 2 == 0) _nb--;
                short nbJauge = (short)(_nb / 2 + 1);
                for (short i = 0; i < nbJauge; i++)
                {
                    CLASS_GEN gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_ENERGY);
                    gen.Ark_GenSetCoordXY(level.m_sprItEnergy[i + m_catEnergy / 2].m_sprX, level.m_sprItEnergy[i + m_catEnergy / 2].m_sprY);
                }
            }
            // Runs even when no damage was taken, and drops any pending heal target.
            m_catEnergyHeal = m_catEnergy;
        }

        /// <summary>
        /// Only raises the heal target, capped at 6. Update then adds the points over several
        /// frames. Example: energy 3 and _nb 2 give target 5; Update steps 3 to 4 (5 rounded down
        /// to even), then eight frames later 4 to 5. Invincibility is granted even at full health.
        /// </summary>
        public void WinEnergy(short _nb)
        {
            invicibleTimer = 60;

            if (m_catEnergy < CAT_ENERGY * 2)
            {
                m_catEnergyHeal = (short)(m_catEnergy + _nb);
                if (m_catEnergyHeal > CAT_ENERGY * 2) m_catEnergyHeal = CAT_ENERGY * 2;
            }
        }

		/// <summary>
		/// Stomping an enemy bounces the cat through Rebound. When the level enables the gauge,
		/// each kill adds one, the sound plays on the kill that reaches the maximum, and the value
		/// is capped there.
		/// </summary>
		public void EnemyKill()
		{
			Rebound();
            if(level.m_activateItJauge){
                if (m_catMaouJauge == CAT_MAOU_NB_ENEMIES - 1)
                {
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Jauge_full");
                }

                m_catMaouJauge++;
                if (m_catMaouJauge > CAT_MAOU_NB_ENEMIES) m_catMaouJauge = CAT_MAOU_NB_ENEMIES;
            }
		}

        /// <summary>
        /// Tests a point against the collision box with edges included. Screen-space points
        /// (_underCamera false) are first mapped into world space with the inverse camera matrix.
        /// </summary>
        public bool ColPointInRect(float _x, float _y, bool _underCamera)
        {
            Vector2 point = new Vector2(_x, _y);
            if (!_underCamera)
                point = Vector2.Transform(point, Matrix.Invert(GAME_Camera.m_camera));

            if (BoundingRectangle.Left <= point.X &&
                BoundingRectangle.Right >= point.X &&
                BoundingRectangle.Top <= point.Y &&
                BoundingRectangle.Bottom >= point.Y)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Only the first contact sets the toxic kind, picks an m_enigma and starts the particles.
        /// Later contacts, even with the other kind, only refill the timer.
        /// </summary>
        public void StartToxic(short _toxic)
        {
            if (isToxic == 0)
            {
                toxicTimer = CAT_TOXIC_TIMER;
                isToxic = _toxic;
                if (m_enigmaToxicStart != -1 && m_enigmaToxicStop != -1)
                    m_enigma = (short)CLASS_TOOLS.m_random.Next(m_enigmaToxicStart, m_enigmaToxicStop + 1);

                m_genToxic = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_TOXIC_CAT);
            }
            else
            {
                toxicTimer = CAT_TOXIC_TIMER;
            }
        }

        /// <summary>
        /// Update also calls this on every frame with no toxic time left, so every step must be
        /// harmless when already stopped.
        /// </summary>
        public void StopToxic()
        {
            isToxic = 0;
            toxicTimer = 0;
            m_enigma = -1;
            if (m_genToxic != null) m_genToxic.Ark_GenKill();
            m_genToxic = null;
        }

        #region Process Loop

        /// <summary>
        /// Turns gamepad state into movement, climb, isRunning, isDown and isJumping. Update has
        /// already zeroed these values, so the += and -= here start from 0.
        /// </summary>
        private void GACA_ProcessInput()
        {
            // Overrides
            if (forceDown)
            {
                // Crouched under a low ceiling: no horizontal input, and every other control is
                // skipped.
                isDown = true;
                movement = 0;
                return;
            }
			// A full gauge plus the trigger starts Maou: the gauge is emptied and an attack
			// generator is placed 64 pixels above the cat. The generator is turned 180 degrees
			// when the sprite faces left.
			if (m_catMaouJauge == CAT_MAOU_NB_ENEMIES && (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(short)GAMEPAD_BUTTON.TRIGGER] & GAMEPAD_STATE.PRESSED) != GAMEPAD_STATE.UP)
			{
				isMaou = true;
				m_catMaouJauge = 0;
                CLASS_GEN gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_CAT_MAOU);
                gen.Ark_GenSetCoordXY(position.X, position.Y - 64);
                if ((m_catState.m_sprite.m_sprFlg & FLG_GPH.FLIPH) != 0)
                    gen.m_genAngStart = gen.m_genAngCur = 180.0f;

                CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_maou");
			}
            // Maou freezes all other control while either the flag or the MAOU state is active.
            if (isMaou || m_catState.m_state == GACT_STATE.MAOU) return;
            
			#region Controller processing
			// Controls the movement. 
            if (CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LLEFT] > 0)
                movement -= CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LLEFT];
            else if (CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LRIGHT] > 0)
                movement += CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LRIGHT];
            if (colLadder)
            {
                if (CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LUP] > 0)
                    climb -= CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LUP];
                else if (CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LDOWN] > 0)
                    climb += CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(short)GAMEPAD_BUTTON.LDOWN];
                else
                    climb = 0;
            }
            else
                climb = 0;
			// Running multiplies movement by 2.3, so full stick gives 2.3. GACA_ProcessAnim treats
			// |movement| > 1 as RUN and anything else as WALK.
			if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(short)GAMEPAD_BUTTON.X] & GAMEPAD_STATE.DOWN) != GAMEPAD_STATE.UP ||
			    (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(short)GAMEPAD_BUTTON.Y] & GAMEPAD_STATE.DOWN) != GAMEPAD_STATE.UP)
			{
				isRunning = true;
				movement *= 2.3f;
			}
			// Crouching cancels horizontal input, the running multiplier included, since that was
			// applied first.
			if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(short)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.DOWN) != GAMEPAD_STATE.UP)
			{
				isDown = true;
				movement = 0;
			}
			if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(short)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.DOWN) != GAMEPAD_STATE.UP)
			{
				isJumping = true;
			}
			#endregion

            // Toxic effects are applied last so they override the button results above.
            switch (isToxic)
            {
                case 1:
                    movement *= -1;
                    isDown = false;
                    break;
                case 2:
                    isJumping = false;
                    isDown = false;
                    break;
            }
        }

        /// <summary>
        /// Integrates one frame: horizontal acceleration from input, gravity or ladder climb, jump
        /// override, drag, speed caps and position. It then resolves tiles and zeroes velocity on
        /// any axis that did not move. Input and physics stop entirely during Maou.
        /// </summary>
        public void GACA_ProcessPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (isMaou || m_catState.m_state == GACT_STATE.MAOU)
                return;
            
			// Base velocity is a combination of horizontal movement control and
			// acceleration downward due to gravity.

			velocity.X += movement * ((isOnIce || wasOnIce) ? MoveAccelerationIce : (isOnGround ? MoveAccelerationGround : MoveAccelerationAir)) * elapsed;

			if (colLadder)
			{
				// On a ladder, falling speed is cancelled unless down is held, so the cat hangs in
				// place. Climb input then accelerates it, and the 0.65 factor damps the result
				// every frame.
				if (velocity.Y > 0 && !isDown)
					velocity.Y = 0;
				velocity.Y = MathHelper.Clamp(velocity.Y + climb * MoveAccelerationGround * elapsed, -MaxFallSpeed, MaxFallSpeed);
				velocity.Y = velocity.Y * AirDragFactor;
			}
			else
			{
				// Gravity adds 5000 per second, clamped to 800 per second each way, or 1000 during
				// a spring jump.
				velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, (isSpringJumping ? -MaxFallSpeedSpring : -MaxFallSpeed), (isSpringJumping ? MaxFallSpeedSpring : MaxFallSpeed));

			}
            // Applied after the clamp, so jump velocities such as the spring's roughly -3000 are
            // not limited by the fall cap.
            velocity.Y = DoJump(velocity.Y, gameTime);

			// Drag only applies when there is no horizontal input. Example on ground: 400 becomes
			// 232, then about 135, shrinking by 0.58 each frame.
			if (movement == 0)
            {
                if (isOnIce)
                {
                    if (isDown)
                        velocity.X *= IceDownDragFactor;
                    else
                        velocity.X *= IceDragFactor;
                }
                else if (wasOnIce)
                {
                    velocity.X *= IceJumpDragFactor;
                }
                else if (IsOnGround)
                    velocity.X *= GroundDragFactor;
                else
                    velocity.X *= AirDragFactor;
            }

            // fact scales the speed caps. Running on ground doubles them to 800. Afterwards fact
            // decays only on ice or ground (on ground 2, then 1.16, then clamped to 1) and stays
            // put in the air, so a running jump keeps the higher cap until landing.
            if (isRunning && isOnGround)
            {
                fact = 2;
            }
            else if (fact > 1)
            {
                if (isOnIce)
                {
                    if (isDown)
                        fact *= IceDownDragFactor;
                    else
                        fact *= IceDragFactor;
                }
                else if (IsOnGround)
                    fact *= GroundDragFactor;
                if (fact < 1)
                    fact = 1;
            }
            else
                fact = 1;

		// Prevent the Cat from going outside speeds.
		if (isOnIce || wasOnIce)
		{
			velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeedIce * fact, MaxMoveSpeedIce * fact);
		}
		else if (isOnGround)
		{
			velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeedGround * fact, MaxMoveSpeedGround * fact);
		}
		else
		{
			velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeedAir * fact, MaxMoveSpeedAir * fact);
		}
		// Apply velocity.
		position += velocity * elapsed;
        // Position is kept on whole pixels. The "did not move" tests after collision compare exact
        // floats and depend on this.
        position = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));

            // If the Cat is in the spring animation and the jump is finished, push him out of the ground.
        if (isSpringJumping && wasSpringJumping && jumpTime == 0)
            isSpringJumping = false;

            // If the Cat is falling, he must fall !
        if (velocity.Y >= 0f)
        {
            isSpringJumping = false;

            if (!wasHit)
                wasHit = isHit;
            isHit = false;

            isRebound = false;
        }

			// Collisions move position and set the ground, ice, ladder and crouch flags for the
			// rest of this frame and the next one.
			HandleCollisions(gameTime);

            // Si il ne se passe rien, remise à 0
			if (movement == 0 && (position.X == previousPosition.X))
			{
                // cas particulier, le tome se prend par erreur en plein dans le sol (flemme de regarder pourquoi y'a pas de correction)
				if (forceDown)
				{
					// Stuck while forced down: nudge 1 pixel along the current direction and set a
					// velocity that covers 1.2 pixels next frame (1.2 / elapsed * elapsed), for
					// example 72 per second at 1/60 s.
					if (velocity.X >= 0)
					{
						position.X += 1.0f;
                        velocity.X = 1.20f / elapsed;
					}
					else
					{
						position.X -= 1.0f;
                        velocity.X = -1.20f / elapsed;
					}
				}
				else
				{
					velocity.X = 0;
				}
			}
            // No vertical change after collisions means the cat landed or hit a ceiling, so the
            // vertical speed is dropped.
            if (position.Y == previousPosition.Y)
                velocity.Y = 0;

            // If the Cat is on a ladder, we want him on the ground
            if (colLadder)
            {
                // Ladder contact counts as ground, so DoJump can start a jump from a ladder and
                // ground drag applies.
                isOnGround = true;
            }
        }

        /// <summary>
        /// Picks the animation state in priority order: forced crouch, Maou, then drowning, hit,
        /// climbing, ladder, ground states and falling. If none applies while airborne and rising,
        /// the JUMP state set by DoJump stays.
        /// </summary>
        private void GACA_ProcessAnim()
        {
            // On ne veut pas déconner quand on sort de l'échelle avec le son
		    m_sndLadder.Pause();

			// SI il est vivant
			if (IsAlive)
			{
				// Increment anim depending state
				if (forceDown)
				{
                    // The crouch pair is chosen before the alive-only cases, so no other state can
                    // show while forced down.
                    if (isHitCrouch) m_catState.GACT_SetState(GACT_STATE.HIT_CROUCH);
                    else m_catState.GACT_SetState(GACT_STATE.CROUCH);
				}
                else if (isMaou)
                {
                    m_catState.GACT_SetState(GACT_STATE.MAOU);
                }
                else
				{
					// On ice, pressing against the current slide shows a spin. For walks, |m + v|
					// differs from |m| + |v| only when the signs differ; for example movement -1
					// with velocity 50 gives 49 against 51, so SPIN_WALK.
					if (movement != 0 && (isOnIce))
					{
						if (m_catState.m_state == GACT_STATE.RUN || m_catState.m_state == GACT_STATE.SPIN_RUN)
						{
							if ((movement < 0 && velocity.X > 0) || (movement > 0 && velocity.X < 0))
								m_catState.GACT_SetState(GACT_STATE.SPIN_RUN);
							else
								m_catState.GACT_SetState(GACT_STATE.RUN);
						}
						else if (m_catState.m_state == GACT_STATE.WALK || m_catState.m_state == GACT_STATE.SPIN_WALK)
						{
							if (Math.Abs(movement + velocity.X) != (Math.Abs(movement) + Math.Abs(velocity.X)))
								m_catState.GACT_SetState(GACT_STATE.SPIN_WALK);
							else
								m_catState.GACT_SetState(GACT_STATE.WALK);
						}
					}

					// Steps 1 and 2 show the drowned pose; steps 3 and 4 show the return glide.
					if (isDrawn == 1 || isDrawn == 2)
					{
						m_catState.GACT_SetState(GACT_STATE.DROWNED);
					}
					else if (isDrawn > 0)
					{
						m_catState.GACT_SetState(GACT_STATE.DROWNED_RETURN);
					}
					else if (isHit || wasHit)
					{
						m_catState.GACT_SetState(GACT_STATE.HIT);
					}
					else if (climb != 0)
					{
						m_catState.GACT_SetState(GACT_STATE.LADDER_CLIMB);

						// SFX
						m_sndLadder.Resume();
					}
					else if (colLadder)
					{
						if (movement != 0)
						{
							m_catState.GACT_SetState(GACT_STATE.LADDER_CLIMB);

							// SFX
							m_sndLadder.Resume();
						}
						else
						{
							m_catState.GACT_SetState(GACT_STATE.LADDER_IDLE);
						}
					}
					else if (isOnGround)
					{
						if (isDown)
						{
							m_catState.GACT_SetState(GACT_STATE.CROUCH);
						}
						else if (Math.Abs(Velocity.X) - 0.02f > 0)
						{
							if (Math.Abs(movement) > 1)
							{
								// A spin chosen above on ice is not replaced by a plain run or
								// walk.
								if (m_catState.m_state != GACT_STATE.SPIN_RUN)
									m_catState.GACT_SetState(GACT_STATE.RUN);
							}
							else
							{
								if (m_catState.m_state != GACT_STATE.SPIN_WALK)
									m_catState.GACT_SetState(GACT_STATE.WALK);
							}
						}
						else
						{
							m_catState.GACT_SetState(GACT_STATE.IDLE);
						}
					}
					else if (Velocity.Y > 0)
					{
						m_catState.GACT_SetState(GACT_STATE.FALL);
					}
				}
			}
			else
			{
				m_catState.GACT_SetState(GACT_STATE.DEAD);
			}
        }

        /// <summary>
        /// Runs once per frame. Order matters: healing, queued hit, input reset, then input and
        /// physics or a drown step, then animation, timers and state processing.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Remembers whether the cat was already running, so dust and sound fire only on the
            // frame RUN begins.
            bool saveRunFlag = (m_catState.m_state == GACT_STATE.RUN);
            if (m_catEnergyHealTimer > 0) m_catEnergyHealTimer--;
            if (m_catEnergyHeal > m_catEnergy)
            {
                if (m_catEnergyHealTimer <= 0)
                {
                    // Heals two points every eight frames, rounded down to an even value and
                    // capped at the target. The icon at (energy - 1) / 2, the one just filled,
                    // bounces.
                    m_catEnergyHealTimer = 8;
                    m_catEnergy += 2;
                    if (m_catEnergy % 2 == 1) m_catEnergy--;
                    if (m_catEnergy > m_catEnergyHeal) m_catEnergy = m_catEnergyHeal;
                    level.m_sprItEnergy[(m_catEnergy - 1) / 2].Ark_SprSetEffectBounce(8, 0.5f, 0.5f);
                    level.m_sprItEnergy[(m_catEnergy - 1) / 2].m_sprEftBounceOn = true;

					// SFX
					CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Energy");
                }
            }
            else
                m_catEnergyHeal = m_catEnergy;

            if (toHit) 
            {
                toHit = false;
                OnHit(hitEnergy);
            }

            // Reset flags that will be set by the gamepad or keyboard.
            movement = 0.0f;
            climb = 0.0f;
            isJumping = false;
            isRunning = false;
            isDown = false;
            isMaou = false;
			// Pour gérer le cas où il se prend le sol en plein saut.
            if (isOnGround)
            {
                wasHit = false;
                wasRebound = false;
            }
            else if (invicibleTimer < 40)
                wasHit = false;

            #region Move to a specific position

            // Garde en mémoire la position actuelle
            previousPosition = Position;

            #endregion

			if (isDrawn == 0)
			{
		        GACA_ProcessInput();
				GACA_ProcessPhysics(gameTime);
			}
            else if (isDrawn == 1)
            {
                // First drown frame: stop all motion and start a 60-frame wait.
                velocity.X = 0;
                velocity.Y = 0;
                drawnTimer = 60;
                isDrawn++;
            }
            else if (isDrawn == 2)
            {
                drawnTimer--;
                if (drawnTimer <= 0)
                    isDrawn++;
            }
            else if (isDrawn == 3)
            {
                // Target is the top centre of the last safe tile's local bound, lifted 40 pixels.
                // The offset to it is stored once and used for the whole glide.
                GAME_Tile tile = Level.GetTile(lastGoodTile.X, lastGoodTile.Y);
                Vector2 lastPos = new Vector2(lastGoodTile.X * GAME_Tile.GATI_WIDTH + tile.m_localPosition.X + tile.m_localBound.Center.X, lastGoodTile.Y * GAME_Tile.GATI_HEIGHT + tile.m_localPosition.Y + tile.m_localBound.Top - 40);
                drownDirection.X = lastPos.X - position.X;
                drownDirection.Y = lastPos.Y - position.Y;
                isDrawn++;
            }
            else if (isDrawn == 4)
            {
                GAME_Tile tile = Level.GetTile(lastGoodTile.X, lastGoodTile.Y);
                Vector2 lastPos = new Vector2(lastGoodTile.X * GAME_Tile.GATI_WIDTH + tile.m_localPosition.X + tile.m_localBound.Center.X, lastGoodTile.Y * GAME_Tile.GATI_HEIGHT + tile.m_localPosition.Y + tile.m_localBound.Top - 40);
                // Moves one eighth of the stored offset per frame, so the glide takes about eight
                // frames. Example: offset (-160,-80) gives steps of (-20,-10).
                position.X += drownDirection.X / 8;
                position.Y += drownDirection.Y / 8;

                // Ends once the target is reached or passed on either axis, where the product
                // turns non-positive. A zero offset component therefore ends it on the first
                // frame. The cat snaps to the target and gets 50 frames of invincibility.
                if (((lastPos.X - position.X) * drownDirection.X <= 0) || ((lastPos.Y - position.Y) * drownDirection.Y <= 0))
                {
                    position.X = lastPos.X;
                    position.Y = lastPos.Y;
                    invicibleTimer = 50;
                    isDrawn = 0;
                }
            }

			GACA_ProcessAnim();

            // Count invicibleTimer
            if (invicibleTimer > 0)
            {
                 // When invincibility runs out, the crouch-hit flag is cleared so HIT_CROUCH is no
                 // longer chosen.
                 invicibleTimer--;
                if ((invicibleTimer == 0))
                    isHitCrouch = false;
            }

            // Toxic
            if (toxicTimer > 0)
            {
                toxicTimer--;
            }
            else
            {
                // Called every frame while no toxic time is left, not only when it expires.
                StopToxic();
            }
            // Keeps the toxic particles 50 pixels above the cat.
            if (m_genToxic != null)
                m_genToxic.Ark_GenSetCoordXY(position.X, position.Y - 50);

            m_catState.Process();

            if (saveRunFlag == false && m_catState.m_state == GACT_STATE.RUN)
            {
                CLASS_GEN gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_JUMP);
                gen.Ark_GenSetCoordXY(position.X, position.Y);
                CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Cat_run");
            }
        }

        #endregion
        #region Physics

        /// <summary>
        /// Returns the vertical velocity for this frame. A jump starts on a fresh press while
        /// grounded, a new spring contact, a new hit or a new rebound, and continues while jumpTime
        /// is running. The cat follows launch * factJump * (1 - (t / max)^power). Example for a
        /// normal jump at t = 1/60: ratio 0.048, square root 0.218, so about -1290.
        /// </summary>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // Jump begin
            if ((isJumping || isSpringJumping || isHit || isRebound) && (!wasJumping && IsOnGround && isJumping || jumpTime > 0.0f || !wasSpringJumping && isSpringJumping || !wasHitJumping && isHit || !wasRebound && isRebound))
			{
                // First frame only: play the effects and lock in the running boost (1.7) for the
                // whole jump.
                if (jumpTime == 0)
                {
                    onJump();
                    factJump = isRunning ? 1.7f : 1;
                }

                jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if ((m_catState.m_state != GACT_STATE.HIT) && (m_catState.m_state != GACT_STATE.DEAD))
                {
                    m_catState.GACT_SetState(GACT_STATE.JUMP);
                }
			}

            // If the jump is finished, stops the action
            if ((isJumping || isSpringJumping || isHit || isRebound) && 0.0f < jumpTime && jumpTime <= (isSpringJumping ? MaxJumpTimeSpring : (isRebound ? ((factJump > 1) ? 0.05f : 0.0233333333f) : MaxJumpTime)))
                velocityY = (isSpringJumping ? JumpLaunchVelocitySpring : JumpLaunchVelocity) * factJump *
					        (1.0f - (float)Math.Pow(jumpTime / (isSpringJumping ? MaxJumpTimeSpring : MaxJumpTime), isSpringJumping ? JumpControlPowerSpring : JumpControlPower));
            else
                jumpTime = 0.0f;

            // These previous-frame copies give the edge detection in the start test, so holding a
            // button or staying on a spring does not restart the jump.
            wasRebound = isRebound;
            wasHitJumping = isHit;
            wasSpringJumping = isSpringJumping;
            wasJumping = isJumping;
            return velocityY;
        }

        /// <summary>
        /// Clearing wasRebound makes DoJump treat the bounce as new, even while a rebound is
        /// already active.
        /// </summary>
        public void Rebound()
        {
            isRebound = true;
            wasRebound = false;
        }

        #region Level Collision

        /// <summary>
        /// Resets the contact flags, resolves cloud tiles, then resolves every other tile twice;
        /// the second pass handles overlap left after the first pass's moves. It then activates or
        /// deactivates the sign tile when the sign under the cat changes.
        /// </summary>
        private void HandleCollisions(GameTime gameTime)
        {
            Point saveOnSign = onSign;

            // We default to the Cat not being on the ground.
            isOnGround = false;
            isOnCloud = false;
            isOnIce = false;
            forceDown = false;
            colLadder = false;
            onSign = Point.Zero;

            HandleCollisionsClouds(gameTime); // normal test with fix of direction
            HandleCollisionsElse(gameTime); // just standard test with deep condition
            /* stupid fix because test are done 2 times */
            HandleCollisionsElse(gameTime); // Tile standard

            if (saveOnSign != onSign)
            {
                if (saveOnSign != Point.Zero)
                    Level.GetTile(saveOnSign.X, saveOnSign.Y).GATI_Deactivate();
                if (onSign != Point.Zero)
                    Level.GetTile(onSign.X, onSign.Y).GATI_Activate();
            }
        }

        /// <summary>
        /// Scans two tiles beyond the box on each side, from floor(Left/W) - 2 to ceil(Right/W) +
        /// 1, and likewise vertically. Only cloud tiles that overlap, and are entered from above,
        /// are resolved.
        /// </summary>
        private void HandleCollisionsClouds(GameTime gameTime)
        {
            // Get the Cat's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            int leftTile = (int)Math.Floor((float)bounds.Left / GAME_Tile.GATI_WIDTH) - 2;
            int rightTile = (int)Math.Ceiling((float)bounds.Right / GAME_Tile.GATI_WIDTH) - 1 + 2;
            int topTile = (int)Math.Floor((float)bounds.Top / GAME_Tile.GATI_HEIGHT) - 2;
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / GAME_Tile.GATI_HEIGHT) - 1 + 2;

            for (int y = topTile; y <= bottomTile; ++y) // tous les Y sans exception
            {
                for (int x = leftTile; x <= rightTile; ++x) // tous les X sans exception
                {
                    // If this is a cloud tile
					if (Level.GetTile(x, y) != null && Level.GetTile(x, y).m_type == GATI_TYPE.CLOUD)
					{
						// Get the collision of the tile and skip if empty.
						GATI_COLLISION collision = Level.GetCollision(x, y);
						if (collision != GATI_COLLISION.Passable)
						{
							Rectangle tileBounds = Level.GetBounds(x, y);
							Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
							if (depth != Vector2.Zero)
							{
								float absDepthX = Math.Abs(depth.X);
								float absDepthY = Math.Abs(depth.Y);
								// Resolves vertically when the vertical overlap is the smaller
								// one, or always for platforms.
								if (absDepthY < absDepthX || collision == GATI_COLLISION.Platform)
								{
									// If we crossed the top of a tile, we are on the ground.
									if (previousBottom <= tileBounds.Top)
									{
										isOnGround = true;
                                        isOnCloud = true;
                                        // Subtracts the cloud's stored m_catMove and clears it, so
                                        // that offset is applied once. The cloud also becomes the
                                        // return point after drowning.
                                        Position -= ((GAME_Tile_Cloud)Level.GetTile(x, y)).m_catMove;
                                        ((GAME_Tile_Cloud)Level.GetTile(x, y)).m_catMove = Vector2.Zero;
                                        lastGoodTile.X = x;
                                        lastGoodTile.Y = y;
									}

									// Ignore platforms, unless we are on the ground.
                                    if (collision == GATI_COLLISION.Impassable || IsOnGround)
                                    {
                                        // Resolve the collision along the Y axis.
                                        Position = new Vector2(Position.X, Position.Y + depth.Y);

                                        // Recalculate our bounding rectangle.
                                        bounds = BoundingRectangle;
                                    }
								}
							}
						}
					}
                }
            }
        }

        /// <summary>
        /// Scans one tile beyond the box, skipping clouds. Solid tiles resolve on the smaller
        /// overlap axis and apply their landing or ceiling effects. Passable tiles act as triggers:
        /// toxic, spring, ladder, sign, checkpoint and light switches.
        /// </summary>
        private void HandleCollisionsElse(GameTime gameTime)
        {
            // Get the Cat's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            int leftTile = (int)Math.Floor((float)bounds.Left / GAME_Tile.GATI_WIDTH) - 1;
            int rightTile = (int)Math.Ceiling((float)bounds.Right / GAME_Tile.GATI_WIDTH) - 1 + 1;
            int topTile = (int)Math.Floor((float)bounds.Top / GAME_Tile.GATI_HEIGHT) - 1;
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / GAME_Tile.GATI_HEIGHT) - 1 + 1;

            bool springing = false;
            Point springTile = Point.Zero;

            for (int y = topTile; y <= bottomTile; ++y) // tous les Y sans exception
            {
                for (int x = leftTile; x <= rightTile; ++x) // tous les X sans exception
                {

					if (Level.GetTile(x, y) == null || Level.GetTile(x, y).m_type != GATI_TYPE.CLOUD)
					{
						#region Base collision

						// Get the collision of the tile and skip if empty.
						GATI_COLLISION collision = Level.GetCollision(x, y);
						if (collision != GATI_COLLISION.Passable)
						{
							Rectangle tileBounds = Level.GetBounds(x, y);
							Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
							if (depth != Vector2.Zero)
							{
								float absDepthX = Math.Abs(depth.X);
								float absDepthY = Math.Abs(depth.Y);
								if (absDepthY < absDepthX || collision == GATI_COLLISION.Platform)
								{
									// If we crossed the top of a tile, we are on the ground.
									if (previousBottom <= tileBounds.Top)
									{
										// The next tile is a trap and the cat is already above it
										GAME_Tile nextTile = null;
										// If the next tile right is a spike or water tile and the
										// cat's centre is already past this tile's right edge,
										// this tile is skipped so the hazard tile handles the
										// contact.
										if (x < rightTile)
											nextTile = Level.GetTile(x + 1, y);
										if (nextTile != null && (nextTile.m_type == GATI_TYPE.PIC_BAS || nextTile.m_type == GATI_TYPE.WATER) && Position.X > tileBounds.Right)
											continue;

										// action par défaut
										isOnGround = true;
										if (Level.GetTile(x, y) != null)
										{
											switch (Level.GetTile(x, y).m_type)
											{
												case GATI_TYPE.ICE:
													isOnIce = true;
													lastGoodTile.X = x;
													lastGoodTile.Y = y;
													break;
												case GATI_TYPE.BREAKABLE:
													// Breakable tiles react only while the animation
													// state is RUN. Particles and sound play only when
													// GATI_PlayerRun reports true.
													if (m_catState.m_state == GACT_STATE.RUN)
													{
														if (Level.GetTile(x, y).GATI_PlayerRun())
														{
															#region Particules break

															CLASS_GEN gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_BREAKABLE);
															gen.Ark_GenSetCoordXY(x * GAME_Tile.GATI_WIDTH, y * GAME_Tile.GATI_HEIGHT);

															// SFX
															CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Tile_break");

															#endregion
														}
													}
													break;
												case GATI_TYPE.CLOUD:
                                                    Position -= ((GAME_Tile_Cloud)Level.GetTile(x, y)).m_catMove;
                                                    lastGoodTile.X = x;
                                                    lastGoodTile.Y = y;
													break;
												case GATI_TYPE.PIC_BAS:
													if (invicibleTimer == 0)
													{
														OnHit(1);
													}
													break;
												case GATI_TYPE.WATER:
													// Water drowns only when the cat's centre X lies
													// inside the tile and it is not invincible. Entering
													// its edge alone does nothing.
													if (Position.X > tileBounds.Left && Position.X < tileBounds.Right)
													{
														if (invicibleTimer == 0)
														{
															OnDrawn();
														}
													}
													break;
												default:
													lastGoodTile.X = x;
													lastGoodTile.Y = y;
													break;
											}
										}
									}
									else if (Level.GetTile(x, y) != null)
									{
										switch (Level.GetTile(x, y).m_type)
										{
											// Ceiling spikes hurt when touched from below, that
											// is, when the tile was not crossed from above.
											case GATI_TYPE.PIC_HAUT:
												if (invicibleTimer == 0) 
												{
													OnHit(1);
												}
												break;
										}}

									// Ignore platforms, unless we are on the ground.
                                    if (collision == GATI_COLLISION.Impassable || IsOnGround)
                                    {
                                        // Resolve the collision along the Y axis.
                                        if (this.isOnCloud)
                                        {
                                            // just protect hitting head ceiling
                                            if (depth.Y < 0)
                                                Position = new Vector2(Position.X, Position.Y + depth.Y);
                                            else
                                            {
                                                if (absDepthX < 20)
                                                {
                                                    if (depth.X < 0 && Level.GetTile(x - 1, y) != null && Level.GetTile(x - 1, y).m_collision != GATI_COLLISION.Impassable)
                                                        Position = new Vector2(Position.X + depth.X, Position.Y);
                                                    else if (depth.X > 0 && Level.GetTile(x + 1, y) != null && Level.GetTile(x + 1, y).m_collision != GATI_COLLISION.Impassable)
                                                        Position = new Vector2(Position.X + depth.X, Position.Y);
                                                }
                                                else position.X = previousPosition.X;
                                            }
                                        }
                                        else
                                            Position = new Vector2(Position.X, Position.Y + depth.Y);

                                        // Recalculate our bounding rectangle.
                                        bounds = BoundingRectangle;
                                    }
								}
                                else if (collision == GATI_COLLISION.Impassable)
                                {
                                    // Side contact with a solid tile: push out along X only.
                                    Position = new Vector2(Position.X + depth.X, Position.Y);

                                    // Recalculate our bounding rectangle.
                                    bounds = BoundingRectangle;
                                }
								// Marks overlapped full-leaf tiles inside the level as collided.
								if (x >= 0 && y >= 0 && x < level.Width && y < level.Height)
									if (Level.GetTile(x, y).m_type == GATI_TYPE.LEAVES_FULL)
									    Level.GetTile(x, y).m_isColide = true;
							}
						}
						else if (Level.GetTile(x, y) != null)
						{
							switch (Level.GetTile(x, y).m_type)
							{
								#region Collision Bonus

								case GATI_TYPE.TOXIC1:
								case GATI_TYPE.TOXIC2:
									// The cat must touch it
									Rectangle tileBounds = Level.GetBounds(x, y);
									Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

									if (depth != Vector2.Zero)
									{
										switch (Level.GetTile(x, y).m_type)
										{
											case GATI_TYPE.TOXIC1:
												StartToxic(1);
												break;
											case GATI_TYPE.TOXIC2:
												StartToxic(2);
												break;
										}
									}
									break;
								case GATI_TYPE.SPRING:
									// The cat must touch it
									tileBounds = Level.GetBounds(x, y);
									depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
									// Reduces to: grounded, or on a ladder while above the
									// spring's centre (depth.Y < 0). Only the last matching spring
									// in the scan is kept.
									if (depth != Vector2.Zero && ((isOnGround || (colLadder)) &&
	                                      (isOnGround || (colLadder && depth.Y < 0))))
									{
										springing = true;
										springTile.X = x;
										springTile.Y = y;
									}
									break;
								case GATI_TYPE.LADDER:
									// The cat must touch it
									tileBounds = Level.GetBounds(x, y);
									depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
									if (depth != Vector2.Zero)                  
									    colLadder = true;
									break;
	                            // Recorded for any sign tile in the scan range, without an overlap
	                            // test.
	                            case GATI_TYPE.SIGN:
	                                onSign.X = x;
	                                onSign.Y = y;
	                                break;
	                            case GATI_TYPE.CHECKPOINT:
	                                // First contact saves the checkpoint and marks it in
	                                // m_checkpointList. For levels after index 0 it also copies
	                                // the saved treasure states for this level into the level's
	                                // current state. Every contact activates the tile.
	                                if (!Level.GetTile(x, y).m_active)
	                                {
	                                    Level.m_checkpointOn = true;
	                                    Level.m_checkpoint.X = x;
	                                    Level.m_checkpoint.Y = y;
	                                    Level.m_checkpointList[Level.GetTile(x, y).m_num] = true;

	                                    if (Level.m_levelIndex > 0)
	                                    {
	                                        for (int i = 0; i < Level.m_tresorsState.Length; i++)
	                                        {
	                                            Level.m_tresorsState[i] = CLASS_SAVE.m_saveData.m_savTresors[Level.m_levelIndex - 1][i];
	                                        }
	                                    }
	                                }
	                                Level.GetTile(x, y).GATI_Activate();
	                                break;
	                            case GATI_TYPE.TRIG_LIGHT_LEFT:
	                                // The cat must touch it
	                                tileBounds = Level.GetBounds(x, y);
	                                depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

									if (depth != Vector2.Zero)
									{
										// The sign of depth.X shows which side of the trigger the
										// cat overlaps: one side turns the light on, the other
										// turns it off. The right-hand trigger uses the opposite
										// sign.
										if (depth.X < 0)
										{
											level.ActivateLight();
										}
										else
										{
											level.DeactivateLight();
										}
									}
									break;
								case GATI_TYPE.TRIG_LIGHT_RIGHT:
									// The cat must touch it
									tileBounds = Level.GetBounds(x, y);
									depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
									if (depth != Vector2.Zero)
									{
										if (depth.X > 0)
										{
											level.ActivateLight();
										}
										else
										{
											level.DeactivateLight();
										}
									}
									break;
								#endregion
							}
						}

						#endregion
					}
				}
			}

            /*** Cas particulier du Crouching ***/
            if (isOnGround)
            {
                // Crouching on ice or cloud: for each inner column whose top-row tile is
                // impassable, an overlap over 10 pixels with the tile below it forces the crouch.
                // Releasing down under a ceiling spike, with the cat's centre inside it and no
                // invincibility, deals a crouch hit.
                if (isOnIce || isOnCloud)
                {
                    if (m_catState.m_state == GACT_STATE.CROUCH || m_catState.m_state == GACT_STATE.HIT_CROUCH)
                    {
                        for (int x = leftTile + 1; x <= rightTile - 1; ++x) // pour chaque tile de la cave
                        {
                            if (Level.GetTile(x, topTile) != null && Level.GetTile(x, topTile).m_collision == GATI_COLLISION.Impassable)
                            {
                                Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, Level.GetBounds(x, topTile + 1));
                                if (Math.Abs(depth.X) > 10)
                                {
                                    forceDown = true;
                                    if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(short)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.DOWN) == GAMEPAD_STATE.UP)
                                    {// EXCELLENTE CONDITION !
                                        if (Position.X > Level.GetBounds(x, topTile).Left && Position.X < Level.GetBounds(x, topTile).Right && Level.GetTile(x, topTile).m_type == GATI_TYPE.PIC_HAUT && invicibleTimer == 0)
                                        {
                                            OnHitCrouch(1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!forceDown)
                isHitCrouch = false;

            // The spring fires only if the cat is still grounded or on a ladder after all
            // resolution. isSpringJumping is then picked up by DoJump next frame.
            if (springing)
            {
                if (isOnGround || (colLadder))
                {
					isSpringJumping = true;
                    Level.GetTile(springTile.X, springTile.Y).GATI_PlayerColide();
                }
            }

            // Only grounded frames update wasOnIce, so the value from the last surface carries
            // through a jump.
            if (isOnGround)
                wasOnIce = isOnIce;
            // Next frame's landing test compares tile tops against this bottom.
            previousBottom = bounds.Bottom;

            #endregion
        }
        #endregion


/// <summary>
/// Places and flips the sprite, then draws it unless it is in the off phase of the invincibility
/// blink. The sprite is tinted for toxicity by passing true to Display.
/// </summary>
public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Matrix _camera)
{
    // The ladder cue is silenced while the level is in SCAN mode.
    if (level.m_state == GAME_LEVEL_STATE.SCAN && m_sndLadder.IsPlaying)
        m_sndLadder.Pause();

    // Mangement of the Flip
    if (((movement > 0) ||
        ((movement == 0) && !m_wasFlip)) && level.m_state == GAME_LEVEL_STATE.PLATFORM)
    {
        m_wasFlip = false;

        m_catState.m_sprite.Ark_SprResetFlg(FLG_GPH.FLIPH);
    }
    else if (((movement < 0) ||
        ((movement == 0) && m_wasFlip)) && level.m_state == GAME_LEVEL_STATE.PLATFORM)
    {
        m_wasFlip = true;

        m_catState.m_sprite.m_gphFlg |= FLG_GPH.FLIPH;
    }
    else if ((level.m_state == GAME_LEVEL_STATE.SCAN) && (m_enigma != -1))
        m_catState.m_sprite.Ark_SprResetFlg(FLG_GPH.FLIPH);

    m_catState.m_sprite.m_sprX = Position.X;
    m_catState.m_sprite.m_sprY = Position.Y;

    // Blinks in the last 50 frames of invincibility: drawn when timer % 10 is 6 to 9. For example,
    // 37 is drawn and 33 is hidden. WIN and DEAD are always drawn.
    if ((invicibleTimer == 0) || (invicibleTimer > 50) || (invicibleTimer % 10 > 5) || m_catState.m_state == GACT_STATE.WIN || m_catState.m_state == GACT_STATE.DEAD)
    {
        if (isToxic != 0)
            m_catState.Display(true);
        else
            m_catState.Display(false);
    }

	// setting position
	font.m_fntX = 100;
    // Fixes the font's position on every draw. The text was set in the constructor.
    font.m_fntY = 100;
}
}
}
