/*
 * Enemy that rests at its start height, hops on a fixed timer, and fires at the player on another
 * timer when the player is close enough. When the shot timer expires in range, Update starts a
 * particle generator aimed by enemy type and player side, then enters ATTACK. GAEN_SetState holds
 * any state change requested during ATTACK in m_nextState until the attack animation reaches its
 * last frame. Each update applies gravity, lets DoJump override the vertical velocity during a
 * launch, moves, and clamps the position so it never goes below the start height.
 */
using System;
using Microsoft.Xna.Framework;
using LowLevel;
using Scale.GAME;

namespace Scale.GAME
{
    class GAME_Enemy_Jump : GAME_Enemy
    {
        /// <summary>
        /// Both timers count Update calls, not seconds.
        /// </summary>
        const int TIMER_TIR = 90;
        const int TIMER_JUMP = 120;
        /// <summary>
        /// Velocities are in position units per second and acceleration in units per second
        /// squared; negative Y is upward.
        /// </summary>
        const float MAX_JUMP_TIME = 0.35f;
        const float JUMP_LAUNCH_VELOCITY = -1650.0f;
        const float JUMP_CONTROL_POWER = 0.5f;
        const float GRAVITY_ACCELERATION = 3200.0f;
        const float MAX_FALL_SPEED = 800.0f;

        /// <summary>
        /// State to switch to once the current attack animation finishes.
        /// </summary>
        GAEN_STATE m_nextState;

        int m_tirTimer;
        CLASS_GEN m_lastGen;
        int m_jumpTimer;
        bool m_isJumping;
        bool m_wasJumping;
        float m_jumpTime;
        float m_velocityY;

        public GAME_Enemy_Jump(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, Microsoft.Xna.Framework.Content.ContentManager _content, Microsoft.Xna.Framework.Graphics.SpriteBatch _spriteBatch)
            : base(_level, _position, _case, _type, _content, _spriteBatch)
        {
            // The first shot check comes after 45 updates; later ones come every TIMER_TIR
            // updates.
            m_tirTimer = 45;
            m_jumpTimer = TIMER_JUMP;
            m_isJumping = false;
            m_wasJumping = false;
            m_velocityY = 0.0f;
            m_nextState = m_state;
        }
        /// <summary>
        /// Requests outside MOVE..NB, and repeats of the current state, are ignored. During ATTACK
        /// a request is only stored for later. Entering ATTACK saves the current state so the enemy
        /// can resume it. Any accepted change restarts the animation.
        /// </summary>
        public override void GAEN_SetState(GAEN_STATE _newState)
        {
            if (_newState >= GAEN_STATE.MOVE && _newState < GAEN_STATE.NB && m_state != _newState)
            {
                if (m_state == GAEN_STATE.ATTACK)
                {
                    m_nextState = _newState;
                    return;
                }
                else if (_newState == GAEN_STATE.ATTACK)
                {
                    m_nextState = m_state;
                }

                m_state = _newState;
                m_sprite.m_sprFrmCur = 0;
                m_sprite.m_sprAnmSpeedCur = 0;
            }
        }

