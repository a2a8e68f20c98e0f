/*
 * Plays a two-page intro. Page one holds for 360 updates while an overlay's alpha effect runs,
 * then its background fades out. Page two fades in and starts animating, and after its own timer A
 * fades out both screen and music. Update steps through PAGE1, TRANSITION, PAGE2 and FADE in that
 * order. Each step moves on when a timer runs out or a sprite's fade flag clears, and Display
 * chooses which sprites to queue from the same state. The credits music is always started fresh
 * here and stopped on Dispose.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

using LowLevel;
namespace Scale.INTRO
{
    public class INTROMain : CLASS_GAMECOMPONENT
    {
        const float Z_BG = 1000;

        INTRO_STATE m_state;
        int m_timer;

        CLASS_SPR[] m_sprIntro;
        CLASS_SPR m_sprButton;

        Cue m_sndMusique;

        public INTROMain(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            m_content = new ContentManager(Game.Services, "Content");

            //1
            m_sprIntro = new CLASS_SPR[5];
            m_sprIntro[0] = new CLASS_SPR("INTRO/INTRO_Bg1-1", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprIntro[0].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprIntro[0].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprIntro[0].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprIntro[0].m_sprZ = Z_BG;
            m_sprIntro[0].m_sprCameraOn = false;

            m_sprIntro[1] = new CLASS_SPR("INTRO/INTRO_Bg1-2", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprIntro[1].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprIntro[1].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprIntro[1].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprIntro[1].m_sprZ = 999;
            m_sprIntro[1].m_sprCameraOn = false;
            // The overlay's alpha effect is switched on at once, so it plays out during page one.
            m_sprIntro[1].Ark_SprSetEffectAlpha(0, 255, 90);
            m_sprIntro[1].m_sprEftAlphaOn = true;

            //2
            m_sprIntro[2] = new CLASS_SPR("INTRO/INTRO_Bg2-1", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprIntro[2].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprIntro[2].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprIntro[2].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprIntro[2].m_sprZ = Z_BG;
            // Page two's sprites start fully transparent with autoplay cleared. They hold still
            // until ProcessPage2 releases them after the fade-in.
            m_sprIntro[2].m_sprRGBA.A = 0;
            m_sprIntro[2].m_sprCameraOn = false;
            m_sprIntro[2].Ark_SprSetAnim(90, 45, 0, 3, 3);
            m_sprIntro[2].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);

            m_sprIntro[3] = new CLASS_SPR("INTRO/INTRO_Bg2-2", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprIntro[3].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprIntro[3].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprIntro[3].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprIntro[3].m_sprZ = 999;
            m_sprIntro[3].m_sprRGBA.A = 0;
            m_sprIntro[3].Ark_SprSetEffectAlpha(0, 255, 90);
            // The overlay's alpha effect is prepared but left off; ProcessPage2 turns it on once
            // the page-two background has faded in.
            m_sprIntro[3].m_sprEftAlphaOn = false;
            m_sprIntro[3].Ark_SprSetAnim(90, 0, 0, 3, 3);
            m_sprIntro[3].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
            m_sprIntro[3].m_sprCameraOn = false;

            //3
            m_sprIntro[4] = new CLASS_SPR("INTRO/INTRO_Bg3", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprIntro[4].Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprIntro[4].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprIntro[4].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprIntro[4].m_sprZ = Z_BG;
            m_sprIntro[4].m_sprCameraOn = false;
            
            //button
            m_sprButton = new CLASS_SPR("INTRO/INTRO_LetsGo", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprButton.Ark_SprRecalcAnim(512, 128);
            m_sprButton.m_sprX = 1120;
            m_sprButton.m_sprY = 640;
            m_sprButton.m_sprZ = 998;
            m_sprButton.m_sprCameraOn = false;

            //param
            m_state = INTRO_STATE.PAGE1;
            // 120 × 3 = 360 updates of page one before it starts fading.
            m_timer = 120 * 3;

            new CLASS_SND_CATEGORY("Music");
            // No cue is taken from a caller; the cue is fetched and played each time Initialize
            // runs.
            m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_CREDITS");
            m_sndMusique.Play();

            base.Initialize();
        }

        public override void Dispose()
        {
            m_sndMusique.Stop(AudioStopOptions.Immediate);
            m_content.Unload();
            base.Dispose();
        }

        void ProcessPage1()
        {
            // After 360 updates the page-one background starts an 18-step fade-out. The overlay
            // drops out of Display as soon as the state leaves PAGE1.
            m_timer--;
            if (m_timer <= 0)
            {
                m_sprIntro[0].Ark_SprSetEffectFadeOut(18, 0);
                m_sprIntro[0].m_sprEftFadeOn = true;

                m_state = INTRO_STATE.TRANSITION;
            }
        }


        void ProcessTransition()
        {
            // The fade flag clearing marks the end of the fade-out. Only then does page two start
            // its 18-step fade-in and the 270-update timer.
            if (m_sprIntro[0].m_sprEftFadeOn == false)
            {
                m_sprIntro[2].Ark_SprSetEffectFadeIn(18, 0);
                m_sprIntro[2].m_sprEftFadeOn = true;

                m_timer = 270;
                m_state = INTRO_STATE.PAGE2;
            }
        }

        void ProcessPage2()
        {
            // Runs on every update after the fade-in ends and sets the same flags again each time;
            // after the first pass this changes nothing.
            if (m_sprIntro[2].m_sprEftFadeOn == false)
            {
                m_sprIntro[2].m_sprFlg |= FLG_GPH.AUTOPLAY;
                m_sprIntro[3].m_sprEftAlphaOn = true;
                m_sprIntro[3].m_sprFlg |= FLG_GPH.AUTOPLAY;
            }

            // The 270 counts from entering PAGE2, so it includes the 18-step fade-in. The timer
            // holds at 0 and gates both the A press and the prompt.
            m_timer--;
            if (m_timer < 0) { m_timer = 0; }
            if ((m_timer == 0) && ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0))
            {
                CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);

                CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
                CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;

                m_state = INTRO_STATE.FADE;

                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
            }
        }

        void ProcessFade()
        {
            // Once the global fade ends, the intro reports RETOUR through the inherited m_retour.
            if (CLASS_MOD_FADE.m_fadeIsFading == false)
            {
                m_retour = GAME_RETOUR.RETOUR;
            }
        }

        public override void Update(GameTime gameTime)
        {
            switch (m_state)
            {
                case INTRO_STATE.PAGE1:
                    ProcessPage1();
                    break;

                case INTRO_STATE.TRANSITION:
                    ProcessTransition();
                    break;

                case INTRO_STATE.PAGE2:
                    ProcessPage2();
                    break;

                case INTRO_STATE.FADE:
                    ProcessFade();
                    break;
            }
            base.Update(gameTime);
        }

        public override void Display(GameTime gameTime)
        {
            // During TRANSITION only the fading page-one background is queued. In FADE, page two
            // stays up under the screen fade.
            switch (m_state)
            {
                case INTRO_STATE.PAGE1:
                    m_sprIntro[0].Ark_SprDisplayToZSort();
                    m_sprIntro[1].Ark_SprDisplayToZSort();
                    break;

                case INTRO_STATE.TRANSITION:
                    m_sprIntro[0].Ark_SprDisplayToZSort();
                    break;

                case INTRO_STATE.PAGE2:
                case INTRO_STATE.FADE:
                    m_sprIntro[2].Ark_SprDisplayToZSort();
                    m_sprIntro[3].Ark_SprDisplayToZSort();
                    if (m_timer == 0)
                    {
                        m_sprButton.Ark_SprDisplayToZSort();
                    }
                    break;
            }
        }
    }
}
