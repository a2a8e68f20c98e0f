/*
 * Runs one play session: it loads a level, shows that level's intro slide, plays the level, then
 * reloads it on death, moves on at the exit, or ends. Update is a frame-counted state machine.
 * While m_init is set it waits for the screen fade and then builds the level through InitLevel.
 * m_timerIntro then drives the intro slide, after which input, pause and the level run until death
 * or the exit starts m_timer. Progress is read from and written to the shared
 * CLASS_SAVE.m_saveData, and the outcome is reported through m_retour.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LowLevel;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace Scale.GAME
{
	/// <summary>
	/// Composant principal du jeu
	/// </summary>
	public class GAMEMain : CLASS_GAMECOMPONENT
	{
		#region Constantes
		private const float Z_PAUSE = 10.0f;
		#endregion

		#region Attributs
		private Level m_level;
		private bool m_init;

		private CLASS_SPR m_sprIntro;
		/// <summary>
		/// Frames left on the intro slide. While it is positive, Update only runs the intro and
		/// Display only draws the slide.
		/// </summary>
		private int m_timerIntro;

		private CLASS_SPR m_sprPause;
		private bool m_pauseOldSprAnimState;
		private bool m_pauseOldSprEffectState;

		private Cue m_sndIntro;
		public Cue m_sndMusique;

		/// <summary>
		/// Index of the last level loaded. LoadNextLevel pre-increments it, so -1 makes the first
		/// load open level 0.
		/// </summary>
		public int m_levelIndex = -1;
		/// <summary>
		/// Checkpoint and skip-dog state carried from a dying level into its reload through the
		/// Level constructor. These are cleared when a level is completed.
		/// </summary>
		private bool m_checkpointOn;
		private Point m_checkpoint;
		private bool m_skipDog;
		private bool m_quit;
		private bool m_finish;

		private CLASS_SPR m_sprSaving;
		/// <summary>
		/// Treasure flags of the current level as read from the save in InitLevel. Update writes
		/// them back into the save on quit.
		/// </summary>
		private bool[] m_savTresor;
		/// <summary>
		/// Set at Initialize only when every m_savLevels entry is true. It is also set when a
		/// completed level had already been saved as finished.
		/// </summary>
		private bool m_savFinishAll;
		private bool m_savTresorAll;

		/// <summary>
		/// -1 while playing. Death or the exit sets it to 390, and it then counts down once per
		/// Update to drive the fade and the reload or next level.
		/// </summary>
		private int m_timer = -1;

		/// <summary>
		/// Shared with every Level built here, and cleared on completion so the next level starts
		/// with none.
		/// </summary>
		private List<bool> m_checkpointList = new List<bool>();

		public bool m_pause {
			get {
				// The intro slide hides the level, so the game never reports a pause while it
				// shows.
				if (m_timerIntro > 0) {
					return false;
				}
				return m_level.m_pause;
			}
		}
		#endregion

		#region Constructeur
		/// <summary>
		/// Constructeur par défaut
		/// </summary>
		/// <param name="game">Référence au jeu</param>
		public GAMEMain(Game game, int _levelIndex) : base(game)
		{
			m_content = new ContentManager(Game.Services, "Content");

			m_levelIndex = _levelIndex;
			m_quit = false;

			m_savTresor = new bool[3];
			m_savFinishAll = false;
		}
		#endregion

		#region Méthodes
		/// <summary>
		/// Charge le premier niveau et lit l'état de la sauvegarde
		/// </summary>
		public override void Initialize()
		{
			// m_savFinishAll is still false from the constructor here, so this first call never
			// takes the end branch and always looks for a level file.
			LoadNextLevel();

			m_savFinishAll = true;
			for (int i = 0; i < CLASS_SAVE.m_saveData.m_savLevels.Length; i++) {
				m_savFinishAll &= CLASS_SAVE.m_saveData.m_savLevels[i];
			}

			m_savTresorAll = true;
			for (int i = 0; i < CLASS_SAVE.m_saveData.m_savTresors.Length; i++) {
				for (int j = 0; j < CLASS_SAVE.m_saveData.m_savTresors[i].Length; j++) {
					m_savTresorAll &= CLASS_SAVE.m_saveData.m_savTresors[i][j];
				}
			}
		
			base.Initialize();
		}

		/// <summary>
		/// Libère le niveau et le contenu chargé
		/// </summary>
		public override void Dispose()
		{
			if (m_level != null) {
				m_level.Dispose();
			}
			m_content.Unload();
			base.Dispose();
		}

		/// <summary>
		/// Charge le niveau suivant
		/// </summary>
		private void LoadNextLevel()
		{
			string filename;

			// Fin
			if (m_savFinishAll && m_level != null && m_level.ReachedExit) {
				m_finish = true;
			} else {
				// Niveau suivant
				filename = String.Format("GAME/Levels/GAME_Lvl_{0}.txt", ++m_levelIndex);
				filename = Path.Combine(StorageContainer.TitleLocation, "Content/" + filename);

				// Pas de fichier contenant le niveau suivant
				if (!File.Exists(filename)) {
					// Si on était sur le premier niveau alors il n'y a pas de niveau
					if (m_levelIndex == 0) {
						throw new Exception("No levels found.");
					} else {
						// Fin du jeu
						m_levelIndex = 1;
						m_finish = true;
					}
				}
			}

			CLASS_PARTICULE.Ark_PartKillAllGenerator();
			CLASS_PARTICULE.Ark_PartKillAllBoulette();
			CLASS_SND_CATEGORY.EmptyList();

			// On finish nothing new is loaded and the old level is not disposed, so m_level stays
			// available to Update and Display.
			if (m_finish) {
				return;
			}

			// Dispose the old level.
			if (m_level != null) {
				m_level.Dispose();
			}

			// Unload content
			m_content.Unload();

			// Charge la slide d'intro
			m_sprIntro = new CLASS_SPR("GAME/Backgrounds/GAME_BG_intro_lvl_" + m_levelIndex, m_content, ((GameScale)Game).m_spriteBatch);
			m_sprIntro.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
			m_sprIntro.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
			m_sprIntro.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
			m_sprIntro.m_sprZ = 3.0f;
			m_sprIntro.m_sprCameraOn = false;
			// 220 frames. Once the level is built, Update clamps this to at least 32, so the
			// fade-out step at 31 is always reached.
			m_timerIntro = 220;
			CLASS_MOD_FADE.Mod_FadeStartFadeInBlack(30);

			CLASS_SOUND.Ark_SndStopCategory("Music");
			CLASS_SOUND.Ark_SndStopCategory("MusicEnigma");
			if (m_sndMusique != null) {
				m_sndMusique.Stop(AudioStopOptions.Immediate);
			}
			// Recreated after EmptyList above so that later GetCategory lookups by name find these
			// categories.
			new CLASS_SND_CATEGORY("Music");
			new CLASS_SND_CATEGORY("MusicEnigma");
			m_sndIntro = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_Intro");
			m_sndIntro.Play();

			// Lance l'init
			m_init = true;
		}

		/// <summary>
		/// Initialise les données du niveau
		/// </summary>
		private void InitLevel()
		{
			// Load the level.
			m_level = new Level(Game.Services, m_levelIndex, ((GameScale)Game).m_spriteBatch, Game.GraphicsDevice, m_checkpointList, m_checkpointOn, m_checkpoint, m_skipDog);
			
			m_sprPause = new CLASS_SPR("GAME/Interface/GAME_It_Pause", m_level.Content, ((GameScale)Game).m_spriteBatch);
			m_sprPause.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
			m_sprPause.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
			m_sprPause.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
			m_sprPause.m_sprZ = Z_PAUSE;
			// Starts fully transparent. Update ends a pause once the overlay's fade-out brings
			// alpha back to 0.
			m_sprPause.m_sprRGBA.A = 0;
			m_sprPause.m_sprCameraOn = false;
			m_level.m_pause = false;

			m_sprSaving = new CLASS_SPR("GAME/Interface/GAME_It_Saving", m_level.Content, ((GameScale)Game).m_spriteBatch);
			m_sprSaving.m_sprX = 1160.0f;
			m_sprSaving.m_sprY = 600.0f;
			m_sprSaving.m_sprZ = Z_PAUSE;
			m_sprSaving.m_sprRGBA.A = 64;
			// Pulses alpha between 64 and 255. Display draws it only near the end of the exit
			// countdown.
			m_sprSaving.Ark_SprSetEffectAlpha(64, 255, 60);
			m_sprSaving.m_sprEftAlphaOn = true;
			m_sprSaving.m_sprCameraOn = false;

			m_timer = -1;

			// Charge la chanson du niveau
			switch (m_levelIndex) {
				case 0:
				case 1:
					m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_Tuto_Prairie");
					break;
				case 2:
					m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_Cave");
					break;
				case 3:
					m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_Tree");
					break;
				case 4:
					m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_Sky");
					break;
				case 5:
					m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_Space");
					break;
				case 6:
					m_sndMusique = CLASS_SOUND.Ark_SndGetSound("MUS_GAME_City");
					break;
				default:
					m_sndMusique = null;
					break;
			}

			// Charge la sauvegarde des tresors
			if (m_levelIndex > 0) {
				for (short i = 0; i < m_savTresor.Length; i++) {
					m_savTresor[i] = CLASS_SAVE.m_saveData.m_savTresors[m_levelIndex - 1][i];
				}
			}
		}

		/// <summary>
		/// Recharge le niveau en cours
		/// </summary>
		private void ReloadCurrentLevel()
		{
			// Sauvegarde les checkpoints
			m_checkpointOn = m_level.m_checkpointOn;
			m_checkpoint = m_level.m_checkpoint;

			// Sauvegarde les tresors
			if (m_levelIndex > 0) {
				// Copies the dying level's treasure state into the save data so that InitLevel
				// reads it back for the reload. This method does not call CLASS_SAVE.Ark_SavSave.
				for (int i = 0; i < m_level.m_tresorsState.Length; i++) {
					CLASS_SAVE.m_saveData.m_savTresors[m_levelIndex - 1][i] = m_level.m_tresorsState[i];
				}
			}

			m_skipDog = m_level.m_skipDog;

			// Charge le niveau
			m_levelIndex--;
			// The decrement above cancels LoadNextLevel's pre-increment, so the same level is
			// loaded again.
			LoadNextLevel();
		}

		/// <summary>
		/// Gère les entrées clavier/manette
		/// </summary>
		private void HandleInput()
		{
			// All input is ignored once the death or exit countdown has started.
			if (m_timer == -1) {
				// Quitter
				if (m_level.m_pause && (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0) {
					CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(30);

					CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
					CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;

					CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeOut(30);
					CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;

					m_quit = true;
				}

				// Pause automatique (déconnexion)
				if (Guide.IsVisible || !CLASS_GAMEPAD.m_gpad.m_gpadConnected) {
					if (!CLASS_MOD_FADE.m_fadeIsFading && !m_sprPause.m_sprEftFadeOn && !m_level.m_pause) {
						StartPause();
					}
				}

				// Pause
				if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTON.START] & GAMEPAD_STATE.PRESSED) != 0 &&
					!CLASS_MOD_FADE.m_fadeIsFading && !m_sprPause.m_sprEftFadeOn) {
						if (!m_level.m_pause) {
							StartPause();
						} else {
							StopPause();
						}
				}
			}
		}

		/// <summary>
		/// démarre le mode pause
		/// </summary>
		private void StartPause()
		{
			// StopPause restores the two global flags saved here, so it relies on a preceding
			// StartPause.
			m_level.m_pause = true;

			m_pauseOldSprAnimState = CLASS_SPR.m_sprAnmAutoplayStopAll;
			CLASS_SPR.m_sprAnmAutoplayStopAll = true;
			m_pauseOldSprEffectState = CLASS_SPR.m_sprEftStopAll;
			CLASS_SPR.m_sprEftStopAll = true;

			m_sprPause.Ark_SprSetEffectFadeIn(10, 0);
			m_sprPause.m_sprEftFadeOn = true;

			CLASS_SOUND.Ark_SndSetVolumeCategory("Music", 0.5f);
			CLASS_SOUND.Ark_SndSetVolumeCategory("MusicEnigma", 0.5f);

			CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Pause");
		}

		/// <summary>
		/// Arrête le mode pause
		/// </summary>
		private void StopPause()
		{
			// m_level.m_pause is not cleared here. Update clears it once this fade-out leaves
			// alpha at 0, so the level stays frozen while the overlay fades.
			CLASS_SPR.m_sprAnmAutoplayStopAll = m_pauseOldSprAnimState;
			CLASS_SPR.m_sprEftStopAll = m_pauseOldSprEffectState;

			m_sprPause.Ark_SprSetEffectFadeOut(10, 0);
			m_sprPause.m_sprEftFadeOn = true;

			CLASS_SOUND.Ark_SndSetVolumeCategory("Music", 1.0f);
			CLASS_SOUND.Ark_SndSetVolumeCategory("MusicEnigma", 1.0f);

			CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Back");
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">la temporelle</param>
		public override void Update(GameTime gameTime)
		{
			// Initialisation
			if (m_init) {
				// Attend la fin du fading
				if (!CLASS_MOD_FADE.m_fadeIsFading && !Guide.IsVisible) {
					// Charge les données du niveau
					InitLevel();
					m_init = false;

					float milli;

					// Converts this frame's elapsed time into 60-per-second ticks and charges them
					// to the intro. For example, 50 ms gives 3 ticks.
					milli = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					milli = (milli * 60) / 1000f;
					m_timerIntro -= (int)(milli);
				} else {
					// While the fade is still running, the intro counts down one tick per frame.
					m_timerIntro--;
				}

				if (m_timerIntro <= 32) {
					m_timerIntro = 32;
				}

				return;
			}

			// The quit waits for the fade started in HandleInput. Update then carries on through
			// the rest of this frame.
			if (m_quit && !CLASS_MOD_FADE.m_fadeIsFading) {
				if (m_sndMusique != null) {
					m_sndMusique.Stop(AudioStopOptions.Immediate);
				}

				m_retour = GAME_RETOUR.RETOUR;
				if (m_levelIndex > 0) {
					// Writes back the treasure flags read at InitLevel, replacing any written to
					// the save since.
					for (short i = 0; i < m_savTresor.Length; i++) {
						CLASS_SAVE.m_saveData.m_savTresors[m_levelIndex - 1][i] = m_savTresor[i];
					}
				}
			}

			// Slide d'intro
			if (m_timerIntro > 0) {
				m_timerIntro--;
				// At 31 the screen fades to black over 30 frames. At 0 it fades back in and the
				// level music replaces the intro.
				if (m_timerIntro == 31) {
					CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(30);

					CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(10);
					CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;
				} else if (m_timerIntro == 0) {
					CLASS_MOD_FADE.Mod_FadeStartFadeIn(30);

					CLASS_SOUND.Ark_SndSetVolumeCategory("Music", 1.0f);

					m_sndIntro.Stop(AudioStopOptions.Immediate);
					if (m_sndMusique != null) {
						m_sndMusique.Play();
					}
				}

				return;
			}

			// Fin de la pause
			if (m_level.m_pause && !m_sprPause.m_sprEftFadeOn && m_sprPause.m_sprRGBA.A == 0) {
				m_level.m_pause = false;
			}

			HandleInput();

			// Met à jour le niveau
			m_level.Update(gameTime);

			base.Update(gameTime);

			if (m_timer == -1) {
				// Arrêt de la musique si le personnage est mort ou la fin est atteinte
				if (!m_level.Player.IsAlive || m_level.ReachedExit) {
					// 390 frames, or 6.5 s at 60 updates per second. The fade starts at 1 and the
					// outcome is handled at 0.
					m_timer = 6*60 + 30;

					if (m_sndMusique != null) {
						if (m_sndMusique.IsPlaying) {
							m_sndMusique.Stop(AudioStopOptions.Immediate);
						}
						m_sndMusique = null;
					}
				}
			} else if (m_timer > 0) {
				m_timer--;

				// Fade out
				if (m_timer == 1) {
					CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(30);

					CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(30);
					CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;

					CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeOut(30);
					CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
				} else if (m_timer == 0) {
					// Attend la fin du fade
					if (CLASS_MOD_FADE.m_fadeIsFading) {
						// Holding at 1 makes the next Update decrement back to 0 and check again,
						// so this step waits without restarting the fade.
						m_timer = 1;
						return;
					}

					if (!m_level.Player.IsAlive) {
						// Mort : recharge le niveau
						ReloadCurrentLevel();
					} else if (m_level.ReachedExit) {
						// Fin du niveau : passe au niveau suivant
						if (CLASS_SAVE.m_saveData.m_savLevels[m_levelIndex]) {
							// The level was already saved as finished, which enables the
							// end-of-game branch in LoadNextLevel.
							m_savFinishAll = true;
						}
						CLASS_SAVE.m_saveData.m_savLevels[m_levelIndex] = true;
						CLASS_SAVE.Ark_SavSave();

						m_checkpointOn = false;
						m_checkpointList.Clear();

						m_skipDog = false;

						LoadNextLevel();

						if (m_finish) {
							// True when every treasure flag in the save is now set.
							bool finishall = true;
							for (short i = 0; i < CLASS_SAVE.m_saveData.m_savTresors.Length; i++) {
								for (short j = 0; j < CLASS_SAVE.m_saveData.m_savTresors[i].Length; j++) {
									finishall &= CLASS_SAVE.m_saveData.m_savTresors[i][j];
								}
							}

							// Without a prior full completion, the result is VALIDER, unless
							// treasures were incomplete at Initialize and are complete now, which
							// gives END_FINISHED. With a prior full completion, that same treasure
							// case still gives END_FINISHED, and anything else gives
							// TITLE_GAME_CONTINUE.
							if ((m_savTresorAll || !finishall) && !m_savFinishAll) {
								m_retour = GAME_RETOUR.VALIDER;
							} else if (!m_savTresorAll && finishall) {
								m_retour = GAME_RETOUR.END_FINISHED;
							} else if (m_savFinishAll) {
								m_retour = GAME_RETOUR.TITLE_GAME_CONTINUE;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Allows the game to run animation and effects on renders
		/// </summary>
		/// <param name="gameTime">la temporelle</param>
		public override void Display(GameTime gameTime)
		{
			if (m_timerIntro > 0) {
				m_sprIntro.Ark_SprDisplayToZSort();
				return;
			}

			// Shown only during the last 120 frames of the exit countdown.
			if (m_timer != -1 && m_timer < 120 && m_level.ReachedExit) {
				m_sprSaving.Ark_SprDisplayToZSort();
			}

			m_level.Draw(gameTime, ((GameScale)Game).m_spriteBatch);

			if (m_level.m_pause) {
				// StartPause stops all sprite effects globally, so the overlay's fade is stepped
				// here by hand.
				if (CLASS_SPR.m_sprEftStopAll) {
					m_sprPause.Ark_SprProcessEffect();
				}
				m_sprPause.Ark_SprDisplayToZSort();
			}
		}
		#endregion
	}
}
