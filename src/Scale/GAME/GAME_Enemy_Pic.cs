/*
 * Enemy variant with no behaviour of its own. Its constructor forwards every argument to
 * GAME_Enemy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LowLevel;
using Microsoft.Xna.Framework.GamerServices;

namespace Scale.GAME
{
	class GAME_Enemy_Pic : GAME_Enemy
	{
		public GAME_Enemy_Pic(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
			: base(_level, _position, _case, _type, _content, _spriteBatch)
		{
		}
	}
}
