/*
 * Runs a multi-phase boss enemy. Hit and Kill take life away and move m_phase along a fixed
 * sequence: WALK, ANGRY_1, PROTECT, ANGRY_2, TIR, ANGRY_3, FLY, and finally death. Each hit that
 * changes phase starts a 60-update knock-back, during which only gravity is applied; when it runs
 * out, SetPhase resets speed and every timer for the new phase. In normal updates the phase drives
 * the behaviour: timed jumps when angry, reviving helpers in PROTECT, particle shots in TIR, and a
 * hover with dives in FLY. Gravity, the jump curve, the attack-end check and the base update
 * follow. GAEN_SetState holds back state changes while an attack plays.
 */
using System;
using Microsoft.Xna.Framework;
using LowLevel;
using System.Collections.Generic;
namespace Scale.GAME
{
    class GAME_Enemy_Boss : GAME_Enemy
    {
        /// <summary>
        /// Helper enemies that the PROTECT phase revives, one at a time, when they are dead.
        /// </summary>
        public List<GAME_Enemy> m_sbyres = new List<GAME_Enemy>();

        public GAEN_BOSS_PHASES m_phase;
        /// <summary>
        /// The state to return to once the ATTACK animation reaches its last frame.
        /// </summary>
        GAEN_STATE m_nextState;

        /// <summary>
        /// Starts at 20. The Hit path alone takes 1, 1, 2, 1, 4, 1 and 6 across the seven phases,
        /// 16 in total.
        /// </summary>
        short m_life;

        /// <summary>
        /// Both count down once per Update. While m_timerAnimDead is above zero the boss only
        /// falls; m_timerInvisible drives the blinking.
        /// </summary>
        int m_timerAnimDead, m_timerInvisible;

        // Jump timer
        const int TIMER_JUMP = 120;
        /// <summary>
        /// Counts down during the angry phases; at zero a jump is requested.
        /// </summary>
        int m_jumpTimer;
        // Jump state
        bool m_isJumping, m_wasJumping;
        // Jump duration accumulation
        float m_jumpTime;
        
        /// <summary>
        /// The jump's rising window, in seconds of accumulated game time.
        /// </summary>
        const float MAX_JUMP_TIME = 0.35f;

        /// <summary>
        /// Negative means upward. The launch speed shrinks to 0 over MAX_JUMP_TIME, following the
        /// curve in DoJump.
        /// </summary>
        const float JUMP_LAUNCH_VELOCITY = -1650f;
        // Gravity
        const float GRAVITY_ACCELERATION = 3200f;
        const float MAX_FALL_SPEED = 800f;
        // Velocity within the current frame.
        float m_velocityY;

        // Jump Control power
        const float JUMP_CONTROL_POWER = 0.5f;

        // SBYRES !!!
        const int TIMER_SBYRES = 120;
        int m_sbyresTimer;

        // TIR !!
        const int TIMER_TIR = 90;
        int m_tirTimer;
        /// <summary>
        /// The particle generator from the last shot, kept so it can follow the boss.
        /// </summary>
        CLASS_GEN m_lastGen;

        // FLY !
        const int TIMER_FLY_ATTACK = 180;
        /// <summary>
        /// 1 while rising to the hover height, 2 once hovering.
        /// </summary>
        short m_flyState;
        /// <summary>
        /// The hover target, fixed at construction 264 units above the spawn point.
        /// </summary>
        Vector2 m_flyPosition;
        bool m_flyAttackOn;
        int m_flyAttackTimer;
        /// <summary>
        /// The hover Y recorded when a dive starts; the sine offset is measured from it.
        /// </summary>
        float m_flyYStart;

        public short m_enigmaPhaseWalk;
        public short m_enigmaPhaseProtect;
        public short m_enigmaStop;

