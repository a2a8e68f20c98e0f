/*
 * Collects graphics objects during a frame into buckets keyed by integer depth, then draws every
 * bucket from depth 8191 down to 0. Ark_ZSortInit must run before any add, and each
 * Ark_ZSortDisplay empties the buckets and rewinds the slot cursor for the next frame.
 */
namespace LowLevel
{
    static class CLASS_ZSORT
    {
        //PRIVATE
        static int m_zSortGphSize = 8192;

        static CLASS_GPH[] m_zSortGph;
        static short[] m_zSortGphIdx;
        static short m_zSortGphIdxCur;
        /// <summary>
        /// For each depth, the slot of the object added last, or -1; m_zSortGphIdx chains each slot
        /// to the one added before it at the same depth.
        /// </summary>
        static short[] m_zSortZLast;

        //PUBLIC
        public static void Ark_ZSortInit()
        {
            m_zSortGph = new CLASS_GPH[m_zSortGphSize];
            m_zSortGphIdx = new short[m_zSortGphSize];
            m_zSortZLast = new short[m_zSortGphSize];

            for (int i = 0; i < m_zSortGphSize; i++)
            {
                m_zSortZLast[i] = -1;
                m_zSortGph[i] = null;
                m_zSortGphIdx[i] = -1;
            }

            m_zSortGphIdxCur = 0;
        }

        public static void Ark_ZSortAdd(CLASS_GPH _gph)
        {
            if (_gph == null) return;

            // The truncated depth is an array index, so it must lie in 0 to 8191.
            int z = (int)_gph.m_gphZ;

            m_zSortGph[m_zSortGphIdxCur] = _gph;
            m_zSortGphIdx[m_zSortGphIdxCur] = m_zSortZLast[z];
            m_zSortZLast[z] = m_zSortGphIdxCur;
            m_zSortGphIdxCur++;
        }

        public static void Ark_ZSortDisplay()
        {
            CLASS_GPH.m_gphDspFirst = true;
            int tmp;
            // Example: adds at depths 5, 5, 2 fill slots 0, 1, 2; this loop draws slot 1, then 0,
            // then 2.
            for (int i = m_zSortGphSize - 1; i >= 0; i--)
            {
                tmp = m_zSortZLast[i];
                while (tmp != -1)
                {
                    if (m_zSortGph[tmp] != null)
                    {
                        m_zSortGph[tmp].Ark_GphDisplay();
                    }
                    tmp = m_zSortGphIdx[tmp];
                }

                m_zSortZLast[i] = -1;

            }
            m_zSortGphIdxCur = 0;
        }
    }
}
