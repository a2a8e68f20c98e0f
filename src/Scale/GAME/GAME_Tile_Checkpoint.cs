/*
 * Checkpoint tile that turns active the first time GATI_Activate runs, starting its decoration
 * animation and sound. InitActive sets the animation for a tile that is already active, with no
 * sound.
 */
using Microsoft.Xna.Framework;
using LowLevel;

namespace Scale.GAME
{
	class GAME_Tile_Checkpoint : GAME_Tile
	{
		public GAME_Tile_Checkpoint(GATI_TYPE _type, GATI_COLLISION _collision, bool _active)
			: base(_type, _collision)
		{
			m_active = _active;
		}

		public void InitActive()
		{
			m_decoTile.m_sprite.Ark_SprSetAnim(6, 0, 4, -1, 4);
			m_decoTile.m_sprite.m_sprFlg |= FLG_GPH.AUTOPLAY;
		}

		public override void GATI_Activate()
		{
			// Later activations do nothing, so the sound plays once per tile.
			if (!m_active) {
				m_decoTile.m_sprite.Ark_SprSetAnim(6, 0, 1, -1, 4);
				m_decoTile.m_sprite.m_sprFlg |= FLG_GPH.AUTOPLAY;
				
				CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Checkpoint");

				m_active = true;
			}
		}
	}
}