        public GAME_Enemy_Boss(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, Microsoft.Xna.Framework.Content.ContentManager _content, Microsoft.Xna.Framework.Graphics.SpriteBatch _spriteBatch)
            : base(_level, _position, _case, _type, _content, _spriteBatch)
        {
            m_phase = GAEN_BOSS_PHASES.WALK;
            m_life = 20;

            m_timerAnimDead = 0;
            m_timerInvisible = 0;
            m_invisible = false;

            m_jumpTimer = TIMER_JUMP;
            m_isJumping = false;
            m_wasJumping = false;
            m_velocityY = 0f;

            m_sbyresTimer = TIMER_SBYRES;
            m_tirTimer = TIMER_TIR;

            m_flyState = 1;
            m_flyPosition.X = _position.X;
            m_flyPosition.Y = _position.Y - 264;
            m_flyAttackOn = false;
            m_flyAttackTimer = TIMER_FLY_ATTACK;

            // -1 is the value SetPhase writes to m_enigma as "none"; Kill copies these fields into
            // m_enigma.
            m_enigmaPhaseWalk = m_enigmaStop = -1;
        }

        /// <summary>
        /// While ATTACK is playing, any request other than DIE is stored in m_nextState and applied
        /// when the attack ends. Entering ATTACK stores the current state so it can be restored
        /// later. Out-of-range states and requests for the current state are ignored.
        /// </summary>
        public override void GAEN_SetState(GAEN_STATE _newState)
        {
            if (_newState >= 0 && _newState < GAEN_STATE.NB && m_state != _newState)
            {
                if (m_state == GAEN_STATE.ATTACK && _newState != GAEN_STATE.DIE)
                {
                    m_nextState = _newState;
                    return;
                }
                else if (_newState == GAEN_STATE.ATTACK)
                    m_nextState = m_state;

                m_state = _newState;

                // A new state restarts the sprite animation from its first frame.
                m_sprite.m_sprFrmCur = 0;
                m_sprite.m_sprAnmSpeedCur = 0;
            }
        }

        /// <summary>
        /// Called when the knock-back timer runs out after a hit. Every phase returns to MOVE; the
        /// angry phases run at 896 and the others at 128. The timers and fly values are also reset,
        /// so the new phase always starts from a clean state.
        /// </summary>
        void SetPhase()
        {
            switch (m_phase)
            {
                case GAEN_BOSS_PHASES.WALK:
                    GAEN_SetState(GAEN_STATE.MOVE);
                    m_speed = 128;
                    break;
                case GAEN_BOSS_PHASES.PROTECT:
                    GAEN_SetState(GAEN_STATE.MOVE);
                    m_speed = 128;
                    break;
                case GAEN_BOSS_PHASES.TIR:
                    GAEN_SetState(GAEN_STATE.MOVE);
                    m_speed = 128;
                    break;
                case GAEN_BOSS_PHASES.FLY:
                    GAEN_SetState(GAEN_STATE.MOVE);
                    m_speed = 128;
                    break;
                case GAEN_BOSS_PHASES.ANGRY_1:
                case GAEN_BOSS_PHASES.ANGRY_2:
                case GAEN_BOSS_PHASES.ANGRY_3:
                    GAEN_SetState(GAEN_STATE.MOVE);
                    m_speed = 896;
                    break;
            }

            // Makes the boss fully visible again, in case the blinking ended on a hidden frame.
            m_sprite.m_sprRGBA.A = 255;
            m_enigma = -1;

            m_jumpTimer = TIMER_JUMP;
            m_isJumping = false;
            m_wasJumping = false;
            m_velocityY = 0f;

            m_sbyresTimer = TIMER_SBYRES;
            m_tirTimer = TIMER_TIR;

            m_flyState = 1;
            m_sprEnemy[0].m_sprEftMoveSinOn = false;
            m_flyAttackOn = false;
            m_flyAttackTimer = TIMER_FLY_ATTACK;
        }

