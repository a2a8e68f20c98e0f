/*
 * The credits screen's two states: showing the credits, then FADE.
 */
namespace Scale.CREDITS
{
    enum CREDITS_STATE
    {
        CREDITS = 0,
        FADE
    }
}
