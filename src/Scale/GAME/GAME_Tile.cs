/*
 * Represents one grid cell of the game map. GATI_Initialisation must run first: it loads one
 * template sprite per tile type and one collision rectangle per type into static tables. Each
 * constructed tile builds its own sprite from its type's template. It also adds itself to static
 * lists by type and, for CLOUD, starts a particle generator. Each frame GATI_Process moves that
 * generator, starts the leaves sway and particle burst on the first frame of contact, then shifts
 * the collision flags. ColPointInRect hit-tests a screen or world point against the tile's 88x88
 * cell.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Scale.GAME
{
    class GAME_Tile
    {
        public Vector2 m_localPosition;
        /// <summary>
        /// Built from consts declared below; consts are compile-time values, so their order here
        /// doesn't matter and GATI_SIZE is always (88, 88).
        /// </summary>
        public static readonly Point GATI_SIZE = new Point(GATI_WIDTH, GATI_HEIGHT);
        public const int GATI_WIDTH = 88;
        public const int GATI_HEIGHT = 88;

        /// <summary>
        /// Receives every LEAVES_FULL tile from the constructor. Such a tile is also added to
        /// m_listTilesToEffect.
        /// </summary>
        public static List<GAME_Tile> m_listTilesToProcess = new List<GAME_Tile>();
        /// <summary>
        /// Receives ICE and WATER tiles, the two types whose templates get an animation speed in
        /// GATI_Initialisation.
        /// </summary>
        public static List<GAME_Tile> m_listTilesToAnim = new List<GAME_Tile>();
        /// <summary>
        /// Receives BREAKABLE, SIGN_DECO_B, LEAVES_FULL and LEAVES_FULL_DECO tiles.
        /// </summary>
        public static List<GAME_Tile> m_listTilesToEffect = new List<GAME_Tile>();

        /// <summary>
        /// Template sprites indexed by (int)GATI_TYPE, 42 slots. A null slot means the type has no
        /// graphic, and its tiles get a null m_sprite.
        /// </summary>
        private static LowLevel.CLASS_SPR[] m_tiles;
        /// <summary>
        /// Collision rectangle for this tile's type, relative to the tile's top-left corner; it
        /// throws until GATI_Initialisation has filled m_boundingBox.
        /// </summary>
        public Rectangle m_localBound
        {
            get { return m_boundingBox[(int)m_type]; }
        }

        private static Rectangle[] m_boundingBox;
        public GATI_TYPE m_type;
        public LowLevel.CLASS_SPR m_sprite;
        public GATI_COLLISION m_collision;

        public GAME_Tile m_otherTile;
        /// <summary>
        /// Read by GATI_Process for LEAVES_FULL tiles, so it must point to a tile with a sprite
        /// before such a tile is first collided with.
        /// </summary>
        public GAME_Tile m_decoTile;

        /// <summary>
        /// Set only for CLOUD tiles; GATI_Process keeps it centred on the sprite.
        /// </summary>
        public LowLevel.CLASS_GEN m_genDeco;

        public bool m_tileOn;
        /// <summary>
        /// Edge detection: m_isColide marks contact this frame and m_wasColide holds the previous
        /// frame's value. GATI_Process copies one into the other and clears m_isColide, so contact
        /// must be flagged again before each call.
        /// </summary>
        public bool m_isColide;
        public bool m_wasColide;
        public bool m_active;

        public short m_enigma = -1;
        public int m_num;

        /// <summary>
        /// Shared by all ICE tiles so consecutive ones start on different animation frames.
        /// </summary>
        static int compteur_ice = 0;

        public GAME_Tile(GATI_TYPE _type, GATI_COLLISION _collision)
        {
            m_type = _type;

            // GATI_Initialisation must run before any tile is built, or m_tiles is still null.
            // Types with no loaded graphic (index 0, WOOD_EMPTY, LEAVES_EMPTY, the light triggers) get a null
            // m_sprite.
            if ((m_tiles[(int)m_type]) != null)
            {
                m_sprite = new LowLevel.CLASS_SPR(m_tiles[(int)m_type]);

                if (m_type == GATI_TYPE.ICE)
                {
                    // Staggers frames by counting down and wrapping by the frame count. With 4
                    // frames, successive ICE tiles start on 0, 3, 2, 1, 0, and so on.
                    m_sprite.m_gphFrmCur = compteur_ice;
                    compteur_ice--;
                    if (compteur_ice < 0)
                        compteur_ice += m_sprite.m_gphFrmNb;
                }
            }
            else
                m_sprite = null;
            m_collision = _collision;

            m_localPosition = Vector2.Zero;
            m_tileOn = true;

            
            // The generator is started at construction; its position is only set later, in
            // GATI_Process.
            switch (m_type)
            {
                case GATI_TYPE.CLOUD:
                    m_genDeco = LowLevel.CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_CLOUD);
                    break;
                default:
                    m_genDeco = null;
                    break;
            }

            switch (m_type)
            {
                case GATI_TYPE.LEAVES_FULL:
                    m_listTilesToProcess.Add(this);
                    break;
            }

            switch (m_type)
            {
                case GATI_TYPE.ICE:
                case GATI_TYPE.WATER:
                    m_listTilesToAnim.Add(this);
                    break;
            }


            switch (m_type)
            {
                case GATI_TYPE.BREAKABLE:
                case GATI_TYPE.SIGN_DECO_B:
                case GATI_TYPE.LEAVES_FULL:
                case GATI_TYPE.LEAVES_FULL_DECO:
                    m_listTilesToEffect.Add(this);
                    break;
            }
        }

        /// <summary>
        /// Fills m_tiles and m_boundingBox; call it once before constructing any tile. Every file
        /// name is "GAME/Tiles/GAME_" plus a suffix, loaded through the given ContentManager.
        /// </summary>
        public static void GATI_Initialisation(ContentManager _content, SpriteBatch _spriteBatch)
        {
            string path = "GAME/Tiles/GAME_";
            // Both tables are sized 42, so every GATI_TYPE value cast to int must be below 42.
            m_tiles = new LowLevel.CLASS_SPR[42];
            m_boundingBox = new Rectangle[42];

            m_tiles[0] = null;
            m_tiles[(int)GATI_TYPE.SOLID_01] = new LowLevel.CLASS_SPR(path + "Bk1", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_02] = new LowLevel.CLASS_SPR(path + "Bk2", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_03] = new LowLevel.CLASS_SPR(path + "Bk3", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_04] = new LowLevel.CLASS_SPR(path + "Bk4", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_05] = new LowLevel.CLASS_SPR(path + "Bk5", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_06] = new LowLevel.CLASS_SPR(path + "Bk6", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_07] = new LowLevel.CLASS_SPR(path + "Bk7", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SOLID_08] = new LowLevel.CLASS_SPR(path + "Bk8", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.ENIGMA] = new LowLevel.CLASS_SPR(path + "Bk_enigma", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.LIGHT] = new LowLevel.CLASS_SPR(path + "Bk_light", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.BREAKABLE] = new LowLevel.CLASS_SPR(path + "Bk_destruk", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.ICE] = new LowLevel.CLASS_SPR(path + "Bk_ice", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.ICE].m_sprAnmSpeed = 4;
            m_tiles[(int)GATI_TYPE.WATER] = new LowLevel.CLASS_SPR(path + "Bk_water", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.WATER].m_sprAnmSpeed = 8;
            m_tiles[(int)GATI_TYPE.CLOUD] = new LowLevel.CLASS_SPR(path + "Bk_cloud", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.PIC_BAS] = new LowLevel.CLASS_SPR(path + "Bk_pic_bas", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.PIC_HAUT] = new LowLevel.CLASS_SPR(path + "Bk_pic_haut", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SPRING] = new LowLevel.CLASS_SPR(path + "Bk_spring", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SPRING].m_sprFrmCur = 0;
            m_tiles[(int)GATI_TYPE.LADDER] = new LowLevel.CLASS_SPR(path + "Bk_ladder", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.LADDER].m_sprZ = 10;
            m_tiles[(int)GATI_TYPE.TOXIC1] = new LowLevel.CLASS_SPR(path + "Bk_toxic1", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.TOXIC2] = new LowLevel.CLASS_SPR(path + "Bk_toxic2", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SIGN] = new LowLevel.CLASS_SPR(path + "Bk_sign", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SIGN_DECO] = new LowLevel.CLASS_SPR(path + "Bk_sign_deco", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.SIGN_DECO_B] = new LowLevel.CLASS_SPR(path + "Bk_sign_deco_B", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.EXIT] = new LowLevel.CLASS_SPR(path + "Bk_exit", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.END] = new LowLevel.CLASS_SPR(path + "Bk_end", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.EXIT_DECO] = new LowLevel.CLASS_SPR(path + "Bk_exit_deco", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.END_DECO] = new LowLevel.CLASS_SPR(path + "Bk_end_deco", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.WOOD] = new LowLevel.CLASS_SPR(path + "Bk_tree_wood", _content, _spriteBatch);
            // Built as a copy of the WOOD sprite, so it must come after WOOD is loaded.
            m_tiles[(int)GATI_TYPE.WOOD_FULL] = new LowLevel.CLASS_SPR(m_tiles[(int)GATI_TYPE.WOOD]);
            m_tiles[(int)GATI_TYPE.WOOD_FULL_DOWN] = new LowLevel.CLASS_SPR(path + "Bk_tree_wood_down", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.WOOD_EMPTY] = null;
            m_tiles[(int)GATI_TYPE.LEAVES_FULL] = new LowLevel.CLASS_SPR(path + "Bk_tree_leaves", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO] = new LowLevel.CLASS_SPR(path + "Bk_tree_leaves_deco", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.LEAVES_EMPTY] = null;
            m_tiles[(int)GATI_TYPE.CUT_OFF] = new LowLevel.CLASS_SPR(path + "Bk_tree_cut_off", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.CUT_ON] = new LowLevel.CLASS_SPR(path + "Bk_tree_cut_on", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.CHECKPOINT] = new LowLevel.CLASS_SPR(path + "Bk_checkpoint", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.CHECKPOINT_DECO] = new LowLevel.CLASS_SPR(path + "Bk_checkpoint_deco", _content, _spriteBatch);
            m_tiles[(int)GATI_TYPE.TREASURE] = new LowLevel.CLASS_SPR(path + "Bk_treasure", _content, _spriteBatch);

            // Gives every loaded template the same defaults: origin at top-left and depth 400,
            // with AUTOPLAY and AUTOEFFECT cleared. Anything set above for these fields is
            // replaced here, so per-type changes to them must come after this loop.
            for (int i = 0; i < 42; i++)
            {
                if ((m_tiles[i]) != null)
                {
                    m_tiles[i].m_sprOriginX = 0;
                    m_tiles[i].m_sprOriginY = 0;
                    m_tiles[i].m_sprZ = 400;
                    m_tiles[i].m_sprZOld = 400;
                    m_tiles[i].Ark_SprResetFlg(LowLevel.FLG_GPH.AUTOPLAY);
                    m_tiles[i].Ark_SprResetFlg(LowLevel.FLG_GPH.AUTOEFFECT);
                }
            }

            // Each deco template is raised one depth unit above the base tiles, to 401. Its origin
            // is then moved so a frame larger than the cell is anchored around it. For SIGN_DECO,
            // a 120-wide frame gives origin X (120 - 88) / 2 = 16, and origin Y is the full frame
            // height.
            m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprZ += 1f;
            m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprZOld++;
            m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprOriginX = (m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprFrmWidth - GATI_WIDTH) / 2f;
            m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprOriginY = m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprFrmHeight;

            m_tiles[(int)GATI_TYPE.SIGN_DECO_B].m_sprZ += 1f;
            m_tiles[(int)GATI_TYPE.SIGN_DECO_B].m_sprZOld++;
            // Both origin values are taken from SIGN_DECO's frame size, not SIGN_DECO_B's own.
            // Replacing the SIGN_DECO image therefore moves this one too.
            m_tiles[(int)GATI_TYPE.SIGN_DECO_B].m_sprOriginX = m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprFrmWidth / 2f;
            m_tiles[(int)GATI_TYPE.SIGN_DECO_B].m_sprOriginY = m_tiles[(int)GATI_TYPE.SIGN_DECO].m_sprFrmHeight / 2f + 25;
            // Alpha 0 makes SIGN_DECO_B start fully transparent.
            m_tiles[(int)GATI_TYPE.SIGN_DECO_B].m_sprRGBA.A = 0;

            m_tiles[(int)GATI_TYPE.EXIT_DECO].m_sprZ += 1f;
            m_tiles[(int)GATI_TYPE.EXIT_DECO].m_sprZOld++;
            m_tiles[(int)GATI_TYPE.EXIT_DECO].m_sprOriginX = (m_tiles[(int)GATI_TYPE.EXIT_DECO].m_sprFrmWidth - GATI_WIDTH) / 2f;
            // Origin Y is frame height minus 89. A frame 150 high gives 61, leaving 89 rows of the
            // image from the origin down, one more than the cell height.
            m_tiles[(int)GATI_TYPE.EXIT_DECO].m_sprOriginY = m_tiles[(int)GATI_TYPE.EXIT_DECO].m_sprFrmHeight - GATI_HEIGHT - 1;

            m_tiles[(int)GATI_TYPE.END_DECO].m_sprZ += 1f;
            m_tiles[(int)GATI_TYPE.END_DECO].m_sprZOld++;
            m_tiles[(int)GATI_TYPE.END_DECO].m_sprOriginX = 0;
            m_tiles[(int)GATI_TYPE.END_DECO].m_sprOriginY = m_tiles[(int)GATI_TYPE.END_DECO].m_sprFrmHeight - GATI_HEIGHT - 1;

            m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO].m_sprZ += 1f;
            m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO].m_sprZOld++;
            m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO].m_sprOriginX = (m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO].m_sprFrmWidth - GATI_WIDTH) / 2f;
            // Centres a larger leaves frame on the cell in both axes, plus 1 pixel down. A 120x120
            // frame gives origin (16, 17).
            m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO].m_sprOriginY = (m_tiles[(int)GATI_TYPE.LEAVES_FULL_DECO].m_sprFrmHeight - GATI_HEIGHT) / 2f + 1;

            m_tiles[(int)GATI_TYPE.CHECKPOINT_DECO].m_sprZ += 1f;
            m_tiles[(int)GATI_TYPE.CHECKPOINT_DECO].m_sprZOld++;
            m_tiles[(int)GATI_TYPE.CHECKPOINT_DECO].m_sprOriginX = 1;
            m_tiles[(int)GATI_TYPE.CHECKPOINT_DECO].m_sprOriginY = m_tiles[(int)GATI_TYPE.CHECKPOINT_DECO].m_sprFrmHeight - GATI_HEIGHT - 1;
            
            int x;
            int y;
            int width;
            int height;

            // Builds each type's collision rectangle relative to the tile's corner. Any type not
            // listed uses the full 88 width and 90 height, 2 pixels taller than the cell.
            for (int i = 0; i < 42; i++)
            {
                switch ((GATI_TYPE)i)
                {
                    case GATI_TYPE.WATER:
                        x = 0;
                        y = 8;
                        width = GATI_WIDTH;
                        height = GATI_HEIGHT - 8;
                        break;
                    case GATI_TYPE.PIC_BAS:
                        x = 0;
                        y = 32;
                        width = GATI_WIDTH;
                        height = GATI_HEIGHT - 32;
                        break;
                    case GATI_TYPE.PIC_HAUT:
                        x = 20;
                        y = 0;
                        // Trims 20 pixels from each side and 13 from the bottom, giving (20, 0,
                        // 48, 75).
                        width = GATI_WIDTH - 40;
                        height = GATI_HEIGHT - 13;
                        break;
                    case GATI_TYPE.TOXIC1:
                    case GATI_TYPE.TOXIC2:
                        x = 24;
                        y = 0;
                        width = GATI_WIDTH - 48;
                        height = GATI_HEIGHT;
                        break;
                    case GATI_TYPE.SIGN:
                        // Integer division gives x = -44 and y = -88, so width = 88 + 88 = 176 and
                        // height = 88 + 88 = 176. The sign's box reaches half a tile past each
                        // side and a full tile above.
                        x = -GATI_WIDTH / 2;
                        y = -GATI_HEIGHT;
                        width = GATI_WIDTH - 2 * x;
                        height = GATI_HEIGHT - y;
                        break;
                    case GATI_TYPE.LADDER:
                        x = 8;
                        y = 0;
                        width = GATI_WIDTH - 16;
                        height = GATI_HEIGHT - 18;
                        break;
                    default:
                        x = 0;
                        y = 0;
                        width = GATI_WIDTH;
                        height = GATI_HEIGHT + 2;
                        break;
                }
                m_boundingBox[i] = new Rectangle(x, y, width, height);
            }
         }

        /// <summary>
        /// Empty or false defaults for subclasses to override; nothing in this class calls them.
        /// </summary>
        public virtual bool GATI_PlayerRun() { return false; }
        public virtual void GATI_PlayerColide() { }
        public virtual void GATI_Activate() { }
        public virtual void GATI_Deactivate() { }

        /// <summary>
        /// When _underCamera is false, the point is mapped through the inverse of
        /// GAME_Camera.m_camera, from screen space into world space. It is then tested against the
        /// full 88x88 cell at grid position times 88 plus m_localPosition, not against
        /// m_localBound.
        /// </summary>
        public bool ColPointInRect(float _x, float _y, int _tileX, int _tileY, bool _underCamera)
        {
            Vector2 point = new Vector2(_x, _y);
            Rectangle rect = Rectangle.Empty;

            if (!_underCamera)
                point = Vector2.Transform(point, Matrix.Invert(GAME_Camera.m_camera));

            rect.X = (int)(_tileX * GATI_SIZE.X + m_localPosition.X);
            rect.Y = (int)(_tileY * GATI_SIZE.Y + m_localPosition.Y);
            rect.Width = GATI_WIDTH;
            rect.Height = GATI_HEIGHT;


            // Edges are inclusive, so a point exactly on a shared border, such as x = 88 between
            // columns 0 and 1, hits both tiles.
            if (rect.Left <= point.X && rect.Right >= point.X && rect.Top <= point.Y && rect.Bottom >= point.Y)
                return true;
            return false;
        }

        public virtual void GATI_Process()
        {
            
            // Only CLOUD tiles have m_genDeco, and they always have a sprite, so m_sprite is
            // non-null here.
            if (m_genDeco != null)
                m_genDeco.Ark_GenSetCoordXY(m_sprite.m_sprX + m_sprite.m_sprFrmWidth / 2, m_sprite.m_sprY + m_sprite.m_sprFrmHeight / 2);

            switch(m_type)
            {
                case GATI_TYPE.LEAVES_FULL:
                    // Fires only on the first frame of contact, and only if the sway is not
                    // already running. Holding contact or touching again mid-sway does not restart
                    // it.
                    if (m_isColide && !m_wasColide && !m_sprite.m_sprEftMoveSinOn)
                    {
                        // The leaves tile and its deco tile get the same sway parameters so they
                        // move together.
                        m_sprite.Ark_SprSetEffectMoveSin(7, 5, 0, 21);
                        m_sprite.m_sprEftMoveSinOn = true;
                        m_decoTile.m_sprite.Ark_SprSetEffectMoveSin(7, 5, 0, 21);
                        m_decoTile.m_sprite.m_sprEftMoveSinOn = true;
                        // A one-off burst placed at the cell's centre; the generator is not
                        // stored, so this tile never touches it again.
                        LowLevel.CLASS_GEN gen = LowLevel.CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_LEAVES);
                        gen.Ark_GenSetCoordXY(m_sprite.m_sprX + GATI_WIDTH / 2, m_sprite.m_sprY + GATI_HEIGHT / 2);
                    }
                    break;
            }

            // Order matters: the previous-frame flag must be saved before m_isColide is cleared,
            // or the first-contact test above would never see a rising edge.
            m_wasColide = m_isColide;
            m_isColide = false;
        }
    }
}
