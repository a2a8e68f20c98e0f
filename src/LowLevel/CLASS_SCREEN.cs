namespace LowLevel
{
    /// <summary>
    /// Size of the view every screen is laid out for.
    /// </summary>
    static class CLASS_SCREEN
    {
        public const int VIEW_WIDTH = 1280;
        public const int VIEW_HEIGHT = 720;
    }
}
