/*
 * Facing as a sign: Left -1, Right 1; negating either gives the other.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Scale.GAME
{
    #region GA_FaceDirection
    enum GA_FaceDirection
    {
        Left = -1,
        Right = 1
    }
    #endregion
}
