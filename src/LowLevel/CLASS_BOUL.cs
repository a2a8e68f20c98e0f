using System;
using Microsoft.Xna.Framework;

namespace LowLevel{

        internal class CLASS_BOUL{
        //Gere le fonctionnement des boulettes (par particule)

	//une bolulette par particule

	//---------------
	//Flags globaux du generateur
	//---------------
	private const uint          GLOB_SPEED                                          = 1;
	/// <summary>
	/// When set in m_genGlobalFlag, each of these makes the matching per-frame step scale by
	/// m_genGlobSpeed.
	/// </summary>
	private const uint          GLOB_SCALE_SPEED                                    = 2;
	private const uint          GLOB_ALPHA_SPEED                                    = 4;
	private const uint          GLOB_ANM_SPEED                                      = 8;
	private const uint          GLOB_ROT_SPEED                                      = 16;
	private const uint          GLOB_PRG_TRJ                                        = 64;
	private const uint          GLOB_GRAV_SPEED                                     = 128;
	private const uint          GLOB_CYC_SPEED                                      = 256;
	private const uint          GLOB_LIFE_SPEED                                     = 512;

	//---------------
	//Flags de la boulette
	//---------------
	private const uint          BOUL_FLG_ORIENTMOVE                                 = 2048;
	private const uint          BOUL_FLG_IT                                         = 16777216;
	private const uint          BOUL_FLG_NO_TRJ_RND                                 = 67108864;

	//---------------
	//Boulette
	//---------------
	private float               m_boulLife                                      	;	//durée de vie de la boulette
	private float               m_boulScaleIn					;	//gestion du defilement
	private float               m_boulScaleOut					;
	private float               m_boulFadeIn					;
	private float               m_boulFadeOut					;
	private short               m_boulFrmStart					;
	private short               m_boulFrmStop					;
	private short               m_boulFrmLoop					;
	private short               m_boulFrmCur					;
	private float                m_boulAnmSpeed					;
	private float                m_boulAnmSpeedCur				;
	private uint		   m_boulFlg					; 
	private short		   m_boulRecInterTimerCur				;
	private short		   m_boulRecInterNbCur					;
	private short		   m_boulCycFreq					;
	private float		   m_boulCycFreqCur					;
	private short		   m_boulCycNb						;
	private ushort		   m_boulCycMask					;

	private float		   m_boulTrjAmpCur					;
	private float		   m_boulTrjFreqHCur					;
	private float		   m_boulTrjFreqVCur					;
	
	private int		   m_boulUserInt					;
	private int		   m_boulUserEd						;
	
	
	public CLASS_GPH	   m_boulGph						;
	
	private CLASS_GEN	   m_boulGen						;
	
	private short		   m_boulIdx						;
	
	
	/// <summary>
	/// Shared by all particles. When the matching bit of m_genRndMaskOnce is set, creation uses
	/// these values instead of drawing new ones. The bits are: 1 life, 2 X, 4 Y, 8 angle, 16 speed,
	/// 32 scale, 64 alpha, 128 frame.
	/// </summary>
	public static short       m_boulRndBoulLifeCur                                  ;
	public static float	   m_boulRndCoordXCur					;
	public static float	   m_boulRndCoordYCur					;
	public static float       m_boulRndAlphaCur						;	
	public static float 	  m_boulRndScaleCur					;
	public static short	   m_boulRndFrameCur					;
	public static float 	   m_boulRndAngleCur					;
	public static float	   m_boulRndSpeedCur					;

	//---------------

	public CLASS_BOUL(CLASS_GEN _generator, CLASS_GPH _graph, int _callback)
	{
		m_boulIdx=-1;
		
		m_boulLife=0;
		
		m_boulScaleIn=0;
		m_boulScaleOut=0;
		m_boulFadeIn=0;
		m_boulFadeOut=0;

		m_boulFrmStart=0;
		m_boulFrmStop=0;
		m_boulFrmLoop=0;
		m_boulFrmCur=0;
		
		m_boulAnmSpeed=0;
		m_boulAnmSpeedCur=0;
		
		m_boulFlg=0;
		
		m_boulRecInterTimerCur=0;
		m_boulRecInterNbCur=0;
		
		m_boulCycFreq=0;
		m_boulCycFreqCur=0;
		m_boulCycNb=0;
		m_boulCycMask=0;

		//nouvelle courbe trj
		m_boulTrjAmpCur=0;
		m_boulTrjFreqHCur=0;
		m_boulTrjFreqVCur=0;

		//user
		m_boulUserEd=0;
		m_boulUserInt=0;


		//Ici on fait un clone de l'élement graphique (FNT ou BMP)
		m_boulGph=_graph.Ark_GphClone();
		
		//On donne des valeurs initiales aux attributs de l'élement graphique
		m_boulGph.m_gphX=0;
		m_boulGph.m_gphY=0;
		
		m_boulGph.m_gphScaleX=1;
		m_boulGph.m_gphScaleY=1;
		
		m_boulGph.m_gphRGBAHexa=0xFFFFFFFF;
		
		m_boulGph.m_gphFrmCur=0;
		
		m_boulGph.m_gphVectX=0;
		m_boulGph.m_gphVectY=0;
		
		m_boulGph.m_gphSpeed=0;
		
		m_boulLife=0;	//considered as dead


		//On copie les valeurs de la balise _generator
		m_boulFrmStart         = _generator.m_genFrmStart;
		m_boulFrmStop          = _generator.m_genFrmStop;
		m_boulFrmLoop          = _generator.m_genFrmLoop;
		m_boulFrmCur           = _generator.m_genFrmCur;
		
		m_boulAnmSpeed         = (short) _generator.m_genAnmSpeed;
		m_boulAnmSpeedCur      = (short) _generator.m_genAnmSpeedCur;
		
		//Particularity : Seul les attributs commençant par _gen de toute les balises sont copié dans ceux correspondant dans l'objet CLASS_BOUL lors de la création du generateur
		m_boulScaleIn		= 0;
		m_boulFadeIn		= 0;
		m_boulGph.m_gphSpeed	= 0;
		m_boulGph.m_gphScaleX	= _generator.m_genScaleXMin;
		m_boulGph.m_gphScaleY	= _generator.m_genScaleYMin;
		m_boulGph.m_gphRGBAHexa	= (uint) (0xFFFFFFFF + _generator.m_genAlphaMin);
		m_boulGph.m_gphFrmCur	= _generator.m_genFrmCur;
		m_boulGph.m_gphVectX	= 0;
		m_boulGph.m_gphVectY	= 0;
		m_boulGph.m_gphX	= 0;
		m_boulGph.m_gphY	= 0;

		//Make sure that the GPHAUTOPLAY bit is not there
		if ((m_boulGph.m_gphFlg & FLG_GPH.AUTOPLAY) != 0)
			m_boulGph.m_gphFlg -= FLG_GPH.AUTOPLAY;
	}

