/*
 * Enemy that does not die when killed. Kill flickers it for 60 frames, switches it to ATTACK and
 * exposes m_enigmaHit through m_enigma until it returns to MOVE with -1. A real kill happens only
 * after Hit flags it and Update then calls base.Kill. Once it is dead and nearly transparent, two
 * tiles beside its start cell become passable.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LowLevel;

namespace Scale.GAME
{
	class GAME_Enemy_Enigma : GAME_Enemy
	{
		private bool m_passable;
		private int m_timerAnimDead;
		private int m_timerInvisible;

		public short m_enigmaHit;

		public GAME_Enemy_Enigma(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
			: base(_level, _position, _case, _type, _content, _spriteBatch)
		{
			m_passable = false;
			m_timerAnimDead = 0;
			m_timerInvisible = 0;
			m_enigmaHit = -1;
		}

		public override void Kill(bool _maou)
		{
			m_timerInvisible = 60;
			m_invisible = true;
			m_enigma = m_enigmaHit;

			GAEN_SetState(GAEN_STATE.ATTACK);
			m_timerAnimDead = m_timerInvisible;
			CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_hit_bulldog");
		}

		public void Hit()
		{
			// Deferred kill: the next Update clears both timers and calls base.Kill.
			m_isToKill = true;
		}

		public override void Update(GameTime gameTime)
		{
			if (m_isToKill) {
				m_isToKill = false;
				m_timerInvisible = 0;
				m_timerAnimDead = 0;
				base.Kill(false);
				return;
			}

			if (m_timerInvisible > 0) {
				m_timerInvisible--;

				if ((m_timerInvisible % 10) > 5) {
					m_sprite.m_sprRGBA.A = 255;
				} else {
					m_sprite.m_sprRGBA.A = 0;
				}
			} else {
				m_invisible = false;
				m_timerInvisible = 0;
			}

			if (m_timerAnimDead > 0) {
				m_timerAnimDead--;
				if (m_timerAnimDead == 0) {
					GAEN_SetState(GAEN_STATE.MOVE);
					m_enigma = -1;
				}
				return;
			}

			// Runs once: alpha below 50 after death opens the tiles two columns right of
			// startCase, on its row and the row above.
			if (!m_passable && m_dead && m_sprite.m_sprRGBA.A < 50) {
				m_passable = true;

				level.GetTile(startCase.X + 2, startCase.Y - 1).m_collision = GATI_COLLISION.Passable;
				level.GetTile(startCase.X + 2, startCase.Y).m_collision = GATI_COLLISION.Passable;
			}
		}
	}
}
