/*
 * Four directions, and cell kinds numbered from 0 in declaration order.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Scale.GAME
{
    #region ZOOM_DIRECTION
    enum ZOOM_DIRECTION
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    #endregion

    #region ZOOM_TILE_TYPE
    enum ZOOM_TILE_TYPE
    {
        EMPTY,
        FULL,
        START,
        GOAL,

        STOP1,
        STOP2,
        LEFT1,
        LEFT2,
        RIGHT1,
        RIGHT2,
        UP1,
        UP2,
        DOWN1,
        DOWN2,
        HELP,
        CURSOR,

        /// <summary>
        /// NB is 16, one past CURSOR, so it equals the count of kinds above it.
        /// </summary>
        NB
    }
    #endregion
}
