/*
 * Title screen menu entries and screen states, each numbered from 0.
 */
namespace Scale.TITLE
{
    #region TITLE_MENU, le menu de l'écran d'acceuil
    enum TITLE_MENU
    {
        NEW_GAME=0,
        CONTINUE,
        CREDITS,
        PURCHASE,

        /// <summary>
        /// NB is 4, the number of menu entries above it.
        /// </summary>
        NB
    }
    #endregion

    #region TITLE_STATE, l'état de l'écran d'acceuil
    enum TITLE_STATE
    {
        START,
        LOADSAVE,
        SELECTION,
        CONFIRM,
        SIGN_IN,
        PURCHASE,
        FADE,
    }
    #endregion
}
