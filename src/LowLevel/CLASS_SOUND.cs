/*
 * Wraps the XACT audio engine, wave bank and sound bank behind static helpers that play cues and
 * control named categories. The single instance comes from Ark_SndInit. Every helper goes through
 * m_sound, so Initialize must have loaded the three files before any helper is called.
 */
#region INCLUDES


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

#endregion

namespace LowLevel
{
    class CLASS_SOUND: GameComponent
	{
        public static CLASS_SOUND m_sound;
        AudioEngine             m_audioEngine;
        WaveBank                m_waveBank;
        SoundBank               m_soundBank;

        #region INITIALIZATION

        CLASS_SOUND(Game game): base(game)
        {
            m_sound = this;
            m_audioEngine = null;
            m_waveBank = null;
            m_soundBank = null;
        }
        public static void Ark_SndInit(Game _game)
        {
            m_sound = new CLASS_SOUND(_game);
        }

        public override void Initialize()
        {
            // The engine is created first because both bank constructors take it.
            m_audioEngine = new AudioEngine("Content/Sounds/PIXEL_Sounds" + ".xgs");
            m_waveBank    = new WaveBank(m_audioEngine, "Content/Sounds/PIXEL_WaveBank" + ".xwb");
            m_soundBank   = new SoundBank(m_audioEngine, "Content/Sounds/PIXEL_SoundBank" + ".xsb");
        }

        #endregion

        #region FUNCTIONS

        public static Cue Ark_SndGetSound(string _name)
        {
            Cue _soundCue = m_sound.m_soundBank.GetCue(_name);

            return _soundCue;
        }

        public static void Ark_SndPlaySound(string _name)
        {
            m_sound.m_soundBank.PlayCue(_name);
        }

        public static void Ark_SndSetVolumeCategory(string _name, float _volume)
        {
            // The volume, pause, resume and stop helpers all look the category up by name on every
            // call.
            m_sound.m_audioEngine.GetCategory(_name).SetVolume(_volume);
        }

        public static void Ark_SndPauseCategory(string _name)
        {
            m_sound.m_audioEngine.GetCategory(_name).Pause();
        }

        public static void Ark_SndResumeCategory(string _name)
        {
            m_sound.m_audioEngine.GetCategory(_name).Resume();
        }

        public static void Ark_SndStopCategory(string _name)
        {
            m_sound.m_audioEngine.GetCategory(_name).Stop(AudioStopOptions.Immediate);
        }

        #endregion

        #region UPDATE

        public override void Update(GameTime gameTime)
        {
            // Null until Initialize runs, so Updates before that skip pumping the engine.
            if (m_audioEngine != null)
            {
                m_audioEngine.Update();
            }
        }

        #endregion
    }
}
