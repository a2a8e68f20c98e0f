/*
 * Enemy whose death opens a passage. On the first update where it is dead and its sprite alpha is
 * below 50, it sets nine tiles to Passable: the 3x3 block from one column left to one column right
 * of startCase, and from two rows above it down to its own row. m_passable makes this happen only
 * once.
 */
#region Using statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Scale.GAME
{
    class GAME_Enemy_Rockhead : GAME_Enemy
    {
        bool m_passable;
        public GAME_Enemy_Rockhead(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_level, _position, _case, _type, _content, _spriteBatch)
        {
            m_passable = false;
        }

        public override void Update(GameTime gameTime)
        {
            // A pending kill is consumed and passed to Kill, and the update returns, so the tile
            // check waits for a later frame.
            if (m_isToKill == true)
            {
                m_isToKill = false;
                this.Kill(m_maouKill);
                return;
            }
            // Waiting for alpha under 50 of 255 keeps the tiles solid until the fade is nearly
            // done.
            if (m_passable == false && m_dead == true && m_sprite.m_sprRGBA.A < 50)
            {
                m_passable = true;
                level.GetTile(startCase.X - 1, startCase.Y - 2).m_collision = GATI_COLLISION.Passable;
                level.GetTile(startCase.X, startCase.Y - 2).m_collision = GATI_COLLISION.Passable;
                level.GetTile(startCase.X + 1, startCase.Y - 2).m_collision = GATI_COLLISION.Passable;

                level.GetTile(startCase.X - 1, startCase.Y - 1).m_collision = GATI_COLLISION.Passable;
                level.GetTile(startCase.X, startCase.Y - 1).m_collision = GATI_COLLISION.Passable;
                level.GetTile(startCase.X + 1, startCase.Y - 1).m_collision = GATI_COLLISION.Passable;

                level.GetTile(startCase.X - 1, startCase.Y).m_collision = GATI_COLLISION.Passable;
                level.GetTile(startCase.X, startCase.Y).m_collision = GATI_COLLISION.Passable;
                level.GetTile(startCase.X + 1, startCase.Y).m_collision = GATI_COLLISION.Passable;
            }
        }
    }
}
