/*
 * Drives the cat character's animation by keeping one sprite per GACT_STATE value and, for most
 * states, a hit rectangle, both indexed by the state's integer value. m_state selects which entry
 * m_sprite, m_localBound and Origin expose. GACT_SetState switches state and rewinds the new
 * animation, except that while MAOU plays, any request is deferred into m_nextState until Process
 * sees its last frame. m_changeScan overrides the state in every accessor with the SCAN entry, and
 * Display can draw the TOXIC sprite in place of the current one. This class sets no sprite
 * position except copying one onto TOXIC.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LowLevel;

namespace Scale.GAME
{
    /// <summary>
    /// Values double as indices into the sprite and rectangle arrays, so their order must match the
    /// loading code; NB is the count (19) and sizes those arrays, and neither NB nor NONE has an
    /// entry.
    /// </summary>
    enum GACT_STATE
    {
        IDLE,
        WALK,
        RUN,
        SPIN_WALK,
        SPIN_RUN,
        CROUCH,
        HIT_CROUCH,
        JUMP,
        FALL,
        LADDER_IDLE,
        LADDER_CLIMB,
        MAOU,
        HIT,
        DROWNED,
        DROWNED_RETURN,
        DEAD,
        WIN,
        TOXIC,

        SCAN,

        NB,
        NONE
    }

    internal class GAME_CatState
    {
        /// <summary>
        /// Depth written to both m_sprZ and m_sprZOld of every cat sprite.
        /// </summary>
        public const float Z_CAT = 200;
        public const float Z_CAT_WIN_LOSE = 20;

        /// <summary>
        /// One sprite per state, indexed by (int)GACT_STATE; the constructor loads all 19.
        /// </summary>
        public CLASS_SPR[] m_sprCat;

        public GACT_STATE m_state;
        /// <summary>
        /// State to enter when MAOU ends: either the state MAOU interrupted or the latest request
        /// made while it played.
        /// </summary>
        GACT_STATE m_nextState;
        /// <summary>
        /// Frame-local hit rectangles parallel to m_sprCat; DROWNED and DROWNED_RETURN are never
        /// assigned and keep the empty default Rectangle.
        /// </summary>
        private Rectangle[] m_boundingBox;
        /// <summary>
        /// When true, SCAN stands in for the current state in m_sprite, m_localBound, Origin and
        /// Display without changing m_state, so the real state shows again once this is cleared.
        /// </summary>
        public bool m_changeScan;

        /// <summary>
        /// Process also reads the MAOU frame through this accessor, so it follows SCAN whenever
        /// m_changeScan is set.
        /// </summary>
        public CLASS_SPR m_sprite
        {
            get
            {
                if (m_changeScan == true)
                    return m_sprCat[(int)GACT_STATE.SCAN];
                else
                    return m_sprCat[(int)m_state];
            }
        }

        /// <summary>
        /// Coordinates lie within the sprite frame as computed in the constructor, not in world
        /// space.
        /// </summary>
        public Rectangle m_localBound
        {
            get
            {
                if (m_changeScan == true)
                    return m_boundingBox[(int)GACT_STATE.SCAN];
                else
                    return m_boundingBox[(int)m_state];
            }
        }

        /// <summary>
        /// Built from the sprite's origin fields, which the constructor places at the bottom of the
        /// frame, or 24 pixels above it on ladders.
        /// </summary>
        public Vector2 Origin
        {
            get
            {
                if (m_changeScan == true)
                    return new Vector2(m_sprCat[(int)GACT_STATE.SCAN].m_sprOriginX,m_sprCat[(int)GACT_STATE.SCAN].m_sprOriginY);
                else
                    return new Vector2(m_sprCat[(int)m_state].m_sprOriginX,m_sprCat[(int)m_state].m_sprOriginY);
            }
        }

        /// <summary>
        /// Every sprite gets its sheet, speed, bottom-anchored origin and depth, then its Old
        /// origins, and finally its hit box; the box arithmetic reads the frame sizes that loading
        /// produced.
        /// </summary>
        public GAME_CatState(ContentManager _content, SpriteBatch _spriteBatch)
        {
            //Chargement des sprites et des rectangles
            m_sprCat = new CLASS_SPR[(int)GACT_STATE.NB];
            m_boundingBox = new Rectangle[(int)GACT_STATE.NB];

            //////////////////////////////////
            //Idle : Done
            m_sprCat[(int)GACT_STATE.IDLE] = new CLASS_SPR("GAME/Cat/GAME_Cat_idle", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.IDLE].m_sprAnmSpeed = 6;
            // Setting origin Y to the full frame height anchors the sprite at the bottom of its
            // frame, the same edge the hit rectangles below sit on.
            m_sprCat[(int)GACT_STATE.IDLE].m_sprOriginY = m_sprCat[(int)GACT_STATE.IDLE].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.IDLE].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.IDLE].m_sprZOld = Z_CAT;
            ///////////////////////////////////
            //Walk : Done
            m_sprCat[(int)GACT_STATE.WALK] = new CLASS_SPR("GAME/Cat/GAME_Cat_walk", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.WALK].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.WALK].m_sprOriginY = m_sprCat[(int)GACT_STATE.WALK].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.WALK].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.WALK].m_sprZOld = Z_CAT;

            ///////////////////////////////////
            //Run
            m_sprCat[(int)GACT_STATE.RUN] = new CLASS_SPR("GAME/Cat/GAME_Cat_run", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.RUN].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.RUN].m_sprOriginY = m_sprCat[(int)GACT_STATE.RUN].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.RUN].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.RUN].m_sprZOld = Z_CAT;

            ///////////////////////////////////
            //SpinWalk
            m_sprCat[(int)GACT_STATE.SPIN_WALK] = new CLASS_SPR("GAME/Cat/GAME_Cat_spin_walk", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprAnmSpeed = 3;
            m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprOriginY = m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprFrmHeight;
            m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprZ = Z_CAT;
            m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprZOld = Z_CAT;

            ////////////////////////////////////////
            //SpinRun
            m_sprCat[(int)GACT_STATE.SPIN_RUN] = new CLASS_SPR("GAME/Cat/GAME_Cat_spin_run", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprAnmSpeed = 3;
            m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprOriginY = m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprFrmHeight;
            m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.SPIN_RUN].m_sprZOld = Z_CAT;

            ///////////////////////////////////////
            //Crouch
            m_sprCat[(int)GACT_STATE.CROUCH] = new CLASS_SPR("GAME/Cat/GAME_Cat_crouch", _content, _spriteBatch);
            // m_sprFrmStop is read right after loading, so the loop frame comes from whatever stop
            // frame the CLASS_SPR constructor set; crouch, hit-crouch, dead and win loop at that
            // frame, while jump and meow use the one before it.
            m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmLoop = m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmStop;
            m_sprCat[(int)GACT_STATE.CROUCH].m_sprAnmSpeed = 4;
            m_sprCat[(int)GACT_STATE.CROUCH].m_sprOriginY = m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.CROUCH].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.CROUCH].m_sprZOld = Z_CAT;

            /////////////////////////////////////////
            //HitCrouch
            m_sprCat[(int)GACT_STATE.HIT_CROUCH] = new CLASS_SPR("GAME/Cat/GAME_Cat_hit_crouch", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmLoop = m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmStop;
            m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprAnmSpeed = 4;
            m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprOriginY = m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmHeight;
            m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.HIT_CROUCH].m_sprZOld = Z_CAT;

            /////////////////////////////////////////////
            //Jump
            m_sprCat[(int)GACT_STATE.JUMP] = new CLASS_SPR("GAME/Cat/GAME_Cat_jump", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmLoop = m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmStop - 1;
            m_sprCat[(int)GACT_STATE.JUMP].m_sprAnmSpeed = 4;
            m_sprCat[(int)GACT_STATE.JUMP].m_sprOriginY = m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.JUMP].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.JUMP].m_sprZOld = Z_CAT;

            /////////////////////////////////////////
            //Fall
            m_sprCat[(int)GACT_STATE.FALL] = new CLASS_SPR("GAME/Cat/GAME_Cat_fall", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.FALL].m_sprAnmSpeed = 4;
            m_sprCat[(int)GACT_STATE.FALL].m_sprOriginY = m_sprCat[(int)GACT_STATE.FALL].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.FALL].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.FALL].m_sprZOld = Z_CAT;

            //////////////////////////////////////////
            //LadderIdle
            m_sprCat[(int)GACT_STATE.LADDER_IDLE] = new CLASS_SPR("GAME/Cat/GAME_Cat_ladder_idle", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprAnmSpeed = 6;
            // Ladder sprites anchor 24 pixels above the frame bottom, and the ladder rectangles
            // below are raised by the same 24 so that box and origin still meet.
            m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprOriginY = m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprFrmHeight - 24;
            m_sprCat[(int) GACT_STATE.LADDER_IDLE].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.LADDER_IDLE].m_sprZOld = Z_CAT;

            /////////////////////////////////////////
            //LadderClimb
            m_sprCat[(int)GACT_STATE.LADDER_CLIMB] = new CLASS_SPR("GAME/Cat/GAME_Cat_ladder_climb", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprOriginY = m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprFrmHeight - 24;
            m_sprCat[(int) GACT_STATE.LADDER_CLIMB].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.LADDER_CLIMB].m_sprZOld = Z_CAT;

            //////////////////////////////////////////
            //Maou
            m_sprCat[(int)GACT_STATE.MAOU] = new CLASS_SPR("GAME/Cat/GAME_Cat_meow", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmLoop = m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmStop - 1;
            m_sprCat[(int)GACT_STATE.MAOU].m_sprAnmSpeed = 4;
            m_sprCat[(int)GACT_STATE.MAOU].m_sprOriginY = m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.MAOU].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.MAOU].m_sprZOld = Z_CAT;

            ////////////////////////////////////////
            //Hit
            m_sprCat[(int)GACT_STATE.HIT] = new CLASS_SPR("GAME/Cat/GAME_Cat_hit", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.HIT].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.HIT].m_sprOriginY = m_sprCat[(int)GACT_STATE.HIT].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.HIT].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.HIT].m_sprZOld = Z_CAT;

            ///////////////////////////////////////////////
            //Drowned
            m_sprCat[(int)GACT_STATE.DROWNED] = new CLASS_SPR("GAME/Cat/GAME_Cat_drowned", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.DROWNED].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.DROWNED].m_sprOriginY = m_sprCat[(int)GACT_STATE.DROWNED].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.DROWNED].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.DROWNED].m_sprZOld = Z_CAT;

            ////////////////////////////////////////////////
            //Drowned Return
            m_sprCat[(int)GACT_STATE.DROWNED_RETURN] = new CLASS_SPR("GAME/Cat/GAME_Cat_drowned_return", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.DROWNED_RETURN].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.DROWNED_RETURN].m_sprOriginY = m_sprCat[(int)GACT_STATE.DROWNED_RETURN].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.DROWNED_RETURN].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.DROWNED_RETURN].m_sprZOld = Z_CAT;

            ///////////////////////////////////////////////
            //Dead
            m_sprCat[(int)GACT_STATE.DEAD] = new CLASS_SPR("GAME/Cat/GAME_Cat_dead", _content, _spriteBatch);
            // The recalculation runs before m_sprFrmStop is copied, so the loop frame takes
            // whatever stop value it leaves; WIN does the same.
            m_sprCat[(int)GACT_STATE.DEAD].Ark_SprRecalcAnim(2, false);
            m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmLoop = m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmStop;
            m_sprCat[(int)GACT_STATE.DEAD].m_sprAnmSpeed = 4;
            m_sprCat[(int)GACT_STATE.DEAD].m_sprOriginY = m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.DEAD].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.DEAD].m_sprZOld = Z_CAT;
            
            //////////////////////////////////////////////
            //WIN
            m_sprCat[(int)GACT_STATE.WIN] = new CLASS_SPR("GAME/Cat/GAME_Cat_win", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.WIN].Ark_SprRecalcAnim(2, false);
            m_sprCat[(int)GACT_STATE.WIN].m_sprFrmLoop = m_sprCat[(int)GACT_STATE.WIN].m_sprFrmStop;
            m_sprCat[(int)GACT_STATE.WIN].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.WIN].m_sprOriginY = m_sprCat[(int)GACT_STATE.WIN].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.WIN].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.WIN].m_sprZOld = Z_CAT;

            ////////////////////////////////////////////////////
            //TOXIC
            m_sprCat[(int)GACT_STATE.TOXIC] = new CLASS_SPR("GAME/Cat/GAME_Cat_toxic", _content, _spriteBatch);
            m_sprCat[(int)GACT_STATE.TOXIC].m_sprAnmSpeed = 6;
            m_sprCat[(int)GACT_STATE.TOXIC].m_sprOriginY = m_sprCat[(int)GACT_STATE.TOXIC].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.TOXIC].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.TOXIC].m_sprZOld = Z_CAT;

            ///////////////////////////////////////////////////
            //SCAN
            m_sprCat[(int)GACT_STATE.SCAN] = new CLASS_SPR("GAME/Cat/GAME_Cat_scan", _content, _spriteBatch);
            // SCAN keeps CLASS_SPR's default animation speed because no m_sprAnmSpeed is set.
            m_sprCat[(int)GACT_STATE.SCAN].m_sprOriginY = m_sprCat[(int)GACT_STATE.SCAN].m_sprFrmHeight;
            m_sprCat[(int) GACT_STATE.SCAN].m_sprZ = Z_CAT;
            m_sprCat[(int) GACT_STATE.SCAN].m_sprZOld = Z_CAT;

            // Copies each final origin into the Old fields; this loop must stay after every origin
            // assignment above, or the Old fields would hold earlier values.
            for (int pattern = 0; pattern < (int) GACT_STATE.NB; pattern++)
            {
                if (m_sprCat[pattern] != null)
                {
                    m_sprCat[pattern].m_sprOriginXOld = m_sprCat[pattern].m_sprOriginX;
                    m_sprCat[pattern].m_sprOriginYOld = m_sprCat[pattern].m_sprOriginY;
                }
            }

            //////////////////////////////////
            //DEFINITION DES RECTANGLES et ORIGINES
            //Idle
            int w,h,x,y;
            // Each box is the frame shrunk by a width margin and a height margin, centred
            // horizontally and flush with the frame bottom, so x is half the width margin and y
            // equals the height margin. For a 256 by 200 frame, IDLE gives w = 68, x = 94, h = 55
            // and y = 145, so the box spans 145 to 200 and ends on the origin line.
            w = m_sprCat[(int)GACT_STATE.IDLE].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.IDLE].m_sprFrmWidth - w)/2;
            h = m_sprCat[(int)GACT_STATE.IDLE].m_sprFrmHeight - 145;
            y = m_sprCat[(int)GACT_STATE.IDLE].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.IDLE] = new Rectangle(x, y, w, h);

            //Walk
            w = m_sprCat[(int)GACT_STATE.WALK].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.WALK].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.WALK].m_sprFrmHeight - 145;
            y = m_sprCat[(int)GACT_STATE.WALK].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.WALK] = new Rectangle(x, y, w, h);

            //Run
            w = m_sprCat[(int)GACT_STATE.RUN].m_sprFrmWidth - 164;
            x = (m_sprCat[(int)GACT_STATE.RUN].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.RUN].m_sprFrmHeight - 145;
            y = m_sprCat[(int)GACT_STATE.RUN].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.RUN] = new Rectangle(x, y, w, h);

            //SpinWalk
            w = m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprFrmHeight - 145;
            y = m_sprCat[(int)GACT_STATE.SPIN_WALK].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.SPIN_WALK] = new Rectangle(x, y, w, h);

            //SpinRun
            w = m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprFrmHeight - 145;
            y = m_sprCat[(int)GACT_STATE.SPIN_RUN].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.SPIN_RUN] = new Rectangle(x, y, w, h);

            //Crouch
            w = m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmWidth - 168;
            x = (m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmHeight - 192;
            y = m_sprCat[(int)GACT_STATE.CROUCH].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.CROUCH] = new Rectangle(x, y, w, h);

            //Hit_Crouch
            w = m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmWidth - 168;
            x = (m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmHeight - 192;
            y = m_sprCat[(int)GACT_STATE.HIT_CROUCH].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.HIT_CROUCH] = new Rectangle(x, y, w, h);

            //Jump
            w = m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmWidth - w) / 2;
            // Jump, fall and ladder boxes trim only 135 from the height, so they stand 10 pixels
            // taller than the 145 trim of standing states for the same frame height.
            h = m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmHeight - 135;
            y = m_sprCat[(int)GACT_STATE.JUMP].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.JUMP] = new Rectangle(x, y, w, h);

            //Fall
            w = m_sprCat[(int)GACT_STATE.FALL].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.FALL].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.FALL].m_sprFrmHeight - 135;
            y = m_sprCat[(int)GACT_STATE.FALL].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.FALL] = new Rectangle(x, y, w, h);

            //Ladder_Idle
            w = m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprFrmHeight - 135;
            // The extra 24 lifts the box to the ladder origin: with a 200-high frame, h = 65 and y
            // = 111, so the box ends at 176, which is the origin Y.
            y = m_sprCat[(int)GACT_STATE.LADDER_IDLE].m_sprFrmHeight - h - 24;
            m_boundingBox[(int)GACT_STATE.LADDER_IDLE] = new Rectangle(x, y, w, h);

            //Ladder_Climb
            w = m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprFrmHeight - 135;
            y = m_sprCat[(int)GACT_STATE.LADDER_CLIMB].m_sprFrmHeight - h - 24;
            m_boundingBox[(int)GACT_STATE.LADDER_CLIMB] = new Rectangle(x, y, w, h);

            //Maou
            w = m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmHeight - 160;
            y = m_sprCat[(int)GACT_STATE.MAOU].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.MAOU] = new Rectangle(x, y, w, h);

            //Hit
            w = m_sprCat[(int)GACT_STATE.HIT].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.HIT].m_sprFrmWidth - w) / 2;
            // Hit trims 130, the smallest height margin apart from TOXIC and SCAN.
            h = m_sprCat[(int)GACT_STATE.HIT].m_sprFrmHeight - 130;
            y = m_sprCat[(int)GACT_STATE.HIT].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.HIT] = new Rectangle(x, y, w, h);

            //DEAD
            w = m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmHeight - 160;
            y = m_sprCat[(int)GACT_STATE.DEAD].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.DEAD] = new Rectangle(x, y, w, h);

            //WIN
            w = m_sprCat[(int)GACT_STATE.WIN].m_sprFrmWidth - 188;
            x = (m_sprCat[(int)GACT_STATE.WIN].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.WIN].m_sprFrmHeight - 160;
            y = m_sprCat[(int)GACT_STATE.WIN].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.WIN] = new Rectangle(x, y, w, h);

            //TOXIC
            w = m_sprCat[(int)GACT_STATE.TOXIC].m_sprFrmWidth;
            x = (m_sprCat[(int)GACT_STATE.TOXIC].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.TOXIC].m_sprFrmHeight - 30;
            y = m_sprCat[(int)GACT_STATE.TOXIC].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.TOXIC] = new Rectangle(x, y, w, h);

            //SCAN
            w = m_sprCat[(int)GACT_STATE.SCAN].m_sprFrmWidth;
            x = (m_sprCat[(int)GACT_STATE.SCAN].m_sprFrmWidth - w) / 2;
            h = m_sprCat[(int)GACT_STATE.SCAN].m_sprFrmHeight - 30;
            y = m_sprCat[(int)GACT_STATE.SCAN].m_sprFrmHeight - h;
            m_boundingBox[(int)GACT_STATE.SCAN] = new Rectangle(x, y, w, h);


            GACT_SetState(GACT_STATE.IDLE);
            m_changeScan = false;
        }

        #region STATS_INFO

        /// <summary>
        /// Ignores NB, NONE and any repeat of the current state, so asking again for the running
        /// state never rewinds it. For example, from WALK a MAOU request stores WALK in m_nextState
        /// and plays MAOU; a RUN request during the meow only overwrites m_nextState, and Process
        /// later switches to RUN.
        /// </summary>
        public void GACT_SetState(GACT_STATE _newState)
        {
            if (_newState >= GACT_STATE.IDLE && _newState < GACT_STATE.NB && m_state != _newState)
            {
                if (m_state == GACT_STATE.MAOU)
                {
                    m_nextState = _newState;
                    return;
                }
                // Storing the interrupted state makes MAOU return to it when no other request
                // arrives.
                if (_newState == GACT_STATE.MAOU)
                    m_nextState = m_state;

                m_state = _newState;

                switch (m_state)
                {
                    ///////////////////////////////////
                    //IDLE
                    case GACT_STATE.IDLE:
                        // IDLE and WALK reset only the speed counter and, unlike the other states,
                        // leave m_gphFrmCur untouched.
                        m_sprCat[(int)m_state].m_sprAnmSpeedCur = 0;
                        break;
                    ////////////////////////////////
                    //WALK
                    case GACT_STATE.WALK:
                        m_sprCat[(int)m_state].m_sprAnmSpeedCur = 0;
                        break;
                    //////////////////////////////////
                    //WIN
                    case GACT_STATE.WIN:
                        m_sprCat[(int)m_state].m_gphFrmCur = 0;
                        m_sprCat[(int)m_state].m_sprAnmSpeedCur = 0;
                        // WIN also forces alpha to 255 as well as rewinding.
                        m_sprCat[(int)m_state].m_sprRGBA.A = 255;
                        break;
                    default:
                        // Every other state, MAOU included, restarts at frame 0 with a cleared
                        // speed counter.
                        m_sprCat[(int)m_state].m_gphFrmCur = 0;
                        m_sprCat[(int)m_state].m_sprAnmSpeedCur = 0;
                        break;
                }
            }
        }

        public void Process()
        {
            switch (m_state)
            {
                //////////////////////////////
                //MAOU
                case GACT_STATE.MAOU:
                    // MAOU ends on its last frame, m_sprFrmNb - 1; for a 6-frame sheet that is
                    // frame 5.
                    if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmNb - 1)
                    {
                        // Setting m_state to NB, which no real state equals, gets GACT_SetState
                        // past both its same-state check and its MAOU deferral, so m_nextState is
                        // applied and rewound even when it equals the state MAOU interrupted.
                        m_state = GACT_STATE.NB;
                        GACT_SetState(m_nextState);
                    }
                    break;
            }
        }
        #endregion

        public void Display(bool _displayToxic)
        {
            // Scan mode draws only the SCAN sprite, with its FLIPH flag reset, and skips the toxic
            // branch.
            if (m_changeScan == true)
            {
                m_sprCat[(int) GACT_STATE.SCAN].Ark_SprResetFlg(FLG_GPH.FLIPH);
                m_sprCat[(int) GACT_STATE.SCAN].Ark_SprDisplayToZSort();
                return;
            }
            // TOXIC is drawn instead of the state sprite, not on top of it, except in HIT,
            // DROWNED, DEAD, MAOU and WIN, which always show their own animation.
            if (_displayToxic == true && m_state != GACT_STATE.HIT && m_state != GACT_STATE.DROWNED
                && m_state != GACT_STATE.DEAD && m_state != GACT_STATE.MAOU && m_state != GACT_STATE.WIN)
            {
                // TOXIC takes the current sprite's position and horizontal flip on every Display
                // call, so it stands in the same place facing the same way.
                m_sprCat[(int) GACT_STATE.TOXIC].m_sprX = m_sprCat[(int) m_state].m_sprX;
                m_sprCat[(int) GACT_STATE.TOXIC].m_sprY = m_sprCat[(int) m_state].m_sprY;
                if ((m_sprCat[(int)m_state].m_gphFlg & FLG_GPH.FLIPH) != 0)
                    m_sprCat[(int)GACT_STATE.TOXIC].m_gphFlg |= FLG_GPH.FLIPH;
                else
                    m_sprCat[(int)GACT_STATE.TOXIC].Ark_SprResetFlg(FLG_GPH.FLIPH);

                m_sprCat[(int) GACT_STATE.TOXIC].Ark_SprDisplayToZSort();
            }
            else
                m_sprCat[(int) m_state].Ark_SprDisplayToZSort();
        }
    }
}
