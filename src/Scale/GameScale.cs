/*
 * Runs the whole game as a chain of screens. Each screen is one CLASS_GAMECOMPONENT, held in
 * m_stateComponent and in Components. Update reads the screen's m_retour and, depending on the
 * current GAME_STATE, calls InitState. InitState first takes what must survive from the old screen
 * (menu choice, level index, music cue), then ends that screen through EndState, builds the next
 * one and starts a fade-in. The shared static systems (particles, fade, z-sort, gamepad, sound)
 * are set up once in the constructor and Initialize, and are driven every frame from Update and
 * Draw around the current screen.
 */
#region Using statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using LowLevel;
using Scale.LOGO;
using Scale.TITLE;
using Scale.CONTINUE;
using Scale.INTRO;
using Scale.END;
using Scale.OUTRO;
using Scale.CREDITS;
using Scale.GAME;
#endregion

namespace Scale
{
    internal enum GAME_STATE
    {
        AUCUN = 0,
        LOGO,
        START,
        TITLE,
        CONTINUE,
        INTRO,
        GAME,
        OUTRO,
        END_NOT_FINISHED,
        END_FINISHED,
        CREDITS
    }

    /// <summary>
    /// The values index CLASS_PARTICULE.m_partGenerator, which Ark_PartLoad fills, so each must
    /// match a generator slot in the loaded particle file; the numbers are neither contiguous nor
    /// in declaration order.
    /// </summary>
    internal enum PARTICULES
    {
        POUF_ENNEMI = 1,
        POUF_ENNEMI_OISEAUX = 2,
        POUF_ENNEMI_ROCKHEAD = 26,
        POUF_ENNEMI_SIMPLE = 32,
        ATTACK_ROBOT = 17,
        ATTACK_CHEESE_LEFT = 3,
        ATTACK_CHEESE_RIGHT = 4,
        ATTACK_CAT_MAOU = 5,
        EFFECT_EXIT = 6,
        EFFECT_BREAKABLE = 7,
        EFFECT_ENERGY = 8,
        EFFECT_LOUPE_APPEAR = 11,
        EFFECT_NEIGE_MACHINE = 13,
        EFFECT_CLOUDS_MACHINE = 14,
        EFFECT_TOXIC = 16,
        EFFECT_TOXIC_CAT = 24,
        EFFECT_JUMP = 15,
        EFFECT_DROWN = 19,
        EFFECT_JAUGE = 21,
        EFFECT_TREE_CUT_LEFT = 18,
        EFFECT_TREE_CUT_RIGHT = 22,
        EFFECT_CLOUD = 23,
        EFFECT_LEAVES = 25,
        EFFECT_TREE_FALL = 28,
        EFFECT_TRESOR = 31,
        EFFECT_BG_MODE_ZOOM = 9,
        EFFECT_BG_MODE_ENIGMA = 10,
        EFFECT_BG_NEIGE = 12,
        EFFECT_BG_TITLE = 29
    }
    
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GameScale : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager m_graphics;
        public SpriteBatch m_spriteBatch;

        public const int TRESOR_NB = 3;
        
        /// <summary>
        /// Title menu position handed to the next TITLEMain. InitState reads it back from a leaving
        /// title screen, or derives it from a leaving game.
        /// </summary>
        private int m_titleMenuChoix;
        private GAME_STATE m_state;
        private CLASS_GAMECOMPONENT m_stateComponent;
        /// <summary>
        /// Set by InitState for the states whose screen holds a music cue to keep; EndState checks
        /// it to fetch that cue before the screen is dropped.
        /// </summary>
        private bool m_getMusique;
        private Cue m_sndMusique;
        /// <summary>
        /// Level passed to CONTMain and GAMEMain; -1 marks a new game and is set by the new-game,
        /// START and intro paths.
        /// </summary>
        public int m_levelIndexContinue = 2;

