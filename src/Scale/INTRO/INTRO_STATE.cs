/*
 * Four states numbered 0 to 3, PAGE1 first and FADE last.
 */
namespace Scale.INTRO
{
    #region INTRO_STATE
    enum INTRO_STATE
    {
        PAGE1,
        TRANSITION,
        PAGE2,
        FADE
    }
    #endregion
}
