/*
 * Integer codes for game cell kinds; several names share a value, and NB, the last, is 42.
 */
namespace Scale.GAME
{
    #region ENUM GATI_TYPE
    enum GATI_TYPE
    {
        AUCUN		= 0,
        /// <summary>
        /// SOLID equals SOLID_05, so a switch can't hold case labels for both.
        /// </summary>
        SOLID       = 5,
        SOLID_UP	= 1,		SOLID_01	= 1,		SOLID_02,    SOLID_03,        SOLID_UP_NB = 1,
        SOLID_04	= 4,	SOLID_05	= 5,    SOLID_06=6,    SOLID_07=7,    SOLID_NB= 3,
        SOLID_08 = 8,
        /// <summary>
        /// Values count up implicitly from SOLID_08, so ENIGMA is 9 and inserting a member shifts
        /// all later ones.
        /// </summary>
        ENIGMA,
        LIGHT,
        BREAKABLE,
        ICE,
        WATER,
        CLOUD,
        PIC_BAS,
        PIC_HAUT,
        SPRING,
        LADDER,
        TOXIC1, TOXIC2,

        SIGN,//Panneau
        SIGN_DECO,
        SIGN_DECO_B,
        EXIT,
        EXIT_DECO,

        WOOD,
        WOOD_FULL,
        WOOD_FULL_DOWN,
        WOOD_EMPTY,

        LEAVES_FULL,
        LEAVES_FULL_DECO,
        LEAVES_EMPTY,

        CUT_OFF,
        CUT_ON,

        TRIG_LIGHT_LEFT,
        TRIG_LIGHT_RIGHT,

        CHECKPOINT,
        CHECKPOINT_DECO,

        TREASURE,

        END,
        END_DECO,

        NB,
    }
    #endregion
}
