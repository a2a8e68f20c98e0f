/*
 * Draws a string with an XNA SpriteFont through a SpriteBatch that the caller supplies. The class
 * keeps position, depth, scale, rotation, colour, flip flags and motion values. Several values are
 * stored in one unit and shown in another: depth is divided by 1000, rotation is held as negated
 * radians, and colour is exposed as a byte-rotated uint. It also implements the CLASS_GPH
 * contract, so generic code and the Z-sort list can move, clone and draw a text like any other
 * drawable. Drawing begins the shared batch lazily and keeps the blend mode in static CLASS_GPH
 * flags, so consecutive texts with the same blending share one Begin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

//*******************************************************************************************************************
namespace LowLevel
{
    /// <summary>
    /// Every CLASS_GPH override below forwards to the matching m_fnt member, so both views of the
    /// object stay in sync.
    /// </summary>
    internal class CLASS_FNT : CLASS_GPH
    {
        private ContentManager m_fntContent;
        private SpriteBatch m_fntSpriteBatch;

        public SpriteFont m_fntFont;
        public string m_fntText;

        public float m_fntX { get; set; }
        public float m_fntY { get; set; }
        /// <summary>
        /// The public depth is 1000 times the value given to DrawString: setting 500 stores 0.5 as
        /// the layer depth. With the Deferred sort mode used in Ark_FntDisplay, depth does not
        /// change the drawing order inside a batch.
        /// </summary>
        public float m_fntZ
        {
            get { return m_fntZDisplay * 1000; }
            set { m_fntZDisplay = value / 1000; }
        }

        public float m_fntOriginX;
        public float m_fntOriginY;

        public float m_fntScaleX { get;set; }
        public float m_fntScaleY { get; set; }

        /// <summary>
        /// Public rotation is in degrees with the sign flipped against the radians given to
        /// DrawString: setting 90 stores -π/2, and reading it back returns 90.
        /// </summary>
        public float m_fntRotation
        {
            get { return -MathHelper.ToDegrees(m_fntRotationDisplay); }
            set { m_fntRotationDisplay = MathHelper.ToRadians(-value); }
        }

        public Color m_fntRGBA;
        /// <summary>
        /// Exposes the packed colour rotated left by one byte, so alpha sits in the lowest byte.
        /// The setter rotates back: 0xffffffff stays opaque white, and 0x000000ff gives alpha 255
        /// with every other channel 0.
        /// </summary>
        public uint m_fntRGBAHexa
        { 
            get { return ((m_fntRGBA.PackedValue  << 8)  & 0xffffff00  |  (m_fntRGBA.PackedValue  >> 24) & 0x000000ff); }
            set { m_fntRGBA.PackedValue  = ((value >> 8) & 0x00ffffff) | ((value << 24) & 0xff000000); }
        }
        public FLG_GPH m_fntFlg;

        public float m_fntVectX, m_fntVectY;

        public float m_fntSpeed;

        /// <summary>
        /// Chooses Additive rather than NonPremultiplied blending when this text begins a batch.
        /// </summary>
        private bool m_fntAdditive;
        
        /// <summary>
        /// These hold the values actually passed to DrawString; m_fntZ and m_fntRotation only
        /// convert to and from them.
        /// </summary>
        private float m_fntZDisplay;
        private float m_fntRotationDisplay;

        //---------------------------------------------------------------------------
        // Constructeurs
        //---------------------------------------------------------------------------
        public CLASS_FNT(string _fichier, ContentManager _content, SpriteBatch _spriteBatch)
        {
            m_fntContent = _content;
            m_fntSpriteBatch = _spriteBatch;

            // A null file name skips loading, so m_fntFont stays null until Ark_FntLoadFont is
            // called; the text cannot be measured or drawn before then.
            if (_fichier != null)
                m_fntFont = m_fntContent.Load <SpriteFont> (_fichier);
            m_fntText = null;
            m_fntX = 0;
            m_fntY = 0;
            m_fntZ = 0.0f;
            m_fntScaleX = 1;
            m_fntScaleY = 1;
            m_fntRotation = 0;
            // Defaults to opaque white, which leaves the font's own pixels untinted.
            m_fntRGBAHexa = 0xffffffff;
            m_fntFlg = 0;
            m_fntAdditive = false;
            m_fntVectX = 0;
            m_fntVectY = 0;
            m_fntSpeed = 0;
            m_fntOriginX = 0;
            m_fntOriginY = 0;
        }
        
        /// <summary>
        /// The content manager, sprite batch and SpriteFont references are shared with the source,
        /// not duplicated, so the copy draws into the same batch.
        /// </summary>
        public CLASS_FNT(CLASS_FNT _font)
        {
            m_fntContent = _font.m_fntContent;
            m_fntSpriteBatch = _font.m_fntSpriteBatch;
            m_fntFont = _font.m_fntFont;
            m_fntText = _font.m_fntText;
            m_fntX = _font.m_fntX;
            m_fntY = _font.m_fntY;
            m_fntZ = _font.m_fntZ;
            m_fntScaleX = _font.m_fntScaleX;
            m_fntScaleY = _font.m_fntScaleY;
            m_fntRotation = _font.m_fntRotation;
            m_fntRGBAHexa = _font.m_fntRGBAHexa;
            m_fntFlg = _font.m_fntFlg;
            m_fntAdditive = _font.m_fntAdditive;
            m_fntVectX = _font.m_fntVectX;
            m_fntVectY = _font.m_fntVectY;
            m_fntSpeed = _font.m_fntSpeed;
            m_fntOriginX = _font.m_fntOriginX;
            m_fntOriginY = _font.m_fntOriginY;
        }

        //---------------------------------------------------------------------------
        // "Ark_FntLoadFont" sert a charger une police
        //---------------------------------------------------------------------------
        public void Ark_FntLoadFont(string _fichier)
        {
            // Replaces the font without recomputing the origin, so a text set earlier keeps the
            // centre it was measured with.
            m_fntFont = m_fntContent.Load<SpriteFont>(_fichier);
        }

        //---------------------------------------------------------------------------
        // "Ark_FntSetText" sert a definir le texte du font
        //---------------------------------------------------------------------------
        public void Ark_FntSetText(string _text)
        {
            Vector2 textDimension;

            m_fntText = _text;

            // A font must already be loaded here, because MeasureString is called on m_fntFont.
            textDimension = m_fntFont.MeasureString(m_fntText);
            // The origin is put at the centre of the measured text, so position, rotation and
            // scale all act on the middle. A 200×40 text gets origin (100, 20).
            m_fntOriginX = textDimension.X / 2;
            m_fntOriginY = textDimension.Y / 2;
        }

        //---------------------------------------------------------------------------
        // "Ark_FntSetAdditive" sert a definir le blending du fond a "Additif"
        //---------------------------------------------------------------------------
        public void Ark_FntSetAdditive(bool _additive) { m_fntAdditive = _additive; }
        
        //---------------------------------------------------------------------------
        // "Ark_FntDisplayToZSort" sert a afficher un fond a "ZSORT"
        //---------------------------------------------------------------------------
        public void Ark_FntDisplayToZSort() { CLASS_ZSORT.Ark_ZSortAdd(this); }
        
        //---------------------------------------------------------------------------
        // "Ark_FntDisplay" sert a afficher un font
        //---------------------------------------------------------------------------
        public void Ark_FntDisplay()
        {
            Vector2 position = Vector2.Zero;
            Vector2 origin = Vector2.Zero;
            Vector2 scale = Vector2.Zero;
            // Both flip flags can be set together, giving a text mirrored on both axes.
            SpriteEffects effects = 0;
            bool updateDevice = false;

            position.X = m_fntX;
            position.Y = m_fntY;

            scale.X = m_fntScaleX;
            scale.Y = m_fntScaleY;
                    
            if ((m_fntFlg & FLG_GPH.FLIPH) != 0)
                effects|= SpriteEffects.FlipHorizontally;
            if ((m_fntFlg & FLG_GPH.FLIPV) != 0)
                effects|= SpriteEffects.FlipVertically;
    
            origin.X= m_fntOriginX;
            origin.Y= m_fntOriginY;

            // Verifie s'il s'agit du premier appel
            if (CLASS_GPH.m_gphDspFirst == true)
            {
                // Clearing the shared flag means only the first drawable shown after it was set
                // starts the batch.
                CLASS_GPH.m_gphDspFirst= false;

                updateDevice = true;
            }
            // Sinon on verifie sur le blending des textes a changer
            else if (m_fntAdditive != CLASS_GPH.m_gphDspLastAdditive)
            {
                // A blend change cannot be applied to an open batch, so it is ended and begun
                // again with the new state.
                m_fntSpriteBatch.End();
                updateDevice = true;
            }

            // Si on a besoin de changer l'etat du device
            if (updateDevice == true)
            {
                // Si on veut un texte additif
                if (m_fntAdditive == true)
                {
                    // Recording the mode lets the next drawable skip a Begin/End pair when its
                    // blending is the same.
                    CLASS_GPH.m_gphDspLastAdditive = true;

                    // Destination One adds the text's colour to the background.
                    m_fntSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
                }
                // Sinon un texte classique
                else
                {
                    CLASS_GPH.m_gphDspLastAdditive = false;

                    m_fntSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                }
            }

            // The batch is left open after this call, so later texts with the same blending are
            // drawn into it.
            m_fntSpriteBatch.DrawString(m_fntFont, m_fntText, position, m_fntRGBA, m_fntRotationDisplay, origin, scale, effects, m_fntZDisplay);
        }

        public override float m_gphX
        {
            get { return m_fntX; }
            set { m_fntX = value; }
        }

        public override float m_gphY
        {
            get { return m_fntY; }
            set { m_fntY = value; }
        }

        public override float m_gphZ
        {
            get { return m_fntZ; }
            set { m_fntZ = value; }
        }

        public override float m_gphScaleX
        {
            get { return m_fntScaleX; }
            set { m_fntScaleX = value; }
        }

        public override float m_gphScaleY
        {
            get { return m_fntScaleY; }
            set { m_fntScaleY = value; }
        }

        public override float m_gphRotation
        {
            get { return m_fntRotation; }
            set { m_fntRotation = value; }
        }

        public override FLG_GPH m_gphFlg
        {
            get { return m_fntFlg; }
            set { m_fntFlg = value; }
        }

        public override uint m_gphRGBAHexa
        {
            get { return m_fntRGBAHexa; }
            set { m_fntRGBAHexa = value; }
        }

        public override float m_gphVectX
        {
            get { return m_fntVectX; }
            set { m_fntVectX = value; }
        }

        public override float m_gphVectY
        {
            get { return m_fntVectY; }
            set { m_fntVectY = value; }
        }

        public override float m_gphSpeed
        {
            get { return m_fntSpeed; }
            set { m_fntSpeed = value; }
        }

        /// <summary>
        /// Clones through the copy constructor, so the clone shares the font and sprite batch with
        /// this object.
        /// </summary>
        public override CLASS_GPH Ark_GphClone()
        {
            return new CLASS_FNT(this);
        }

        public override void Ark_GphSetAdditive(bool _additive)
        {
            Ark_FntSetAdditive(_additive);
        }

        public override void Ark_GphDisplay()
        {
            Ark_FntDisplay();
        }
    }
}
