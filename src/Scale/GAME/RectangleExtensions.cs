/*
 * Rectangle extensions for collision handling. One gives the signed overlap depth of two
 * rectangles on each axis, and the other gives the center of a rectangle's bottom edge.
 */
using System;
 
using Microsoft.Xna.Framework;


namespace Scale.GAME
{
	public static class RectangleExtensions
	{
		/// <summary>
		/// The result points from B toward A, so adding it to A pushes A out of B.
		/// </summary>
		public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
		{
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;
           
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // if we are not intersecting at all, return(0, 0)
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // calculate and return intersection depths
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            // Example: A at x 0 and B at x 8, both 10 wide. The centers are 5 and 13, so distanceX
            // is -8 and minDistanceX is 10, which gives depthX = -10 + 8 = -2.
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
            
		}
 

        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            // Bottom is Y plus Height, so the point lies on the rectangle's lower edge,
            // horizontally centered.
            return new Vector2(rect.X + rect.Width / 2.0f, rect.Bottom);
        }
	 }

}