	public short Ark_BoulCreate(CLASS_GEN _generateur, float _coordX, float _coordY, float _angle, short _idx, short _numBoulCreate)
	{
		float angle = _angle;
		float tempAngle;
		short rndFrameOffset;
		float alpha;
		float rndScale;
		float scale;
		float radians;

		//On calcule le nombre de frame à jouer
		short framesToPlay = (short) (_generateur.m_genFrmStop - _generateur.m_genFrmStart);			
		
		//Si le nombre est inférieur à 0 (dans le cas où on ne définit pas de plage de frame, on prend le nombre total de frame), alors le nombre de frames à jouer prend la valeur du nombre de frame total
		if (framesToPlay < 0)
			framesToPlay = (short)m_boulGph.m_gphFrmNb;
		short callbackResult = 0;
		
		//Pendant le lancement de la boulette on appele un callBack
		if(_generateur.m_genCallback != null)
			callbackResult = _generateur.m_genCallback(_generateur,this,-1,_idx, EVENT_CB_GEN.CREATE);

		//Si le callBack renvoit -1 c'est que la boulette ne peut pas être créer, on quitte donc la méthode
		if (callbackResult == -1)
			return(-1);
		
		
		m_boulGen = _generateur;

		m_boulIdx=_idx;
		
		//La durée de vie de la boulette est déterminée soit alléatoirement si m_genRndMaskOnce est différent de 1, soit avec la valeur retenue sinon				
		if ((_generateur.m_genRndMaskOnce & 1) != 0)
			m_boulLife = m_boulGen.m_genBoulLife + m_boulRndBoulLifeCur;
		else
			m_boulLife = m_boulGen.m_genBoulLife +(int)(_generateur.m_genRndBoulLife * CLASS_TOOLS.m_random.NextDouble());

		
		
		//On copie les valeurs concernant les Frames, l'échelle, la transparence des boulettes dans la classe CLASS_BOUL qui gere chaque boulette
		//Les ScaleXMin,ScaleXMax,AlphaIn... ont été copié dans gphScaleX ScaleOut...
		m_boulScaleIn		= m_boulGen.m_genScaleIn;
		m_boulScaleOut		= m_boulGen.m_genScaleOut;
		m_boulFadeIn		= m_boulGen.m_genFadeIn;
		m_boulFadeOut		= m_boulGen.m_genFadeOut;


		if (_generateur.m_genRndFrame > 0)
		{
			if ((_generateur.m_genRndMaskOnce & 128) != 0)
				rndFrameOffset = m_boulRndFrameCur;
			else
			{
				// rndFrameOffset is an integer from 0 to m_genRndFrame. When a frame range
				// narrower than the strip is animated, it becomes a whole-block offset. Example:
				// 16 frames, start 0, stop 4 gives framesToPlay 4. With m_genRndFrame 3 the
				// offsets are 0, 4, 8 or 12, capped at 16 - 4 = 12.
				rndFrameOffset = (short) ((_generateur.m_genRndFrame + 1) * CLASS_TOOLS.m_random.NextDouble());
			
				if (_generateur.m_genAnmSpeed > -1 && framesToPlay < m_boulGph.m_gphFrmNb)
				{
					rndFrameOffset =(short)(rndFrameOffset * framesToPlay);
					if(rndFrameOffset > (m_boulGph.m_gphFrmNb - framesToPlay))
						rndFrameOffset = (short)(m_boulGph.m_gphFrmNb - framesToPlay);
				}
				else
				{
					if (rndFrameOffset > m_boulGph.m_gphFrmNb)
						rndFrameOffset = (short)m_boulGph.m_gphFrmNb;
				}
			}
			
			if (_generateur.m_genAnmSpeed >= 0)
			{
				if (framesToPlay < m_boulGph.m_gphFrmNb)
				{
					// Start, stop and loop all shift by the same offset, so the animation stays
					// inside the chosen block.
					m_boulFrmStart = (short) (_generateur.m_genFrmStart + rndFrameOffset);
					m_boulFrmStop = (short) (_generateur.m_genFrmStop + rndFrameOffset);
					m_boulFrmLoop = (short) (_generateur.m_genFrmLoop + rndFrameOffset);
				}
				m_boulFrmCur = (short) (_generateur.m_genFrmStart + rndFrameOffset);
			}
			else
			{
				m_boulFrmCur = (short) (_generateur.m_genFrmCur + rndFrameOffset);
			}
		}
		else
		{
			m_boulFrmStart = m_boulGen.m_genFrmStart;
			m_boulFrmStop = m_boulGen.m_genFrmStop;
			m_boulFrmLoop = m_boulGen.m_genFrmLoop;
			if (_generateur.m_genAnmSpeed >= 0)
			{
				m_boulFrmCur = _generateur.m_genFrmStart;
			}
			else
			{
				m_boulFrmCur = _generateur.m_genFrmCur;
			}
		}
		
		
		//On vérifie que le numéro de l'image est correcte, sinon on met celle ci aux limites acceptées
		if (m_boulFrmCur < 0)
			m_boulFrmCur = 0;
		
		// Frame indices are clamped into the strip. Start and stop are not clamped here.
		if (m_boulFrmCur >= m_boulGph.m_gphFrmNb)
			m_boulFrmCur = (short) (m_boulGph.m_gphFrmNb - 1);
		
		if (m_boulFrmLoop >= m_boulGph.m_gphFrmNb)
			m_boulFrmLoop = (short) (m_boulGph.m_gphFrmNb - 1);
		
		//On met à l'élément graphique le numéro de frame à jouer
		m_boulGph.m_gphFrmCur = m_boulFrmCur;
		
		//On copie quelques valeurs dans l'instance graphique
		m_boulAnmSpeed      = (short) m_boulGen.m_genAnmSpeed;
		m_boulAnmSpeedCur   = (short) m_boulGen.m_genAnmSpeedCur;
		
		//On copie les flags utiles, ex : ADDITIVE, ORIENTSTART
		m_boulFlg           = (uint) _generateur.m_genFlg;
		
		//On initialise le timer récursif à 1
		m_boulRecInterTimerCur = 1;
		
		//On calcule la vitesse de l'instance dans la direction voulue en fonction de la vitesse minimale, de la random speed, et de l'inc speed
		if ((_generateur.m_genSpeedInc >= 0))
		{
			if ((_generateur.m_genRndMaskOnce & 16) != 0)
				m_boulGph.m_gphSpeed = _generateur.m_genSpeedMin + m_boulRndSpeedCur;
			else
				m_boulGph.m_gphSpeed = (float) (_generateur.m_genSpeedMin + (_generateur.m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble()));
		}
		else
		{
			if ((_generateur.m_genRndMaskOnce & 16) != 0)
				m_boulGph.m_gphSpeed = (float) (_generateur.m_genSpeedMax + m_boulRndSpeedCur);
			else
				m_boulGph.m_gphSpeed = (float) (_generateur.m_genSpeedMax + (_generateur.m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble()));
		}
		
		//On calcule maintenant la transparence:
		m_boulGph.m_gphRGBAHexa &= 0xFFFFFF00;
		
		// Start alpha is min(AlphaMin + FadeIn, AlphaMax) plus a random part, capped at 1, then
		// stored in the low byte. Example: 0.2 + 0.1 capped to 0.25, plus 0.5, gives 0.75, stored
		// as 191.
		alpha = _generateur.m_genAlphaMin + m_boulFadeIn;
		
		//On voit si la transparence actuel est supérieur à la transparence max accepté, si oui alors on utilise la transparence max
		if (alpha > _generateur.m_genAlphaMax)
			alpha = _generateur.m_genAlphaMax;
		
		if ((_generateur.m_genRndMaskOnce & 64) != 0)
		{
			alpha += m_boulRndAlphaCur;
			if (alpha > 1)
				alpha = 1;
			
			m_boulGph.m_gphRGBAHexa |= (uint) (alpha * 0xFF) & 0xFF;
		}
		else
		{
			alpha += (float)(_generateur.m_genRndAlpha * CLASS_TOOLS.m_random.NextDouble());
			if (alpha > 1)
				alpha = 1;
			
			m_boulGph.m_gphRGBAHexa |= (uint)(alpha * 0xFF) & 0xFF;
		}
		
		//Les scales!:
		//Cas ou la random scale est déterminée au début
		if ((_generateur.m_genRndMaskOnce & 32) != 0)
			rndScale = m_boulRndScaleCur;
		else
			rndScale = (float) (_generateur.m_genRndScale * CLASS_TOOLS.m_random.NextDouble());
		
		
		// The same random scale is added to X and Y, so both axes grow by the same amount.
		scale = _generateur.m_genScaleXMin + _generateur.m_genScaleIn;

		if (scale > _generateur.m_genScaleXMax)
			scale = _generateur.m_genScaleXMax;
		
		m_boulGph.m_gphScaleX = scale + rndScale;

		
		scale = _generateur.m_genScaleYMin + _generateur.m_genScaleIn;
		
		if (scale > _generateur.m_genScaleYMax)
			scale = _generateur.m_genScaleYMax;
		m_boulGph.m_gphScaleY = scale + rndScale;
		
		//les coordonnées d'apparition de la particule
		//Midle chosen rnd instanciated
		if ((_generateur.m_genRndMaskOnce & 2) != 0)
			m_boulGph.m_gphX = _coordX + m_boulRndCoordXCur;
		else
			m_boulGph.m_gphX = _coordX + ((CLASS_TOOLS.m_random.Next(256) -128) * _generateur.m_genRndCoordX) / 256f;
		if ((_generateur.m_genRndMaskOnce & 4) != 0)
			m_boulGph.m_gphY = _coordY + m_boulRndCoordYCur;
		else
			m_boulGph.m_gphY = _coordY + ((CLASS_TOOLS.m_random.Next(256) -128)  * _generateur.m_genRndCoordY) / 256f;
		
		if ((_generateur.m_genRndMaskOnce & 8) != 0)
			tempAngle = m_boulRndAngleCur;
		else
			tempAngle = (float) (_generateur.m_genRndAngle * CLASS_TOOLS.m_random.NextDouble());
		
		// Two motion modes. Without BOUL_FLG_IT, VectX and VectY are a unit direction and speed is
		// kept apart. With BOUL_FLG_IT, VectX is the radius from the generator's coordinates and
		// VectY is an angle in degrees.
		if ((m_boulFlg & BOUL_FLG_IT) == 0)
		{
			//Cas ou on veut que la boulette soit orienté vers une cible
			if (_generateur.m_genGphTarget != null && (_generateur.m_genFlg & FLG_GEN.HOMI_T) != 0)
			{
				//On calcule l'angle entre la cible et la direction dans laquelle on veut lancer la boulette => en radian				
				//On met le résultat dans la variables angle
				angle = (float) Math.Atan2(-(_generateur.m_genGphTarget.m_gphY - m_boulGph.m_gphY), _generateur.m_genGphTarget.m_gphX - m_boulGph.m_gphX);
				
				//On met dans une variable l'angle + un angle random
				radians = (angle % 360) - MathHelper.ToRadians(_generateur.m_genRndAngle / 2f);
				
				//On met dans les vecteur uniquement l'angle
				m_boulGph.m_gphVectX = (float) (Math.Cos(radians));
				m_boulGph.m_gphVectY = (float) (-Math.Sin(radians));
			}
			else
			{
				//Si on a pas de cible, on utilise l'angle passé en paramètre et l'angle random pour le lancement de la boulette
				radians = MathHelper.ToRadians((angle + tempAngle) % 360);
				m_boulGph.m_gphVectX = (float) (Math.Cos(radians));
				m_boulGph.m_gphVectY = (float) (-Math.Sin(radians));
				
			}
		}
		else
		{
			//On modifie le systeme de coordonées du du point d'attache de la particule (votre vaisseau par ex)
			//PARTICULARITEEE : C'est la vitesse (le premier paramètre de vect) qui varie
			m_boulGph.m_gphVectX = (float)(m_boulGen.m_genIterStart * m_boulGph.m_gphSpeed);
			m_boulGph.m_gphVectY = angle + tempAngle;
		}



		// Cycling is on only when mask, frequency and count are all set. A negative count is never
		// decremented, so it repeats for the whole life.
		if (m_boulGen.m_genCycMask > 0 && m_boulGen.m_genCycFreq > 0 && m_boulGen.m_genCycNb != 0)
		{
			m_boulCycFreq = m_boulGen.m_genCycFreq;
			m_boulCycFreqCur = m_boulGen.m_genCycFreq;
			m_boulCycNb = m_boulGen.m_genCycNb;
			m_boulCycMask = m_boulGen.m_genCycMask;
		}
		else
		{
			m_boulCycFreq = 0;
			m_boulCycFreqCur = 0;
			m_boulCycNb = 0;
			m_boulCycMask = 0;
		}
		
		
		//NOUVEAU TRJ
		m_boulTrjAmpCur = 0;
		
		// Random starting phases keep particles of one burst from waving in step.
		if ((m_boulFlg & BOUL_FLG_NO_TRJ_RND) == 0)
		{
			m_boulTrjFreqHCur = (float) (m_boulGen.m_genGlobVariAmpH * CLASS_TOOLS.m_random.NextDouble());
			m_boulTrjFreqVCur = (float) (m_boulGen.m_genGlobVariAmpV * CLASS_TOOLS.m_random.NextDouble());
		}
		else
		{
			m_boulTrjFreqHCur = 0;
			m_boulTrjFreqVCur = 0;
		}

		//Rotation
		if ((_generateur.m_genFlg & FLG_GEN.ORIENTSTART) != 0)
			m_boulGph.m_gphRotation = (angle + tempAngle) % 360;
		else
			m_boulGph.m_gphRotation = 0;

		// A negative ZNear is treated as depth 0.
		if (_generateur.m_genZNear >= 0)
			m_boulGph.m_gphZ = _generateur.m_genZNear;
		else
			m_boulGph.m_gphZ = 0;

		//Blend mode
		if ((_generateur.m_genFlg & FLG_GEN.ADDITIVE) != 0)
			m_boulGph.Ark_GphSetAdditive(true);
		else
			m_boulGph.Ark_GphSetAdditive(false);
		
		//Changement du texte
		if (_generateur.m_genText != null)
			((CLASS_FNT) m_boulGph).m_fntText = _generateur.m_genText;
		
		//On déplace la particule en fonction de l'itération
		if ((m_boulFlg & BOUL_FLG_IT) == 0)
		{
			 // Moves the particle IterStart steps along its path, so it appears as if it had
			 // already been travelling.
			 m_boulGph.m_gphX += (float) (m_boulGen.m_genIterStart * m_boulGph.m_gphSpeed * m_boulGph.m_gphVectX);
			 m_boulGph.m_gphY += (float) (m_boulGen.m_genIterStart * m_boulGph.m_gphSpeed * m_boulGph.m_gphVectY);
		}
		
		//On lance la particule secondaire
		if ((_generateur.m_genFlg & FLG_GEN.RECONCE) != 0)
		{
			// With RECONCE, only the first particle of a batch (_numBoulCreate 0) starts the birth
			// sub-emitter.
			if (_generateur.m_genRecStartIdx >= 0 && _numBoulCreate == 0)
			{
				CLASS_PARTICULE.Ark_PartStartRecursif(_generateur,_generateur.m_genRecStart,this,
				                                      _generateur.m_genRecStartMask,angle);
			}
		}
		else
		{
			if (_generateur.m_genRecStartIdx >= 0)
			{
				CLASS_PARTICULE.Ark_PartStartRecursif(_generateur,_generateur.m_genRecStart,this,
				                                      _generateur.m_genRecStartMask,angle);
			}
		}
		
		// Seeds the restore point read at the top of Ark_BoulProcess. It must come after every
		// spawn-time move.
		m_boulGph.m_gphOldX = m_boulGph.m_gphX;
		m_boulGph.m_gphOldY = m_boulGph.m_gphY;


		//si ya une recurrence sur _generator
		if (_generateur.m_genRecInterIdx >= 0)
			m_boulRecInterNbCur = _generateur.m_genRecInterNb;

		return(0);
	}