        /// <summary>
        /// Moves the boss one phase along and takes away life. Every phase except FLY starts 60
        /// updates of blinking and 60 of knock-back. A hit in FLY puts the boss into DIE and passes
        /// the kill to the base class at once.
        /// </summary>
        public void Hit()
        {
            switch (m_phase)
            {
                case GAEN_BOSS_PHASES.WALK:
                    // Trace from full life: 20→19 (WALK), 18 (ANGRY_1), 16 (PROTECT), 15
                    // (ANGRY_2), 11 (TIR), 10 (ANGRY_3), then 4 after the final FLY hit.
                    m_life--;
                    m_phase = GAEN_BOSS_PHASES.ANGRY_1;
                    break;
                case GAEN_BOSS_PHASES.ANGRY_1:
                    m_life--;
                    m_phase = GAEN_BOSS_PHASES.PROTECT;
                    break;
                case GAEN_BOSS_PHASES.PROTECT:
                    m_life -= 2;
                    m_phase = GAEN_BOSS_PHASES.ANGRY_2;
                    break;
                case GAEN_BOSS_PHASES.ANGRY_2:
                    m_life--;
                    m_phase = GAEN_BOSS_PHASES.TIR;
                    break;
                case GAEN_BOSS_PHASES.TIR:
                    m_life -= 4;
                    m_phase = GAEN_BOSS_PHASES.ANGRY_3;
                    break;
                case GAEN_BOSS_PHASES.ANGRY_3:
                    m_life--;
                    m_phase = GAEN_BOSS_PHASES.FLY;
                    break;

                case GAEN_BOSS_PHASES.FLY:
                    m_life -= 6;

                    GAEN_SetState(GAEN_STATE.DIE);
                    base.Kill(false);
                    return;
            }

            m_timerInvisible = 60;
            m_invisible = true;

            // DIE is used here as the knock-back animation, not as death; SetPhase leaves it when
            // m_timerAnimDead reaches 0.
            GAEN_SetState(GAEN_STATE.DIE);
            m_timerAnimDead = 60;
        }

        /// <summary>
        /// A kill only turns into a phase change in the cases that call Hit. WALK, TIR and FLY
        /// blink for 120 updates and set m_enigma instead. PROTECT reacts only when _maou is true.
        /// </summary>
        public override void Kill(bool _maou)
        {
            switch (m_phase)
            {
                case GAEN_BOSS_PHASES.WALK:
                case GAEN_BOSS_PHASES.TIR:
                case GAEN_BOSS_PHASES.FLY:
                    m_timerInvisible = 120;
                    m_invisible = true;
                    // The phase-specific enigma value is taken from m_enigmaPhaseWalk for all
                    // three of these phases.
                    m_enigma = m_enigmaPhaseWalk;
                    break;
                case GAEN_BOSS_PHASES.ANGRY_1:
                    Hit();
                    return;
                case GAEN_BOSS_PHASES.PROTECT:
                    if (_maou == true)
                    {
                        m_timerInvisible = 120;
                        m_invisible = true;
                        m_enigma = m_enigmaPhaseProtect;
                    }
                    else
                        return;
                    break;
                case GAEN_BOSS_PHASES.ANGRY_2:
                    // ANGRY_2 soaks kills down to 15 life before it advances. Entering at 16, one
                    // kill leaves 15, and the next calls Hit, which drops life to 14 and switches
                    // to TIR.
                    if (m_life > 15)
                    {
                        m_life--;
                        m_timerInvisible = 60;
                        m_invisible = true;
                    }
                    else
                        Hit();
                    break;
                case GAEN_BOSS_PHASES.ANGRY_3:
                    // ANGRY_3 does the same down to 7: entering at 10, three kills leave 7, and
                    // the fourth calls Hit, giving 6 and FLY. A later FLY hit then takes 6 and
                    // brings life to 0.
                    if (m_life > 7)
                    {
                        m_life--;
                        m_timerInvisible = 60;
                        m_invisible = true;
                    }
                    else
                        Hit();
                    break;
                default:
                    // Any other phase loses one life per kill and dies outright when life reaches
                    // 0.
                    m_life--;
                    if (m_life == 0)
                    {
                        GAEN_SetState(GAEN_STATE.DIE);
                        base.Kill(false);
                        return;
                    }
                    m_timerInvisible = 60;
                    m_invisible = true;
                    break;
            }

            // After a Hit this request is ignored, since the state is already DIE. The knock-back
            // length is then set equal to the blink length.
            GAEN_SetState(GAEN_STATE.DIE);
            m_timerAnimDead = m_timerInvisible;
        }

