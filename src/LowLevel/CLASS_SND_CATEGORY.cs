/*
 * Keeps a static registry of named sound categories whose volumes are set through CLASS_SOUND, and
 * ramps those volumes for fades. Each new instance registers itself and sets volume 1.0 in the
 * audio engine, GetCategory finds entries by name, and the static Update advances every registered
 * fade by one step.
 */
#region INCLUDES

using System;
using System.Collections.Generic;

#endregion

namespace LowLevel
{
    class CLASS_SND_CATEGORY
    {
        private String m_sndCtgName;
        private float m_sndCtgVolume;

        public bool m_sndCtgEftFadeOn;
        private float m_sndCtgEftFadeInc;
        private float m_sndCtgEftFadeVolumeCur;
        private float m_sndCtgEftFadeVolumeMax;

        /// <summary>
        /// Shared by all instances. Entries are removed only by EmptyList, which leaves the engine
        /// volumes unchanged.
        /// </summary>
        static List<CLASS_SND_CATEGORY> m_sndCategories = new List<CLASS_SND_CATEGORY>();

        // Static Functions
        public static CLASS_SND_CATEGORY GetCategory(String _name)
        {
            // Linear search. With duplicate names the first registered entry wins, and an unknown
            // name returns null.
            foreach (CLASS_SND_CATEGORY cat in m_sndCategories)
            {
                if (cat.m_sndCtgName == _name)
                    return cat;
            }
            return null;
        }

        public static void Update()
        {
            foreach (CLASS_SND_CATEGORY cat in m_sndCategories)
            {
                cat.Process();
            }
        }

        public static void EmptyList()
        {
            m_sndCategories.Clear();
        }

        public CLASS_SND_CATEGORY(String _name)
        {
            m_sndCtgName = _name;
            m_sndCtgVolume = 1.0f;
            // CLASS_SOUND must already be initialized, because the volume goes straight to its
            // audio engine.
            CLASS_SOUND.Ark_SndSetVolumeCategory(_name, m_sndCtgVolume);

            m_sndCtgEftFadeOn = false;

            m_sndCategories.Add(this);
        }

        /// <summary>
        /// Sets a step of 1/_duree per call toward 1.0, starting from the current volume; a _duree
        /// of 0 or less jumps in one step. The fade starts only once the caller sets
        /// m_sndCtgEftFadeOn.
        /// </summary>
        public void Ark_SndCtgSetEffectFadeIn(int _duree)
        {
            if (_duree > 0)
                m_sndCtgEftFadeInc = 1.0f/_duree;
            else
                m_sndCtgEftFadeInc = 1.0f;
            m_sndCtgEftFadeVolumeMax = 1.0f;
            m_sndCtgEftFadeVolumeCur = m_sndCtgVolume;
        }

        public void Ark_SndCtgSetEffectFadeOut(int _duree)
        {
            if (_duree > 0)
                m_sndCtgEftFadeInc = -1.0f/_duree;
            else
                m_sndCtgEftFadeInc = -1.0f;
            m_sndCtgEftFadeVolumeCur = m_sndCtgVolume;
        }

        public void Ark_SndCtgProcessEffect()
        {
            if (m_sndCtgEftFadeOn)
            {
                m_sndCtgEftFadeVolumeCur += m_sndCtgEftFadeInc;

                // The fade ends only after the limit is passed. Example: a fade-in over 4 from 0
                // goes 0.25, 0.5, 0.75, 1.0, then 1.25 is clamped to 1.0 and the fade stops.
                if (m_sndCtgEftFadeInc > 0 && m_sndCtgEftFadeVolumeCur > m_sndCtgEftFadeVolumeMax)
                {
                    m_sndCtgEftFadeVolumeCur = m_sndCtgEftFadeVolumeMax;
                    m_sndCtgEftFadeInc = 0;
                    m_sndCtgEftFadeOn = false;
                }
                else if (m_sndCtgEftFadeInc < 0 && m_sndCtgEftFadeVolumeCur < 0)
                {
                    m_sndCtgEftFadeVolumeCur = 0;
                    m_sndCtgEftFadeInc = 0;
                    m_sndCtgEftFadeOn = false;
                }

                m_sndCtgVolume = m_sndCtgEftFadeVolumeCur;
                CLASS_SOUND.Ark_SndSetVolumeCategory(m_sndCtgName, m_sndCtgVolume);
            }
        }

        public void Process()
        {
            Ark_SndCtgProcessEffect();
        }
    }
}