	/// <summary>
	/// Frees the slot: life 0 makes Ark_BoulIsFree true. It also keeps the emitter's
	/// m_genBoulCurMin at or below the lowest freed index.
	/// </summary>
	public void Ark_BoulEnd()
	{
		//replacement de la boulette hors ecran puis arret
		m_boulGph.m_gphX = -100;
		m_boulGph.m_gphY = 0;
		m_boulLife = 0;
		if (m_boulGen.m_genRef.m_genBoulCurMin > m_boulIdx)
			m_boulGen.m_genRef.m_genBoulCurMin = m_boulIdx;
	}

	
	/// <summary>
	/// Free means life is zero or negative, so a particle that was never started counts as free.
	/// </summary>
	public bool Ark_BoulIsFree()
	{
		//boulette visible ou plus ?
		if(m_boulLife <= 0)	   return true;
		else		           return false;
	}

	public bool Ark_BoulIsDisplayable()
	{
		return (true);
	}

	/// <summary>
	/// Adds _inc and advances one frame once the total exceeds m_boulAnmSpeed. Example: speed 2
	/// with _inc 1 advances every third call. A stop outside the strip wraps at the full frame
	/// count, back to m_boulFrmLoop.
	/// </summary>
	public void Ark_BoulPlayAnim(float _inc)
	{
		//fin de frame ?
		m_boulAnmSpeedCur += _inc;
		if(m_boulAnmSpeedCur > m_boulAnmSpeed)
		{
			float frameEnd;
			//remise a zero
			m_boulAnmSpeedCur = 0;

			//passage a la frame suivante
			if( m_boulFrmStop < 0 || m_boulFrmStop >= m_boulGph.m_gphFrmNb )
				frameEnd = m_boulGph.m_gphFrmNb;
			else
				frameEnd = m_boulFrmStop;
	
			if( ++m_boulFrmCur >= frameEnd)
				m_boulFrmCur = m_boulFrmLoop ;
		}
		
		//affectation du N° de frame a faire jouer
		m_boulGph.m_gphFrmCur = m_boulFrmCur;
	}






