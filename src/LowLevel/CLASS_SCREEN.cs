namespace LowLevel
{
    /// <summary>
    /// Size of the view every screen is laid out for.
    /// </summary>
    static class CLASS_SCREEN
    {
        public const float SCQl_VIEWX = 1280;
        public const float SCQl_VIEWY = 720;
    }
}
