/*
 * Shows one of two ending pictures chosen by the state passed in, keeps or starts the credits
 * music, and after a 120-update lockout lets A fade out both screen and music. Update runs
 * ProcessEnd in either ending state and ProcessFade after that. Once the global fade ends, the
 * inherited m_retour is set to RETOUR, and Dispose always stops the cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

using LowLevel;

namespace Scale.END
{
    public class ENDMain : CLASS_GAMECOMPONENT
    {
        const float Z_BG = 1000;

        END_STATE m_state;
        int m_timer;

        CLASS_SPR m_sprEnd;
        CLASS_SPR m_sprButton;

        public Cue m_sndMusique;

        public ENDMain(Game game, END_STATE _state, Cue _sndMusique)
            : base(game)
        {
            // _state must be END1 or END2, because Initialize picks a background only for those
            // two.
            m_state = _state;
            m_sndMusique = _sndMusique;
        }

        public override void Initialize()
        {
            m_content = new ContentManager(Game.Services, "Content");
            switch (m_state)
            {
                case END_STATE.END1:
                    m_sprEnd = new CLASS_SPR("END/END_Bg1", m_content, ((GameScale)Game).m_spriteBatch);
                    break;
                case END_STATE.END2:
                    m_sprEnd = new CLASS_SPR("END/END_Bg2", m_content, ((GameScale)Game).m_spriteBatch);
                    break;
            }
            m_sprEnd.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprEnd.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprEnd.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprEnd.m_sprZ = Z_BG;
            m_sprEnd.m_sprCameraOn = false;

            m_sprButton = new CLASS_SPR("OUTRO/OUTRO_A_button", m_content, ((GameScale)Game).m_spriteBatch);
            m_sprButton.m_sprX = 1145;
            m_sprButton.m_sprY = 605;
            m_sprButton.m_sprZ = 999;
            m_sprButton.m_sprCameraOn = false;
            // The prompt starts transparent with a 30-step fade-in armed. Display queues it only
            // once the timer reaches 0.
            m_sprButton.m_sprRGBA.A = 0;
            m_sprButton.Ark_SprSetEffectFadeIn(30, 0);
            m_sprButton.m_sprEftFadeOn = true;

            new CLASS_SND_CATEGORY("Music");
            if (m_sndMusique == null)
            {
                m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_CREDITS");
                m_sndMusique.Play();
            }

            // Input is ignored for 120 updates.
            m_timer = 120;

            base.Initialize();
        }

        public override void Dispose()
        {
            m_sndMusique.Stop(AudioStopOptions.Immediate);
            m_content.Unload();
            base.Dispose();
        }

        //   END   //

        public void ProcessEnd()
        {
            // Counts down and holds at 0. A counts only from then on, and the prompt appears at
            // the same moment. Example: from 120, the 120th update reaches 0, and a press on that
            // update is accepted.
            m_timer--;
            if (m_timer < 0) { m_timer = 0; }
            if ((m_timer == 0) && ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0))
            {
                CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);

                CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
                CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;

                m_state = END_STATE.FADE;
                CLASS_SOUND.Ark_SndPlaySound("SFX_IT_Validate");
            }
        }

        public void ProcessFade()
        {
            // Reports RETOUR once the global fade has finished. m_timer stays at 0, so the prompt
            // keeps drawing through the fade.
            if (CLASS_MOD_FADE.m_fadeIsFading == false)
            {
                m_retour = GAME_RETOUR.RETOUR;
            }
        }

        public override void Update(GameTime gameTime)
        {
            switch (m_state)
            {
                case END_STATE.END1:
                case END_STATE.END2:
                    ProcessEnd();
                    break;

                case END_STATE.FADE:
                    ProcessFade();
                    break;
            }
            base.Update(gameTime);
        }

        public override void Display(GameTime gameTime)
        {
            m_sprEnd.Ark_SprDisplayToZSort();
            if (m_timer == 0)
            {
                m_sprButton.Ark_SprDisplayToZSort();
            }
        }
    }
}
