/*
 * Runs the credits screen as a game component. Initialize loads a background sprite sized to the
 * view and starts the credits music. Update dispatches on a two-state machine, and Display only
 * queues the sprite for depth sorting. When the PRESSED flag is set for gamepad button 9, a
 * fade-out of length 30 starts on both the picture and the music category and a back sound plays.
 * Once the fade module reports no fade running, m_retour is set to RETOUR.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using LowLevel;

namespace Scale.CREDITS
{
    public class CREDITSMain : LowLevel.CLASS_GAMECOMPONENT
    {
        const float Z_BG = 1000f;

        CREDITS_STATE m_state;

        CLASS_SPR m_sprCredits;
        Cue m_sndMusique;

        /// <summary>
        /// Constructeur du component dédié à l'écran des crédits
        /// </summary>
        public CREDITSMain(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            //Init Content
            m_content = new ContentManager(Game.Services,"Content");

            m_sprCredits = new CLASS_SPR("CREDITS/CREDITS_Bg",m_content, ((GameScale)Game).m_spriteBatch);
            m_sprCredits.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprCredits.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprCredits.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            // Depth the sprite carries when queued for sorting.
            m_sprCredits.m_sprZ = Z_BG;
            m_sprCredits.m_sprCameraOn = false;

            //Etat du game play
            m_state = CREDITS_STATE.CREDITS;

            //Creation de la categorie audio "Music"
            CLASS_SND_CATEGORY sndCtg = new CLASS_SND_CATEGORY("Music");
            m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_CREDITS");

            m_sndMusique.Play();

            base.Initialize();
        }

        public override void Dispose()
        {
            // The music is stopped at once, before the content is unloaded, so it does not keep
            // playing after the screen is disposed.
            m_sndMusique.Stop(AudioStopOptions.Immediate);
            //Clean up everything
            m_content.Unload();

            base.Dispose();
        }

        public void ProcessCredits()
        {

            // Only the PRESSED bit of button 9 is tested, so any other state of that button leaves
            // the screen waiting.
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[9] & GAMEPAD_STATE.PRESSED)!=0)
            {
                CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);
                // The music category gets the same fade length as the picture, and the next line
                // switches its fade effect on.
                CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
                CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn  = true;
                // From now on Update calls ProcessFade instead, so input is no longer read.
                m_state = CREDITS_STATE.FADE;

                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Back");
                return;
            } 
        }

        public void ProcessFade()
        {
            // While the state stays FADE, this check runs on every update and sets the same return
            // code again after the fade ends.
            if (CLASS_MOD_FADE.m_fadeIsFading == false)
            {
                //Retour a l'écran titre
                m_retour = GAME_RETOUR.RETOUR;
                return;
            }
        }
        
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            switch(m_state)
            {
                case CREDITS_STATE.CREDITS : ProcessCredits();break;
                case CREDITS_STATE.FADE : ProcessFade();break;
                default:break;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Nothing is drawn here; the sprite is only handed to the depth sort, which draws it
        /// later.
        /// </summary>
        public override void Display(GameTime gameTime)
        {
            //Display All
            m_sprCredits.Ark_SprDisplayToZSort();
        }
    }
}
