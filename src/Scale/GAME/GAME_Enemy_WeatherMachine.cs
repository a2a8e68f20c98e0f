/*
 * Switches a weather machine between two particle setups. Turned off, it shows clouds at the
 * machine and animates its sprite at speed 6. Turned on, it removes the clouds, adds local snow,
 * starts a background snow generator held in a static field for all machines, and animates at
 * speed 3. Construction leaves the machine off, and Update does nothing, so only TurnOn and
 * TurnOff change it.
 */
using Microsoft.Xna.Framework;
using LowLevel;

namespace Scale.GAME
{
    class GAME_Enemy_WeatherMachine : GAME_Enemy
    {
        /// <summary>
        /// Static, so the background snow is one effect for the whole level rather than one per
        /// machine.
        /// </summary>
        static CLASS_GEN m_genGlobalSnow;
        CLASS_GEN m_genClouds, m_genSnow;

        public GAME_Enemy_WeatherMachine(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, Microsoft.Xna.Framework.Content.ContentManager _content, Microsoft.Xna.Framework.Graphics.SpriteBatch _spriteBatch)
            : base(_level, _position, _case, _type, _content, _spriteBatch)
        {
            m_genGlobalSnow = null;
            m_genClouds = null;
            m_genSnow = null;
            TurnOff();
        }

        public override void TurnOn()
        {
            // The background snow is created only if no generator is currently held.
            if (m_genGlobalSnow == null)
                m_genGlobalSnow = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_BG_NEIGE);

            m_genSnow = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_NEIGE_MACHINE);
            m_genSnow.Ark_GenSetCoordXY(Position.X - 30, Position.Y - 140);

            // Both the generator and its m_genRef are stopped before the reference is dropped, so
            // the clouds disappear along with their particles.
            if (m_genClouds != null)
            {
                m_genClouds.Ark_GenKill();
                m_genClouds.m_genRef.Ark_GenKillBoulette();
                m_genClouds = null;
            }

            if (m_sprite != null)
                m_sprite.m_sprAnmSpeed = 3;
        }

        public override void TurnOff()
        {
            m_genClouds = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_CLOUDS_MACHINE);
            m_genClouds.Ark_GenSetCoordXY(Position.X - 40, Position.Y - 140);

            // Turning any machine off removes the shared background snow as well as this machine's
            // own snow.
            if (m_genGlobalSnow != null)
            {
                m_genGlobalSnow.Ark_GenKill();
                m_genGlobalSnow.m_genRef.Ark_GenKillBoulette();
                m_genGlobalSnow = null;
            }

            if (m_genSnow != null)
            {
                m_genSnow.Ark_GenKill();
                m_genSnow.m_genRef.Ark_GenKillBoulette();
                m_genSnow = null;
            }

            if (m_sprite != null)
                m_sprite.m_sprAnmSpeed = 6;
        }

        public override void Update(GameTime gameTime)
        {
        }
    }
}
