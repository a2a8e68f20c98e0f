/*
 * Shows two outro pages in turn, then reports whether every treasure in the save data was
 * collected. Page one waits 120 updates, then A fades out its background and the prompt. When that
 * sprite fade ends, page two and the prompt fade back in and a new 120-update lockout starts. A on
 * page two starts the global screen fade. Once it ends, ProcessFade reduces the treasure flags to
 * END_FINISHED or END_NOT_FINISHED in the inherited m_retour. The credits cue is fetched and
 * started in Initialize and is not stopped here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

using LowLevel;
namespace Scale.OUTRO
{
    public class OUTROMain : CLASS_GAMECOMPONENT
    {
        const float Z_BG = 1000;

        OUTRO_STATE m_state;
        int m_timer;

        CLASS_SPR[] m_sprOutro;
        CLASS_SPR m_sprButton;

        public Cue m_sndMusique;

        public OUTROMain(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            m_content = new ContentManager(Game.Services, "Content");
            m_sprOutro = new CLASS_SPR[2];
            m_sprOutro[0] = new CLASS_SPR("OUTRO/OUTRO_Bg1", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprOutro[0].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprOutro[0].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprOutro[0].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprOutro[0].m_sprZ = Z_BG;
            m_sprOutro[0].m_sprCameraOn = false;

            m_sprOutro[1] = new CLASS_SPR("OUTRO/OUTRO_Bg2", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprOutro[1].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprOutro[1].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprOutro[1].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprOutro[1].m_sprZ = Z_BG;
            m_sprOutro[1].m_sprCameraOn = false;

            m_sprButton = new CLASS_SPR("OUTRO/OUTRO_A_button", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprButton.m_sprX = 1145;
            m_sprButton.m_sprY = 605;
            m_sprButton.m_sprZ = 999;
            // The prompt starts transparent with a 30-step fade-in armed. Display queues it only
            // while m_timer is 0.
            m_sprButton.m_sprRGBA.A = 0;
            m_sprButton.Ark_SprSetEffectFadeIn(30, 0);
            m_sprButton.m_sprEftFadeOn = true;
            m_sprButton.m_sprCameraOn = false;

            m_state = OUTRO_STATE.PAGE1;
            m_timer = 120;

            new CLASS_SND_CATEGORY("Music");
            m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_CREDITS");
            m_sndMusique.Play();

            base.Initialize();
        }

        public override void Dispose()
        {
            // Only the loaded content is released; the music cue is left as it is.
            m_content.Unload();
            base.Dispose();
        }

        void ProcessPage1()
        {
            // Counts down and holds at 0, and A is accepted only at 0. Example: from 120, a press
            // can land on the 120th update.
            m_timer--;
            if (m_timer < 0) { m_timer = 0; }
            if ((m_timer == 0) && ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0))
            {
                // The background and prompt fade out together over 30 steps. m_timer stays at 0 in
                // TRANSITION, so the prompt keeps drawing while it fades.
                m_sprOutro[0].Ark_SprSetEffectFadeOut(30, 0);
                m_sprOutro[0].m_sprEftFadeOn = true;
                m_sprButton.Ark_SprSetEffectFadeOut(30, 0);
                m_sprButton.m_sprEftFadeOn = true;

                m_state = OUTRO_STATE.TRANSITION;

                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Back");
            }
        }

        void ProcessTransition()
        {
            // The page-one fade flag clearing marks the end of its fade-out. Page two and the
            // prompt are set back to transparent before their fade-in, so both start from nothing.
            if (m_sprOutro[0].m_sprEftFadeOn == false)
            {
                m_sprOutro[1].m_sprRGBA.A = 0;
                m_sprOutro[1].Ark_SprSetEffectFadeIn(30, 0);
                m_sprOutro[1].m_sprEftFadeOn = true;
                m_sprButton.m_sprRGBA.A = 0;
                m_sprButton.Ark_SprSetEffectFadeIn(30, 0);
                m_sprButton.m_sprEftFadeOn = true;

                // Resetting the timer hides the prompt for another 120 updates, even though its
                // fade-in is already armed.
                m_timer = 120;

                m_state = OUTRO_STATE.PAGE2;
            }
        }

        void ProcessPage2()
        {
            m_timer--;
            if (m_timer < 0) { m_timer = 0; }
            if ((m_timer == 0) && ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0))
            {
                // Only the screen fade starts here; the music category is left alone.
                CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);

                m_state = OUTRO_STATE.FADE;

                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
            }
        }

        void ProcessFade()
        {
            if (CLASS_MOD_FADE.m_fadeIsFading == false)
            {
                // Starts true and ANDs in every treasure flag, so a single false flag gives
                // END_NOT_FINISHED. With no treasure rows at all, the result stays true and gives
                // END_FINISHED.
                bool allComplete = true;
                for (short i = 0; i < CLASS_SAVE.m_saveData.m_savTresors.Length; i++)
                {
                    for (short j = 0; j < CLASS_SAVE.m_saveData.m_savTresors[i].Length; j++)
                    {
                        allComplete &= CLASS_SAVE.m_saveData.m_savTresors[i][j];
                    }
                }
                if (allComplete == true)
                {
                    m_retour = GAME_RETOUR.END_FINISHED;
                }
                else
                {
                    m_retour = GAME_RETOUR.END_NOT_FINISHED;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            switch (m_state)
            {
                case OUTRO_STATE.PAGE1:
                    ProcessPage1();
                    break;

                case OUTRO_STATE.TRANSITION:
                    ProcessTransition();
                    break;

                case OUTRO_STATE.PAGE2:
                    ProcessPage2();
                    break;

                case OUTRO_STATE.FADE:
                    ProcessFade();
                    break;
            }
            base.Update(gameTime);
        }

        public override void Display(GameTime gameTime)
        {
            switch (m_state)
            {
                case OUTRO_STATE.PAGE1:
                case OUTRO_STATE.TRANSITION:
                    m_sprOutro[0].Ark_SprDisplayToZSort();
                    break;

                case OUTRO_STATE.PAGE2:
                case OUTRO_STATE.FADE:
                    m_sprOutro[1].Ark_SprDisplayToZSort();
                    break;
            }
            // The prompt is drawn in any state while the timer sits at 0. That covers PAGE1 after
            // its lockout, TRANSITION, PAGE2 after its lockout, and FADE.
            if (m_timer == 0)
            {
                m_sprButton.Ark_SprDisplayToZSort();
            }
        }
    }
}
