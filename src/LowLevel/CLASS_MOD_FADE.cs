/*
 * Screen fade overlay built as two static instances, one black and one white, created by
 * Mod_FadeInit, with m_fadeCurrent pointing at the one that the Start methods and the status
 * properties act on. Starting a fade only sets a per-update alpha step. Update then adds that step
 * to alpha, clamps it to 0..255, clears the step at either end, and copies alpha into the four
 * quad vertex colours and the fade sprite. Display queues the sprite for z-sorted drawing.
 * Mod_FadeInit must run before any static property or Start method, since they all dereference
 * m_fadeCurrent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LowLevel
{
    class CLASS_MOD_FADE : DrawableGameComponent
    {
        /// <summary>
        /// Instance that the static properties and Start methods use; it stays null until
        /// Mod_FadeInit runs.
        /// </summary>
        public static CLASS_MOD_FADE m_fadeCurrent;
        public static CLASS_MOD_FADE m_fadeBlack;
        public static CLASS_MOD_FADE m_fadeWhite;

        // Rendering
        BasicEffect m_basicEffect;
        VertexPositionColor[] m_vertices;
        VertexDeclaration m_vertexDeclaration;

        //// Sprite
        CLASS_SPR m_sprFade;

        // Fondu
        float m_fadeAlpha;
        /// <summary>
        /// Alpha change applied on each Update call: negative moves toward 0 (fading in), positive
        /// moves toward 255 (fading out), and zero means idle.
        /// </summary>
        float m_fadeInc;

        public static bool m_fadeIsFading
        {
            get
            {
                return m_fadeCurrent.m_fadeInc != 0.0f;
            }
        }

        public static bool m_fadeIsFadingIn
        {
            get
            {
                return m_fadeCurrent.m_fadeInc < 0.0f;
            }
        }

        public static bool m_fadeIsFadingOut
        {
            get
            {
                return m_fadeCurrent.m_fadeInc > 0.0f;
            }
        }

        /// <summary>
        /// Needs both an idle step and alpha exactly 0, so it turns true only after Update has
        /// clamped and cleared the step.
        /// </summary>
        public static bool m_fadeHasFadedIn
        {
            get
            {
                return (m_fadeCurrent.m_fadeInc == 0) && (m_fadeCurrent.m_fadeAlpha == 0);
            }
        }

        public static bool m_fadeHasFadedOut
        {
            get
            {
                return (m_fadeCurrent.m_fadeInc == 0) && (m_fadeCurrent.m_fadeAlpha == (255));
            }
        }

        /// <summary>
        /// Each overlay starts idle and fully opaque at alpha 255, with the fade sprite's camera
        /// flag off.
        /// </summary>
        private CLASS_MOD_FADE(Game game, string _sprite, ContentManager _content, SpriteBatch _spriteBatch)
            : base(game)
        {
            m_vertices = new VertexPositionColor[4];
            m_fadeAlpha = 255;
            m_fadeInc = 0.0f;

            m_sprFade = new CLASS_SPR(_sprite, _content, _spriteBatch);
            m_sprFade.m_sprCameraOn = false;
        }

        /// <summary>
        /// The black overlay starts opaque and is made current, so the screen begins black until a
        /// fade-in. White alpha is set to 0 before its Initialize call because Initialize copies
        /// alpha into the vertices and sprite.
        /// </summary>
        public static void Mod_FadeInit(Game _game, ContentManager _content, SpriteBatch _spriteBatch)
        {
            m_fadeBlack = new CLASS_MOD_FADE(_game, "QuadNoir", _content, _spriteBatch);
            m_fadeWhite = new CLASS_MOD_FADE(_game, "QuadBlanc", _content, _spriteBatch);    
            m_fadeBlack.Initialize();
            m_fadeWhite.m_fadeAlpha = 0;
            m_fadeWhite.Initialize();
            m_fadeCurrent = m_fadeBlack;
        }

        public override void Initialize()
        {
            base.Initialize();

            // The projection maps pixel coordinates with y growing downward: the viewport height
            // is the bottom edge and 0 is the top.
            m_basicEffect = new BasicEffect(this.GraphicsDevice);
            m_basicEffect.VertexColorEnabled = true;
            m_basicEffect.Projection = Matrix.CreateOrthographicOffCenter
                (0, this.GraphicsDevice.Viewport.Width,
                this.GraphicsDevice.Viewport.Height, 0, 0, 1);

            m_vertexDeclaration = VertexPositionColor.VertexDeclaration;

            // The strip covers the whole view in the order bottom-left, top-left, bottom-right,
            // top-right. Shifting alpha into the top byte with zero RGB gives black at that alpha,
            // for example 255 gives 0xFF000000.
            m_vertices[0].Position = new Vector3(0, CLASS_SCREEN.VIEW_HEIGHT, 0);
            m_vertices[0].Color.PackedValue = (UInt32)((int)m_fadeAlpha << 24);
            m_vertices[1].Position = new Vector3(0, 0, 0);
            m_vertices[1].Color.PackedValue = (UInt32)((int)m_fadeAlpha << 24);
            m_vertices[2].Position = new Vector3(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT, 0);
            m_vertices[2].Color.PackedValue = (UInt32)((int)m_fadeAlpha << 24);
            m_vertices[3].Position = new Vector3(CLASS_SCREEN.VIEW_WIDTH, 0, 0);
            m_vertices[3].Color.PackedValue = (UInt32)((int)m_fadeAlpha << 24);

            m_sprFade.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprFade.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprFade.m_sprZ = 0.0f;
            m_sprFade.m_sprScaleX = 80.0f;
            m_sprFade.m_sprScaleY = 45.0f;
            m_sprFade.m_sprRGBA.A = (byte)m_fadeAlpha;
        }

        // Start fading in
        public static void Mod_FadeStartFadeInBlack(int _duree)
        {
            // The current overlay is switched first, so the Start call and later status queries
            // all refer to the black one.
            m_fadeCurrent = m_fadeBlack;
            Mod_FadeStartFadeIn(_duree);
        }
        // Start fading out
        public static void Mod_FadeStartFadeOutBlack(int _duree)
        {
            m_fadeCurrent = m_fadeBlack;
            Mod_FadeStartFadeOut(_duree);
        }

        public static void Mod_FadeStartFadeInWhite(int _duree)
        {
            m_fadeCurrent = m_fadeWhite;
            Mod_FadeStartFadeIn(_duree);
        }
        // Start fading out
        public static void Mod_FadeStartFadeOutWhite(int _duree)
        {
            m_fadeCurrent = m_fadeWhite;
            Mod_FadeStartFadeOut(_duree);
        }

        /// <summary>
        /// The step is 255 divided by _duree, so a full fade takes _duree updates; for example 60
        /// gives -4.25 per update. Zero finishes in one step, and a negative value flips the
        /// direction. Alpha continues from its present value rather than restarting.
        /// </summary>
        public static void Mod_FadeStartFadeIn(int _duree)
        {
            if (_duree != 0)
            {
                m_fadeCurrent.m_fadeInc = -255.0f / _duree;
            }
            else
            {
                m_fadeCurrent.m_fadeInc = -255.0f;
            }
        }

        /// <summary>
        /// Mirrors Mod_FadeStartFadeIn with a positive step toward 255.
        /// </summary>
        public static void Mod_FadeStartFadeOut(int _duree)
        {
            if (_duree != 0)
            {
                m_fadeCurrent.m_fadeInc = 255.0f / _duree;
            }
            else
            {
                m_fadeCurrent.m_fadeInc = 255.0f;
            }
        }

        // update
        public override void Update(GameTime gameTime)
        {
            if (m_fadeInc < 0)
            {
                m_fadeAlpha += m_fadeInc;
                // The step is cleared only when alpha passes below 0. With _duree 5 the step is
                // -51: alpha lands exactly on 0 after five updates and is clamped and stopped on
                // the sixth.
                if (m_fadeAlpha < 0)
                {
                    m_fadeAlpha = 0.0f;
                    m_fadeInc = 0.0f;
                }
                m_vertices[0].Color.A = (byte)m_fadeAlpha;
                m_vertices[1].Color.A = (byte)m_fadeAlpha;
                m_vertices[2].Color.A = (byte)m_fadeAlpha;
                m_vertices[3].Color.A = (byte)m_fadeAlpha;
                m_sprFade.m_sprRGBA.A = (byte)m_fadeAlpha;
            }
            else if (m_fadeInc > 0)
            {
                m_fadeAlpha += m_fadeInc;
                // Same end rule for fading out: alpha must pass 255 before it is clamped and the
                // step is cleared.
                if (m_fadeAlpha > 255)
                {
                    m_fadeAlpha = 255;
                    m_fadeInc = 0.0f;
                }
                m_vertices[0].Color.A = (byte)m_fadeAlpha;
                m_vertices[1].Color.A = (byte)m_fadeAlpha;
                m_vertices[2].Color.A = (byte)m_fadeAlpha;
                m_vertices[3].Color.A = (byte)m_fadeAlpha;
                m_sprFade.m_sprRGBA.A = (byte)m_fadeAlpha;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Hands the fade sprite to the z-sorted sprite display queue.
        /// </summary>
        public void Display()
        {
            m_sprFade.Ark_SprDisplayToZSort();
        }
    }
}
