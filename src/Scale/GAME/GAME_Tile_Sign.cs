/*
 * Holds a sign's text and an action flag. Activating the sign shows its decoration sprite with a
 * bounce effect, and deactivating it hides the sprite by setting alpha to 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using LowLevel;

namespace Scale.GAME
{
    class GAME_Tile_Sign : GAME_Tile
    {
        public string m_text;
        public bool m_action;

        public GAME_Tile_Sign(GATI_TYPE _type, GATI_COLLISION _collision, string _text)
            : base(_type, _collision)
        {
            m_text = _text;

            m_action = false;
        }

        public override void GATI_Activate()
        {
            // Alpha is set back to 255 because deactivation hides the sprite through alpha alone.
            m_decoTile.m_decoTile.m_sprite.m_sprRGBA.A = 255;
            m_decoTile.m_decoTile.m_sprite.Ark_SprSetEffectBounce(25, 0.4f, 0.75f, 1.5f);
            m_decoTile.m_decoTile.m_sprite.m_sprEftBounceOn = true;
        }

        public override void GATI_Deactivate()
        {
            m_decoTile.m_decoTile.m_sprite.m_sprRGBA.A = 0;
        }
    }
}