        /// <summary>
        /// Returns the vertical velocity for this frame. While m_isJumping holds and the
        /// accumulated time is within MAX_JUMP_TIME, the launch speed replaces the given velocity.
        /// At t = 0.0875 s the ratio is 0.25, its square root is 0.5, and the velocity is -825. At
        /// t = 0.35 s it reaches 0.
        /// </summary>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // If the boss wants to jump
            if (m_isJumping)
            {
                // Begin or continue a jump
                if (!m_wasJumping || m_jumpTime > 0.0f)
                {
                    // Time accumulates only when a jump starts (the flag has just turned on) or is
                    // already running. After the window ends and resets to 0, a held flag does not
                    // start another jump.
                    m_jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (m_state != GAEN_STATE.DIE)
                        GAEN_SetState(GAEN_STATE.JUMP);
                }

                if (0.0f < m_jumpTime && m_jumpTime <= MAX_JUMP_TIME)
                    velocityY = JUMP_LAUNCH_VELOCITY * (1.0f - (float)Math.Pow(m_jumpTime / MAX_JUMP_TIME, JUMP_CONTROL_POWER));
                // Or end a jump
                else
                    m_jumpTime = 0.0f;
            }
            else
                m_jumpTime = 0.0f;

            // Remembering the previous flag is what separates a new jump from one that is still
            // held.
            m_wasJumping = m_isJumping;

            return velocityY;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Kept so the landing check can see whether the vertical position changed this frame.
            Vector2 lastPosition = Position;

            // Update enemy
            if (m_dead == false)
            {
                if (m_timerInvisible > 0)
                {
                    m_timerInvisible--;
                    // Blinks while counting down: with remainders 6 to 9 the boss is visible, and
                    // with 0 to 5 it is hidden, which gives 4 visible updates in every 10.
                    if (m_timerInvisible % 10 > 5)
                        m_sprite.m_sprRGBA.A = 255;
                    else
                        m_sprite.m_sprRGBA.A = 0;
                }
                else
                {
                    m_invisible = false;
                    m_timerInvisible = 0;
                }

                // During knock-back only gravity moves the boss. Phase behaviour and base.Update
                // are skipped until the timer reaches 0, and SetPhase then starts the new phase.
                if (m_timerAnimDead > 0)
                {
                    m_timerAnimDead--;
                    if (m_timerAnimDead == 0)
                        SetPhase();

                    m_velocityY = MathHelper.Clamp(m_velocityY + GRAVITY_ACCELERATION * elapsed, -MAX_FALL_SPEED, MAX_FALL_SPEED);
                    position.Y += m_velocityY * elapsed;

                    // startPosition.Y acts as the floor; the boss is never placed below it.
                    if (position.Y > startPosition.Y)
                        position.Y = startPosition.Y;

                    if (Position.Y == lastPosition.Y)
                        m_velocityY = 0f;
                }
                else
                {
                    switch (m_phase)
                    {
                        case GAEN_BOSS_PHASES.ANGRY_1:
                        case GAEN_BOSS_PHASES.ANGRY_2:
                        case GAEN_BOSS_PHASES.ANGRY_3:
                            // After 120 updates a jump is requested. Once the boss begins falling
                            // (positive velocity), the request is dropped and the countdown
                            // restarts.
                            if (m_jumpTimer > 0)
                                m_jumpTimer--;
                            else
                            {
                                m_isJumping = true;

                                if (m_velocityY > 0f)
                                {
                                    m_jumpTimer = TIMER_JUMP;
                                    m_isJumping = false;
                                }
                            }
                            break;
                        case GAEN_BOSS_PHASES.PROTECT:
                            if (m_sbyresTimer > 0)
                                m_sbyresTimer--;
                            else
                            {
                                m_sbyresTimer = TIMER_SBYRES;

                                // At most one helper is revived per 120-update tick: the first
                                // dead one in list order.
                                for (int cnt = 0; cnt < m_sbyres.Count; cnt++)
                                {
                                    if (m_sbyres[cnt].m_dead == true)
                                    {
                                        m_sbyres[cnt].Reset();
                                        break;
                                    }
                                }
                            }
                            break;
                        case GAEN_BOSS_PHASES.TIR:
                            if (m_tirTimer > 0)
                            {
                                m_tirTimer--;
                                // A shot is considered every 90 updates, and fires only if the
                                // player is within 1544 units horizontally and 1440 vertically.
                                // The particle direction faces the player.
                                if (m_tirTimer == 0)
                                {
                                    m_tirTimer = TIMER_TIR;

                                    if (Math.Abs(Position.X - level.Player.Position.X) <= 1544f && Math.Abs(Position.Y - level.Player.Position.Y) <= 1440f)
                                    {
                                        if (level.Player.Position.X < Position.X)
                                            m_lastGen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_CHEESE_LEFT);
                                        else
                                            m_lastGen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_CHEESE_RIGHT);

                                        GAEN_SetState(GAEN_STATE.ATTACK);
                                    }
                                }
                            }

                            // The last generator is kept 64 units above the boss every update,
                            // even between shots.
                            if (m_lastGen != null)
                                m_lastGen.Ark_GenSetCoordXY(Position.X, Position.Y - 64f);
                            break;
                    }

