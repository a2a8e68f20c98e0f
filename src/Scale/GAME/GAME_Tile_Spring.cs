using LowLevel;

namespace Scale.GAME
{
    /// <summary>
    /// A spring: when the cat bounces on it, it plays its frames once and comes back to rest on
    /// its first frame.
    /// </summary>
    class GAME_Tile_Spring : GAME_Tile
    {
        public GAME_Tile_Spring(GATI_TYPE _type, GATI_COLLISION _collision)
            : base(_type, _collision)
        {
            // Registers itself so GATI_Process can stop the animation once it has played.
            m_listTilesToProcess.Add(this);
        }

        public override void GATI_PlayerColide()
        {
            // Starts on frame 1 and wraps back to frame 0 after the last one.
            m_sprite.Ark_SprSetAnim(3, 0, 1, -1, 0);
            m_sprite.m_sprFlg |= FLG_GPH.AUTOPLAY;
        }

        public override void GATI_Process()
        {
            if ((m_sprite.m_sprFlg & FLG_GPH.AUTOPLAY) != 0 && m_sprite.m_sprFrmCur == 0)
                m_sprite.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
        }
    }
}
