/*
 * Runs the title screen as a state machine driven once per frame. Update sends each frame to one
 * Process method for the current m_menuState, and each handler moves to the next state when its
 * input or a system guide event arrives. The path is: the press-start screen, then loading the
 * save (which decides whether Continue is offered and which level it resumes), then the menu with
 * New Game, Continue, Credits and, in trial mode, Purchase. New Game over existing progress passes
 * through a confirm popup, and Purchase opens the marketplace guide, falling back to sign-in if
 * that throws. Any other choice fades the screen out, and once the fade ends the choice is handed
 * out through the inherited m_retour, while Display queues sprites to match the same state.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using LowLevel;

namespace Scale.TITLE
{
    /// <summary>
    /// Main du menu "Title Screen" du jeu "FENDEVIA SERIES"
    /// </summary>
    public class TITLEMain : LowLevel.CLASS_GAMECOMPONENT
    {
        // constantes contenant les hauteurs des diff?rents ?l?ments de l'ihm/affichage dans le menu
        private const float Z_BACKGROUND = 1000.0f; // degr? null de transparence
        private const float Z_LOGO = 300.0f;
        private const float Z_INTERFACE = 500.0f;
        /// <summary>
        /// The popup sits at 200, its text and buttons at 199 and the dark quad at 201, so the quad
        /// lies between the popup and the menu interface at 500.
        /// </summary>
        private const float Z_POPUP = 200.0f;

        /// <summary>
        /// The current step of the title flow; Update reads it to pick the handler and Display
        /// reads it to pick what to draw.
        /// </summary>
        private TITLE_STATE m_menuState;
        /// <summary>
        /// Read once from Guide.IsTrialMode in Initialize; ProcessSelection clears it when the game
        /// stops being a trial. MoveMenu uses it to decide whether row 3 can be reached.
        /// </summary>
        private bool m_isTrialMode;
        /// <summary>
        /// When false, Initialize skips the press-start and save-loading steps.
        /// </summary>
        private bool m_start;
        /// <summary>
        /// True when a Continue level exists; it hides or shows row 1 and makes New Game ask for
        /// confirmation.
        /// </summary>
        private bool m_continue;

        /// <summary>
        /// Index of the highlighted row, from 0 to 3, matching m_sprMenuChoix and the validation
        /// switch: 0 new game, 1 continue, 2 credits, 3 purchase.
        /// </summary>
        public int m_menuChoix;
        /// <summary>
        /// The choice made in the menu; it stays AUCUN until the player validates, and ProcessFade
        /// copies it into m_retour.
        /// </summary>
        private LowLevel.GAME_RETOUR m_menuRetour;

        // sprites et fontes
        private LowLevel.CLASS_SPR m_sprBackground;
        private LowLevel.CLASS_SPR m_sprLogo;
        private LowLevel.CLASS_SPR[] m_sprPressStart;
        private LowLevel.CLASS_SPR[] m_sprMenuChoix;
        private LowLevel.CLASS_SPR m_sprCursor;
        private LowLevel.CLASS_SPR m_sprPopup;
        private LowLevel.CLASS_FNT m_fntPopup;
        private LowLevel.CLASS_SPR m_sprBoutonA;
        private LowLevel.CLASS_FNT m_fntBoutonA;
        private LowLevel.CLASS_SPR m_sprBoutonB;
        private LowLevel.CLASS_FNT m_fntBoutonB;
        private LowLevel.CLASS_SPR m_sprQuadNoir;
        
        /// <summary>
        /// musique du menu
        /// </summary>
        public Cue m_sndMusique;

        /// <summary>
        /// Constructeur principal
        /// </summary>
        /// <param name="game">GamePlay dans lequel le main est charg?</param>
        /// <param name="_menuChoix">Choix du sous-th?me au lancement du jeu</param>
        /// <param name="_start">Affiche ou pas le menu "Press Start to Play !"</param>
        public TITLEMain(Game game, int _menuChoix, bool _start, Cue _sndMusique)
            : base(game)
        {
            // cr?ation du contentManager
            m_content = new ContentManager(Game.Services, "Content");

            // chargement des sprites
            m_sprBackground = new CLASS_SPR("TITLE/TITLE_Bg", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprBackground.Ark_SprRecalcAnim(m_sprBackground.m_texWidth, m_sprBackground.m_texHeight);
            m_sprBackground.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprBackground.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprBackground.m_sprZ = Z_BACKGROUND;
            m_sprBackground.m_sprCameraOn = false;

            m_sprLogo = new CLASS_SPR("TITLE/TITLE_Logo", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprLogo.Ark_SprRecalcAnim(m_sprLogo.m_texWidth, m_sprLogo.m_texHeight);
            m_sprLogo.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprLogo.m_sprY = 340.0f;
            m_sprLogo.m_sprZ = Z_LOGO;
            m_sprLogo.Ark_SprSetEffectMoveSin(Z_POPUP, 0.0f, 15.0f);
            m_sprLogo.m_sprEftMoveSinOn = true;
            m_sprLogo.m_sprCameraOn = false;

            // Two layers drawn at the same place and Z; only the second, the outline, has its
            // alpha effect turned on.
            m_sprPressStart = new CLASS_SPR[2];
            m_sprPressStart[0] = new CLASS_SPR("TITLE/TITLE_Start", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprPressStart[0].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprPressStart[0].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPressStart[0].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPressStart[0].m_sprZ = Z_INTERFACE;
            m_sprPressStart[0].m_sprCameraOn = false;
            m_sprPressStart[1] = new CLASS_SPR("TITLE/TITLE_Start_contour", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprPressStart[1].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprPressStart[1].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPressStart[1].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPressStart[1].m_sprZ = Z_INTERFACE;
            m_sprPressStart[1].Ark_SprSetEffectAlpha(128, 255, 60);
            m_sprPressStart[1].m_sprEftAlphaOn = true;
            m_sprPressStart[1].m_sprCameraOn = false;

            // Rows sit at x 645, starting at y 483 and 50 apart (483, 533, 583, 633). Frame 1 is
            // the unselected look and frame 0 the selected one, and SelectMenu sets them by hand.
            m_sprMenuChoix = new CLASS_SPR[4];
            m_sprMenuChoix[0] = new CLASS_SPR("TITLE/TITLE_Menu_new_game", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[0].m_sprX = 645.0f;
            m_sprMenuChoix[0].m_sprY = 483.0f;
            m_sprMenuChoix[0].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[0].m_sprFrmCur = 1;
            m_sprMenuChoix[0].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[0].m_sprCameraOn = false;
            m_sprMenuChoix[1] = new CLASS_SPR("TITLE/TITLE_Menu_continue", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[1].m_sprX = 645.0f;
            m_sprMenuChoix[1].m_sprY = m_sprMenuChoix[0].m_sprY + 50.0f;
            m_sprMenuChoix[1].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[1].m_sprFrmCur = 1;
            m_sprMenuChoix[1].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[1].m_sprCameraOn = false;
            m_sprMenuChoix[2] = new CLASS_SPR("TITLE/TITLE_Menu_credits", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[2].m_sprX = 645.0f;
            m_sprMenuChoix[2].m_sprY = m_sprMenuChoix[0].m_sprY + 100.0f;
            m_sprMenuChoix[2].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[2].m_sprFrmCur = 1;
            m_sprMenuChoix[2].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[2].m_sprCameraOn = false;
            m_sprMenuChoix[3] = new CLASS_SPR("TITLE/TITLE_Menu_purchase", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprMenuChoix[3].m_sprX = 645.0f;
            m_sprMenuChoix[3].m_sprY = m_sprMenuChoix[0].m_sprY + 150.0f;
            m_sprMenuChoix[3].m_sprZ = Z_INTERFACE;
            m_sprMenuChoix[3].m_sprFrmCur = 1;
            m_sprMenuChoix[3].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprMenuChoix[3].m_sprCameraOn = false;

            m_sprCursor = new CLASS_SPR("TITLE/TITLE_Cursor", m_content, ((GameScale)Game).m_spriteBatch);
            // The cursor stays 150 to the left of the rows (x 495), and SelectMenu moves only its
            // Y to the selected row.
            m_sprCursor.m_sprX = m_sprMenuChoix[0].m_sprX - 150.0f;
            m_sprCursor.m_sprY = m_sprMenuChoix[0].m_sprY;
            m_sprCursor.m_sprZ = Z_INTERFACE;
            m_sprCursor.m_sprAnmSpeed = 6.0f;
            m_sprCursor.m_sprCameraOn = false;

            m_sprPopup = new CLASS_SPR("TITLE/TITLE_TextBox", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprPopup.Ark_SprRecalcAnim(750, 344);
            m_sprPopup.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprPopup.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprPopup.m_sprZ = Z_POPUP;
            m_sprPopup.m_sprCameraOn = false;

            m_fntPopup = new CLASS_FNT("GAME/Font/GAME_TextBox", m_content, ((GameScale)Game).m_spriteBatch);
            m_fntPopup.m_fntX = m_sprPopup.m_sprX + 0;
            m_fntPopup.m_fntY = m_sprPopup.m_sprY - 50.0f;
            m_fntPopup.m_fntZ = Z_POPUP - 1;
            // This popup text is shown only in the CONFIRM state, when New Game would replace
            // existing progress.
            m_fntPopup.Ark_FntSetText("Proceed?\nCaution: Progress will be lost.");

            m_sprBoutonA = new CLASS_SPR("TITLE/TITLE_A_button", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprBoutonA.m_sprX = m_sprPopup.m_sprX - 210.0f;
            m_sprBoutonA.m_sprY = m_sprPopup.m_sprY + 64.0f;
            m_sprBoutonA.m_sprZ = Z_POPUP - 1;
            m_sprBoutonA.m_sprCameraOn = false;
            // Each button label is built from the popup font, then gets its own text and a
            // position 50 to the right of its button icon, with origin X set to 0.
            m_fntBoutonA = new CLASS_FNT(m_fntPopup);
            m_fntBoutonA.m_fntX = m_sprBoutonA.m_sprX + 50.0f;
            m_fntBoutonA.m_fntY = m_sprBoutonA.m_sprY;
            m_fntBoutonA.m_fntZ = Z_POPUP - 1;
            m_fntBoutonA.Ark_FntSetText("Confirm");
            m_fntBoutonA.m_fntOriginX = 0.0f;

            m_sprBoutonB = new CLASS_SPR("TITLE/TITLE_B_button", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprBoutonB.m_sprX = m_sprPopup.m_sprX + 90.0f;
            m_sprBoutonB.m_sprY = m_sprPopup.m_sprY + 64.0f;
            m_sprBoutonB.m_sprZ = Z_POPUP - 1;
            m_sprBoutonB.m_sprCameraOn = false;
            m_fntBoutonB = new CLASS_FNT(m_fntPopup);
            m_fntBoutonB.m_fntX = m_sprBoutonB.m_sprX + 50.0f;
            m_fntBoutonB.m_fntY = m_sprBoutonB.m_sprY;
            m_fntBoutonB.m_fntZ = Z_POPUP - 1;
            m_fntBoutonB.Ark_FntSetText("Cancel");
            m_fntBoutonB.m_fntOriginX = 0.0f;
                       
            // A black quad scaled 80 by 45 around the screen center dims the menu behind the
            // popup. It starts at alpha 0 with its fade off, so it stays invisible until
            // ProcessConfirm fades it in.
            m_sprQuadNoir = new CLASS_SPR("QuadNoir", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprQuadNoir.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprQuadNoir.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprQuadNoir.m_sprZ = Z_POPUP + 1;
            m_sprQuadNoir.m_sprScaleX = 80;
            m_sprQuadNoir.m_sprScaleY = 45;
            m_sprQuadNoir.m_sprRGBA.A = 0;
            m_sprQuadNoir.m_sprCameraOn = false;
            m_sprQuadNoir.m_sprEftFadeOn = false;
            
            // variables 
            m_start = _start;
            m_menuChoix = _menuChoix;
            // -1 means no Continue level; ProcessLoadSave recomputes both this flag and the index
            // from the save data.
            m_continue = ((GameScale)game).m_levelIndexContinue != -1;

            // musique
            this.m_sndMusique = _sndMusique;
        }

        /// <summary>
        /// Initialize du menu
        /// </summary>
        public override void Initialize()
        {
            // menu State
            if (m_start)
            {
                // The player must press start first; ProcessStart then moves on to loading the
                // save.
                m_menuState = TITLE_STATE.START;
            }
            else
            {
                // Goes straight to the menu, keeping the m_continue value worked out in the
                // constructor.
                m_menuState = TITLE_STATE.SELECTION;
            }
            m_menuRetour = LowLevel.GAME_RETOUR.AUCUN;

            // detection du mode essai
            if (Guide.IsTrialMode)
            {
                // Captured here once; Display still asks Guide each frame whether to draw the
                // purchase row.
                m_isTrialMode = true;
            }
            else
            {
                m_isTrialMode = false;
            }

            // positionnement du menu's cursor
            SelectMenu(m_menuChoix);

            // starts xp particles
            LowLevel.CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_BG_TITLE); // Xperience

            // gestion de la musique
            CLASS_SND_CATEGORY music = new CLASS_SND_CATEGORY("Music");
            // A cue handed in by the caller is kept playing as it is; only without one does the
            // title music start here.
            if (this.m_sndMusique == null)
            {
                this.m_sndMusique = LowLevel.CLASS_SOUND.Ark_SndGetSound("MUS_TITLE");
                this.m_sndMusique.Play();
            }


            // appel de la version herit?e
            base.Initialize();
        }

        /// <summary>
        /// Dispose du menu
        /// </summary>
        public override void Dispose()
        {
            // Leaving for Continue keeps the music cue playing. For every other choice it is
            // stopped at once and dropped before the content is unloaded.
            if (this.m_menuRetour != LowLevel.GAME_RETOUR.TITLE_GAME_CONTINUE)
            {
                this.m_sndMusique.Stop(AudioStopOptions.Immediate);
                this.m_sndMusique = null;
            }

            // appel de la version herit?e
            m_content.Unload();
            base.Dispose();
        }

        /// <summary>
        /// Bouge le curseur dans le menu
        /// </summary>
        /// <param name="_dec">Decalage dans le menu</param>
        private void MoveMenu(int _dec)
        {
            // choix de direction dans le menu ( -1 ou 1 )
            int choix = m_menuChoix;
            // Worked example, trial mode with row 0 selected and up pressed: choix becomes -1 and
            // wraps to 3. Without trial mode, row 2 and down gives 3, which wraps to 0.
            choix += _dec;

            // border the menu's cursor
            if (choix < 0)
            {
                if (m_isTrialMode)
                {
                    choix = 3;
                }
                else
                {
                    choix = 2;
                }
            }
            else
            {
                if (choix >= 4 || (choix >= 3 && !m_isTrialMode))
                {
                    choix = 0;
                }
                else if (choix == 1 && !m_continue)
                {
                    // Continue is hidden. The method selects row 1 without a sound, then moves
                    // again from it in the same direction, so down lands on 2 and up on 0, and the
                    // sound plays in that inner call.
                    SelectMenu(choix);
                    MoveMenu(_dec);
                    return;
                }
            }
            CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Pouic");

            // positionnement du menu's cursor
            SelectMenu(choix);
        }

        /// <summary>
        /// Selectionne un menu
        /// </summary>
        /// <param name="_num">Nom du menu ? selectionner</param>
        private void SelectMenu(int _num)
        {
            // The row still in m_menuChoix gets its unselected frame before the index changes.
            // m_menuChoix must therefore already be a valid index from 0 to 3 whenever this is
            // called.
            m_sprMenuChoix[m_menuChoix].m_sprFrmCur = 1;
            
            m_menuChoix = _num;
            m_sprCursor.m_sprY = m_sprMenuChoix[m_menuChoix].m_sprY;
            m_sprMenuChoix[m_menuChoix].m_sprFrmCur = 0;
        }

        /// <summary>
        /// On check que le joueur reppuie sur start pour activer le menu principal
        /// </summary>
        private void ProcessStart()
        {
            // The player who presses start is picked here, and the save system is initialised
            // before LOADSAVE begins polling it.
            if (CLASS_GAMEPAD.m_gpad.SelectPlayer())
            {
                m_menuState = TITLE_STATE.LOADSAVE;

                CLASS_SAVE.Ark_SavInit();
                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
            }

            // Back is checked on its own, so it quits the game even from this first screen.
            if (CLASS_GAMEPAD.m_gpad.PressBack())
            {
                Game.Exit();
            }
        }

        /// <summary>
        /// On check si il y a besoin de veiller ? charger les saves
        /// </summary>
        private void ProcessLoadSave()
        {
            // Called every frame while in LOADSAVE; the state stays the same until the save
            // reports either a reset or a successful init.
            CLASS_SAVE.Ark_SavLoad();

            if (CLASS_SAVE.m_reset)
            {
                // After a reset, the gamepad is set up again and the flow returns to press start,
                // so a player must be chosen once more.
                CLASS_GAMEPAD.m_gpad.Initialize();
                m_menuState = TITLE_STATE.START;
            }
            else if (CLASS_SAVE.m_initOk)
            {
                // In trial mode the save is reset and written back before the scan below, so a
                // trial never offers Continue from older progress.
                if(Guide.IsTrialMode)
                {
                    CLASS_SAVE.Ark_SavReset();
                    CLASS_SAVE.Ark_SavSave();
                }
                
                m_menuState = TITLE_STATE.SELECTION;

                // on accepte le menu "continuer"
                m_continue = false;
                ((GameScale) Game).m_levelIndexContinue = -1;
                // Scans the leading run of unlocked levels and stops at the first locked one.
                // Example with 5 levels [true, true, false, ...]: the index becomes 1, Continue is
                // enabled and selected. If all 5 are true, the index reaches 4 and the check after
                // the loop brings it down to 3, which is Length minus 2.
                for (int nLIC = 0; nLIC < CLASS_SAVE.m_saveData.m_savLevels.Length; nLIC++)
                {
                    if (!CLASS_SAVE.m_saveData.m_savLevels[nLIC])
                    {
                        break;
                    }
                    else
                    {
                        ((GameScale)Game).m_levelIndexContinue = nLIC;
                        // Continue is on as soon as the first level is unlocked; SelectMenu(1)
                        // runs once per unlocked level, and the result is the same each time.
                        m_continue = true;
                        
                        // on selectionne par d?faut le choix "continue"
                        SelectMenu(1);
                    }
                }

                // on desactive "continue" si tous les niveaux sont accessibles
                if (((GameScale)Game).m_levelIndexContinue >= CLASS_SAVE.m_saveData.m_savLevels.Length - 1)
                {
                    ((GameScale)Game).m_levelIndexContinue = CLASS_SAVE.m_saveData.m_savLevels.Length - 2;
                }
            }
        }

        /// <summary>
        /// On g?re les d?placements du curseur dans les menus
        /// </summary>
        private void ProcessSelection()
        {
            // The game has stopped being a trial, for example after buying in the marketplace. The
            // purchase row goes away and the wrap bounds shrink, so the cursor is placed again on
            // Continue or New Game.
            if (m_isTrialMode && !Guide.IsTrialMode)
            {
                m_isTrialMode = false;
                if (m_continue)
                {
                    SelectMenu(1);
                }
                else
                {
                    SelectMenu(0);
                }
            }

            // calcul du d?placement
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.PRESSED) != 0)
            {
                // Down takes priority over up when both are pressed in the same frame.
                MoveMenu(1);
            }
            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.LUP] & GAMEPAD_STATE.PRESSED) != 0)
            {
                MoveMenu(-1);
            }

            // validation d'un menu
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0 ||
                 (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.START] & GAMEPAD_STATE.PRESSED) != 0)
            {
                switch (m_menuChoix)
                {
                    case 0:
                        // Existing progress would be lost, so the confirm popup opens and the quad
                        // fades in from fully transparent. m_menuRetour stays AUCUN, which means
                        // the validate sound and the fade below do not run.
                        if (m_continue)
                        {
                            m_menuState = TITLE_STATE.CONFIRM;

                            m_sprQuadNoir.m_sprRGBA.A = 0;
                            m_sprQuadNoir.Ark_SprSetEffectFadeIn(10, 0, 170);
                            m_sprQuadNoir.m_sprEftFadeOn = true;
                            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Sign");
                        }
                        else
                        {
                            m_menuRetour = LowLevel.GAME_RETOUR.TITLE_GAME_NEW;
                        }
                        break;
                    case 1:
                        m_menuRetour = LowLevel.GAME_RETOUR.TITLE_GAME_CONTINUE;
                        break;
                    case 2:
                        m_menuRetour = LowLevel.GAME_RETOUR.TITLE_CREDITS;
                        break;
                    case 3:
                        m_menuRetour = LowLevel.GAME_RETOUR.TITLE_PURCHASE;
                        break;
                }

                // The validate sound plays only when a choice has really been made, not when the
                // confirm popup opens.
                if(m_menuRetour != GAME_RETOUR.AUCUN)
                {
                    CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
                }
            }

            // retour
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.BACK] & GAMEPAD_STATE.PRESSED) != 0)
            {
                Game.Exit();
            }

            // gestion des retours
            switch (m_menuRetour)
            {
                // Buying does not leave the title screen: if the marketplace call throws, the
                // sign-in guide opens instead and SIGN_IN waits for it to close.
                case LowLevel.GAME_RETOUR.TITLE_PURCHASE:
                    m_menuState = TITLE_STATE.PURCHASE;
                    try {
                        Guide.ShowMarketplace(CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex);
                    } catch {
                        Guide.ShowSignIn(1, true);
                        m_menuState = TITLE_STATE.SIGN_IN;                        
                    }
                    // Cleared so that the purchase is not started again on the next frame.
                    m_menuRetour = LowLevel.GAME_RETOUR.AUCUN;
                    break;
                case LowLevel.GAME_RETOUR.AUCUN:
                    break;
                default:
                    // Credits, Continue and New Game all fade the screen out over 30. The music
                    // fades too, except for Continue, which keeps the cue alive, as Dispose does.
                    CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);
                    if(m_menuRetour != GAME_RETOUR.TITLE_GAME_CONTINUE)
                    {
                        LowLevel.CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
                        LowLevel.CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;
                    }                    
                    m_menuState = TITLE_STATE.FADE;
                    break;
            }
        }

        /// <summary>
        /// On traite la mini bo?te de dialogue
        /// </summary>
        private void ProcessConfirm()
        {
            // validation d'un menu
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0)
            {
                // Confirming a new game does the same as the default branch in ProcessSelection,
                // with the music always faded.
                m_menuRetour = LowLevel.GAME_RETOUR.TITLE_GAME_NEW;
                CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);
                LowLevel.CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
                LowLevel.CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;
                m_menuState = TITLE_STATE.FADE;
                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
                // Returning here means the B check cannot undo the confirmation in the same frame.
                return;
            }

            // retour
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0)
            {
                m_menuState = TITLE_STATE.SELECTION;

                // Back in the menu, the dim quad fades out again; the popup itself stops being
                // drawn as soon as the state leaves CONFIRM.
                m_sprQuadNoir.Ark_SprSetEffectFadeOut(10, 0);
                m_sprQuadNoir.m_sprEftFadeOn = true;
                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Back");
            }
        }

        /// <summary>
        /// On g?re l'?cran de signin
        /// </summary>
        private void ProcessSignIn()
        {
            // Waits for the sign-in guide to close, then tries the marketplace again. If that
            // throws a second time, the flow falls back to the menu instead of asking to sign in
            // again.
            if (!Guide.IsVisible)
            {
                m_menuState = TITLE_STATE.PURCHASE;
                try {
                    Guide.ShowMarketplace(CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex);
                } catch {                    
                    m_menuState = TITLE_STATE.SELECTION;
                }
            }
        }

        /// <summary>
        /// On g?re l'?cran d'achat
        /// </summary>
        private void ProcessPurchase()
        {
            // si la guide est termin?, on retourne au menu
            if (!Guide.IsVisible)
            {
                // Once the marketplace guide closes, the index is set to Continue if it exists,
                // otherwise New Game. ProcessSelection's trial check moves the cursor if the
                // purchase went through.
                m_menuState = TITLE_STATE.SELECTION;
                if (m_continue)
                {
                    m_menuChoix = 1;
                }
                else
                {
                    m_menuChoix = 0;
                }
            }
        }

        /// <summary>
        /// On g?re les changements d'?cran du menu
        /// </summary>
        private void ProcessFade()
        {
            // m_retour is set only after the global fade has finished, so the screen change
            // happens on a black screen.
            if (!CLASS_MOD_FADE.m_fadeIsFading)
            {
                m_retour = this.m_menuRetour;
            }
        }

        /// <summary>
        /// Update du menu
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Only one handler runs per frame. A state change made in one handler takes effect on
            // the next frame.
            switch (m_menuState)
            {
                case TITLE_STATE.START:
                    ProcessStart();
                    break;
                case TITLE_STATE.LOADSAVE:
                    ProcessLoadSave();
                    break;
                case TITLE_STATE.SELECTION:
                    ProcessSelection();
                    break;
                case TITLE_STATE.CONFIRM:
                    ProcessConfirm();
                    break;
                case TITLE_STATE.SIGN_IN:
                    ProcessSignIn();
                    break;
                case TITLE_STATE.PURCHASE:
                    ProcessPurchase();
                    break;
                case TITLE_STATE.FADE:
                    ProcessFade();
                    break;
            }
            // appel de la version hérité
            base.Update(gameTime);
        }


        /// <summary>
        /// Display du menu
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Display(GameTime gameTime)
        {
            // Background, logo and the dim quad are queued in every state; the quad is invisible
            // while its alpha is 0.
            m_sprBackground.Ark_SprDisplayToZSort();
            m_sprLogo.Ark_SprDisplayToZSort();

            m_sprQuadNoir.Ark_SprDisplayToZSort();

            switch (m_menuState)
            {
                case TITLE_STATE.START:
                case TITLE_STATE.LOADSAVE:
                    m_sprPressStart[0].Ark_SprDisplayToZSort();
                    m_sprPressStart[1].Ark_SprDisplayToZSort();
                    // The menu rows and cursor are hidden until the save has loaded.
                    return;
                // The popup is queued on top of the menu, and the code falls through to draw the
                // rows behind it.
                case TITLE_STATE.CONFIRM:
                    m_sprPopup.Ark_SprDisplayToZSort();
                    m_fntPopup.Ark_FntDisplayToZSort();
                    m_sprBoutonA.Ark_SprDisplayToZSort();
                    m_fntBoutonA.Ark_FntDisplayToZSort();
                    m_sprBoutonB.Ark_SprDisplayToZSort();
                    m_fntBoutonB.Ark_FntDisplayToZSort();
                    break;
            }

            // Hidden rows are skipped only when drawing; MoveMenu makes sure the cursor never
            // stops on them.
            m_sprMenuChoix[0].Ark_SprDisplayToZSort();
            if (m_continue)
            {
                m_sprMenuChoix[1].Ark_SprDisplayToZSort();
            }
            m_sprMenuChoix[2].Ark_SprDisplayToZSort();
            // This asks Guide directly instead of using m_isTrialMode, so the purchase row
            // disappears on the first frame after buying.
            if (Guide.IsTrialMode)
            {
                m_sprMenuChoix[3].Ark_SprDisplayToZSort();
            }
            m_sprCursor.Ark_SprDisplayToZSort();
        }
    }
}
