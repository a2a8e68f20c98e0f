using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace LowLevel
{
#if WINDOWS || XBOX
	#region Generator

	#region Generator
	class CLASS_GEN
	{
		public CLASS_GEN				m_genRef;							// Reference generator (itself if it's not a clone)

		public int						m_genSprHandler;					// Sprite handler for system generator (-1 if it's user defined)
		public int						m_genIndexTabGen;					// When created in tab : index in tab

		public float					m_genCoordX;						// X coordinate
		public float					m_genCoordY;						// Y coordinate
		public float					m_genCoordZ;						// Z coordinate

		public float					m_genAngStart;						// Degree angle start (creation angle)
		public float					m_genAngStop;						// Degree angle end
		public float					m_genAngInc;						// Increment of creation angle each tempo
		public float					m_genAngCur;						// Current creation angle
		public float					m_genAngEcart;						// Angle diff between created boulettes (If NbBoul=1 then angEcart is ineffective)
																	
		public short					m_genBoulItNb;						// Number of boulettes to create each creation time
		public short					m_genFreq;							// Creation frequency (frame)
		public float					m_genFreqCur;						// Current PFS (current frame)
		public short					m_genTimeActif;						// If Actif*Freq (timer counter) then the generator is temporarily disabled (-1 is disable inactivity feature)
		public short					m_genTimePause;						// If Pause*Freq then reactive the generator (-1 is disable pause feature)
		public float				    m_genTimeCur;						// Current temporisation counter ActifFreqCur<=0 (equal -1 when is not used)
		public short					m_genIterStart;						// Number of boulettes to create during the first creation time
																	
		public short					m_genBoulCount;						// Current number of boulettes managed (alive) by the generator

		public short					m_genType;							// Type of generator (Let 1 always)
		public short					m_genBoulNbMax;						// Total number of boulettes allocated
		public short					m_genBoulCurMin;					// Index ofr the first boulette free
		public short					m_genBoulCurMax;					// Index of the last boulette free
		public float					m_genZFar;							// Z value for the first boulette created
		public float					m_genZNear;							// Z value for the last boulette created
		public float					m_genZInc;							// Z steping for boulettes (Zvalue = Zfar+(Nb*Zinc) )
		public FLG_GEN					m_genFlg;							// Generator's flags (see ARK_GENFLG_xxx.)
		public CLASS_BOUL[]				m_genBoul;							// Tab of boulettes associated in the generator

																	
		public uint						m_genGlobalFlag;					// User global flag (user defined) for effect specific control
																	
		public float					m_genGlobSpeed;						// Speed of the generator when the global slow is enabled (metod 2 in ark function velocity).
		public short					m_genGlobVariFreqV;					// Global generator (concern each boulette of this generator) vertical movement pace (oscillation)
		public short					m_genGlobVariFreqH;					// Global generator (concern each boulette of this generator) horizontal movement pace (oscillation)
		public float					m_genGlobVariAmpV;					// Global generator (concern each boulette of this generator) vertical movement amplitude
		public float					m_genGlobVariAmpH;					// Global generator (concern each boulette of this generator) horizontal movement amplitude
		public float					m_genGlobVariAmpProg;				// Global generator (concern each boulette of this generator) amplitude progression (if !=0 then there is amplitude evolution after each life boulette iteration)
		public float					m_genScrLimitLeft;					// Coordinate of the left screen limit
		public float					m_genScrLimitRight;					// Coordinate of the right
		public float					m_genScrLimitUp;					// Coordinate of the up
		public float					m_genScrLimitDown;					// Coordinate of the down
		public float					m_genGravVectX;						// Horizontal gravity vector
		public float					m_genGravVectY;						// Vertical gravity vector
		public float					m_genGravAngle;						// Angle vector in degree
		public float					m_genGravForce;						// Gravity force
		public CLASS_GPH				m_genGphTarget;						// Target graphics (if != 0) in order to link the boulette (target) particule to the generator creation/destruction
																									
		public short					m_genBoulLife;						// Maximum particle's life time
		public float					m_genBoulRotate;					// Rotation particule between filter3d and filter4d (rotation axe control)
		public float					m_genRotAxe;						// Not used yet
		public float					m_genVectAxe;						// Vectorial axes value
		public float					m_genSpeedMin;						// Speed of the boulette
		public float					m_genSpeedMax;
		public float					m_genSpeedInc;

		public float					m_genScaleXMin;						// Scale X value min of the boulette
		public float					m_genScaleYMin;						// Scale Y value min of the boulette
		public float					m_genScaleXMax;						// Scale X value max of the boulette
		public float					m_genScaleYMax;						// Scale Y value max of the boulette
		public float					m_genScaleIn;						// Scale X and Y increment at the boulette creation (each alive turn)
		public float					m_genScaleOut;						// Scale X and Y increment at the boulette destruction (each alive turn)

		public float					m_genAlphaMin;						// Transparency level min
		public float					m_genAlphaMax;						// Transparency level max
		public float					m_genFadeIn;						// Transparency step value to add at the boulette creation (fade in effect)
		public float					m_genFadeOut;						// Transparency step value to add at the boulette destruction (fade out effect)

		public short					m_genFrmStart;						// First frame of the animation graphic
		public short					m_genFrmStop;						// Last frame of the animation graphic
		public short					m_genFrmLoop;						// If != 0 then restart the animation from the beginning to the end...
		public short					m_genFrmCur;						// Current frame value of the boulette (used to init the frame value of a new boulette)
		public float					m_genAnmSpeed;						// Speed of the animation frame of the boulette
		public float					m_genAnmSpeedCur;					// Internal use to process the isAnime function of the boulette
																	
		public short					m_genCycFreq;						// Turning effect frequency of the boulette
		public short					m_genCycNb;							// Number of turning of the boulette (if (-1) then infinity)
		public UInt16					m_genCycMask;						// Flag containing effect
		public Int16					m_genVar16;							// Type of movement of the turning effect (linear or sperical)
		public Int32					m_genVar32;							// Write and read the effect value of the boulette in the turning effect movement
										
		public short					m_genRndFreq;
		public short					m_genRndBoulLife;					// Random lifetime max of a boulette and is added to the main lifetime value (filter3d)
		public float					m_genRndCoordX;						// Random X position value of the boulette creation
		public float					m_genRndCoordY;						// Random Y position value of the boulette creation
		public float					m_genRndAlpha;						// Random transparency value of the boulette creation
		public float					m_genRndScale;						// Random scale value of the boulette creation
		public float					m_genRndAngle;						// Random angle value of the boulette creation
		public float					m_genRndSpeed;						// Random speed value of the boulette creation
		public float					m_genRndRotate;						// Random rotation value of the boulette creation
		public short					m_genRndFrame;						// Random graphics frame value of the boulette creation
		public short					m_genRndCountPart;					// Random movement amplitude of the boulette creation
		public ushort					m_genRndMaskOnce;					// Random property of the this boulette until her disparition (at the boulette creation this random value generator is memorized while the boulette lifetime) 
		
		public short					m_genRecInterFreq;					// Recursive life parts
		public short					m_genRecInterNb;
		public short					m_genRecInterNbCur;
		public CLASS_GEN				m_genRecStart;
		public CLASS_GEN				m_genRecEnd;
		public CLASS_GEN	   			m_genRecInter;
		public uint						m_genRecMaskBoulOrGen;
		public UInt16					m_genRecStartMask;
		public UInt16					m_genRecEndMask;
		public UInt16					m_genRecInterMask;
		public Int16					m_genRecStartIdx;					// Indexes list of generators to init in the main index gen tab in the scene begin
		public Int16					m_genRecEndIdx;						// End generator index list to init at the end of the boulette life
		public Int16					m_genRecInterIdx;
										
		public string					m_genText;							// The Chars string used with dispPartTextGen and dispDobPartTextGen

		public delegate					short TYPE_GEN_CALLBACK(CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul, EVENT_CB_GEN _event);
		public TYPE_GEN_CALLBACK		m_genCallback;						// Callback user defined to make modification of the value when the event occur

		
		
		public CLASS_GEN(CLASS_GPH _graph, short _boulNbMax)
		{
			m_genRef = this;					// ref on itself

			m_genSprHandler = -1;
			m_genIndexTabGen = 0;

			m_genCoordX = 1000f;    
			m_genCoordY = 200f;
			m_genCoordZ = 0f;
			m_genAngStart = 10.0f;
			m_genAngStop = 0.0f;
			m_genAngInc = 0;
			m_genAngCur = 10.0f;
			m_genAngEcart = 0.0f;
			m_genBoulItNb = 1;
			m_genFreq = 20;
			m_genFreqCur = 0.0f;
			m_genTimeActif = -1;
			m_genTimePause = -1;
			m_genTimeCur = 0.0f;
			m_genIterStart = 0;
			m_genBoulCount = 0;
			m_genType = 1;
			m_genBoulNbMax = 2000;
			m_genBoulCurMin = 0;
			m_genBoulCurMax = 0;
			m_genZFar = 0;
			m_genZNear = 0;
			m_genZInc = 0;
			m_genFlg = FLG_GEN.ACC_LIN;
			m_genBoul = null;

			m_genGlobalFlag = 0;
			m_genGlobSpeed = 1.0f;
			m_genGlobVariFreqV = 0;
			m_genGlobVariFreqH = 0;
			m_genGlobVariAmpV = 0.0f;	
			m_genGlobVariAmpH = 0.0f;	
 			m_genGlobVariAmpProg = 0.0f;
			m_genScrLimitLeft = 0.0f;
			m_genScrLimitRight = 1280.0f ;
			m_genScrLimitUp = 0.0f;
			m_genScrLimitDown = 768.0f ;
			m_genGravVectX = 0;
			m_genGravVectY = 0;
			m_genGravAngle = 0;
			m_genGravForce = 0;
			m_genGphTarget = null; 

			m_genBoulLife = 600;
			m_genBoulRotate = 0.0f;
			m_genRotAxe = 0.0f;
			m_genVectAxe = 0.0f;
			m_genSpeedMin = 1.0f;
			m_genSpeedMax = 1.0f;
			m_genSpeedInc = 0.0f;

			m_genScaleXMin = 1.0f;
			m_genScaleXMax = 1.0f;
			m_genScaleYMin = 1.0f;
			m_genScaleYMax = 1.0f;
			m_genScaleIn = 0.0f;
			m_genScaleOut = 0.0f;

			m_genAlphaMin = 1.0f;
			m_genAlphaMax = 1.0f;
			m_genFadeIn = 0.0f;
			m_genFadeOut = 0.0f;

			m_genFrmStart = 0;
			m_genFrmStop = -1;
			m_genFrmLoop = 0;
			m_genFrmCur = 0;
			m_genAnmSpeed = 5.0f;
			m_genAnmSpeedCur = 0.0f;

			m_genCycFreq = 0;
			m_genCycNb = -1;
			m_genCycMask = 0;
			m_genVar16 = 0;
			m_genVar32 = 0;

			m_genRndFreq = 0;
			m_genRndBoulLife = 0;
			m_genRndCoordX = 0f;
			m_genRndCoordY = 0f;
			m_genRndAlpha = 0f;
			m_genRndScale = 0f;
			m_genRndAngle = 0f;
			m_genRndSpeed = 0f;
			m_genRndRotate = 0f;
			m_genRndFrame = 0;
			m_genRndCountPart = 0;
			m_genRndMaskOnce = 0;

			m_genRecInterFreq = 0;
			m_genRecInterNb = 0;
			m_genRecInterNbCur = 0;
			m_genRecStart = null;
			m_genRecEnd = null;
			m_genRecInter = null;
			m_genRecStartMask = 0;
			m_genRecEndMask = 0;
			m_genRecInterMask = 0;
			m_genRecStartIdx = 0;
			m_genRecEndIdx = 0;
			m_genRecInterIdx = 0;
 
			m_genText = null;
			m_genCallback = null;

			if (_boulNbMax != -1)
			{
				m_genBoulNbMax = _boulNbMax ;
				m_genBoul = new CLASS_BOUL[m_genBoulNbMax];
				for (int i = 0; i < m_genBoulNbMax; i++)
				{
					m_genBoul[i] = new CLASS_BOUL(this, _graph, 0);
				}
			}
		}

		public void Ark_GenInitBoul(CLASS_GPH _graph)
		{
			m_genBoul = new CLASS_BOUL[m_genBoulNbMax];
			for (int i = 0; i < m_genBoulNbMax; i++)
			{
				m_genBoul[i] = new CLASS_BOUL(this, _graph, 0);
			}
		}

		public void Ark_GenClone(CLASS_GEN _genRef)
		{
			m_genRef = _genRef;
			m_genCoordX = _genRef.m_genCoordX    ;    
			m_genCoordY = _genRef.m_genCoordY;
			m_genCoordZ = _genRef.m_genCoordZ;
			m_genAngStart = _genRef.m_genAngStart;
			m_genAngStop = _genRef.m_genAngStop;
			m_genAngInc = _genRef.m_genAngInc;
			m_genAngCur = _genRef.m_genAngCur;
			m_genAngEcart = _genRef.m_genAngEcart;
			m_genBoulItNb = _genRef.m_genBoulItNb;
			m_genFreq = _genRef.m_genFreq;
			m_genFreqCur = _genRef.m_genFreqCur;
			m_genTimeActif = _genRef.m_genTimeActif;
			m_genTimePause = _genRef.m_genTimePause;
			m_genTimeCur = _genRef.m_genTimeCur;
			m_genIterStart = _genRef.m_genIterStart;
			m_genBoulCount = _genRef.m_genBoulCount;
			m_genType = _genRef.m_genType;
			m_genBoulNbMax = _genRef.m_genBoulNbMax;
			m_genBoulCurMin = _genRef.m_genBoulCurMin;
			m_genBoulCurMax = _genRef.m_genBoulCurMax;
			m_genZFar = _genRef.m_genZFar;
			m_genZNear = _genRef.m_genZNear;
			m_genZInc = _genRef.m_genZInc;
			m_genFlg = _genRef.m_genFlg;

			m_genGlobalFlag			 = _genRef.m_genGlobalFlag;
			m_genGlobSpeed			 = _genRef.m_genGlobSpeed;
			m_genGlobVariFreqV		 = _genRef.m_genGlobVariFreqV;
			m_genGlobVariFreqH		 = _genRef.m_genGlobVariFreqH;
			m_genGlobVariAmpV		 = _genRef.m_genGlobVariAmpV;	
			m_genGlobVariAmpH		 = _genRef.m_genGlobVariAmpH;	
			m_genGlobVariAmpProg	 = _genRef.m_genGlobVariAmpProg;
			m_genScrLimitLeft		 = _genRef.m_genScrLimitLeft;
			m_genScrLimitRight		 = _genRef.m_genScrLimitRight ;
			m_genScrLimitUp			 = _genRef.m_genScrLimitUp;
			m_genScrLimitDown		 = _genRef.m_genScrLimitDown ;
			m_genGravVectX			 = _genRef.m_genGravVectX;
			m_genGravVectY			 = _genRef.m_genGravVectY;
			m_genGravAngle			 = _genRef.m_genGravAngle;
			m_genGravForce			 = _genRef.m_genGravForce;
			m_genGphTarget			 = _genRef.m_genGphTarget; 

			m_genBoulLife = _genRef.m_genBoulLife;
			m_genBoulRotate = _genRef.m_genBoulRotate;
			m_genRotAxe = _genRef.m_genRotAxe;
			m_genVectAxe = _genRef.m_genVectAxe;
			m_genSpeedMin = _genRef.m_genSpeedMin;
			m_genSpeedMax = _genRef.m_genSpeedMax;
			m_genSpeedInc = _genRef.m_genSpeedInc;

			m_genScaleXMin = _genRef.m_genScaleXMin;
			m_genScaleXMax = _genRef.m_genScaleXMax;
			m_genScaleYMin = _genRef.m_genScaleYMin;
			m_genScaleYMax = _genRef.m_genScaleYMax;
			m_genScaleIn = _genRef.m_genScaleIn;
			m_genScaleOut = _genRef.m_genScaleOut;

			m_genAlphaMin = _genRef.m_genAlphaMin;
			m_genAlphaMax = _genRef.m_genAlphaMax;
			m_genFadeIn = _genRef.m_genFadeIn;
			m_genFadeOut = _genRef.m_genFadeOut;

			m_genFrmStart = _genRef.m_genFrmStart;
			m_genFrmStop = _genRef.m_genFrmStop;
			m_genFrmLoop = _genRef.m_genFrmLoop;
			m_genFrmCur = _genRef.m_genFrmCur;
			m_genAnmSpeed = _genRef.m_genAnmSpeed;
			m_genAnmSpeedCur = _genRef.m_genAnmSpeedCur;

			m_genCycFreq = _genRef.m_genCycFreq;
			m_genCycNb = _genRef.m_genCycNb;
			m_genCycMask = _genRef.m_genCycMask;
			m_genVar16 = _genRef.m_genVar16;
			m_genVar32 = _genRef.m_genVar32;

			m_genRndFreq = _genRef.m_genRndFreq;
			m_genRndBoulLife = _genRef.m_genRndBoulLife;
			m_genRndCoordX = _genRef.m_genRndCoordX;
			m_genRndCoordY = _genRef.m_genRndCoordY;
			m_genRndAlpha = _genRef.m_genRndAlpha;
			m_genRndScale = _genRef.m_genRndScale;
			m_genRndAngle = _genRef.m_genRndAngle;
			m_genRndSpeed = _genRef.m_genRndSpeed;
			m_genRndRotate = _genRef.m_genRndRotate;
			m_genRndFrame = _genRef.m_genRndFrame;
			m_genRndCountPart = _genRef.m_genRndCountPart;
			m_genRndMaskOnce = _genRef.m_genRndMaskOnce;

			m_genRecStartIdx = _genRef.m_genRecStartIdx;
			m_genRecStart = _genRef.m_genRecStart;
			m_genRecStartMask = _genRef.m_genRecStartMask;
			m_genRecEndIdx = _genRef.m_genRecEndIdx;
			m_genRecEnd = _genRef.m_genRecEnd;
			m_genRecEndMask = _genRef.m_genRecEndMask;
			m_genRecInterIdx = _genRef.m_genRecInterIdx;
			m_genRecInter = _genRef.m_genRecInter;
			m_genRecInterMask = _genRef.m_genRecInterMask;
			m_genRecInterFreq = _genRef.m_genRecInterFreq;
			m_genRecInterNb = _genRef.m_genRecInterNb;
			m_genRecInterNbCur = _genRef.m_genRecInterNbCur;

			m_genText = _genRef.m_genText;
			m_genCallback = _genRef.m_genCallback;
		}

		public void Ark_GenInitRecursif(CLASS_GEN[] _genTab)
		{
			if (m_genRecStartIdx > -1 && m_genRecStartIdx < CLASS_PARTICULE.m_partGeneratorNb)
				m_genRecStart = _genTab[m_genRecStartIdx];
			else
				m_genRecStart = null;

			if (m_genRecEndIdx > -1 && m_genRecEndIdx < CLASS_PARTICULE.m_partGeneratorNb)
				m_genRecEnd = _genTab[m_genRecEndIdx];
			else
				m_genRecEnd = null;

			if (m_genRecInterIdx > -1 && m_genRecInterIdx < CLASS_PARTICULE.m_partGeneratorNb)
				m_genRecInter = _genTab[m_genRecInterIdx];
			else
				m_genRecInter = null;
		}

		public short Ark_GenCreateBoul(short _boulCreateNb)
		{
			return (Ark_GenCreateBoul(_boulCreateNb, m_genCoordX, m_genCoordY));
		}

		public short Ark_GenCreateBoul(short _boulCreateNb, float _x, float _y)
		{
			short loc_cpt = 0;

			CLASS_BOUL.m_boulRndBoulLifeCur = (short)(m_genRndBoulLife * CLASS_TOOLS.m_random.NextDouble());
			CLASS_BOUL.m_boulRndAlphaCur = (float)(m_genRndAlpha * CLASS_TOOLS.m_random.NextDouble());
			CLASS_BOUL.m_boulRndCoordXCur = (float)(m_genRndCoordX * CLASS_TOOLS.m_random.Next(-128, 128)) / 256f;	// particle x coordinate variation
			CLASS_BOUL.m_boulRndCoordYCur = (float)(m_genRndCoordY * CLASS_TOOLS.m_random.Next(-128, 128)) / 256f;	// particle y coordinate variation
			CLASS_BOUL.m_boulRndSpeedCur = (float)(m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble());
			CLASS_BOUL.m_boulRndScaleCur = (float)(m_genRndScale * CLASS_TOOLS.m_random.NextDouble());
			CLASS_BOUL.m_boulRndAngleCur = (float)(m_genRndAngle * CLASS_TOOLS.m_random.NextDouble());
			CLASS_BOUL.m_boulRndFrameCur = (short)((m_genRndFrame + 1) * CLASS_TOOLS.m_random.NextDouble());

			float l_angCur = m_genAngCur;
			short l_frmRange = (short)(m_genFrmStop - m_genFrmStart);	// nombre de frame a afficher

			if (l_frmRange < 0)
			{
				l_frmRange = (short)m_genRef.m_genBoul[0].m_boulGph.m_gphFrmNb;
			}

			if (m_genAnmSpeed > -1.0f)
			{
				CLASS_BOUL.m_boulRndFrameCur *= l_frmRange;

				if (CLASS_BOUL.m_boulRndFrameCur > m_genRef.m_genBoul[0].m_boulGph.m_gphFrmNb - l_frmRange)
				{
					CLASS_BOUL.m_boulRndFrameCur = (short)(m_genRef.m_genBoul[0].m_boulGph.m_gphFrmNb - l_frmRange);
				}
			}

			for (short l_idxPart = m_genRef.m_genBoulCurMin; l_idxPart < m_genRef.m_genBoulNbMax; l_idxPart++)
			{
				if (m_genRef.m_genBoul[l_idxPart].Ark_BoulIsFree())
				{
					m_genRef.m_genBoul[l_idxPart].Ark_BoulCreate(this, _x, _y, l_angCur, l_idxPart, loc_cpt);
					loc_cpt++;

					if (loc_cpt == _boulCreateNb)
					{
						m_genRef.m_genBoulCurMin = (short)(l_idxPart + 1);

						if (m_genRef.m_genBoulCurMin > m_genRef.m_genBoulCurMax)
						{
							m_genRef.m_genBoulCurMax = m_genRef.m_genBoulCurMin;
						}

						return l_idxPart;
					}

					l_angCur += m_genAngEcart;
				}
			}

			m_genRef.m_genBoulCurMin = m_genRef.m_genBoulNbMax;
			m_genRef.m_genBoulCurMax = m_genRef.m_genBoulCurMin; 

			return (m_genRef.m_genBoulNbMax);
		}

		public void Ark_GenKill()
		{
			m_genFlg |= FLG_GEN.TOKILL;
		}

		public void Ark_GenKillBoulette()
		{
			if (m_genBoulNbMax > 0)
			{
				for (int i = 0; i < m_genBoulCurMax; i++)
				{
					if (m_genBoul[i] != null)
						m_genBoul[i].Ark_BoulEnd();
				}
			}
		}

		public void Ark_GenSetCoordXY(float _coordX, float _coordY)
		{
			m_genCoordX = _coordX;
			m_genCoordY = _coordY;
		}

		public void Ark_GenSetFlg(FLG_GEN _flg, bool _toRecurs)
		{
			m_genFlg |= _flg;

			if (_toRecurs)
			{
				if (m_genRecStart != null)
				{
					m_genRecStart.Ark_GenSetFlg(_flg, true);
				}

				if (m_genRecInter != null)
				{
					m_genRecInter.Ark_GenSetFlg(_flg, true);
				}

				if (m_genRecEnd != null)
				{
					m_genRecEnd.Ark_GenSetFlg(_flg, true);
				}
			}
		}

		public void Ark_GenResetFlg(FLG_GEN _flg, bool _toRecurs)
		{
			if ((m_genFlg & _flg) != 0)
				m_genFlg -= _flg;

			if (_toRecurs)
			{
				if (m_genRecStart != null)
					m_genRecStart.Ark_GenResetFlg(_flg, true);

				if (m_genRecInter != null)
					m_genRecInter.Ark_GenResetFlg(_flg, true);

				if (m_genRecEnd != null)
					m_genRecEnd.Ark_GenResetFlg(_flg, true);
			}
		}

		public void Ark_GenProcessGenerator()
		{
			if ((m_genFlg & FLG_GEN.ACTIVE) == 0)
				return;

			if ((m_genRef.m_genFlg & FLG_GEN.HOLD) != 0)
				return;

			if ((m_genFlg & FLG_GEN.HOLD_GEN) != 0)
				return;

			if ((m_genFlg & FLG_GEN.TOKILL) != 0)
			{
				if (m_genBoulCount == 0)
				{
					if ((m_genFlg & FLG_GEN.ACTIVE) != 0)
						m_genFlg -= FLG_GEN.ACTIVE;

					if ((m_genFlg & FLG_GEN.TOKILL) != 0)
						m_genFlg -= FLG_GEN.TOKILL;
				}

				return;
			}

			if (m_genTimeActif != -1)
			{
				if ((m_genFlg & FLG_GEN.SEQSENS) != 0)
				{
					if (m_genTimeCur != -1.0f)
					{
						if ((m_genGlobalFlag & (uint)GLOBAL_FLAG.CLOCK) != 0)
							m_genTimeCur -= m_genGlobSpeed;
						else
							m_genTimeCur -= 1.0f;

						if (m_genTimeCur <= 0.0f)
						{
							if (m_genTimePause < 0)
							{
								Ark_GenKill();
								return;
							}

							m_genFlg -= FLG_GEN.SEQSENS;
							m_genTimeCur = m_genTimePause;
						}
					}

					if ((m_genGlobalFlag & (uint)GLOBAL_FLAG.CLOCK) != 0)
						m_genFreqCur -= m_genGlobSpeed;
					else
						m_genFreqCur -= 1.0f;

					if (m_genFreqCur <= 0.0f)
					{
						if (m_genTimeCur == -1.0f)
							m_genTimeCur = m_genTimeActif;

						if (m_genAngStop < 0.0f)
						{
							m_genAngCur += m_genAngInc;
						}
						else
						{
							m_genAngCur += m_genAngInc;

							if (m_genAngInc > 0.0f)
							{
								if (m_genAngStart < m_genAngStop)
								{
									if (m_genAngCur > m_genAngStop)
										m_genAngCur = m_genAngStart;
								}
								else
								{
									if (m_genAngCur > m_genAngStart)
										m_genAngCur = m_genAngStop;
								}
							}
							else if (m_genAngInc < 0.0f)
							{
								if (m_genAngStart < m_genAngStop)
								{
									if (m_genAngCur < m_genAngStart)
										m_genAngCur = m_genAngStop;
								}
								else
								{
									if (m_genAngCur < m_genAngStop)
										m_genAngCur = m_genAngStart;
								}
							}
						}

						m_genFreqCur = (float)(m_genFreq + (m_genRndFreq * CLASS_TOOLS.m_random.NextDouble()));
						Ark_GenCreateBoul(m_genBoulItNb);
					}
				}
				else
				{
					if ((m_genGlobalFlag & (UInt32)GLOBAL_FLAG.CLOCK) != 0)
						m_genTimeCur -= m_genGlobSpeed;
					else
						m_genTimeCur -= 1.0f;

					if (m_genTimeCur <= 0.0f)
					{
						m_genFlg |= FLG_GEN.SEQSENS;
						m_genTimeCur = m_genTimeActif;
					}
				}
			}
			else
			{
				if ((m_genGlobalFlag & (UInt32)(GLOBAL_FLAG.CLOCK)) != 0)
					m_genFreqCur -= m_genGlobSpeed;
				else
					m_genFreqCur -= 1;

				if (m_genFreqCur <= 0.0f)
				{
					if (m_genAngStop < 0.0f)
					{
						m_genAngCur += m_genAngInc;
					}
					else
					{
						m_genAngCur += m_genAngInc;

						if (m_genAngInc > 0.0f)
						{
							if (m_genAngStart < m_genAngStop)
							{
								if (m_genAngCur > m_genAngStop)
									m_genAngCur = m_genAngStart;
							}
							else
							{
								if (m_genAngCur > m_genAngStart)
									m_genAngCur = m_genAngStop;
							}
						}
						else if (m_genAngInc < 0.0f)
						{
							if (m_genAngStart < m_genAngStop)
							{
								if (m_genAngCur < m_genAngStart)
									m_genAngCur = m_genAngStop;
							}
							else
							{
								if (m_genAngCur < m_genAngStop)
									m_genAngCur = m_genAngStart;
							}
						}
					}

					m_genFreqCur = (float)(m_genFreq + (m_genRndFreq * CLASS_TOOLS.m_random.NextDouble()));
					Ark_GenCreateBoul(m_genBoulItNb);
				}
			}
		}

		public void Ark_GenProcessBoulette()
		{
			if ((m_genFlg & FLG_GEN.HOLD_BOUL) != 0)
				return;

			m_genBoulCount = 0;

			if (m_genBoulNbMax > 0)
			{
				for (int i = 0; i < m_genBoulCurMax; i++)
				{
					m_genBoul[i].Ark_BoulProcess();
				}
			}
		}

		public void Ark_GenDisplay()
		{
			if ((m_genFlg & FLG_GEN.INVISIBLE) != 0)
				return;

			for (int i = 0; i < m_genBoulCurMax; i++)
			{
				if (m_genBoul[i].Ark_BoulIsDisplayable())
					m_genBoul[i].Ark_BoulDisplay() ;
			}
		}
	}
	#endregion
	#endregion
#endif
}
