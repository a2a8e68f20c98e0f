/*
 * An abstract base for the game's drawable objects, such as the font class. It defines the
 * transform, colour, flag and motion properties that each kind maps onto its own fields, plus
 * cloning, blend selection and display. Static flags, shared by all drawables, record the sprite
 * batch state from one draw to the next.
 */
using Microsoft.Xna.Framework;

namespace LowLevel
{
    internal abstract class CLASS_GPH
    {
        /// <summary>
        /// Starts true, so the first drawable displayed begins the batch instead of ending one that
        /// was never opened.
        /// </summary>
        public static bool m_gphDspFirst = true;
        /// <summary>
        /// Holds the blend mode of the batch that is currently open; drawables compare against it
        /// to decide whether to restart the batch.
        /// </summary>
        public static bool m_gphDspLastAdditive = true;
        public static bool m_gphDspLastWrap = true;
        public static bool m_gphDspLastMirror = true;
        public static bool m_gphDspLastClamp = true;

        public float m_gphOldX, m_gphOldY;
        public bool m_sprCameraOn;

        public abstract float m_gphX { get; set; }
        public abstract float m_gphY { get; set; }
        public abstract float m_gphZ { get; set; }

        public abstract float m_gphScaleX { get; set; }
        public abstract float m_gphScaleY { get; set; }

        public abstract float m_gphRotation { get; set; }

        public abstract FLG_GPH m_gphFlg { get; set; }
        public abstract uint m_gphRGBAHexa { get; set; }

        public abstract float m_gphVectX { get; set; }
        public abstract float m_gphVectY { get; set; }

        public abstract float m_gphSpeed { get; set; }

        public abstract CLASS_GPH Ark_GphClone();
        public abstract void Ark_GphSetAdditive(bool _additive);
        public abstract void Ark_GphDisplay();
        /// <summary>
        /// Queues this object with CLASS_ZSORT instead of drawing it straight away.
        /// </summary>
        public void Ark_GphDisplayToZSort() { CLASS_ZSORT.Ark_ZSortAdd(this); }

        /// <summary>
        /// These virtual frame properties default to plain stored values; a drawable kind can
        /// override them.
        /// </summary>
        public virtual int m_gphFrmCur { get; set; }
        public virtual int m_gphFrmNb { get; set; }
    }
}
