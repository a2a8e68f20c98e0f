/*
 * Lists the enemy kinds, the boss's phases and the per-enemy states; in GAEN_TYPE and GAEN_STATE
 * the trailing NB equals the count of members before it, 24 and 4.
 */
namespace Scale.GAME
{
    enum GAEN_TYPE
    {
        APPLE = 0,
        APPLE0,
        FLOWER,
        TRUNK,
        MUSHROOM,
        DUCK,
        DUCKSOLDIER,
        ACORN,
        CHESTNUT,
        BIRD,
        HEDGEHOG,
        PIG,
        COSMOCAT,
        ALIEN,
        ROBOT,
        SPACECOW,
        BOX,
        GHOST,
        MOUSE,
        MRHAT,
        ROCKHEAD,
        WEATHERMACHINE,
        BULLDOG,
        BOSS,
        NB
    }

    enum GAEN_BOSS_PHASES
    {
        WALK = 0,
        ANGRY_1,
        PROTECT,
        ANGRY_2,
        TIR,
        ANGRY_3,
        FLY
    }

    enum GAEN_STATE
    {
        MOVE = 0,
        ATTACK,
        JUMP,
        DIE,
        NB
    }
}
