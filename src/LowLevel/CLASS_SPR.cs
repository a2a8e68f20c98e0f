/*
 * Draws one textured sprite through an XNA SpriteBatch, with frame animation read from a strip or
 * grid of equal frames and per-step effects: alpha pulse, fade, texture scroll, sine motion, flip
 * and bounce. Each Ark_SprDisplay call first advances the animation and the effects when the flags
 * allow, then builds position, scale and source rectangle, and draws. The effect setters only load
 * parameters; each effect runs while its public ...On flag is set, and fade, move, flip and bounce
 * clear that flag themselves when they finish. Sprites share a static camera matrix and two static
 * stop-all switches, and the batch is ended and begun again only when blend or texture addressing
 * differs from what the inherited m_gphDsp fields record.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace LowLevel
{
	class CLASS_SPR : CLASS_GPH
	{

		//************************************
		private ContentManager m_content;
		private SpriteBatch m_spriteBatch;
		public Texture2D m_texture;
		public int m_texWidth,m_texHeight;
		/// <summary>
		/// Position handed to Draw after the sine-motion offset is added and, when m_sprCameraOn is
		/// set, after the camera transform.
		/// </summary>
		public float m_sprX
		{ set; get; }
		public float m_sprY
		{ set; get; }
		/// <summary>
		/// Depth on a 0 to 1000 scale; only the value divided by 1000 is stored and given to Draw
		/// as layer depth, so setting 500 stores 0.5 and reading multiplies it back to 500.
		/// </summary>
		public float m_sprZ
		{
			get
			{
				return m_sprZDisplay * 1000f;
			}
			set
			{
				m_sprZDisplay = value / 1000f;
			}
		}
		public float m_sprOriginX,m_sprOriginY;
		public float m_sprOriginXOld,m_sprOriginYOld;
		public float m_sprYOld,m_sprZOld;
		public Color m_sprRGBA;
		public float m_sprScaleX
		{ set; get; }
		public float m_sprScaleY
		{ set; get; }
		/// <summary>
		/// Rotation in degrees, stored as radians with the sign flipped, so a value of 90 is drawn
		/// with -pi/2; reading converts back to degrees.
		/// </summary>
		public float m_sprRotation
		{
			get
			{
				return -MathHelper.ToDegrees(m_sprRotationDisplay);
			}
			set
			{
				m_sprRotationDisplay = MathHelper.ToRadians(-value);
			}
		}
		/// <summary>
		/// Color as a uint with alpha in the low byte: the getter rotates the packed color left by
		/// 8 bits, moving its top byte (alpha) to the bottom, and the setter rotates right by 8 to
		/// undo it; 0xffffffff stays opaque white either way.
		/// </summary>
		public uint m_sprRGBAHexa
		{
			get
			{
				return ((m_sprRGBA.PackedValue << 8) & 0xffffff00) | ((m_sprRGBA.PackedValue >> 24) & 0xff);
			}
			set
			{
				m_sprRGBA.PackedValue = ((value >> 8) & 0xffffff) | ((value << 24) & 0xff000000);
			}
		}
		public FLG_GPH m_sprFlg;
		/// <summary>
		/// Chooses additive over non-premultiplied blending in Ark_SprDisplay; a change between
		/// consecutive draws restarts the batch.
		/// </summary>
		private bool m_sprAdditive;
		/// <summary>
		/// Repeat, like an active scroll, selects the wrap sampler and takes precedence over
		/// mirror; with neither the clamp sampler is used. m_sprClamp is unrelated to sampling: it
		/// turns on the off-screen skip in Ark_SprDisplay.
		/// </summary>
		public bool m_sprTexMirror,m_sprTexRepeat,m_sprClamp;

		private float m_sprZDisplay, m_sprRotationDisplay;//valeur utilisee pour l'affichage
 
		/// <summary>
		/// Frames run left to right along the texture and continue on the next row down; playback
		/// goes from m_sprFrmStart to m_sprFrmStop, then back to m_sprFrmLoop. The Dec offsets
		/// shift the whole frame grid inside the texture.
		/// </summary>
		public int m_sprFrmWidth,m_sprFrmHeight;
		public int m_sprFrmNb,m_sprFrmCur,m_sprFrmStart,m_sprFrmStop,m_sprFrmLoop;
		public int m_sprFrmDecX, m_sprFrmDecY;
		/// <summary>
		/// m_sprAnmSpeed is how many Ark_SprAnimPlay calls each frame is held; m_sprAnmSpeedCur
		/// counts them.
		/// </summary>
		public float m_sprAnmSpeed,m_sprAnmSpeedCur;

		public float m_sprVectX,m_sprVectY,m_sprSpeed;
		
		/// <summary>
		/// Shared by all sprites: it transforms every camera-enabled position, and its M11 term
		/// multiplies their scale.
		/// </summary>
		public static Matrix m_sprCamera;


		public bool m_sprEftAlphaOn;
		/// <summary>
		/// The timer runs in degrees from 0 to 180, so its sine goes 0 to 1 and back, one full
		/// pulse per 180 degrees.
		/// </summary>
		private float m_sprEftAlphaTimer, m_sprEftAlphaInc;
		private float m_sprEftAlphaCur;//resultat du mouvement d'alpha
		private int m_sprEftAlphaMin, m_sprEftAlphaMax;//valeur mini et maxi du clignotement

		public bool m_sprEftFadeOn;
		private float m_sprEftFadeInc;
		/// <summary>
		/// Fade alpha accumulates here as a float so fractional steps are not lost to the byte
		/// alpha.
		/// </summary>
		private float m_sprEftFadeAlphaCur, m_sprEftFadeAlphaMax;
		/// <summary>
		/// Number of processing steps to wait before the fade starts changing alpha.
		/// </summary>
		public int m_sprEftFadeTimerStart;

		public bool m_sprEftScrollOn;
		private float m_sprEftScrollXInc, m_sprEftScrollYInc;
		private float m_sprEftScrollXCur, m_sprEftScrollYCur;

		public bool m_sprEftMoveSinOn;
		/// <summary>
		/// Timer in degrees; a max of -1 means the motion never stops.
		/// </summary>
		private float m_sprEftMoveSinTimer, m_sprEftMoveSinTimerInc, m_sprEftMoveSinTimerMax;
		private float m_sprEftMoveSinAmpX, m_sprEftMoveSinAmpY;
		private float m_sprEftMoveSinDecX, m_sprEftMoveSinDecY;

		public bool m_sprEftFlipOn;
		private float m_sprEftFlipTimer, m_sprEftFlipTimerInc;
		private float m_sprEftFlipScaleX, m_sprEftFlipScaleY;
		private float m_sprEftFlipScaleXMin, m_sprEftFlipScaleXMax;
		private float m_sprEftFlipScaleYMin, m_sprEftFlipScaleYMax;

		public bool m_sprEftBounceOn;
		/// <summary>
		/// A limit of -1 means the bounce cycles without end.
		/// </summary>
		private float m_sprEftBounceTimer, m_sprEftBounceTimerInc, m_sprEftBounceTimerLimit;
		private float m_sprEftBounceAmpScale, m_sprEftBounceDecScale;
		/// <summary>
		/// Static switches that pause the animation or the effects of every sprite in
		/// Ark_SprDisplay without touching the per-sprite flags.
		/// </summary>
		public static bool m_sprAnmAutoplayStopAll = false;
		public static bool m_sprEftStopAll = false;
		// Point magnification with each texture addressing the sprites use.
		private static readonly SamplerState SAMPLER_WRAP = Ark_SprNewSampler(TextureAddressMode.Wrap);
		private static readonly SamplerState SAMPLER_MIRROR = Ark_SprNewSampler(TextureAddressMode.Mirror);
		private static readonly SamplerState SAMPLER_CLAMP = Ark_SprNewSampler(TextureAddressMode.Clamp);

		/// <summary>
		/// Builds one of the three shared samplers, each applying the same addressing mode on both
		/// axes.
		/// </summary>
		private static SamplerState Ark_SprNewSampler(TextureAddressMode _mode)
		{
			return new SamplerState { Filter = TextureFilter.MinLinearMagPointMipLinear, AddressU = _mode, AddressV = _mode };
		}

		//ini sprite
		public CLASS_SPR(string _fichier, ContentManager _content, SpriteBatch _spriteBatch)
		{
			// Loads the texture, then sets defaults: square frames as tall as the texture, so a
			// 256x64 texture gives four 64x64 frames looped from 0 to 3; origin at the frame
			// centre; off-screen skip on; every effect off; and device sampler slot 0 set to
			// mirror addressing.
			m_content = _content;
			m_spriteBatch = _spriteBatch;
			//chargement de la texture
			m_texture = m_content.Load<Texture2D>(_fichier);
			//recuperation de la taille de la texture
			m_texWidth = m_texture.Width;
			m_texHeight = m_texture.Height;

			//variable pour traitement
			m_sprX = 0;
			m_sprY = 0;
			m_sprZ = 0;
			m_sprYOld = 0;
			m_sprZOld = 0;
			m_sprScaleX = 1;
			m_sprScaleY = 1;
			m_sprRotation = 0;
			m_sprRGBAHexa = 0xffffffff;
			m_sprFlg = FLG_GPH.DISPLAY | FLG_GPH.AUTOPLAY | FLG_GPH.AUTOEFFECT | FLG_GPH.ROTATE | FLG_GPH.RGBA;
			m_sprAdditive = false;
			
			m_sprTexRepeat=false;
			m_sprTexMirror = false;
			m_sprClamp = true;
			
			m_sprFrmWidth = m_texHeight; //par defaut : une seul frame
			m_sprFrmHeight = m_texHeight;
			// Integer division drops a partial frame: a 100x64 texture gives one frame.
			m_sprFrmNb = m_texWidth / m_texHeight; //par defaut : une seul frame
			m_sprFrmCur = 0;
			m_sprFrmStart = 0;
			m_sprFrmStop = m_sprFrmNb - 1;
			m_sprFrmLoop = 0;
			m_sprFrmDecX = 0;
			m_sprFrmDecY = 0;
			m_sprAnmSpeed = 1f;
			m_sprAnmSpeedCur = 0;

			m_sprVectX = 0;
			m_sprVectY = 0;
			m_sprSpeed = 0;

			m_sprOriginX = m_sprFrmWidth / 2f; //par defaut, origine au centre du sprite
			m_sprOriginY = m_sprFrmHeight / 2f;
			m_sprOriginXOld = m_sprOriginX;
			m_sprOriginYOld = m_sprOriginY;

			
			m_sprCameraOn = true;

			m_sprEftAlphaOn = false;
			m_sprEftAlphaTimer = 0;
			m_sprEftAlphaInc = 0;
			m_sprEftAlphaCur = 0;
			m_sprEftAlphaMin = 0;
			m_sprEftAlphaMax = 0;

			m_sprEftScrollOn = false;
			m_sprEftScrollXInc = 0;
			m_sprEftScrollYInc = 0;
			m_sprEftScrollXCur = 0;
			m_sprEftScrollYCur = 0;

			m_sprEftMoveSinOn = false;
			m_sprEftMoveSinTimer = 0;
			m_sprEftMoveSinTimerInc = 0;
			m_sprEftMoveSinAmpX = 0;
			m_sprEftMoveSinAmpY = 0;
			m_sprEftMoveSinDecX = 0;
			m_sprEftMoveSinDecY = 0;

			m_sprEftFlipOn = false;
			m_sprEftFlipTimer = 0;
			m_sprEftFlipTimerInc = 0;
			m_sprEftFlipScaleX = 0;
			m_sprEftFlipScaleY = 0;
			m_sprEftFlipScaleXMin = 0;
			m_sprEftFlipScaleXMax = 0;
			m_sprEftFlipScaleYMin = 0;
			m_sprEftFlipScaleYMax = 0;

			m_sprEftBounceOn = false;
			m_sprEftBounceTimer = 0;
			m_sprEftBounceTimerInc = 0;
			m_sprEftBounceTimerLimit = 0;
			m_sprEftBounceAmpScale = 0;
			m_sprEftBounceDecScale = 0;


			
			//ini en "mirror" par defaut
			m_texture.GraphicsDevice.SamplerStates[0] = SAMPLER_MIRROR;
		}
		public CLASS_SPR(CLASS_SPR _sprite)
		{
			// Copies every field, including effect timers and the current frame, so the clone
			// continues from the same point; content manager, batch and texture are shared
			// references.
			m_content = _sprite.m_content;
			m_spriteBatch = _sprite.m_spriteBatch;
			m_texture = _sprite.m_texture;
			m_texWidth = _sprite.m_texWidth;
			m_texHeight = _sprite.m_texHeight;

			m_sprX = _sprite.m_sprX;
			m_sprY = _sprite.m_sprY;
			m_sprZ = _sprite.m_sprZ;
			m_sprYOld = _sprite.m_sprYOld;
			m_sprZOld = _sprite.m_sprZOld;
			m_sprScaleX = _sprite.m_sprScaleX;
			m_sprScaleY = _sprite.m_sprScaleY;
			m_sprRotation = _sprite.m_sprRotation;
			m_sprRGBAHexa = _sprite.m_sprRGBAHexa;
			m_sprFlg = _sprite.m_sprFlg;
			m_sprAdditive = _sprite.m_sprAdditive;
			
			m_sprTexRepeat = _sprite.m_sprTexRepeat;
			m_sprTexMirror = _sprite.m_sprTexMirror;
			m_sprClamp = _sprite.m_sprClamp;
			
			m_sprFrmWidth = _sprite.m_sprFrmWidth;
			m_sprFrmHeight = _sprite.m_sprFrmHeight;
			m_sprFrmNb = _sprite.m_sprFrmNb;
			m_sprFrmCur = _sprite.m_sprFrmCur;
			m_sprFrmStart = _sprite.m_sprFrmStart;
			m_sprFrmStop = _sprite.m_sprFrmStop;
			m_sprFrmLoop = _sprite.m_sprFrmLoop;
			m_sprFrmDecX = _sprite.m_sprFrmDecX;
			m_sprFrmDecY = _sprite.m_sprFrmDecY;
			m_sprAnmSpeed = _sprite.m_sprAnmSpeed;
			m_sprAnmSpeedCur = _sprite.m_sprAnmSpeedCur;

			m_sprVectX = _sprite.m_sprVectX;
			m_sprVectY = _sprite.m_sprVectY;
			m_sprSpeed = _sprite.m_sprSpeed;

			m_sprOriginX = _sprite.m_sprOriginX;
			m_sprOriginY = _sprite.m_sprOriginY;
			m_sprOriginXOld = _sprite.m_sprOriginXOld;
			m_sprOriginYOld = _sprite.m_sprOriginYOld;

			m_sprCameraOn = _sprite.m_sprCameraOn;

			m_sprEftAlphaOn = _sprite.m_sprEftAlphaOn;
			m_sprEftAlphaTimer = _sprite.m_sprEftAlphaTimer;
			m_sprEftAlphaInc = _sprite.m_sprEftAlphaInc;
			m_sprEftAlphaCur = _sprite.m_sprEftAlphaCur;
			m_sprEftAlphaMin = _sprite.m_sprEftAlphaMin;
			m_sprEftAlphaMax = _sprite.m_sprEftAlphaMax;

			m_sprEftFadeOn = _sprite.m_sprEftFadeOn;
			m_sprEftFadeInc = _sprite.m_sprEftFadeInc;
			m_sprEftFadeAlphaCur = _sprite.m_sprEftFadeAlphaCur;
			m_sprEftFadeAlphaMax = _sprite.m_sprEftFadeAlphaMax;
			m_sprEftFadeTimerStart = _sprite.m_sprEftFadeTimerStart;

			m_sprEftScrollOn = _sprite.m_sprEftScrollOn;
			m_sprEftScrollXInc = _sprite.m_sprEftScrollXInc;
			m_sprEftScrollYInc = _sprite.m_sprEftScrollYInc;
			m_sprEftScrollXCur = _sprite.m_sprEftScrollXCur;
			m_sprEftScrollYCur = _sprite.m_sprEftScrollYCur;

			m_sprEftMoveSinOn = _sprite.m_sprEftMoveSinOn;
			m_sprEftMoveSinTimer = _sprite.m_sprEftMoveSinTimer;
			m_sprEftMoveSinTimerInc = _sprite.m_sprEftMoveSinTimerInc;
			m_sprEftMoveSinTimerMax = _sprite.m_sprEftMoveSinTimerMax;
			m_sprEftMoveSinAmpX = _sprite.m_sprEftMoveSinAmpX;
			m_sprEftMoveSinAmpY = _sprite.m_sprEftMoveSinAmpY;
			m_sprEftMoveSinDecX = _sprite.m_sprEftMoveSinDecX;
			m_sprEftMoveSinDecY = _sprite.m_sprEftMoveSinDecY;

			m_sprEftFlipOn = _sprite.m_sprEftFlipOn;
			m_sprEftFlipTimer = _sprite.m_sprEftFlipTimer;
			m_sprEftFlipTimerInc = _sprite.m_sprEftFlipTimerInc;
			m_sprEftFlipScaleX = _sprite.m_sprEftFlipScaleX;
			m_sprEftFlipScaleY = _sprite.m_sprEftFlipScaleY;
			m_sprEftFlipScaleXMin = _sprite.m_sprEftFlipScaleXMin;
			m_sprEftFlipScaleXMax = _sprite.m_sprEftFlipScaleXMax;
			m_sprEftFlipScaleYMin = _sprite.m_sprEftFlipScaleYMin;
			m_sprEftFlipScaleYMax = _sprite.m_sprEftFlipScaleYMax;

			m_sprEftBounceOn = _sprite.m_sprEftBounceOn;
			m_sprEftBounceTimer = _sprite.m_sprEftBounceTimer;
			m_sprEftBounceTimerInc = _sprite.m_sprEftBounceTimerInc;
			m_sprEftBounceTimerLimit = _sprite.m_sprEftBounceTimerLimit;
			m_sprEftBounceAmpScale = _sprite.m_sprEftBounceAmpScale;
			m_sprEftBounceDecScale = _sprite.m_sprEftBounceDecScale;
		}

		public void Ark_SprRecalcAnim(int _frmWidth, int _frmHeight)
		{
			// One row of frames of the given size.
			Ark_SprRecalcAnim(_frmWidth, _frmHeight, 1, false);
		}
		public void Ark_SprRecalcAnim(int _nbLignes, bool _skipLastFrm)
		{
			// Square frames whose side is the texture height divided by the row count; a 256x64
			// texture with 2 rows gives 32x32 frames.
			m_sprFrmWidth = m_texHeight / _nbLignes;
			m_sprFrmHeight = m_sprFrmWidth;
			Ark_SprRecalcAnim(m_sprFrmWidth, m_sprFrmHeight, _nbLignes, _skipLastFrm);
		}
		public void Ark_SprRecalcAnim(int _frmWidth, int _frmHeight, int _nbLignes, bool _skipLastFrm)
		{
			m_sprFrmWidth = _frmWidth;
			m_sprFrmHeight = _frmHeight;
			// Frames per row times rows: for the 256x64 example, 8 per row by 2 rows gives 16, or
			// 15 when the last frame is skipped. The animation restarts at frame 0 over the full
			// range and the origin moves to the new frame centre.
			m_sprFrmNb = ((m_texWidth / m_sprFrmWidth) * _nbLignes);
			if (_skipLastFrm)
			{
				--m_sprFrmNb;
			}
			m_sprFrmCur = 0;
			m_sprFrmStart = 0;
			m_sprFrmStop = m_sprFrmNb - 1;
			m_sprFrmLoop = 0;
			m_sprOriginX = m_sprFrmWidth / 2f;
			m_sprOriginY = m_sprFrmHeight / 2f;
		}

		public void Ark_SprSetAnim(float _Speed, float _SpeedCur, int _FrmStart, int _FrmStop, int _FrmLoop)
		{
			// Stop and loop values out of range are pulled back: with 8 frames a stop of 12 or -1
			// becomes 7 and a loop of 9 becomes 0. The start frame is taken as given and becomes
			// the current frame.
			if (_FrmStop > (m_sprFrmNb - 1) || _FrmStop < 0)
			{
				_FrmStop = m_sprFrmNb - 1;
			}
			if (_FrmLoop > (m_sprFrmNb - 1) || _FrmLoop < 0)
			{
				_FrmLoop = 0;
			}
			m_sprAnmSpeed = _Speed;
			m_sprAnmSpeedCur = _SpeedCur;
			m_sprFrmStart = _FrmStart;
			m_sprFrmStop = _FrmStop;
			m_sprFrmLoop = _FrmLoop;
			m_sprFrmCur = m_sprFrmStart;
		}

		public void Ark_SprResetFlg(FLG_GPH _flg)
		{
			// Clears the flag's bits; a combined flag with only some bits set leaves the other
			// flags as they are.
			if ((m_sprFlg & _flg) != 0)
				m_sprFlg &= ~_flg;
		}

		public void Ark_SprSetAdditive(bool _additive)
		{
			m_sprAdditive = _additive;
		}

		public void Ark_SprSetEffectAlpha(int _min, int _max, int _dureeCycle)
		{
			// Alpha swings from min to max and back once every _dureeCycle processing steps: with
			// 64, 255 and 60 the timer gains 3 degrees a step and alpha peaks at 255 after 30
			// steps. This setter leaves m_sprEftAlphaOn alone.
			m_sprEftAlphaMin = _min;
			m_sprEftAlphaMax = _max;
			m_sprEftAlphaInc = 180.0f / _dureeCycle;
			m_sprEftAlphaCur = _min;
			m_sprEftAlphaTimer = 0;
		}
		public void Ark_SprResetEffectAlpha()
		{
			// Restarts the pulse at its minimum.
			m_sprEftAlphaCur = m_sprEftAlphaMin;
			m_sprEftAlphaTimer = 0;
		}
		public void Ark_SprSetEffectFadeIn(int _duree, int _startTimer)
		{
			// The fade starts from the current alpha: a duration of 51 gives 5 per step, so from 0
			// it reaches 255 in about 51 steps; zero or less crosses the whole range in one step.
			if (_duree > 0)
				m_sprEftFadeInc = 255.0f / _duree;
			else
				m_sprEftFadeInc = 255.0f;
			m_sprEftFadeAlphaMax = 255;
			m_sprEftFadeAlphaCur = m_sprRGBA.A;
			m_sprEftFadeTimerStart = _startTimer;
		}
		public void Ark_SprSetEffectFadeIn(int _duree, int _startTimer, int _alphaMax)
		{
			// As above but rising to _alphaMax; 128 over 32 steps gives an increment of 4.
			if (_duree > 0)
				m_sprEftFadeInc = (float)_alphaMax / _duree;
			else
				m_sprEftFadeInc = _alphaMax;
			m_sprEftFadeAlphaMax = _alphaMax;
			m_sprEftFadeAlphaCur = m_sprRGBA.A;
			m_sprEftFadeTimerStart = _startTimer;
		}
		public void Ark_SprSetEffectFadeOut(int _duree, int _startTimer)
		{
			// Falls by 255 over _duree steps from the current alpha; the stored maximum is
			// unchanged.
			if (_duree > 0)
				m_sprEftFadeInc = -255.0f / _duree;
			else
				m_sprEftFadeInc = -255.0f;
			m_sprEftFadeAlphaCur = m_sprRGBA.A;
			m_sprEftFadeTimerStart = _startTimer;
		}

		public void Ark_SprSetEffectScroll(float _incX, float _incY)
		{
			// Offsets restart at 0; increments are texels per processing step added to the source
			// rectangle.
			m_sprEftScrollXInc = _incX;
			m_sprEftScrollYInc = _incY;
			m_sprEftScrollXCur = 0;
			m_sprEftScrollYCur = 0;
		}

		public void Ark_SprSetEffectMoveSin(float _freq, float _ampX, float _ampY)
		{
			m_sprEftMoveSinTimer = 0;
			// _freq is the number of steps per full sine period: with 60 the timer gains 6 degrees
			// a step and the offset reaches its amplitude after 15 steps.
			m_sprEftMoveSinTimerInc = 360.0f / _freq;
			m_sprEftMoveSinTimerMax = -1;
			m_sprEftMoveSinAmpX = _ampX;
			m_sprEftMoveSinAmpY = _ampY;
			m_sprEftMoveSinDecX = 0;
			m_sprEftMoveSinDecY = 0;
		}
		public void Ark_SprSetEffectMoveSin(float _freq, float _ampX, float _ampY, float _duree)
		{
			m_sprEftMoveSinTimer = 0;
			m_sprEftMoveSinTimerInc = 360.0f / _freq;
			// The stop point equals _duree steps of increment, so freq 60 and duree 30 stop at 180
			// degrees, after half a period.
			m_sprEftMoveSinTimerMax = m_sprEftMoveSinTimerInc * _duree;
			m_sprEftMoveSinAmpX = _ampX;
			m_sprEftMoveSinAmpY = _ampY;
			m_sprEftMoveSinDecX = 0;
			m_sprEftMoveSinDecY = 0;
		}

		public void Ark_SprSetEffectFlip(float _duree, float _scaleXMin, float _scaleXMax, float _scaleYMin, float _scaleYMax, bool _startMilieu)
		{
			// Starting at 90 begins at the minimum scale and returns to the maximum; starting at 0
			// goes from max to min and back.
			if (_startMilieu)
			{
				//debut de l'effet au millieu, retour à t=90° pour avoir l'image a peu pres a plat 
				m_sprEftFlipTimer = 90;

			}
			else
			{
				//départ en t=0° (au debut)
				m_sprEftFlipTimer = 0;

			}

			// The timer covers 180 degrees over _duree steps; zero or less finishes in one step.
			if (_duree > 0.0f)
				m_sprEftFlipTimerInc = 180.0f / _duree;
			else
				m_sprEftFlipTimerInc = 180.0f;
			m_sprEftFlipScaleX = 0;
			m_sprEftFlipScaleY = 0;
			m_sprEftFlipScaleXMin = _scaleXMin;
			m_sprEftFlipScaleXMax = _scaleXMax;
			m_sprEftFlipScaleYMin = _scaleYMin;
			m_sprEftFlipScaleYMax = _scaleYMax;
		}

		public void Ark_SprSetEffectBounce(float _freq, float _ampScale, float _nbCycles)
		{
			m_sprEftBounceTimer = 0;
			// With a cycle count the increment is scaled so the whole run lasts about _freq steps:
			// freq 30 and 2 cycles give 24 degrees a step up to a limit of 720. With -1, each
			// cycle lasts _freq steps and the bounce never ends.
			if (_nbCycles != -1)
			{
				m_sprEftBounceTimerInc = (360.0f / _freq) * _nbCycles;
				m_sprEftBounceTimerLimit = 360.0f * _nbCycles;
			}
			else
			{
				m_sprEftBounceTimerInc = 360.0f / _freq;
				m_sprEftBounceTimerLimit = -1;
			}
			m_sprEftBounceAmpScale = _ampScale;
			m_sprEftBounceDecScale = 0;
		}
		public void Ark_SprSetEffectBounce(float _freq, float _ampScale, float _startCycle, float _stopCycle)
		{
			// Runs only part of the cycle range, again over about _freq steps: start 0.5, stop 1
			// and freq 10 begin at 180 degrees and add 18 a step up to 360, the half where the
			// sine is negative and the sprite shrinks.
			m_sprEftBounceTimer = _startCycle * 360.0f;
			m_sprEftBounceTimerInc = 360.0f / _freq * (_stopCycle - _startCycle);
			m_sprEftBounceTimerLimit = 360.0f * _stopCycle;
			m_sprEftBounceAmpScale = _ampScale;
			m_sprEftBounceDecScale = 0;
		}
		/// <summary>
		/// Zeroes only the scale offset; the on flag and the timer stay, so if the effect is still
		/// on, the next processing step sets the offset again.
		/// </summary>
		public void Ark_SprResetEffectBounce()
		{
			//arret de l'effet
			m_sprEftBounceDecScale = 0;
		}

		public void Ark_SprAnimPlay()
		{
			// With speed 3 the frame advances on every third call; past m_sprFrmStop it jumps to
			// m_sprFrmLoop, not the start frame, so a loop frame after the start plays the earlier
			// frames only once.
			m_sprAnmSpeedCur++;
			if (m_sprAnmSpeedCur >= m_sprAnmSpeed)
			{
				m_sprAnmSpeedCur = 0;
				m_sprFrmCur++;

				if (m_sprFrmCur > m_sprFrmStop)
				{
					m_sprFrmCur = m_sprFrmLoop;
				}
			}
		}

		public void Ark_SprProcessEffect()
		{
			// The timer wraps at 180, and alpha follows min + sin(t) * (max - min).
			if (m_sprEftAlphaOn)
			{
				m_sprEftAlphaTimer += m_sprEftAlphaInc;
				if (m_sprEftAlphaTimer > 180.0f)
					m_sprEftAlphaTimer -= 180.0f;

				m_sprEftAlphaCur = (float)Math.Sin(MathHelper.ToRadians(m_sprEftAlphaTimer)) * (m_sprEftAlphaMax - m_sprEftAlphaMin) + m_sprEftAlphaMin;
				m_sprRGBA.A = (byte)m_sprEftAlphaCur;
			}
			else if (m_sprEftFadeOn)
			{
				m_sprRGBA.A = (byte)m_sprEftFadeAlphaCur;
			}
			// The fade writes alpha after the pulse, so the fade wins while both are on. Its start
			// timer counts down first; after that alpha moves by the increment and is clamped at
			// the maximum or at 0, where the fade turns itself off.
			if (m_sprEftFadeOn)
			{
				if (m_sprEftFadeTimerStart == 0)
				{
					m_sprEftFadeAlphaCur += m_sprEftFadeInc;
					if ((m_sprEftFadeInc > 0) && (m_sprEftFadeAlphaCur > m_sprEftFadeAlphaMax))
					{
						m_sprEftFadeAlphaCur = m_sprEftFadeAlphaMax;
						m_sprEftFadeInc = 0;
						m_sprEftFadeOn = false;
					}
					else if ((m_sprEftFadeInc < 0) && (m_sprEftFadeAlphaCur < 0))
					{
						m_sprEftFadeAlphaCur = 0;
						m_sprEftFadeInc = 0;
						m_sprEftFadeOn = false;
					}
				}
				else m_sprEftFadeTimerStart--;
				m_sprRGBA.A = (byte)m_sprEftFadeAlphaCur;
			}

			if (m_sprEftScrollOn)
			{
				m_sprEftScrollXCur += m_sprEftScrollXInc;
				// Offsets wrap by the texture size once they pass it; the wrap sampler repeats the
				// texture across the edge.
				if (m_sprEftScrollXCur > m_texWidth)
					m_sprEftScrollXCur -= m_texWidth;
				m_sprEftScrollYCur += m_sprEftScrollYInc;
				if (m_sprEftScrollYCur > m_texHeight)
					m_sprEftScrollYCur -= m_texHeight;
			}

			if (m_sprEftMoveSinOn)
			{
				m_sprEftMoveSinTimer += m_sprEftMoveSinTimerInc;
				// Without a stop point the timer wraps at 360; with one it keeps growing to the
				// stop, where both offsets return to 0 and the effect turns off.
				if ((m_sprEftMoveSinTimer > 360.0f) && (m_sprEftMoveSinTimerMax == -1))
					m_sprEftMoveSinTimer = m_sprEftMoveSinTimer - 360.0f;

				m_sprEftMoveSinDecX = (float)Math.Sin(MathHelper.ToRadians(m_sprEftMoveSinTimer)) * m_sprEftMoveSinAmpX;
				m_sprEftMoveSinDecY = (float)Math.Sin(MathHelper.ToRadians(m_sprEftMoveSinTimer)) * m_sprEftMoveSinAmpY;
				
				if ((m_sprEftMoveSinTimerMax > -1) && (m_sprEftMoveSinTimer >= m_sprEftMoveSinTimerMax))
				{
					m_sprEftMoveSinDecX = m_sprEftMoveSinDecY = 0;
					m_sprEftMoveSinOn = false;
				}
			}

			if (m_sprEftFlipOn)
			{
				// Scale follows max - sin(t) * (max - min): max at 0, min at 90, about max again
				// at 180. With min -1 and max 1 the sprite shrinks through zero to its mirror
				// image and back. Ark_SprDisplay reads these scales only while the flag is set.
				m_sprEftFlipTimer += m_sprEftFlipTimerInc;
				if (m_sprEftFlipTimer > 180.0f)
				{
					m_sprEftFlipOn = false;
				}
				m_sprEftFlipScaleX = (float)-Math.Sin(MathHelper.ToRadians(m_sprEftFlipTimer)) * (m_sprEftFlipScaleXMax - m_sprEftFlipScaleXMin) + m_sprEftFlipScaleXMax;
				m_sprEftFlipScaleY = (float)-Math.Sin(MathHelper.ToRadians(m_sprEftFlipTimer)) * (m_sprEftFlipScaleYMax - m_sprEftFlipScaleYMin) + m_sprEftFlipScaleYMax;
			}

			if (m_sprEftBounceOn)
			{
				// With a limit the bounce stops once the timer passes it and the offset returns to
				// 0; without one the timer wraps at 360.
				m_sprEftBounceTimer += m_sprEftBounceTimerInc;
				if (m_sprEftBounceTimerLimit != -1)
				{
					if (m_sprEftBounceTimer > m_sprEftBounceTimerLimit)
					{
						//arret de l'effet
						m_sprEftBounceOn = false;
						m_sprEftBounceDecScale = 0;
						return;
					}
					//les bounce vont du scale le plus grand au plus petit
					m_sprEftBounceDecScale = (float)Math.Sin(MathHelper.ToRadians(m_sprEftBounceTimer)) * m_sprEftBounceAmpScale;
				}
				else
				{
					if (m_sprEftBounceTimer > 360.0f)
						m_sprEftBounceTimer -= 360.0f;

					//les bounce vont du scale le plus grand au plus petit
					m_sprEftBounceDecScale = (float)Math.Sin(MathHelper.ToRadians(m_sprEftBounceTimer)) * m_sprEftBounceAmpScale;
				}
			}
		}

		public void Ark_SprDisplayToZSort()
		{
			// Hands the sprite to CLASS_ZSORT.Ark_ZSortAdd instead of drawing it now.
			CLASS_ZSORT.Ark_ZSortAdd(this);
		}

		public void Ark_SprDisplay()
		{
			// Animation and effects advance once per display call, so the rate of display calls
			// sets their speed.
			if ((m_sprFlg & FLG_GPH.AUTOPLAY) != 0 && !m_sprAnmAutoplayStopAll)
				Ark_SprAnimPlay();

			if ((m_sprFlg & FLG_GPH.AUTOEFFECT) != 0 && !m_sprEftStopAll)
				Ark_SprProcessEffect();

			Vector2 vectPos = new Vector2();
			Vector2 vectOrigin = new Vector2();
			Vector2 vectScale = new Vector2();
			Rectangle sourceRect = new Rectangle();
			SpriteEffects spriteEffect = 0;
			bool modPassNew = false;

			// The sine offset is added before the camera transform, so the camera moves it along
			// with the sprite.
			vectPos.X = m_sprX + m_sprEftMoveSinDecX;
			vectPos.Y = m_sprY + m_sprEftMoveSinDecY;

			if (m_sprCameraOn)
				vectPos = Vector2.Transform(vectPos, m_sprCamera);

			//gestion effet flip
			if (m_sprEftFlipOn)
			{
				//prise en compte du scale courant des 2 ecchelles
				vectScale.X = m_sprEftFlipScaleX;
				vectScale.Y = m_sprEftFlipScaleY;
			}
			else
			{
				//prise en compte du scale courant des 2 echelles
				vectScale.X = m_sprScaleX + m_sprEftBounceDecScale;
				vectScale.Y = m_sprScaleY + m_sprEftBounceDecScale;
			}

			// While the flip runs, its scale replaces both the set scale and the bounce offset;
			// the camera then multiplies the result by M11.
			if (m_sprCameraOn)
			{
				vectScale *= m_sprCamera.M11;
			}
			if (m_sprClamp)
			{
				// The draw is skipped when the position lies more than one scaled frame beyond a
				// view edge; the test uses the position only, not the origin or rotation.
				if ((vectPos.X < (-m_sprFrmWidth * vectScale.X)) || (vectPos.X > (CLASS_SCREEN.VIEW_WIDTH + (m_sprFrmWidth * vectScale.X))) ||
					(vectPos.Y < (-m_sprFrmHeight * vectScale.Y)) || (vectPos.Y > (CLASS_SCREEN.VIEW_HEIGHT + (m_sprFrmHeight * vectScale.Y))))
					return;
			}

			//recuperation des flags d'affichage
			if ((m_sprFlg & FLG_GPH.FLIPH) != 0)
				spriteEffect |= SpriteEffects.FlipHorizontally;
			if ((m_sprFlg & FLG_GPH.FLIPV) != 0)
				spriteEffect |= SpriteEffects.FlipVertically;
			//recup du decalage X et Y de la frm (pour le cas ou la grh est sur plusieurs lignes)
			sourceRect.X = (int)((m_sprFrmCur * m_sprFrmWidth) + m_sprEftScrollXCur + m_sprFrmDecX);
			sourceRect.Y = (int)(m_sprEftScrollYCur + m_sprFrmDecY);
			sourceRect.Width = m_sprFrmWidth;
			sourceRect.Height = m_sprFrmHeight;

			//gestion des grh sur plusieurs ligne
			while (sourceRect.X >= m_texWidth)
			{
				sourceRect.X -= m_texWidth;
				sourceRect.Y += m_sprFrmHeight;
			}

			vectOrigin.X = m_sprOriginX;
			vectOrigin.Y = m_sprOriginY;

			// The first display begins the batch; later ones end it and begin again only when
			// additive, wrap or mirror differs from the recorded state. The batch stays open after
			// Draw.
			if (m_gphDspFirst)
			{
				m_gphDspFirst = false;
				modPassNew = true;
			}
			else
			{
				//new mode pass si changement additive ou wrap
				if ((m_sprAdditive != m_gphDspLastAdditive) ||
					(((m_sprEftScrollOn || m_sprTexRepeat) != m_gphDspLastWrap)) ||
					(m_sprTexMirror != m_gphDspLastMirror))
				{
					m_spriteBatch.End();
					modPassNew = true;
				}
			}

			// The blend and sampler states are whole objects handed to Begin, so they are chosen
			// first; every sampler below magnifies with point filtering.
			if (modPassNew)
			{
				BlendState blend;
				SamplerState sampler;
				if (m_sprAdditive)
				{
					m_gphDspLastAdditive = true;

					blend = BlendState.Additive;
				}
				else
				{
					m_gphDspLastAdditive = false;

					blend = BlendState.NonPremultiplied;
				}
				// Wrap takes precedence over mirror, and clamp applies when neither is wanted.
				if (m_sprEftScrollOn || m_sprTexRepeat)
				{
					m_gphDspLastWrap = true;
					m_gphDspLastMirror = false;
					sampler = SAMPLER_WRAP;
				}
				else if (m_sprTexMirror)
				{
					m_gphDspLastWrap = false;
					m_gphDspLastMirror = true;
					sampler = SAMPLER_MIRROR;
				}
				else
				{
					m_gphDspLastWrap = false;
					m_gphDspLastMirror = false;
					sampler = SAMPLER_CLAMP;
				}
				// Deferred mode draws in call order, so the layer depth given to Draw does not
				// reorder sprites within a batch.
				m_spriteBatch.Begin(SpriteSortMode.Deferred, blend, sampler);

			}

			// Rotation and depth come from the stored display values: radians, and depth from 0 to
			// 1.
			m_spriteBatch.Draw(m_texture, vectPos, sourceRect, m_sprRGBA, m_sprRotationDisplay, vectOrigin, vectScale, spriteEffect, m_sprZDisplay);
		}

		/// <summary>
		/// Each override maps a CLASS_GPH member onto this sprite's field or property, so code
		/// holding a CLASS_GPH reads and writes the same values; z, rotation and color go through
		/// the converting properties above.
		/// </summary>
		public override float m_gphX
		{
			get
			{
				return(m_sprX);
			}
			set
			{
				m_sprX=value;
			}
		}
		public override float m_gphY
		{
			get
			{
				return(m_sprY);
			}
			set
			{
				m_sprY=value;
			}
		}
		public override float m_gphZ
		{
			get
			{
				return(m_sprZ);
			}
			set
			{
				m_sprZ=value;
			}
		}
		public override float m_gphScaleX
		{
			get
			{
				return(m_sprScaleX);
			}
			set
			{
				m_sprScaleX=value;
			}
		}
		public override float m_gphScaleY
		{
			get
			{
				return(m_sprScaleY);
			}
			set
			{
				m_sprScaleY=value;
			}
		}
		public override float m_gphRotation
		{
			get
			{
				return(m_sprRotation);
			}
			set
			{
				m_sprRotation=value;
			}
		}
		public override FLG_GPH m_gphFlg
		{
			get
			{
				return(m_sprFlg);
			}
			set
			{
				m_sprFlg=value;
			}
		}
		public override uint m_gphRGBAHexa
		{
			get
			{
				return(m_sprRGBAHexa);
			}
			set
			{
				m_sprRGBAHexa=value;
			}
		}
		public override int m_gphFrmCur
		{
			get
			{
				return(m_sprFrmCur);
			}
			set
			{
				m_sprFrmCur=value;
			}
		}
		public override int m_gphFrmNb
		{
			get
			{
				return(m_sprFrmNb);
			}
			set
			{
				m_sprFrmNb=value;
			}
		}
		public override float m_gphVectX
		{
			get
			{
				return(m_sprVectX);
			}
			set
			{
				m_sprVectX=value;
			}
		}
		public override float m_gphVectY
		{
			get
			{
				return(m_sprVectY);
			}
			set
			{
				m_sprVectY=value;
			}
		}
		public override float m_gphSpeed
		{
			get
			{
				return(m_sprSpeed);
			}
			set
			{
				m_sprSpeed=value;
			}
		}

		/// <summary>
		/// The clone shares texture, content manager and batch with this sprite.
		/// </summary>
		public override CLASS_GPH Ark_GphClone()
		{
			return new CLASS_SPR(this);
		}
		public override void Ark_GphSetAdditive(bool _additive)
		{
			Ark_SprSetAdditive(_additive);
		}
		public override void Ark_GphDisplay()
		{
			Ark_SprDisplay();
		}
	}
}
