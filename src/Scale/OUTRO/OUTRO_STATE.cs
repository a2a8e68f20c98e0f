/*
 * Four states, PAGE1 = 0 through FADE = 3, by declaration order.
 */
namespace Scale.OUTRO
{
    #region OUTRO_STATE
    enum OUTRO_STATE
    {
        PAGE1,
        TRANSITION,
        PAGE2,
        FADE
    }
    #endregion
}
