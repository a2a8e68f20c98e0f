/*
 * Defines the enemies of a tile-based level: their patrol walking, their turning at walls and
 * holes, their hit boxes and their deferred death. GAEN_Initialisation must run once before any
 * enemy is built, because it fills a static table of template sprites indexed by type and state,
 * and each constructor builds its own per-state sprites from that table. The constructor also
 * picks a speed and patrol range by type and derives one hit box per state from the frame sizes.
 * Each frame, Update checks death, applies any kill requested through ToKill, probes the tiles
 * ahead and walks within the patrol range. Display then draws the sprite for the current state.
 * BoundingRectangle joins the live position, the sprite origin and the per-state box, and both
 * collision helpers test against it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LowLevel;

namespace Scale.GAME
{
    class GAME_Enemy
    {
        #region const MOVTILE
        /// <summary>
        /// Patrol half-widths in tiles, measured either side of the start position. Update clamps
        /// the walk to startPosition.X ± GATI_WIDTH × this count, so a value of 2 with 88-pixel
        /// tiles gives ±176 pixels. A value of 0 makes the enemy stand still and turn to face the
        /// player each frame.
        /// </summary>
        private const int GAEN_MOVTILE_APPLE_NB     = 1;
        private const int GAEN_MOVTILE_APPLE0_NB    = 0;
        private const int GAEN_MOVTILE_FLOWER_NB    = 2;
        private const int GAEN_MOVTILE_TRUNK_NB     = 3;
        private const int GAEN_MOVTILE_MUSHROOM_NB  = 1;
        private const int GAEN_MOVTILE_DUCK_NB      = 2;
        private const int GAEN_MOVTILE_DUCKSOLDIER_NB = 2;
        private const int GAEN_MOVTILE_ACORN_NB     = 1;
        private const int GAEN_MOVTILE_CHESTNUT_NB  = 2;
        private const int GAEN_MOVTILE_BIRD_NB      = 4;
        private const int GAEN_MOVTILE_HEDGEHOG_NB  = 4;
        private const int GAEN_MOVTILE_PIG_NB       = 5;
        private const int GAEN_MOVTILE_COSMOCAT_NB  = 2;
        private const int GAEN_MOVTILE_ALIEN_NB     = 4;
        private const int GAEN_MOVTILE_ROBOT_NB      = 0;
        private const int GAEN_MOVTILE_SPACECOW_NB   = 5;
        private const int GAEN_MOVTILE_BOX_NB       = 2;
        private const int GAEN_MOVTILE_GHOST_NB       = 4;
        private const int GAEN_MOVTILE_MOUSE_NB      = 0;
        private const int GAEN_MOVTILE_MRHAT_NB      = 2;
        private const int GAEN_MOVTILE_ROCKHEAD_NB   = 0;
        private const int GAEN_MOVTILE_WEATHERMACHINE_NB = 0;
        private const int GAEN_MOVTILE_BULLDOG_NB      = 0;
        private const int GAEN_MOVTILE_BOSS_NB       = 10;
        #endregion

        /// <summary>
        /// The constructor sets this for every listed type. The initialiser only matters for a type
        /// value the constructor's switch does not name. Update uses it both as the patrol
        /// half-width and as the test for whether the enemy walks at all.
        /// </summary>
        protected int m_movingLimitTileNb = GAEN_MOVTILE_APPLE_NB;

        #region const SPEED
        /// <summary>
        /// Speeds in pixels per second, because Update multiplies them by the elapsed seconds.
        /// Example: the default 128 over a 1/60-second frame moves about 2.13 pixels.
        /// </summary>
        private const float GAEN_SPEED_DEFAULT  = 128f;
        private const float GAEN_SPEED_FLOWER   = 200f;
        private const float GAEN_SPEED_DUCK     = 256f;
        private const float GAEN_SPEED_CHESTNUT = 192f;
        private const float GAEN_SPEED_HEDGEHOG = 96f;
        private const float GAEN_SPEED_BIRD     = 192f;
        private const float GAEN_SPEED_COSMOCAT = 320f;
        private const float GAEN_SPEED_ALIEN    = 192f;
        private const float GAEN_SPEED_GHOST    = 192f;
        private const float GAEN_SPEED_MRHAT    = 256f;
        /// <summary>
        /// These three are protected, unlike the other speeds, so derived classes can read them.
        /// The constructor starts BOSS at GAEN_SPEED_BOSS_WALK.
        /// </summary>
        protected const float GAEN_SPEED_PIG_ANGRY = 896f;
        protected const float GAEN_SPEED_BOSS_WALK = 128f;
        protected const float GAEN_SPEED_BOSS_ANGRY = 896f;
        #endregion

        /// <summary>
        /// Per-instance sprites, one slot per GAEN_STATE. The constructor fills them from the
        /// static templates, and m_sprite, Display and GAEN_SetState all index into this array with
        /// m_state.
        /// </summary>
        public CLASS_SPR[] m_sprEnemy;
        /// <summary>
        /// Shared across all enemies and filled only by GAEN_Initialisation. The first index is the
        /// GAEN_TYPE value and the second is the GAEN_STATE value. The constructor reads it, so an
        /// enemy built before initialisation has no templates to start from.
        /// </summary>
        private static CLASS_SPR[,] m_sprEnemies;

        public CLASS_SPR m_sprite
        {
            // Indexed by the current state. ATTACK and JUMP are null for types without those
            // animations, and DIE is null for WEATHERMACHINE, so a state must only be set when its
            // sprite exists.
            get { return m_sprEnemy[(int)m_state]; }
        }
        /// <summary>
        /// One hit box per state, stored in the frame's own pixel space, with (0,0) at the top-left
        /// of the sprite frame. The constructor computes each box from that state's frame size.
        /// </summary>
        protected Rectangle[] m_boundingBox;
        public Rectangle localBounds
        {
            // The box array also has empty entries for states that have no sprite. Those entries
            // are all-zero rectangles.
            get { return m_boundingBox[(int)m_state]; }
        }

        /// <summary>
        /// Indexes both m_sprEnemy and m_boundingBox. In this class it changes only through
        /// GAEN_SetState, which also rewinds the new animation.
        /// </summary>
        protected GAEN_STATE m_state;
        /// <summary>
        /// Set by Kill and cleared by Reset. While it is true, Update returns at once, and Display
        /// stops drawing once the fade ends.
        /// </summary>
        public bool m_dead;
        /// <summary>
        /// Cleared by both the constructor and Reset.
        /// </summary>
        public bool m_invisible;
        public GAEN_TYPE m_type;
        /// <summary>
        /// Pixels per second, used as the horizontal velocity magnitude in Update.
        /// </summary>
        protected float m_speed;
        public short m_enigma = -1;
        public bool m_toSkip;

        // kill requested, applied on next update
        protected bool m_isToKill;
        /// <summary>
        /// Holds the flag passed to ToKill until Update hands it to Kill on the next frame.
        /// </summary>
        protected bool m_maouKill;

        /// <summary>
        /// Used as a sign. Update multiplies by (int)direction for velocity and for the tile probe,
        /// and negates it to turn around. Display flips the sprite when its value is positive.
        /// </summary>
        protected GA_FaceDirection direction = GA_FaceDirection.Left;


        /// <summary>
        /// World position of the enemy's feet, since every sprite's origin Y is its frame height.
        /// Update moves it along X only.
        /// </summary>
        protected Vector2 position;
        /// <summary>
        /// The setter lets other code move the enemy directly. The patrol clamp in Update is still
        /// measured from startPosition, so an enemy placed beyond its range snaps back to the
        /// nearer limit on its next walking frame.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Fixed at construction. Update measures the patrol distance from its X, and for BOSS it
        /// also takes the tile row from its Y.
        /// </summary>
        protected Vector2 startPosition;
        protected Point startCase;

        /// <summary>
        /// Supplies tile collisions and the player's position to Update, and the level state that
        /// Display checks before flipping.
        /// </summary>
        protected Level level;
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Countdown in seconds. While it is above zero, Update skips both movement and tile
        /// probes.
        /// </summary>
        protected float waitTime;

        /// <summary>
        /// Rebuilt on every access from the current state's sprite and box, so it changes size as
        /// the state changes. Callers that read it several times, as ColPointInRect does, recompute
        /// it each time.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // The hit box is stored relative to the top-left of the sprite frame. Subtracting
                // the sprite origin turns the world position into that corner. The origin Y is set
                // to the frame height, so Position.Y marks the enemy's feet.
                int left    = (int)Math.Round(Position.X - m_sprite.m_sprOriginX) + localBounds.X;
                int top     = (int)Math.Round(Position.Y - m_sprite.m_sprOriginY) + localBounds.Y;

                // Example: Position (400,300), sprite origin (100,200) and box (60,136,78,24) give
                // left 400-100+60=360 and top 300-200+136=236. The rectangle is (360,236,78,24),
                // and its bottom at 260 sits 40 pixels above the feet.
                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        #region static initialisation
        /// <summary>
        /// Loads every enemy's art through the content manager. It must run once before any
        /// GAME_Enemy is constructed, and calling it again allocates a fresh table and loads every
        /// type again.
        /// </summary>
        public static void GAEN_Initialisation(ContentManager _content, SpriteBatch _spriteBatch)
        {
            // Four sprite slots per type, one for each state. Slots for missing animations stay
            // null.
            m_sprEnemies = new CLASS_SPR[(int)GAEN_TYPE.NB, 4];

            // Every type that can be spawned must appear in this list, because the constructor
            // builds its sprites from the row loaded here. Each call fills one row of the table.
            LoadEnemy(GAEN_TYPE.APPLE, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.APPLE0, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.FLOWER, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.TRUNK, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.MUSHROOM, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.DUCK, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.DUCKSOLDIER, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.ACORN, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.CHESTNUT, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.BIRD, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.HEDGEHOG, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.PIG, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.COSMOCAT, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.ALIEN, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.ROBOT, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.SPACECOW, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.BOX, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.GHOST, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.MOUSE, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.MRHAT, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.ROCKHEAD, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.WEATHERMACHINE, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.BULLDOG, _content, _spriteBatch);
            LoadEnemy(GAEN_TYPE.BOSS, _content, _spriteBatch);
        }
        /// <summary>
        /// Builds the template sprites for one type. The MOVE template is built for every type,
        /// ATTACK for nine types, JUMP for three and DIE for all but WEATHERMACHINE. Each template
        /// is anchored at the foot of its frame. The final loop then records each origin into the
        /// Old fields.
        /// </summary>
        private static void LoadEnemy(GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
        {
            #region static sprite declaration
            String assetName;
            // Maps the type to the folder and file stem used in every asset path below. The two
            // apple types share one name, so they load the same files.
            switch (_type)
            {
                case GAEN_TYPE.ACORN: assetName = "Acorn"; break;
                case GAEN_TYPE.ALIEN: assetName = "Alien"; break;
                case GAEN_TYPE.APPLE: assetName = "Apple"; break;
                case GAEN_TYPE.APPLE0: assetName = "Apple"; break;
                case GAEN_TYPE.BIRD: assetName = "Bird"; break;
                case GAEN_TYPE.BOX: assetName = "Box"; break;
                case GAEN_TYPE.CHESTNUT: assetName = "Chestnut"; break;
                case GAEN_TYPE.COSMOCAT: assetName = "Cosmocat"; break;
                case GAEN_TYPE.DUCK: assetName = "Duck"; break;
                case GAEN_TYPE.DUCKSOLDIER: assetName = "Ducksoldier"; break;
                case GAEN_TYPE.FLOWER: assetName = "Flower"; break;
                case GAEN_TYPE.GHOST: assetName = "Ghost"; break;
                case GAEN_TYPE.HEDGEHOG: assetName = "Hedgehog"; break;
                case GAEN_TYPE.MOUSE: assetName = "Mouse"; break;
                case GAEN_TYPE.MRHAT: assetName = "MrHat"; break;
                case GAEN_TYPE.MUSHROOM: assetName = "Mushroom"; break;
                case GAEN_TYPE.PIG: assetName = "Pig"; break;
                case GAEN_TYPE.ROBOT: assetName = "Robot"; break;
                case GAEN_TYPE.ROCKHEAD: assetName = "Rockhead"; break;
                case GAEN_TYPE.SPACECOW: assetName = "Spacecow"; break;
                case GAEN_TYPE.TRUNK: assetName = "Trunk"; break;
                case GAEN_TYPE.WEATHERMACHINE: assetName = "WeatherMachine"; break;
                case GAEN_TYPE.BULLDOG: assetName = "Bulldog"; break;
                case GAEN_TYPE.BOSS: assetName = "Boss"; break;
                default: assetName = ""; break;
            }
            #endregion

            #region loading
            #region move
            // Asset paths follow the form GAME/Enemies/<name>/GAME_<name>_<state>. APPLE and
            // APPLE0 share the same assets.
            m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE] = new CLASS_SPR("GAME/Enemies/" + assetName + "/GAME_" + assetName + "_move", _content, _spriteBatch);

                // basic
                switch (_type)
                {
                    // Animation speed of the MOVE template per type. The constructor repeats this
                    // exact table on each instance's sprite, so a change here must be made in both
                    // places.
                    case GAEN_TYPE.TRUNK: m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprAnmSpeed = 12; break;
                    case GAEN_TYPE.DUCK: 
                    case GAEN_TYPE.WEATHERMACHINE: m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprAnmSpeed = 6; break;
                    case GAEN_TYPE.ACORN: m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprAnmSpeed = 5; break;
                    case GAEN_TYPE.CHESTNUT:
                    case GAEN_TYPE.COSMOCAT:
                    case GAEN_TYPE.MRHAT: m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprAnmSpeed = 4; break;
                    case GAEN_TYPE.BULLDOG: m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprAnmSpeed = 7; break;
                    default: m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprAnmSpeed = 6; break;
                }
                // Putting the origin at the bottom of the frame anchors sprites by their feet.
                m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprOriginY = m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprFrmHeight;

                // Effect move sin
                if (_type == GAEN_TYPE.BIRD || _type == GAEN_TYPE.ALIEN || _type == GAEN_TYPE.GHOST)
                {
                    // Only the three types whose hit boxes are centred vertically get the sine
                    // movement effect, and only on MOVE. The effect is set up by the call and then
                    // switched on by the flag on the next line.
                    m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].Ark_SprSetEffectMoveSin(40, 0, 12);
                    m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprEftMoveSinOn = true;
                }

                // other
                m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprZ = 300;
                // Z and its Old copy are set to the same value, and every state of every type uses
                // 300. Switching state therefore never changes an enemy's place in the sort order.
                m_sprEnemies[(int)_type, (int)GAEN_STATE.MOVE].m_sprZOld = 300;
                #endregion
            #region attack
            // Nine types own an attack animation. The constructor tests the same list before it
            // reads this slot, so the two lists must stay identical.
            if (    _type == GAEN_TYPE.BIRD
                ||  _type == GAEN_TYPE.ALIEN
                ||  _type == GAEN_TYPE.GHOST
                ||  _type == GAEN_TYPE.PIG
                ||  _type == GAEN_TYPE.SPACECOW
                ||  _type == GAEN_TYPE.ROBOT
                ||  _type == GAEN_TYPE.MOUSE
                ||  _type == GAEN_TYPE.BULLDOG
                ||  _type == GAEN_TYPE.BOSS)
            {
                m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK] = new CLASS_SPR("GAME/Enemies/" + assetName + "/GAME_" + assetName + "_attack", _content, _spriteBatch);

                // The three types that also own a jump animation play their attack more slowly, at
                // 6 rather than 3, and hold its last frame.
                if (    _type == GAEN_TYPE.ROBOT
                    ||  _type == GAEN_TYPE.MOUSE
                    ||  _type == GAEN_TYPE.BOSS)
                {
                    // basic
                    m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprAnmSpeed = 6;
                    // Setting the loop frame to the stop frame makes the animation hold on its
                    // last frame instead of cycling.
                    m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprFrmLoop = m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprFrmStop;
                }
                else
                {
                    // basic
                    m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprAnmSpeed = 3;
                }

                // basic
                m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprOriginY = m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprFrmHeight;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprZ = 300;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK].m_sprZOld = 300;
            }
            else
            {
                // The null is written explicitly, so m_sprite returns null for ATTACK on the other
                // types.
                m_sprEnemies[(int)_type, (int)GAEN_STATE.ATTACK] = null;
            }
            #endregion
            #region jump
            // JUMP exists only for ROBOT, MOUSE and BOSS. No else branch is needed, because the
            // other types' slots are still null from the array allocation.
            if (_type == GAEN_TYPE.ROBOT || _type == GAEN_TYPE.MOUSE || _type == GAEN_TYPE.BOSS)
            {
                m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP] = new CLASS_SPR("GAME/Enemies/" + assetName + "/GAME_" + assetName + "_jump", _content, _spriteBatch);

                // basic
                m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprAnmSpeed = 6;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprFrmLoop = m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprFrmStop;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprOriginY = m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprFrmHeight;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprZ = 300;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.JUMP].m_sprZOld = 300;
            }
            #endregion
            #region die
            // Every type except WEATHERMACHINE gets a death animation.
            if (_type != GAEN_TYPE.WEATHERMACHINE)
            {
                m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE] = new CLASS_SPR("GAME/Enemies/" + assetName + "/GAME_" + assetName + "_die", _content, _spriteBatch);

                // basic
                switch (_type)
                {
                    // Nine types play their death animation at speed 3, BOX at 4 and the rest at
                    // 6. The switch below uses the same nine types to choose the loop frame, so
                    // the two lists must stay in sync.
                    case GAEN_TYPE.DUCK:
                    case GAEN_TYPE.DUCKSOLDIER:
                    case GAEN_TYPE.PIG:
                    case GAEN_TYPE.ALIEN:
                    case GAEN_TYPE.ROBOT:
                    case GAEN_TYPE.SPACECOW:
                    case GAEN_TYPE.GHOST:
                    case GAEN_TYPE.ROCKHEAD:
                    case GAEN_TYPE.BULLDOG:
                        m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprAnmSpeed = 3;
                        break;
                    case GAEN_TYPE.BOX: m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprAnmSpeed = 4; break;
                    default: m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprAnmSpeed = 6; break;
                }

                // Chooses where the death animation loops, for the same nine types as the speed
                // switch above.
                switch (_type)
                {
                    case GAEN_TYPE.DUCK:
                    case GAEN_TYPE.DUCKSOLDIER:
                    case GAEN_TYPE.PIG:
                    case GAEN_TYPE.ALIEN:
                    case GAEN_TYPE.ROBOT:
                    case GAEN_TYPE.SPACECOW:
                    case GAEN_TYPE.GHOST:
                    case GAEN_TYPE.ROCKHEAD:
                    case GAEN_TYPE.BULLDOG:
                        // These types loop the death animation from the start. All other types
                        // hold it on the last frame.
                        m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprFrmLoop = m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprFrmStart;
                        break;
                    default: m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprFrmLoop = m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprFrmStop; break;
                }
                m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprOriginY = m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprFrmHeight;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprZ = 300;
                m_sprEnemies[(int)_type, (int)GAEN_STATE.DIE].m_sprZOld = 300;
            }
            #endregion

            // save last position
                for (int i = 0; i < (int)GAEN_STATE.NB; i++)
                {
                    // Runs last, so the Old fields capture the final origins set above. Slots left
                    // null are skipped. The loop runs to GAEN_STATE.NB while the table has four
                    // state slots, so NB must not exceed four.
                    if (m_sprEnemies[(int)_type, i] != null)
                    {
                        m_sprEnemies[(int)_type, i].m_sprOriginXOld = m_sprEnemies[(int)_type, i].m_sprOriginX;
                        m_sprEnemies[(int)_type, i].m_sprOriginYOld = m_sprEnemies[(int)_type, i].m_sprOriginY;
                    }
                }
            #endregion
        }
        #endregion

        /// <summary>
        /// Requires GAEN_Initialisation to have run. The steps run in a fixed order: type
        /// attributes, then per-state sprites, then hit boxes, which read those sprites' frame
        /// sizes, then the initial state, flags, position and level.
        /// </summary>
        public GAME_Enemy(Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
        {
            int width;
            int height;
            int left;
            int top;
            // Set first, because every switch below branches on it.
            m_type = _type;

            // attributes
            m_speed = GAEN_SPEED_DEFAULT;
            // Sets the patrol range for every type, and overrides the speed for some of them. The
            // others keep the default of 128. Example: HEDGEHOG walks 4 tiles, or 352 pixels, at
            // 96 px/s, which takes about 3.7 s to go from the start to one limit.
            switch (m_type)
            {
                case GAEN_TYPE.APPLE: m_movingLimitTileNb = GAEN_MOVTILE_APPLE_NB; break;
                case GAEN_TYPE.APPLE0: m_movingLimitTileNb = GAEN_MOVTILE_APPLE0_NB; break;
                case GAEN_TYPE.FLOWER:
                    m_movingLimitTileNb = GAEN_MOVTILE_FLOWER_NB;
                    m_speed = GAEN_SPEED_FLOWER;    break;
                case GAEN_TYPE.TRUNK: m_movingLimitTileNb = GAEN_MOVTILE_TRUNK_NB; break;
                case GAEN_TYPE.MUSHROOM: m_movingLimitTileNb = GAEN_MOVTILE_MUSHROOM_NB; break;
                case GAEN_TYPE.DUCK:
                    m_movingLimitTileNb = GAEN_MOVTILE_DUCK_NB;
                    // DUCK uses the flower speed, not GAEN_SPEED_DUCK.
                    m_speed = GAEN_SPEED_FLOWER;    break;
                case GAEN_TYPE.DUCKSOLDIER: m_movingLimitTileNb = GAEN_MOVTILE_DUCKSOLDIER_NB; break;
                case GAEN_TYPE.ACORN: m_movingLimitTileNb = GAEN_MOVTILE_ACORN_NB; break;
                case GAEN_TYPE.CHESTNUT:
                    m_movingLimitTileNb = GAEN_MOVTILE_CHESTNUT_NB;
                    m_speed = GAEN_SPEED_CHESTNUT;  break;
                case GAEN_TYPE.BIRD:
                    m_movingLimitTileNb = GAEN_MOVTILE_BIRD_NB;
                    m_speed = GAEN_SPEED_BIRD;      break;
                case GAEN_TYPE.HEDGEHOG:
                    m_movingLimitTileNb = GAEN_MOVTILE_HEDGEHOG_NB;
                    m_speed = GAEN_SPEED_HEDGEHOG;  break;
                case GAEN_TYPE.PIG: m_movingLimitTileNb = GAEN_MOVTILE_PIG_NB; break;
                case GAEN_TYPE.COSMOCAT:
                    m_movingLimitTileNb = GAEN_MOVTILE_COSMOCAT_NB;
                    m_speed = GAEN_SPEED_COSMOCAT;  break;
                case GAEN_TYPE.ALIEN:
                    m_movingLimitTileNb = GAEN_MOVTILE_ALIEN_NB;
                    m_speed = GAEN_SPEED_ALIEN;     break;
                case GAEN_TYPE.ROBOT: m_movingLimitTileNb = GAEN_MOVTILE_ROBOT_NB; break;
                case GAEN_TYPE.SPACECOW: m_movingLimitTileNb = GAEN_MOVTILE_SPACECOW_NB; break;
                case GAEN_TYPE.BOX: m_movingLimitTileNb = GAEN_MOVTILE_BOX_NB; break;
                case GAEN_TYPE.GHOST:
                    m_movingLimitTileNb = GAEN_MOVTILE_GHOST_NB;
                    m_speed = GAEN_SPEED_GHOST; break;
                case GAEN_TYPE.MOUSE: m_movingLimitTileNb = GAEN_MOVTILE_MOUSE_NB; break;
                case GAEN_TYPE.MRHAT: 
                    m_movingLimitTileNb = GAEN_MOVTILE_MRHAT_NB;
                    m_speed = GAEN_SPEED_MRHAT; break;
                case GAEN_TYPE.ROCKHEAD: m_movingLimitTileNb = GAEN_MOVTILE_ROCKHEAD_NB; break;
                case GAEN_TYPE.WEATHERMACHINE: m_movingLimitTileNb = GAEN_MOVTILE_WEATHERMACHINE_NB; break;
                case GAEN_TYPE.BULLDOG: m_movingLimitTileNb = GAEN_MOVTILE_BULLDOG_NB; break;
                // The boss has the widest patrol, 10 tiles or 880 pixels either side, and starts
                // at its walking speed.
                case GAEN_TYPE.BOSS: 
                    m_movingLimitTileNb = GAEN_MOVTILE_BOSS_NB;
                    m_speed = GAEN_SPEED_BOSS_WALK; break;
            }

            // sprite
            #region sprite
            m_sprEnemy = new CLASS_SPR[4];
            // Same four slots as the sprite array. Slots for states without a sprite keep the
            // default rectangle.
            m_boundingBox = new Rectangle[4];

            #region move
            // Basic
                m_sprEnemy[(int)GAEN_STATE.MOVE] = new CLASS_SPR(m_sprEnemies[(int)m_type, (int)GAEN_STATE.MOVE]);

                // basic
                switch (m_type)
                {
                    // Re-applies the MOVE animation speed to this instance's sprite with the same
                    // values as LoadEnemy. The instance therefore holds them whatever the
                    // CLASS_SPR constructor carries over from the template.
                    case GAEN_TYPE.TRUNK: m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprAnmSpeed = 12; break;
                    case GAEN_TYPE.DUCK:
                    case GAEN_TYPE.WEATHERMACHINE: m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprAnmSpeed = 6; break;
                    case GAEN_TYPE.ACORN: m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprAnmSpeed = 5; break;
                    case GAEN_TYPE.CHESTNUT:
                    case GAEN_TYPE.COSMOCAT:
                    case GAEN_TYPE.MRHAT: m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprAnmSpeed = 4; break;
                    case GAEN_TYPE.BULLDOG: m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprAnmSpeed = 7; break;
                    default: m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprAnmSpeed = 6; break;
                }
                // Re-anchors the instance sprite at its feet. BoundingRectangle depends on this
                // origin.
                m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprOriginY = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight;

                // Effect move sin
                if (m_type == GAEN_TYPE.BIRD || m_type == GAEN_TYPE.ALIEN || m_type == GAEN_TYPE.GHOST)
                {
                    // Switches on the same sine effect for the flying types on this instance's
                    // MOVE sprite.
                    m_sprEnemy[(int)GAEN_STATE.MOVE].Ark_SprSetEffectMoveSin(40, 0, 12);
                    m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprEftMoveSinOn = true;
                }

                // other
                m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprZ = 300;
                // Keeps the instance sprite at the same Z as its template.
                m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprZOld = 300;
            #endregion
            #region attack
            // Must name the same types as LoadEnemy, because the copy below reads the ATTACK
            // template, which is null for any other type.
            if (    m_type == GAEN_TYPE.BIRD
                ||  m_type == GAEN_TYPE.ALIEN
                ||  m_type == GAEN_TYPE.GHOST
                ||  m_type == GAEN_TYPE.PIG
                ||  m_type == GAEN_TYPE.SPACECOW    
                ||  m_type == GAEN_TYPE.ROBOT
                ||  m_type == GAEN_TYPE.MOUSE
                ||  m_type == GAEN_TYPE.BULLDOG
                ||  m_type == GAEN_TYPE.BOSS)
            {
                // Builds the instance sprite from the shared template, then re-applies the attack
                // settings below.
                m_sprEnemy[(int)GAEN_STATE.ATTACK] = new CLASS_SPR(m_sprEnemies[(int)m_type, (int)GAEN_STATE.ATTACK]);
                
                if (    m_type == GAEN_TYPE.ROBOT
                    ||  m_type == GAEN_TYPE.MOUSE
                    ||  m_type == GAEN_TYPE.BOSS)
                {
                    // basic
                    m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprAnmSpeed = 6;
                    m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmLoop = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmStop;
                }
                else
                {
                    // basic
                    m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprAnmSpeed = 3;
                }

                // basic
                m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprOriginY = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight;
                m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprZ = 300;
                m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprZOld = 300;
            }
            else
            {
                // Explicit null, so the ATTACK box below is skipped for this type.
                m_sprEnemy[(int)GAEN_STATE.ATTACK] = null;
            }
            #endregion
            #region jump
            // Same three types as LoadEnemy's JUMP list. For the others the slot stays null, so no
            // JUMP box is built.
            if (m_type == GAEN_TYPE.ROBOT || m_type == GAEN_TYPE.MOUSE || m_type == GAEN_TYPE.BOSS)
            {
                m_sprEnemy[(int)GAEN_STATE.JUMP] = new CLASS_SPR(m_sprEnemies[(int)m_type, (int)GAEN_STATE.JUMP]);
 
                // basic
                m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprAnmSpeed = 6;
                m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmLoop = m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmStop;
                m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprOriginY = m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight;
                m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprZ = 300;
                m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprZOld = 300;
            }
            #endregion
            #region die
            // WEATHERMACHINE gets no DIE sprite, so it also gets no DIE box.
            if (m_type != GAEN_TYPE.WEATHERMACHINE)
            {
                m_sprEnemy[(int)GAEN_STATE.DIE] = new CLASS_SPR(m_sprEnemies[(int)m_type, (int)GAEN_STATE.DIE]);

                // basic
                switch (m_type)
                {
                    case GAEN_TYPE.DUCK:
                    case GAEN_TYPE.DUCKSOLDIER:
                    case GAEN_TYPE.PIG:
                    case GAEN_TYPE.ALIEN:
                    case GAEN_TYPE.ROBOT:
                    case GAEN_TYPE.SPACECOW:
                    case GAEN_TYPE.GHOST:
                    case GAEN_TYPE.ROCKHEAD:
                    case GAEN_TYPE.BULLDOG:
                        // Same per-type death speeds as the template: 3 for these nine types, 4
                        // for BOX and 6 otherwise.
                        m_sprEnemy[(int)GAEN_STATE.DIE].m_sprAnmSpeed = 3;
                        break;
                    case GAEN_TYPE.BOX: m_sprEnemy[(int)GAEN_STATE.DIE].m_sprAnmSpeed = 4; break;
                    default: m_sprEnemy[(int)GAEN_STATE.DIE].m_sprAnmSpeed = 6; break;
                }

                switch (m_type)
                {
                    case GAEN_TYPE.DUCK:
                    case GAEN_TYPE.DUCKSOLDIER:
                    case GAEN_TYPE.PIG:
                    case GAEN_TYPE.ALIEN:
                    case GAEN_TYPE.ROBOT:
                    case GAEN_TYPE.SPACECOW:
                    case GAEN_TYPE.GHOST:
                    case GAEN_TYPE.ROCKHEAD:
                    case GAEN_TYPE.BULLDOG:
                        // These nine types restart the death animation from its first frame. All
                        // the others stop on the last frame.
                        m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmLoop = m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmStart;
                        break;
                    default: m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmLoop = m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmStop; break;
                }
                m_sprEnemy[(int)GAEN_STATE.DIE].m_sprOriginY = m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmHeight;
                m_sprEnemy[(int)GAEN_STATE.DIE].m_sprZ = 300;
                m_sprEnemy[(int)GAEN_STATE.DIE].m_sprZOld = 300;
            }
            #endregion

            // save last position
                for (int i = 0; i < (int)GAEN_STATE.NB; i++)
                {
                    // Records each instance sprite's final origin in its Old fields, as LoadEnemy
                    // does for the templates.
                    if (m_sprEnemy[i] != null)
                    {
                        m_sprEnemy[i].m_sprOriginXOld = m_sprEnemy[i].m_sprOriginX;
                        m_sprEnemy[i].m_sprOriginYOld = m_sprEnemy[i].m_sprOriginY;
                    }
                }
            #endregion

            #region bounding
            // The MOVE hit box for each type is a fraction of the MOVE frame. Walking types are
            // bottom-aligned and lifted 40 pixels, flying types are centred, and ROCKHEAD,
            // WEATHERMACHINE, BOSS, BULLDOG and the default sit at the frame's bottom edge or are
            // centred without a lift.
            switch (m_type)
            {
                case GAEN_TYPE.APPLE:
                case GAEN_TYPE.APPLE0:  
                    // Hit boxes are a fraction of the frame, centred horizontally. Most are raised
                    // 40 pixels off the bottom. Example: a 200-pixel-tall frame at 0.32 gives
                    // 64-40=24 in height, with top=200-24-40=136.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.39);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.32 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.FLOWER:
                    // FLOWER subtracts nothing from its height but still lifts it 40. Example: a
                    // 200-pixel frame gives height 40 and top 200-40-40=120, so the box spans rows
                    // 120 to 160.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.20);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.TRUNK:
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    // Example for a 200×200 frame: width 70, left 65, height 100-40=60, top
                    // 200-60-40=100.
                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.50 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.MUSHROOM:
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.40 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.DUCK: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.35 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.DUCKSOLDIER:
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    // DUCKSOLDIER's box is taller than DUCK's, at 0.55 against 0.35 of the frame.
                    // A 200-pixel frame gives height 70 and top 90.
                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.55 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.ACORN: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.50 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.CHESTNUT :
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.45 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.BIRD: 
                    // Example for a 200×200 frame: width 80, left 60, height 90-20=70, top
                    // (200-70)/2+20=85, spanning rows 85 to 155.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.4);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.45) - 20;
                    // Flying types are centred vertically and then shifted down. The 20 taken off
                    // the height is added back to top.
                    top = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height) / 2 + 20;
                    break;
                case GAEN_TYPE.PIG: 
                    // PIG's box is wider than most, at 55% of the frame, with the usual 40-pixel
                    // lift.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.55);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.4 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.HEDGEHOG:
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.4);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.40 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.COSMOCAT:
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.35 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.SPACECOW: 
                    // SPACECOW has the widest lifted box, at 60% of the frame width.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.6);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.4 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.ALIEN: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.4);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    // Same pattern as BIRD, but with 30 in place of 20. A 200-pixel frame gives
                    // height 80-30=50 and top 75+30=105.
                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.4) - 30;
                    top = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height) / 2 + 30;
                    break;
                case GAEN_TYPE.ROBOT: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.5 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.BOX: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.4);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.35 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.GHOST: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.4);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.45) - 20;
                    top = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height) / 2 + 20;
                    break;
                case GAEN_TYPE.MOUSE: 
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.3 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.MRHAT:
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.50 - 40);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height - 40;
                    break;
                case GAEN_TYPE.ROCKHEAD:
                    // ROCKHEAD covers most of its frame and is centred on both axes with no lift.
                    // A 200-pixel frame gives height 170 and top 15.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.8);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.85);
                    top = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height) / 2;
                    break;
                case GAEN_TYPE.WEATHERMACHINE:
                    // Bottom-aligned with no lift, so the box touches the feet. A 200-pixel frame
                    // gives height 120 and top 80.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.8);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.6);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height;
                    break;
                case GAEN_TYPE.BOSS:
                    // BOSS uses a low, bottom-aligned box of 30% of the frame height. Its JUMP,
                    // ATTACK and DIE boxes use the same proportions.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.3);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height;
                    break;
                case GAEN_TYPE.BULLDOG:
                    // BULLDOG widens its box by 88 pixels, and left adds 88 before halving, so the
                    // extra width all goes to one side. Example: a 300-pixel frame gives
                    // width=105+88=193, left=(300-193+88)/2=97.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35 + 88);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width + 88) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.8);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height;
                    break;
                default:
                    // A type not named above gets half the frame height, bottom-aligned.
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight * 0.5);
                    top = m_sprEnemy[(int)GAEN_STATE.MOVE].m_sprFrmHeight - height;
                    break;
            }
            // Stored only for MOVE. Each other state below builds its own box from its own frame
            // size, which may differ from MOVE's.
            m_boundingBox[(int)GAEN_STATE.MOVE] = new Rectangle(left, top, width, height);


            // Built only where an ATTACK sprite exists, and measured against the ATTACK frame.
            if (m_sprEnemy[(int)GAEN_STATE.ATTACK] != null)
            {
                switch (m_type)
                {
                    case GAEN_TYPE.BIRD:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.4);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        // BIRD's attack box is shortened by 40 and centred with no downward shift,
                        // unlike its MOVE box. A 200-pixel frame gives height 50 and top 75.
                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.45) - 40;
                        top = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height) / 2;
                        break;
                    case GAEN_TYPE.PIG:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.55);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.4 - 40);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height - 40;
                        break;
                    case GAEN_TYPE.SPACECOW: 
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.6);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.4 - 40);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height - 40;
                        break;
                    case GAEN_TYPE.ALIEN: 
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.4);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        // ALIEN uses 0.45 here against 0.4 in MOVE, so its box grows while it
                        // attacks.
                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.45) - 30;
                        top = ((m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height) / 2) + 30;
                        break;
                    case GAEN_TYPE.ROBOT:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.5 - 40);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height - 40;
                        break;
                    case GAEN_TYPE.GHOST: 
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.4);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.45) - 20;
                        top = ((m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height) / 2) + 20;
                        break;
                    case GAEN_TYPE.MOUSE:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.3 - 40);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height - 40;
                        break;
                    case GAEN_TYPE.BOSS:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.3);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height;
                        break;
                    case GAEN_TYPE.BULLDOG:
                        // Same one-sided widening as BULLDOG's MOVE box, applied to the ATTACK
                        // frame.
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.35 + 88);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width + 88) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.8);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height;
                        break;
                    default:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight * 0.5);
                        top = m_sprEnemy[(int)GAEN_STATE.ATTACK].m_sprFrmHeight - height;
                        break;
                }
                // Stored under ATTACK, so localBounds switches to it when the state becomes
                // ATTACK.
                m_boundingBox[(int)GAEN_STATE.ATTACK] = new Rectangle(left, top, width, height);
            }

            // Only ROBOT, MOUSE and BOSS reach here. Each reuses its MOVE proportions on the JUMP
            // frame.
            if (m_sprEnemy[(int)GAEN_STATE.JUMP] != null)
            {
                switch (m_type)
                {
                    case GAEN_TYPE.ROBOT:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight * 0.5 - 40);
                        top = m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight - height - 40;
                        break;
                    case GAEN_TYPE.MOUSE:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight * 0.3 - 40);
                        top = m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight - height - 40;
                        break;
                    case GAEN_TYPE.BOSS:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight * 0.3);
                        top = m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight - height;
                        break;
                    default:
                        width = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth * 0.35);
                        left = (m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmWidth - width) / 2;

                        height = (int)(m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight * 0.5);
                        top = m_sprEnemy[(int)GAEN_STATE.JUMP].m_sprFrmHeight - height;
                        break;
                }
                m_boundingBox[(int)GAEN_STATE.JUMP] = new Rectangle(left, top, width, height);
            }

            // The death box ignores the type's MOVE shape. Every type but BOSS gets half the frame
            // height, bottom-aligned. Example: a 200-pixel frame gives height 100 and top 100, so
            // the box grows and drops to the feet while the enemy dies.
            if (m_sprEnemy[(int)GAEN_STATE.DIE] != null)
            {
                if (m_type == GAEN_TYPE.BOSS)
                {
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmHeight * 0.3);
                    top = m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmHeight - height;
                }
                else
                {
                    width = (int)(m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmWidth * 0.35);
                    left = (m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmWidth - width) / 2;

                    height = (int)(m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmHeight * 0.5);
                    top = m_sprEnemy[(int)GAEN_STATE.DIE].m_sprFrmHeight - height;
                }
                // Used by BoundingRectangle during the death animation, for example for the
                // particle spawn height in Kill.
                m_boundingBox[(int)GAEN_STATE.DIE] = new Rectangle(left, top, width, height);
            }
            #endregion

            // m_state starts at its default value, which may already be MOVE, and in that case
            // this call does nothing. It still runs after all sprites are built because it indexes
            // them.
            GAEN_SetState(GAEN_STATE.MOVE);

            // attributes
            m_dead = false;
            m_invisible = false;
            
            // position
            position = _position;
            startPosition = _position;
            // The start position fixes the centre of the patrol range and the boss's row for tile
            // checks.
            startCase = _case;

            // level
            level = _level;
        }

        /// <summary>
        /// Switches state and rewinds the new animation. The target state's sprite must exist.
        /// Values outside 0 to NB-1 are ignored. The sprite being left keeps its frame and timer.
        /// </summary>
        public virtual void GAEN_SetState(GAEN_STATE _newState)
        {
            // Re-setting the current state is ignored, so the animation is not rewound to frame 0
            // every frame.
            if (    (int)_newState >= 0 &&
                    (int)_newState < (int)GAEN_STATE.NB &&
                    m_state != _newState)
            {
                // The state is changed before the rewind, so the lines below act on the new
                // state's sprite.
                m_state = _newState;
                // Both the frame and the animation timer are reset so the new animation starts
                // from its first frame.
                m_sprEnemy[(int)m_state].m_gphFrmCur = 0;
                m_sprEnemy[(int)m_state].m_sprAnmSpeedCur = 0;
            }
        }

        /// <summary>
        /// Does nothing in this class. It is virtual so derived classes can override it.
        /// </summary>
        public virtual void TurnOn()
        {

        }
        /// <summary>
        /// Does nothing in this class. It is virtual so derived classes can override it.
        /// </summary>
        public virtual void TurnOff()
        {

        }

        /// <summary>
        /// Brings a dead enemy back to walking. Position, direction, waitTime, a pending kill
        /// request and the DIE sprite's fade flag are not touched. If the state is already MOVE,
        /// the animation is not rewound.
        /// </summary>
        public void Reset()
        {
            GAEN_SetState(GAEN_STATE.MOVE);
            // Restores full opacity after the death fade. This is done after the state change so
            // it applies to the MOVE sprite.
            m_sprite.m_sprRGBA.A = 255;
            // Cleared after the sprite is restored, so Update and Display treat the enemy as alive
            // again from the next frame.
            m_dead = false;
            m_invisible = false;
        }

        /// <summary>
        /// Tests a point against the current hit box. Pass true when the point is already in world
        /// coordinates.
        /// </summary>
        public bool ColPointInRect(float _x, float _y, bool _underCamera)
        {
            Vector2 point;
            point.X = _x;
            point.Y = _y;

            // Without the camera flag, the point is in screen space and is mapped back into world
            // space through the inverse camera matrix.
            if (!_underCamera)
            {
                // Inverts the camera matrix on every call.
                point = Vector2.Transform(point, Matrix.Invert(GAME_Camera.m_camera));
            }

            // Edges are inclusive on all four sides, so a point on the border counts as a hit.
            if (    BoundingRectangle.Left <= point.X
                &&  BoundingRectangle.Right >= point.X
                &&  BoundingRectangle.Top <= point.Y
                &&  BoundingRectangle.Bottom >= point.Y)
            {
                // Example: with the box (360,236,78,24), Right is 438 and Bottom is 260, so the
                // point (438,260) returns true.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 0 for no overlap, 1 for a hit from above and 2 for any other overlap. Example: a
        /// source box (100,60,40,40) against an enemy box (90,90,80,40) gives a depth of (-50,-10).
        /// Since 10 is less than 50 and Y is negative, the result is 1.
        /// </summary>
        public short Colide(Rectangle _src)
        {
            // The source rectangle is passed first, so the sign of the depth is taken from the
            // source's side of the enemy box.
            Vector2 intersectionDepth = RectangleExtensions.GetIntersectionDepth(_src, BoundingRectangle);

            // If the intersectionDepth = Vector2.Zero, it's not a collision, return 0
            if (intersectionDepth != Vector2.Zero)
            {
                // Only the sizes are compared here. The sign of Y is checked separately below.
                float intersectionDepthAbsoluteX = Math.Abs(intersectionDepth.X);
                float intersectionDepthAbsoluteY = Math.Abs(intersectionDepth.Y);
                // The hit counts as from above only when the overlap is shallower vertically than
                // horizontally, or when both depths are under 30 pixels, and the source rectangle
                // sits above the enemy (negative Y depth). Returns 1 for a hit from above, 2 for
                // any other overlap, 0 for none.
                if (intersectionDepthAbsoluteY < intersectionDepthAbsoluteX || (intersectionDepthAbsoluteX < 30 && intersectionDepthAbsoluteY < 30))
                {
                    if (intersectionDepth.Y < 0)
                    {
                        return 1;
                    }
                }
                // Example of a side hit: a source box (60,95,40,40) against the same enemy box
                // gives a depth of (-10,35). Neither test passes, so the result is 2.
                return 2;
            }

            return 0;
        }

        /// <summary>
        /// Runs once per frame. The order is: compute tile coordinates, stop if dead, apply a
        /// pending kill and stop, count down any wait, then probe for walls and holes, walk and
        /// clamp, and finally face the player for stationary types.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            float elapsed;
            int myColPosX;
            int myColPosY;

            #region maj var
            // Seconds since the last frame, used to scale the walking velocity.
            elapsed = (float)(gameTime.ElapsedGameTime.TotalSeconds);
            // Column of the tile just behind the leading edge: half the hit box width is pushed
            // toward the facing side, the sum is divided by the 88-pixel tile size, and one column
            // is stepped back against the facing. Example facing right (+1) at X=500 with width
            // 60: floor(530/88)=6, minus 1 gives 5.
            myColPosX = (int)(System.Math.Floor((Position.X + (localBounds.Width / 2 * (int)direction)) / GAME_Tile.GATI_WIDTH) - (int)direction);
            // Row of the tile containing the feet. When the feet rest exactly on a tile's top
            // edge, this is the ground row below them, and myColPosY - 1 is the row the body
            // occupies.
            myColPosY = (int)System.Math.Floor(Position.Y / GAME_Tile.GATI_HEIGHT);
            // Only the boss takes its row from the start position.
            if(m_type == GAEN_TYPE.BOSS)
            {
                // The boss's row is taken from its start position, not its live position, so the
                // border tests still read its home row when its Y is not at its start.
                myColPosY = (int)System.Math.Floor(startPosition.Y / GAME_Tile.GATI_HEIGHT);
            }
            #endregion

            #region dead
            // If the enemy is already dead we don't have to do anything else
            if(m_dead == true)
            {
                return;
            }
            // The deferred kill runs and the frame ends there, so the enemy does not also move on
            // the frame it dies.
            if (m_isToKill)
            {
                // The flag is cleared before Kill runs. Kill sets m_dead, so later frames return
                // at the dead check and the kill happens once.
                m_isToKill = false;
                Kill(m_maouKill);
                return;
            }
            #endregion

            #region care dead
            // While waitTime is above zero the enemy neither moves nor probes the tiles. It turns
            // only on the frame where the timer reaches zero. Every shown branch sets waitTime to
            // 0, so this branch runs only when a value above zero is set elsewhere.
            if (waitTime > 0)
            {
                // Wait until the wait time has elapsed.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Then turn around.
                if (waitTime <= 0.0f)
                {
                    // Turn around
                    direction = (GA_FaceDirection)(-(int)direction);
                    // The turn ends the frame, so the enemy starts walking the new way on the next
                    // update.
                    return;
                }
            }
            #endregion

            #region no care dead
            else
            {
                /*
                 * Turn around or attack if player reach a border
                 */

                // Colinear to CASE == IMPASSABLE || little hole
                if (this.Level.GetCollision(myColPosX + (int)direction, myColPosY - 1) == GATI_COLLISION.Impassable ||
                    this.Level.GetCollision(myColPosX + (int)direction, myColPosY) == GATI_COLLISION.Passable)
                {
                    // Reached when the tile ahead in the body row is Impassable, or the tile ahead
                    // in the ground row is Passable, meaning there is no floor. Example: X=500
                    // facing right with width 60 gives myColPosX=5, so column 6 is probed, and it
                    // holds the leading edge at 530.
                    waitTime = 0;
                    if(m_movingLimitTileNb > 0)
                    {
                        // Only walking types turn at walls and holes. Stationary types keep their
                        // facing here and are turned toward the player below.
                        direction = (GA_FaceDirection)(-(int)direction);
                    }

                }
                /*
                 * Moving
                 */
                else if(m_movingLimitTileNb > 0)
                {
                    // Move in the current direction by the appropriate speed.
                    Vector2 velocity = new Vector2((int)direction * m_speed * elapsed, 0);
                    // Example: COSMOCAT at 320 px/s over a 1/60-second frame moves about 5.3
                    // pixels.
                    position += velocity;

                    // turn around at the moving limit
                    if (System.Math.Abs(position.X - startPosition.X) > GAME_Tile.GATI_WIDTH * m_movingLimitTileNb)
                    {
                        // correct position
                        if (position.X - startPosition.X > 0)
                        {
                            // Snaps the enemy back onto the limit before turning. Example: start X
                            // 1000 with APPLE's 1-tile range gives a limit of 88. A step that
                            // reaches 1090 is corrected to 1088 and the enemy turns left.
                            position.X = startPosition.X + GAME_Tile.GATI_WIDTH * m_movingLimitTileNb;
                        }
                        else
                        {
                            position.X = startPosition.X - GAME_Tile.GATI_WIDTH * m_movingLimitTileNb;
                        }

                        waitTime = 0;
                        // Turn around
                        direction = (GA_FaceDirection)(-(int)direction);
                    }
                }
                else
                {
                    // Stationary types only reset the timer here. Their facing is handled just
                    // below.
                    waitTime = 0;
                }

                // Zero-range types never walk. Each frame they face the player instead. BULLDOG
                // always faces left whatever the player's X.
                if (m_movingLimitTileNb == 0)
                {
                    /*
                     * Change direction towards player
                     * 
                     */
                    if (level.Player.Position.X < Position.X || m_type == GAEN_TYPE.BULLDOG)
                    {
                        // Facing only changes the sprite flip and the next tile probe. Stationary
                        // types never move.
                        direction = GA_FaceDirection.Left;
                    }
                    else
                    {
                        direction = GA_FaceDirection.Right;
                    }
                }
            }
            #endregion
        }

        #region kill
        /// <summary>
        /// The kill is deferred: Update applies it on its next call, so the death happens inside
        /// the enemy's own update.
        /// </summary>
        public virtual void ToKill(bool _maou)
        {
            // Only records the request. A second call before the next update overwrites the stored
            // flag. If the enemy is already dead, Update returns before it reads the request, so
            // the request stays pending.
            m_isToKill = true;
            m_maouKill = _maou;
        }
        /// <summary>
        /// Calling this directly skips the deferral that ToKill adds. The steps run in order: mark
        /// dead, switch to DIE, start the fade, spawn particles, then play sounds.
        /// </summary>
        public virtual void Kill(bool _maou)
        {
            CLASS_GEN sparkle;
            // m_dead is set before the state change so that Update stops at once. The fade below
            // is applied to the DIE sprite because m_sprite follows the new state.
            m_dead = true;
            // No DIE sprite is built for WEATHERMACHINE, so killing one reaches a null sprite
            // here.
            GAEN_SetState(GAEN_STATE.DIE);

            switch (m_type)
            {
                // ROCKHEAD uses different fade arguments from every other type.
                case GAEN_TYPE.ROCKHEAD: m_sprite.Ark_SprSetEffectFadeOut(40, 90); break;
                default: m_sprite.Ark_SprSetEffectFadeOut(40, 30); break;
            }
            // Display keeps drawing the dead enemy while this flag stays on.
            m_sprite.m_sprEftFadeOn = true;

            switch (m_type)
            {
                // Picks the particle type by enemy. DUCK and BIRD share one, and every other
                // unlisted type uses SPARKLE_A.
                case GAEN_TYPE.ROCKHEAD: sparkle = CLASS_PARTICULE.Ark_PartStartGenerator((int)GAPA_TYPE.SPARKLE3); break;
                case GAEN_TYPE.APPLE0: sparkle = CLASS_PARTICULE.Ark_PartStartGenerator((int)GAPA_TYPE.BONUS_A); break;
                case GAEN_TYPE.DUCK: 
                case GAEN_TYPE.BIRD: sparkle = CLASS_PARTICULE.Ark_PartStartGenerator((int)GAPA_TYPE.SPARKLE); break;
                default: sparkle = CLASS_PARTICULE.Ark_PartStartGenerator((int)GAPA_TYPE.SPARKLE_A); break;
            }
            // Particles spawn at half the hit box height above the feet.
            sparkle.Ark_GenSetCoordXY(position.X, position.Y - localBounds.Height / 2);

            // The shared kill sound always plays. Some types add a layered sound on top of it.
            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill");
            // Types without a case here get only the shared kill sound played above.
            switch (m_type)
            {
                case GAEN_TYPE.FLOWER: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_flower"); break;
                case GAEN_TYPE.DUCK: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_duck"); break;
                case GAEN_TYPE.ROCKHEAD: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_rockhead"); break;
                case GAEN_TYPE.BIRD: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_bird"); break;
                case GAEN_TYPE.PIG: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_pig"); break;
                case GAEN_TYPE.SPACECOW: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_spacecow"); break;
                case GAEN_TYPE.ROBOT: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_robot"); break;
                case GAEN_TYPE.GHOST: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_ghost"); break;
                case GAEN_TYPE.MOUSE: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_mouse"); break;
                case GAEN_TYPE.BULLDOG: CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Enemy_kill_bulldog"); break;
            }
        }
        #endregion

        /// <summary>
        /// Draws only the current state's sprite. Its flip, position and submission are refreshed
        /// each call, so a sprite for another state is updated only once that state becomes
        /// current.
        /// </summary>
        public void Display(Matrix _camera)
        {
            // Once dead, the enemy is still drawn while its fade effect is running, and is hidden
            // when the fade flag goes off.
            if (m_dead == true && m_sprite.m_sprEftFadeOn == false)
            {
                return;
            }
            
            #region display

            // flip
            if (    (int)direction > 0 &&
                    Level.m_state == GAME_LEVEL_STATE.PLATFORM)
            {
                // Sprites face left by default and are mirrored when facing right, but only while
                // the level is in its PLATFORM state.
                m_sprEnemy[(int)m_state].m_gphFlg |= FLG_GPH.FLIPH;
            }
            else
            {
                // In any other level state, and whenever the enemy faces left, the flip is
                // cleared, so the sprite faces left.
                m_sprEnemy[(int)m_state].Ark_SprResetFlg(FLG_GPH.FLIPH);
            }

            // position
            m_sprEnemy[(int)m_state].m_sprX = Position.X;
            // The sprite is placed at the feet position. Its origin, set to the frame's bottom,
            // lines the art up above that point.
            m_sprEnemy[(int)m_state].m_sprY = Position.Y;

            // show it
            m_sprEnemy[(int)m_state].Ark_SprDisplayToZSort();
            #endregion
        }
    }
}
