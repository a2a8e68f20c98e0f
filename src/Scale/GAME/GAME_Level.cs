/*
 * Level play modes, and the substates used while scanning.
 */
namespace Scale.GAME
{
    enum GAME_LEVEL_STATE
    {
        PLATFORM = 0,
        SIGN,
        SCAN,
        ZOOM,
        ENIGMA
    }

    enum GAME_LEVEL_STATE_SCAN
    {
        SCAN = 0,
        ZOOM_IN,
        ZOOM_OUT
    }
}