                    // GRAVITY
                    if (m_phase != GAEN_BOSS_PHASES.FLY)
                    {
                        // Gravity is applied first and DoJump may then replace it, so during the
                        // rising window the jump curve wins.
                        m_velocityY = MathHelper.Clamp(m_velocityY + GRAVITY_ACCELERATION * elapsed, -MAX_FALL_SPEED, MAX_FALL_SPEED);
                        m_velocityY = DoJump(m_velocityY, gameTime);
                        position.Y += m_velocityY * elapsed;

                        if (position.Y > startPosition.Y)
                            position.Y = startPosition.Y;

                        // An unchanged Y, for example when the boss is held at the floor, counts
                        // as landed: velocity is cleared and the state returns to MOVE.
                        if (Position.Y == lastPosition.Y)
                        {
                            m_velocityY = 0f;
                            GAEN_SetState(GAEN_STATE.MOVE);
                        }
                    }
                    else
                    {
                        switch (m_flyState)
                        {
                            case 1:
                                // Rises 4 units per update until it reaches the hover height, then
                                // switches on the sprite's sine movement.
                                position.Y -= 4;
                                if (position.Y < m_flyPosition.Y)
                                {
                                    position.Y = m_flyPosition.Y;
                                    m_flyState = 2;
                                    m_sprEnemy[0].Ark_SprSetEffectMoveSin(40, 0, 12);
                                    m_sprEnemy[0].m_sprEftMoveSinOn = true;
                                }
                                break;
                            case 2:
                                if (m_flyAttackOn == true)
                                {
                                    m_flyAttackTimer--;
                                    // The dive starts with the timer at 0 and goes down to -50, so
                                    // the offset follows half a sine wave. It peaks 240 units
                                    // below the start at -25 (screen Y grows downward) and is back
                                    // at the start at -50.
                                    position.Y = m_flyYStart + (float)Math.Sin(-m_flyAttackTimer * MathHelper.Pi / 50f) * 240f;

                                    if (m_flyAttackTimer <= -50)
                                    {
                                        m_flyAttackTimer = TIMER_FLY_ATTACK;
                                        m_flyAttackOn = false;
                                    }
                                }
                                else
                                {
                                    m_flyAttackTimer--;
                                    // Hovers for 180 updates between dives, recording the current
                                    // Y as the dive's base when the countdown ends.
                                    if (m_flyAttackTimer <= 0)
                                    {
                                        m_flyAttackOn = true;
                                        m_flyYStart = position.Y;
                                    }

                                    GAEN_SetState(GAEN_STATE.MOVE);
                                }
                                break;
                        }
                    }

                    switch (m_state)
                    {
                        case GAEN_STATE.ATTACK:
                            // When the attack animation reaches its last frame, the state is set
                            // to NB first. This stops GAEN_SetState from seeing ATTACK or an
                            // unchanged state, so m_nextState is applied.
                            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmNb - 1)
                            {
                                m_state = GAEN_STATE.NB;
                                GAEN_SetState(m_nextState);
                            }
                            break;
                    }

                    base.Update(gameTime);
                }
            }
        }
    }
}
