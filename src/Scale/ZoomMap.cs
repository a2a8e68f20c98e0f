/*
 * Loads a tile map through the XNA content pipeline. The reader reads the width and height as
 * 16-bit values and the start position as 32-bit values, then one byte per cell, row by row. Each
 * byte is split into a cell type (top bit) and a cell content (low seven bits), stored in two
 * parallel grids indexed [row, column].
 */
using Microsoft.Xna.Framework.Content;

namespace Scale
{
    public enum MAP_CASE_TYPE
    {
        EMPTY = 0,
        /// <summary>
        /// FULL matches the 0x80 bit the reader masks out, so a read cell type is 0 or 128.
        /// </summary>
        FULL = 128
    }

    public enum MAP_CASE_CONTENT
    {
        /// <summary>
        /// The declaration order fixes which low-bit value maps to which entry, e.g. 4 is LEFT.
        /// </summary>
        NONE,
        START,
        GOAL,
        STOP,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    public class ZoomMap
    {
        public short m_zmLargeur;
        public short m_zmHauteur;
        public float m_zmPosStartX;
        public float m_zmPosStartY;
        public MAP_CASE_TYPE[,] m_zmGrilleType;
        public MAP_CASE_CONTENT[,] m_zmGrilleContent;

        public ZoomMap(short _largeur, short _hauteur, int _xStart, int _yStart, MAP_CASE_TYPE[,] _grilleType, MAP_CASE_CONTENT[,] _grilleContent)
        {
            m_zmLargeur = _largeur;
            m_zmHauteur = _hauteur;
            m_zmPosStartX = _xStart;
            m_zmPosStartY = _yStart;
            m_zmGrilleType = _grilleType;
            m_zmGrilleContent = _grilleContent;
        }
    }

    public class ZoomMapContentReader : ContentTypeReader<ZoomMap>
    {
        protected override ZoomMap Read(ContentReader input, ZoomMap existingInstance)
        {
            short LargeurMap = input.ReadInt16();
            short HauteurMap = input.ReadInt16();
            int PosX = input.ReadInt32();
            int PosY = input.ReadInt32();

            // Grids are sized [height, width], so the first index is the row.
            MAP_CASE_TYPE[,] mapType = new MAP_CASE_TYPE[HauteurMap, LargeurMap];
            MAP_CASE_CONTENT[,] mapContent = new MAP_CASE_CONTENT[HauteurMap, LargeurMap];

            byte typeMask = 0x80;
            // 0xff - 0x80 gives 0x7f, the seven content bits.
            byte contentMask = (byte)(0xff - typeMask);

            
            byte bdata;
            for (short i = 0; i < HauteurMap; i++)
            {
                for (short j = 0; j < LargeurMap; j++)
                {
                    bdata = input.ReadByte();
                    // Example: byte 0x83 yields FULL here and STOP (3) below.
                    mapType[i, j] = (MAP_CASE_TYPE)(bdata & typeMask);
                    mapContent[i, j] = (MAP_CASE_CONTENT)(bdata & contentMask);
                }
            }
            
            return new ZoomMap(LargeurMap, HauteurMap, PosX, PosY, mapType, mapContent);
        }
    }
}