	public void Ark_BoulProcess()
	{
		if(m_boulLife > 0)
		{
			//on restitue les anciennes coordonées
			m_boulGph.m_gphX = m_boulGph.m_gphOldX;
			m_boulGph.m_gphY = m_boulGph.m_gphOldY;
		
			//dans le cas ou on a CYC
			float angle;
			angle=m_boulGen.m_genAngCur;
			float waveRadians;
			
			//Pas mal de chose vont se passer ici
			if (m_boulCycFreq > 0)
			{
				if ((m_boulGen.m_genGlobalFlag & GLOB_CYC_SPEED) != 0)
					m_boulCycFreqCur = m_boulCycFreqCur - m_boulGen.m_genGlobSpeed;
				else
					m_boulCycFreqCur--;

				if (m_boulCycFreqCur <= 0)
				{
					if (m_boulCycNb > 0)
						m_boulCycNb--;
					if (m_boulCycNb != 0)
						m_boulCycFreqCur = m_boulCycFreq;
					else
						m_boulCycFreq = 0;
					
					//cas speed
					if((m_boulCycMask & 1) != 0 )
					{
						// This writes the shared static, so every particle of every generator that
						// reads m_boulRndSpeedCur sees the new value.
						if ((m_boulGen.m_genRndMaskOnce & 16) == 0)//on ne refait que speed aléatoire car on a déja effectué certains tirages au sors du sort !
							m_boulRndSpeedCur = (float) (m_boulGen.m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble());
						
						if (m_boulGen.m_genSpeedInc >= 0)
							m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMin + m_boulRndSpeedCur;
						else
							m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMax + m_boulRndSpeedCur;
					}
					
					//cas angle
					if((m_boulCycMask & 2) != 0)
					{
						float angleRadians;
						
						if ((m_boulGen.m_genRndMaskOnce & 8) == 0)//on ne refait que angle aléatoire car on a déja effectué certains tirages au sors du sort !
							m_boulRndAngleCur = (float) (m_boulGen.m_genRndAngle * CLASS_TOOLS.m_random.NextDouble());
							
						//calcul de l'angle en fonction
						if((m_boulFlg & BOUL_FLG_IT) == 0)
						{
							//on est dans le cas ou il faut calculer un ITR differemment
							if( m_boulGen.m_genGphTarget != null && (m_boulGen.m_genFlg & FLG_GEN.HOMI_T) != 0)
							{
								//varible logique temp
								angle = (float) Math.Atan2(-(m_boulGen.m_genGphTarget.m_gphY - m_boulGph.m_gphY), m_boulGen.m_genGphTarget.m_gphX - m_boulGph.m_gphX);
								
								//position du pointeur
								angleRadians = ((angle) % 360) - MathHelper.ToRadians(m_boulGen.m_genRndAngle / 2f);
								
								m_boulGph.m_gphVectX = (float) (Math.Cos(angleRadians));
								m_boulGph.m_gphVectY = (float) (-Math.Sin(angleRadians));
							}
							else
							{
								//on redefinit l'angle de la boulette LANGLE
			
								angleRadians = MathHelper.ToRadians((angle + m_boulRndAngleCur) % 360);
								
								m_boulGph.m_gphVectX = (float) (Math.Cos(angleRadians));
								m_boulGph.m_gphVectY = (float) (-Math.Sin(angleRadians));
							}
						}
					}
				}
			}
				
				
				
				
				//Agit sur la durée de vie
			
			if((m_boulGen.m_genGlobalFlag & GLOB_LIFE_SPEED) != 0)
				m_boulLife = m_boulLife - m_boulGen.m_genGlobSpeed;
			else
				m_boulLife--;
			if(m_boulLife < 0)
				m_boulLife = 0;
			
			//bouger soi même
			
			//les forces principales
			if(m_boulGen.m_genGravForce > 0)
			{
				//FORCE PUSH
				if((m_boulGen.m_genGlobalFlag & GLOB_GRAV_SPEED) != 0)
				{          	
					m_boulGph.m_gphVectX += m_boulGen.m_genGravVectX * m_boulGen.m_genGlobSpeed;
					m_boulGph.m_gphVectY += m_boulGen.m_genGravVectY * m_boulGen.m_genGlobSpeed;
				}
				else
				{
					m_boulGph.m_gphVectX += m_boulGen.m_genGravVectX;
					m_boulGph.m_gphVectY += m_boulGen.m_genGravVectY;
				}
			}
			else if (m_boulGen.m_genGravForce < 0)
			{
				//FORCE PULL
				if((m_boulGen.m_genGlobalFlag & GLOB_GRAV_SPEED) != 0)
				{
					m_boulGph.m_gphX += m_boulGen.m_genGravVectX * m_boulGen.m_genGlobSpeed;
					m_boulGph.m_gphY += m_boulGen.m_genGravVectY * m_boulGen.m_genGlobSpeed;
				}
				else
				{
					m_boulGph.m_gphX += m_boulGen.m_genGravVectX;
					m_boulGph.m_gphY += m_boulGen.m_genGravVectY;
				}
			}
			
			
			if ((m_boulFlg & BOUL_FLG_IT) == 0)
			{
				//deplacement en fonction des coordonnées
				if((m_boulGen.m_genGlobalFlag & GLOB_SPEED) != 0)
				{
					m_boulGph.m_gphX += m_boulGph.m_gphVectX * m_boulGph.m_gphSpeed * m_boulGen.m_genGlobSpeed;
					m_boulGph.m_gphY += m_boulGph.m_gphVectY * m_boulGph.m_gphSpeed * m_boulGen.m_genGlobSpeed;
				}
				else
				{
					m_boulGph.m_gphX += m_boulGph.m_gphVectX * m_boulGph.m_gphSpeed;
					m_boulGph.m_gphY += m_boulGph.m_gphVectY * m_boulGph.m_gphSpeed;
				}
			}
			else
			{
				// Orbit mode: the radius grows by speed each frame. The angle is reduced with %
				// 360, which keeps its sign, before conversion. RotAxe is added after this frame's
				// position is computed, so it takes effect next frame.
				float angleRadians;

				m_boulGph.m_gphVectX += m_boulGph.m_gphSpeed;
				m_boulGph.m_gphVectY %= 360;
				angleRadians = MathHelper.ToRadians(m_boulGph.m_gphVectY);
				m_boulGph.m_gphVectY += m_boulGen.m_genRotAxe;	//incriemente la position
				m_boulGph.m_gphX = (float) (m_boulGen.m_genCoordX + Math.Cos(angleRadians) * m_boulGph.m_gphVectX);
				m_boulGph.m_gphY = (float) (m_boulGen.m_genCoordY - Math.Sin(angleRadians) * m_boulGph.m_gphVectX);
			}
			
			//on boost car  [.genSpeedInc > 0
			if (m_boulGen.m_genSpeedInc > 0)
			{
				//si la speed actu est case max
				if((m_boulGen.m_genGlobalFlag & GLOB_SPEED) != 0)
					m_boulGph.m_gphSpeed += m_boulGen.m_genSpeedInc * m_boulGen.m_genGlobSpeed;
				else
					m_boulGph.m_gphSpeed += m_boulGen.m_genSpeedInc;
				
				if (m_boulGph.m_gphSpeed > m_boulGen.m_genSpeedMax)
					m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMax;
			}
			//ou on decell car [.genSpeedInc < 0
			else if (m_boulGen.m_genSpeedInc < 0)
			{
				if((m_boulGen.m_genGlobalFlag & GLOB_SPEED) != 0)
					m_boulGph.m_gphSpeed += m_boulGen.m_genSpeedInc * m_boulGen.m_genGlobSpeed;
				else
					m_boulGph.m_gphSpeed += m_boulGen.m_genSpeedInc;
				
				if (m_boulGph.m_gphSpeed < m_boulGen.m_genSpeedMin)
					m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMin;
			}




			//2 raisonnement gerent l'expension (il ne faut donc pas que SCALEPLUS soit a ZERO !)
			if (m_boulScaleOut > 0 && (m_boulGen.m_genScaleXMax-m_boulGen.m_genScaleXMin)/m_boulScaleOut > m_boulLife)
			{
				//out qd arrive en fin de vie !
				if((m_boulGen.m_genGlobalFlag & GLOB_SCALE_SPEED) != 0)
					m_boulGph.m_gphScaleX -= (m_boulScaleOut * m_boulGen.m_genGlobSpeed);
				else
					m_boulGph.m_gphScaleX -= m_boulScaleOut;
				
				if (m_boulGph.m_gphScaleX < m_boulGen.m_genScaleXMin)
					m_boulGph.m_gphScaleX = m_boulGen.m_genScaleXMin;

			}
			else if (m_boulGph.m_gphScaleX < m_boulGen.m_genScaleXMax)
			{
				//defilement pdt que life != 0 et que mark scalemax n'est pas atteint
				if((m_boulGen.m_genGlobalFlag & GLOB_SCALE_SPEED) != 0)
					m_boulGph.m_gphScaleX += m_boulScaleIn*m_boulGen.m_genGlobSpeed;
				else
					m_boulGph.m_gphScaleX += m_boulScaleIn;
				
				if (m_boulGph.m_gphScaleX > m_boulGen.m_genScaleXMax)
					m_boulGph.m_gphScaleX = m_boulGen.m_genScaleXMax;
			}
			
			if (m_boulScaleOut > 0 && (m_boulGen.m_genScaleYMax-m_boulGen.m_genScaleYMin)/m_boulScaleOut > m_boulLife)
			{
				//out qd arrive en fin de vie !
				
				if((m_boulGen.m_genGlobalFlag & GLOB_SCALE_SPEED) != 0)
					m_boulGph.m_gphScaleY -= (m_boulScaleOut * m_boulGen.m_genGlobSpeed);
				else
					m_boulGph.m_gphScaleY -= m_boulScaleOut;
				
				if (m_boulGph.m_gphScaleY < m_boulGen.m_genScaleYMin)
					m_boulGph.m_gphScaleY = m_boulGen.m_genScaleYMin;
			}
			else if (m_boulGph.m_gphScaleY < m_boulGen.m_genScaleYMax)
			{
				//defilement pdt que life != 0 et que mark scalemax n'est pas atteint
				if((m_boulGen.m_genGlobalFlag & GLOB_SCALE_SPEED) != 0)
					m_boulGph.m_gphScaleY += m_boulScaleIn*m_boulGen.m_genGlobSpeed;
				else
					m_boulGph.m_gphScaleY += m_boulScaleIn;
				
				if (m_boulGph.m_gphScaleY > m_boulGen.m_genScaleYMax)
					m_boulGph.m_gphScaleY = m_boulGen.m_genScaleYMax;
			}
			
			//Gestionde la transparence
			float alpha = m_boulGph.m_gphRGBAHexa & 0xFF;
			alpha = alpha / 255.0f;
			
			//cas ou il n'y a pas de fad
			if(m_boulGen.m_genAlphaMax == m_boulGen.m_genAlphaMin)
			{
				// Fading starts when the frames needed to reach 0 are at least the remaining life.
				// Example: alpha 0.8 with FadeOut 0.02 needs 40 frames. With equal AlphaMin and
				// AlphaMax there is no fade-in.
				if (m_boulFadeOut > 0 && (alpha/m_boulFadeOut) >= m_boulLife)
				{
					//out qd arrive en fin de vie !
					if((m_boulGen.m_genGlobalFlag & GLOB_ALPHA_SPEED) != 0)
						alpha = alpha - (m_boulFadeOut * m_boulGen.m_genGlobSpeed);
					else
						alpha = alpha - m_boulFadeOut;
					if (alpha < 0)
						alpha = 0;
					m_boulGph.m_gphRGBAHexa = (m_boulGph.m_gphRGBAHexa & 0xFFFFFF00) + (uint)((alpha) * 255);
				}
				
			}
			else
			{
				//sinon cas ou il y a fad
				if (m_boulFadeOut > 0 && (alpha/m_boulFadeOut) >= m_boulLife)
				{
					//out qd arrive en fin de vie !
					
					if((m_boulGen.m_genGlobalFlag & GLOB_ALPHA_SPEED) != 0)
						alpha = alpha - (m_boulFadeOut * m_boulGen.m_genGlobSpeed);
					else
						alpha = alpha - m_boulFadeOut;
					
					if (alpha < 0)
						alpha = 0;
					
					m_boulGph.m_gphRGBAHexa = (m_boulGph.m_gphRGBAHexa & 0xFFFFFF00) + (uint)((alpha) * 255);
				}
				//defilement pdt que life != 0 et que mark scalemax n'est pas atteint
				else if (alpha < m_boulGen.m_genAlphaMax)
				{
					//defilement pdt que life != 0 et que mark scalemax n'est pas atteint
					if((m_boulGen.m_genGlobalFlag & GLOB_ALPHA_SPEED) != 0)
						alpha += m_boulFadeIn*m_boulGen.m_genGlobSpeed;
					else
						alpha +=m_boulFadeIn;
					
					if (alpha > m_boulGen.m_genAlphaMax)
						alpha = m_boulGen.m_genAlphaMax;
					
					m_boulGph.m_gphRGBAHexa = (m_boulGph.m_gphRGBAHexa & 0xFFFFFF00) + (uint)((alpha) * 255);
				}

			}

			//modifie l'animation
			if (m_boulAnmSpeed != -1)
			{
				//Le speed est definie par rapport au nbre d'image/s
				if((m_boulGen.m_genGlobalFlag & GLOB_ANM_SPEED) != 0)
					Ark_BoulPlayAnim(m_boulGen.m_genGlobSpeed);
				else
					Ark_BoulPlayAnim(1);
			}
			
			//Rotation
			if((m_boulFlg & BOUL_FLG_ORIENTMOVE) != 0)
			{
				//C'est en fonction de l'angle de ses vecteurs
				if((m_boulFlg & BOUL_FLG_IT) != 0)
					m_boulGph.m_gphRotation = m_boulGph.m_gphVectY;
				else
					m_boulGph.m_gphRotation = MathHelper.ToDegrees((float) (Math.Atan2(-m_boulGph.m_gphVectY,m_boulGph.m_gphVectX)));
			}
			else
			{
				//la rotation de la boulette est défini dans le générateur au sens anti-horaire
				if((m_boulGen.m_genGlobalFlag & GLOB_ROT_SPEED) != 0)
					m_boulGph.m_gphRotation += m_boulGen.m_genBoulRotate * m_boulGen.m_genGlobSpeed;
				else
					m_boulGph.m_gphRotation += m_boulGen.m_genBoulRotate;
			}

			// Saved before the wave offsets below, so the next frame restores the position without
			// the wave.
			m_boulGph.m_gphOldX = m_boulGph.m_gphX;
			m_boulGph.m_gphOldY = m_boulGph.m_gphY;

			//Afin de gérer la NEW_TRJ
			if (m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpV || m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpH)
			{
				if((m_boulGen.m_genGlobalFlag & GLOB_PRG_TRJ) != 0)
					m_boulTrjAmpCur += m_boulGen.m_genGlobVariAmpProg * m_boulGen.m_genGlobSpeed;
				else
					m_boulTrjAmpCur += m_boulGen.m_genGlobVariAmpProg;
			}

			if (m_boulGen.m_genGlobVariFreqV > 0 && m_boulGen.m_genGlobVariAmpV > 0)
			{
				if((m_boulGen.m_genGlobalFlag & GLOB_PRG_TRJ) != 0)
					m_boulTrjFreqVCur += m_boulGen.m_genGlobSpeed;
				else
					m_boulTrjFreqVCur ++;

				if(m_boulTrjFreqVCur > m_boulGen.m_genGlobVariFreqV )
					m_boulTrjFreqVCur -= m_boulGen.m_genGlobVariFreqV;

				//Droite=0  Bas=Pi/2 Gauche=Pi;Haut=3*Pi/2 => ARGUMENT   Le B est a gauche
				//Droite=0  Bas=0    Gauche=180 Haut=180   => ANGLE TO DEGREE
				//Droite=1  Bas=Bas  Gauche=-1  Haut=Haut  => Sin(ARGUMENT)

				waveRadians = MathHelper.ToRadians(m_boulTrjFreqVCur * 360 / m_boulGen.m_genGlobVariFreqV);

				if( m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpV )
					m_boulGph.m_gphY += ((float) Math.Sin(waveRadians) * m_boulTrjAmpCur);
				else
					m_boulGph.m_gphY += ((float) Math.Sin(waveRadians) * m_boulGen.m_genGlobVariAmpV);
			}
			
			//car B est B
			if(m_boulGen.m_genGlobVariFreqH > 0 && m_boulGen.m_genGlobVariAmpH > 0)
			{
				if((m_boulGen.m_genGlobalFlag & GLOB_PRG_TRJ) != 0)
					m_boulTrjFreqHCur += m_boulGen.m_genGlobSpeed;
				else
					m_boulTrjFreqHCur ++;
				
				if(m_boulTrjFreqHCur > m_boulGen.m_genGlobVariFreqH )
					m_boulTrjFreqHCur -=m_boulGen.m_genGlobVariFreqH;
				//on tinsi l'angle
				waveRadians = MathHelper.ToRadians(m_boulTrjFreqHCur * 360 /m_boulGen.m_genGlobVariFreqH);
				
				if( m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpH )
					m_boulGph.m_gphX += ((float) Math.Cos(waveRadians) * m_boulTrjAmpCur);
				else
					m_boulGph.m_gphX += ((float) Math.Cos(waveRadians) * m_boulGen.m_genGlobVariAmpH);
			}
			
			//Rappel du callback qd une fois le life termin,
			if (m_boulLife == 0 || (m_boulGph.m_gphRGBAHexa & 0xFF) < 1)
			{
				//on verifie callback
				short callbackResult = 0;
				
				if(m_boulGen.m_genCallback != null)
					callbackResult = m_boulGen.m_genCallback(m_boulGen,this,-1,m_boulIdx, EVENT_CB_GEN.DEAD_TIME);

				// The end sub-emitter is started before Ark_BoulEnd moves the particle off-screen,
				// so it spawns at the last visible position. It runs whatever the callback
				// returns.
				if(m_boulGen.m_genRef.m_genRecEndIdx >= 0)
				{
					//on prend l'angle a l'envers pour l'orientation du START RECURSIF
					CLASS_PARTICULE.Ark_PartStartRecursif(m_boulGen,m_boulGen.m_genRef.m_genRecEnd,this,
					                                      m_boulGen.m_genRef.m_genRecEndMask,
					                                      MathHelper.ToDegrees((float) (Math.Atan2(-m_boulGph.m_gphVectY,m_boulGph.m_gphVectX))));
				}
				
				// A return of -1 skips Ark_BoulEnd: the particle is not moved and m_genBoulCurMin
				// is not lowered. If alpha hit 0 while life remains, this branch runs again next
				// frame.
				if( callbackResult != -1)				//clash ?
				{
					Ark_BoulEnd();
					return;
				}
			}
			
			//gestion de la recursivité regulière
			if(m_boulRecInterNbCur != 0 && m_boulGen.m_genRef.m_genRecInterIdx >=0)
			{
				if(--m_boulRecInterTimerCur == 0)
				{
					m_boulRecInterTimerCur =m_boulGen.m_genRecInterFreq ;
					
					//on prend l'angle a l'envers pour l'orientation du START RECURSIF
					CLASS_PARTICULE.Ark_PartStartRecursif(m_boulGen,m_boulGen.m_genRef.m_genRecInter,this,
					                                      m_boulGen.m_genRef.m_genRecInterMask,
					                                      MathHelper.ToDegrees((float) (Math.Atan2(-m_boulGph.m_gphVectY,m_boulGph.m_gphVectX))));
					
					//on check si on est pas en infi
					if(m_boulRecInterNbCur > 0)
						m_boulRecInterNbCur--;
				}
			}
			
			//Compteur du nombre de boulette
			m_boulGen.m_genBoulCount++;
			m_boulGen.m_genRef.m_genBoulCount++;
		}
	}

	/// <summary>
	/// Dead particles are skipped, so their off-screen parking position is never drawn.
	/// </summary>
	public void Ark_BoulDisplay()
	{
		//affichage
		if(m_boulLife>0)
			m_boulGph.Ark_GphDisplayToZSort();
	}
		}
}
