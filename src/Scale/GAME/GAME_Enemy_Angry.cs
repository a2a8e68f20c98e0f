/*
 * Enemy that survives its first hit. The first Kill spends the single life, flickers the sprite
 * for 60 frames and holds the DIE state for 60 frames while skipping the base update. It then
 * comes back in ATTACK at speed 14*64. A later Kill goes to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LowLevel;
using Microsoft.Xna.Framework.GamerServices;

namespace Scale.GAME
{
	class GAME_Enemy_Angry : GAME_Enemy
	{
		private short m_life;
		private int m_timerAnimDead;
		private int m_timerInvisible;

		public GAME_Enemy_Angry(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
			: base(_level, _position, _case, _type, _content, _spriteBatch)
		{
			m_life = 1;
			m_timerAnimDead = 0;
			m_timerInvisible = 0;
			m_invisible = false;
		}

		public override void Update(GameTime gameTime)
		{
			if (m_dead) {
				return;
			}

			if (m_timerInvisible > 0) {
				m_timerInvisible--;

				// The flicker depends on the remainder mod 10: values 6 to 9 are opaque and 0 to 5
				// are hidden, so the sprite shows 4 frames out of every 10.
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
					m_sprite.m_sprRGBA.A = 255;
					GAEN_SetState(GAEN_STATE.ATTACK);
					m_speed = 14 * 64;
				}
				return;
			}

			base.Update(gameTime);
		}

		public override void Kill(bool _maou)
		{
			// m_life starts at 1, so only the second hit reaches base.Kill.
			if (m_life > 0) {
				m_life--;
				m_timerInvisible = 60;
				m_invisible = true;
			} else {
				base.Kill(false);
				return;
			}

			GAEN_SetState(GAEN_STATE.DIE);
			switch (m_type) {
				case GAEN_TYPE.PIG:
					CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_hit_pig");
					break;
				case GAEN_TYPE.SPACECOW:
					CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_hit_spacecow");
					break;
			}
			m_timerAnimDead = 60;
		}
	}
}
