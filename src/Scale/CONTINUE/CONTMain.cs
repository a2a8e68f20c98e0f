/*
 * Runs a level-select screen. The constructor builds six stacked level rows, a cursor, a 6×3 grid
 * of treasure icons and a clear stamp, then scans the save data to find how far down the list the
 * player may move. Each Update dispatches on m_state. In selection the gamepad moves the cursor
 * within the reachable rows, or confirm or back starts a 30-step screen fade. In the fade state it
 * waits for the global fade to end, then copies the choice into the inherited m_retour. Display
 * queues sprites for z-sorted drawing, with treasures and the clear stamp shown from save flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using LowLevel;

namespace Scale.CONTINUE
{
    public class CONTMain : CLASS_GAMECOMPONENT
    {
        /// <summary>
        /// Rows sit at x 600, the first at y 260, each next one 50 lower. For example, row 3 lands
        /// at 260 + 50 × 3 = 410.
        /// </summary>
        const float MENU_POS_X = 600;
        const float MENU_POS_Y = 260;
        const float MENU_DEC_Y = 50;

        /// <summary>
        /// Treasure columns start 115 right of the menu column and step 40, so column j sits at 715
        /// + 40 × j: 715, 755 and 795.
        /// </summary>
        const float TRESOR_POS_X = (MENU_POS_X + 115);
        const float TRESOR_DEC_X = 40;

        const float Z_BG = 1000;
        const float Z_INTERFACE = 500;

        /// <summary>
        /// Never assigned before the first Update, so it starts at the enum's zero value.
        /// ProcessSelection moves it to FADE, and nothing here moves it back.
        /// </summary>
        CONT_STATE m_state;

        /// <summary>
        /// Index of the highlighted row. It indexes m_sprMenuChoix directly and, plus one, the save
        /// level flags, so the value given to the constructor must fit both; the constructor does
        /// not clamp it.
        /// </summary>
        public int m_menuChoix;
        /// <summary>
        /// Highest row the stick can reach, computed once in the constructor from the save data.
        /// </summary>
        int m_menuChoixMax;
        /// <summary>
        /// Stays AUCUN until confirm or back is pressed. Dispose reads it to decide whether the
        /// music is stopped.
        /// </summary>
        GAME_RETOUR m_menuRetour;

        CLASS_SPR m_sprBackground;
        CLASS_SPR[] m_sprMenuChoix;
        CLASS_SPR m_sprCursor;
        CLASS_SPR[,] m_sprTresors;
        CLASS_SPR m_sprClear;

        /// <summary>
        /// Either the cue handed in by the caller or, when that is null, MUS_TITLE fetched in
        /// Initialize.
        /// </summary>
        public Cue m_sndMusique;

        public CONTMain(Game game, int _menuChoix, Cue _sndMusique)
            : base(game)
        {
            m_content = new ContentManager(Game.Services, "Content");

            m_sprBackground = new CLASS_SPR("CONT/CONT_Bg", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprBackground.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprBackground.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprBackground.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprBackground.m_sprZ = Z_BG;
            m_sprBackground.m_sprCameraOn = false;

            m_sprMenuChoix = new CLASS_SPR[6];
            m_sprMenuChoix[0] = new CLASS_SPR("CONT/CONT_Menu_grassland", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[0].Ark_SprRecalcAnim(256, 128);
            m_sprMenuChoix[0].m_sprX = MENU_POS_X;
            m_sprMenuChoix[0].m_sprY = MENU_POS_Y;
            m_sprMenuChoix[0].m_sprZ = Z_INTERFACE;
            // Every row starts on frame 2 with autoplay cleared so the frame holds still. The save
            // scan below moves reachable rows to frame 1, and SelectMenu gives the highlighted row
            // frame 0.
            m_sprMenuChoix[0].m_sprFrmCur = 2;
            m_sprMenuChoix[0].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[0].m_sprCameraOn = false;
            m_sprMenuChoix[1] = new CLASS_SPR("CONT/CONT_Menu_cave", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[1].Ark_SprRecalcAnim(256, 128);
            m_sprMenuChoix[1].m_sprX = MENU_POS_X;
            m_sprMenuChoix[1].m_sprY = MENU_POS_Y + MENU_DEC_Y;
            m_sprMenuChoix[1].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[1].m_sprFrmCur = 2;
            m_sprMenuChoix[1].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[1].m_sprCameraOn = false;
            m_sprMenuChoix[2] = new CLASS_SPR("CONT/CONT_Menu_tree", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[2].Ark_SprRecalcAnim(256, 128);
            m_sprMenuChoix[2].m_sprX = MENU_POS_X;
            m_sprMenuChoix[2].m_sprY = MENU_POS_Y + MENU_DEC_Y * 2;
            m_sprMenuChoix[2].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[2].m_sprFrmCur = 2;
            m_sprMenuChoix[2].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[2].m_sprCameraOn = false;
            m_sprMenuChoix[3] = new CLASS_SPR("CONT/CONT_Menu_sky", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[3].Ark_SprRecalcAnim(256, 128);
            m_sprMenuChoix[3].m_sprX = MENU_POS_X;
            m_sprMenuChoix[3].m_sprY = MENU_POS_Y + MENU_DEC_Y * 3;
            m_sprMenuChoix[3].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[3].m_sprFrmCur = 2;
            m_sprMenuChoix[3].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[3].m_sprCameraOn = false;
            m_sprMenuChoix[4] = new CLASS_SPR("CONT/CONT_Menu_space", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[4].Ark_SprRecalcAnim(256, 128);
            m_sprMenuChoix[4].m_sprX = MENU_POS_X;
            m_sprMenuChoix[4].m_sprY = MENU_POS_Y + MENU_DEC_Y * 4;
            m_sprMenuChoix[4].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[4].m_sprFrmCur = 2;
            m_sprMenuChoix[4].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[4].m_sprCameraOn = false;
            m_sprMenuChoix[5] = new CLASS_SPR("CONT/CONT_Menu_city", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[5].Ark_SprRecalcAnim(256, 128);
            m_sprMenuChoix[5].m_sprX = MENU_POS_X;
            m_sprMenuChoix[5].m_sprY = MENU_POS_Y + MENU_DEC_Y * 5;
            m_sprMenuChoix[5].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[5].m_sprFrmCur = 2;
            m_sprMenuChoix[5].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[5].m_sprCameraOn = false;

            m_sprCursor = new CLASS_SPR("TITLE/TITLE_Cursor", m_content, ((GameScale)Game).m_spriteBatch);
            // The cursor keeps this x for good; SelectMenu only moves its y to the chosen row.
            m_sprCursor.m_sprX = m_sprMenuChoix[0].m_sprX - 110;
            m_sprCursor.m_sprY = m_sprMenuChoix[0].m_sprY;
            m_sprCursor.m_sprZ = Z_INTERFACE;
            m_sprCursor.m_sprAnmSpeed = 6;
            m_sprCursor.m_sprCameraOn = false;

            // One treasure sprite per row and slot, each aligned with its menu row. Display draws
            // only those whose save flag is set.
            m_sprTresors = new CLASS_SPR[6, 3];
            for (short i = 0; i < 6; i++)
            {
                for (short j = 0; j < 3; j++)
                {
                    m_sprTresors[i, j] = new CLASS_SPR("CONT/CONT_Tresor", m_content, ((GameScale)Game).m_spriteBatch);
                    m_sprTresors[i, j].m_sprX = TRESOR_POS_X + TRESOR_DEC_X * j;
                    m_sprTresors[i, j].m_sprY = m_sprMenuChoix[i].m_sprY;
                    m_sprTresors[i, j].m_sprZ = Z_INTERFACE;
                    m_sprTresors[i, j].m_sprCameraOn = false;
                }
            }

            m_sprClear = new CLASS_SPR("CONT/CONT_Clear", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprClear.m_sprX = 670 - 5;
            m_sprClear.m_sprY = 160 - 2;
            m_sprClear.m_sprZ = Z_INTERFACE;
            m_sprClear.m_sprCameraOn = false;

            m_menuChoix = _menuChoix;
            m_menuChoixMax = 0;
            // Walks the level flags in order and stops at the first false one, so m_menuChoixMax
            // is the last index of the unbroken run of set flags. Example: flags true, true, false
            // give max 1, with rows 0 and 1 on frame 1. If the first flag is false the loop breaks
            // at once, max stays 0 and no row leaves frame 2.
            for (int i = 0; i < (CLASS_SAVE.m_saveData.m_savLevels.Length - 1); i++) //-1 car pas de (int)LEVELS.TOTAL stockée
            {
                if (CLASS_SAVE.m_saveData.m_savLevels[i] == false)
                {
                    break;
                }
                m_menuChoixMax = i;
                m_sprMenuChoix[i].m_sprFrmCur = 1;
            }

            m_sndMusique = _sndMusique;
        }

        public override void Initialize()
        {
            // No choice is made yet, so the switch in ProcessSelection does nothing until a button
            // sets this.
            m_menuRetour = GAME_RETOUR.AUCUN;

            // On this first call the old and new index are the same, so the row goes to frame 1
            // and straight on to frame 0, and the cursor snaps to it.
            SelectMenu(m_menuChoix);

            new CLASS_SND_CATEGORY("Music");
            // A cue handed in by the caller keeps playing without a break; the title music is
            // fetched and started only when there is none.
            if (m_sndMusique == null)
            {
                m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_TITLE");
                m_sndMusique.Play();
            }

            base.Initialize();
        }

        public override void Dispose()
        {
            // On back the cue is left playing and still held in the public field; on any other
            // exit it is stopped at once.
            if (m_menuRetour != GAME_RETOUR.RETOUR)
            {
                m_sndMusique.Stop(AudioStopOptions.Immediate);
                m_sndMusique = null;
            }

            m_content.Unload();
            base.Dispose();
        }

        //   CONTINUE   //

        void MoveMenu(int _dec)
        {
            // Clamps the new index to 0..m_menuChoixMax. Example: at row 1 with max 1, pressing
            // down gives 2, which clamps back to 1. The blip still plays and SelectMenu redraws
            // the same row.
            int selection = m_menuChoix;

            selection += _dec;
            if (selection < 0) { selection = 0; }
            else if (selection >= m_menuChoixMax) { selection = m_menuChoixMax; }

            CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Pouic");
            SelectMenu(selection);
        }

        void SelectMenu(int _num)
        {
            // The row being left goes back to frame 1 before the index changes, and the new row
            // then gets frame 0.
            m_sprMenuChoix[m_menuChoix].m_sprFrmCur = 1;
            m_menuChoix = _num;
            m_sprCursor.m_sprY = m_sprMenuChoix[m_menuChoix].m_sprY;
            m_sprMenuChoix[m_menuChoix].m_sprFrmCur = 0;
        }

        public void ProcessSelection()
        {
            // Down is tested first, so with both directions pressed only down counts. Movement
            // runs before the confirm check, so a move and a confirm in the same update confirm
            // the new row.
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.PRESSED) != 0)
            {
                MoveMenu(1);
            }
            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LUP] & GAMEPAD_STATE.PRESSED) != 0)
            {
                MoveMenu(-1);
            }

            // Confirm wins over back when both are pressed in the same update.
            if (((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) ||
                ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.START] & GAMEPAD_STATE.PRESSED) != 0))
            {
                m_menuRetour = GAME_RETOUR.VALIDER;
                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
            }
            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0)
            {
                m_menuRetour = GAME_RETOUR.RETOUR;
                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Back");
            }

            // m_menuRetour is not reset here. The state moves to FADE, though, so this switch acts
            // only on the update whose press set it.
            switch (m_menuRetour)
            {
                case GAME_RETOUR.VALIDER:
                    CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);

                    // Only confirm fades the music category along with the screen. Back leaves the
                    // music at full volume, which fits Dispose keeping the cue alive on back.
                    CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
                    CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;

                    m_state = CONT_STATE.FADE;
                    break;

                case GAME_RETOUR.RETOUR:
                    CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);

                    m_state = CONT_STATE.FADE;
                    break;
            }
        }

        public void ProcessFade()
        {
            // Waits for the global fade flag to drop, then hands the stored choice out through the
            // inherited m_retour.
            if (CLASS_MOD_FADE.m_fadeIsFading == false)
            {
                m_retour = m_menuRetour;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // m_state picks which step runs each update: input while selecting, then only the fade
            // wait.
            switch (m_state)
            {
                case CONT_STATE.SELECTION:
                    ProcessSelection();
                    break;

                case CONT_STATE.FADE:
                    ProcessFade();
                    break;
            }
            base.Update(gameTime);
        }

        public override void Display(GameTime gameTime)
        {
            m_sprBackground.Ark_SprDisplayToZSort();
            for (short i = 0; i < m_sprMenuChoix.Length; i++)
            {
                m_sprMenuChoix[i].Ark_SprDisplayToZSort();
            }
            m_sprCursor.Ark_SprDisplayToZSort();
            for (int i = 0; i < m_sprTresors.GetLength(0); i++)
            {
                for (int j = 0; j < m_sprTresors.GetLength(1); j++)
                {
                    // The save treasures are read as a jagged array that needs at least six rows
                    // of at least three slots. Icons stay hidden until their flag is set.
                    if (CLASS_SAVE.m_saveData.m_savTresors[i][j] == true)
                    {
                        m_sprTresors[i, j].Ark_SprDisplayToZSort();
                    }
                }
            }
            // Shows the clear stamp when the save flag one past the selected row is set. With row
            // 2 highlighted it checks m_savLevels[3], the slot after that row.
            if (CLASS_SAVE.m_saveData.m_savLevels[m_menuChoix + 1] == true)
            {
                m_sprClear.Ark_SprDisplayToZSort();
            }
        }
    }
}
