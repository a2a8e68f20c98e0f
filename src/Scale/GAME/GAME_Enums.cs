namespace Scale.GAME
{
    enum GAME_ZOOM_STATE
    {
        SCHEMA = 0,
        SELECTION,
        MOVE,
        MOVE_STOP,
        CHECK,
        FADE_WHITE,
        FADE_BLACK,
        END,
        QUIT
    }

    enum GANG_ACTIONS
    {
        SWITCH = 0,
        CUT,
        ANSWER,
        ERADICATE,
        TURN_ON,
        OPEN,
        NB
    }

    enum GANG_STATE
    {
        SOLVE = 0,
        END,
        FADE,
        QUIT
    }

    enum GANG_TYPE
    {
        EXIT = 0,
        TREE,
        SIGN,
        HEART,
        TOXIC,
        FREEZE,
        LIGHT,
        BONUS_ENERGY,
        TREASURE,
        COMBINATION
    }

    enum GATC_TYPE
    {
        MOVE_LEFT = 0,
        MOVE_RIGHT,
        MOVE_UP,
        MOVE_DOWN
    }

    /// <summary>
    /// Rockhead writes Passable into the tiles it frees.
    /// </summary>
    enum GATI_COLLISION
    {
        Passable = 0,
        Impassable,
        Platform
    }

    /// <summary>
    /// Cat sprite shown on the zoom map when the cat itself is the scan target.
    /// </summary>
    enum STATES_TEX_BACK
    {
        EN_ZOOM = GACT_STATE.SCAN
    }

    /// <summary>
    /// Generator slots of the enemies' death effects, named in PARTICULES.
    /// </summary>
    enum GAPA_TYPE
    {
        SPARKLE = PARTICULES.POUF_ENNEMI_OISEAUX,
        SPARKLE_A = PARTICULES.POUF_ENNEMI,
        SPARKLE3 = PARTICULES.POUF_ENNEMI_ROCKHEAD,
        BONUS_A = PARTICULES.POUF_ENNEMI_SIMPLE
    }
}