        public GameScale()
        {
            m_graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            // The components exposed here, m_gpad and m_sound, are only added to Components later,
            // in Initialize.
            CLASS_GAMEPAD.Ark_GpadInit(this);
            
            CLASS_SOUND.Ark_SndInit(this);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
			// ApplyChanges makes the back buffer size and windowed mode take effect now, before
			// anything is drawn.
			m_graphics.PreferredBackBufferWidth = CLASS_SCREEN.VIEW_WIDTH;
			m_graphics.PreferredBackBufferHeight = CLASS_SCREEN.VIEW_HEIGHT;
			m_graphics.IsFullScreen = false;
			m_graphics.ApplyChanges();

            // This one SpriteBatch is shared by the fade, particles, tiles, enemies, zoom map and
            // enigma mode.
            m_spriteBatch = new SpriteBatch(GraphicsDevice);

            // The fade is set up before the first InitState below, which starts a fade-in, and
            // before Draw uses m_fadeCurrent.
            CLASS_MOD_FADE.Mod_FadeInit(this, Content, m_spriteBatch);
            
            CLASS_TOOLS.Ark_ToolsRandomInit();
            CLASS_ZSORT.Ark_ZSortInit();
            
            CLASS_PARTICULE.Ark_PartInit(100, 1000);
            // m_partGenerator is read right after this load, so the load must come before the
            // loops below.
            CLASS_PARTICULE.Ark_PartLoad("Particules/", "Particules.wiipart", Content, m_spriteBatch);
            // The ten loops below clear m_sprCameraOn on every particle slot, m_genBoulNbMax of
            // them per generator. They cover the energy, gauge, magnifier, tree-cut, title,
            // treasure and background generators.
            CLASS_GEN generator;
            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;
            
            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_MODE_ZOOM];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;
            
            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_MODE_ENIGMA];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;
            
            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_LOUPE_APPEAR];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_NEIGE];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_CUT_LEFT];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_CUT_RIGHT];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_TITLE];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            generator = CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR];
            for (int i = 0; i < generator.m_genBoulNbMax; ++i)
                generator.m_genBoul[i].m_boulGph.m_sprCameraOn = false;

            Components.Add(CLASS_GAMEPAD.m_gpad);
            Components.Add(CLASS_SOUND.m_sound);
            
            // The static loaders for tiles, enemies, zoom map and enigma mode get the shared
            // content and batch before any GAMEMain exists.
            GAME_Tile.GATI_Initialisation(Content, m_spriteBatch);
            GAME_Enemy.GAEN_Initialisation(Content, m_spriteBatch);
            GAME_ZoomMap.GAZM_Init(Content, m_spriteBatch);
            GAME_EnigmaMode.Initialisation(Content, m_spriteBatch, null);

            // With no screen and the state at AUCUN, the first InitState harvests nothing, and
            // EndState's null check skips the Dispose.
            m_titleMenuChoix = 0;
            m_stateComponent = null;
            m_state = GAME_STATE.AUCUN;
            this.InitState(GAME_STATE.LOGO);

            // base.Initialize then initializes the components added so far, the logo screen among
            // them.
            base.Initialize();
        }

        /// <summary>
        /// Order matters here. Values are read from the old screen before EndState disposes and
        /// nulls it, and m_state is only set after the new screen has been added.
        /// </summary>
        private void InitState(GAME_STATE _newState)
        {
            // Both flags are always true, so every screen change kills all particle generators and
            // particles.
            bool killGen = true;
            bool killBoul = true;

            // Cleared first, so a music cue survives only when the leaving state sets m_getMusique
            // below.
            m_sndMusique = null;
            m_getMusique = false;
            switch (m_state)
            {
                case GAME_STATE.START:
                    m_titleMenuChoix = ((TITLEMain)m_stateComponent).m_menuChoix;
                    m_getMusique = true;
                    // Takes the last index of the leading run of true entries, leaving out the
                    // final entry; for example, {true, true, false, ...} gives 1. If the first
                    // entry is false the loop breaks at once, and the -1 set on entering START
                    // stays.
                    for (int i = 0; i < CLASS_SAVE.m_saveData.m_savLevels.Length - 1; ++i)
                    {
                        if (CLASS_SAVE.m_saveData.m_savLevels[i] == false)
                            break;
                        m_levelIndexContinue = i;
                    }
                    break;
                case GAME_STATE.TITLE:
                    m_titleMenuChoix = ((TITLEMain)m_stateComponent).m_menuChoix;
                    m_getMusique = true;
                    break;
                case GAME_STATE.CONTINUE:
                    m_levelIndexContinue = ((CONTMain)m_stateComponent).m_menuChoix;
                    m_getMusique = true;
                    break;
                case GAME_STATE.GAME:
                    // Level index 0 gives -1, so the title reopens on choice 0; any later level
                    // reopens it on choice 1.
                    m_levelIndexContinue = ((GAMEMain)m_stateComponent).m_levelIndex - 1;
                    if (m_levelIndexContinue != -1)
                        m_titleMenuChoix = 1;
                    else
                        m_titleMenuChoix = 0;
                    break;
                case GAME_STATE.OUTRO:
                    m_getMusique = true;
                    break;
            }

            EndState(killGen, killBoul);

            switch (_newState)
            {
                // Only the TITLE, CONTINUE and two END screens receive m_sndMusique; for the other
                // screens a harvested cue is not passed on.
                case GAME_STATE.LOGO:
                    m_stateComponent = new LOGOMain(this);
                    break;
                case GAME_STATE.START:
                    m_levelIndexContinue = -1;
                    m_stateComponent = new TITLEMain(this, m_titleMenuChoix, true, m_sndMusique);
                    break;
                case GAME_STATE.TITLE:
                    m_stateComponent = new TITLEMain(this, m_titleMenuChoix, false, m_sndMusique);
                    break;
                case GAME_STATE.CONTINUE:
                    m_stateComponent = new CONTMain(this, m_levelIndexContinue, m_sndMusique);
                    break;
                case GAME_STATE.CREDITS:
                    m_stateComponent = new CREDITSMain(this);
                    break;
                case GAME_STATE.INTRO:
                    // The save is reset and then saved before the intro, so a new game starts from
                    // a reset save.
                    CLASS_SAVE.Ark_SavReset();
                    CLASS_SAVE.Ark_SavSave();
                    m_stateComponent = new INTROMain(this);
                    break;
                case GAME_STATE.GAME:
                    m_stateComponent = new GAMEMain(this, m_levelIndexContinue);
                    break;
                case GAME_STATE.OUTRO:
                    m_stateComponent = new OUTROMain(this);
                    break;
                case GAME_STATE.END_NOT_FINISHED:
                    m_stateComponent = new ENDMain(this, END_STATE.END1, m_sndMusique);
                    break;
                case GAME_STATE.END_FINISHED:
                    m_stateComponent = new ENDMain(this, END_STATE.END2, m_sndMusique);
                    break;
            }
            // Adding the screen lets Game call its Update each frame; Draw calls its Display
            // directly.
            Components.Add(m_stateComponent);

            m_state = _newState;

            // Clears the global stop flags so that animations and effects on the new screen play.
            CLASS_SPR.m_sprAnmAutoplayStopAll = false;
            CLASS_SPR.m_sprEftStopAll = false;

            CLASS_MOD_FADE.Mod_FadeStartFadeIn(30);
        }

        /// <summary>
        /// Particles and sound categories are cleared, and the screen is removed and disposed
        /// before its cue is read. A screen's Dispose must therefore leave m_sndMusique set for the
        /// handover to work.
        /// </summary>
        private void EndState(bool _killGen, bool _killBoul)
        {
            if (_killGen)
                CLASS_PARTICULE.Ark_PartKillAllGenerator();
            if (_killBoul)
                CLASS_PARTICULE.Ark_PartKillAllBoulette();
            
            CLASS_SND_CATEGORY.EmptyList();

            Components.Remove(m_stateComponent);

            if (m_stateComponent != null)
                m_stateComponent.Dispose();

            if (m_getMusique)
            {
                if (m_stateComponent is TITLEMain)
                    m_sndMusique = ((TITLEMain)m_stateComponent).m_sndMusique;
                else if (m_stateComponent is CONTMain)
                    m_sndMusique = ((CONTMain)m_stateComponent).m_sndMusique;
                else if (m_stateComponent is OUTROMain)
                    m_sndMusique = ((OUTROMain)m_stateComponent).m_sndMusique;
            }

            // Between screens there is no component, and the state stays AUCUN until InitState
            // sets the new ones.
            m_stateComponent = null;
            m_state = GAME_STATE.AUCUN;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            bool processObjects = true;

            // m_retour is polled each frame; each branch replaces the screen, so at most one
            // change happens per frame.
            if (m_stateComponent != null && m_stateComponent.m_retour != GAME_RETOUR.AUCUN)
            {
                switch (m_stateComponent.m_retour)
                {
                    // The index is cleared here and again when the intro returns, so the game that
                    // follows a new intro starts with -1.
                    case GAME_RETOUR.TITLE_GAME_NEW:
                        m_levelIndexContinue = -1;
                        InitState(GAME_STATE.INTRO);
                        break;

                    case GAME_RETOUR.TITLE_GAME_CONTINUE:
                        InitState(GAME_STATE.CONTINUE);
                        break;

                    case GAME_RETOUR.TITLE_CREDITS:
                        InitState(GAME_STATE.CREDITS);
                        break;

                    case GAME_RETOUR.END_NOT_FINISHED:
                        InitState(GAME_STATE.END_NOT_FINISHED);
                        break;

                    case GAME_RETOUR.END_FINISHED:
                        InitState(GAME_STATE.END_FINISHED);
                        break;

                    // VALIDER moves CONTINUE to GAME with the chosen level, and GAME to OUTRO; in
                    // any other state it does nothing.
                    case GAME_RETOUR.VALIDER:
                        switch (m_state)
                        {
                            case GAME_STATE.CONTINUE:
                                InitState(GAME_STATE.GAME);
                                break;

                            case GAME_STATE.GAME:
                                InitState(GAME_STATE.OUTRO);
                                break;
                        }
                        break;

                    // START, TITLE and OUTRO have no case, so RETOUR from them changes nothing.
                    // LOGO goes to START, which is the title screen opened with its flag set.
                    case GAME_RETOUR.RETOUR:
                        switch (m_state)
                        {
                            case GAME_STATE.LOGO:
                                InitState(GAME_STATE.START);
                                break;

                            case GAME_STATE.CONTINUE:
                            case GAME_STATE.GAME:
                            case GAME_STATE.END_NOT_FINISHED:
                            case GAME_STATE.END_FINISHED:
                            case GAME_STATE.CREDITS:
                                InitState(GAME_STATE.TITLE);
                                break;

                            case GAME_STATE.INTRO:
                                m_levelIndexContinue = -1;
                                InitState(GAME_STATE.GAME);
                                break;
                        }
                        break;
                }
            }

            // While a GAMEMain is paused, the particle simulation stops, though the particles are
            // still drawn in Draw.
            if (m_stateComponent is GAMEMain && ((GAMEMain)m_stateComponent).m_pause)
                processObjects = false;
            if (processObjects == true)
            {
                CLASS_PARTICULE.Ark_PartProcessGenerator();
                CLASS_PARTICULE.Ark_PartProcessBoulette();
            }
            
            // The components, the current screen among them, update after the particles, so an
            // m_retour set now is acted on next frame.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Only the intro clears to white; every other state clears to black.
            switch (m_state)
            {
                case GAME_STATE.INTRO:
                    GraphicsDevice.Clear(Color.White);
                    break;
                default:
                    GraphicsDevice.Clear(Color.Black);
                    break;

            }

            // The fade and sound categories advance here in Draw, not in Update, and only while a
            // screen exists; the fade is still drawn below.
            if (m_stateComponent != null)
            {
                CLASS_MOD_FADE.m_fadeCurrent.Update(gameTime);
                CLASS_SND_CATEGORY.Update();
                m_stateComponent.Display(gameTime);
            }
            // Draw calls run in this order: screen, particles, fade overlay, z-sorted sprites.
            CLASS_PARTICULE.Ark_PartDisplay();
            CLASS_MOD_FADE.m_fadeCurrent.Display();
            CLASS_ZSORT.Ark_ZSortDisplay();
            // SpriteBatch.End throws unless Begin was called, so one of the display calls above
            // must leave the shared batch begun.
            m_spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
