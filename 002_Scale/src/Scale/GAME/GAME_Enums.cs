namespace Scale.GAME
{
    enum GACT_STATE
    {
        IDLE = 0,
        WALK,
        RUN,
        SPIN_WALK,
        SPIN_RUN,
        CROUCH,
        CROUCH_HIT,
        JUMP,
        FALL,
        LADDER_IDLE,
        LADDER_CLIMB,
        MAOU,
        HIT,
        DROWNED,
        DROWNED_RETURN,
        DEAD,
        WIN,
        TOXIC,
        SCAN,
        /// <summary>
        /// NB counts the states and must stay last.
        /// </summary>
        NB
    }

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
}
