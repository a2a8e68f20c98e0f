/*
 * A tile that, the first time it is run over, starts a sine wobble and a fade, becomes passable 20
 * GATI_Process calls later, and switches itself off once its alpha reaches 0.
 */
namespace Scale.GAME
{
    class GAME_Tile_Breakable : GAME_Tile
    {
        /// <summary>
        /// -1 means untouched, a positive value counts down, and 0 means broken; the constructor
        /// also adds the tile to m_listTilesToProcess.
        /// </summary>
        int m_deleteTimer;

        public GAME_Tile_Breakable(GATI_TYPE _type, GATI_COLLISION _collision)
            : base(_type, _collision)
        {
            m_deleteTimer = -1;

            m_listTilesToProcess.Add(this);
        }

        public override bool GATI_PlayerRun()
        {
            if (m_deleteTimer == -1)
            {
                m_deleteTimer = 20;
                m_sprite.Ark_SprSetEffectMoveSin(8, 10, 0);
                m_sprite.m_sprEftMoveSinOn = true;
                m_sprite.Ark_SprSetEffectFadeOut(10, 20);
                m_sprite.m_sprEftFadeOn = true;
                // Only the first run returns true; later calls return false.
                return true;
            }

            return false;
        }

        public override void GATI_Process()
        {
            if (m_deleteTimer > 0)
            {
                m_deleteTimer--;
                if (m_deleteTimer == 0)
                    m_collision = GATI_COLLISION.Passable;
            }
            else if (m_deleteTimer == 0 && m_sprite.m_sprRGBA.A == 0)
                m_tileOn = false;
        }
    }
}
