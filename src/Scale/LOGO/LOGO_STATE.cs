/*
 * Four logo stages, 0 to 3 in declaration order, ending with FADE.
 */
namespace Scale.LOGO
{
    #region LOGO_STATE
    enum LOGO_STATE
    {
        LOGO1,
        TRANSITION,
        LOGO2,
        FADE
    }
    #endregion
}
