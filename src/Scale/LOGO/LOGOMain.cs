/*
 * Plays two logo screens in order as a state machine driven by Update. LOGO1 shows the first logo
 * for 210 frames, with a sound at 120, then fades it out. TRANSITION waits for that fade, then
 * LOGO2 fades the second logo in from alpha 0 and holds it for 210 frames. FADE fades the screen
 * out and then sets m_retour to RETOUR. Display draws the sprite that matches the current state.
 */
using Microsoft.Xna.Framework;
using LowLevel;

namespace Scale.LOGO
{
	public class LOGOMain : CLASS_GAMECOMPONENT
	{
		#region Constantes
		private const float Z_LOGO = 100.0f;
		#endregion

		#region Attributs
		private LOGO_STATE m_state;
		private CLASS_SPR m_sprLogoFendevia;
		private CLASS_SPR m_sprLogoPasta;
		private int m_timer;
		#endregion

		#region Constructeur
		public LOGOMain(Game game)
			: base(game)
		{
		}
		#endregion

		#region Méthodes
		public override void Initialize()
		{
			m_content = new Microsoft.Xna.Framework.Content.ContentManager(Game.Services, "Content");

			m_sprLogoFendevia = new CLASS_SPR("LOGO/LOGO_Fendevia", m_content, ((GameScale)Game).m_spriteBatch);
			m_sprLogoFendevia.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
			m_sprLogoFendevia.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
			m_sprLogoFendevia.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
			m_sprLogoFendevia.m_sprZ = Z_LOGO;
			m_sprLogoFendevia.m_sprCameraOn = false;

			m_sprLogoPasta = new CLASS_SPR("LOGO/LOGO_Pasta", m_content, ((GameScale)Game).m_spriteBatch);
			m_sprLogoPasta.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
			m_sprLogoPasta.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
			m_sprLogoPasta.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
			m_sprLogoPasta.m_sprZ = Z_LOGO;
			m_sprLogoPasta.m_sprCameraOn = false;

			m_state = LOGO_STATE.LOGO1;
			m_timer = 210;

			base.Initialize();
		}

		public override void Dispose()
		{
			m_content.Unload();

			base.Dispose();
		}

		/// <summary>
		/// Premier logo
		/// </summary>
		private void ProcessLogo1()
		{
			m_timer--;
			if (m_timer <= 0) {
				m_sprLogoFendevia.Ark_SprSetEffectFadeOut(30, 0);
				m_sprLogoFendevia.m_sprEftFadeOn = true;
				m_state = LOGO_STATE.TRANSITION;
			} else if (m_timer == 120) {
				CLASS_SOUND.Ark_SndPlaySound("SFX_LOGO_fendevia");
			}
		}

		/// <summary>
		/// Transition entre les deux logo
		/// </summary>
		private void ProcessTransition()
		{
			// Waits for the first logo's 30-frame fade-out to end.
			if (!m_sprLogoFendevia.m_sprEftFadeOn) {
				m_timer = 210;

				m_sprLogoPasta.m_sprRGBA.A = 0;
				m_sprLogoPasta.Ark_SprSetEffectFadeIn(30, 0);
				m_sprLogoPasta.m_sprEftFadeOn = true;
				m_state = LOGO_STATE.LOGO2;
			}
		}

		/// <summary>
		/// Deuxième logo
		/// </summary>
		private void ProcessLogo2()
		{
			m_timer--;
			if (m_timer <= 0) {
				// Whole-screen fade rather than a sprite fade; ProcessFade waits for it before
				// returning.
				CLASS_MOD_FADE.Mod_FadeStartFadeOut(30);
				m_state = LOGO_STATE.FADE;
			}
		}

		/// <summary>
		/// Fin du logo
		/// </summary>
		private void ProcessFade()
		{
			if (!CLASS_MOD_FADE.m_fadeIsFading) {
				m_retour = GAME_RETOUR.RETOUR;
			}
		}

		public override void Update(GameTime gameTime)
		{
			switch (m_state) {
				case LOGO_STATE.LOGO1:
					ProcessLogo1();
					break;
				case LOGO_STATE.TRANSITION:
					ProcessTransition();
					break;
				case LOGO_STATE.LOGO2:
					ProcessLogo2();
					break;
				case LOGO_STATE.FADE:
					ProcessFade();
					break;
			}

			base.Update(gameTime);
		}

		public override void Display(GameTime gameTime)
		{
			switch (m_state) {
				case LOGO_STATE.LOGO1:
				case LOGO_STATE.TRANSITION:
					m_sprLogoFendevia.Ark_SprDisplayToZSort();
					break;
				case LOGO_STATE.LOGO2:
				case LOGO_STATE.FADE:
					m_sprLogoPasta.Ark_SprDisplayToZSort();
					break;
			}
		}
		#endregion
	}
}
