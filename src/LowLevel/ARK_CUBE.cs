namespace LowLevel
{
    /// <summary>
    /// Zoom step of the camera, and the pitch of a zoom-map cell as the level draws it.
    /// </summary>
    static class ARK_CUBE
    {
        public const float CUBE_ZOOM_RATIO = Scale.GAME.GAME_Camera.SCALE_FACT;
        public const int CUBE_SIZE = 8;
    }
}
