/*
 * Abstract XNA game component base that holds a GAME_RETOUR result and a content manager, and
 * makes each subclass implement Display.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LowLevel
{
    public abstract class CLASS_GAMECOMPONENT : GameComponent
    {
        public GAME_RETOUR m_retour;
        public ContentManager m_content;

        public CLASS_GAMECOMPONENT(Game game) : base(game)
        {
            // Each component starts at AUCUN until a subclass stores another result.
            m_retour = GAME_RETOUR.AUCUN;
        }

        public virtual void Dispose()
        {
            base.Dispose();
        }

        public abstract void Display(GameTime gameTime);
    }
}
