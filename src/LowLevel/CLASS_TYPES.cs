/*
 * Declares the low-level enums shared by the input, screen-flow and particle code: gamepad states
 * and buttons, the GAME_RETOUR codes a screen hands back to GameScale, and bit masks for
 * generator, particle and sprite flags.
 */
using Microsoft.Xna.Framework;

namespace LowLevel
{
    public enum GAMEPAD_STATE	{ UP, PRESSED, DOWN};

    /// <summary>
    /// NB comes last, so it equals the number of buttons before it (20) and can size per-button
    /// arrays.
    /// </summary>
    enum GAMEPAD_BUTTON	{	LLEFT, LRIGHT, LUP, LDOWN,
							    RLEFT, RRIGHT, RUP, RDOWN,
							    A, B, X, Y, TRIGGER, LB, RB, LT, RT, START, BACK, BUMP, NB};

    /// <summary>
    /// GameScale.Update treats AUCUN as no request. Any other value makes it switch screens, and
    /// RETOUR and VALIDER lead to different screens depending on the current one.
    /// </summary>
    public enum GAME_RETOUR
    {
        AUCUN = 0,
        RETOUR,
        LOSE,
        WIN,
        END_NOT_FINISHED,
        END_FINISHED,
        TITLE_GAME_NEW,
        TITLE_GAME_CONTINUE,
        TITLE_CREDITS,
        TITLE_PURCHASE,
		VALIDER
    };

    enum MSK_CYC
    {
        SPEED = 0x1,
        ANGLE = 0x2
    };

    /// <summary>
    /// Each member is a distinct power of two, so several can be OR-ed into one mask and tested one
    /// by one with AND.
    /// </summary>
    enum MSK_RANDOM
    {
        LIFE = 0x1,
        COORDX = 0x2,
        COORDY = 0x4,
        ANGLE = 0x8,
        SPEED = 0x10,
        SCALE = 0x20,
        ALPHA = 0x40,
        FRAME = 0x80
    }

    enum MSK_RECURS
    {
        GEN = 0x1,
        COORD = 0x2,
        ANGLE = 0x4,
        SCALE = 0x8,
        ALPHA = 0x10,
        FLAG = 0x20,
        SPEED = 0x40,
        FRAME = 0x80
    }

    enum TYPE_GEN
    { FONT = 13 }
;

    enum FLG_GPH
    {
        DISPLAY = 0x1,
        ROTATE = 0x2,
        RGBA = 0x4,
        FLIPH = 0x100,
        FLIPV = 0x200,
        AUTOPLAY = 0x00040000,
        AUTOEFFECT = 0x40000000
    }

    ;

    enum FLGGS_PART
    {
        SPEED = 0x0001,
        SCALE = 0x0002,
        FADE = 0x0004,
        ANIM = 0x0008,
        ROTATE = 0x0010,
        ROTAXE = 0x0020,
        VARIATION = 0x0040,
        GRAVITY = 0x0080,
        CYCLE = 0x0100,
        LIFE = 0x0200,
        INTER = 0x0400
    }

    ;

    enum EVENT_CB_GEN
    { CREATE = 0, DEAD_TIME, DEAD_ZONE, REBOUND }

    /// <summary>
    /// ALL covers the low 16 bits, and FREQ lies inside them.
    /// </summary>
    enum FLGGS_GEN
    { FREQ = 0x1000, ALL = 0xffff }

    enum FLG_GEN
    {
        ACTIVE = 0x0004,
        TOKILL = 0x0008,
        GENREF = 0x0010,
        REBOUND = 0x0400,
        ORIENT = 0x0800,
        ORIENTSTART = 0x1000,	// constant (time interval)
        /// <summary>
        /// HOMING spans four bits, 0x000F0000, and so contains HOMI_T; an AND test against HOMING
        /// is true when any of those bits is set.
        /// </summary>
        HOMING = 0x000F0000,
        HOMI_T = 0x00010000,	// climb aim cutting segment
        ACC_LIN = 0x00100000,
        SEQSENS = 0x00400000,
        ADDITIVE = 0x00800000,
        ROTAXE = 0x01000000,
        RECONCE = 0x02000000,
        RNDTRAJ = 0x04000000,
        HOLD = 0x08000000,
        HOLD_GEN = 0x10000000,
        HOLD_BOUL = 0x20000000,
        INVISIBLE = 0x40000000
    }

    ;

    /// <summary>
    /// Bit of a generator's global flag: its timers run at m_genGlobSpeed instead of one per frame.
    /// </summary>
    enum GLOBAL_FLAG
    { CLOCK = 32 }

    /// <summary>
    /// Zoom direction written into GAME_Camera.m_zoomMode.
    /// </summary>
    enum SENS
    { MOINS = -1, PLUS = 1 }
}
