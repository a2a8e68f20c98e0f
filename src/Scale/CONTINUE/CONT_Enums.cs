/*
 * Menu entries and states of the continue screen; NB is 6, the entry count.
 */
namespace Scale.CONTINUE
{
    enum CONT_MENU
    {
        GRASSLAND = 0,
        CAVE,
        TREE,
        SKY,
        SPACE,
        CITY,
        NB
    }

    enum CONT_STATE
    {
        SELECTION = 0,
        FADE
    }
}
