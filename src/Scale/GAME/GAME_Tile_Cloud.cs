/*
 * Moves a cloud tile back and forth along one axis. Each GATI_Process call shifts its local offset
 * by 2 units and reverses at ±176. The tile adds itself to GAME_Tile.m_listTilesToProcess when
 * built, so the processing pass moves it every time. m_catMove holds the previous offset minus the
 * new one, which is the opposite of this step's movement.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LowLevel;

namespace Scale.GAME
{
    class GAME_Tile_Cloud : GAME_Tile
    {
        public const short GATC_MOV_TILE_NB = 2;

        public const float GATC_MOV_TILE_SPEED = 2;

        public GATC_TYPE m_cloudType;
        public float m_vector;
        public Vector2 m_catMove;

        public GAME_Tile_Cloud(GATI_TYPE _type, GATC_TYPE _cloudType, GATI_COLLISION _collision)
            : base(_type, _collision)
        {
            m_catMove = Vector2.Zero;
            m_cloudType = _cloudType;

            // Left and up start at -2, right and down at +2. Any other cloud type keeps m_vector
            // at 0 and never moves.
            switch (m_cloudType)
            {
                case GATC_TYPE.MOVE_LEFT:
                case GATC_TYPE.MOVE_UP:
                    m_vector = -2;
                    break;

                case GATC_TYPE.MOVE_RIGHT:
                case GATC_TYPE.MOVE_DOWN:
                    m_vector = 2;
                    break;
            }
            GAME_Tile.m_listTilesToProcess.Add(this);
        }

        public override void GATI_Process()
        {
            m_catMove = m_localPosition;

            switch (m_cloudType)
            {
                case GATC_TYPE.MOVE_LEFT:
                case GATC_TYPE.MOVE_RIGHT:
                    m_localPosition.X += m_vector;

                    // Example: at X = 175 moving +2, X becomes 177. It is clamped to 176 and the
                    // direction flips, so m_catMove ends as 175 − 176 = −1.
                    if (Math.Abs(m_localPosition.X) > 176f)
                    {
                        if (m_localPosition.X > 0)
                            m_localPosition.X = 176f;
                        else
                            m_localPosition.X = -176f;

                        m_vector = -m_vector;
                    }
                    break;

                case GATC_TYPE.MOVE_UP:
                case GATC_TYPE.MOVE_DOWN:
                    m_localPosition.Y += m_vector;

                    if (Math.Abs(m_localPosition.Y) > 176f)
                    {
                        if (m_localPosition.Y > 0)
                            m_localPosition.Y = 176f;
                        else
                            m_localPosition.Y = -176f;

                        m_vector = -m_vector;
                    }
                    break;
            }

            // m_catMove holds the old offset, so subtracting the new one gives old minus new for
            // this call.
            m_catMove -= m_localPosition;

            base.GATI_Process();
        }
    }
}
