/*
 * Describes a sprite-sheet animation as a texture of frames laid side by side, with a frame time
 * and a looping flag. Frames are treated as square, so their width is the texture height. For
 * example, a 512×64 texture gives FrameWidth 64 and FrameCount 8.
 */
#region Using Statements
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Scale.GAME
{
    internal class Animation
    {
        Texture2D texture;
        float frameTime;
        bool isLooping;

        public Texture2D Texture { get { return texture; } }
        public float FrameTime { get { return frameTime; } }
        public bool IsLooping { get { return isLooping; } }
        public int FrameCount { get { return Texture.Width / FrameWidth; } }
        public int FrameWidth { get { return Texture.Height; } }
        public int FrameHeight { get { return Texture.Height; } }

        /// <summary>
        /// Constructs an animation.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
