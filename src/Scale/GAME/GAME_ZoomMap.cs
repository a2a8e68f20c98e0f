/*
 * Runs a grid-navigation mini-game in which a cursor steps across a map loaded from content,
 * slides on through arrow cells, bounces back off stop cells and must reach a goal cell,
 * optionally against a countdown. GAZM_Init has to run first, because it builds the static sprite
 * templates that the constructor copies for every cell, for the 3x3 help grid and for the shared
 * cursor arrows. After construction, GAZM_Start resets position, timer and help and starts a
 * background particle generator. The owner then calls GAZM_Process once per tick and Display to
 * submit sprites to the Z sort. GAZM_Process is a state machine over m_state: SELECTION reads the
 * gamepad, MOVE and MOVE_STOP animate m_posCoord, CHECK applies arrows and goal detection, and the
 * two fade states end in END or QUIT.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LowLevel;

namespace Scale.GAME
{
    class GAME_ZoomMap
    {
        /// <summary>
        /// Pixels that m_posCoord advances per tick in the MOVE state. With a cell step of 64
        /// pixels (for example a 56-pixel frame times 8/7), a one-cell move takes exactly two
        /// ticks, because the last step is clamped onto the target.
        /// </summary>
        const float GAZM_SPEED_MOVE = 32f;
        /// <summary>
        /// Number of ticks the bump against a stop cell lasts. The sine in MOVE_STOP takes
        /// m_stopTimer * PI / this value, so over ticks 1 to 15 it rises from 0 to its peak and
        /// falls back to 0, and tick 16 ends the bump.
        /// </summary>
        const float GAZM_STOP_TIMER = 15f;

        /// <summary>
        /// Z depths for the sort, from the largest value for map cells down to the smallest for
        /// interface sprites. The constructor also uses small offsets such as Z_INTERFACE plus or
        /// minus 1 or 2, and Z_PIXELS_OBSTACLES - 1, to order the pieces inside one layer.
        /// </summary>
        const float Z_PIXELS_BASE = 800f;
        const float Z_PIXELS_OBSTACLES = 700f;
        const float Z_PIXEL_GOAL_HABILLAGE = 600f;
        const float Z_PIXELS_HELP = 500f;
        const float Z_HALO_NOIR = 100f;
        const float Z_INTERFACE = 50f;

        /// <summary>
        /// Optional schema sprite. GAZM_Start enters SCHEMA instead of SELECTION only when this is
        /// non-null, and Display draws it only while in that state; the constructor leaves it null.
        /// </summary>
        LowLevel.CLASS_SPR m_sprSchema;

        /// <summary>
        /// Templates shared by every map instance and built once by GAZM_Init. The constructor
        /// copies entries by index: 0 and 1 for empty and full cells, 2 start, 3 goal, 4 and 5 the
        /// two stop layers, 6 to 13 the arrow pairs, 14 a help cell and 15 the cursor.
        /// </summary>
        static LowLevel.CLASS_SPR[] m_sprites;
        /// <summary>
        /// Four cursor arrows shared by all instances. Because they are static, each constructor
        /// rewrites their origins and positions, and GAZM_ResetHelp resets their effects for
        /// whichever map is running.
        /// </summary>
        static LowLevel.CLASS_SPR[] m_sprCursorArrows;
        static LowLevel.CLASS_SPR m_sprGPS;
        static LowLevel.CLASS_SPR m_sprTimer;
        static LowLevel.CLASS_FNT m_font;
        static LowLevel.CLASS_SPR m_sprEscape;

        Level m_level;

        public ZoomMap m_map;
        /// <summary>
        /// Frame index into the mini-map texture. GAZM_ProcessHelp multiplies it by the mini
        /// sprite's original frame width to pick the horizontal slice shown.
        /// </summary>
        public short m_frame;
        /// <summary>
        /// Countdown length in whole units of 60 ticks. A value of 0 disables the timer completely:
        /// no decrement, no display and no failure transition.
        /// </summary>
        public int m_timer;
        public int m_param;

        LowLevel.CLASS_SPR m_sprMini;
        LowLevel.CLASS_SPR m_sprMiniBg;
        LowLevel.CLASS_SPR m_sprMiniMarqueur;
        LowLevel.CLASS_SPR m_sprMiniBordure;
        /// <summary>
        /// Original frame size of the mini sprite, saved before the constructor overwrites the
        /// frame to 89x89. The width is still needed to step between frames through m_frame.
        /// </summary>
        int m_miniFrmWidth;
        int m_miniFrmHeight;

        CLASS_GEN m_genBackground;
        LowLevel.CLASS_SPR m_sprHalo;
        LowLevel.CLASS_SPR[,] m_sprMapBase;
        LowLevel.CLASS_SPR[,,] m_sprMapContent;
        LowLevel.CLASS_SPR[,] m_sprHelp;
        LowLevel.CLASS_SPR m_sprGoalExclamation;
        LowLevel.CLASS_SPR m_sprGoalA;
        LowLevel.CLASS_FNT m_fntTimer;
        LowLevel.CLASS_FNT m_fntTimerOmbre;

        public GAME_ZOOM_STATE m_state;
        /// <summary>
        /// Remaining countdown in ticks, 60 per displayed whole unit. GAZM_Start sets it from
        /// m_timer, and every GAZM_Process call lowers it by one, clamped at 0.
        /// </summary>
        int m_timerCur;

        /// <summary>
        /// Cell holding START content, as column X and row Y. If the map has several start cells,
        /// the last one in row-major order wins; if it has none, this stays at (0,0).
        /// </summary>
        public Microsoft.Xna.Framework.Point m_posStartCase;
        /// <summary>
        /// Pixel position of the start cell, in the same map coordinates as the cell sprites.
        /// GAZM_Start copies it into m_posCoord so the cursor begins without a slide.
        /// </summary>
        Microsoft.Xna.Framework.Vector2 m_posStartCoord;
        /// <summary>
        /// Cell holding GOAL content, with the same last-one-wins rule as the start. CHECK compares
        /// m_posCase against it to trigger the goal banner, and the help and indicator maths
        /// measure distance from it.
        /// </summary>
        Microsoft.Xna.Framework.Point m_posGoalCase;

        /// <summary>
        /// Logical cell of the cursor. m_posCase changes at once on input or on an arrow, while
        /// m_posCoord below is the pixel position that catches up with it during MOVE.
        /// </summary>
        public Microsoft.Xna.Framework.Point m_posCase;
        public Microsoft.Xna.Framework.Vector2 m_posCoord;

        /// <summary>
        /// Side of the stop cell the cursor bumped into. It is set in SELECTION and read each tick
        /// of MOVE_STOP to choose the axis and sign of the bounce offset.
        /// </summary>
        ZOOM_DIRECTION m_stopDirection;
        /// <summary>
        /// Tick counter for the bump, running from 1 to GAZM_STOP_TIMER + 1. The extra tick is
        /// where the state moves on to CHECK.
        /// </summary>
        int m_stopTimer;

        /// <summary>
        /// Goal banner state. m_goalOn makes Display draw the banner and lets the confirm button
        /// leave the map, and m_goalTimerExclamation counts 60 ticks down to 0 to sequence the
        /// exclamation and the 'A' sprite.
        /// </summary>
        bool m_goalOn;
        int m_goalTimerExclamation;

        public GAME_EnigmaMode m_enigma;

        // ZOOM INIT
        public static void GAZM_Init(ContentManager _content, SpriteBatch _spriteBatch)
        {
            // SQUARE RANDOM
            m_sprites = new CLASS_SPR[16];
            // Empty cells reuse the full-cell texture with a different tint set through
            // m_sprRGBAHexa, so templates 0 and 1 differ only in colour.
            m_sprites[0] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_full", _content, _spriteBatch);
            m_sprites[0].m_sprRGBAHexa = 0x3C3C3CFF;
            // SQUARE FULL
            m_sprites[1] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_full", _content, _spriteBatch);
            // SQUARE START
            m_sprites[2] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_start", _content, _spriteBatch);
            // SQUARE GOAL
            m_sprites[3] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_goal", _content, _spriteBatch);
            // SQUARE STOP
            m_sprites[4] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_stop_1", _content, _spriteBatch);
            m_sprites[5] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_stop_2", _content, _spriteBatch);
            // SQUARE ARROWS UP DOWN
            m_sprites[6] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_arrows_1", _content, _spriteBatch);
            // Templates 6 to 13 share two textures, and m_sprFrmCur picks the direction. Copies 8
            // to 13 differ from 6 and 7 only in their frame: 6/7 use frame 2, 8/9 frame 0, 10/11
            // frame 3 and 12/13 frame 1.
            m_sprites[6].m_sprFrmCur = 2;
            m_sprites[7] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_arrows_2", _content, _spriteBatch);
            m_sprites[7].m_sprFrmCur = 2;
            // SQUARE ARROWS RIGHT LEFT
            m_sprites[8] = new CLASS_SPR(m_sprites[6]);
            m_sprites[8].m_sprFrmCur = 0;
            m_sprites[9] = new CLASS_SPR(m_sprites[7]);
            m_sprites[9].m_sprFrmCur = 0;
            // SQUARE ARROWS DOWN UP
            m_sprites[10] = new CLASS_SPR(m_sprites[6]);
            m_sprites[10].m_sprFrmCur = 3;
            m_sprites[11] = new CLASS_SPR(m_sprites[7]);
            m_sprites[11].m_sprFrmCur = 3;
            // SQUARE ARROWS LEFT RIGHT
            m_sprites[12] = new CLASS_SPR(m_sprites[6]);
            m_sprites[12].m_sprFrmCur = 1;
            m_sprites[13] = new CLASS_SPR(m_sprites[7]);
            m_sprites[13].m_sprFrmCur = 1;
            // SQUARE HELP
            m_sprites[14] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Square_help", _content, _spriteBatch);
            // The help template pulses alpha between 80 and 180. GAZM_ResetHelp later rewrites the
            // third argument per cell according to the distance to the goal.
            m_sprites[14].Ark_SprSetEffectAlpha(80, 180, 60);
            m_sprites[15] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_cursor", _content, _spriteBatch);
            // TIMER FONT
            m_sprTimer = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Timer", _content, _spriteBatch);
            m_font = new CLASS_FNT("GAME/Font/GAME_Timer", _content, _spriteBatch);
            // BUTTON ESCAPE
            m_sprEscape = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Escape", _content, _spriteBatch);
            // The escape button frame is recalculated to 256x128 and pinned to a fixed screen
            // position with the camera off, at interface depth.
            m_sprEscape.Ark_SprRecalcAnim(256, 128);
            m_sprEscape.m_sprX = 1120;
            m_sprEscape.m_sprY = 620;
            m_sprEscape.m_sprZ = Z_INTERFACE;
            m_sprEscape.m_sprCameraOn = false;


            // Index order matters to the constructor and GAZM_ResetHelp: 0 right with frame 0, 1
            // left with frame 3, 2 up with frame 2, 3 down with frame 1. All four are copies of
            // the first, so they share its texture.
            m_sprCursorArrows = new CLASS_SPR[4];
            // CURSOR ARROWS RIGHT
            m_sprCursorArrows[0] = new CLASS_SPR("GAME/Zoom/GAME_Zoom_cursor_arrows", _content, _spriteBatch);
            m_sprCursorArrows[0].m_sprCameraOn = false;
            m_sprCursorArrows[0].m_sprFrmCur = 0;
            // CURSOR ARROWS LEFT
            m_sprCursorArrows[1] = new CLASS_SPR(m_sprCursorArrows[0]);
            m_sprCursorArrows[1].m_sprFrmCur = 3;
            // CURSOR ARROWS UP
            m_sprCursorArrows[2] = new CLASS_SPR(m_sprCursorArrows[0]);
            m_sprCursorArrows[2].m_sprFrmCur = 2;
            // CURSOR ARROWS DOWN
            m_sprCursorArrows[3] = new CLASS_SPR(m_sprCursorArrows[0]);
            m_sprCursorArrows[3].m_sprFrmCur = 1;

            // ICON GPS
            m_sprGPS = new CLASS_SPR("GAME/Zoom/GAME_Zoom_radar", _content, _spriteBatch);
            m_sprGPS.m_sprCameraOn = false;
            m_sprGPS.m_sprFrmCur = 3;
            m_sprGPS.Ark_SprSetEffectBounce(50, 0.05f, -1);
            m_sprGPS.m_sprEftBounceOn = true;
            m_sprGPS.m_sprZ = Z_INTERFACE;
        }

        // ZOOM CONSTRUCTOR
        public GAME_ZoomMap(String _fichier, ContentManager _content, SpriteBatch _spriteBatch, Level _level, LowLevel.CLASS_SPR _sprMini)
        {
            // MAP
            m_map = _content.Load<ZoomMap>(_fichier);
            // MAP BASE TYPE
            m_sprMapBase = new CLASS_SPR[m_map.m_zmHauteur, m_map.m_zmLargeur];
            // Builds one base sprite per cell from the type grid, indexed [row, column]. Each
            // sprite sits at index * (frame size * 8/7) + origin, so the step is larger than the
            // sprite and leaves a gap between cells. With a 56-pixel frame the step is 64, so
            // column 3 lands at 192 plus the origin.
            for (short i = 0; i < m_map.m_zmHauteur; i++)
            {
                for (short j = 0; j < m_map.m_zmLargeur; j++)
                {
                    switch (m_map.m_zmGrilleType[i, j])
                    {
                        case MAP_CASE_TYPE.FULL:
                            {
                                m_sprMapBase[i, j] = new CLASS_SPR(m_sprites[1]);
                                m_sprMapBase[i, j].m_sprX = j * (m_sprMapBase[i, j].m_sprFrmWidth * (8 / 7f)) + m_sprMapBase[i, j].m_sprOriginX;
                                m_sprMapBase[i, j].m_sprY = i * (m_sprMapBase[i, j].m_sprFrmHeight * (8 / 7f)) + m_sprMapBase[i, j].m_sprOriginY;
                                break;
                            }
                        case MAP_CASE_TYPE.EMPTY:
                            {
                                m_sprMapBase[i, j] = new CLASS_SPR(m_sprites[0]);
                                m_sprMapBase[i, j].m_sprX = j * (m_sprMapBase[i, j].m_sprFrmWidth * (8 / 7f)) + m_sprMapBase[i, j].m_sprOriginX;
                                m_sprMapBase[i, j].m_sprY = i * (m_sprMapBase[i, j].m_sprFrmHeight * (8 / 7f)) + m_sprMapBase[i, j].m_sprOriginY;
                                break;
                            }
                        // Any cell type other than FULL or EMPTY leaves a null base sprite, and
                        // Display skips it.
                        default:
                            {
                                break;
                            }
                    }

                    // The depth is set after the switch so both cell types share it without
                    // repeating the assignment in each case.
                    if (m_sprMapBase[i, j] != null)
                    {
                        m_sprMapBase[i, j].m_sprZ = Z_PIXELS_BASE;
                    }
                }
            }

            // ZOOM MAP CONTENT
            m_sprMapContent = new CLASS_SPR[m_map.m_zmHauteur, m_map.m_zmLargeur, 2];
            // Second pass over the content grid. Each cell gets up to two sprites: layer 0 for the
            // main symbol and layer 1 for an overlay used by stop and arrow cells. Positions use
            // the full-cell template's frame and origin, not the content sprite's own, so content
            // lines up with the base grid even when its frame size differs.
            for (short i = 0; i < m_map.m_zmHauteur; i++)
            {
                for (short j = 0; j < m_map.m_zmLargeur; j++)
                {
                    switch (m_map.m_zmGrilleContent[i, j])
                    {
                        // START POINT
                        case MAP_CASE_CONTENT.START:
                            {
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[2]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                // Recording the start cell and its pixel position here lets
                                // GAZM_Start place the cursor without scanning the grid again.
                                m_posStartCase.X = j;
                                m_posStartCase.Y = i;
                                m_posStartCoord.X = m_sprMapContent[i, j, 0].m_sprX;
                                m_posStartCoord.Y = m_sprMapContent[i, j, 0].m_sprY;
                                m_sprMapContent[i, j, 1] = null;
                                break;
                            }
                        // GOAL POINT
                        case MAP_CASE_CONTENT.GOAL:
                            {
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[3]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                m_posGoalCase.X = j;
                                m_posGoalCase.Y = i;
                                m_sprMapContent[i, j, 1] = null;
                                break;
                            }
                        // STOP
                        case MAP_CASE_CONTENT.STOP:
                            {
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[4]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                // Stop cells pair template 4 on layer 0 with template 5 on layer 1
                                // at the same position.
                                m_sprMapContent[i, j, 1] = new CLASS_SPR(m_sprites[5]);
                                m_sprMapContent[i, j, 1].m_sprX = m_sprMapContent[i, j, 0].m_sprX;
                                m_sprMapContent[i, j, 1].m_sprY = m_sprMapContent[i, j, 0].m_sprY;
                                break;
                            }
                        // ARROWS LEFT RIGHT
                        case MAP_CASE_CONTENT.LEFT:
                            {
                                // The pairing is fixed by content type: LEFT uses templates 6/7,
                                // RIGHT 8/9, UP 10/11 and DOWN 12/13. CHECK moves the cursor by
                                // content type alone, so a change to these templates does not
                                // change movement.
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[6]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                m_sprMapContent[i, j, 1] = new CLASS_SPR(m_sprites[7]);
                                m_sprMapContent[i, j, 1].m_sprX = m_sprMapContent[i, j, 0].m_sprX;
                                m_sprMapContent[i, j, 1].m_sprY = m_sprMapContent[i, j, 0].m_sprY;
                                break;
                            }
                        // ARROWS RIGHT LEFT
                        case MAP_CASE_CONTENT.RIGHT:
                            {
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[8]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                m_sprMapContent[i, j, 1] = new CLASS_SPR(m_sprites[9]);
                                m_sprMapContent[i, j, 1].m_sprX = m_sprMapContent[i, j, 0].m_sprX;
                                m_sprMapContent[i, j, 1].m_sprY = m_sprMapContent[i, j, 0].m_sprY;
                                break;
                            }
                        // ARROWS UP DOWN
                        case MAP_CASE_CONTENT.UP:
                            {
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[10]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                m_sprMapContent[i, j, 1] = new CLASS_SPR(m_sprites[11]);
                                m_sprMapContent[i, j, 1].m_sprX = m_sprMapContent[i, j, 0].m_sprX;
                                m_sprMapContent[i, j, 1].m_sprY = m_sprMapContent[i, j, 0].m_sprY;
                                break;
                            }
                        // ARROWS DOWN UP
                        case MAP_CASE_CONTENT.DOWN:
                            {
                                m_sprMapContent[i, j, 0] = new CLASS_SPR(m_sprites[12]);
                                m_sprMapContent[i, j, 0].m_sprX = j * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                                m_sprMapContent[i, j, 0].m_sprY = i * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;
                                m_sprMapContent[i, j, 1] = new CLASS_SPR(m_sprites[13]);
                                m_sprMapContent[i, j, 1].m_sprX = m_sprMapContent[i, j, 0].m_sprX;
                                m_sprMapContent[i, j, 1].m_sprY = m_sprMapContent[i, j, 0].m_sprY;
                                break;
                            }
                        // Plain cells carry no content sprite, and both layers are left null for
                        // Display to skip.
                        default:
                            {
                                m_sprMapContent[i, j, 0] = null;
                                m_sprMapContent[i, j, 1] = null;
                                break;
                            }
                    }

                    if (m_sprMapContent[i, j, 0] != null)
                    {
                        m_sprMapContent[i, j, 0].m_sprZ = Z_PIXELS_OBSTACLES;
                        if (m_sprMapContent[i, j, 1] != null)
                        {
                            // The overlay sits one Z unit away from its layer-0 sprite so the two
                            // never tie in the sort. Its alpha pulses between 0 and 255 from
                            // construction onward.
                            m_sprMapContent[i, j, 1].m_sprZ = Z_PIXELS_OBSTACLES - 1;
                            m_sprMapContent[i, j, 1].Ark_SprSetEffectAlpha(0, 255, 100);
                            m_sprMapContent[i, j, 1].m_sprEftAlphaOn = true;
                        }
                    }
                }
            }

            // HELP
            m_sprHelp = new CLASS_SPR[3, 3];
            // The 3x3 help grid is in screen space with the camera off and is centred on the view.
            // Cell [1,1] is a copy of the cursor template and the other eight are help cells, each
            // one cell step from the centre. For example, [0,2] sits one step right of and one
            // step above the screen centre.
            for (short i = 0; i < 3; i++)
            {
                for (short j = 0; j < 3; j++)
                {
                    // CASE CURRENT
                    if (i == 1 && j == 1)
                    {
                        m_sprHelp[i, j] = new CLASS_SPR(m_sprites[15]);
                    }
                    // CASE HELP
                    else
                    {
                        m_sprHelp[i, j] = new CLASS_SPR(m_sprites[14]);
                    }
                    m_sprHelp[i, j].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 + (j - 1) * (m_sprites[1].m_sprFrmWidth * (8 / 7f));
                    m_sprHelp[i, j].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2 + (i - 1) * (m_sprites[1].m_sprFrmHeight * (8 / 7f));
                    m_sprHelp[i, j].m_sprZ = Z_PIXELS_HELP;
                    m_sprHelp[i, j].m_sprCameraOn = false;
                }
            }

            // CURSOR ARROWS
            // RIGHT
            m_sprCursorArrows[0].m_sprOriginX = m_sprCursorArrows[0].m_sprFrmWidth  / 2 + m_sprHelp[1, 1].m_sprOriginX - 5;
            m_sprCursorArrows[0].m_sprX = m_sprHelp[1, 1].m_sprX;
            m_sprCursorArrows[0].m_sprY = m_sprHelp[1, 1].m_sprY;
            m_sprCursorArrows[0].m_sprZ = Z_PIXELS_HELP;
            // LEFT
            m_sprCursorArrows[1].m_sprOriginX = m_sprCursorArrows[1].m_sprFrmWidth / 2 - m_sprHelp[1, 1].m_sprOriginX + 5;
            m_sprCursorArrows[1].m_sprX = m_sprHelp[1, 1].m_sprX;
            m_sprCursorArrows[1].m_sprY = m_sprHelp[1, 1].m_sprY;
            m_sprCursorArrows[1].m_sprZ = Z_PIXELS_HELP;
            // UP
            m_sprCursorArrows[2].m_sprOriginY = m_sprCursorArrows[2].m_sprFrmHeight / 2 + m_sprHelp[1, 1].m_sprOriginY - 5;
            m_sprCursorArrows[2].m_sprX = m_sprHelp[1, 1].m_sprX;
            m_sprCursorArrows[2].m_sprY = m_sprHelp[1, 1].m_sprY;
            m_sprCursorArrows[2].m_sprZ = Z_PIXELS_HELP;
            // DOWN
            m_sprCursorArrows[3].m_sprOriginY = m_sprCursorArrows[3].m_sprFrmHeight / 2 - m_sprHelp[1, 1].m_sprOriginY + 5;
            m_sprCursorArrows[3].m_sprX = m_sprHelp[1, 1].m_sprX;
            m_sprCursorArrows[3].m_sprY = m_sprHelp[1, 1].m_sprY;
            m_sprCursorArrows[3].m_sprZ = Z_PIXELS_HELP;

            // GOAL
            m_sprGoalExclamation = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Goal_exclamation", _content, _spriteBatch);
            m_sprGoalExclamation.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprGoalExclamation.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprGoalExclamation.m_sprZ = Z_PIXEL_GOAL_HABILLAGE;
            m_sprGoalExclamation.m_sprAnmSpeed = 4;
            m_sprGoalExclamation.m_sprFrmLoop = m_sprGoalExclamation.m_sprFrmStop;
            m_sprGoalExclamation.m_sprCameraOn = false;

            // The 'A' sprite starts fully transparent and only becomes visible through the fade-in
            // that GAZM_ProcessGoalCase starts 40 ticks into the goal sequence.
            m_sprGoalA = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Goal_A", _content, _spriteBatch);
            m_sprGoalA.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprGoalA.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprGoalA.m_sprZ = Z_PIXEL_GOAL_HABILLAGE;
            m_sprGoalA.m_sprRGBA.A = 0;
            m_sprGoalA.m_sprCameraOn = false;

            // HALO
            m_sprHalo = new CLASS_SPR("GAME/Zoom/GAME_Zoom_shade", _content, _spriteBatch);
            m_sprHalo.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
            m_sprHalo.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
            m_sprHalo.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
            m_sprHalo.m_sprZ = Z_HALO_NOIR;
            m_sprHalo.m_sprCameraOn = false;

            // TIMER
            m_sprTimer.m_sprX = 130;
            m_sprTimer.m_sprY = 110;
            m_sprTimer.m_sprZ = Z_INTERFACE;
            m_sprTimer.m_sprAnmSpeed = 6;
            m_sprTimer.m_sprCameraOn = false;
            m_fntTimer = new CLASS_FNT(m_font);
            m_fntTimer.m_fntX = m_sprTimer.m_sprX + 130;
            m_fntTimer.m_fntY = m_sprTimer.m_sprY + 30;
            m_fntTimer.m_fntFont.Spacing = -10;
            m_fntTimer.m_fntZ = Z_INTERFACE;
            // Shadow copy of the timer text, offset 5 pixels right and down, with Z one unit away
            // from the text so the two do not tie, and tinted with its own RGBA value.
            m_fntTimerOmbre = new CLASS_FNT(m_font);
            m_fntTimerOmbre.m_fntX = m_fntTimer.m_fntX + 5;
            m_fntTimerOmbre.m_fntY = m_fntTimer.m_fntY + 5;
            m_fntTimerOmbre.m_fntZ = m_fntTimer.m_fntZ + 1;
            m_fntTimerOmbre.m_fntRGBAHexa = 0x000000B4;
            m_fntTimerOmbre.m_fntFont.Spacing = -10;

            // MINI
            if (_sprMini != null)
            {
                // The mini map is built only when a mini sprite is passed in. The sprite is copied
                // so that changing its origin, frame and scale does not affect the caller's
                // sprite.
                m_sprMini = new CLASS_SPR(_sprMini);
                m_sprMini.m_sprOriginX = m_sprMini.m_sprOriginY = 0;
                m_miniFrmWidth = m_sprMini.m_sprFrmWidth;
                m_miniFrmHeight = m_sprMini.m_sprFrmHeight;
                // The frame is forced to an 89x89 source window drawn at scale 2. The zeroed
                // origin makes m_sprX/m_sprY the top-left corner, which the 16-pixel-per-cell
                // marker arithmetic in GAZM_ProcessHelp relies on.
                m_sprMini.m_sprFrmWidth = m_sprMini.m_sprFrmHeight = 89;
                m_sprMini.m_sprFrmCur = 0;
                m_sprMini.m_sprX = 1052;
                m_sprMini.m_sprY = 50;
                m_sprMini.m_sprZ = Z_INTERFACE;
                m_sprMini.m_sprScaleX = m_sprMini.m_sprScaleY = 2;
                m_sprMini.m_sprCameraOn = false;
                m_sprMiniBg = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Mini_fond", _content, _spriteBatch);
                m_sprMiniBg.m_sprOriginX = m_sprMiniBg.m_sprOriginY = 1;
                m_sprMiniBg.m_sprX = m_sprMini.m_sprX;
                m_sprMiniBg.m_sprY = m_sprMini.m_sprY;
                m_sprMiniBg.m_sprZ = Z_INTERFACE + 1;
                m_sprMiniBg.m_sprCameraOn = false;
                m_sprMiniMarqueur = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Mini_marqueur", _content, _spriteBatch);
                m_sprMiniMarqueur.m_sprOriginX = m_sprMiniMarqueur.m_sprOriginY = -2;
                // The marker is parked offscreen at -100 until the first GAZM_ProcessHelp call
                // places it.
                m_sprMiniMarqueur.m_sprX = m_sprMiniMarqueur.m_sprY = -100;
                m_sprMiniMarqueur.m_sprZ = Z_INTERFACE - 1;
                m_sprMiniMarqueur.m_sprCameraOn = false;
                m_sprMiniBordure = new CLASS_SPR("GAME/Zoom/GAME_Zoom_Mini_bordure", _content, _spriteBatch);
                m_sprMiniBordure.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
                m_sprMiniBordure.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
                m_sprMiniBordure.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
                // The background, marker and border take depths just around Z_INTERFACE, so the
                // mini map's pieces keep a fixed order among themselves.
                m_sprMiniBordure.m_sprZ = Z_INTERFACE - 2;
                m_sprMiniBordure.m_sprCameraOn = false;
            }
            else
            {
                // Without a mini sprite, the other three mini sprites also stay null. Both
                // GAZM_ProcessHelp and Display test only m_sprMini before using all four.
                m_sprMini = null;
            }

            // SCHEMA
            m_sprSchema = null;
            // m_frame and m_timer start at 0, which means frame 0 of the mini map and no countdown
            // until the owner sets these public fields before GAZM_Start.
            m_frame = 0;
            m_timer = 0;
            m_goalOn = false;
            m_goalTimerExclamation = 0;
            // BACKGROUND PARTICLE
            m_genBackground = null;
            // ACCES TO LEVEL PARAMETERS
            m_level = _level;
            // STARTING POINT ZOOM
            m_posCase = m_posStartCase;
        }

        // ZOOM START MAP
        public void GAZM_Start()
        {
            // SCHEMA is entered only when a schema sprite exists. Otherwise play begins directly
            // in SELECTION.
            if (m_sprSchema == null)
            {
                m_state = GAME_ZOOM_STATE.SELECTION;
            }
            else
            {
                m_state = GAME_ZOOM_STATE.SCHEMA;
            }
            // The position has to be reset before GAZM_ResetHelp below, because that method reads
            // m_posCase to choose the help pulse setting.
            m_posCase = m_posStartCase;
            m_posCoord = m_posStartCoord;
            // Converts whole units to ticks and formats them as units'hundredths. For example,
            // m_timer 30 gives 1800 ticks and "30'00". One tick later, 1799 gives 29 and
            // (59*100/60) = 98, so "29'98".
            m_timerCur = m_timer * 60;
            m_fntTimer.Ark_FntSetText(String.Format("{0:D2}'{1:D2}", m_timerCur / 60, (m_timerCur % 60) * 100 / 60));
            m_fntTimerOmbre.Ark_FntSetText(String.Format("{0:D2}'{1:D2}", m_timerCur / 60, (m_timerCur % 60) * 100 / 60));
            // The bounce is prepared here but left off. Display switches it on once fewer than 600
            // ticks remain.
            m_sprTimer.Ark_SprSetEffectBounce(30, 0.1f, -1);
            m_sprTimer.m_sprEftBounceOn = false;
            m_goalOn = false;
            GAZM_ResetHelp();
            // The cursor scale is restored because a previous run may have ended mid-bump or
            // during the zoom-in, both of which rescale it.
            m_sprHelp[1, 1].m_sprScaleX = m_sprHelp[1, 1].m_sprScaleY = 1;
            // The indicator is hidden offscreen until the first SELECTION tick positions it.
            m_sprGPS.m_sprX = m_sprGPS.m_sprY = -100f;
            // Every call starts a new generator. GAZM_KillGenBg is what stops it, and both fade
            // states call it when they finish.
            m_genBackground = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_BG_MODE_ZOOM);
        }

        // ZOOM RESET HELP
        void GAZM_ResetHelp()
        {
            // Takes the distance to the goal on each axis. Both axes must fall under a bound to
            // select a setting: the goal at (10,5) with the cursor at (8,7) gives 2 and 2, so the
            // value 20; the cursor at (7,5) gives 3 and 0, so 40.
            Microsoft.Xna.Framework.Point posCursor;
            posCursor.X = Math.Abs(m_posGoalCase.X - m_posCase.X);
            posCursor.Y = Math.Abs(m_posGoalCase.Y - m_posCase.Y);            

            for (short i = 0; i < 3; i++)
            {
                for (short j = 0; j < 3; j++)
                {
                    if (i != 1 || j != 1)
                    {
                        // Every help cell except the cursor is made transparent with its pulse
                        // off. Help cells therefore stay hidden during MOVE and MOVE_STOP, which
                        // call this each tick, until GAZM_ProcessHelp turns the valid neighbours
                        // back on.
                        m_sprHelp[i, j].m_sprRGBA.A = 0;
                        if (posCursor.X <= 2 && posCursor.Y <= 2)
                        {
                            m_sprHelp[i, j].Ark_SprSetEffectAlpha(80, 180, 20);
                        }
                        else if (posCursor.X <= 3 && posCursor.Y <= 3)
                        {
                            m_sprHelp[i, j].Ark_SprSetEffectAlpha(80, 180, 40);
                        }
                        else
                        {
                            m_sprHelp[i, j].Ark_SprSetEffectAlpha(80, 180, 60);
                        }
                        m_sprHelp[i, j].m_sprEftAlphaOn = false;
                    }
                }
            }

            // Each arrow is reset to transparent with a fade-in and an alpha pulse prepared but
            // disabled, and its sine movement is switched off before being set up again below.
            for (short i = 0; i < m_sprCursorArrows.Length; i++)
            {                
                m_sprCursorArrows[i].m_sprRGBA.A = 0;
                m_sprCursorArrows[i].Ark_SprSetEffectFadeIn(30, 0, 200);
                m_sprCursorArrows[i].Ark_SprSetEffectAlpha(200, 255, 30);
                m_sprCursorArrows[i].m_sprEftFadeOn = false;
                m_sprCursorArrows[i].m_sprEftAlphaOn = false;
                m_sprCursorArrows[i].m_sprEftMoveSinOn = false;
            }

            // RIGHT
            m_sprCursorArrows[0].Ark_SprSetEffectMoveSin(55, 4, 0);
            m_sprCursorArrows[0].Ark_SprSetEffectMoveSin(55, 4, 0);
            // LEFT
            m_sprCursorArrows[1].Ark_SprSetEffectMoveSin(55, -4, 0);
            // UP
            m_sprCursorArrows[2].Ark_SprSetEffectMoveSin(55, 0, 4);
            // DOWN
            m_sprCursorArrows[3].Ark_SprSetEffectMoveSin(55, 0, -4);

        }

        // ZOOM GOAL ANIMATION
        void GAZM_AnimateGoal()
        {
            // Starts the goal sequence: 60 ticks are counted down by GAZM_ProcessGoalCase, and
            // both banner sprites return to scale 1, since Display may have left them at the
            // camera scale.
            m_goalOn = true;
            m_goalTimerExclamation = 60;
            m_sprGoalExclamation.m_sprScaleX = m_sprGoalExclamation.m_sprScaleY = 1;
            m_sprGoalA.m_sprScaleX = m_sprGoalA.m_sprScaleY = 1;
        }

        // ZOOM GOAL RESET
        void GAZM_ResetGoal()
        {
            // Called whenever the cursor leaves its cell or bumps a stop. It rewinds the
            // exclamation to frame 0 at full alpha and hides the 'A' sprite, so the next goal
            // arrival replays the full sequence.
            m_goalOn = false;
            m_sprGoalExclamation.m_sprFrmCur = 0;
            m_sprGoalExclamation.m_sprAnmSpeedCur = 0;
            m_sprGoalExclamation.m_sprRGBA.A = 0xFF;
            m_sprGoalExclamation.m_sprEftFadeOn = false;
            m_sprGoalA.m_sprRGBA.A = 0x00;
            m_sprGoalA.m_sprEftFadeOn = false;
        }

        // ZOOM KILL GEN BG
        public void GAZM_KillGenBg()
        {
            // Does nothing until GAZM_Start has created a generator. Otherwise it kills both the
            // generator and the one referenced through m_genRef.
            if (m_genBackground == null)
            {
                return;
            }
            m_genBackground.Ark_GenKill();
            m_genBackground.m_genRef.Ark_GenKillBoulette();
        }

        /// <summary>
        /// Called each SELECTION tick. It lights the help cells for the orthogonal neighbours the
        /// cursor could enter, places the goal indicator toward the goal, and recentres the mini
        /// map. cursor holds goal minus current cell, so a positive X means the goal is to the
        /// right and a positive Y means it is lower, since DOWN input increases Y.
        /// </summary>
        void GAZM_ProcessHelp()
        {
            Microsoft.Xna.Framework.Point cursor;
            cursor.X = m_posGoalCase.X - m_posCase.X;
            cursor.Y = m_posGoalCase.Y - m_posCase.Y;

            // ALL CASE HELP OFF
            for (short i = 0; i < 3; i++)
            {
                for (short j = 0; j < 3; j++)
                {
                    if (i != 1 || j != 1)
                    {
                        // Everything is switched off first so that only neighbours passing the
                        // tests below end up lit. The centre cursor cell is excluded and keeps its
                        // own effects.
                        m_sprHelp[i, j].m_sprEftAlphaOn = false;
                    }
                }
            }

            // CALCULATE CASE HELP - CASE ON LEFT
            if (m_posCase.X > 0)
            {
                // A neighbour lights only if it is inside the map and is not a STOP cell. The four
                // diagonal help cells are never lit here. For example, at column 0 with a stop
                // cell on the right, only the up and down cells can light.
                if (m_map.m_zmGrilleContent[m_posCase.Y, m_posCase.X - 1] != MAP_CASE_CONTENT.STOP)
                {
                    m_sprHelp[1, 0].m_sprEftAlphaOn = true;
                }
            }
            // CALCULATE CASE HELP - CASE ON RIGHT
            if (m_posCase.X < (m_map.m_zmLargeur - 1))
            {
                if (m_map.m_zmGrilleContent[m_posCase.Y, m_posCase.X + 1] != MAP_CASE_CONTENT.STOP)
                {
                    m_sprHelp[1, 2].m_sprEftAlphaOn = true;
                }
            }
            // CALCULATE CASE HELP - CASE ON UP
            if (m_posCase.Y > 0)
            {
                if (m_map.m_zmGrilleContent[m_posCase.Y - 1, m_posCase.X] != MAP_CASE_CONTENT.STOP)
                {
                    m_sprHelp[0, 1].m_sprEftAlphaOn = true;
                }
            }
            // CALCULATE CASE HELP - CASE ON DOWN
            if (m_posCase.Y < (m_map.m_zmHauteur - 1))
            {
                if (m_map.m_zmGrilleContent[m_posCase.Y + 1, m_posCase.X] != MAP_CASE_CONTENT.STOP)
                {
                    m_sprHelp[2, 1].m_sprEftAlphaOn = true;
                }
            }
            // Screen stops for the indicator, used by their names as they stand: maxX and maxXY
            // are the left and right X positions, minX and minXY the top and bottom Y positions.
            // Both spans are 480 pixels, so half of either span is 240.
            int maxX = 400;
            int maxXY = 880;
            int minX = 120;
            int minXY = 600;
            // IF DIFFERENTIAL X == DIFFERENTIAL Y
            if (Math.Abs(cursor.X) == Math.Abs(cursor.Y))
            {
                // Equal offsets on both axes place the indicator in a corner with one of the
                // diagonal frames 4 to 7.
                if (cursor.X > 0)
                {
                    m_sprGPS.m_sprX = maxXY;
                    // RIGHT DOWN
                    if (cursor.Y > 0)
                    {
                        m_sprGPS.m_sprFrmCur = 6;
                        m_sprGPS.m_sprY = minXY;
                    }
                    // RIGHT UP
                    else if (cursor.Y < 0)
                    {
                        m_sprGPS.m_sprFrmCur = 4;
                        m_sprGPS.m_sprY = minX;
                    }
                    // ERROR
                    else
                    {
                        m_sprGPS.m_sprX = m_sprGPS.m_sprY = -100f;
                    }
                }
                else if (cursor.X < 0)
                {
                    m_sprGPS.m_sprX = maxX;
                    // LEFT DOWN
                    if (cursor.Y > 0)
                    {
                        m_sprGPS.m_sprFrmCur = 7;
                        m_sprGPS.m_sprY = minXY;
                    }
                    // LEFT UP
                    else if (cursor.Y < 0)
                    {
                        m_sprGPS.m_sprFrmCur = 5;
                        m_sprGPS.m_sprY = minX;
                    }
                    // ERROR
                    else
                    {
                        m_sprGPS.m_sprX = m_sprGPS.m_sprY = -100f;
                    }
                }
                else
                {
                    // Both offsets are zero, meaning the cursor stands on the goal, so the
                    // indicator is parked offscreen.
                    m_sprGPS.m_sprX = m_sprGPS.m_sprY = -100f;
                }
            }
            else
            {
                // ONLY IF DIFFERENTIAL X = 0
                if (cursor.X == 0)
                {
                    // Here the goal is straight above or below, so the indicator is centred
                    // horizontally and pinned to the top or bottom stop.
                    m_sprGPS.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
                    // DOWN
                    if (cursor.Y > 0)
                    {
                        m_sprGPS.m_sprFrmCur = 3;
                        m_sprGPS.m_sprY = minXY;
                    }
                    // UP
                    else if (cursor.Y < 0)
                    {
                        m_sprGPS.m_sprFrmCur = 2;
                        m_sprGPS.m_sprY = minX;
                    }
                }
                // ONLY IF DIFFERENTIAL Y = 0
                else if (cursor.Y == 0)
                {
                    // Here the goal is straight left or right, so the indicator is centred
                    // vertically and pinned to the left or right stop.
                    m_sprGPS.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
                    // RIGHT
                    if (cursor.X > 0)
                    {
                        m_sprGPS.m_sprFrmCur = 0;
                        m_sprGPS.m_sprX = maxXY;
                    }
                    // LEFT
                    else if (cursor.X < 0)
                    {
                        m_sprGPS.m_sprFrmCur = 1;
                        m_sprGPS.m_sprX = maxX;
                    }
                }
                // IF DIFFERENTIAL X > DIFFERENTIAL Y
                else if (Math.Abs(cursor.X) > Math.Abs(cursor.Y))
                {
                    // IF X > 0
                    if (cursor.X > 0)
                    {
                        m_sprGPS.m_sprX = maxXY;
                        m_sprGPS.m_sprFrmCur = 0;
                        // IF Y > 0
                        if (cursor.Y > 0)
                        {
                            // On the right edge, Y moves away from the centre by 240 * |dy| / |dx|
                            // in integer arithmetic. For a goal 4 right and 1 down that gives 60
                            // below centre. Since |dy| < |dx| in this branch, the shift stays
                            // under 240, and the indicator never passes the top or bottom stop.
                            m_sprGPS.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2 + ((minXY - minX) / 2) * Math.Abs(cursor.Y) / Math.Abs(cursor.X);
                        }
                        else if (cursor.Y < 0)
                        {
                            m_sprGPS.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2 - ((minXY - minX) / 2) * Math.Abs(cursor.Y) / Math.Abs(cursor.X);
                        }
                    }
                    // IF X < 0
                    else if (cursor.X < 0)
                    {
                        // Same slope rule on the left edge, with frame 1 instead of 0.
                        m_sprGPS.m_sprX = maxX;
                        m_sprGPS.m_sprFrmCur = 1;
                        if (cursor.Y > 0)
                        {
                            m_sprGPS.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2 + ((minXY - minX) / 2) * Math.Abs(cursor.Y) / Math.Abs(cursor.X);
                        }
                        else if (cursor.Y < 0)
                        {
                            m_sprGPS.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2 - ((minXY - minX) / 2) * Math.Abs(cursor.Y) / Math.Abs(cursor.X);
                        }
                    }
                }
                // IF DIFFERENTIAL X < DIFFERENTIAL Y
                else if (Math.Abs(cursor.X) < Math.Abs(cursor.Y))
                {
                    // IF Y > 0
                    if (cursor.Y > 0)
                    {
                        // When the vertical offset dominates, Y is pinned to the bottom stop and X
                        // moves by 240 * |dx| / |dy|. For a goal 2 right and 3 down that gives
                        // 240*2/3 = 160 right of centre.
                        m_sprGPS.m_sprY = minXY;
                        m_sprGPS.m_sprFrmCur = 3;
                        // IF X > 0
                        if (cursor.X > 0)
                        {
                            m_sprGPS.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 + ((maxXY - maxX) / 2) * Math.Abs(cursor.X) / Math.Abs(cursor.Y);
                        }
                        else if (cursor.X < 0)
                        {
                            m_sprGPS.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 - ((maxXY - maxX) / 2) * Math.Abs(cursor.X) / Math.Abs(cursor.Y);
                        }
                    }
                    // IF Y < 0
                    else if (cursor.Y < 0)
                    {
                        // Same rule pinned to the top stop, with frame 2.
                        m_sprGPS.m_sprY = minX;
                        m_sprGPS.m_sprFrmCur = 2;
                        if (cursor.X > 0)
                        {
                            m_sprGPS.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 + ((maxXY - maxX) / 2) * Math.Abs(cursor.X) / Math.Abs(cursor.Y);
                        }
                        else if (cursor.X < 0)
                        {
                            m_sprGPS.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2 - ((maxXY - maxX) / 2) * Math.Abs(cursor.X) / Math.Abs(cursor.Y);
                        }
                    }
                }
            }

            // MINI MAP RECALCUL
            if (m_sprMini != null)
            {
                // Picks the top-left cell of a window that follows the cursor but stays inside the
                // map. Clamp(x, 6, width-7) - 6 runs from 0 to width-13. On a 30-wide map, x=3
                // gives 0 and a marker 32 pixels in, while x=10 gives 4 and x=20 gives 14. Both of
                // those put the marker at (x - window - 1) * 16 = 80, so the marker holds still
                // while the image scrolls.
                Microsoft.Xna.Framework.Point cursorMap;
                cursorMap.X = MathHelper.Clamp(m_posCase.X, 6, m_map.m_zmLargeur - 7) - 6;
                cursorMap.Y = MathHelper.Clamp(m_posCase.Y, 6, m_map.m_zmHauteur - 7) - 6;
                m_sprMiniMarqueur.m_sprX = m_sprMini.m_sprX + (m_posCase.X - cursorMap.X - 1) * 16;
                m_sprMiniMarqueur.m_sprY = m_sprMini.m_sprY + (m_posCase.Y - cursorMap.Y - 1) * 16;
                // The image is anchored on m_map.m_zmPosStartX/Y and the start cell, and shifts 8
                // source pixels per window cell. At scale 2 that is 16 screen pixels, the same
                // step as the marker. Adding m_miniFrmWidth * m_frame selects the horizontal
                // frame.
                m_sprMini.m_sprFrmDecX = (int)(m_map.m_zmPosStartX - (m_posStartCase.X - cursorMap.X - 1) * 8) - 1 + m_miniFrmWidth * m_frame;
                m_sprMini.m_sprFrmDecY = (int)(m_map.m_zmPosStartY - (m_posStartCase.Y - cursorMap.Y - 1) * 8) - 1;
            }
        }

        // ZOOM GOAL CASE
        void GAZM_ProcessGoalCase()
        {
            // The goal sequence counts 60 ticks down. At 30 the exclamation fades out over 30
            // ticks, and at 20 the 'A' sprite fades in and starts bouncing. The countdown runs
            // even while paused, and only the exclamation animation stops.
            if (m_goalTimerExclamation > 0)
            {
                m_goalTimerExclamation--;
                if (m_goalTimerExclamation == 30)
                {
                    m_sprGoalExclamation.Ark_SprSetEffectFadeOut(30, 0);
                    m_sprGoalExclamation.m_sprEftFadeOn = true;
                }
                else if (m_goalTimerExclamation == 20)
                {
                    m_sprGoalA.Ark_SprSetEffectFadeIn(30, 0);
                    m_sprGoalA.m_sprEftFadeOn = true;
                    m_sprGoalA.Ark_SprSetEffectBounce(50, 0.15f, -1);
                    m_sprGoalA.m_sprEftBounceOn = true;
                }
                if (!m_level.m_pause)
                {
                    m_sprGoalExclamation.Ark_SprAnimPlay();
                }
            }
        }

        // ZOOM PROCESS
        public void GAZM_Process()
        {
            // VARS
            bool move = false;
            // In MOVE and MOVE_STOP, moveCoord holds the target pixel of m_posCase. In other
            // states it stays zero.
            Microsoft.Xna.Framework.Vector2 moveCoord;
            moveCoord = Microsoft.Xna.Framework.Vector2.Zero;

            Microsoft.Xna.Framework.Point cursor;
            // cursor is a candidate cell. It becomes m_posCase only if the cell it lands on is not
            // a STOP.
            cursor = m_posCase;

            // SWITCH STATE
            switch (m_state)
            {
                // SCHEMA
                case GAME_ZOOM_STATE.SCHEMA:
                    {
                        // Leaving the schema tests the PRESSED flag, unlike the DOWN flag used for
                        // movement, and plays the same confirmation sound each time.
                        if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[8] & GAMEPAD_STATE.PRESSED) != 0)
                        {
                            m_state = GAME_ZOOM_STATE.SELECTION;
                            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_good_pixel");
                        }
                        break;
                    }
                // SELECTION
                case GAME_ZOOM_STATE.SELECTION:
                    {
                        // Confirming is only accepted after the goal sequence has started. It
                        // triggers a white fade, a camera zoom-in and the FADE_WHITE state, which
                        // the fade's end turns into END.
                        if (m_goalOn && (CLASS_GAMEPAD.m_gpad.m_gpadButtons[8] & GAMEPAD_STATE.PRESSED) != 0)
                        {
                            m_state = GAME_ZOOM_STATE.FADE_WHITE;
                            CLASS_MOD_FADE.Mod_FadeStartFadeOutWhite(15);
                            GAME_Camera.GACM_ZoomIn(2);
                            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom2");
                        }
                        // END ZOOM - FAIL
                        else if (m_timer > 0 && m_timerCur == 0)
                        {
                            // The countdown reaching 0 while a timer is set leads to a black fade
                            // and a music fade-out, and FADE_BLACK then turns into QUIT. The goal
                            // check comes first, so confirming on the goal in the same tick still
                            // wins.
                            m_state = GAME_ZOOM_STATE.FADE_BLACK;
                            CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(15);
                            CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeOut(15);
                            CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
                        }
                        else
                        {
                            // INPUTS MOVE
                            // MOVE LEFT
                            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[0] & GAMEPAD_STATE.DOWN) != 0)
                            {
                                // Only one direction is read per tick, in the priority order left,
                                // right, up, down. A move against the map edge is ignored, and the
                                // lookup below then reads the current cell.
                                if (cursor.X > 0)
                                {
                                    cursor.X--;
                                    move = true;
                                }
                            }
                            // MOVE RIGHT
                            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[1] & GAMEPAD_STATE.DOWN) != 0)
                            {
                                if (cursor.X < (m_map.m_zmLargeur - 1))
                                {
                                    cursor.X++;
                                    move = true;
                                }
                            }
                            // MOVE UP
                            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[2] & GAMEPAD_STATE.DOWN) != 0)
                            {
                                if (cursor.Y > 0)
                                {
                                    cursor.Y--;
                                    move = true;
                                }
                            }
                            // MOVE DOWN
                            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[3] & GAMEPAD_STATE.DOWN) != 0)
                            {
                                if (cursor.Y < (m_map.m_zmHauteur - 1))
                                {
                                    cursor.Y++;
                                    move = true;
                                }
                            }

                            // CASE CONTENT CHOICE NEW CURSOR
                            MAP_CASE_CONTENT typeCaseCur = m_map.m_zmGrilleContent[cursor.Y, cursor.X];
                            // STOP
                            if (typeCaseCur == MAP_CASE_CONTENT.STOP)
                            {
                                // The cursor never enters a stop cell. m_posCase stays put, and
                                // only the bump direction is recorded, taken from whichever
                                // coordinate of the candidate differs.
                                m_state = GAME_ZOOM_STATE.MOVE_STOP;
                                if (cursor.X < m_posCase.X)
                                {
                                    m_stopDirection = ZOOM_DIRECTION.LEFT;
                                }
                                else if (cursor.X > m_posCase.X)
                                {
                                    m_stopDirection = ZOOM_DIRECTION.RIGHT;
                                }
                                else if (cursor.Y < m_posCase.Y)
                                {
                                    m_stopDirection = ZOOM_DIRECTION.UP;
                                }
                                else if (cursor.Y > m_posCase.Y)
                                {
                                    m_stopDirection = ZOOM_DIRECTION.DOWN;
                                }
                                // The bump counter restarts, and the goal banner is reset because
                                // the bump counts as leaving the cell.
                                m_stopTimer = 0;
                                GAZM_ResetGoal();
                                CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_stop");
                            }
                            else
                            {
                                // Commits the candidate even when it did not change, which keeps
                                // m_posCase and cursor identical for the help calculation.
                                m_posCase = cursor;
                                // SFX MOVEMENT
                                if (move == true)
                                {
                                    // A real step switches to MOVE, cancels the goal banner and
                                    // gives the centre cursor a short bounce.
                                    m_state = GAME_ZOOM_STATE.MOVE;
                                    GAZM_ResetGoal();
                                    m_sprHelp[1, 1].Ark_SprSetEffectBounce(10, 0.2f, 0.5f);
                                    m_sprHelp[1, 1].m_sprEftBounceOn = true;
                                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_move");
                                }
                            }
                            // RESET HELP CASE
                            GAZM_ProcessHelp();
                            // The help, indicator, mini map and goal banner are only updated in
                            // this branch, so they stay frozen during MOVE, MOVE_STOP, CHECK and
                            // the fades.
                            GAZM_ProcessGoalCase();
                        }
                        break;
                    }
                // MOVEMENT
                case GAME_ZOOM_STATE.MOVE:
                    {
                        // RECUP POS CUR CASE CURSOR
                        moveCoord.X = m_posCase.X * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                        // The target is the pixel centre of m_posCase, using the same formula as
                        // the constructor. m_posCoord steps 32 pixels per tick, X before Y, and
                        // each step is clamped onto the target. A one-cell move right with a
                        // 64-pixel step goes +32, +32 and lands on the second tick.
                        moveCoord.Y = m_posCase.Y * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;

                        // MOVE TO RIGHT
                        if (m_posCoord.X < moveCoord.X)
                        {
                            m_posCoord.X += GAZM_SPEED_MOVE;
                            if (m_posCoord.X > moveCoord.X)
                            {
                                m_posCoord.X = moveCoord.X;
                            }
                        }
                        // MOVE TO LEFT
                        else if (m_posCoord.X > moveCoord.X)
                        {
                            m_posCoord.X -= GAZM_SPEED_MOVE;
                            if (m_posCoord.X < moveCoord.X)
                            {
                                m_posCoord.X = moveCoord.X;
                            }
                        }
                        // MOVE TO DOWN
                        else if (m_posCoord.Y < moveCoord.Y)
                        {
                            m_posCoord.Y += GAZM_SPEED_MOVE;
                            if (m_posCoord.Y > moveCoord.Y)
                            {
                                m_posCoord.Y = moveCoord.Y;
                            }
                        }
                        // MOVE TO UP
                        else if (m_posCoord.Y > moveCoord.Y)
                        {
                            m_posCoord.Y -= GAZM_SPEED_MOVE;
                            if (m_posCoord.Y < moveCoord.Y)
                            {
                                m_posCoord.Y = moveCoord.Y;
                            }
                        }

                        // END MOVE - CASE CHECK
                        if (m_posCoord == moveCoord)
                        {
                            // Exact float equality works here because each step is clamped to the
                            // target value.
                            m_state = GAME_ZOOM_STATE.CHECK;
                        }
                        // DURING MOVE - NEW CASE ON CURSOR
                        if (move == true)
                        {
                            m_state = GAME_ZOOM_STATE.MOVE;
                        }
                        // RESET HELP CASE
                        GAZM_ResetHelp();
                        break;
                    }
                // MOVEMENT STOP
                case GAME_ZOOM_STATE.MOVE_STOP:
                    {
                        // RECUP POS CUR CASE CURSOR
                        moveCoord.X = m_posCase.X * (m_sprites[1].m_sprFrmWidth * (8 / 7f)) + m_sprites[1].m_sprOriginX;
                        // The bump is centred on the cell the cursor stays in, not on the stop
                        // cell.
                        moveCoord.Y = m_posCase.Y * (m_sprites[1].m_sprFrmHeight * (8 / 7f)) + m_sprites[1].m_sprOriginY;

                        // EFFECT SHAKE
                        m_stopTimer++;
                        // SELON SENS ET TIME
                        if (m_stopTimer <= GAZM_STOP_TIMER)
                        {
                            // sin(t*PI/15) goes from 0 to 1 and back to 0 over t = 1 to 15. The
                            // cursor is pushed up to 9/14 of a frame toward the stop cell,
                            // squashes to 0.3 along the motion axis and stretches to 1.3 across
                            // it. At t=5, sin(PI/3) is about 0.866, so a 56-pixel frame is pushed
                            // about 31 pixels.
                            switch (m_stopDirection)
                            {
                                // MOVE LEFT
                                case ZOOM_DIRECTION.LEFT:
                                    {
                                        m_posCoord.X = moveCoord.X - (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * m_sprites[1].m_sprFrmWidth * (9 / 14f);
                                        m_sprHelp[1, 1].m_sprScaleX = 1 - (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.7f;
                                        m_sprHelp[1, 1].m_sprScaleY = 1 + (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.3f;
                                        break;
                                    }
                                // MOVE RIGHT
                                case ZOOM_DIRECTION.RIGHT:
                                    {
                                        m_posCoord.X = moveCoord.X + (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * m_sprites[1].m_sprFrmWidth * (9 / 14f);
                                        m_sprHelp[1, 1].m_sprScaleX = 1 - (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.7f;
                                        m_sprHelp[1, 1].m_sprScaleY = 1 + (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.3f;
                                        break;
                                    }
                                // MOVE UP
                                case ZOOM_DIRECTION.UP:
                                    {
                                        m_posCoord.Y = moveCoord.Y - (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * m_sprites[1].m_sprFrmHeight * (9 / 14f);
                                        m_sprHelp[1, 1].m_sprScaleX = 1 + (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.3f;
                                        m_sprHelp[1, 1].m_sprScaleY = 1 - (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.7f;
                                        break;
                                    }
                                // MOVE DOWN
                                case ZOOM_DIRECTION.DOWN:
                                    {
                                        m_posCoord.Y = moveCoord.Y + (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * m_sprites[1].m_sprFrmHeight * (9 / 14f);
                                        m_sprHelp[1, 1].m_sprScaleX = 1 + (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.3f;
                                        m_sprHelp[1, 1].m_sprScaleY = 1 - (float)Math.Sin(m_stopTimer * Math.PI / GAZM_STOP_TIMER) * 0.7f;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }                            
                        }
                        else
                        {
                            // On tick 16 the cursor snaps back to its cell at normal scale. CHECK
                            // then runs, so bumping a stop while standing on the goal replays the
                            // goal animation.
                            m_state = GAME_ZOOM_STATE.CHECK;
                            m_posCoord.X = moveCoord.X;
                            m_posCoord.Y = moveCoord.Y;
                            m_sprHelp[1, 1].m_sprScaleX = m_sprHelp[1, 1].m_sprScaleY = 1;
                        }

                        // RESET HELP CASE
                        GAZM_ResetHelp();
                        break;
                    }
                // CHECK CASE
                case GAME_ZOOM_STATE.CHECK:
                    {
                        // CHECK ARROWS AND MOVE AGAIN
                        switch (m_map.m_zmGrilleContent[m_posCase.Y, m_posCase.X])
                        {
                            // ARROWS LEFT
                            case MAP_CASE_CONTENT.LEFT:
                                {
                                    // An arrow cell pushes the cursor one more cell in its
                                    // direction unless it is at the map edge. Chains of arrows
                                    // keep alternating between MOVE and CHECK until a plain cell
                                    // is reached.
                                    if (m_posCase.X > 0)
                                    {
                                        m_posCase.X--;
                                        move = true;
                                    }
                                    break;
                                }
                            // ARROWS RIGHT
                            case MAP_CASE_CONTENT.RIGHT:
                                {
                                    if (m_posCase.X < (m_map.m_zmLargeur - 1))
                                    {
                                        m_posCase.X++;
                                        move = true;
                                    }
                                    break;
                                }
                            // ARROWS UP
                            case MAP_CASE_CONTENT.UP:
                                {
                                    if (m_posCase.Y > 0)
                                    {
                                        m_posCase.Y--;
                                        move = true;
                                    }
                                    break;
                                }
                            // ARROWS DOWN
                            case MAP_CASE_CONTENT.DOWN:
                                {
                                    if (m_posCase.Y < (m_map.m_zmHauteur - 1))
                                    {
                                        m_posCase.Y++;
                                        move = true;
                                    }
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }

                        // MOVE CASE ARROWS
                        if (move == true)
                        {
                            // After an arrow push, the slide animates like a player move, and
                            // CHECK runs again on arrival.
                            m_state = GAME_ZOOM_STATE.MOVE;
                        }
                        else
                        {
                            // GO IN SELECTION
                            m_state = GAME_ZOOM_STATE.SELECTION;
                            // CASE GOAL
                            if (m_posCase == m_posGoalCase)
                            {
                                // The goal animation starts whenever the cursor settles on the
                                // goal cell, whether it arrived by input, by an arrow slide or
                                // after a bump.
                                GAZM_AnimateGoal();
                            }
                        }
                        break;
                    }
                // FADE WHITE
                case GAME_ZOOM_STATE.FADE_WHITE:
                    {
                        // SCALE SPRITES FOR TRANSITION ZOOM IN
                        m_sprHelp[1, 1].m_sprScaleX = m_sprHelp[1, 1].m_sprScaleY = GAME_Camera.m_scale;
                        // While the white fade runs, the cursor and its arrows scale with the
                        // camera zoom. Display does the same for the goal banner.
                        for (short i = 0; i < m_sprCursorArrows.Length; i++)
                        {
                            m_sprCursorArrows[i].m_sprScaleX = m_sprCursorArrows[i].m_sprScaleY = GAME_Camera.m_scale;
                        }

                        // When the fade finishes, the state becomes END, the camera scale returns
                        // to 1 and the background generator is killed.
                        if (!CLASS_MOD_FADE.m_fadeIsFading)
                        {
                            m_state = GAME_ZOOM_STATE.END;
                            GAME_Camera.m_scale = 1.0f;
                            GAZM_KillGenBg();
                        }
                        break;
                    }
                // FADE BLACK
                case GAME_ZOOM_STATE.FADE_BLACK:
                    {
                        // IF FADE BLACK
                        if (!CLASS_MOD_FADE.m_fadeIsFading)
                        {
                            // The failure path ends the same way but in QUIT.
                            m_state = GAME_ZOOM_STATE.QUIT;
                            GAME_Camera.m_scale = 1.0f;
                            GAZM_KillGenBg();
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // TIMER
            if (m_timer > 0)
            {
                // The countdown runs in every state, including SCHEMA and the fades, whenever
                // m_timer is set. It is clamped at 0 so the fail test in SELECTION can match
                // exactly 0.
                m_timerCur--;
                if (m_timerCur <= 0)
                {
                    m_timerCur = 0;
                }
                m_fntTimer.Ark_FntSetText(String.Format("{0:D2}'{1:D2}", m_timerCur / 60, (m_timerCur % 60) * 100 / 60));
                m_fntTimerOmbre.Ark_FntSetText(String.Format("{0:D2}'{1:D2}", m_timerCur / 60, (m_timerCur % 60) * 100 / 60));
                // TIMER SFX LAST 10 SECONDS
                if (m_timerCur <= 600 && m_timerCur > 0 && m_timerCur % 60 == 0)
                {
                    // The tick sound plays at each whole unit from 600 down to 60 ticks, which is
                    // ten plays in all, and it does not play at 0.
                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom_timer");
                }
            }
        }

        // ZOOM DISPLAY
        public void Display()
        {
            // SCHEMA
            if (m_state == GAME_ZOOM_STATE.SCHEMA)
            {
                // Submitted only in SCHEMA, which GAZM_Start enters only when m_sprSchema is
                // non-null.
                m_sprSchema.Ark_SprDisplayToZSort();
            }

            // GPS
            m_sprGPS.Ark_SprDisplayToZSort();

            // BASE
            for (short i = 0; i < m_map.m_zmHauteur; i++)
            {
                // Walks every cell and submits its base sprite and both content layers, skipping
                // the nulls left for other cell types and plain cells.
                for (short j = 0; j < m_map.m_zmLargeur; j++)
                {
                    // MAP
                    if (m_sprMapBase[i, j] != null)
                    {
                        m_sprMapBase[i, j].Ark_SprDisplayToZSort();
                    }
                    // START
                    if (m_sprMapContent[i, j, 0] != null)
                    {
                        m_sprMapContent[i, j, 0].Ark_SprDisplayToZSort();
                    }
                    // STOP
                    if (m_sprMapContent[i, j, 1] != null)
                    {
                        m_sprMapContent[i, j, 1].Ark_SprDisplayToZSort();
                    }
                }
            }

            // HELP
            for (short i = 0; i < 3; i++)
            {
                for (short j = 0; j < 3; j++)
                {
                    // All nine help cells are submitted. The hidden ones are drawn at alpha 0, set
                    // by GAZM_ResetHelp.
                    m_sprHelp[i, j].Ark_SprDisplayToZSort();
                }
            }
            for (short i = 0; i < m_sprCursorArrows.Length; i++)
            {
                m_sprCursorArrows[i].Ark_SprDisplayToZSort();
            }

            // HALO
            m_sprHalo.Ark_SprDisplayToZSort();

            // ESCAPE
            m_sprEscape.Ark_SprDisplayToZSort();

            // MINI
            if(m_sprMini != null)
            {
                // The four mini sprites are submitted together. They exist exactly when m_sprMini
                // is non-null.
                m_sprMini.Ark_SprDisplayToZSort();
                m_sprMiniMarqueur.Ark_SprDisplayToZSort();
                m_sprMiniBg.Ark_SprDisplayToZSort();
                m_sprMiniBordure.Ark_SprDisplayToZSort();
            }

            // GOAL
            if (m_goalOn)
            {
                // Follows the 60-tick sequence: above 30 ticks only the exclamation shows, from 30
                // to 1 both sprites show while one fades out and the other fades in, and at 0 only
                // the 'A' remains.
                if (m_goalTimerExclamation > 30)
                {
                    m_sprGoalExclamation.Ark_SprDisplayToZSort();
                }
                else if (m_goalTimerExclamation > 0)
                {
                    m_sprGoalExclamation.Ark_SprDisplayToZSort();
                    m_sprGoalA.Ark_SprDisplayToZSort();
                }
                else
                {
                    m_sprGoalA.Ark_SprDisplayToZSort();
                }
                // The banner scale copies the camera scale every frame, so it grows along with the
                // zoom-in. GAZM_AnimateGoal resets it to 1 on the next arrival.
                m_sprGoalExclamation.m_sprScaleX = m_sprGoalExclamation.m_sprScaleY = GAME_Camera.m_scale;
                m_sprGoalA.m_sprScaleX = m_sprGoalA.m_sprScaleY = GAME_Camera.m_scale;
            }

            // TIMER
            if (m_timer > 0)
            {
                // TIMER SFX LAST 10 SECONDS
                if (m_timerCur < 600)
                {
                    // Below 600 ticks the icon bounces and switches tint every ten ticks.
                    // Remainders 6 to 9 use the first G/B pair and 0 to 5 the second, so 599 gets
                    // the first pair and 595 the second.
                    m_sprTimer.m_sprEftBounceOn = true;
                    if ((m_timerCur % 10) > 5)
                    {
                        m_sprTimer.m_sprRGBA.G = 0x6C;
                        m_sprTimer.m_sprRGBA.B = 0x00;
                    }
                    // GREEN
                    else
                    {
                        m_sprTimer.m_sprRGBA.G = 0xFF;
                        m_sprTimer.m_sprRGBA.B = 0xFF;
                    }
                }
                else
                {
                    m_sprTimer.m_sprRGBA.G = 0xFF;
                    m_sprTimer.m_sprRGBA.B = 0xFF;
                }
                // The icon animation stops while paused, but the countdown in GAZM_Process does
                // not.
                if (!m_level.m_pause)
                {
                    m_sprTimer.Ark_SprAnimPlay();
                }
                m_sprTimer.Ark_SprDisplayToZSort();
                m_fntTimer.Ark_FntDisplayToZSort();
                m_fntTimerOmbre.Ark_FntDisplayToZSort();
            }

        }
    }
}