        /// <summary>
        /// Jump time advances on the first call of a jump, or while a launch is under way. Within
        /// MAX_JUMP_TIME the gravity velocity is replaced by a decaying launch velocity; otherwise
        /// it is returned unchanged.
        /// </summary>
        float DoJump(float velocityY, GameTime gameTime)
        {
            if (m_isJumping == true)
            {
                if (m_wasJumping == false || m_jumpTime > 0.0f)
                {
                    m_jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (m_state != GAEN_STATE.DIE)
                    {
                        GAEN_SetState(GAEN_STATE.JUMP);
                    }
                }

                // For example, t = 0.0875 gives t/0.35 = 0.25, whose square root is 0.5, so the
                // velocity is -1650 × 0.5 = -825.
                if (0.0f < m_jumpTime && m_jumpTime <= MAX_JUMP_TIME)
                {
                    velocityY = JUMP_LAUNCH_VELOCITY * (1.0f - (float)Math.Pow(m_jumpTime / MAX_JUMP_TIME, JUMP_CONTROL_POWER));
                }
                else
                {
                    // Past the window jump time resets to 0. Because m_wasJumping is now true, it
                    // stays at 0, so no new launch starts until m_isJumping has gone false.
                    m_jumpTime = 0.0f;
                }
            }
            else
            {
                m_jumpTime = 0.0f;
            }

            // Remembering the previous flag means that holding m_isJumping true launches only
            // once.
            m_wasJumping = m_isJumping;

            return velocityY;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 oldPos = Position;

            if (m_dead == true)
                return;

            if (m_tirTimer > 0)
            {
                m_tirTimer--;
                if (m_tirTimer == 0)
                {
                    m_tirTimer = TIMER_TIR;

                    // A shot is fired only when the player is within 1544 units horizontally and
                    // 24 × 60 = 1440 units vertically.
                    if (Math.Abs(this.Position.X - this.level.Player.Position.X) <= 1544.0f && Math.Abs(this.Position.Y - this.level.Player.Position.Y) <= 24.0f * 60.0f)
                    {
                        if (level.Player.Position.X < Position.X)
                        {
                            switch (this.m_type)
                            {
                                case GAEN_TYPE.ROBOT:
                                    m_lastGen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_ROBOT);
                                    m_lastGen.m_genAngStart = m_lastGen.m_genAngCur = 180.0f;
                                    break;
                                case GAEN_TYPE.MOUSE:
                                    m_lastGen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_CHEESE_LEFT);
                                    break;
                            }
                        }
                        else
                        {
                            switch (this.m_type)
                            {
                                case GAEN_TYPE.ROBOT:
                                    m_lastGen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_ROBOT);
                                    // The robot generator is aimed by angle, 0 toward the right
                                    // and 180 toward the left; the mouse uses separate left and
                                    // right presets instead.
                                    m_lastGen.m_genAngStart = m_lastGen.m_genAngCur = 00.0f;
                                    break;
                                case GAEN_TYPE.MOUSE:
                                    m_lastGen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.ATTACK_CHEESE_RIGHT);
                                    break;
                            }
                        }

                        GAEN_SetState(GAEN_STATE.ATTACK);
                    }
                }
            }

            // The generator follows the enemy 64 units above its position. Tracking stops once
            // m_tirTimer drops to 75, which is 15 updates after a shot, or when the generator is
            // neither active nor flagged TOKILL.
            if (m_lastGen != null)
            {
                m_lastGen.Ark_GenSetCoordXY(Position.X, Position.Y - 64.0f);

                if (m_tirTimer <= 75 || (((m_lastGen.m_genFlg & FLG_GEN.ACTIVE) == 0) && ((m_lastGen.m_genFlg & FLG_GEN.TOKILL) == 0)))
                {
                    m_lastGen = null;
                }
            }

            // After TIMER_JUMP updates a jump is requested on every update. Once the enemy falls
            // (velocity greater than 0), the timer restarts and the request ends.
            if (m_jumpTimer > 0)
            {
                m_jumpTimer--;
            }
            else
            {
                m_isJumping = true;

                if (m_velocityY > 0.0f)
                {
                    m_jumpTimer = TIMER_JUMP;
                    m_isJumping = false;
                }
            }

            // Gravity is applied first and clamped to ±800; DoJump can then overwrite the result
            // during a launch.
            m_velocityY = MathHelper.Clamp(m_velocityY + GRAVITY_ACCELERATION * elapsed, -MAX_FALL_SPEED, MAX_FALL_SPEED);
            m_velocityY = DoJump(m_velocityY, gameTime);

            this.position.Y += this.m_velocityY * elapsed;
            // The start height acts as the floor.
            if (this.position.Y > this.startPosition.Y)
                this.position.Y = this.startPosition.Y;

            // No vertical movement means the enemy is resting on the floor, so velocity resets and
            // MOVE is requested; while attacking, that request is only queued.
            if (Position.Y == oldPos.Y)
            {
                m_velocityY = 0.0f;
                GAEN_SetState(GAEN_STATE.MOVE);
            }

            switch (m_state)
            {
                // At the last attack frame, m_state is set to NB so that GAEN_SetState sees a real
                // change and applies m_nextState instead of queuing it again.
                case GAEN_STATE.ATTACK:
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
