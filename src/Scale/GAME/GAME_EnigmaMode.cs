/*
 * Runs one full-screen puzzle overlay chosen by a GANG_TYPE: a switch, cutting a tree, a two-digit
 * code, a mushroom, a freeze toggle, a light, an energy bonus, a treasure relic, or a timed button
 * combination. Initialisation loads static prototype sprites and the shared Level once; each
 * constructor copies the prototypes its type needs; StartEnigma resets per-attempt state and fades
 * in. Each frame, Process moves the state from SOLVE to END to FADE to QUIT, and Display draws the
 * current scene. A solved, failed or abandoned puzzle reports back through calls on the shared
 * Level (ActivateExit, HitCat, FindTreasure and others).
 */
using CLASS_SPR = LowLevel.CLASS_SPR;
using CLASS_FNT = LowLevel.CLASS_FNT;
using System;
using LowLevel;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Scale.GAME {
    /// <summary>
    /// Instances are not usable until the static Initialisation has run, because the constructor
    /// copies m_sprActions, the button prototypes and m_font. The caller must also set m_timer
    /// before StartEnigma when the type is COMBINATION, since the constructor never assigns it and
    /// it stays 0 otherwise.
    /// </summary>
    class GAME_EnigmaMode {
        //***********************************************
        // 变量声明

        // 常数定义
        private const float Z_BACKGROUND = 1000;
        /// <summary>
        /// The three depths separate background (1000), puzzle artwork (700) and on-screen prompts
        /// (300). Every sprite and font here takes one of these values or an offset of it, which
        /// sets how the Z-sorted draw layers them.
        /// </summary>
        private const float Z_ENIGMA = 700;
        private const float Z_INTERFACE = 300;

        // 状态
        public GANG_STATE   m_state;             // 侦测模式(残り时间票示/游戏终了/同纪面消失)
        /// <summary>
        /// Static, so every instance reads and writes the same Level; it is assigned only in
        /// Initialisation.
        /// </summary>
        public static Level m_level;             // 关卡引用值，静态变数，共用参考值

        // 场景
        private CLASS_GEN m_genBackground;
        /// <summary>
        /// The static sprites are single shared objects, so frame, alpha and effect changes made by
        /// one instance (for example the switch frame or the light animation) stay on them for the
        /// next puzzle. That is why StartEnigma resets the frames it relies on.
        /// </summary>
        private static CLASS_SPR m_sprBackground;
        private static CLASS_SPR m_sprPixelSwitch;
        private static CLASS_SPR m_sprPixelCut;
        private static CLASS_SPR m_sprPixelRockhead;
        private static CLASS_SPR m_sprPixelMushroom;
        private static CLASS_SPR m_sprPixelSnow;
        private static CLASS_SPR m_sprPixelLight;
        private static CLASS_SPR m_sprPixelTreasure;
        /// <summary>
        /// Indexed [level - 1, relic], six levels by three relics, and read as
        /// [m_level.m_levelIndex - 1, m_param]; so m_levelIndex must be 1 to 6 and m_param 0 to 2.
        /// </summary>
        private static CLASS_SPR[,] m_sprPixelRelic;

        private static CLASS_SPR m_sprPixelCombination1;
        private static CLASS_SPR m_sprPixelCombination2;
        /// <summary>
        /// Per instance, it refers to either m_sprPixelCombination1 or m_sprPixelCombination2,
        /// depending on how many buttons the combination has.
        /// </summary>
        private CLASS_SPR m_sprPixelCombination;

        private static CLASS_SPR m_sprNbCursor;
        private static CLASS_SPR m_sprNbFigures;
        private static CLASS_SPR m_sprNbArrows;
        /// <summary>
        /// These exist only for HEART: two digits, each with an up arrow ([i,0]) and a down arrow
        /// ([i,1]).
        /// </summary>
        private CLASS_SPR[]      m_sprNbFiguresTab;
        private CLASS_SPR[,]     m_sprNbArrowsTab;

        private static CLASS_SPR m_sprButtonLeft;
        private static CLASS_SPR m_sprButtonRight;
        private static CLASS_SPR m_sprButtonUp;
        private static CLASS_SPR m_sprButtonDown;
        private static CLASS_SPR m_sprButtonA;
        private static CLASS_SPR m_sprButtonB;
        private static CLASS_SPR m_sprButtonX;
        private static CLASS_SPR m_sprButtonY;
        /// <summary>
        /// Holds one copied button sprite per character of the combination string, in order. It is
        /// dimmed as each correct press is consumed.
        /// </summary>
        private CLASS_SPR[] m_sprButtons;


        /// <summary>
        /// Six prompt sprites, each shown beside button A. The constructor copies one into
        /// m_sprAction according to the puzzle type.
        /// </summary>
        private static CLASS_SPR[] m_sprActions;
        private CLASS_SPR m_sprAction;
        private static CLASS_SPR m_sprQuit;

        private static CLASS_FNT m_font;
        /// <summary>
        /// The countdown text and a shadow copy drawn offset by 5 pixels. Both are rebuilt from the
        /// static m_font and exist only for COMBINATION.
        /// </summary>
        private CLASS_FNT m_fntTimer;
        private CLASS_FNT m_fntTimerOmbre;

        public GANG_TYPE m_type;                 // 解读类别
        /// <summary>
        /// Set by the caller before StartEnigma. StartEnigma multiplies it by 60 into m_timerCur,
        /// and a value of 0 or less disables the countdown altogether.
        /// </summary>
        public int       m_timer;                // 残り制限时间

        /// <summary>
        /// The combination countdown, decremented once per ProcessSolve call; 60 units are shown as
        /// one whole count on the timer.
        /// </summary>
        private int m_timerCur;
        /// <summary>
        /// The number of Process calls left in the END state, or for TREE in the post-fade wait.
        /// Each success path sets it to 60, 120 or 210, and different checks in ProcessEnd fire at
        /// particular remaining values.
        /// </summary>
        private int m_timerEnd;

        /// <summary>
        /// m_combinaison holds the expected buttons in order. m_combinationPos is the index of the
        /// next button to press, equals Length once all are done, and is -1 after a wrong press or
        /// a timeout.
        /// </summary>
        GAMEPAD_BUTTON[] m_combinaison;
        short m_combinationPos;
        
        /// <summary>
        /// Selects which HEART digit (0 = tens, 1 = units) the up/down input changes; it always
        /// wraps within 0 and 1.
        /// </summary>
        short m_NbCursorPos;

        /// <summary>
        /// The value passed to StartEnigma. It is the target number for HEART, the energy amount
        /// for BONUS_ENERGY and the relic column for TREASURE.
        /// </summary>
        int m_param;

        /// <summary>
        /// When true, Display draws the cut-tree image in place of the normal background. It is set
        /// only by the first A press of a TREE puzzle.
        /// </summary>
        bool m_bgCut;

        /// <summary>
        /// m_wasFading records that the screen fade was seen running, so ProcessFade can act once,
        /// on the first call after it stops. m_soundFade is true after StartEnigma and false after
        /// a B-quit, and it decides whether a TREE ends with the falling sound and a 120-call wait.
        /// </summary>
        bool m_wasFading;
        bool m_soundFade;

        #region 方法
        //***********************************************
        // 方法实现区
        //***********************************************
        // 初期化
        public static void Initialisation(ContentManager _content, SpriteBatch _spriteBatch, Level _level) {
            // 背景之图档
            m_sprBackground = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Bg", _content, _spriteBatch);
            // Rescales the background animation to the full view size; the cut image below is
            // treated the same way, since it replaces the background when m_bgCut is set.
            m_sprBackground.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprBackground.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprBackground.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprBackground.m_sprZ = Z_BACKGROUND;

            //
            m_sprPixelSwitch = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Switch", _content, _spriteBatch);
            m_sprPixelSwitch.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelSwitch.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelSwitch.m_sprZ = Z_ENIGMA;
            // Autoplay is cleared so the frame stays where code sets it. StartEnigma and
            // ProcessSolve set frame 0 for off and frame 1 for on.
            m_sprPixelSwitch.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);

            m_sprPixelCut = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Cut", _content, _spriteBatch);
            m_sprPixelCut.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprPixelCut.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelCut.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            // Placed at the background depth, not the puzzle depth, because Display draws it
            // instead of m_sprBackground once the tree cutting starts.
            m_sprPixelCut.m_sprZ = Z_BACKGROUND;
            m_sprPixelCut.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);

            m_sprPixelRockhead = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Rockhead", _content, _spriteBatch);
            m_sprPixelRockhead.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelRockhead.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelRockhead.m_sprZ = Z_ENIGMA;

            //
            m_sprPixelMushroom = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Mushroom", _content, _spriteBatch);
            m_sprPixelMushroom.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelMushroom.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelMushroom.m_sprZ = Z_ENIGMA;
            m_sprPixelMushroom.m_sprAnmSpeed = 4;

            //
            m_sprPixelSnow = new CLASS_SPR("GAME/Enigma/GAME_Enigma_SnowMatic", _content, _spriteBatch);
            m_sprPixelSnow.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelSnow.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelSnow.m_sprZ = Z_ENIGMA;

            //
            m_sprPixelLight = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Light", _content, _spriteBatch);
            m_sprPixelLight.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelLight.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelLight.m_sprZ = Z_ENIGMA;
            m_sprPixelLight.m_sprAnmSpeed = 3;
            m_sprPixelLight.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);


            m_sprPixelTreasure = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Treasure", _content, _spriteBatch);
            m_sprPixelTreasure.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelTreasure.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelTreasure.m_sprZ = Z_ENIGMA;

            // Each of the 18 relic images is loaded by an explicit path; the loop below then
            // centres them all and puts them at the puzzle depth.
            m_sprPixelRelic = new CLASS_SPR[6, 3];

            m_sprPixelRelic[0, 0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl1-1", _content, _spriteBatch);
            m_sprPixelRelic[0, 1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl1-2", _content, _spriteBatch);
            m_sprPixelRelic[0, 2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl1-3", _content, _spriteBatch);
            m_sprPixelRelic[1, 0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl2-1", _content, _spriteBatch);
            m_sprPixelRelic[1, 1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl2-2", _content, _spriteBatch);
            m_sprPixelRelic[1, 2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl2-3", _content, _spriteBatch);
            m_sprPixelRelic[2, 0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl3-1", _content, _spriteBatch);
            m_sprPixelRelic[2, 1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl3-2", _content, _spriteBatch);
            m_sprPixelRelic[2, 2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl3-3", _content, _spriteBatch);
            m_sprPixelRelic[3, 0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl4-1", _content, _spriteBatch);
            m_sprPixelRelic[3, 1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl4-2", _content, _spriteBatch);
            m_sprPixelRelic[3, 2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl4-3", _content, _spriteBatch);
            m_sprPixelRelic[4, 0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl5-1", _content, _spriteBatch);
            m_sprPixelRelic[4, 1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl5-2", _content, _spriteBatch);
            m_sprPixelRelic[4, 2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl5-3", _content, _spriteBatch);
            m_sprPixelRelic[5, 0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl6-1", _content, _spriteBatch);
            m_sprPixelRelic[5, 1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl6-2", _content, _spriteBatch);
            m_sprPixelRelic[5, 2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Lvl6-3", _content, _spriteBatch);

            for (int i = 0; i < m_sprPixelRelic.GetLength(0); i++) {
                for (int j = 0; j < m_sprPixelRelic.GetLength(1); j++) {
                    m_sprPixelRelic[i,j].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
                    m_sprPixelRelic[i, j].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
                    m_sprPixelRelic[i, j].m_sprZ = Z_ENIGMA;
                }
            }


            // Two panel sizes for the combination puzzle. The constructor picks the small one for
            // up to 5 buttons and the big one, which holds two rows, above that.
            m_sprPixelCombination1 = new CLASS_SPR("GAME/Enigma/GAME_Enigma_QTE", _content, _spriteBatch);
            m_sprPixelCombination1.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelCombination1.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelCombination1.m_sprZ = Z_ENIGMA;

            m_sprPixelCombination2 = new CLASS_SPR("GAME/Enigma/GAME_Enigma_QTE_big", _content, _spriteBatch);
            m_sprPixelCombination2.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPixelCombination2.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPixelCombination2.m_sprZ = Z_ENIGMA;
                        
            // The cursor, digits and arrows get no position here; the constructor places copies of
            // them, and Display moves the cursor onto the selected digit.
            m_sprNbCursor = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Number_cursor", _content, _spriteBatch);
            m_sprNbCursor.m_sprZ = Z_ENIGMA;
            m_sprNbFigures = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Number_figures", _content, _spriteBatch);
            m_sprNbFigures.m_sprZ = Z_ENIGMA;
            m_sprNbArrows = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Number_arrows", _content, _spriteBatch);
            m_sprNbArrows.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprNbArrows.m_sprZ = Z_ENIGMA;


            // 按键之图档
            m_sprButtonLeft  = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Left_button",  _content, _spriteBatch);
            // The direction buttons shift their origin by +5 and -3, which moves where they are
            // drawn relative to the positions computed in the constructor. The face buttons are
            // left unchanged.
            m_sprButtonLeft.m_sprOriginX = m_sprButtonLeft.m_sprOriginX  + 5;
            m_sprButtonLeft.m_sprOriginY = m_sprButtonLeft.m_sprOriginY  - 3;
            m_sprButtonRight = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Right_button", _content, _spriteBatch);
            m_sprButtonRight.m_sprOriginX = m_sprButtonRight.m_sprOriginX + 5;
            m_sprButtonRight.m_sprOriginY = m_sprButtonRight.m_sprOriginY - 3;
            m_sprButtonUp    = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Up_button",    _content, _spriteBatch);
            m_sprButtonUp.m_sprOriginX = m_sprButtonUp.m_sprOriginX       + 5;
            m_sprButtonUp.m_sprOriginY = m_sprButtonUp.m_sprOriginY       - 3;
            m_sprButtonDown  = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Down_button",  _content, _spriteBatch);
            m_sprButtonDown.m_sprOriginX = m_sprButtonDown.m_sprOriginX   + 5;
            m_sprButtonDown.m_sprOriginY = m_sprButtonDown.m_sprOriginY   - 3;
            m_sprButtonA     = new CLASS_SPR("GAME/Enigma/GAME_Enigma_A_button",     _content, _spriteBatch);
            // Button A sits near the top-left corner and B near the bottom-right corner. The
            // action prompts and the quit label take their positions from these two sprites.
            m_sprButtonA.m_sprX = 100;
            m_sprButtonA.m_sprY = 100;
            m_sprButtonA.m_sprZ = Z_INTERFACE;
            m_sprButtonB     = new CLASS_SPR("GAME/Enigma/GAME_Enigma_B_button",     _content, _spriteBatch);
            m_sprButtonB.m_sprX = CLASS_SCREEN.VIEW_WIDTH - 200;
            m_sprButtonB.m_sprY = CLASS_SCREEN.VIEW_HEIGHT - 100;
            m_sprButtonB.m_sprZ = Z_INTERFACE;
            m_sprButtonX     = new CLASS_SPR("GAME/Enigma/GAME_Enigma_X_button",     _content, _spriteBatch);
            m_sprButtonY     = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Y_button",     _content, _spriteBatch);

            // 作用记号档
            m_sprActions = new CLASS_SPR[6];
            m_sprActions[0] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Action_switch",  _content, _spriteBatch);
            // Each prompt is resized to its own width and height and offset to the right of button
            // A by its own amount (80 to 130 pixels). The loop below copies A's Y and the
            // interface depth to all six.
            m_sprActions[0].Ark_SprRecalcAnim(129, 46);
            m_sprActions[0].m_sprX = (float)m_sprButtonA.m_sprX + 100;
            m_sprActions[1] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Action_cut",     _content, _spriteBatch);
            m_sprActions[1].Ark_SprRecalcAnim(122, 72);
            m_sprActions[1].m_sprX = (float)m_sprButtonA.m_sprX + 80;
            m_sprActions[2] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Action_answer",  _content, _spriteBatch);
            m_sprActions[2].Ark_SprRecalcAnim(200, 120);
            m_sprActions[2].m_sprX = (float)m_sprButtonA.m_sprX + 125;
            m_sprActions[3] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Action_eradicate", _content, _spriteBatch);
            m_sprActions[3].Ark_SprRecalcAnim(200, 120);
            m_sprActions[3].m_sprX = (float)m_sprButtonA.m_sprX + 130;
            m_sprActions[4] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Action_turnon", _content, _spriteBatch);
            m_sprActions[4].Ark_SprRecalcAnim(200, 120);
            m_sprActions[4].m_sprX = (float)m_sprButtonA.m_sprX + 130;
            m_sprActions[5] = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Action_open",    _content, _spriteBatch);
            m_sprActions[5].Ark_SprRecalcAnim(200, 120);
            m_sprActions[5].m_sprX = (float)m_sprButtonA.m_sprX + 100;

            for (int i = 0; i < 6; i++) {
                m_sprActions[i].m_sprY = m_sprButtonA.m_sprY;
                m_sprActions[i].m_sprZ = Z_INTERFACE;
            }

            // The quit label is laid out beside button B the same way the action prompts are laid
            // out beside A.
            m_sprQuit = new CLASS_SPR("GAME/Enigma/GAME_Enigma_Quit", _content, _spriteBatch);
            m_sprQuit.Ark_SprRecalcAnim(129, 46);
            m_sprQuit.m_sprX = (float)m_sprButtonB.m_sprX + 100;
            m_sprQuit.m_sprY = m_sprButtonB.m_sprY;
            m_sprQuit.m_sprZ = Z_INTERFACE;


            // The only font loaded. Each COMBINATION instance makes its own two copies so their
            // positions and colors stay separate.
            m_font = new CLASS_FNT("GAME/Font/GAME_Timer", _content, _spriteBatch);

            // 关卡对象保存
            m_level = _level;
        }

        // 建构程式
        public GAME_EnigmaMode(GANG_TYPE _type, String _combinaison) {
            // 保存解读类别
            m_type = _type;

            // The constructor copies only the sprites its type uses, so fields such as
            // m_sprNbFiguresTab, m_sprButtons and m_fntTimer stay null for other types. The string
            // argument is read only for COMBINATION.
            m_bgCut = false;

            switch (_type) {
            case GANG_TYPE.EXIT:
            case GANG_TYPE.SIGN:
            case GANG_TYPE.FREEZE: 
                // EXIT, SIGN and FREEZE share the first prompt. Any type not listed leaves
                // m_sprAction null, and the code after the switch reads it for every type except
                // COMBINATION.
                m_sprAction = new CLASS_SPR(m_sprActions[0]);
                break;
            case GANG_TYPE.TREE:
                m_sprAction = new CLASS_SPR(m_sprActions[1]);
                break;
            case GANG_TYPE.HEART:
                // Sprite Numeros
                m_sprNbFiguresTab    = new CLASS_SPR[2];
                m_sprNbFiguresTab[0] = new CLASS_SPR(m_sprNbFigures);
                m_sprNbFiguresTab[1] = new CLASS_SPR(m_sprNbFigures);

                // Row 0 arrows take frame 1 and row 1 arrows frame 0. The second digit's arrows
                // are copied from the first digit's, so they inherit those frames.
                m_sprNbArrowsTab      = new CLASS_SPR[2, 2];
                m_sprNbArrowsTab[0,0] = new CLASS_SPR(m_sprNbArrows);
                m_sprNbArrowsTab[0, 0].m_sprFrmCur = 1;
                m_sprNbArrowsTab[0, 1] = new CLASS_SPR(m_sprNbArrows);
                m_sprNbArrowsTab[0, 1].m_sprFrmCur = 0;
                m_sprNbArrowsTab[1, 0] = new CLASS_SPR(m_sprNbArrowsTab[0,0]);
                m_sprNbArrowsTab[1, 1] = new CLASS_SPR(m_sprNbArrowsTab[0,1]);

                for (short i = 0; i < 2; i++) {
                    // The digits are 106 pixels apart, starting at x 587, so the tens digit is at
                    // 587 and the units digit at 693. Each digit's arrows sit 72 pixels above and
                    // below it.
                    m_sprNbFiguresTab[i].m_sprX = 587 + i * 106;
                    m_sprNbFiguresTab[i].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;

                    m_sprNbArrowsTab[i, 0].m_sprX = m_sprNbFiguresTab[i].m_sprX;
                    m_sprNbArrowsTab[i, 0].m_sprY = m_sprNbFiguresTab[i].m_sprY - 72;

                    m_sprNbArrowsTab[i, 1].m_sprX = m_sprNbFiguresTab[i].m_sprX;
                    m_sprNbArrowsTab[i, 1].m_sprY = m_sprNbFiguresTab[i].m_sprY + 72;
                }

                m_sprAction = new CLASS_SPR(m_sprActions[2]);
                break;
            case GANG_TYPE.TOXIC:
                m_sprAction = new CLASS_SPR(m_sprActions[3]);
                break;
            case GANG_TYPE.LIGHT:
                m_sprAction = new CLASS_SPR(m_sprActions[4]);
                break;
            case GANG_TYPE.BONUS_ENERGY:
            case GANG_TYPE.TREASURE:
                m_sprAction = new CLASS_SPR(m_sprActions[5]);
                break;
            case GANG_TYPE.COMBINATION:
                // Sprite Numeros
                m_sprButtons = new CLASS_SPR[_combinaison.Length];
                m_combinaison = new GAMEPAD_BUTTON[_combinaison.Length];

                for (int i = 0; i < _combinaison.Length; i++) {
                    char letter = _combinaison[i];
                    
                    switch (letter) {
                        case '^': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonUp); 
                            m_combinaison[i] = GAMEPAD_BUTTON.LUP;
                            break;

                        case 'v': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonDown); 
                            m_combinaison[i] = GAMEPAD_BUTTON.LDOWN;
                            break;

                        case '<': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonLeft); 
                            m_combinaison[i] = GAMEPAD_BUTTON.LLEFT;
                            break;

                        case '>': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonRight); 
                            m_combinaison[i] = GAMEPAD_BUTTON.LRIGHT;
                            break;

                        case 'A': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonA); 
                            m_combinaison[i] = GAMEPAD_BUTTON.A;
                            break;

                        case 'B': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonB); 
                            m_combinaison[i] = GAMEPAD_BUTTON.B;
                            break;

                        case 'X': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonX);  
                            m_combinaison[i] = GAMEPAD_BUTTON.X;
                            break;

                        case 'Y': 
                            m_sprButtons[i] = new CLASS_SPR(m_sprButtonY);  
                            m_combinaison[i] = GAMEPAD_BUTTON.Y;
                            break;

                        default:
                            break;
                    }

                    // Up to 5 buttons fit in one centred row at y 495. Longer strings put the
                    // first 5 in a row at y 428 and the rest in a second centred row at y 540.
                    short combi2Threshold = 5;

                    // 图一还是图二取决于字符串的大小
                    if (_combinaison.Length <= combi2Threshold) {
                        m_sprPixelCombination = m_sprPixelCombination1;

                        // This centres a row at a 96-pixel pitch around the middle of the view
                        // plus 4. With 3 buttons, (3-1)/2 = 1, so i = 0, 1, 2 sit at -96, 0 and
                        // +96 from that centre.
                        m_sprButtons[i].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 + 4 - ((((float)_combinaison.Length - 1) / 2) - i) * 96;
                        m_sprButtons[i].m_sprY = 495;
                    }
                    else {
                        m_sprPixelCombination = m_sprPixelCombination2;

                        if (i < combi2Threshold) {
                            m_sprButtons[i].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 + 4 - ((((float)combi2Threshold - 1) / 2) - i) * 96;
                            m_sprButtons[i].m_sprY = 428;
                        }
                        else {
                            // The second row is centred on its own count. With 7 buttons, i = 5
                            // and 6 use (7-5-1)/2 = 0.5, so they sit at -48 and +48 from the
                            // centre.
                            m_sprButtons[i].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 + 4 - ((((float)_combinaison.Length - combi2Threshold - 1) / 2) - (i - combi2Threshold)) * 96;
                            m_sprButtons[i].m_sprY = 540;
                        }
                    }

                    // One unit off Z_ENIGMA, which keeps the buttons at a different depth from the
                    // panel sprite they sit on.
                    m_sprButtons[i].m_sprZ = Z_ENIGMA - 1;
                }

                // Texte timer
                m_fntTimer = new CLASS_FNT(m_font);
                m_fntTimer.m_fntX = 180;
                m_fntTimer.m_fntY = 100;
                m_fntTimer.m_fntFont.Spacing = -10;
                m_fntTimer.m_fntZ = Z_INTERFACE;

                m_fntTimerOmbre = new CLASS_FNT(m_font);
                m_fntTimerOmbre.m_fntX = m_fntTimer.m_fntX + 5;
                m_fntTimerOmbre.m_fntY = m_fntTimer.m_fntY + 5;
                m_fntTimerOmbre.m_fntZ = m_fntTimer.m_fntZ + 1;
                m_fntTimerOmbre.m_fntRGBAHexa = 0x000000B4;
                m_fntTimerOmbre.m_fntFont.Spacing = -10;

                break;
            default:
                break;
            }

            // Button A, button B and the action prompt pulse through an alpha effect only for
            // non-COMBINATION puzzles, because Display shows them only then. These are the shared
            // static A and B sprites, so every construction sets them again.
            if (m_type != GANG_TYPE.COMBINATION) {
                m_sprButtonA.m_sprRGBA.A = 255;
                m_sprButtonA.Ark_SprSetEffectAlpha(150, 255, 180);
                m_sprButtonA.m_sprEftAlphaOn = true;

                m_sprButtonB.m_sprRGBA.A = 255;
                m_sprButtonB.Ark_SprSetEffectAlpha(150, 255, 180);
                m_sprButtonB.m_sprEftAlphaOn = true;

                m_sprAction.m_sprRGBA.A = 255;
                m_sprAction.Ark_SprSetEffectAlpha(150, 255, 180);
                m_sprAction.m_sprEftAlphaOn = true;
            }   

            // The quit label's pulse is set for every type, even though Display draws it only for
            // non-COMBINATION puzzles.
            m_sprQuit.m_sprRGBA.A = 255;
            m_sprQuit.Ark_SprSetEffectAlpha(150, 255, 180);
            m_sprQuit.m_sprEftAlphaOn = true;
        }

        public void StartEnigma() {
            // Equivalent to StartEnigma(0), so a HEART target, energy amount or relic column of 0.
            StartEnigma(0);
        }

        // 开始解谜
        public void StartEnigma(int _param) {
            // 状态指定
            m_state = GANG_STATE.SOLVE;

            // 启动开渐画面
            CLASS_MOD_FADE.Mod_FadeStartFadeIn(25);
            // Marks this as a normal run; the B-quit path clears it, which changes how a TREE
            // puzzle ends in ProcessFade.
            m_soundFade = true;


            switch (m_type) {
            case GANG_TYPE.EXIT:
                // If the level's exit is already on, the switch is shown on and the puzzle goes
                // straight to END with a 60-call countdown, skipping any input.
                if (m_level.m_exitOn) {
                    m_sprPixelSwitch.m_sprFrmCur = 1;
                    m_timerEnd = 60;
                    m_state = GANG_STATE.END;
                }
                else {
                    m_sprPixelSwitch.m_sprFrmCur = 0;
                }
                break;
            case GANG_TYPE.TREE:
                m_bgCut = false;
                break;
            case GANG_TYPE.SIGN:
                m_sprPixelSwitch.m_sprFrmCur = 0;
                break;
            case GANG_TYPE.LIGHT:
                m_sprPixelLight.m_sprFrmCur = 0;
                // Restarts the shared light sprite at frame 0 with its loop point at its first
                // frame. Its previous run may have left it on frame 2 with changed frame bounds.
                m_sprPixelLight.m_sprFrmLoop = m_sprPixelLight.m_sprFrmStart;
                m_sprPixelLight.m_sprAnmSpeed = 4;
                break;
            case GANG_TYPE.HEART:
                // HEART: stores the target number, puts the cursor on the tens digit, resets both
                // digits to 0, and starts the arrows bobbing in opposite directions (amplitude 3
                // and -3).
                m_param = _param;
                m_NbCursorPos = 0;
                m_sprNbFiguresTab[0].m_sprFrmCur = 0;
                m_sprNbFiguresTab[1].m_sprFrmCur = 0;

                for (int i = 0; i < 2; i++) {
                    m_sprNbArrowsTab[i, 0].Ark_SprSetEffectMoveSin(60, 0, 3);
                    m_sprNbArrowsTab[i, 0].m_sprEftMoveSinOn = true;
                    m_sprNbArrowsTab[i, 1].Ark_SprSetEffectMoveSin(60, 0, -3);
                    m_sprNbArrowsTab[i, 1].m_sprEftMoveSinOn = true;
                }
                
                
                break;
            case GANG_TYPE.TOXIC:
                // Sets the mushroom to loop its first two frames at speed 12. A correct answer in
                // ProcessSolve switches it to frames 2 to 3.
                m_sprPixelMushroom.m_sprFrmStart = 0;
                m_sprPixelMushroom.m_sprFrmStop = 1;
                m_sprPixelMushroom.m_sprFrmLoop = 0;
                m_sprPixelMushroom.m_sprAnmSpeed = 12;
                m_sprPixelMushroom.m_sprFrmCur = m_sprPixelMushroom.m_sprFrmStart;
                break;
            case GANG_TYPE.FREEZE:
                if (m_level.m_frozenOn == true) {
                    m_sprPixelSnow.m_sprFrmCur = 1;
                }
                else {
                    m_sprPixelSnow.m_sprFrmCur = 0;
                }
                break;
            case GANG_TYPE.BONUS_ENERGY:
                // Sets the bonus sprite fully opaque with no fade, held on frame 0. ProcessSolve
                // detects the end of its fade-out by alpha reaching 0, so it must start at 255.
                m_sprPixelTreasure.m_sprRGBA.A = 255;
                m_sprPixelTreasure.m_sprEftFadeOn = false;
                m_sprPixelTreasure.m_sprFrmStart = 0;
                m_sprPixelTreasure.m_sprFrmStop = 0;
                m_sprPixelTreasure.m_sprFrmLoop = 0;
                m_sprPixelTreasure.m_sprFrmCur = 0;
                m_sprPixelTreasure.m_sprAnmSpeedCur = 0;

                m_param = _param;
                break;
            case GANG_TYPE.TREASURE:
                m_param = _param;

                // The relic for this level and column is reset to opaque, static frame 0, like the
                // bonus sprite above.
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprRGBA.A = 255;
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn = false;
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmStart = 0;
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmStop = 0;
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmLoop = 0;
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmCur = 0;
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprAnmSpeedCur = 0;

                // If the save data already records this relic, the level is notified again and the
                // relic is shown on frame 2. The puzzle then goes to END with 120 calls left, so
                // no A press is needed.
                if (CLASS_SAVE.m_saveData.m_savTresors[m_level.m_levelIndex - 1][m_param] == true) {
                    m_level.FindTreasure((short)m_param);
                    m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmCur = 2;
                    m_timerEnd = 120;
                    m_state = GANG_STATE.END;
                }

                break;
            case GANG_TYPE.COMBINATION:
                m_combinationPos = 0;

                for (int i = 0; i < m_sprButtons.Length; i++) {
                    m_sprButtons[i].m_sprRGBAHexa = 0xFFFFFFFF;
                }

                // m_timer counts of 60 each. The text shows whole counts and the remainder as
                // hundredths: m_timerCur 150 gives 150/60 = 2 and (30*100)/60 = 50, so "02'50".
                m_timerCur = m_timer * 60;

                if (m_timer > 0) {
                    m_fntTimer.Ark_FntSetText(string.Format("{0:D2}'{1:D2}", m_timerCur / 60, ((m_timerCur % 60) * 100 / 60)));
                    m_fntTimerOmbre.Ark_FntSetText(string.Format("{0:D2}'{1:D2}", m_timerCur / 60, ((m_timerCur % 60) * 100 / 60)));
                }

                break;
            default:
                break;
            }


            // Alla fine, une fois l'enigme selectionner, on lance les particules
            m_genBackground = CLASS_PARTICULE.Ark_PartStartGenerator((int)CLASS_PARTICULE.PART_TYPE.PART_ENIGMA);
        }

        // 解谜处理
        private void ProcessSolve() {
            // 通用按键事件
            if (m_type != GANG_TYPE.COMBINATION) {
                // For every type except COMBINATION, B abandons the puzzle at once: a fade to
                // black, the back sound, and m_soundFade cleared. It returns so that no puzzle
                // logic runs on that call.
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0) {
                    // 转为渐变状态
                    m_state = GANG_STATE.FADE;
                    CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(20);
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Back");
                    m_soundFade = false;
                    return;
                }
            }
            

            switch (m_type) {
            // 开关解谜
            case GANG_TYPE.EXIT:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    // 通知关卡解谜成功
                    m_level.ActivateExit();
                    m_sprPixelSwitch.m_sprFrmCur = 1;
                    m_timerEnd = 60;
                    m_state = GANG_STATE.END;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                }
                break;
            // 开关剪刀解谜
            case GANG_TYPE.TREE:
                // The first A press only switches the background to the cut image at frame 0. Each
                // later press advances one frame, and reaching the last frame (m_sprFrmNb - 1)
                // cuts the tree and ends the puzzle.
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    if (m_bgCut == false) {
                        m_bgCut = true;
                        m_sprPixelCut.m_sprFrmCur = 0;
                    }
                    else {
                        m_sprPixelCut.m_sprFrmCur += 1;

                        if (m_sprPixelCut.m_sprFrmCur == m_sprPixelCut.m_sprFrmNb - 1) {
                            m_level.CutTree();
                            m_timerEnd = 60;
                            m_state = GANG_STATE.END;
                            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                        }
                    }

                    // The scissor particles alternate sides with the frame's parity: even frames
                    // right, odd frames left.
                    if (m_sprPixelCut.m_sprFrmCur % 2 == 0) {
                        CLASS_PARTICULE.Ark_PartStartGenerator((int)CLASS_PARTICULE.PART_TYPE.PART_SCISSORS_R);
                    }
                    else {
                        CLASS_PARTICULE.Ark_PartStartGenerator((int)CLASS_PARTICULE.PART_TYPE.PART_SCISSORS_L);
                    }

                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tree_cut");

                    // The final cut gives a longer, stronger camera shake (24, strength 3) than
                    // each intermediate cut (8, strength 1).
                    if (m_state == GANG_STATE.END) {
                        GAME_Camera.GACM_SetEftShake(24, -30, 0, 3);
                    }
                    else {
                        GAME_Camera.GACM_SetEftShake(8, -30, 0, 1);
                    }
                }
                break;
            // サイン解読
            case GANG_TYPE.SIGN:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    // レベルクラスに通知 サインON
                    m_level.ShowSign();
                    m_sprPixelSwitch.m_sprFrmCur = 1;
                    m_timerEnd = 60;
                    m_state = GANG_STATE.END;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                }
                break;
                // ハート
            case GANG_TYPE.HEART:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    // The tens digit's frame times 10 plus the units digit's frame is the entered
                    // number; frames 3 and 7 give 37. Any mismatch costs a hit on the cat, and
                    // either way the puzzle ends.
                    int number = m_sprNbFiguresTab[0].m_sprFrmCur * 10 + m_sprNbFiguresTab[1].m_sprFrmCur;

                    if (m_param == number) {
                        // レベルクラスに通知 ロックヘッド敵最終位置にワープ
                        m_level.KillRockhead();
                        m_timerEnd = 60;
                        m_state = GANG_STATE.END;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                    }
                    else {
                        m_level.HitCat();
                        m_timerEnd = 60;
                        m_state = GANG_STATE.END;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_wrong");
                    }
                }
                else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LLEFT] & GAMEPAD_STATE.PRESSED) != 0) {
                    // Left and right move the cursor between the two digits and wrap: 0 goes to 1
                    // and 1 goes to 0.
                    m_NbCursorPos--;

                    if (m_NbCursorPos < 0) {
                        m_NbCursorPos = 1;
                    }
                }
                else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LRIGHT] & GAMEPAD_STATE.PRESSED) != 0) {
                    m_NbCursorPos++;

                    if (m_NbCursorPos > 1) {
                        m_NbCursorPos = 0;
                    }
                }
                else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LUP] & GAMEPAD_STATE.PRESSED) != 0) {
                    // Up and down change the selected digit's frame from 0 to 9 and wrap at both
                    // ends, so the digit frame doubles as the digit's value.
                    m_sprNbFiguresTab[m_NbCursorPos].m_sprFrmCur++;

                    if (m_sprNbFiguresTab[m_NbCursorPos].m_sprFrmCur > 9) {
                        m_sprNbFiguresTab[m_NbCursorPos].m_sprFrmCur = 0;
                    }

                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                }
                else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.PRESSED) != 0) {
                    m_sprNbFiguresTab[m_NbCursorPos].m_sprFrmCur--;

                    if (m_sprNbFiguresTab[m_NbCursorPos].m_sprFrmCur < 0) {
                        m_sprNbFiguresTab[m_NbCursorPos].m_sprFrmCur = 9;
                    }

                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                }
                break;
            // キノコ解読
            case GANG_TYPE.TOXIC:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    m_level.HealCat();
                    // After the heal, the mushroom loops frames 2 to 3 at speed 4, and END lasts
                    // 120 calls.
                    m_sprPixelMushroom.m_sprFrmStart = 2;
                    m_sprPixelMushroom.m_sprFrmStop = 3;
                    m_sprPixelMushroom.m_sprFrmLoop = 2;
                    m_sprPixelMushroom.m_sprAnmSpeed = 4;
                    m_timerEnd = 120;
                    m_state = GANG_STATE.END;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                }
                break;
            // フリーズ
            case GANG_TYPE.FREEZE:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    // レベルクラスに通知 フリーズ　ON/OFF
                    m_level.m_frozenOn = !m_level.m_frozenOn;
                    m_level.Freeze(m_level.m_frozenOn);
                    if (m_level.m_frozenOn == true) {
                        m_sprPixelSnow.m_sprFrmCur = 1;
                    }
                    else {
                        m_sprPixelSnow.m_sprFrmCur = 0;
                    }
                    m_timerEnd = 60;
                    m_state = GANG_STATE.END;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                }
                break;
            // ライト
            case GANG_TYPE.LIGHT:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    // The light sprite is set to frame 1 with its loop range narrowed to frames 0
                    // to 1. ProcessEnd then animates it and later forces frame 2. The win sound
                    // plays from ProcessEnd, not here.
                    m_level.TurnLightOn();
                    m_sprPixelLight.m_sprFrmCur = 1;
                    m_sprPixelLight.m_sprFrmStop = 1;
                    m_sprPixelLight.m_sprFrmLoop = 0;
                    m_timerEnd = 120;
                    m_state = GANG_STATE.END;
                    
                }
                break;
            // おたから
            case GANG_TYPE.BONUS_ENERGY:
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    //  艾菲儿特开启
                    m_sprPixelTreasure.Ark_SprSetEffectFadeOut(15, 0);
                    m_sprPixelTreasure.m_sprEftFadeOn = true;                    
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_good_pixel");
                }

                // This runs every call, not only on the A press. Once the fade-out has finished
                // (effect off, alpha 0), the energy is granted, the sprite switches to frame 1 and
                // fades back in, and END starts with 210 calls.
                if (m_sprPixelTreasure.m_sprEftFadeOn == false && m_sprPixelTreasure.m_sprRGBA.A == 0) {
                    m_level.AddEnergy((short)m_param);

                    //  Spr的艾菲儿特
                    m_sprPixelTreasure.m_sprFrmCur = 1;
                    m_sprPixelTreasure.Ark_SprSetEffectFadeIn(15, 0);
                    m_sprPixelTreasure.m_sprEftFadeOn = true;
                    m_timerEnd = 210;
                    m_state = GANG_STATE.END;
                }

                break;
            // トレジャー
            case GANG_TYPE.TREASURE:
                // The relic is forced back to frame 0 every SOLVE call; a press then starts a
                // fade-out, and the same fade-complete check as the energy bonus grants the relic
                // and switches to frame 1.
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmCur = 0;

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) {
                    //  艾菲儿特开启
                    m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].Ark_SprSetEffectFadeOut(15, 0);
                    m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn = true;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_good_pixel");
                }

                if (m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn == false && m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprRGBA.A == 0) {
                    m_level.FindTreasure((short)m_param);

                    //  Spr的艾菲儿特
                    m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmCur = 1;
                    m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].Ark_SprSetEffectFadeIn(15, 0);
                    m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn = true;
                    m_timerEnd = 210;
                    m_state = GANG_STATE.END;
                }

                break;
            // カウントダウン
            case GANG_TYPE.COMBINATION:
                // Each of the eight checks runs only while the position is valid. A matching press
                // dims the button sprite and advances; any other listed button ends the attempt
                // with -1. Several presses on one call are judged in this fixed order against the
                // position as it stands, so a mismatch stops the remaining checks.
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LLEFT] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.LLEFT) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LRIGHT] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.LRIGHT) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LUP] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.LUP) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.LDOWN) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.A) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.B) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.X] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.X) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.Y] & GAMEPAD_STATE.PRESSED) != 0 && m_combinationPos != -1 && m_combinationPos < m_combinaison.Length) {
                    if (m_combinaison[m_combinationPos] == GAMEPAD_BUTTON.Y) {
                        m_sprButtons[m_combinationPos].m_sprRGBAHexa = 0x333333FF;
                        m_combinationPos++;
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tictic");
                    }
                    else {
                        m_combinationPos = -1;
                    }
                }

                // With a timer, each call subtracts one. Reaching 0 marks the attempt failed even
                // if the sequence was just completed on this call, because the -1 is written
                // before the result check below.
                if (m_timer > 0) {
                    m_timerCur--;

                    if (m_timerCur <= 0) {
                        m_combinationPos = -1;
                    }

                    m_fntTimer.Ark_FntSetText(string.Format("{0:D2}'{1:D2}", m_timerCur / 60, ((m_timerCur % 60) * 100 / 60)));
                    m_fntTimerOmbre.Ark_FntSetText(string.Format("{0:D2}'{1:D2}", m_timerCur / 60, ((m_timerCur % 60) * 100 / 60)));

                    // Plays a tick at each whole count from 600 down to 60, which is 10 ticks
                    // during the final stretch.
                    if ((m_timerCur <= 600 && m_timerCur > 0) && m_timerCur % 60 == 0) {
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_timer");
                    }
                }

                // A position equal to the button count means every press matched. With an empty
                // combination string this holds on the first call, so the puzzle succeeds at once.
                if (m_combinationPos == m_sprButtons.Length) {
                    m_level.EnemyHitEnigma();
                    m_timerEnd = 60;
                    m_state = GANG_STATE.END;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                }
                else if (m_combinationPos == -1) {
                    m_level.HitCat();
                    m_timerEnd = 60;
                    m_state = GANG_STATE.END;
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_wrong");
                }

                break;
            default:
                break;
            }
        }

        // 解谜结束处理
        private void ProcessEnd() {
            // The decrement comes before every check. A countdown of 120 therefore first shows
            // 119, and the checks at 140 and 120 below fire only for countdowns that start above
            // them, such as the 210 set after a fresh find.
            m_timerEnd--;

            if (m_timerEnd == 0) {
                // ノ～マルモ矢に变更
                m_state = GANG_STATE.FADE;
                CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(20);

                // As the screen fades to black, the "MusicEnigma" sound category fades out over
                // the same 20 steps.
                CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeOut(20);
                CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
            }

            switch (m_type) {
                // ライト
                case GANG_TYPE.LIGHT:
                    // With the 120-call countdown, the light animates down to 64. Between 63 and
                    // 30 it is held at frame 0 whenever it reaches frame 1. From 29 on it stays on
                    // frame 2, and the win sound plays exactly at 30.
                    if (m_timerEnd == 30) {
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                    }

                    if (m_timerEnd < 30) {
                        m_sprPixelLight.m_sprFrmCur = 2;
                    }
                    else if (m_timerEnd < 64 && m_sprPixelLight.m_sprFrmCur == 1) {
                        // Reset
                        m_sprPixelLight.m_sprFrmCur = 0;
                    }
                    else {
                        m_sprPixelLight.Ark_SprAnimPlay();
                    }
                    break;

                case GANG_TYPE.BONUS_ENERGY:
                    // After a fresh energy find (210), the sprite fades out at 140. Once it is
                    // invisible at 130 or below, it switches to frame 2 and fades in, and the
                    // energy sound plays at 120.
                    if (m_timerEnd == 140) {
                        m_sprPixelTreasure.Ark_SprSetEffectFadeOut(10, 0);
                        m_sprPixelTreasure.m_sprEftFadeOn = true;
                    }
                    else if (m_timerEnd <= 130 && m_sprPixelTreasure.m_sprEftFadeOn == false && m_sprPixelTreasure.m_sprRGBA.A == 0) {
                        m_sprPixelTreasure.m_sprFrmCur = 2;
                        m_sprPixelTreasure.Ark_SprSetEffectFadeIn(10, 0);
                        m_sprPixelTreasure.m_sprEftFadeOn = true;
                    }

                    if (m_timerEnd == 120) {
                        
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win_energy");
                    }

                    break;
                // トレジャー
                case GANG_TYPE.TREASURE:
                    // The same two-step reveal is used for the relic. The already-found path
                    // starts at 120, so it skips this and keeps the frame 2 set in StartEnigma.
                    if (m_timerEnd == 140) {
                        m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].Ark_SprSetEffectFadeOut(10, 0);
                        m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn = true;
                    }
                    else if (m_timerEnd <= 130 && m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn == false && m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprRGBA.A == 0) {
                        m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprFrmCur = 2;
                        m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].Ark_SprSetEffectFadeIn(10, 0);
                        m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].m_sprEftFadeOn = true;
                    }

                    if (m_timerEnd == 120) {
                        // Only the third relic (column 2) of level index 5 plays a different
                        // sound; every other relic plays the normal win sound.
                        if (m_level.m_levelIndex == 5 && m_param == 2){
                            CLASS_SOUND.Ark_SndPlaySound("SFX_LOGO_fendevia");
                        }
                        else {
                            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_win");
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        // 渐变时透过处理
        private void ProcessFade() {
            // FADE画面时状态保存
            if (CLASS_MOD_FADE.m_fadeIsFading == true) {
                // While the global fade runs, the flag is set and nothing else happens. The branch
                // below runs only once the fade has stopped.
                m_wasFading = true;
            }
            else {
                switch (m_type) {
                case GANG_TYPE.TREE:
                    // On the first call after the fade, a normal TREE ending waits 120 calls and
                    // plays the falling sound, while a B-quit waits only 1 call. m_wasFading is
                    // cleared afterwards, so later calls only count down.
                    if (m_wasFading == true) {
                        if (m_soundFade) {
                            m_timerEnd = 120;
                            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enigma_tree_fall");
                        }
                        else {
                            m_timerEnd = 1;
                        }
                    }

                    // When the count reaches 0, the particle generator started in StartEnigma and
                    // its linked generator are killed, and the state becomes QUIT. Every other
                    // type does this on the first call after the fade.
                    m_timerEnd--;

                    if (m_timerEnd == 0) {
                        m_state = GANG_STATE.QUIT;
                        m_genBackground.Ark_GenKill();
                        m_genBackground.m_genRef.Ark_GenKillBoulette();
                    }
                    break;
                default:
                    // 状态变更 其他终了
                    m_state = GANG_STATE.QUIT;
                    // 关闭背景
                    m_genBackground.Ark_GenKill();
                    m_genBackground.m_genRef.Ark_GenKillBoulette();

                    break;
                }

                m_wasFading = false;
            }
        }

        // 效果主体
        public void Process() {
            // Called once per frame by the owner. QUIT and any other state do nothing, so the
            // owner is expected to check m_state for QUIT.
            switch (m_state) {
                // 解谜
                case GANG_STATE.SOLVE:
                  ProcessSolve();
                  break;
                // 解谜成功后的画面停止区间
                case GANG_STATE.END:
                  ProcessEnd();
                  break;
                // 渐变
                case GANG_STATE.FADE:
                  ProcessFade();
                  break;
                default:
                    break;
            }
        }

        // 解谜绘制
        public void Display() {
            // 背景显示
            if (m_bgCut == false) {
                // The cut image replaces the background only after the first TREE cut. m_bgCut is
                // reset in the constructor and in StartEnigma for TREE.
                m_sprBackground.Ark_SprDisplayToZSort();
            }
            else {
                m_sprPixelCut.Ark_SprDisplayToZSort();
            }
            

            switch (m_type) {
            case GANG_TYPE.EXIT:
            case GANG_TYPE.SIGN:
                m_sprPixelSwitch.Ark_SprDisplayToZSort();
                break;
            case GANG_TYPE.HEART:
                m_sprPixelRockhead.Ark_SprDisplayToZSort();

                // The cursor is moved onto the selected digit every frame. Only that digit's two
                // arrows are drawn, so the arrows show which digit up and down will change.
                m_sprNbCursor.m_sprX = m_sprNbFiguresTab[m_NbCursorPos].m_sprX;
                m_sprNbCursor.m_sprY = m_sprNbFiguresTab[m_NbCursorPos].m_sprY;
                m_sprNbCursor.Ark_SprDisplayToZSort();

                m_sprNbArrowsTab[m_NbCursorPos, 0].Ark_SprDisplayToZSort();
                m_sprNbArrowsTab[m_NbCursorPos, 1].Ark_SprDisplayToZSort();

                for (short i = 0; i < 2; i++) {
                    m_sprNbFiguresTab[i].Ark_SprDisplayToZSort();
                }
                
                break;
            case GANG_TYPE.TOXIC:
                // The mushroom advances its animation here in Display rather than in Process, and
                // it is held still while the level is paused.
                if (m_level.m_pause == false) {
                    m_sprPixelMushroom.Ark_SprAnimPlay();
                }
                m_sprPixelMushroom.Ark_SprDisplayToZSort();
                break;
            case GANG_TYPE.FREEZE:
                m_sprPixelSnow.Ark_SprDisplayToZSort();
                break;
            case GANG_TYPE.LIGHT:
                m_sprPixelLight.Ark_SprDisplayToZSort();
                break;
            case GANG_TYPE.BONUS_ENERGY:
                m_sprPixelTreasure.Ark_SprDisplayToZSort();
                break;
            case GANG_TYPE.TREASURE:
                m_sprPixelRelic[m_level.m_levelIndex - 1, m_param].Ark_SprDisplayToZSort();
                break;
            case GANG_TYPE.COMBINATION:
                // The panel is drawn first, then each button. Dimmed buttons are the ones already
                // pressed correctly.
                m_sprPixelCombination.Ark_SprDisplayToZSort();

                for (int i = 0; i < m_sprButtons.Length; i++) {
                    m_sprButtons[i].Ark_SprDisplayToZSort();
                }

                if (m_timer > 0) {
                    //Count down
                    if (m_timerCur < 600) {
                        // Below 600, the main timer text alternates color every 10 calls, using
                        // m_timerCur % 20 to switch between two green and blue values. At 600 and
                        // above it keeps its normal color.
                        if ((m_timerCur % 20) > 10) {
                            m_fntTimer.m_fntRGBA.G = 0x6C;
                            m_fntTimer.m_fntRGBA.B = 0x00;
                        }
                        else {
                            m_fntTimer.m_fntRGBA.G = 0xFF;
                            m_fntTimer.m_fntRGBA.B = 0xFF;
                        }
                    }
                    else {
                        m_fntTimer.m_fntRGBA.G = 0xFF;
                        m_fntTimer.m_fntRGBA.B = 0xFF;
                    }

                    // The shadow copy is drawn after the main text, and its depth is one unit away
                    // from it, so the Z sort keeps the two layered consistently.
                    m_fntTimer.Ark_FntDisplayToZSort();
                    m_fntTimerOmbre.Ark_FntDisplayToZSort();
                }

                break;
            default:
                break;
            }

            // The A and B prompts, the action label and the quit label are drawn only for
            // non-COMBINATION puzzles, matching the input rule in ProcessSolve that ignores B for
            // COMBINATION.
            if (m_type != GANG_TYPE.COMBINATION) {
                m_sprButtonA.Ark_SprDisplayToZSort();
                m_sprAction.Ark_SprDisplayToZSort();
                m_sprButtonB.Ark_SprDisplayToZSort();
                m_sprQuit.Ark_SprDisplayToZSort();
            }
        }
        #endregion 方法
    };
};
