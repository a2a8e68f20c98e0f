/*
 * Loads one playable level from two text assets and then runs it frame by frame. The constructor
 * reads the info lines first, then the tile map, then the sprites. That order matters: enigma and
 * sign cells look up their settings in the info lines, and the sprite sizes depend on the map's
 * Width and Height. Map loading fills the tile grid, the enemies list, the player and the zoomMaps
 * list; tiles, enemies and the cat keep an index into zoomMaps as their enigma. Update and Draw
 * then switch on m_state (PLATFORM, SIGN, SCAN, ZOOM, ENIGMA). While scanning, the selection
 * fields (m_enmSelected, m_catSelected, m_tilSelected, m_tilSelectedCase) are filled in, and the
 * public action methods that enigma mode calls (CutTree, ShowSign, AddEnergy, FindTreasure,
 * ActivateExit, Freeze, KillRockhead) act on them later.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace Scale.GAME
   {
   using LowLevel;

   /// <summary>
   /// Represents a game level.
   /// </summary>
   class Level : IDisposable
   {
      /// <summary>
      /// Energy constant.
      /// </summary>
      private const short IT_ENERGY_NB = 3;

      /// <summary>
      /// Energy constant.
      /// </summary>
      private const float IT_ENERGY_DECY = 56f;

      /// <summary>
      /// TextBox constant.
      /// </summary>
      private const float Z_TEXTBOX = 20f;

      /// <summary>
      /// Quad for TextBox constant.
      /// </summary>
      private const float Z_QUAD_TEXTBOX = 25f;

      /// <summary>
      /// Interface constant.
      /// </summary>
      private const float Z_INTERFACE = 30f;

      /// <summary>
      /// Scan constant.
      /// </summary>
      private const float Z_SCAN_A = 40f;

      /// <summary>
      /// Light constant.
      /// </summary>
      private const float Z_LUMIERE = 55f;

      /// <summary>
      /// Scan constant.
      /// </summary>
      private const float Z_SCAN_ON = 60f;

      /// <summary>
      /// Quad for Scan constant.
      /// </summary>
      private const float Z_QUAD_SCAN = 100f;

      /// <summary>
      /// Interface win lose constant.
      /// </summary>
      private const float Z_INTERFACE_WIN_LOSE = 18f;

      /// <summary>
      /// Background constant.
      /// </summary>
      private const float Z_BACKGROUND = 990f;

      /// <summary>
      /// Background degrade constant.
      /// </summary>
      private const float Z_BACKGROUND_DEGRADE = 1000f;


      /// <summary>
      /// Player, stars, and other dynamic actors all get drawn in this layer.
      /// </summary>
      private const int EntityLayer = 1;

      /// <summary>
      /// Points earned per second of remaining time when the exit is reached.
      /// </summary>
      private const int PointsPerSecond = 5;

      /// <summary>
      /// State of the level.
      /// </summary>
      public GAME_LEVEL_STATE m_state;

      /// <summary>
      /// State of the level scan.
      /// </summary>
      private GAME_LEVEL_STATE_SCAN m_stateScan;

      /// <summary>
      /// Index of the level.
      /// </summary>
      public int m_levelIndex;

      /// <summary>
      /// Tab of sprite background.
      /// </summary>
      private CLASS_SPR[] m_sprBackgrounds;
     
      /// <summary>
      /// Tab of sprite item energy.
      /// </summary>
      public CLASS_SPR[] m_sprItEnergy;
      
      /// <summary>
      /// Sprite item loupe.
      /// </summary>
      private CLASS_SPR m_sprItLoupe;
      
      /// <summary>
      /// Sprite item maou gauge.
      /// </summary>
      private CLASS_SPR m_sprItJauge;

      /// <summary>
      /// Sprite item maou gauge refilling.
      /// </summary>
      private CLASS_SPR[] m_sprItJaugeRemplissage;

      /// <summary>
      /// Sprite item maou gauge glow.
      /// </summary>
      private CLASS_SPR m_sprItJaugeGlow;

      /// <summary>
      /// Gen particle jauge full.
      /// </summary>
      private CLASS_GEN m_genJaugeFull;

      /// <summary>
      /// Sprite items treasure.
      /// </summary>
      private CLASS_SPR[] m_sprItTresor;

      /// <summary>
      /// Sprite items win lose.
      /// </summary>
      private CLASS_SPR[] m_sprItWin, m_sprItLose;

      /// <summary>
      /// Sprite textbox.
      /// </summary>
      private CLASS_SPR m_sprTextBox;

      /// <summary>
      /// Font textbox.
      /// </summary>
      private CLASS_FNT m_fntTextBox;

      /// <summary>
      /// Sprite cursor.
      /// </summary>
      private CLASS_SPR m_sprCursor;

      /// <summary>
      /// Sprite quad black.
      /// </summary>
      private CLASS_SPR m_sprQuadNoir;

      /// <summary>
      /// Sprite zoom effect.
      /// </summary>
      private CLASS_SPR m_sprZoomEffect;

      /// <summary>
      /// Sprite button A.
      /// </summary>
      private CLASS_SPR m_sprScanButtonA;

      /// <summary>
      /// Sprite action A button.
      /// </summary>
      private CLASS_SPR m_sprScanAction;

      /// <summary>
      /// Sprite light mask.
      /// </summary>
      private CLASS_SPR m_sprMaskLumiere;

      /// <summary>
      /// Sprite light mask contour for black.
      /// </summary>
      private CLASS_SPR[] m_sprMaskLumiereContour;

      /// <summary>
      /// Item loupe activated.
      /// </summary>
      public bool m_activateItLoupe;

      /// <summary>
      /// Item jauge activated.
      /// </summary>
      public bool m_activateItJauge;

      /// <summary>
      /// Item treasures activated.
      /// </summary>
      public bool m_activateItTresors;

      /// <summary>
      /// Item light activated.
      /// </summary>
      public bool m_activateItLumiere;

      /// <summary>
      /// Light need to be activated.
      /// </summary>
      public bool m_lumiereToActivate;

      /// <summary>
      /// Enemy selected.
      /// </summary>
      private GAME_Enemy m_enmSelected;

      /// <summary>
      /// Cat selected.
      /// </summary>
      private bool m_catSelected;

      /// <summary>
      /// Tile selected.
      /// </summary>
      private GAME_Tile m_tilSelected;

      /// <summary>
      /// Tile position selected.
      /// </summary>
      private Vector2 m_tilSelectedPos;

      /// <summary>
      /// Tile case selected.
      /// </summary>
      private Point m_tilSelectedCase;

      /// <summary>
      /// Enigma number selected.
      /// </summary>
      private short m_enigmaSelected;

      /// <summary>
      /// Current enigma.
      /// </summary>
      private GAME_EnigmaMode m_enigmaCurrent;

      /// <summary>
      /// Game is on pause.
      /// </summary>
      public bool m_pause;

      /// <summary>
      /// Music of enigma.
      /// </summary>
      private Cue m_sndMUSEnigme;
     
      /// <summary>
      /// Position invalid.
      /// </summary>
      static readonly Point InvalidPosition = new Point(-1, -1);

      /// <summary>
      /// List of enemies on the level.
      /// </summary>
      private List<GAME_Enemy> enemies = new List<GAME_Enemy>();

      /// <summary>
      /// List of zoom maps on the level.
      /// </summary>
      private List<GAME_ZoomMap> zoomMaps = new List<GAME_ZoomMap>();

      /// <summary>
      /// Position of the exit.
      /// </summary>
      private Point exit = InvalidPosition;

      /// <summary>
      /// Case of the exit.
      /// </summary>
      private Point exitCase = InvalidPosition;

      /// <summary>
      /// Last bonus map played.
      /// </summary>
      private int m_lastBonusMap = -1;

      /// <summary>
      /// Tresors state by level.
      /// </summary>
      public bool[] m_tresorsState;

      /// <summary>
      /// Check if a checkpoint is on.
      /// </summary>
      public bool m_checkpointOn;

      /// <summary>
      /// Coord of the last checkpoint activated.
      /// </summary>
      public Point m_checkpoint;
      
      /// <summary>
      /// List of checkpoint state.
      /// </summary>
      public List<bool> m_checkpointList;

      /// <summary>
      /// Number of checkpoint.
      /// </summary>
      private int m_numCheckpoint;

      /// <summary>
      /// Dog need to be skipped.
      /// </summary>
      public bool m_skipDog;



      /// <summary>
      /// Physics state of exit.
      /// </summary>
      public bool m_exitOn = true;

      /// <summary>
      /// To generate random stuff.
      /// </summary>
      private Random random = new Random(354668);


      /// <summary>
      /// Immutable array of tiles with their locations.
      /// </summary>
      private GAME_Tile[,] tiles;

      /// <summary>
      /// The player character.
      /// </summary>
      private GAME_Cat player;

      /// <summary>
      /// Unit where the level starts.
      /// </summary>
      private Vector2 start;


      /// <summary>
      /// Check if weather machine was frozen.
      /// </summary>
      public bool m_frozenOn;

      /// <summary>
      /// How many diamonds and gems did the player collect.
      /// </summary>
      private int score;

      /// <summary>
      /// Did the player reach the end of the level.
      /// </summary>
      private bool reachedExit;

      /// <summary>
      /// The amount of time left before time runs out.
      /// </summary>
      private TimeSpan timeRemaining;

      /// <summary>
      /// Content loader.
      /// </summary>
      private ContentManager content;

      /// <summary>
      /// Sprite batch of the level.
      /// </summary>
      private SpriteBatch m_spriteBatch;

      /// <summary>
      /// Zoom map of an enigma.
      /// </summary>
      private GAME_ZoomMap map;

      /// <summary>
      /// String tab from infos file.
      /// </summary>
      private List<string> m_lines;


      /// <summary>
      /// Gets the current player for this level.
      /// </summary>
      public GAME_Cat Player
      { get { return player; } }

      /// <summary>
      /// Gets how many diamonds and gems did the player collect.
      /// </summary>
      public int Score
      { get { return score; } }

      /// <summary>
      /// Gets whether or not the player reached the exit.
      /// </summary>
      public bool ReachedExit
      { get { return reachedExit; } }

      /// <summary>
      /// Gets the amount of time left before time runs out.
      /// </summary>
      public TimeSpan TimeRemaining
      { get { return timeRemaining; } }

      /// <summary>
      /// Gets the level content manager.
      /// </summary>
      /// <value>The level content manager.</value>
      public ContentManager Content
      { get { return content; } }



      /// <summary>
      /// Constructor of the class.
      /// </summary>
      /// <param name="serviceProvider">Service provider.</param>
      /// <param name="_levelIndex">Index of the level.</param>
      /// <param name="_spriteBatch">SpriteBacth.</param>
      /// <param name="_graphicDevice">GraphicDevice.</param>
      /// <param name="_checkpointOn">CheckpointOn.</param>
      /// <param name="_checkpointList">CheckpointList.</param>
      /// <param name="_checkpoint">Coord of the last Checkpoint.</param>
      /// <param name="_skipDog">Skip the dog.</param>
      public Level(IServiceProvider serviceProvider, int _levelIndex, SpriteBatch _spriteBatch, GraphicsDevice _graphicDevice, List<bool> _checkpointList, bool _checkpointOn, Point _checkpoint, bool _skipDog)
         {
         // Create a new content manager to load content used just by this level.
         content = new ContentManager(serviceProvider, "Content");

         // Stored before the map is read, because LoadTiles passes this batch to the cat, every
         // enemy and every zoom map it creates.
         m_spriteBatch = _spriteBatch;

         // Initialize time remaining to 120 s.
         timeRemaining = TimeSpan.FromMinutes(2f);

         // Link the level to the enigma mode.
         GAME_EnigmaMode.m_level = this;

         // Initialize level.
         m_levelIndex = _levelIndex;

         // No player on the level.
         player = null;

         // Init checkpoint.
         m_numCheckpoint = 0;
         // The caller's list is kept by reference, not copied. LoadCheckpointTile appends a false
         // entry for every checkpoint beyond the list's current length, so the caller sees the
         // list grow.
         m_checkpointList = _checkpointList;
         // Read again during LoadTiles: when set, the cat is moved to m_checkpoint, and the
         // boss-skip logic in LoadEnigmaTile applies.
         m_checkpointOn = _checkpointOn;
         // Cell coordinates in tile units, not pixels. GetBounds turns them into a start position,
         // and GetTile reads the checkpoint tile's m_num from them.
         m_checkpoint = _checkpoint;

         // Applied while enigma tiles load: on a restart at checkpoint number 1, the enemy of
         // enigma '4' is created dead and fully transparent when this is set.
         m_skipDog = _skipDog;
         
         // Level 0 has no treasure row, so m_tresorsState stays null there. Save rows are indexed
         // by m_levelIndex - 1, so level 1 reads row 0.
         if (m_levelIndex > 0)
            {
            // One flag per treasure slot; the count is the same constant that sizes the energy and
            // treasure icon arrays.
            m_tresorsState = new bool[IT_ENERGY_NB];

            // Copies the saved flags into this level's own array. FindTreasure writes the save
            // data directly, not this array.
            for (int i = 0; i < m_tresorsState.Length; i++)
            {
            // Example: on level 3, entry i comes from m_savTresors[2][i].
            m_tresorsState[i] = CLASS_SAVE.m_saveData.m_savTresors[m_levelIndex - 1][i];
            }
            }

      // Load backgrounds and levels.
      m_lastBonusMap = -1;

      // Load infos.
      string _infosPath = string.Format("GAME/Levels/GAME_Lvl_{0}_infos.txt", m_levelIndex);
      // The path is resolved against the title's install folder and read with StreamReader, so the
      // .txt must ship as a raw file next to the built content, not as a processed asset.
      _infosPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + _infosPath);
      // Must run before LoadTiles, because LoadEnigmaTile and LoadSignTile search m_lines by each
      // line's first character and throw if the key is missing.
      LoadInfos(_infosPath);

       // Load level.
      string _path = string.Format("GAME/Levels/GAME_Lvl_{0}.txt", m_levelIndex);
       // Same folder rule as the info file. Each line of this file is one row of cells, and each
       // character picks a tile in LoadTile.
       _path = Path.Combine(StorageContainer.TitleLocation, "Content/" + _path);
       // Creates the tile grid, player, enemies, zoom maps and checkpoint entries. It throws
       // NotSupportedException if there is no start, no exit, more than one of either, or an
       // unknown character.
       LoadTiles(_path);

       // Load sprites.
       LoadSprites();

       // Init camera.
       GAME_Camera.GACM_Init(Width * GAME_Tile.GATI_SIZE.X, Height * GAME_Tile.GATI_SIZE.Y, _graphicDevice.Viewport.Width, _graphicDevice.Viewport.Height);

      // Currently on platform.
      m_state = GAME_LEVEL_STATE.PLATFORM;

      // Select items for each level.
      switch (m_levelIndex)
         {
         // Level 0 starts with the scan loupe, gauge and treasure icons disabled. StopSignMode
         // later turns the loupe on when the player closes the level-0 sign marked with m_action.
         case 0:
            // While false, Update never enters scan mode from the Back button and Draw skips the
            // loupe icon.
            m_activateItLoupe = false;
            m_activateItJauge = false;
            // Keeping treasures off on level 0 matters: Draw indexes save rows with m_levelIndex -
            // 1, which would be -1 here.
            m_activateItTresors = false;
            // True on every level at start, so the darkness mask is not drawn until
            // DeactivateLight clears it.
            m_activateItLumiere = true;
            break;
         // Level 5 gets the same four flags as the default branch.
         case 5:
            // With the loupe on, holding Back in platform state opens scan mode.
            m_activateItLoupe = true;
            // Enables the maou gauge icons in Draw.
            m_activateItJauge = true;
            // Enables the three treasure icons, which read this level's save row.
            m_activateItTresors = true;
            // Light stays on; only DeactivateLight turns it off.
            m_activateItLumiere = true;
            // Ends the level-5 branch.
            break;
         // Used for every other level index, including indexes without a background of their own.
         default:
            // Loupe available from the start.
            m_activateItLoupe = true;
            // Gauge shown from the start.
            m_activateItJauge = true;
            // Treasure icons shown from the start.
            m_activateItTresors = true;
            // No darkness mask at start.
            m_activateItLumiere = true;
            // Ends the item selection.
            break;
         }

      // Init light on/off.
      m_lumiereToActivate = false;

      // Check state of machine if checkpoint.
      if (m_checkpointOn)
         {
         // Only level 4 restores world state on a checkpoint restart. When the active checkpoint
         // is the one numbered 1 (the second '$' in reading order), the water/ice state of the
         // weather machine is reapplied.
         if (m_levelIndex == 4)
            {
            // m_num is the order in which LoadCheckpointTile met the checkpoint, counted from 0 in
            // row-major reading order.
            if (GetTile(m_checkpoint.X, m_checkpoint.Y).m_num == 1)
               {
               // Scans all enemies; if several weather machines existed, the last one in load
               // order would be kept.
               foreach (GAME_Enemy _e in enemies)
                  {
                  // Only the weather-machine subclass qualifies; other enemies are skipped.
                  if (_e is GAME_Enemy_WeatherMachine)
                     {
                     // Freeze reads m_enmSelected, so the machine is selected temporarily.
                     m_enmSelected = _e;
                     }
                  }

               // Skips the freeze when the map has no weather machine, because Freeze would call
               // TurnOn on null.
               if (m_enmSelected != null)
                  {
                  // Swaps every WATER tile to its ICE partner and turns the machine on, matching
                  // the state it had when the checkpoint was saved.
                  Freeze(true);
                  }

               // Cleared again so scan mode starts with no enemy selected.
               m_enmSelected = null;
               }
            }
         }

      // Write the total memory useage on the console.
      Console.WriteLine("Total Memory: {0}", GC.GetTotalMemory(true) / 1048576f);
      }

      /// <summary>
      /// Load all sprites needed for the level.
      /// </summary>
      public void LoadSprites()
         {
         // Shared loop counter for the icon copies below.
         short i;

         // Load backgrounds.
         m_sprBackgrounds = new CLASS_SPR[3];

         // Degrade.
         m_sprBackgrounds[0] = new CLASS_SPR ("GAME/Backgrounds/GAME_BG_degrade", Content, m_spriteBatch);
         // The gradient layer uses a 16-pixel-wide frame one screen tall; it is then stretched to
         // cover the map.
         m_sprBackgrounds[0].Ark_SprRecalcAnim(16, CLASS_SCREEN.VIEW_HEIGHT);
         // Mirrored texture repeats are turned on for this layer.
         m_sprBackgrounds[0].m_sprTexMirror = true;
         // Clamping is off so the frame can extend past the texture size and repeat.
         m_sprBackgrounds[0].m_sprClamp = false; 
         // Covers the full map width plus 60 extra pixels.
         m_sprBackgrounds[0].m_sprFrmWidth = Width * GAME_Tile.GATI_SIZE.X + 60; 
         // Counts how many texture heights are needed to cover the map's pixel height, rounded up.
         // Example: a 2000-pixel map and a 720-pixel texture give ceil(2.78) = 3.
         m_sprBackgrounds[0].m_sprFrmHeight = (int)Math.Ceiling((float)(Height * GAME_Tile.GATI_SIZE.Y) / m_sprBackgrounds[0].m_texHeight);
         
         // An even count is bumped to the next odd number, so 4 becomes 5 while 3 stays 3.
         if (m_sprBackgrounds[0].m_sprFrmHeight % 2 == 0)
            {
            // Adds one repeat to make the count odd.
            m_sprBackgrounds[0].m_sprFrmHeight++;
            }
         
         // Turns the repeat count back into pixels: 3 repeats of 720 give 2160.
         m_sprBackgrounds[0].m_sprFrmHeight *= m_sprBackgrounds[0].m_texHeight;
         // Offsets the layer 30 pixels left of half the texture width; the interface depth
         // constant's value is reused as a pixel offset here.
         m_sprBackgrounds[0].m_sprX = m_sprBackgrounds[0].m_texWidth / 2 - Z_INTERFACE;
         // Starts from the vertical middle of the screen.
         m_sprBackgrounds[0].m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
         // Moves the layer up by the part of its height that overshoots the map. Example: 2160 -
         // 2000 = 160, so Y becomes half the view height minus 160.
         m_sprBackgrounds[0].m_sprY -= (m_sprBackgrounds[0].m_sprFrmHeight - Height * GAME_Tile.GATI_SIZE.Y);
         // The degrade layer is index 0, which Draw never repositions, so this saved Y is its
         // final placement.
         m_sprBackgrounds[0].m_sprYOld = m_sprBackgrounds[0].m_sprY;
         // The largest depth value used in this level, 1000.
         m_sprBackgrounds[0].m_sprZ = Z_BACKGROUND_DEGRADE;

         // Day.
         switch (m_levelIndex)
            {
            // Each level has its own day backdrop; indexes not listed fall to the prairie default.
            // Only level 0 uses a 3656 by 1400 frame, with its origin 1500 pixels down.
            case 0:
               // House backdrop for level 0.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_house", Content, m_spriteBatch);
               // Frame size used for this texture.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(3656, 1400);
               // Left edge is the anchor point.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Origin at 1500, lower than the 1400 frame height, so the picture's bottom sits
               // 100 pixels above the anchor Y.
               m_sprBackgrounds[1].m_sprOriginY = 1500;
               // Ends level 0.
               break;

            // Levels 1 to 6 all use a 4096 by 1440 frame anchored at its bottom-left corner, so
            // the shared code below can place them at the map's bottom edge.
            case 1:
               // Prairie backdrop.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_prairie", Content, m_spriteBatch);
               // Frame size shared by the non-zero levels.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends level 1.
               break;

            // Caves backdrop, also reused as the night layer below.
            case 2:
               // Loads the caves texture.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_caves", Content, m_spriteBatch);
               // Same frame size.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends level 2.
               break;

            // Tree backdrop.
            case 3:
               // Loads the tree texture.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_tree", Content, m_spriteBatch);
               // Same frame size.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends level 3.
               break;

            // Sky backdrop.
            case 4:
               // Loads the sky texture.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_sky", Content, m_spriteBatch);
               // Same frame size.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends level 4.
               break;

            // Space backdrop.
            case 5:
               // Loads the space texture.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_space", Content, m_spriteBatch);
               // Same frame size.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends level 5.
               break;

            // City backdrop.
            case 6:
               // Loads the city texture.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_ville", Content, m_spriteBatch);
               // Same frame size.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends level 6.
               break;

            // Any other index reuses the prairie backdrop rather than failing.
            default :
               // Loads the prairie texture for the fallback.
               m_sprBackgrounds[1] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_prairie", Content, m_spriteBatch);
               // Same frame size.
               m_sprBackgrounds[1].Ark_SprRecalcAnim(4096, 1440);
               // Left-edge anchor.
               m_sprBackgrounds[1].m_sprOriginX = 0;
               // Bottom-edge anchor.
               m_sprBackgrounds[1].m_sprOriginY = 1440;
               // Ends the fallback.
               break;
            }
         
         // Stretched to the map's pixel width; with texture repeat on, the backdrop tiles
         // horizontally.
         m_sprBackgrounds[1].m_sprFrmWidth = Width * GAME_Tile.GATI_SIZE.X;
         // Left edge of the map.
         m_sprBackgrounds[1].m_sprX = 0;
         // With the origin at the frame's bottom, this puts the backdrop's bottom on the map's
         // bottom edge.
         m_sprBackgrounds[1].m_sprY = Height * GAME_Tile.GATI_SIZE.Y;
         // Draw adds a camera-based parallax term to this saved Y every frame, so it must hold the
         // unscrolled position.
         m_sprBackgrounds[1].m_sprYOld = m_sprBackgrounds[1].m_sprY;
         // Depth 990 for the day layer.
         m_sprBackgrounds[1].m_sprZ = Z_BACKGROUND;
         // Texture repeat lets the stretched width wrap the texture.
         m_sprBackgrounds[1].m_sprTexRepeat = true; 
         // Drawn with additive blending.
         m_sprBackgrounds[1].Ark_SprSetAdditive(true);
         // Clamping off so the repeat can reach past the texture edge.
         m_sprBackgrounds[1].m_sprClamp = false; 
         
         // Night.
         switch (m_levelIndex)
            {
            // Levels 2 and 3 have their own night textures; the caves level reuses its day
            // picture.
            case 2:
               // Caves night layer.
               m_sprBackgrounds[2] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_caves", Content, m_spriteBatch);
               // Ends level 2.
               break;

            // Night tree layer.
            case 3:
               // Loads the night tree texture.
               m_sprBackgrounds[2] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_night_tree", Content, m_spriteBatch);
               // Ends level 3.
               break;

            // Every other level shares the generic night sky.
            default :
               // Loads the generic night texture.
               m_sprBackgrounds[2] = new CLASS_SPR("GAME/Backgrounds/GAME_BG_night", Content, m_spriteBatch);
               // Ends the night selection.
               break;
            }

         // Same frame size as the day layers.
         m_sprBackgrounds[2].Ark_SprRecalcAnim(4096, 1440);
         // Unlike the day layer, the origin is the top-left corner.
         m_sprBackgrounds[2].m_sprOriginX = 0;
         // Top edge anchor, so Y below is the layer's top.
         m_sprBackgrounds[2].m_sprOriginY = 0;
         // Full map width.
         m_sprBackgrounds[2].m_sprFrmWidth = Width * GAME_Tile.GATI_SIZE.X;
         // Counts how many texture heights cover the part of the map above the day frame. Example:
         // a 3000-pixel map, a 1440 day frame and a 1440 texture give ceil(1560 / 1440) = 2.
         m_sprBackgrounds[2].m_sprFrmHeight = (int)Math.Ceiling((float)(Height * GAME_Tile.GATI_SIZE.Y - m_sprBackgrounds[1].m_sprFrmHeight) / m_sprBackgrounds[2].m_texHeight);

         // The same odd-count rule as the gradient layer, so 2 becomes 3.
         if (m_sprBackgrounds[2].m_sprFrmHeight % 2 == 0)
            {
            // Adds one repeat to make the count odd.
            m_sprBackgrounds[2].m_sprFrmHeight++;
            }

         // Back to pixels: 3 × 1440 = 4320.
         m_sprBackgrounds[2].m_sprFrmHeight *= m_sprBackgrounds[2].m_texHeight;
         // Left edge of the map.
         m_sprBackgrounds[2].m_sprX = 0;
         // Puts the night layer's bottom edge on the day layer's top. Example: 3000 - 1440 - 4320
         // = -2760, so the layer ends at 1560, which is 3000 - 1440.
         m_sprBackgrounds[2].m_sprY = Height * GAME_Tile.GATI_SIZE.Y - m_sprBackgrounds[1].m_sprOriginY - m_sprBackgrounds[2].m_sprFrmHeight;
         // Base Y for the parallax offset added in Draw.
         m_sprBackgrounds[2].m_sprYOld = m_sprBackgrounds[2].m_sprY;
         // Depth 989, one below the day layer's 990.
         m_sprBackgrounds[2].m_sprZ = 989f;
         // Repeats vertically and horizontally across the stretched frame.
         m_sprBackgrounds[2].m_sprTexRepeat = true; 
         // Additive blending like the day layer.
         m_sprBackgrounds[2].Ark_SprSetAdditive(true);
         // No clamping, so the repeat works past the texture edge.
         m_sprBackgrounds[2].m_sprClamp = false;  

         // The caves and night-tree layers stay still; every other night layer scrolls its texture
         // horizontally at 0.5 per step.
         if (m_levelIndex != 2 && m_levelIndex != 3)
            {
            // Configures the scroll effect.
            m_sprBackgrounds[2].Ark_SprSetEffectScroll (0.5f, 0f);
            // Enables the scroll effect.
            m_sprBackgrounds[2].m_sprEftScrollOn = true;
            }
             
         // Item energy.
         m_sprItEnergy = new CLASS_SPR[IT_ENERGY_NB];

         // Each energy icon shows up to two energy points; Draw picks its frame from the cat's
         // energy every frame, so autoplay is turned off.
         m_sprItEnergy[0] = new CLASS_SPR("GAME/Interface/GAME_It_Energy", Content, m_spriteBatch);
         // Screen X of the first icon.
         m_sprItEnergy[0].m_sprX = 92f;
         // Screen Y of the first icon.
         m_sprItEnergy[0].m_sprY = 199f;
         // Interface depth 30.
         m_sprItEnergy[0].m_sprZ = Z_INTERFACE;
         // Starts on frame 0.
         m_sprItEnergy[0].m_sprFrmCur = 0;
         // Autoplay off so the frame stays where Draw puts it.
         m_sprItEnergy[0].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
         // Camera off: the icon is placed in screen space and does not scroll.
         m_sprItEnergy[0].m_sprCameraOn = false;

         // Copies the first icon with a 56-pixel downward step, giving Y = 199, 255 and 311.
         for (i = 1; i < IT_ENERGY_NB; i++)
            {
            // Each copy is built from the one before, so its Y already includes the earlier steps.
            m_sprItEnergy[i] = new CLASS_SPR(m_sprItEnergy[i - 1]);
            // Adds the 56-pixel step.
            m_sprItEnergy[i].m_sprY += IT_ENERGY_DECY;
            }
             
         // Item loupe.
         m_sprItLoupe = new CLASS_SPR("GAME/Interface/GAME_It_Picto_zoom", Content, m_spriteBatch);
         // Screen X of the loupe icon.
         m_sprItLoupe.m_sprX = 90f;
         // Screen Y of the loupe icon.
         m_sprItLoupe.m_sprY = 102f;
         // Interface depth.
         m_sprItLoupe.m_sprZ = Z_INTERFACE;
         // Screen space.
         m_sprItLoupe.m_sprCameraOn = false;

         // Item gauge.
         m_sprItJauge = new CLASS_SPR("GAME/Interface/GAME_It_Jauge", Content, m_spriteBatch);
         // Gauge frame of 360 by 88. Frame 0 is the idle look; Draw switches to a looping 1–2
         // range when the gauge is full.
         m_sprItJauge.Ark_SprRecalcAnim(360, 88);
         // Frames are driven by Draw, not by autoplay.
         m_sprItJauge.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
         // Starts idle.
         m_sprItJauge.m_sprFrmCur = 0;
         // Animation speed used while the full-gauge loop plays.
         m_sprItJauge.m_sprAnmSpeed = 6f;
         // Screen X of the gauge.
         m_sprItJauge.m_sprX = 320f;
         // Screen Y of the gauge.
         m_sprItJauge.m_sprY = 90f;
         // Depth 31, one above the fill bars' 30.
         m_sprItJauge.m_sprZ = 31f;
         // Screen space.
         m_sprItJauge.m_sprCameraOn = false;

         // Index 0 is the filling bar, index 1 the full bar. Both start at zero width, and Draw
         // sets the width from m_catMaouJauge.
         m_sprItJaugeRemplissage = new CLASS_SPR[2];
         // Filling pattern texture.
         m_sprItJaugeRemplissage[0] = new CLASS_SPR("GAME/Interface/GAME_It_Jauge_pattern", Content, m_spriteBatch);
         // 75 pixels left of the gauge.
         m_sprItJaugeRemplissage[0].m_sprX = m_sprItJauge.m_sprX - 75f;
         // 5 pixels below the gauge.
         m_sprItJaugeRemplissage[0].m_sprY = m_sprItJauge.m_sprY + 5f;
         // Interface depth.
         m_sprItJaugeRemplissage[0].m_sprZ = Z_INTERFACE;
         // Zero width means nothing shows until Draw sets it.
         m_sprItJaugeRemplissage[0].m_sprFrmWidth = 0; 
         // Screen space.
         m_sprItJaugeRemplissage[0].m_sprCameraOn = false;
         // Full pattern texture.
         m_sprItJaugeRemplissage[1] = new CLASS_SPR("GAME/Interface/GAME_It_Jauge_pattern_full", Content, m_spriteBatch);
         // Shares the position of bar 0.
         m_sprItJaugeRemplissage[1].m_sprX = m_sprItJaugeRemplissage[0].m_sprX;
         // Same Y as bar 0.
         m_sprItJaugeRemplissage[1].m_sprY = m_sprItJaugeRemplissage[0].m_sprY;
         // Same depth as bar 0.
         m_sprItJaugeRemplissage[1].m_sprZ = m_sprItJaugeRemplissage[0].m_sprZ;
         // Zero width until the gauge is full.
         m_sprItJaugeRemplissage[1].m_sprFrmWidth = 0; 
         // Screen space.
         m_sprItJaugeRemplissage[1].m_sprCameraOn = false;
         
         // Item gauge glow.
         m_sprItJaugeGlow = new CLASS_SPR("GAME/Interface/GAME_It_Jauge_glow", Content, m_spriteBatch);
         // 205 by 25 glow strip; Draw picks frame m_catMaouJauge - 1, so there is one frame per
         // gauge step from 1 to 5.
         m_sprItJaugeGlow.Ark_SprRecalcAnim(205, 25);
         // 7 pixels right of the gauge.
         m_sprItJaugeGlow.m_sprX = m_sprItJauge.m_sprX + 7f;
         // 4 pixels below the gauge.
         m_sprItJaugeGlow.m_sprY = m_sprItJauge.m_sprY + 4f;
         // Depth 29.
         m_sprItJaugeGlow.m_sprZ = 29f;
         // Frame set by Draw.
         m_sprItJaugeGlow.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
         // Alpha effect with the values 0, 64 and 90.
         m_sprItJaugeGlow.Ark_SprSetEffectAlpha(0, 64, 90);
         // Turns the alpha effect on.
         m_sprItJaugeGlow.m_sprEftAlphaOn = true;
         // Additive blending.
         m_sprItJaugeGlow.Ark_SprSetAdditive(true);
         // Screen space.
         m_sprItJaugeGlow.m_sprCameraOn = false;
         
         // Item treasure.
         m_sprItTresor = new CLASS_SPR[IT_ENERGY_NB];

         // One icon per treasure slot. Frame 1 means not found and frame 0 means found; Draw
         // chooses it from the save data.
         m_sprItTresor[0] = new CLASS_SPR("GAME/Interface/GAME_It_Tresor", Content, m_spriteBatch);
         // Screen X of the first treasure icon.
         m_sprItTresor[0].m_sprX = 1080f;
         // Screen Y of the first treasure icon.
         m_sprItTresor[0].m_sprY = 90f;
         // Interface depth.
         m_sprItTresor[0].m_sprZ = Z_INTERFACE;
         // Starts as not found.
         m_sprItTresor[0].m_sprFrmCur = 1;
         // Frame set by Draw.
         m_sprItTresor[0].Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
         // Screen space.
         m_sprItTresor[0].m_sprCameraOn = false;

         // Copies of icon 0 spaced 50 pixels apart: X = 1080, 1130, 1180. FindTreasure starts its
         // particles at these positions.
         for (i = 1; i < IT_ENERGY_NB; i++)
            {
            // Copied from icon 0, not from the previous icon.
            m_sprItTresor[i] = new CLASS_SPR(m_sprItTresor[0]);
            // Adds i × 50 pixels.
            m_sprItTresor[i].m_sprX += i * 50f;
            }

         // Win/Lose interface.
         m_sprItWin = new CLASS_SPR[2];
         // The win and lose banners start transparent with fade-ins queued. Draw shows them only
         // after the exit is reached or the cat dies, so the fades run only then.
         m_sprItWin[0] = new CLASS_SPR("GAME/Interface/GAME_It_Win_1", Content, m_spriteBatch);
         // Frame size of the first win banner.
         m_sprItWin[0].Ark_SprRecalcAnim(858, 200);
         // Centered horizontally.
         m_sprItWin[0].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen Y 260.
         m_sprItWin[0].m_sprY = 260f;
         // Banner depth 18.
         m_sprItWin[0].m_sprZ = Z_INTERFACE_WIN_LOSE;
         // Screen space.
         m_sprItWin[0].m_sprCameraOn = false;
         // Starts transparent.
         m_sprItWin[0].m_sprRGBA.A = 0;
         // Fade-in with the values 40 and 0.
         m_sprItWin[0].Ark_SprSetEffectFadeIn(40, 0);
         // Fade on.
         m_sprItWin[0].m_sprEftFadeOn = true;
         // Second win banner.
         m_sprItWin[1] = new CLASS_SPR("GAME/Interface/GAME_It_Win_2", Content, m_spriteBatch);
         // Frame size of the second win banner.
         m_sprItWin[1].Ark_SprRecalcAnim(566, 102);
         // Centered horizontally.
         m_sprItWin[1].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen Y 460.
         m_sprItWin[1].m_sprY = 460f;
         // Banner depth.
         m_sprItWin[1].m_sprZ = Z_INTERFACE_WIN_LOSE;
         // Screen space.
         m_sprItWin[1].m_sprCameraOn = false;
         // Starts transparent.
         m_sprItWin[1].m_sprRGBA.A = 0;
         // Bounce is configured here but only switched on by Draw once this banner's fade start
         // timer reaches 0.
         m_sprItWin[1].Ark_SprSetEffectBounce(Z_INTERFACE, .5f, .75f, 1.5f);
         // Fade-in with the values 30 and 175.
         m_sprItWin[1].Ark_SprSetEffectFadeIn(30, 175);
         // Fade on.
         m_sprItWin[1].m_sprEftFadeOn = true;
         
         // Two-part lose banner, the same scheme as the win banner without a bounce.
         m_sprItLose = new CLASS_SPR[2];
         // First lose banner.
         m_sprItLose[0] = new CLASS_SPR("GAME/Interface/GAME_It_Lose_1", Content, m_spriteBatch);
         // Frame size of the first lose banner.
         m_sprItLose[0].Ark_SprRecalcAnim(796, 200);
         // Centered horizontally.
         m_sprItLose[0].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen Y 260.
         m_sprItLose[0].m_sprY = 260f;
         // Banner depth.
         m_sprItLose[0].m_sprZ = Z_INTERFACE_WIN_LOSE;
         // Screen space.
         m_sprItLose[0].m_sprCameraOn = false;
         // Starts transparent.
         m_sprItLose[0].m_sprRGBA.A = 0;
         // Fade-in with the values 30 and 90.
         m_sprItLose[0].Ark_SprSetEffectFadeIn(30, 90);
         // Fade on.
         m_sprItLose[0].m_sprEftFadeOn = true;
         // Second lose banner.
         m_sprItLose[1] = new CLASS_SPR("GAME/Interface/GAME_It_Lose_2", Content, m_spriteBatch);
         // Frame size of the second lose banner.
         m_sprItLose[1].Ark_SprRecalcAnim(566, 102);
         // Centered horizontally.
         m_sprItLose[1].m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen Y 460.
         m_sprItLose[1].m_sprY = 460f;
         // Banner depth.
         m_sprItLose[1].m_sprZ = Z_INTERFACE_WIN_LOSE;
         // Screen space.
         m_sprItLose[1].m_sprCameraOn = false;
         // Starts transparent.
         m_sprItLose[1].m_sprRGBA.A = 0;
         // Fade-in with the values 30 and 120.
         m_sprItLose[1].Ark_SprSetEffectFadeIn(30, 120);
         // Fade on.
         m_sprItLose[1].m_sprEftFadeOn = true;

         // Textbox.
         m_sprTextBox = new CLASS_SPR("GAME/Interface/GAME_It_TextBox", Content, m_spriteBatch);
         // 750 by 344 panel shown only in SIGN state.
         m_sprTextBox.Ark_SprRecalcAnim(750, 344);
         // Centered horizontally.
         m_sprTextBox.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen Y 250.
         m_sprTextBox.m_sprY = 250f;
         // Text box depth 20.
         m_sprTextBox.m_sprZ = Z_TEXTBOX;
         // Screen space.
         m_sprTextBox.m_sprCameraOn = false;

         // The sign text is drawn at the panel's position, one depth unit below it (19 against
         // 20). StartSignMode sets its text.
         m_fntTextBox = new CLASS_FNT("GAME/Font/GAME_TextBox", Content, m_spriteBatch);
         // Same X as the panel.
         m_fntTextBox.m_fntX = m_sprTextBox.m_sprX;
         // Same Y as the panel.
         m_fntTextBox.m_fntY = m_sprTextBox.m_sprY;
         // Depth 19.
         m_fntTextBox.m_fntZ = Z_TEXTBOX - 1f;

         // Light.
         m_sprMaskLumiere = new CLASS_SPR ("GAME/Interface/GAME_It_Mask_Lumiere", Content, m_spriteBatch);
         // Starts at screen center; Update moves it onto the cat every frame while the light item
         // is off.
         m_sprMaskLumiere.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Vertical screen center.
         m_sprMaskLumiere.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
         // Light depth 55.
         m_sprMaskLumiere.m_sprZ = Z_LUMIERE;
         // Starts transparent.
         m_sprMaskLumiere.m_sprRGBA.A = 0;
         // Screen space.
         m_sprMaskLumiere.m_sprCameraOn = false;

         // Four black quads fill the screen around the light mask: top, bottom, left and right.
         // Update computes their rectangles from the mask's position and origin.
         m_sprMaskLumiereContour = new CLASS_SPR[4];
         // Uses the plain black quad texture.
         m_sprMaskLumiereContour[0] = new CLASS_SPR ("QuadNoir", Content, m_spriteBatch);
         // Same depth as the mask.
         m_sprMaskLumiereContour[0].m_sprZ = m_sprMaskLumiere.m_sprZ;
         // Starts transparent.
         m_sprMaskLumiereContour[0].m_sprRGBA.A = 0;
         // Screen space.
         m_sprMaskLumiereContour[0].m_sprCameraOn = false;
         // Copies share the settings of quad 0.
         m_sprMaskLumiereContour[1] = new CLASS_SPR (m_sprMaskLumiereContour[0]);
         // Third quad, copied from quad 0.
         m_sprMaskLumiereContour[2] = new CLASS_SPR (m_sprMaskLumiereContour[0]);
         // Fourth quad, copied from quad 0.
         m_sprMaskLumiereContour[3] = new CLASS_SPR (m_sprMaskLumiereContour[0]);

         // Resets the mask and the four quads to alpha 0 with a fade-in queued. They are still not
         // drawn while m_activateItLumiere is true.
         TurnLightOn();

         // Scan mode.
         m_sprCursor = new CLASS_SPR("GAME/Scan/GAME_Sc_Curseur", Content, m_spriteBatch);
         // Cursor starts in screen space. ProcessScanMode converts it to world space while zooming
         // in and back to screen space when scanning resumes.
         m_sprCursor.m_sprCameraOn = false;
         // Cursor depth 50.
         m_sprCursor.m_sprZ = 50f;

         m_sprZoomEffect = new CLASS_SPR("GAME/Scan/GAME_Sc_Blur_zoom", Content, m_spriteBatch);
         // Full-screen overlay, drawn only during the ZOOM_IN and ZOOM_OUT scan substates.
         m_sprZoomEffect.Ark_SprRecalcAnim(CLASS_SCREEN.VIEW_WIDTH, CLASS_SCREEN.VIEW_HEIGHT);
         // Screen center X.
         m_sprZoomEffect.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen center Y.
         m_sprZoomEffect.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
         // Depth 45.
         m_sprZoomEffect.m_sprZ = 45f;
         // Alpha 170.
         m_sprZoomEffect.m_sprRGBA.A = 170;
         // Animation speed 2.
         m_sprZoomEffect.m_sprAnmSpeed = 2f;
         // Screen space.
         m_sprZoomEffect.m_sprCameraOn = false;
         
         // The A-button prompt; Draw fades it in once something is selected.
         m_sprScanButtonA = new CLASS_SPR("GAME/Scan/GAME_Sc_A_button", Content, m_spriteBatch);
         // The value 100 of the scan-quad depth constant is reused as the screen position, so the
         // prompt sits at (100, 100).
         m_sprScanButtonA.m_sprX = Z_QUAD_SCAN;
         // Same Y of 100.
         m_sprScanButtonA.m_sprY = Z_QUAD_SCAN;
         // Prompt depth 40.
         m_sprScanButtonA.m_sprZ = Z_SCAN_A;
         // Screen space.
         m_sprScanButtonA.m_sprCameraOn = false;

         // Action label 200 by 120, placed 100 pixels right of the button, at (200, 100).
         m_sprScanAction = new CLASS_SPR("GAME/Scan/GAME_Sc_Action_zoom", Content, m_spriteBatch);
         // Frame size of the label.
         m_sprScanAction.Ark_SprRecalcAnim(200, 120);
         // 100 pixels right of the button.
         m_sprScanAction.m_sprX = m_sprScanButtonA.m_sprX + Z_QUAD_SCAN;
         // Same Y as the button.
         m_sprScanAction.m_sprY = m_sprScanButtonA.m_sprY;
         // Same depth as the button.
         m_sprScanAction.m_sprZ = Z_SCAN_A;
         // Screen space.
         m_sprScanAction.m_sprCameraOn = false;

         // Quad black.
         m_sprQuadNoir = new CLASS_SPR("QuadNoir", Content, m_spriteBatch);
         // Screen center X.
         m_sprQuadNoir.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Screen center Y.
         m_sprQuadNoir.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;
         // Default depth 100.
         m_sprQuadNoir.m_sprZ = Z_QUAD_SCAN;
         // Scaled 80 times horizontally.
         m_sprQuadNoir.m_sprScaleX = 80f;
         // Scaled 45 times vertically.
         m_sprQuadNoir.m_sprScaleY = 45f;
         // Starts transparent.
         m_sprQuadNoir.m_sprRGBA.A = 0;
         // Screen space.
         m_sprQuadNoir.m_sprCameraOn = false; 
         // No fade until a mode starts one.
         m_sprQuadNoir.m_sprEftFadeOn = false;
         }
      
      /// <summary>
      /// Load infos file.
      /// </summary>
      /// <param name="_path">Path.</param>
      public void LoadInfos(string _path)
         {
         // Rebuilt on every call, so a second call replaces earlier lines rather than adding to
         // them.
         m_lines = new List<string>();

         // The reader is disposed when the block ends, even if reading throws.
         using (StreamReader reader = new StreamReader(_path))
         {
         // ReadLine returns null at end of stream, which ends the loop.
         string _line = reader.ReadLine();
         
         // Every line is kept in order, empty ones included.
         while (_line != null)
            {
            // Adds the line as read.
            m_lines.Add(_line);
            // Reads the next line.
            _line = reader.ReadLine();
            }
         }
         }

      /// <summary>
      /// Iterates over every tile in the structure file and loads its
      /// appearance and behavior. This method also validates that the
      /// file is well-formed with a player start point, exit, etc.
      /// </summary>
      /// <param name="path">Path.</param>
      private void LoadTiles(string path)
      {
         // Holds the exit particle generator started below.
         CLASS_GEN _gen; 

      // Load the level and ensure all of the lines are the same length.
      int width;
      // Raw rows, kept until the grid is built.
      List<string> lines = new List<string>();
      // Reader is disposed after the rows are read.
      using (StreamReader reader = new StreamReader(path))
      {
         // First row.
         string line = reader.ReadLine();
         // The first row sets the expected width for all later rows.
         width = line.Length;
         // Loops until end of stream.
         while (line != null)
         {
            // Added before the length check, so lines.Count is the 1-based number of the row being
            // checked.
            lines.Add(line);
            if (line.Length != width)
               throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
            // Next row.
            line = reader.ReadLine();
         }
      }

      // Allocate the tile grid.
      tiles = new GAME_Tile[width, lines.Count];

      // Row-major order, top to bottom and left to right. Because of it, checkpoints are numbered
      // in reading order, and the boss cells that LoadEnemyTile marks solid above and left of the
      // marker already exist.
      for (int y = 0; y < Height; ++y)
         {
         // Columns left to right.
         for (int x = 0; x < width; ++x)
            {
            // Load the tiles.
            char tileType = lines[y][x];
            // Cells past the left edge count as '#', so a ground tile at the map edge is treated
            // as joined to solid ground.
            char prevTile = x > 0 ? lines[y][x - 1] : '#';
            // The same rule applies past the right edge.
            char suivTile = x < Width - 1 ? lines[y][x + 1] : '#';

            // Stored only after LoadTile returns. During the call, tiles[x, y] is still null, so
            // GetBounds on this cell returns the plain cell rectangle.
            tiles[x, y] = LoadTile(tileType, x, y, prevTile, suivTile);
            }
         }

      // Verify that the level has a beginning and an end.
      if (Player == null)
         throw new NotSupportedException("A level must have a starting point.");

      // A checkpoint restart overrides the start cell. The new start is also kept for
      // StartNewLife, so later respawns use the checkpoint too.
      if (m_checkpointOn)
         {
         // On positionne le chat.
         start = GetBounds(m_checkpoint.X, m_checkpoint.Y).GetBottomCenter();
         // Moves the already-created cat to the checkpoint.
         Player.Reset(start);
         }

      // Checked after the whole grid is built, since the exit cell can be anywhere.
      if (exit == InvalidPosition)
         throw new NotSupportedException("A level must have an exit.");

      // Particule sur l'end.
      if (!m_exitOn)
         {
         // Switches the exit tile off.
         this.GetTile(exitCase.X, exitCase.Y).m_tileOn = false;
         }
      else
         {
         // Level 6 starts no exit particles at load.
         if (m_levelIndex != 6)
            {
            // Starts the exit particle generator.
            _gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_EXIT);
            // Particles are placed 20 pixels above the exit center; the text box depth value is
            // reused as the offset.
            _gen.Ark_GenSetCoordXY (exit.X, exit.Y - Z_TEXTBOX);
            }
         }
      }

      /// <summary>
      /// Loads an individual tile's appearance and behavior.
      /// </summary>
      /// <param name="tileType">
      /// The character loaded from the structure file which
      /// indicates what should be loaded.
      /// </param>
      /// <param name="x">
      /// The X location of this tile in tile space.
      /// </param>
      /// <param name="y">
      /// The Y location of this tile in tile space.
      /// </param>
      /// <param name="prevTile">
      /// The type of the preview tile.
      /// </param>
      /// <param name="suivTile">
      /// The type of the following tile.
      /// </param>
      /// <returns>The loaded tile.</returns>
      private GAME_Tile LoadTile(char tileType, int x, int y, char prevTile, char suivTile)
         {
         // Maps one map character to a tile. Some characters also create the player, enemies, zoom
         // maps or particle generators as side effects.
         switch (tileType)
            {
            // Tiles.
            case '.':
               // '.' is empty, passable space.
               return new GAME_Tile(GATI_TYPE.AUCUN, GATI_COLLISION.Passable);

            // 'K' creates the cat and leaves an empty passable cell.
            case 'K':
               // The true argument has no effect on what LoadStartTile does.
               return LoadStartTile(x, y, true);

            // '$' is a checkpoint, numbered in reading order.
            case '$':
               // Builds the checkpoint tile.
               return LoadCheckpointTile(x, y);

            // 'X' is the exit; a second one throws.
            case 'X':
               // Builds the exit tile.
               return LoadExitTile(x, y);

            // The letters A–E create enemies; the enemy kind depends on the level index.
            case 'A':
            // Enemy letter B.
            case 'B':
            // Enemy letter C.
            case 'C':
            // Enemy letter D.
            case 'D':
            // Enemy letter E, used for the bosses.
            case 'E':
               // Builds the enemy and returns the cell underneath it.
               return LoadEnemyTile(x, y, tileType);

            // Spring tile.
            case 'Z':
               // Passable spring.
               return LoadSpringTile(GATI_TYPE.SPRING, GATI_COLLISION.Passable);

            // Ladder tile.
            case 'H':
               // Passable ladder.
               return LoadTile(GATI_TYPE.LADDER, GATI_COLLISION.Passable);

            // First toxic kind; it also starts a toxic particle effect on the cell.
            case '@':
               // Builds the first toxic tile.
               return LoadToxicTile(x, y, GATI_TYPE.TOXIC1, GATI_COLLISION.Passable);

            // This character is outside ASCII. StreamReader decodes as UTF-8 by default, so the
            // map file must be saved in an encoding that yields this exact char.
            case 'à':
               // Builds the second toxic tile.
               return LoadToxicTile(x, y, GATI_TYPE.TOXIC2, GATI_COLLISION.Passable);

            // Light trigger facing left.
            case '(':
               // Passable trigger.
               return LoadTile(GATI_TYPE.TRIG_LIGHT_LEFT, GATI_COLLISION.Passable);

            // Light trigger facing right.
            case ')':
               // Passable trigger.
               return LoadTile(GATI_TYPE.TRIG_LIGHT_RIGHT, GATI_COLLISION.Passable);

            // '#' is solid ground. Bottom-row cells pick a variant from their neighbours; all
            // other rows use SOLID_UP.
            case '#':
               // Bottom row only.
               if (y == this.Height - 1)
                  {
                  // Variant chosen from the left and right characters.
                  return LoadGroundTile (prevTile, suivTile);
                  }
               else
                  {
                  // With a variation count of 1, Random.Next(1) always returns 0, so this is
                  // always SOLID_UP.
                  return LoadVarietyTile (GATI_TYPE.SOLID_UP, 1, GATI_COLLISION.Impassable);
                  }

            // The letters P–U and p–u are sign posts, whose text comes from the info line keyed by
            // the same letter.
            case 'P':
            // Sign letter Q.
            case 'Q':
            // Sign letter R.
            case 'R':
            // Sign letter S.
            case 'S':
            // Sign letter T.
            case 'T':
            // Sign letter U.
            case 'U':
            // Lower-case sign letter p.
            case 'p':
            // Lower-case sign letter q.
            case 'q':
            // Lower-case sign letter r; on level 0 this sign grants the loupe.
            case 'r':
            // Lower-case sign letter s.
            case 's':
            // Lower-case sign letter t.
            case 't':
            // Lower-case sign letter u.
            case 'u':
               // Builds the sign.
               return LoadSignTile(tileType);

            case '!':
               // An enigma block paired with a plain solid tile that ActivateExit and the other
               // swap methods can put in its place.
               return LoadTileEnigmaNormal (x, y);

            case '?':
               // Impassable light block.
               return LoadTile (GATI_TYPE.LIGHT, GATI_COLLISION.Impassable);

            case '£':
               // Treasure block paired with a solid tile.
               return LoadTileTreasureNormal (x, y);

            // Breakable.
            case '*':
               // Breakable block, built as its own tile subclass.
               return LoadBreakableTile(GATI_TYPE.BREAKABLE, GATI_COLLISION.Impassable);

            // On/Off.
            case '_':
               // '_' and '~' each create an ICE/WATER pair; the character only chooses which one
               // is placed first.
               return LoadTileIceWater(GATI_TYPE.ICE);

            case '~':
               // Starts as water.
               return LoadTileIceWater(GATI_TYPE.WATER);

            case '^':
               // Impassable spike pointing down.
               return LoadTile(GATI_TYPE.PIC_BAS, GATI_COLLISION.Impassable);

            case 'v':
               // Impassable spike pointing up.
               return LoadTile(GATI_TYPE.PIC_HAUT, GATI_COLLISION.Impassable);

            // Platform.
            case '<':
               // Cloud platform moving left; Platform collision is used here.
               return LoadCloudTile(GATI_TYPE.CLOUD, GATC_TYPE.MOVE_LEFT, GATI_COLLISION.Platform);

            case '>':
               // Cloud platform moving right.
               return LoadCloudTile(GATI_TYPE.CLOUD, GATC_TYPE.MOVE_RIGHT, GATI_COLLISION.Platform);

            // Arbres.
            case '%':
            // '%', 'L', 'M', 'W', 'l' and 'w' are tree parts; CutTree relies on their full/empty
            // pairings.
            case 'L':
            // Tree part M.
            case 'M':
            // Tree part W.
            case 'W':
            // Tree part l.
            case 'l':
            // Tree part w.
            case 'w':
               // Builds the tree part.
               return LoadTreeTile(tileType);

            // Enigmes.
            case '0':
            // Enigma digit 1.
            case '1':
            // Enigma digit 2.
            case '2':
            // Enigma digit 3.
            case '3':
            // Enigma digit 4; this key also marks a skippable enemy.
            case '4':
            // Enigma digit 5.
            case '5':
            // Enigma digit 6.
            case '6':
            // Enigma digit 7.
            case '7':
            // Enigma digit 8.
            case '8':
            // Enigma digit 9.
            case '9':
               // Builds the enigma cell.
               return LoadEnigmaTile(x, y, tileType);

            default:
               // Any other character stops the whole level load with its cell position in the
               // message.
               throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
         }

      /// <summary>
      /// Read : Load tile.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <param name="collision">Behavior.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadTile(GATI_TYPE _type, GATI_COLLISION collision)
         {
         // Plain tile of the given type and collision, with no side effects.
         return new GAME_Tile(_type, collision);
         }

      /// <summary>
      /// Load ground tile.
      /// </summary>
      /// <param name="_prev">Previous tile.</param>
      /// <param name="_suiv">Suivant tile.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadGroundTile (char _prev, char _suiv)
         {
         // Only exact '#' counts as full. The enigma and treasure loaders pass '\0' for both
         // neighbours, so a bottom-row partner made by them always becomes SOLID.
         if (_prev != '#' && _suiv != '#')
            {
            // Left and Right are empty.
            return LoadTile(GATI_TYPE.SOLID, GATI_COLLISION.Impassable);
            }
         else if (_prev == '#' && _suiv == '#')
            {
            // Left and Right are both full.
            return LoadTile(GATI_TYPE.SOLID_07, GATI_COLLISION.Impassable);
            }
         else if (_prev == '#')
            {
            // Right is full, left is empty.
            return LoadTile (GATI_TYPE.SOLID_08, GATI_COLLISION.Impassable);
            }
         else if (_suiv == '#')
            {
            // Left is full, right is empty.
            return LoadTile (GATI_TYPE.SOLID_06, GATI_COLLISION.Impassable);
            }

         return null;
         }

      /// <summary>
      /// Read : Load breakable tile.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <param name="collision">Behavior.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadBreakableTile(GATI_TYPE _type, GATI_COLLISION collision)
         {
         // Breakable cells use their own tile subclass.
         return new GAME_Tile_Breakable(_type, collision);
         }

      /// <summary>
      /// Read : Load cloud tile.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <param name="_cloudType">Type of cloud.</param>
      /// <param name="_collision">Behavior.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadCloudTile(GATI_TYPE _type, GATC_TYPE _cloudType, GATI_COLLISION _collision)
         {
         // Clouds carry their move direction in the cloud type.
         return new GAME_Tile_Cloud(_type, _cloudType, _collision);
         }

      /// <summary>
      /// Read : Load spring tile.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <param name="collision">Behavior.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadSpringTile(GATI_TYPE _type, GATI_COLLISION collision)
         {
         // Springs use their own tile subclass.
         return new GAME_Tile_Spring(_type, collision);
         }

      /// <summary>
      /// Read : Load toxic tile.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of the tile.</param>
      /// <param name="collision">Behavior.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadToxicTile(int x, int y, GATI_TYPE _type, GATI_COLLISION collision)
         {
         // Returned unchanged; the generator below is the only extra effect.
         GAME_Tile _tile;
         // The generator is not stored, so it keeps running for the life of the level.
         CLASS_GEN _gen;

         // Plain tile with the toxic type.
         _tile = new GAME_Tile(_type, collision);
         // Starts a toxic particle generator.
         _gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_TOXIC);
         // Centers the particles on the cell: column x spans x·size to (x+1)·size, so the middle
         // is (x + 0.5)·size.
         _gen.Ark_GenSetCoordXY((x + 0.5f) * GAME_Tile.GATI_SIZE.X, (y + 0.5f) * GAME_Tile.GATI_SIZE.Y);
         
         return _tile;
         }

      /// <summary>
      /// Read : Load tile with random variety.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <param name="variationCount">Number of variation.</param>
      /// <param name="collision">Behavior.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadVarietyTile(GATI_TYPE _type, int variationCount, GATI_COLLISION collision)
         {
         // Uses the level's Random, which is seeded with a constant, so one map yields the same
         // variant picks every time it loads.
         int random_number = random.Next(variationCount);

         // Picks a variant by adding an offset to the base enum value, so the variants must be
         // consecutive enum members. Example: base value 10 and offset 2 give value 12.
         return LoadTile((GATI_TYPE)((int)_type + random_number), collision);
         }

      /// <summary>
      /// Read : Load ice/water tile pair.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <returns>Water or Ice tile.</returns>
      private GAME_Tile LoadTileIceWater(GATI_TYPE _type)
         {
         // Create Ice and Water tiles.
         GAME_Tile _tileIce = LoadTile(GATI_TYPE.ICE, GATI_COLLISION.Impassable);
         // Both halves are impassable; only the type tells ice from water.
         GAME_Tile _tileWater = LoadTile(GATI_TYPE.WATER, GATI_COLLISION.Impassable);
         
         // Each tile links to the other, so OnSwitchTile can swap a cell back and forth any number
         // of times.
         _tileIce.m_otherTile = _tileWater;
         // Reverse link.
         _tileWater.m_otherTile = _tileIce;

         // Places the half matching the character.
         switch (_type)
            {
            // Ice cell.
            case GATI_TYPE.ICE : 
               // Returns the ice half.
               return _tileIce;

            // Water cell.
            case GATI_TYPE.WATER :
               // Returns the water half.
               return _tileWater;
            }

         return null;
         }

      /// <summary>
      /// Read : Load enigma tile normal pair.
      /// </summary>
      /// <param name="_x">Coord x.</param>
      /// <param name="_y">Coord y.</param>
      /// <returns>Enigma tile.</returns>
      private GAME_Tile LoadTileEnigmaNormal(int _x, int _y)
         {
         // Create Enigma and Solid tiles.
         GAME_Tile _tileEnigma = LoadTile(GATI_TYPE.ENIGMA, GATI_COLLISION.Impassable);
         // The solid partner goes through the character loader, so on the bottom row it becomes
         // SOLID and elsewhere SOLID_UP.
         GAME_Tile _tileSolid = LoadTile('#', _x, _y, '\0', '\0');
         
         // The swap methods replace the grid cell with m_otherTile.
         _tileEnigma.m_otherTile = _tileSolid;
         // Reverse link.
         _tileSolid.m_otherTile = _tileEnigma;

         // The enigma block is placed first.
         return _tileEnigma;
         }

      /// <summary>
      /// Read : Load treasure tile normal pair.
      /// </summary>
      /// <param name="_x">Coord x.</param>
      /// <param name="_y">Coord y.</param>
      /// <returns>Treasure tile.</returns>
      private GAME_Tile LoadTileTreasureNormal(int _x, int _y)
         {
         // Create Treasure and Solid tiles.
         GAME_Tile _tileTreasure = LoadTile(GATI_TYPE.TREASURE, GATI_COLLISION.Impassable);
         // Solid partner, built the same way as for enigma blocks.
         GAME_Tile _tileSolid = LoadTile('#', _x, _y, '\0', '\0');
         
         // FindTreasure replaces the cell with this solid partner.
         _tileTreasure.m_otherTile = _tileSolid;
         // Reverse link.
         _tileSolid.m_otherTile = _tileTreasure;

         // The treasure block is placed first.
         return _tileTreasure;
         }


      /// <summary>
      /// Read : Load start tile.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_createTile">Create a tile : make it mandator to call the method AFTER load player point after map.</param>
      /// <returns>Always an empty tile.</returns>
      private GAME_Tile LoadStartTile(int x, int y, bool _createTile)
         {
         // Player is created here, so a second 'K' finds it already set and throws.
         if (Player != null)
            throw new NotSupportedException("A level may only have one starting point.");

         // This cell is not stored yet, so GetBounds returns the bare cell rectangle and start
         // becomes its bottom center.
         start = GetBounds(x, y).GetBottomCenter();
         // The cat is created with a reference to this level.
         player = new GAME_Cat(this, start, m_spriteBatch);

         // The start cell itself is empty and passable.
         return new GAME_Tile(GATI_TYPE.AUCUN, GATI_COLLISION.Passable);
         }

      /// <summary>
      /// Read : Load checkpoint tile.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <returns>Checkpoint tile.</returns>
      private GAME_Tile LoadCheckpointTile(int x, int y)
         {
         // The tile being built.
         GAME_Tile_Checkpoint _checktile;
         // Decoration drawn with the checkpoint.
         GAME_Tile _tileDeco;
         // Saved activation state for this checkpoint.
         bool _checkpointActive;

         // Checkpoints beyond the saved list start inactive, and a false entry is appended.
         // Example: with two saved flags, the third '$' adds entry 2.
         if (m_numCheckpoint >= m_checkpointList.Count)
            {
            // Not active yet.
            _checkpointActive = false;
            // Grows the shared list.
            m_checkpointList.Add(false);
            }
         else
            {
            // Checkpoint number n uses the n-th saved flag.
            _checkpointActive = m_checkpointList[m_numCheckpoint];
            }

         // Passable checkpoint tile built with its saved state.
         _checktile = new GAME_Tile_Checkpoint(GATI_TYPE.CHECKPOINT, GATI_COLLISION.Passable, _checkpointActive);
         
         // Create checkpoint deco tile.
         _tileDeco = LoadTile(GATI_TYPE.CHECKPOINT_DECO, GATI_COLLISION.Passable);
         // Drawn by DrawTiles together with the checkpoint.
         _checktile.m_decoTile = _tileDeco;

         // See if we need to start the checkpoint on.
         if (_checkpointActive)
            {
            // Checkpoints saved as active start in their active state.
            _checktile.InitActive();
            }
         
         // The constructor and LoadEnigmaTile compare this number with 1 to detect a restart at
         // the second checkpoint.
         _checktile.m_num = m_numCheckpoint;
         // Counts checkpoints in reading order.
         m_numCheckpoint++;

         return _checktile;
         }

      /// <summary>
      /// Read : Load exit tile.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <returns>Exit tile.</returns>
      private GAME_Tile LoadExitTile(int x, int y)
         {
         // The exit tile to return.
         GAME_Tile _tileExit;
         // Its decoration.
         GAME_Tile _tileDeco;

         // Sanity checks.
         if (exit != InvalidPosition)
            {
            // Only one exit per map.
            throw new NotSupportedException("A level may only have one exit.");
            }

         // The cell is not stored yet, so this is the pixel center of the plain cell rectangle.
         // Update ends the level when the grounded cat's bounds contain this point.
         exit = GetBounds(x, y).Center;
         // Cell coordinates kept for switching the exit tile on and off.
         exitCase.X = x;
         // Row of the exit cell.
         exitCase.Y = y;

         // Level 6 builds its exit from END tiles but retypes them as EXIT, so code that checks
         // types treats them as the exit.
         switch (this.m_levelIndex)
            {
            // Level 6 branch.
            case 6 :
               // Built as END.
               _tileExit = LoadTile(GATI_TYPE.END, GATI_COLLISION.Passable);
               // Retyped as EXIT.
               _tileExit.m_type = GATI_TYPE.EXIT;
               // Deco built as END_DECO.
               _tileDeco = LoadTile(GATI_TYPE.END_DECO, GATI_COLLISION.Passable);
               // Retyped as EXIT_DECO.
               _tileDeco.m_type = GATI_TYPE.EXIT_DECO;
               // Ends level 6.
               break;

            // All other levels.
            default :
               // Passable exit.
               _tileExit = LoadTile(GATI_TYPE.EXIT, GATI_COLLISION.Passable);
               // Exit decoration.
               _tileDeco = LoadTile(GATI_TYPE.EXIT_DECO, GATI_COLLISION.Passable);
               // Ends the default branch.
               break;
            }
         
         // DrawTiles draws the deco at the same cell.
         _tileExit.m_decoTile = _tileDeco;

         // The exit tile is placed in the grid.
         return _tileExit;
         }

      /// <summary>
      /// Read : Load tree tile.
      /// </summary>
      /// <param name="_tileType">Type of tile.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadTreeTile(char _tileType)
         {
         // One branch per tree character.
         switch (_tileType)
            {
            // Cut point.
            case '%' :
               // Builds the cut-point pair.
               return LoadTreeCutTile();

            // Full leaves.
            case 'L' :
               // Builds full leaves with their empty partner.
               return LoadTreeLeafTile(GATI_TYPE.LEAVES_FULL);

            // 'M' is plain impassable wood with no partner, so the cutting walk must not reach it.
            case 'M' :
               // Plain wood.
               return LoadTile(GATI_TYPE.WOOD, GATI_COLLISION.Impassable);

            // Upright trunk.
            case 'W' :
               // Builds the upright trunk pair.
               return LoadTreeWoodTile(GATI_TYPE.WOOD_FULL);

            // Empty trunk slot.
            case 'w' :
               // Builds the empty slot pair.
               return LoadTreeWoodTile(GATI_TYPE.WOOD_EMPTY);

            // Empty leaves.
            case 'l' :
               // Builds empty leaves with their full partner.
               return LoadTreeLeafTile(GATI_TYPE.LEAVES_EMPTY);
            }

         return null;
         }

      /// <summary>
      /// Read : Load tree wood tile.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadTreeWoodTile(GATI_TYPE _type)
         {
         // The two halves of the pair.
         GAME_Tile _tileFull, _tileEmpty;

         // 'W' is an upright trunk whose partner is empty. 'w' is an empty cell whose partner is
         // the WOOD_FULL_DOWN variant, so swapping it shows a lying trunk.
         if (_type == GATI_TYPE.WOOD_FULL)
            {
            // Upright trunk.
            _tileFull = LoadTile (GATI_TYPE.WOOD_FULL, GATI_COLLISION.Impassable);
            }
         else
            {
            // Lying trunk used as the partner of 'w'.
            _tileFull = LoadTile (GATI_TYPE.WOOD_FULL_DOWN, GATI_COLLISION.Impassable);
            }

         // The empty half is passable.
         _tileEmpty = LoadTile (GATI_TYPE.WOOD_EMPTY, GATI_COLLISION.Passable);
         // Link from full to empty.
         _tileFull.m_otherTile = _tileEmpty;
         // Link from empty to full.
         _tileEmpty.m_otherTile = _tileFull;

         // Places the half matching the character.
         switch (_type)
            {
            // 'W' places the full half.
            case GATI_TYPE.WOOD_FULL :
               // Returns the full half.
               return _tileFull;

            // 'w' places the empty half.
            case GATI_TYPE.WOOD_EMPTY :
               // Returns the empty half.
               return _tileEmpty;
            }

         return null;
         }

      /// <summary>
      /// Read : Load tree leaf tile.
      /// </summary>
      /// <param name="_type">Type of the tile.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadTreeLeafTile(GATI_TYPE _type)
         {
         // Impassable half.
         GAME_Tile _tileFull;
         // Its decoration.
         GAME_Tile _tileDeco;
         // Passable half.
         GAME_Tile _tileEmpty;

         // Full leaves are impassable.
         _tileFull = LoadTile (GATI_TYPE.LEAVES_FULL, GATI_COLLISION.Impassable);
         // Decoration of the full leaves.
         _tileDeco = LoadTile(GATI_TYPE.LEAVES_FULL_DECO, GATI_COLLISION.Passable);
         // Empty leaves are passable.
         _tileEmpty = LoadTile (GATI_TYPE.LEAVES_EMPTY, GATI_COLLISION.Passable);

         // Link from full to empty.
         _tileFull.m_otherTile = _tileEmpty;
         // Only the full half carries the deco, so swapping to the empty half also hides it.
         _tileFull.m_decoTile = _tileDeco;
         // Link from empty to full.
         _tileEmpty.m_otherTile = _tileFull;

         // Places the half matching the character.
         switch (_type)
            {
            // 'L' places full leaves.
            case GATI_TYPE.LEAVES_FULL :
               // Returns the full half.
               return _tileFull;

            // 'l' places empty leaves.
            case GATI_TYPE.LEAVES_EMPTY :
               // Returns the empty half.
               return _tileEmpty;
            }

         return null;
         }

      /// <summary>
      /// Read : Load tree cut tile.
      /// </summary>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadTreeCutTile()
         {
         // Tile placed at load.
         GAME_Tile _tileOff;
         // Tile shown after CutTree.
         GAME_Tile _tileOn;

         // Placed at load; CutTree swaps it to CUT_ON at the scanned cell.
         _tileOff = LoadTile (GATI_TYPE.CUT_OFF, GATI_COLLISION.Impassable);
         // Impassable in both states.
         _tileOn = LoadTile (GATI_TYPE.CUT_ON, GATI_COLLISION.Impassable);
         // Link from off to on.
         _tileOff.m_otherTile = _tileOn;
         // Link from on to off.
         _tileOn.m_otherTile = _tileOff;

         // The off state is placed first.
         return _tileOff;
         }

      /// <summary>
      /// Read : Load enemy tile.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_tileType">Char enemy.</param>
      /// <returns>Tile.</returns>
      private GAME_Tile LoadEnemyTile(int x, int y, char _tileType)
         {
         // True leaves the marker cell passable; the boss branches set it false so the marker cell
         // becomes part of the boss's solid block.
         bool _solid = true;

         // The meaning of each letter depends on the level index.
         switch (_tileType)
            {
            // Letter A.
            case 'A':

               // Letter A on each level.
               switch (m_levelIndex)
                  {
                  // Level 0.
                  case 0:
                     // Apple.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.APPLE);
                     // Ends level 0.
                     break;

                  // Level 1.
                  case 1:
                     // Apple.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.APPLE);
                     // Ends level 1.
                     break;

                  // Level 2.
                  case 2:
                     // Mushroom.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.MUSHROOM);
                     // Ends level 2.
                     break;

                  // Level 3.
                  case 3:
                     // Acorn.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.ACORN);
                     // Ends level 3.
                     break;

                  // Level 4.
                  case 4:
                     // Flying bird.
                     LoadFlyingEnemy(x, y, GAEN_TYPE.BIRD);
                     // Ends level 4.
                     break;

                  // Level 5.
                  case 5:
                     // Cosmocat.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.COSMOCAT);
                     // Ends level 5.
                     break;

                  // Level 6.
                  case 6:
                     // Box.
                     LoadDefaultEnemy (x, y, GAEN_TYPE.BOX);
                     // Ends level 6.
                     break;
                  }

               // Level–letter pairs with no case add nothing; the marker cell still comes back as
               // empty, passable space.
               break;

            // Letter B.
            case 'B':

               // Letter B on each level.
               switch (m_levelIndex)
                  {
                  // Level 1.
                  case 1:
                     // Flower.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.FLOWER);
                     // Ends level 1.
                     break;

                  // Level 2.
                  case 2:
                     // Duck.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.DUCK);
                     // Ends level 2.
                     break;

                  // Level 3.
                  case 3:
                     // Trunk.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.TRUNK);
                     // Ends level 3.
                     break;

                  // Level 4.
                  case 4:
                     // Hedgehog with spikes.
                     LoadPicEnemy(x, y, GAEN_TYPE.HEDGEHOG);
                     // Ends level 4.
                     break;

                  // Level 5.
                  case 5:
                     // Flying alien.
                     LoadFlyingEnemy(x, y, GAEN_TYPE.ALIEN);
                     // Ends level 5.
                     break;

                  // Level 6.
                  case 6:
                     // Flying ghost.
                     LoadFlyingEnemy(x, y, GAEN_TYPE.GHOST);
                     // Ends level 6.
                     break;
                  }

               // Ends letter B.
               break;

            // Letter C.
            case 'C':

               // Letter C on each level.
               switch (m_levelIndex)
                  {
                  // Level 1.
                  case 1:
                     // Trunk.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.TRUNK);
                     // Ends level 1.
                     break;

                  // Level 2.
                  case 2:
                     // Duck soldier with spikes.
                     LoadPicEnemy(x, y, GAEN_TYPE.DUCKSOLDIER);
                     // Ends level 2.
                     break;

                  // Level 3.
                  case 3:
                     // Chestnut with spikes.
                     LoadPicEnemy(x, y, GAEN_TYPE.CHESTNUT);
                     // Ends level 3.
                     break;

                  // Level 4.
                  case 4:
                     // Angry pig.
                     LoadAngryEnemy(x, y, GAEN_TYPE.PIG);
                     // Ends level 4.
                     break;

                  // Level 5.
                  case 5:
                     // Jumping robot.
                     LoadJumpingEnemy(x, y, GAEN_TYPE.ROBOT);
                     // Ends level 5.
                     break;

                  // Level 6.
                  case 6:
                     // Jumping mouse.
                     LoadJumpingEnemy(x, y, GAEN_TYPE.MOUSE);
                     // Ends level 6.
                     break;
                  }

               // Ends letter C.
               break;

            // Letter D.
            case 'D':

               // Enemy flying.
               switch (this.m_levelIndex)
                  {
                  // Level 3.
                  case 3:
                     // Flying bird.
                     LoadFlyingEnemy(x, y, GAEN_TYPE.BIRD);
                     // Ends level 3.
                     break;

                  // Level 4.
                  case 4:
                     // Apple.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.APPLE);
                     // Ends level 4.
                     break;

                  // Level 5.
                  case 5:
                     // Angry space cow.
                     LoadAngryEnemy(x, y, GAEN_TYPE.SPACECOW);
                     // Ends level 5.
                     break;

                  // Level 6.
                  case 6:
                     // Mr Hat.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.MRHAT);
                     // Ends level 6.
                     break;
                  }

               // Ends letter D.
               break;

            // Letter E, the boss letter.
            case 'E':

               // Letter E on each level.
               switch (this.m_levelIndex)
                  {
                  // Level 1.
                  case 1:
                     // Apple variant.
                     LoadDefaultEnemy(x, y, GAEN_TYPE.APPLE0);
                     // Ends level 1.
                     break;

                  // Boss chestnut.
                  case 2:
                     // The boss is anchored one cell left of the marker. The marker is the
                     // bottom-right of a 3×3 block: the other eight cells, all earlier in reading
                     // order, become impassable here, and the marker itself becomes impassable
                     // through _solid.
                     LoadRockHeadEnemy(x - 1, y, GAEN_TYPE.ROCKHEAD);
                     // The marker cell joins the solid block.
                     _solid = false;
                     // Top-left cell of the block.
                     GetTile(x - 2, y - 2).m_collision = GATI_COLLISION.Impassable;
                     // Middle-left cell.
                     GetTile(x - 2, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Bottom-left cell.
                     GetTile(x - 2, y).m_collision = GATI_COLLISION.Impassable;
                     // Top-middle cell.
                     GetTile(x - 1, y - 2).m_collision = GATI_COLLISION.Impassable;
                     // Center cell.
                     GetTile(x - 1, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Bottom-middle cell.
                     GetTile(x - 1, y).m_collision = GATI_COLLISION.Impassable;
                     // Top-right cell.
                     GetTile(x, y - 2).m_collision = GATI_COLLISION.Impassable;
                     // Middle-right cell.
                     GetTile(x, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Ends level 2.
                     break;

                  // Boss robot machine.
                  case 4:
                     // The machine covers a 3-wide, 2-tall block ending at the marker: five cells
                     // are set here and the marker through _solid.
                     LoadWeatherMachineEnemy(x - 1, y, GAEN_TYPE.WEATHERMACHINE);
                     // The marker cell joins the solid block.
                     _solid = false;
                     // Upper-left cell.
                     GetTile(x - 2, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Lower-left cell.
                     GetTile(x - 2, y).m_collision = GATI_COLLISION.Impassable;
                     // Upper-middle cell.
                     GetTile(x - 1, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Lower-middle cell.
                     GetTile(x - 1, y).m_collision = GATI_COLLISION.Impassable;
                     // Upper-right cell.
                     GetTile(x, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Ends level 4.
                     break;

                  // Boss bulldog.
                  case 6:
                     // The bulldog is anchored two cells left of the marker; only the cell above
                     // the marker and the marker itself become solid.
                     LoadEnigmaEnemy (x - 2, y, GAEN_TYPE.BULLDOG);
                     // The marker cell becomes solid.
                     _solid = false;
                     // Cell above the marker.
                     GetTile(x, y - 1).m_collision = GATI_COLLISION.Impassable;
                     // Ends level 6.
                     break;
                  }

               // Ends letter E.
               break;
            }

         // The enemy exists separately in the enemies list; the returned tile is only the cell
         // underneath it.
         if (_solid)
            {
            // Passable empty cell.
            return new GAME_Tile(GATI_TYPE.AUCUN, GATI_COLLISION.Passable);
            }
         else
            {
            // Impassable empty cell for boss markers.
            return new GAME_Tile(GATI_TYPE.AUCUN, GATI_COLLISION.Impassable);
            }
         }

      /// <summary>
      /// Read : Load default enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      /// <returns>Ennemy.</returns>
      private GAME_Enemy LoadDefaultEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Created enemy.
         GAME_Enemy _enemy;
         // Pixel spawn point.
         Vector2 _position;
         // Cell coordinates given to the enemy.
         Point _case;

         // Spawn point is the bottom center of the cell, usually the bare cell rectangle because
         // the cell is not stored yet during loading.
         _position = GetBounds(x, y).GetBottomCenter();
         // Cell the enemy came from.
         _case = new Point (x, y);
         // Built with a reference to this level.
         _enemy = new GAME_Enemy(this, _position, _case, _type, Content, m_spriteBatch);
         // The order in the list sets the enemy's index, and LoadEnigmaTile relies on the newest
         // enemy being last.
         enemies.Add(_enemy);

         // Returned so callers can adjust it.
         return _enemy;
         }

      /// <summary>
      /// Read : Load flying enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadFlyingEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // Flying subclass; UpdateEnemies does not let it hurt a cat that hits it while moving
         // upward.
         enemies.Add(new GAME_Enemy_Flying(this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Read : Load pic enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadPicEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // Spiked subclass; any type-1 contact hurts the cat instead of killing the enemy.
         enemies.Add(new GAME_Enemy_Pic(this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Read : Load angry enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadAngryEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // Angry subclass.
         enemies.Add(new GAME_Enemy_Angry (this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Read : Load jumping enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadJumpingEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // Jumping subclass; like flying enemies, it does not hurt a cat that hits it while moving
         // upward.
         enemies.Add(new GAME_Enemy_Jump (this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Read : Load enigma enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadEnigmaEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // Enigma subclass; combination enigmas cast the newest enemy to this type.
         enemies.Add(new GAME_Enemy_Enigma (this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Read : Load boss enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadBossEnemy(int x, int y, GAEN_TYPE _type)
         {
         // The boss.
         GAME_Enemy_Boss _boss;
         // One reserve box at a time.
         GAME_Enemy _resurgence;
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // Built but not added to enemies until its reserves exist.
         _boss = new GAME_Enemy_Boss (this, _position, _case, _type, Content, m_spriteBatch);
         
         // Load the box for resurgence in the background.
         for (short i = 0; i < 4; i++)
            {
            // Each reserve box goes into enemies through LoadDefaultEnemy, so all four are updated
            // and drawn like other enemies.
            _resurgence =  LoadDefaultEnemy (x, y, GAEN_TYPE.BOX);
            // Reserves start dead.
            _resurgence.m_dead = true;
            // The boss keeps its own references to the reserves.
            _boss.m_sbyres.Add (_resurgence);
            }

         // Added after its four reserves, so it is last in the list.
         enemies.Add(_boss);
         }

      /// <summary>
      /// Read : Load rockhead enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadRockHeadEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the anchor cell, one left of the marker.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // UpdateEnemies skips the particle check for this type.
         enemies.Add(new GAME_Enemy_Rockhead(this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Read : Load weather machine enemy.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_type">Type of enemy.</param>
      private void LoadWeatherMachineEnemy(int x, int y, GAEN_TYPE _type)
         {
         // Pixel spawn point.
         Vector2 _position;
         // Source cell.
         Point _case;

         // Bottom center of the anchor cell.
         _position = GetBounds(x, y).GetBottomCenter();
         // Source cell coordinates.
         _case = new Point (x, y);
         // The constructor looks for this subclass to restore the freeze on a checkpoint restart.
         enemies.Add(new GAME_Enemy_WeatherMachine(this, _position, _case, _type, Content, m_spriteBatch));
         }

      /// <summary>
      /// Load tile enigma.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <param name="_numEnigma">Enigma number.</param>
      /// <returns>Tile enigma.</returns>
      private GAME_Tile LoadEnigmaTile(int x, int y, char _numEnigma)
         {
         // Index of the matching info line, -1 until found.
         short              _numLine = -1;
         // Frame number read from the line.
         short              _frame = 0;
         // Timer and parameter fields.
         int                _timer = 0, _param = 0;
         // Map character swapped in for sign enigmas.
         char               _tileToReplace = '\0';
         // Text field of combination enigmas.
         string             _sign = "";
         // Asset path being built.
         string             _path;
         // Zoom map being created.
         GAME_ZoomMap       _map;
         // Enigma shared by every map made here.
         GAME_EnigmaMode    _enigma;
         // Tile placed in the cell.
         GAME_Tile          _tile;
         // Enemy count before the tile loads.
         int                _nbEnemies;
         // True when no cat existed before the tile loads.
         bool               _catLoaded = false;
         // Sprite handed to the zoom map.
         CLASS_SPR          _spr;
         // Shared index for searching and parsing.
         short              _i;
         // Map count or chosen map index.
         short              _numMap = 0;

         // An info line is laid out as: key at index 0, enigma type at index 2, map character at
         // index 4, then space-separated fields from index 6: frame, timer, and a parameter.
         for (_i = 0; _i < this.m_lines.Count; _i++)
            {
            // The first line whose first character equals the digit wins; later lines with the
            // same key are ignored.
            if (this.m_lines[_i][0] == _numEnigma)
               {
               // Index of the matching line.
               _numLine = _i;
               // Stops at the first match.
               break;
               }
            }

         // A digit on the map without a matching info line stops the load.
         if (_numLine == -1)
            {
            // Missing enigma line.
            throw new NotSupportedException(String.Format("L'énigme {0} n'est pas définie.", _numEnigma));
            }

         // On lit le numéro de frame de l'énigme associée.
         for (_i = 6; _i < m_lines[_numLine].Length; _i++)
         {
         // Digits are read up to the next space.
         if (this.m_lines[_numLine][_i] == ' ')
            {
            // End of the frame field.
            break;
            }

         // Builds the number digit by digit: "12" gives 1, then 1×10 + 2 = 12.
         _frame = (short)((_frame * 10) + (this.m_lines[_numLine][_i] - '0'));
         }
            
         // On lit la valeur du timer.
         _i++;

         // Reads the timer field the same way, starting after the skipped space.
         for (; _i < m_lines[_numLine].Length; _i++)
         {
         // End of the timer field.
         if (this.m_lines[_numLine][_i] == ' ')
            {
            // Stops at the space.
            break;
            }

         // Example: "250" becomes 250, cast through short on each step.
         _timer = (short)((_timer * 10) + (this.m_lines[_numLine][_i] - '0'));
         }

         // On lit le paramètre.
         _i ++;

         // Third field: text for combination enigmas, a number for the rest.
         for (; _i < m_lines[_numLine].Length; _i++)
         {
         // End of the third field.
         if (this.m_lines[_numLine][_i] == ' ')
            {
            // Stops at the space.
            break;
            }

         // 'C' lines keep the third field as text.
         if (this.m_lines[_numLine][2] == 'C')
            {
            // Appends one character of the text.
            _sign += m_lines[_numLine][_i];
            }
         else
            {
            // Other types read the third field as a number.
            _param = (short)((_param * 10) + (this.m_lines[_numLine][_i] - '0'));
            }
         }

         // Combination lines carry one more numeric field after the text; it becomes the
         // parameter. Example: "5 C E 2 0 ABC 15" gives sign "ABC" and param 15.
         if (this.m_lines[_numLine][2] == 'C')
            {
            // Permettre des valeurs à deux chiffres.
            _i ++;

            // Digits to the next space or end of line.
            for (; _i < m_lines[_numLine].Length; _i++)
               {
               // End of the extra field.
               if (this.m_lines[_numLine][_i] == ' ')
                  {
                  // Stops at the space.
                  break;
                  }

               // Multi-digit parameter.
               _param = (short)((_param * 10) + (this.m_lines[_numLine][_i] - '0'));
               }
            }

         // On lit l'éventuelle tuile à remplacer.
         if (this.m_lines[_numLine][2] == 'S')
            {
            // For 'S' lines the number names a map character by its offset from '0': 7 gives '7'
            // and 17 gives 'A'. It is then cleared so the zoom map gets parameter 0.
            _tileToReplace = (char)(_param + '0');
            // Parameter cleared.
            _param = 0;
            }

         // One GAME_EnigmaMode object is shared by every zoom map this line creates.
         switch (this.m_lines[_numLine][2])
            {
            // Exit enigma.
            case 'X' :
               // Turns the exit off; LoadTiles then hides the exit tile until ActivateExit runs.
               m_exitOn = false;
               // Exit enigma mode.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.EXIT, null);
               // Ends the exit case.
               break;

            // Tree enigma.
            case 'T':
               // Tree enigma mode.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.TREE, null);
               // Ends the tree case.
               break;

            // Sign enigma.
            case 'S':
               // Sign enigma mode.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.SIGN, null);
               // Ends the sign case.
               break;

            // Heart enigma.
            case 'H':
               // ProcessZoomMode starts it with a value derived from the cat's energy.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.HEART, null);
               // Ends the heart case.
               break;

            // Toxic enigma.
            case 'E':
               // Toxic enigma mode.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.TOXIC, null);
               // Ends the toxic case.
               break;

            // Freeze enigma.
            case 'F':
               // Freeze enigma mode.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.FREEZE, null);
               // Ends the freeze case.
               break;

            // Light enigma.
            case 'L':
               // Light enigma mode.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.LIGHT, null);
               // Ends the light case.
               break;

            // Bonus energy enigma.
            case 'B':
               // Started with the map's parameter.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.BONUS_ENERGY, null);
               // Ends the bonus case.
               break;

            // Treasure enigma.
            case 'R':
               // Started with the map's parameter.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.TREASURE, null);
               // Ends the treasure case.
               break;

            // Combination enigma.
            case 'C':
               // Gets the text field.
               _enigma = new GAME_EnigmaMode(GANG_TYPE.COMBINATION, _sign);
               // Temps avant d'afficher les flèches (en 100 du s).
               _enigma.m_timer = _param;
               // Ends the combination case.
               break;

            // Any other type letter stops the load.
            default:
               // Unsupported type.
               throw new NotSupportedException(String.Format("Le type d'énigme {0} n'est pas supporté.", this.m_lines[_numLine][2]));
            }

         // Counting enemies before and after loading the cell shows whether the placed character
         // created an enemy.
         _nbEnemies = this.enemies.Count;

         // The same trick for the cat: if none existed before and one exists after, the placed
         // character was the start 'K'.
         if (this.player == null)
            {
            // No cat yet.
            _catLoaded = true;
            }

         // The character at index 4 is loaded as if it stood in this cell, with '\0' neighbours.
         // Any enemy or cat it creates is the object this enigma attaches to.
         _tile = LoadTile(this.m_lines[_numLine][4], x, y, '\0', '\0');

         // A new enemy means the enigma belongs to it.
         if (_nbEnemies != this.enemies.Count)
            {
            // One enemy to add the map.
            if (this.m_lines[_numLine][2] == 'C')
               {
               // Second sprite of the newest enemy.
               _spr = this.enemies[enemies.Count - 1].m_sprEnemy[1];
               }
            else
               {
               // Main sprite of the newest enemy.
               _spr = this.enemies[enemies.Count - 1].m_sprite;
               }
            }
         else if (_catLoaded && player != null)
            {
            // Cat
            _spr = this.player.m_catState.m_sprCat[(int)STATES_TEX_BACK.EN_ZOOM];
            }
         else
            {
            // Tile 
            _spr = _tile.m_sprite;
            }

         // Different zoommaps.
         switch (this.m_lines[_numLine][2])
            {
            // Toxic enigmas load every map numbered 0, 1, 2, … until a file is missing, all
            // sharing one enigma.
            case 'E':
               // Starts at map 0.
               _numMap = 0;
               // Existence is checked on the built .xnb file.
               _path = string.Format("GAME/Levels/GAME_Lvl_{0}_Map_{1}-{2}.xnb", m_levelIndex, _numEnigma, _numMap);
               // Full path under the title folder.
               _path = Path.Combine(StorageContainer.TitleLocation, "Content/" + _path);

               // Loops while map files exist.
               while (File.Exists(_path))
                  {
                  // The content manager loads by asset name, so the same path without extension is
                  // used here.
                  _path = string.Format("GAME/Levels/GAME_Lvl_{0}_Map_{1}-{2}", m_levelIndex, _numEnigma, _numMap);
                  // Zoom map for this file.
                  _map = new GAME_ZoomMap(_path, Content, m_spriteBatch, this, _spr);
                  // Frame from the info line.
                  _map.m_frame = _frame;
                  // Timer from the info line.
                  _map.m_timer = _timer;
                  // Parameter from the info line.
                  _map.m_param = _param;
                  // Shared enigma.
                  _map.m_enigma = _enigma;
                  // Appended, so the maps get consecutive indexes.
                  this.zoomMaps.Add(_map);
                  // Next map number.
                  _path = string.Format("GAME/Levels/GAME_Lvl_{0}_Map_{1}-{2}.xnb", m_levelIndex, _numEnigma, ++ _numMap);
                  // Full path of the next file.
                  _path = Path.Combine(StorageContainer.TitleLocation, "Content/" + _path);
                  }

               // After maps 0–2 load, _numMap is 3; the decrement makes it 2, the number of maps
               // after the first. The cat's toxic range below spans those three consecutive
               // indexes.
               _numMap --;

               // No maps loaded.
               if (_numMap < 0)
                  {
                  // Missing maps stop the load.
                  throw new NotSupportedException(String.Format("Il n'existe pas de map pour l'énigme {0}.", _numEnigma));
                  }
               // Ends the toxic case.
               break;
            
            // Bonus and light enigmas load one map picked at random from the numbered files.
            case 'B':
            case 'L':
               // Starts at map 0.
               _numMap = 0;

               // Counts files without loading them.
               do
                  {
                  // Post-increment: after checking files 0–3 with only 0–2 present, _numMap is 4.
                  _path = string.Format("GAME/Levels/GAME_Lvl_{0}_Map_{1}-{2}.xnb", m_levelIndex, _numEnigma, _numMap ++);
                  // Full path of the file checked.
                  _path = Path.Combine(StorageContainer.TitleLocation, "Content/" + _path);
                  }
               while (File.Exists(_path));

               // Nb de map : reste une map pour le chargement.
               _numMap -= 2;

               // No map file found.
               if (_numMap < 0)
               {
               // Missing maps stop the load.
               throw new NotSupportedException(String.Format("Il n'existe pas de map pour l'énigme {0}.", _numEnigma));
               }

               // Random map.
               _i = (short)CLASS_TOOLS.m_random.Next(_numMap + 1);

               // With more than one map, re-rolls until the pick differs from the last bonus pick.
               // The memory is per level and shared by every B and L enigma in it.
               if (_numMap > 0 && this.m_lastBonusMap != -1)
                  {
                  // Re-rolls while equal.
                  while (_i == m_lastBonusMap)
                     {
                     // New random pick.
                     _i = (short)CLASS_TOOLS.m_random.Next(_numMap + 1);
                     }
                  }

               // Remembered for the next B or L enigma in this level.
               this.m_lastBonusMap = _i;
               // Asset name of the chosen map.
               _path = string.Format("GAME/Levels/GAME_Lvl_{0}_Map_{1}-{2}", m_levelIndex, _numEnigma, _i);
               // Zoom map for the chosen file.
               _map = new GAME_ZoomMap(_path, Content, m_spriteBatch, this, _spr);
               // Frame from the info line.
               _map.m_frame = _frame;
               // Timer from the info line.
               _map.m_timer = _timer;
               // Parameter from the info line.
               _map.m_param = _param;
               // Appended to the list.
               this.zoomMaps.Add(_map);
               // Shared enigma.
               _map.m_enigma = _enigma;
               // Ends the random-map case.
               break;

            // Every other type has one map named without a number.
            default:
               // Unnumbered map name.
               _path = string.Format("GAME/Levels/GAME_Lvl_{0}_Map_{1}", m_levelIndex, _numEnigma);
               // Zoom map.
               _map = new GAME_ZoomMap(_path, Content, m_spriteBatch, this, _spr);
               // Frame from the info line.
               _map.m_frame = _frame;
               // Timer from the info line.
               _map.m_timer = _timer;
               // Parameter from the info line.
               _map.m_param = _param;
               // Appended to the list.
               this.zoomMaps.Add(_map);
               // Shared enigma.
               _map.m_enigma = _enigma;
               // Ends the default case.
               break;
            }

         // Links the owner to the map just added, index zoomMaps.Count - 1. For toxic enigmas that
         // is the last map of the series.
         if (_nbEnemies != this.enemies.Count)
            {
            // Combination enigma on an enemy.
            if (this.m_lines[_numLine][2] == 'C')
               {
               ((GAME_Enemy_Enigma)this.enemies[enemies.Count - 1]).m_enigmaHit = (short)(zoomMaps.Count - 1);

               // Key '4' marks its enemy as skippable; EnemyHitEnigma sets m_skipDog when that
               // enemy is hit.
               if (_numEnigma == '4')
                  {
                  // Marks the enemy as skippable.
                  this.enemies[enemies.Count - 1].m_toSkip = true;
                  }

               // The checkpoint cell may come later in reading order and still be null, in which
               // case this restart check is skipped.
               if (m_checkpointOn && GetTile(m_checkpoint.X, m_checkpoint.Y) != null)
                  {
                  // Checkpoint number 1 only.
                  if (GetTile(m_checkpoint.X, m_checkpoint.Y).m_num == 1)
                     {
                     // Only when the skip was earned before.
                     if (m_skipDog)
                        {
                        // Only the enemy of key '4'.
                        if (_numEnigma == '4')
                           {
                           // Restarting past the boss removes it: dead and fully transparent.
                           this.enemies[enemies.Count - 1].m_dead = true;
                           // Alpha 0.
                           this.enemies[enemies.Count - 1].m_sprite.m_sprRGBA.A = 0;
                           }
                        }
                     }
                  }
               }
            else
               {
               // Other enemies keep the map index; StartScanMode shows that map's frame on them.
               this.enemies[enemies.Count - 1].m_enigma = (short)(zoomMaps.Count - 1);
               }

            }
         else if (_catLoaded && player != null)
            {
            // Toxic enigmas on the cat keep a range: stop is the last map and start is stop minus
            // _numMap. Maps 0–2 at indexes 4–6 give start 4 and stop 6.
            if (this.m_lines[_numLine][2] == 'E')
               {
               // Last map of the range.
               this.player.m_enigmaToxicStop = (short)(zoomMaps.Count - 1);
               // First map of the range.
               this.player.m_enigmaToxicStart = (short)(player.m_enigmaToxicStop - _numMap);
               }
            else
               {
               // Any other enigma type on the cat uses one map.
               this.player.m_enigma = (short)(zoomMaps.Count - 1);
               }
            }
         else
            {
            // Plain tile: the scan picks it up by this index.
            _tile.m_enigma = (short)(zoomMaps.Count - 1);
            }

         // Sign enigmas carry a second tile, loaded from the decoded character in the same cell
         // and linked both ways, so ShowSign can swap it in.
         if (_tileToReplace != '\0')
            {
            // Builds the replacement tile.
            _tile.m_otherTile = LoadTile(_tileToReplace, x, y, '\0', '\0');
            // Back link.
            _tile.m_otherTile.m_otherTile = _tile;
            }

         // The tile placed in the cell.
         return _tile;
         }

      /// <summary>
      /// Load tile signpost.
      /// </summary>
      /// <param name="_typeSign">Sign letter.</param>
      /// <returns>Tile signpost.</returns>
      private GAME_Tile LoadSignTile(char _typeSign)
         {
         // Index of the matching info line, -1 until found.
         short _numLine = -1;
         // The sign tile placed in the cell.
         GAME_Tile          _tileBack;
         // Deco drawn over the sign.
         GAME_Tile          _tileTop;
         // Second deco with its own offset.
         GAME_Tile          _tileTopDeco;
         // Decoded text.
         string _sign;
         // Text still to decode.
         string _path;
         // Position of the next backslash.
         int _i;

         // Signs share m_lines with enigmas; the first line starting with the sign letter wins.
         for (short i = 0; i < this.m_lines.Count; i ++)
            {
            // On lit le premier caractère de la ligne.
            if (this.m_lines[i][0] == _typeSign)
               {
               // Index of the matching line.
               _numLine = i;
               // Stops at the first match.
               break;
               }
            }

         // A sign letter without an info line stops the load.
         if (_numLine == -1)
            {
            // Missing sign line.
            throw new NotSupportedException(String.Format("Le panneau {0} n'est pas défini.", _typeSign));
            }

         // Text starts after the key and one separator character.
         _path = this.m_lines[_numLine].Substring(2);

         // Built up piece by piece.
         _sign = "";

         // Turns each two-character "\n" into a real newline; a backslash before any other
         // character is kept as written.
         for (_i = _path.IndexOf ('\\'); _i != -1 && _path != string.Empty; _i = _path.IndexOf ('\\'))
            {
            // Example: "Hi\nthere" gives "Hi", a newline, then "there".
            if (_path.Length >= _i + 2 && _path[_i + 1] == 'n')
               {
               // Text before the backslash plus a newline.
               _sign = _sign + _path.Substring(0, _i) + '\n';
               // Continues after the "\n" pair.
               _path = _path.Substring(_i + 2);
               }
            else if (_path.Length >= _i + 1)
               {
               // Example: "a\b" appends "a\" and continues with "b".
               _sign += _path.Substring(0, _i + 1);
               // Continues after the backslash.
               _path = _path.Substring(_i + 1);
               }
            else
               {
               // Appends the rest.
               _sign += _path;
               // Nothing left to decode.
               _path = string.Empty;
               }
            }

         // Whatever follows the last backslash is appended unchanged.
         _sign = _sign + _path;

         // Passable sign holding the decoded text that StartSignMode shows.
         _tileBack = new GAME_Tile_Sign(GATI_TYPE.SIGN, GATI_COLLISION.Passable, _sign);
         // Deco over the sign.
         _tileTop = LoadTile (GATI_TYPE.SIGN_DECO, GATI_COLLISION.Passable);
         // Second deco.
         _tileTopDeco = LoadTile (GATI_TYPE.SIGN_DECO_B, GATI_COLLISION.Passable);
         // DrawTiles adds this (44, -146) offset only when drawing the second deco level.
         _tileTopDeco.m_localPosition.X = 44f;
         // Vertical part of the offset.
         _tileTopDeco.m_localPosition.Y = -146f;
         // Chain from sign to deco; DrawTiles follows up to two deco links.
         _tileBack.m_decoTile = _tileTop;
         // Chain from deco to second deco.
         _tileTop.m_decoTile = _tileTopDeco;

         // On level 0, sign 'r' is flagged so that closing it grants the loupe in StopSignMode.
         if (this.m_levelIndex == 0 && _typeSign == 'r')
            {
            ((GAME_Tile_Sign)_tileBack).m_action = true;
            }

         // The sign tile is placed.
         return _tileBack;
         }

      /// <summary>
      /// Clean : Unloads the content for the level.
      /// </summary>
      public void Dispose()
         {
         // Clean liste.
         GAME_Tile.m_listTilesToProcess.Clear();
         // These tile lists are static and shared by every Level. Clearing them stops UpdateTiles
         // and DrawTiles from touching this level's tiles once the next level loads.
         GAME_Tile.m_listTilesToEffect.Clear();
         // Animated tile list.
         GAME_Tile.m_listTilesToAnim.Clear();

         // Only set after a zoom has started, so it can still be null.
         if (m_sndMUSEnigme != null)
            {
            // Only stops a cue that is still playing.
            if (!m_sndMUSEnigme.IsStopped)
               {
               // Stops at once.
               m_sndMUSEnigme.Stop (AudioStopOptions.Immediate);
               }
            }

         // Frees every asset loaded through this level's own content manager.
         Content.Unload();
         }

      /// <summary>
      /// Read : Get collision for a case.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <returns>Type of behavior.</returns>
      public GATI_COLLISION GetCollision(int x, int y)
      {
         // Columns outside the map act as solid walls.
         if (x < 0 || x >= Width)
            return GATI_COLLISION.Impassable;

         // Rows above or below the map are passable, so the cat can jump above the top and fall
         // below the bottom; Update then treats a fall below as a hit.
         if (y < 0 || y >= Height)
            return GATI_COLLISION.Passable;

         // Inside the map, the stored tile's collision.
         return tiles[x, y].m_collision;
      }

      /// <summary>
      /// Read : Get bounds for a case.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <returns>Boundaries rectangle.</returns>
      public Rectangle GetBounds(int x, int y)
         {
         // Null for cells outside the map, and for cells not yet stored during loading.
         GAME_Tile tile = GetTile(x, y);

         // No tile: plain cell rectangle.
         if (tile == null)
            {
            // Cell (x, y) spans x·size to (x+1)·size on each axis.
            return new Rectangle(x * GAME_Tile.GATI_SIZE.X, y * GAME_Tile.GATI_SIZE.Y, GAME_Tile.GATI_SIZE.X, GAME_Tile.GATI_SIZE.Y);
            }

         // Local bounds of the tile within its cell.
         Rectangle _bounds = tile.m_localBound;
         
         // The tile's local bounds shifted by the cell origin and the tile's local position; the
         // width and height stay the tile's own.
         return new Rectangle((int)(x * GAME_Tile.GATI_SIZE.X + _bounds.Left + tile.m_localPosition.X), (int)(y * GAME_Tile.GATI_SIZE.Y + _bounds.Top + tile.m_localPosition.Y), _bounds.Width, _bounds.Height);
         }

      /// <summary>
      /// Read : Get tile at position.
      /// </summary>
      /// <param name="x">Coord x.</param>
      /// <param name="y">Coord y.</param>
      /// <returns>Tiles.</returns>
      public GAME_Tile GetTile(int x, int y)
      {
         // Null outside the map; callers must handle it.
         if (x < 0 || x >= this.Width || y < 0 || y >= this.Height)
            return null;

         // Stored tile.
         return this.tiles[x, y];
      }

      /// <summary>
      /// Width of level measured in tiles.
      /// </summary>
      public int Width
         { get { return tiles.GetLength(0); } }
      
      /// <summary>
      /// Height of the level measured in tiles.
      /// </summary>
      public int Height
         { get { return tiles.GetLength(1); } }


      /// <summary>
      /// Read : Activate exit tile.
      /// </summary>
      public void ActivateExit()
         {
         CLASS_GEN _gen;

         // Lets Update end the level at the exit again.
         m_exitOn = true;

         // Shows the exit tile.
         this.GetTile(exitCase.X, exitCase.Y).m_tileOn = true;

         // Starts the same exit particles LoadTiles would have started.
         _gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_EXIT);
         // 20 pixels above the exit center.
         _gen.Ark_GenSetCoordXY (exit.X, exit.Y - Z_TEXTBOX);

         // Swaps the scanned enigma cell, recorded by ProcessScanMode, to its partner tile.
         tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y] = tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y].m_otherTile;
         }

      /// <summary>
      /// Read : Cut tree.
      /// </summary>
      /// <param name="_x">Coord x.</param>
      /// <param name="_y">Coord y.</param>
      private void CutTreeUp (int _x, int _y)
         {
         // Walks up the trunk column, swapping each cell, and stops after a cell becomes
         // LEAVES_EMPTY. For a 'W' trunk under 'L' leaves, trunks become empty and the first
         // leaves cell empties.
         tiles[_x, _y] = tiles[_x, _y].m_otherTile;

         // Top of the tree reached.
         if (tiles[_x, _y].m_type == GATI_TYPE.LEAVES_EMPTY)
            {
            // Stops the upward walk.
            return;
            }

         // Next cell up.
         CutTreeUp (_x, _y - 1);
         }

      /// <summary>
      /// Read : Cut tree.
      /// </summary>
      /// <param name="_x">Coord x.</param>
      /// <param name="_y">Coord y.</param>
      private void CutTreeLeft (int _x, int _y)
         {
         // Walks left from the cut, swapping each cell, and stops after a cell becomes
         // LEAVES_FULL. Empty 'w' cells become lying trunks and an 'l' cell becomes full leaves,
         // so the tree reappears lying to the left.
         tiles[_x, _y] = tiles[_x, _y].m_otherTile;

         // Crown of the fallen tree reached.
         if (tiles[_x, _y].m_type == GATI_TYPE.LEAVES_FULL)
            {
            // Stops the walk to the left.
            return;
            }

         // Next cell to the left.
         CutTreeLeft (_x - 1, _y);
         }

      /// <summary>
      /// Read : Cut tree.
      /// </summary>
      public void CutTree()
         {
         // Falling-tree particles.
         CLASS_GEN _gen;
         // Column of the scanned cut cell.
         int _x = m_tilSelectedCase.X;
         // Row of the scanned cut cell.
         int _y = m_tilSelectedCase.Y;

         // Swaps the cut point first, then walks up the trunk and left along the ground.
         tiles[_x, _y] = tiles[_x, _y].m_otherTile;
         // Empties the upright tree.
         CutTreeUp (_x, _y - 1);
         // Fills in the fallen tree.
         CutTreeLeft (_x - 1, _y);

         // Starts the falling-tree particles.
         _gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_TREE_FALL);
         // Particles start at the pixel corner of the cell 4 columns left and 2 rows up from the
         // cut.
         _gen.Ark_GenSetCoordXY((_x - 4) * GAME_Tile.GATI_SIZE.X, (_y - 2) * GAME_Tile.GATI_SIZE.Y);
         }

      /// <summary>
      /// Read : Show sign.
      /// </summary>
      public void ShowSign()
         {
         // Swaps in the replacement tile that LoadEnigmaTile made for a sign enigma.
         tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y] = tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y].m_otherTile;
         }

      /// <summary>
      /// Read : Kill rockhead.
      /// </summary>
      public void KillRockhead()
         {
         // Needs the rockhead selected during scan.
         m_enmSelected.ToKill(false);
         }

      /// <summary>
      /// Read : Deplace energy tiles.
      /// </summary>
      /// <param name="_nb">Number of energy.</param>
      public void AddEnergy(short _nb)
         {
         // Energy goes to the cat before the scanned cell swaps to its partner.
         player.WinEnergy(_nb);

         // Swaps the scanned cell.
         tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y] = tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y].m_otherTile;
         }

      /// <summary>
      /// Remove tile treasure.
      /// </summary>
      /// <param name="_num">Num of the treasure.</param>
      public void FindTreasure(short _num)
         {
         // Save state of the treasure.
         CLASS_SAVE.m_saveData.m_savTresors[m_levelIndex - 1][_num] = true;

         // Switch tiles
         tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y] = tiles[m_tilSelectedCase.X, m_tilSelectedCase.Y].m_otherTile;

         // Create gen.
         CLASS_GEN _gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_TRESOR);
         // Particles start at the treasure icon's screen position, not at the map cell.
         _gen.Ark_GenSetCoordXY(m_sprItTresor[_num].m_sprX, m_sprItTresor[_num].m_sprY);
         }

      /// <summary>
      /// Read : Heal cat.
      /// </summary>
      public void HealCat()
         {
         player.StopToxic();
         }

      /// <summary>
      /// Read : Freeze.
      /// </summary>
      /// <param name="_on">Freeze on.</param>
      public void Freeze(bool _on)
         {
         // True swaps every WATER tile to ICE and turns the selected machine on; false does the
         // reverse. The machine must be in m_enmSelected.
         if (_on)
            {
            // Water becomes ice.
            OnSwitchTile(GATI_TYPE.WATER);
            // Machine on.
            m_enmSelected.TurnOn();
            }
         else
            {
            // Ice becomes water.
            OnSwitchTile(GATI_TYPE.ICE);
            // Machine off.
            m_enmSelected.TurnOff();
            }
         }

      /// <summary>
      /// Read : Light.
      /// </summary>
      public void ActivateLight()
         {
         // Update watches this flag: once the mask's fade ends it sets m_activateItLumiere, and
         // Draw stops showing the mask.
         m_lumiereToActivate = true;

         // Fades the mask out.
         m_sprMaskLumiere.Ark_SprSetEffectFadeOut(30, 0);
         // Fade on.
         m_sprMaskLumiere.m_sprEftFadeOn = true;

         // The four surrounding quads fade with the mask.
         for (int i = 0; i < m_sprMaskLumiereContour.Length; i ++)
            {
            // Same fade for each quad.
            m_sprMaskLumiereContour[i].Ark_SprSetEffectFadeOut(30, 0);
            // Fade on.
            m_sprMaskLumiereContour[i].m_sprEftFadeOn = true;
            }
         }

      /// <summary>
      /// Deactivate light permanently.
      /// </summary>
      public void DeactivateLight()
         {
         // With the light item off, Update keeps the mask on the cat and Draw shows it.
         m_activateItLumiere = false;

         // Cancels any pending activation.
         m_lumiereToActivate = false;

         // Fades the mask in with the values 600 and 60.
         m_sprMaskLumiere.Ark_SprSetEffectFadeIn(600, 60);
         // Fade on.
         m_sprMaskLumiere.m_sprEftFadeOn = true;

         // The four quads fade in too.
         for (int i = 0; i < m_sprMaskLumiereContour.Length; i ++)
            {
            // Same fade for each quad.
            m_sprMaskLumiereContour[i].Ark_SprSetEffectFadeIn(600, 60);
            // Fade on.
            m_sprMaskLumiereContour[i].m_sprEftFadeOn = true;
            }
         }

      /// <summary>
      /// Turn light on if it's off.
      /// </summary>
      public void TurnLightOn()
         {
         // Restarts from alpha 0 with the same fade-in as DeactivateLight, but leaves
         // m_activateItLumiere unchanged.
         m_sprMaskLumiere.m_sprRGBA.A = 0;
         // Queues the fade-in.
         m_sprMaskLumiere.Ark_SprSetEffectFadeIn(600, 60);
         // Fade on.
         m_sprMaskLumiere.m_sprEftFadeOn = true;

         // Same reset for the four quads.
         for (int i = 0; i < m_sprMaskLumiereContour.Length; i ++)
            {
            // Alpha 0.
            m_sprMaskLumiereContour[i].m_sprRGBA.A = 0;
            // Queues the fade-in.
            m_sprMaskLumiereContour[i].Ark_SprSetEffectFadeIn(600, 60);
            // Fade on.
            m_sprMaskLumiereContour[i].m_sprEftFadeOn = true;
            }
         }

      /// <summary>
      /// Read : Enemy hit after enigma.
      /// </summary>
      public void EnemyHitEnigma()
         {
         ((GAME_Enemy_Enigma)m_enmSelected).Hit();

         // Hitting the enemy of key '4' records the skip, so a later checkpoint restart removes
         // that enemy at load.
         if (m_enmSelected.m_toSkip)
            {
            // Remembered for the next load.
            m_skipDog = true;
            }
         }

      /// <summary>
      /// Read : Hurt cat.
      /// </summary>
      public void HitCat()
         {
         // One point of damage.
         player.Hit(1);
         }

      /// <summary>
      /// Read : Hold generators.
      /// </summary>
      /// <param name="_hideInterface">Hide items interface if holded.</param>
      public void HoldPlatformGenerators(bool _hideInterface)
         {
         // Sets HOLD and HOLD_BOUL on each platform generator. When _hideInterface is true, the
         // screen-space energy, gauge and treasure effects are also made invisible.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Bird puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_OISEAUX].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Rockhead puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_ROCKHEAD].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Simple puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_SIMPLE].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Cheese attack going left.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_LEFT].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Cheese attack going right.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_RIGHT].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Robot attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_ROBOT].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Cat's maou attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CAT_MAOU].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Exit effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_EXIT].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Breakable effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BREAKABLE].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Energy effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);

         // Hide interface.
         if (_hideInterface)
            {
            // Energy effect hidden.
            CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
            }

         // Background snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_NEIGE].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Machine snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_NEIGE_MACHINE].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Machine clouds.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUDS_MACHINE].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Toxic tiles.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Jump effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JUMP].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Drown effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_DROWN].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Gauge effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);

         // Hide interface.
         if (_hideInterface)
            {
            // Gauge effect hidden.
            CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
            }

         // Treasure effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);

         // Hide interface.
         if (_hideInterface)
            {
            // Treasure effect hidden.
            CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
            }

         // Cloud effect.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUD].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Toxic cat.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC_CAT].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Leaves.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_LEAVES].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         // Falling tree.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_FALL].Ark_GenSetFlg(FLG_GEN.HOLD | FLG_GEN.HOLD_BOUL, true);
         }

      /// <summary>
      /// Read : Restore generators.
      /// </summary>
      public void RestorePlatformGenerators()
         {
         // Clears HOLD and HOLD_BOUL on every generator that HoldPlatformGenerators sets, and
         // INVISIBLE only on the three interface effects it may hide.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag of the same generator.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Bird puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_OISEAUX].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_OISEAUX].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Rockhead puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_ROCKHEAD].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_ROCKHEAD].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Simple puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_SIMPLE].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_SIMPLE].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Cheese going left.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_LEFT].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_LEFT].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Cheese going right.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_RIGHT].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_RIGHT].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Robot attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_ROBOT].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_ROBOT].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Maou attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CAT_MAOU].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CAT_MAOU].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Exit.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_EXIT].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_EXIT].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Breakable.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BREAKABLE].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BREAKABLE].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Energy.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Interface effect shown again.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenResetFlg(FLG_GEN.INVISIBLE, true);
         // Background snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_NEIGE].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_NEIGE].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Machine snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_NEIGE_MACHINE].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_NEIGE_MACHINE].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Machine clouds.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUDS_MACHINE].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUDS_MACHINE].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Toxic tiles.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Jump.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JUMP].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JUMP].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Drown.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_DROWN].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_DROWN].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Gauge.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Interface effect shown again.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenResetFlg(FLG_GEN.INVISIBLE, true);
         // Treasure.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Interface effect shown again.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenResetFlg(FLG_GEN.INVISIBLE, true);
         // Cloud.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUD].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUD].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Toxic cat.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC_CAT].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC_CAT].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Leaves.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_LEAVES].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_LEAVES].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         // Falling tree.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_FALL].Ark_GenResetFlg(FLG_GEN.HOLD, true);
         // Second flag.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_FALL].Ark_GenResetFlg(FLG_GEN.HOLD_BOUL, true);
         }

      /// <summary>
      /// Hide platform generators.
      /// </summary>
      public void HidePlatformGenerators()
         {
         // Only hides generators and leaves their hold flags alone. Used while a zoom map covers
         // the screen.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Bird puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_OISEAUX].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Rockhead puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_ROCKHEAD].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Simple puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_SIMPLE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Cheese going left.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_LEFT].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Cheese going right.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_RIGHT].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Robot attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_ROBOT].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Maou attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CAT_MAOU].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Exit.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_EXIT].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Breakable.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BREAKABLE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Energy.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Background snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_NEIGE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Machine snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_NEIGE_MACHINE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Machine clouds.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUDS_MACHINE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Toxic tiles.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Jump.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JUMP].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Drown.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_DROWN].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Gauge.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Treasure.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Cloud.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUD].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Toxic cat.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC_CAT].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Leaves.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_LEAVES].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         // Falling tree.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_FALL].Ark_GenSetFlg (FLG_GEN.INVISIBLE, true);
         }

      /// <summary>
      /// Show platform generators.
      /// </summary>
      public void ShowPlatformGenerators()
         {
         // Makes every platform generator visible again. Callers leaving a zoom then call
         // HoldPlatformGenerators(true), which re-hides the three interface effects.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Bird puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_OISEAUX].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Rockhead puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_ROCKHEAD].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Simple puff.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.POUF_ENNEMI_SIMPLE].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Cheese going left.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_LEFT].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Cheese going right.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_RIGHT].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Robot attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_ROBOT].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Maou attack.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CAT_MAOU].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Exit.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_EXIT].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Breakable.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BREAKABLE].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Energy.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_ENERGY].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Background snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_BG_NEIGE].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Machine snow.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_NEIGE_MACHINE].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Machine clouds.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUDS_MACHINE].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Toxic tiles.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Jump.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JUMP].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Drown.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_DROWN].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Gauge.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_JAUGE].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Treasure.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TRESOR].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Cloud.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_CLOUD].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Toxic cat.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TOXIC_CAT].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Leaves.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_LEAVES].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         // Falling tree.
         CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.EFFECT_TREE_FALL].Ark_GenResetFlg (FLG_GEN.INVISIBLE, true);
         }


      /// <summary>
      /// Read : Start sign mode.
      /// </summary>
      public void StartSignMode()
         {
         // Start and hold generators.
         m_state = GAME_LEVEL_STATE.SIGN;
         // Stops every sprite's autoplay; DrawTiles also skips tile animation while it is set.
         CLASS_SPR.m_sprAnmAutoplayStopAll = true;
         // Frozen but visible, so the interface effects stay on screen behind the text.
         this.HoldPlatformGenerators(false);

         // Init text.
         m_fntTextBox.Ark_FntSetText(((GAME_Tile_Sign)this.GetTile(Player.onSign.X, Player.onSign.Y)).m_text);

         // Init quad noir.
         m_sprQuadNoir.m_sprZ = Z_QUAD_TEXTBOX;
         m_sprQuadNoir.m_sprRGBA.A = 0;
         // Darkens behind the text box, fading in to alpha 170 over 10 steps.
         m_sprQuadNoir.Ark_SprSetEffectFadeIn(10, 0, 170);
         // Fade on.
         m_sprQuadNoir.m_sprEftFadeOn = true;

         // Opening sound.
         CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Sign");
         }

      /// <summary>
      /// Read : Stop mode sign.
      /// </summary>
      public void StopSignMode()
         {
         // Back to platform.
         m_state = GAME_LEVEL_STATE.PLATFORM;
         // Unfreezes sprite animation.
         CLASS_SPR.m_sprAnmAutoplayStopAll = false;
         // Generators resume.
         RestorePlatformGenerators();

         // Out quad noir.
         m_sprQuadNoir.m_sprZ = Z_QUAD_TEXTBOX;
         // Fades the dark overlay out.
         m_sprQuadNoir.Ark_SprSetEffectFadeOut(10, 0);
         // Fade on.
         m_sprQuadNoir.m_sprEftFadeOn = true;

         // Loupe particles.
         CLASS_GEN _gen;

         // Item loupe on level 1.
         if (m_levelIndex == 0)
            {
            // The loupe is granted once: only on level 0, only while it is still off, and only
            // from the sign flagged with m_action.
            if (!this.m_activateItLoupe && ((GAME_Tile_Sign)this.GetTile(Player.onSign.X, Player.onSign.Y)).m_action)
               {
               // Enables scan mode.
               this.m_activateItLoupe = true;

               // Appear particles at the icon.
               _gen = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_LOUPE_APPEAR);
               // Icon position.
               _gen.Ark_GenSetCoordXY(m_sprItLoupe.m_sprX, m_sprItLoupe.m_sprY);

               // Bounces the icon with the values 25, 1, 0.75 and 1.5.
               m_sprItLoupe.Ark_SprSetEffectBounce(Z_QUAD_TEXTBOX, 1f, 0.75f, 1.5f);
               // Bounce on.
               m_sprItLoupe.m_sprEftBounceOn = true;

               // Loupe sound.
               CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Scan_loupe");
               }
            }

         // Closing sound.
         CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Back");
         }

      /// <summary>
      /// Read : Start mode scan.
      /// </summary>
      public void StartScanMode()
         {
         // Change the level's state to scan.
         m_state = GAME_LEVEL_STATE.SCAN;
         // Scan starts in free-cursor mode; ProcessScanMode moves on to ZOOM_IN and ZOOM_OUT.
         m_stateScan = GAME_LEVEL_STATE_SCAN.SCAN;
         // Freezes sprite animation.
         CLASS_SPR.m_sprAnmAutoplayStopAll = true;

         // Place cursor.
         m_sprCursor.m_sprCameraOn = false;
         // The cursor starts at screen center in screen space.
         m_sprCursor.m_sprX = CLASS_SCREEN.VIEW_WIDTH / 2;
         // Vertical center.
         m_sprCursor.m_sprY = CLASS_SCREEN.VIEW_HEIGHT / 2;

         // Hold generators.
         this.HoldPlatformGenerators(true);

         // Init quad noir.
         m_sprQuadNoir.m_sprZ = Z_QUAD_SCAN;
         // Fades the overlay in to alpha 150 over 10 steps.
         m_sprQuadNoir.m_sprRGBA.A = 0;
         // Queues the fade.
         m_sprQuadNoir.Ark_SprSetEffectFadeIn(10, 0, 150);
         // Fade on.
         m_sprQuadNoir.m_sprEftFadeOn = true;

         // Every live enemy that has an enigma shows its zoom map's frame at full opacity, so
         // scannable enemies stand out.
         foreach (GAME_Enemy _e in this.enemies)
            {
            // Dead enemies are skipped.
            if (_e.m_dead == false)
               {
               // Only enemies that have an enigma.
               if (_e.m_enigma != -1)
                  {
                  // Frame from the enemy's zoom map.
                  _e.m_sprite.m_sprFrmCur = zoomMaps[_e.m_enigma].m_frame;
                  // Fully opaque.
                  _e.m_sprite.m_sprRGBA.A = 255;
                  }
               }
            }

         // ProcessScanMode compares each frame's selection with the previous one, so it starts
         // empty.
         m_enmSelected = null;
         // No cat selected.
         m_catSelected = false;
         // No tile selected.
         m_tilSelected = null;

         // A poisoned cat switches to its scan look.
         if (player.isToxic > 0)
            {
            player.m_catState.m_changeScan = true;
            }

         // Pauses the light mask's automatic effects; StopScanMode sets the flag again.
         this.m_sprMaskLumiere.Ark_SprResetFlg(FLG_GPH.AUTOEFFECT);

         // Same for the four quads.
         for (int i = 0; i < this.m_sprMaskLumiereContour.Length; i ++)
            {
            // Pauses each quad.
            this.m_sprMaskLumiereContour[i].Ark_SprResetFlg(FLG_GPH.AUTOEFFECT);
            }

         // The A prompt is hidden until Draw sees a selection.
         this.m_sprScanButtonA.m_sprRGBA.A = 0;
         // Action label hidden too.
         this.m_sprScanAction.m_sprRGBA.A = 0;
         // No fade running.
         this.m_sprScanButtonA.m_sprEftFadeOn = false;
         // No fade running.
         this.m_sprScanAction.m_sprEftFadeOn = false;
         }

      /// <summary>
      /// Read : Stop mode scan.
      /// </summary>
      public void StopScanMode()
         {
         // Back to platform.
         m_state = GAME_LEVEL_STATE.PLATFORM;
         // Unfreezes sprite animation.
         CLASS_SPR.m_sprAnmAutoplayStopAll = false;
         // Generators resume.
         RestorePlatformGenerators();

         // Restore stuffs.
         foreach (GAME_Enemy _e in this.enemies)
            {
            // Restores the depth that selection raised.
            _e.m_sprite.m_sprZ = _e.m_sprite.m_sprZOld;

            // A changed origin means the enemy was selected: moving the origin back and
            // subtracting the same delta from its position keeps the sprite where it was.
            if (_e.m_sprite.m_sprOriginY != _e.m_sprite.m_sprOriginYOld)
               {
               // Example: origin Y moved from 100 to 75 shifted the position by -25; restoring
               // adds 25.
               _e.Position = new Vector2(_e.Position.X - (_e.m_sprite.m_sprOriginX - _e.m_sprite.m_sprOriginXOld), _e.Position.Y - (_e.m_sprite.m_sprOriginY - _e.m_sprite.m_sprOriginYOld));
               // Origin X back.
               _e.m_sprite.m_sprOriginX = _e.m_sprite.m_sprOriginXOld;
               // Origin Y back.
               _e.m_sprite.m_sprOriginY = _e.m_sprite.m_sprOriginYOld;
               }
            }

         // Same depth restore for the cat.
         player.m_catState.m_sprite.m_sprZ = player.m_catState.m_sprite.m_sprZOld;

         // Same origin restore for the cat.
         if (player.m_catState.m_sprite.m_sprOriginY != player.m_catState.m_sprite.m_sprOriginYOld)
         {
            // Undoes the position shift from selection.
            player.Position = new Vector2(player.Position.X - (player.m_catState.m_sprite.m_sprOriginX - player.m_catState.m_sprite.m_sprOriginXOld), player.Position.Y - (player.m_catState.m_sprite.m_sprOriginY - player.m_catState.m_sprite.m_sprOriginYOld));
            // Origin X back.
            player.m_catState.m_sprite.m_sprOriginX = player.m_catState.m_sprite.m_sprOriginXOld;
            // Origin Y back.
            player.m_catState.m_sprite.m_sprOriginY = player.m_catState.m_sprite.m_sprOriginYOld;
         }

         // Every visible tile gets its saved depth back and origin 0, undoing any scan selection
         // without tracking which one.
         for (int _i = 0; _i < this.Height; _i ++)
            {
            // Columns.
            for (int _j = 0; _j < this.Width; _j ++)
               {
               // Only tiles that are on.
               if (tiles[_j, _i].m_tileOn)
                  {
                  // Only tiles with a sprite.
                  if (tiles[_j, _i].m_sprite != null)
                     {
                     // Saved depth.
                     tiles[_j, _i].m_sprite.m_sprZ = tiles[_j, _i].m_sprite.m_sprZOld;
                     // Origin X back to 0.
                     tiles[_j, _i].m_sprite.m_sprOriginX = 0;
                     // Origin Y back to 0.
                     tiles[_j, _i].m_sprite.m_sprOriginY = 0;
                     }
                  }
               }
            }

         // Out quad noir.
         m_sprQuadNoir.Ark_SprSetEffectFadeOut(10, 0);
         // Fade on.
         m_sprQuadNoir.m_sprEftFadeOn = true;

         // Out of toxic scan mode
         player.m_catState.m_changeScan = false;

         // Turns the mask's automatic effects back on.
         this.m_sprMaskLumiere.m_sprFlg |= FLG_GPH.AUTOEFFECT;

         // Same for the four quads.
         for (int i = 0; i < this.m_sprMaskLumiereContour.Length; i ++)
            {
            // Turns each quad back on.
            this.m_sprMaskLumiereContour[i].m_sprFlg |= FLG_GPH.AUTOEFFECT;
            }
         }

      /// <summary>
      /// Read : Process scan mode.
      /// </summary>
      public void ProcessScanMode()
         {
         // Cursor position during conversions.
         Vector2 _pos;
         // Cursor speed in pixels per frame: 7, doubled to 14 while X is held.
         const float _CSTE_MVT = 7f;
         // Enemy selected last frame.
         GAME_Enemy _enemyPrec;
         // Cat selection last frame.
         bool _catSelectedPrec;
         // Tile selected last frame.
         GAME_Tile _tilePrec;
         // World-space rectangle of the screen.
         Rectangle _visibleArea;
         // Tile range to test.
         int _firstColumn, _lastColumn, _firstRow, _lastRow;
         // Cell being tested.
         int _x, _y;
         // World position of the screen's top-left.
         Vector2 _posTmp;

         //////////
         // Scan
         //////////

         switch (this.m_stateScan)
            {
            // Free cursor substate.
            case GAME_LEVEL_STATE_SCAN.SCAN :
               // On quitte le scan en relâchant Back.
               if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.BACK] & GAMEPAD_STATE.DOWN) == 0)
                  {
                  // Leaves scan mode.
                  this.StopScanMode();
                  // Nothing else runs this frame.
                  return;
                  }

               //////////
               // Positionnement du curseur.
               //////////

               if (this.m_sprCursor.m_sprCameraOn)
                  {
                  // On synchronise la position du curseur par rapport à la caméra.
                  _pos = Vector2.Zero;
                  // Current X.
                  _pos.X = this.m_sprCursor.m_sprX;
                  // Current Y.
                  _pos.Y = m_sprCursor.m_sprY;
                  // World to screen.
                  _pos = Vector2.Transform(_pos, GAME_Camera.m_camera);

                  // Screen X.
                  this.m_sprCursor.m_sprX = _pos.X;
                  // Screen Y.
                  this.m_sprCursor.m_sprY = _pos.Y;
                  // Back in screen space.
                  this.m_sprCursor.m_sprCameraOn = false;
                  }

               // On bouge sur X.
               if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.LLEFT] & GAMEPAD_STATE.DOWN) != 0)
                  {
                  // X doubles the speed.
                  if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.X] & GAMEPAD_STATE.DOWN) != 0)
                     {
                     // 14 pixels left.
                     m_sprCursor.m_sprX -= _CSTE_MVT * 2;
                     }
                  else
                     {
                     // 7 pixels left.
                     m_sprCursor.m_sprX -= _CSTE_MVT;
                     }

                  // The cursor may go up to 70 pixels past the screen edge, measured from its
                  // origin. Example: origin X 20 gives a minimum X of -50.
                  if (m_sprCursor.m_sprX < m_sprCursor.m_sprOriginX - 70f)
                     {
                     // Clamped to the left limit.
                     m_sprCursor.m_sprX = m_sprCursor.m_sprOriginX - 70;
                     }
                  }
               else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.LRIGHT] & GAMEPAD_STATE.DOWN) != 0)
                  {
                  // X doubles the speed.
                  if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.X] & GAMEPAD_STATE.DOWN) != 0)
                     {
                     // 14 pixels right.
                     m_sprCursor.m_sprX += _CSTE_MVT * 2;
                     }
                  else
                     {
                     // 7 pixels right.
                     m_sprCursor.m_sprX += _CSTE_MVT;
                     }

                  // Right limit: view width minus origin X plus 70.
                  if (m_sprCursor.m_sprX > CLASS_SCREEN.VIEW_WIDTH - m_sprCursor.m_sprOriginX + 70f)
                     {
                     // Clamped to the right limit.
                     m_sprCursor.m_sprX = CLASS_SCREEN.VIEW_WIDTH - m_sprCursor.m_sprOriginX + 70;
                     }
                  }

               // On bouge sur Y.
               if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.LUP] & GAMEPAD_STATE.DOWN) != 0)
                  {
                  // X doubles the speed.
                  if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.X] & GAMEPAD_STATE.DOWN) != 0)
                     {
                     // 14 pixels up.
                     m_sprCursor.m_sprY -= _CSTE_MVT * 2;
                     }
                  else
                     {
                     // 7 pixels up.
                     m_sprCursor.m_sprY -= _CSTE_MVT;
                     }

                  // Upper limit: 70 pixels past the top, measured from origin Y.
                  if (m_sprCursor.m_sprY < m_sprCursor.m_sprOriginY - 70f)
                     {
                     // Clamped to the upper limit.
                     m_sprCursor.m_sprY = m_sprCursor.m_sprOriginY - 70;
                     }
                  }
               else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.LDOWN] & GAMEPAD_STATE.DOWN) != 0)
                  {
                  // X doubles the speed.
                  if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.X] & GAMEPAD_STATE.DOWN) != 0)
                     {
                     // 14 pixels down.
                     m_sprCursor.m_sprY += _CSTE_MVT * 2;
                     }
                  else
                     {
                     // 7 pixels down.
                     m_sprCursor.m_sprY += _CSTE_MVT;
                     }

                  // Lower limit: view height minus origin Y plus 70.
                  if (m_sprCursor.m_sprY > CLASS_SCREEN.VIEW_HEIGHT - m_sprCursor.m_sprOriginY + 70f)
                     {
                     // Clamped to the lower limit.
                     m_sprCursor.m_sprY = CLASS_SCREEN.VIEW_HEIGHT - m_sprCursor.m_sprOriginY + 70;
                     }
                  }

               //////////
               // Vérifie si on survole un ennemi.
               //////////

               _enemyPrec = this.m_enmSelected;
               // The selection is rebuilt every frame; the old one is kept to detect changes.
               this.m_enmSelected = null;

               // The first live enemy in list order that is under the cursor and has an enigma
               // wins; every other enemy is reset.
               foreach (GAME_Enemy _e in this.enemies)
                  {
                  // Dead enemies are skipped.
                  if (_e.m_dead == false)
                     {
                     // Si on survole l'ennemi.
                     if (this.m_enmSelected == null && _e.ColPointInRect(this.m_sprCursor.m_sprX, this.m_sprCursor.m_sprY, false) && _e.m_enigma != -1)
                        {
                        // Raises the depth while hovered.
                        _e.m_sprite.m_sprZ = Z_SCAN_ON;
                        // New selection.
                        this.m_enmSelected = _e;
                        // ProcessScanMode zooms to this map index.
                        this.m_enigmaSelected = m_enmSelected.m_enigma;

                        // Newly hovered only.
                        if (_enemyPrec != m_enmSelected)
                           {
                           // Moves the origin to half the width and three quarters of the height
                           // so the bounce scales around that point. The position shifts by the
                           // origin change, so the sprite does not jump: for an 80×100 frame with
                           // origin (40, 100), the position moves by (0, -25).
                           this.m_enmSelected.m_sprite.m_sprOriginX = this.m_enmSelected.m_sprite.m_sprFrmWidth / 2;
                           // Three quarters down the frame.
                           this.m_enmSelected.m_sprite.m_sprOriginY = this.m_enmSelected.m_sprite.m_sprFrmHeight * 3 / 4;
                           // Shifts the position by the origin change.
                           this.m_enmSelected.Position = new Vector2(this.m_enmSelected.Position.X + (this.m_enmSelected.m_sprite.m_sprOriginX - this.m_enmSelected.m_sprite.m_sprOriginXOld), m_enmSelected.Position.Y + (m_enmSelected.m_sprite.m_sprOriginY - m_enmSelected.m_sprite.m_sprOriginYOld));
                           // Bounce with the values 6, 0.3 and 0.5.
                           this.m_enmSelected.m_sprite.Ark_SprSetEffectBounce(6f, 0.3f, 0.5f);
                           // Bounce on.
                           this.m_enmSelected.m_sprite.m_sprEftBounceOn = true;

                           // Move sound.
                           CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Scan_move");
                           }

                        // m_catSelected still holds last frame's value here, so a cat selected
                        // before is restored when an enemy takes over.
                        if (m_catSelected)
                           {
                           // Cat depth restored.
                           player.m_catState.m_sprite.m_sprZ = player.m_catState.m_sprite.m_sprZOld;

                           // Only if the cat's origin was moved.
                           if (player.m_catState.m_sprite.m_sprOriginY != player.m_catState.m_sprite.m_sprOriginYOld)
                              {
                              // Undoes the cat's position shift.
                              player.Position = new Vector2(player.Position.X - (player.m_catState.m_sprite.m_sprOriginX - player.m_catState.m_sprite.m_sprOriginXOld), player.Position.Y - (player.m_catState.m_sprite.m_sprOriginY - player.m_catState.m_sprite.m_sprOriginYOld));
                              // Origin X back.
                              player.m_catState.m_sprite.m_sprOriginX = player.m_catState.m_sprite.m_sprOriginXOld;
                              // Origin Y back.
                              player.m_catState.m_sprite.m_sprOriginY = player.m_catState.m_sprite.m_sprOriginYOld;
                              }
                           
                           // Stops the cat's bounce.
                           player.m_catState.m_sprite.Ark_SprResetEffectBounce();
                           // Bounce off.
                           player.m_catState.m_sprite.m_sprEftBounceOn = false;
                           }

                        // m_tilSelected also still holds last frame's tile, which is reset here.
                        if (m_tilSelected != null)
                           {
                           // Tile depth restored.
                           m_tilSelected.m_sprite.m_sprZ = m_tilSelected.m_sprite.m_sprZOld;
                           // Origin X back to 0.
                           m_tilSelected.m_sprite.m_sprOriginX = 0;
                           // Origin Y back to 0.
                           m_tilSelected.m_sprite.m_sprOriginY = 0;
                           // Stops the tile's bounce.
                           m_tilSelected.m_sprite.Ark_SprResetEffectBounce();
                           // Bounce off.
                           m_tilSelected.m_sprite.m_sprEftBounceOn = false;
                           }
                        }
                     else
                        {
                        // Enemies not hovered lose their scan depth.
                        _e.m_sprite.m_sprZ = _e.m_sprite.m_sprZOld;

                        // Only if the origin was moved.
                        if (_e.m_sprite.m_sprOriginY != _e.m_sprite.m_sprOriginYOld)
                           {
                           // Undoes the position shift.
                           _e.Position = new Vector2(_e.Position.X - (_e.m_sprite.m_sprOriginX - _e.m_sprite.m_sprOriginXOld), _e.Position.Y - (_e.m_sprite.m_sprOriginY - _e.m_sprite.m_sprOriginYOld));
                           // Origin X back.
                           _e.m_sprite.m_sprOriginX = _e.m_sprite.m_sprOriginXOld;
                           // Origin Y back.
                           _e.m_sprite.m_sprOriginY = _e.m_sprite.m_sprOriginYOld;
                           }
                        }
                     }
                  }

               // The old enemy's bounce stops only when the selection changed.
               if (_enemyPrec != m_enmSelected && _enemyPrec != null)
                  {
                  // Stops the bounce.
                  _enemyPrec.m_sprite.Ark_SprResetEffectBounce();
                  // Bounce off.
                  _enemyPrec.m_sprite.m_sprEftBounceOn = false;
                  }

               //////////
               // Vérifie si on survole le chat.
               //////////

               _catSelectedPrec = m_catSelected;
               // Reset before testing; the old value is in _catSelectedPrec.
               m_catSelected = false;

               // Enemies take priority over the cat.
               if (m_enmSelected == null)
                  {
                  // Si on survole le chat.
                  if (player.ColPointInRect(this.m_sprCursor.m_sprX, this.m_sprCursor.m_sprY, false) && player.m_enigma != -1)
                     {
                     // Raises the cat's depth.
                     player.m_catState.m_sprite.m_sprZ = Z_SCAN_ON;
                     // Cat selected.
                     this.m_catSelected = true;
                     // The cat's enigma map.
                     m_enigmaSelected = player.m_enigma;

                     // Newly hovered only.
                     if (!_catSelectedPrec)
                        {
                        // Same origin move and compensation as for enemies.
                        player.m_catState.m_sprite.m_sprOriginX = player.m_catState.m_sprite.m_sprFrmWidth / 2;
                        // Three quarters down the frame.
                        player.m_catState.m_sprite.m_sprOriginY = player.m_catState.m_sprite.m_sprFrmHeight * 3 / 4;
                        // Shifts the position by the origin change.
                        player.Position = new Vector2(player.Position.X + (player.m_catState.m_sprite.m_sprOriginX - player.m_catState.m_sprite.m_sprOriginXOld), player.Position.Y + (player.m_catState.m_sprite.m_sprOriginY - player.m_catState.m_sprite.m_sprOriginYOld));
                        // Bounce with the values 6, 0.3 and 0.5.
                        player.m_catState.m_sprite.Ark_SprSetEffectBounce(6f, 0.3f, 0.5f);
                        // Bounce on.
                        player.m_catState.m_sprite.m_sprEftBounceOn = true;

                        // Move sound.
                        CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Scan_move");
                        }

                     // Resets a tile that was selected last frame.
                     if (m_tilSelected != null)
                        {
                        // Tile depth restored.
                        m_tilSelected.m_sprite.m_sprZ = m_tilSelected.m_sprite.m_sprZOld;
                        // Origin X back to 0.
                        m_tilSelected.m_sprite.m_sprOriginX = 0;
                        // Origin Y back to 0.
                        m_tilSelected.m_sprite.m_sprOriginY = 0;
                        // Stops the tile's bounce.
                        m_tilSelected.m_sprite.Ark_SprResetEffectBounce();
                        // Bounce off.
                        m_tilSelected.m_sprite.m_sprEftBounceOn = false;
                        }
                     }
                  else
                     {
                     // Cat not hovered: depth restored.
                     player.m_catState.m_sprite.m_sprZ = player.m_catState.m_sprite.m_sprZOld;

                     // Only if the origin was moved.
                     if (player.m_catState.m_sprite.m_sprOriginY != player.m_catState.m_sprite.m_sprOriginYOld)
                        {
                        // Undoes the position shift.
                        player.Position = new Vector2(player.Position.X - (player.m_catState.m_sprite.m_sprOriginX - player.m_catState.m_sprite.m_sprOriginXOld), player.Position.Y - (player.m_catState.m_sprite.m_sprOriginY - player.m_catState.m_sprite.m_sprOriginYOld));
                        // Origin X back.
                        player.m_catState.m_sprite.m_sprOriginX = player.m_catState.m_sprite.m_sprOriginXOld;
                        // Origin Y back.
                        player.m_catState.m_sprite.m_sprOriginY = player.m_catState.m_sprite.m_sprOriginYOld;
                        }
                     }
                  }

               // Stops the cat's bounce when it loses the selection.
               if (_catSelectedPrec != m_catSelected)
                  {
                  // Only when it was selected before.
                  if (_catSelectedPrec)
                     {
                     // Stops the bounce.
                     player.m_catState.m_sprite.Ark_SprResetEffectBounce();
                     // Bounce off.
                     player.m_catState.m_sprite.m_sprEftBounceOn = false;
                     }
                  }

               //////////
               // Vérifie si on survole une case.
               //////////

               _posTmp = Vector2.Transform(Vector2.Zero, Matrix.Invert(GAME_Camera.m_camera));

               // The inverse camera maps the screen's top-left to world space; the screen size
               // then gives the world rectangle in view.
               _visibleArea = Rectangle.Empty;

               // World X of the view.
               _visibleArea.X = (int)(_posTmp.X);
               // World Y of the view.
               _visibleArea.Y = (int)(_posTmp.Y);
               // Screen width.
               _visibleArea.Width = CLASS_SCREEN.VIEW_WIDTH;
               // Screen height.
               _visibleArea.Height = CLASS_SCREEN.VIEW_HEIGHT;

               // The tile range is widened by 5 cells on each side and clamped to the map, a wider
               // margin than DrawTiles uses.
               _firstColumn = (int)Math.Floor((float)_visibleArea.Left / GAME_Tile.GATI_SIZE.X) - 5;
               // Last column plus 5.
               _lastColumn = (int)Math.Ceiling((float)_visibleArea.Right / GAME_Tile.GATI_SIZE.X) + 5;
               // First row minus 5.
               _firstRow = (int)Math.Floor((float)_visibleArea.Top / GAME_Tile.GATI_SIZE.Y) - 5;
               // Last row plus 5.
               _lastRow = (int)Math.Ceiling((float)_visibleArea.Bottom / GAME_Tile.GATI_SIZE.Y) + 5;

               // Kept inside the map.
               _firstColumn = MathHelper.Clamp(_firstColumn, 0, Width - 1);
               // Kept inside the map.
               _lastColumn = MathHelper.Clamp(_lastColumn, 0, Width - 1);
               // Kept inside the map.
               _firstRow = MathHelper.Clamp(_firstRow, 0, Height - 1);
               // Kept inside the map.
               _lastRow = MathHelper.Clamp(_lastRow, 0, Height - 1);

               // Previous tile kept for change detection.
               _tilePrec = m_tilSelected;
               // Rebuilt below.
               m_tilSelected = null;
               // Tiles are tested only when neither an enemy nor the cat is hovered; the first
               // match in row order wins.
               if (m_enmSelected == null && !m_catSelected)
                  {
                  // Rows in range.
                  for (_y = _firstRow; _y <= _lastRow; _y++)
                     {
                     // Columns in range.
                     for (_x = _firstColumn; _x <= _lastColumn; _x++)
                        {
                        // Only tiles that are on.
                        if (tiles[_x, _y].m_tileOn)
                           {
                           // Only tiles with a sprite.
                           if (tiles[_x, _y].m_sprite != null)
                              {
                              // Si on le survole.
                              if (m_tilSelected == null && tiles[_x, _y].ColPointInRect(this.m_sprCursor.m_sprX, this.m_sprCursor.m_sprY, _x, _y, false) && tiles[_x, _y].m_enigma != -1)
                                 {
                                 // Raises the tile's depth.
                                 tiles[_x, _y].m_sprite.m_sprZ = Z_SCAN_ON;
                                 // New tile selection.
                                 m_tilSelected = tiles[_x, _y];
                                 // World pixel position of the tile. The Update SCAN branch
                                 // centers the camera on it, and the action methods use the cell
                                 // recorded below.
                                 m_tilSelectedPos.X = (int)(_x * GAME_Tile.GATI_SIZE.X + tiles[_x, _y].m_localPosition.X);
                                 // Y of that position.
                                 m_tilSelectedPos.Y = (int)(_y * GAME_Tile.GATI_SIZE.Y + tiles[_x, _y].m_localPosition.Y);
                                 // Cell used by CutTree, ShowSign, AddEnergy, FindTreasure and
                                 // ActivateExit.
                                 m_tilSelectedCase.X = _x;
                                 // Row of that cell.
                                 m_tilSelectedCase.Y = _y;

                                 // Map index to zoom into.
                                 m_enigmaSelected = m_tilSelected.m_enigma;

                                 // Newly hovered only.
                                 if (_tilePrec != m_tilSelected)
                                    {
                                    // Centers the origin so the bounce scales around the middle.
                                    // DrawTiles adds the origin to the draw position, so the tile
                                    // stays in place.
                                    m_tilSelected.m_sprite.m_sprOriginX = m_tilSelected.m_sprite.m_sprFrmWidth / 2;
                                    // Vertical center.
                                    m_tilSelected.m_sprite.m_sprOriginY = m_tilSelected.m_sprite.m_sprFrmHeight / 2;
                                    // Bounce with the values 6, 0.3 and 0.5.
                                    m_tilSelected.m_sprite.Ark_SprSetEffectBounce(6f, 0.3f, 0.5f);
                                    // Bounce on.
                                    m_tilSelected.m_sprite.m_sprEftBounceOn = true;

                                    // Move sound.
                                    CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Scan_move");
                                    }
                                 }
                              else
                                 {
                                 // Every other tile in range is reset each frame.
                                 tiles[_x, _y].m_sprite.m_sprZ = tiles[_x, _y].m_sprite.m_sprZOld;
                                 // Origin X back to 0.
                                 tiles[_x, _y].m_sprite.m_sprOriginX = 0;
                                 // Origin Y back to 0.
                                 tiles[_x, _y].m_sprite.m_sprOriginY = 0;
                                 }
                              }
                           }
                        }
                     }
                  }

               // Stops the old tile's bounce when the selection changed.
               if (_tilePrec != m_tilSelected && _tilePrec != null)
                  {
                  // Stops the bounce.
                  _tilePrec.m_sprite.Ark_SprResetEffectBounce();
                  // Bounce off.
                  _tilePrec.m_sprite.m_sprEftBounceOn = false;
                  }

               //////////
               // Zoom
               //////////

               if (((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.A] & GAMEPAD_STATE.PRESSED) != 0) && (m_enmSelected != null || m_catSelected || m_tilSelected != null))
                  {
                  // On commence l'animation du zoom.
                  GAME_Camera.GACM_ZoomIn();
                  // Zoom-in substate.
                  m_stateScan = GAME_LEVEL_STATE_SCAN.ZOOM_IN;
                  // Zoom sound.
                  CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Zoom");
                  }
               // Ends the free cursor case.
               break;
            }

         // These checks run after the switch, so a zoom started this frame is handled in the same
         // call.
         if (this.m_stateScan == GAME_LEVEL_STATE_SCAN.ZOOM_IN)
            {
            // Zoom terminé : Affiche la map correspondante.
            if (GAME_Camera.m_zoomMode == 0)
               {
               // Problème d'énigme manquante.
               if (this.m_enigmaSelected == -1)
                  {
                  // A selection without an enigma zooms straight back out.
                  GAME_Camera.GACM_ZoomOut ();   
                  // Zoom-out substate.
                  m_stateScan = GAME_LEVEL_STATE_SCAN.ZOOM_OUT;
                  }
               else
                  {
                  // The map index recorded during selection.
                  this.map = zoomMaps[this.m_enigmaSelected];
                  // Starts the zoom map.
                  this.map.GAZM_Start();

                  // Mode zoom.
                  GAME_Camera.m_scale = 1f;
                  // Platform drawing stops from here; Draw shows only the map.
                  this.m_state = GAME_LEVEL_STATE.ZOOM;

                  // Previent le changement de scène avec le fade.
                  CLASS_MOD_FADE.Mod_FadeStartFadeIn(10);

                  // Hides platform particles while the map is up.
                  this.HidePlatformGenerators();

                  // Pauses the level music.
                  CLASS_SOUND.Ark_SndPauseCategory ("Music");

                  // A timed map gets the timer music, any other map the calm track. The cue is
                  // stored so every exit path can stop it.
                  if (this.map.m_timer > 0)
                     {
                     // Timer music.
                     m_sndMUSEnigme = CLASS_SOUND.Ark_SndGetSound ("MUS_GAME_Enigme_Timer");
                     // Plays it.
                     m_sndMUSEnigme.Play();
                     }
                  else
                     {
                     // Calm track.
                     m_sndMUSEnigme = CLASS_SOUND.Ark_SndGetSound ("MUS_GAME_Enigme_NoTimer");
                     // Plays it.
                     m_sndMUSEnigme.Play();
                     }
                  }
               }

            // On synchronise la position du curseur par rapport à la caméra.
            if (!m_sprCursor.m_sprCameraOn)
               {
               // Start from zero.
               _pos = Vector2.Zero;
               // Screen X.
               _pos.X = this.m_sprCursor.m_sprX;
               // Screen Y.
               _pos.Y = m_sprCursor.m_sprY;
               // Screen to world.
               _pos = Vector2.Transform(_pos, Matrix.Invert(GAME_Camera.m_camera));

               // World X.
               this.m_sprCursor.m_sprX = _pos.X;
               // World Y.
               this.m_sprCursor.m_sprY = _pos.Y;
               // Now in world space.
               this.m_sprCursor.m_sprCameraOn = true;
               }

            // Only a real enigma zoom fades to black.
            if (this.m_enigmaSelected != -1)
               {
               // Counts zoom-ratio steps: the steps up to a scale of 40, rounded up, minus the
               // steps of the current scale, rounded. The black fade and music fade start on the
               // frame where exactly 11 remain.
               if (Math.Ceiling(Math.Log(40) / Math.Log(ARK_CUBE.CUBE_ZOOM_RATIO)) - (float)Math.Round(Math.Log(GAME_Camera.m_scale) / Math.Log(ARK_CUBE.CUBE_ZOOM_RATIO)) == 11)
                  {
                  // Fades the screen to black.
                  CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack(10);
                  // Fades the music out.
                  CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeOut(10);
                  // Music fade on.
                  CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;
                  }
               }
            }
         else if (this.m_stateScan == GAME_LEVEL_STATE_SCAN.ZOOM_OUT)
            {
            // Zoom terminé.
            if (GAME_Camera.m_zoomMode == 0)
               {
               // Zoom-out done; free cursor again.
               this.m_stateScan = GAME_LEVEL_STATE_SCAN.SCAN;
               }
            }
         }

      /// <summary>
      /// Read : Process zoom mode.
      /// </summary>
      public void ProcessZoomMode()
         {
         // A finished fade-out while the map is in a normal state can only come from B below, so
         // the zoom is abandoned and the camera zooms back out of scan mode.
         if (CLASS_MOD_FADE.m_fadeHasFadedOut)
            {
            // Out of  the zoom mode by using fade.
            if (this.map.m_state != GAME_ZOOM_STATE.FADE_BLACK && this.map.m_state != GAME_ZOOM_STATE.FADE_WHITE &&
               this.map.m_state != GAME_ZOOM_STATE.END && this.map.m_state != GAME_ZOOM_STATE.QUIT)
               {
               // Fill camera with zoom.
               this.m_state = GAME_LEVEL_STATE.SCAN;
               // Zoom-out substate.
               this.m_stateScan = GAME_LEVEL_STATE_SCAN.ZOOM_OUT;
               // The camera restarts from a scale of 60; the scan-depth constant's value is reused
               // as the scale.
               GAME_Camera.m_scale = Z_SCAN_ON;
               // Starts the zoom out.
               GAME_Camera.GACM_ZoomOut ();   
         
               // In fade.
               this.map.GAZM_KillGenBg ();

               // Generators visible again; the next call re-hides the interface effects and keeps
               // the rest frozen until StopScanMode.
               this.ShowPlatformGenerators();
               // Holds them for the scan.
               this.HoldPlatformGenerators(true);

               // Previent le changement de scène avec le fade.
               CLASS_MOD_FADE.Mod_FadeStartFadeIn (15);

               // Stops the enigma music.
               m_sndMUSEnigme.Stop (AudioStopOptions.Immediate);
               // Resets the enigma music category.
               CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeIn(0);
               // Fade on.
               CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
               // Level music back.
               CLASS_SOUND.Ark_SndResumeCategory ("Music");
               // Fades it in.
               CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeIn(15);
               // Fade on.
               CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;

               // The map is not processed this frame.
               return;
               }
            }
         else
            {
            // While the B fade is still running, the map is frozen unless it is in one of its own
            // fade or end states.
            if (CLASS_MOD_FADE.m_fadeIsFadingOut)
               {
               if (this.map.m_state != GAME_ZOOM_STATE.FADE_BLACK && this.map.m_state != GAME_ZOOM_STATE.FADE_WHITE &&
                  this.map.m_state != GAME_ZOOM_STATE.END && this.map.m_state != GAME_ZOOM_STATE.QUIT)
                  {
                  // Waits for the fade.
                  return;
                  }
               }
            }

         // On quitte le zoom avec B.
         if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0)
            {
            // B starts the black fade; the branch above leaves once it completes.
            CLASS_MOD_FADE.Mod_FadeStartFadeOutBlack (15);
            // Fades the enigma music out.
            CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeOut(15);
            // Fade on.
            CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
            // Back sound.
            CLASS_SOUND.Ark_SndPlaySound("SFX_GAME_Back");
            }

         // On lance le zoom sur la map pour l'énigme.
         this.map.GAZM_Process();

         // The map reports END when the enigma should start and QUIT when the player gave up.
         switch (this.map.m_state)
            {
            // Enigma starts.
            case GAME_ZOOM_STATE.END :
               // Draw now shows only the enigma.
               this.m_state = GAME_LEVEL_STATE.ENIGMA;
               // The enigma shared by this map's line.
               this.m_enigmaCurrent = this.map.m_enigma;

               // Some types take a start value.
               switch (this.m_enigmaCurrent.m_type)
                  {
                  // Heart enigma.
                  case GANG_TYPE.HEART :
                     // Energy is split into full pairs worth 27 each plus a remaining half worth
                     // 16. Example: energy 5 gives 2×27 + 1×16 = 70.
                     short _param = (short)(this.Player.m_catEnergy / 2 * 27 + this.Player.m_catEnergy % 2 * 16);
                     // Starts the heart enigma.
                     this.m_enigmaCurrent.StartEnigma(_param);
                     // Ends the heart case.
                     break;

                  // Bonus energy enigma.
                  case GANG_TYPE.BONUS_ENERGY :
                     // Parameter from the info line.
                     this.m_enigmaCurrent.StartEnigma(this.map.m_param);
                     // Ends the bonus case.
                     break;

                  // Treasure enigma.
                  case GANG_TYPE.TREASURE :
                     // Parameter from the info line.
                     this.m_enigmaCurrent.StartEnigma(this.map.m_param);
                     // Ends the treasure case.
                     break;

                  // Other types.
                  default :
                     // Starts without a value.
                     this.m_enigmaCurrent.StartEnigma();
                     // Ends the default case.
                     break;
                  }
               // Ends the END case.
               break;

            // Quitting costs the cat one point of damage before the camera zooms back out.
            case GAME_ZOOM_STATE.QUIT :
               // Back to scan.
               this.m_state = GAME_LEVEL_STATE.SCAN;
               // Zoom-out substate.
               this.m_stateScan = GAME_LEVEL_STATE_SCAN.ZOOM_OUT;
               // Camera restarts from scale 60.
               GAME_Camera.m_scale = Z_SCAN_ON;
               // Starts the zoom out.
               GAME_Camera.GACM_ZoomOut ();   

               // Previent le changement de scène avec le fade.
               CLASS_MOD_FADE.Mod_FadeStartFadeIn (15);

               // Generators visible again.
               this.ShowPlatformGenerators();
               // Then held for the scan.
               this.HoldPlatformGenerators(true);
               // One point of damage.
               this.player.OnHit(1);
               
               // Stops the enigma music.
               m_sndMUSEnigme.Stop (AudioStopOptions.Immediate);
               // Resets the enigma music category.
               CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeIn(0);
               // Fade on.
               CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
               // Level music back.
               CLASS_SOUND.Ark_SndResumeCategory ("Music");
               // Fades it in.
               CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeIn(15);
               // Fade on.
               CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;
               // Ends the QUIT case.
               break;
            }
         }


      /// <summary>
      /// Read : Updates all objects in the world, performing collision between them.
      /// </summary>
      public void Update(GameTime gameTime)
         {
         // Pause freezes all level logic, including the timer and camera.
         if (m_pause)
            {
            return;
            }

         // Finishes ActivateLight: once the mask's fade has ended, the light item is on and the
         // mask stops drawing.
         if (m_lumiereToActivate)
            {
            // Fade finished.
            if (m_sprMaskLumiere.m_sprEftFadeOn == false)
               {
               // No longer pending.
               m_lumiereToActivate = false;
               // Light item on.
               m_activateItLumiere = true;
               }
            }

         // Exactly one mode runs each frame.
         switch (m_state)
            {
            // Normal play.
            case GAME_LEVEL_STATE.PLATFORM:
               // Sign mode.
               if (this.Player.onSign != Point.Zero && ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0))
               {
                  // Opens the sign.
                  this.StartSignMode();
                  // Nothing else this frame.
                  break;
               }

               // Scanning needs the loupe item.
               if (m_activateItLoupe)
                  {
                  // Holding Back enters scan, and the jump runs the SCAN branch in the same frame.
                  if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.BACK] & GAMEPAD_STATE.DOWN) != 0)
                     {
                     // Starts scan mode.
                     this.StartScanMode();
                     // Runs the SCAN branch now.
                     goto case GAME_LEVEL_STATE.SCAN;
                     }
                  }

               // Dead or out of time: only physics and the camera run, and the darkness mask is
               // cleared.
               if (!Player.IsAlive || TimeRemaining == TimeSpan.Zero)
               {
                  // The cat still moves under physics.
                  Player.GACA_ProcessPhysics(gameTime);

                  // Mask fade off.
                  m_sprMaskLumiere.m_sprEftFadeOn = false;
                  // Mask transparent.
                  m_sprMaskLumiere.m_sprRGBA.A = 0;

                  // Quads cleared too.
                  for (int i = 0; i < m_sprMaskLumiereContour.Length; i ++)
                     {
                     // Fade off.
                     m_sprMaskLumiereContour[i].m_sprEftFadeOn = false;
                     // Transparent.
                     m_sprMaskLumiereContour[i].m_sprRGBA.A = 0;
                     }

                  // Scroll with the player
                  GAME_Camera.GACM_UpdateCamera(Player.Position);
               }
                  // Victory.
                  else if (ReachedExit)
                  {
                  // Time of this frame.
                  TimeSpan _timeElap = gameTime.ElapsedGameTime;
                  // Victory countdown: each frame moves 100 times its length in seconds from the
                  // timer to the score. Example: a 1/60 s frame gives round(1.67) = 2 seconds,
                  // worth 10 points.
                  int timeToAdd = (int)Math.Round(_timeElap.TotalSeconds * 100d);

                  // Capped at the remaining seconds rounded up. With 1.5 s left the cap is 2, the
                  // timer goes to -0.5, and the clamp at the end of Update sets it to 0.
                  timeToAdd = Math.Min(timeToAdd, (int)Math.Ceiling(TimeRemaining.TotalSeconds));
                  // Takes the seconds off the timer.
                  timeRemaining -= TimeSpan.FromSeconds(timeToAdd);
                  // Adds 5 points per second.
                  score += timeToAdd * PointsPerSecond;

                  // Mask fade off.
                  m_sprMaskLumiere.m_sprEftFadeOn = false;
                  // Mask transparent.
                  m_sprMaskLumiere.m_sprRGBA.A = 0;

                  // Quads cleared too.
                  for (int i = 0; i < m_sprMaskLumiereContour.Length; i ++)
                     {
                     // Fade off.
                     m_sprMaskLumiereContour[i].m_sprEftFadeOn = false;
                     // Transparent.
                     m_sprMaskLumiereContour[i].m_sprRGBA.A = 0;
                     }

                  // Scroll with the player
                  GAME_Camera.GACM_UpdateCamera(Player.Position);
                  }
                  // Not yet.
                  else
               {
                  // Tiles behaviors.
                  UpdateTiles(gameTime);

                  // Update the player.
                  Player.Update(gameTime);

                  // Kill player in hole.
                  Rectangle _bounds = Player.BoundingRectangle;
                  // Once the cat's top edge passes the bottom of the map it counts as a type-1
                  // hit.
                  if (_bounds.Top >= Height * GAME_Tile.GATI_SIZE.Y)
                        OnPlayerHit(1);

                  // Update all enemies.
                  UpdateEnemies(gameTime);

                  // A gauge of 5 is full: the glow generator starts once and is kept in the field
                  // so it is not restarted every frame.
                  if (player.m_catMaouJauge == 5)
                     {
                     // Not started yet.
                     if (m_genJaugeFull == null)
                        {
                        // Starts the gauge particles.
                        this.m_genJaugeFull = CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.EFFECT_JAUGE);
                        // Placed on the glow strip.
                        this.m_genJaugeFull.Ark_GenSetCoordXY (m_sprItJaugeGlow.m_sprX, m_sprItJaugeGlow.m_sprY);
                        }
                     }
                  else
                     {
                     // The generator is killed and the field cleared as soon as the gauge drops
                     // below full.
                     if (m_genJaugeFull != null)
                        {
                        // Stops the generator.
                        m_genJaugeFull.Ark_GenKill ();
                        // Cleared so it can restart.
                        m_genJaugeFull = null;
                        }
                     }

                  // Ends the level if the exit was reached.
                  if (Player.IsAlive)
                  {
                     // On reach le drapeau.
                     if (Player.IsOnGround && m_exitOn)
                        {
                        // The level ends only when the cat is grounded, the exit is on, and its
                        // bounds contain the exit's center point.
                        if (Player.BoundingRectangle.Contains(this.exit))
                        {
                           // Ends the level.
                           OnExitReached();
                        }
                        }
                     }
                  else
                     {
                     // Death: the cat's depth goes to 20, in front of the overlay at 25, which
                     // darkens to alpha 180.
                     player.m_catState.m_sprite.m_sprZ = Z_TEXTBOX;
                     // Overlay depth 25.
                     m_sprQuadNoir.m_sprZ = Z_QUAD_TEXTBOX;
                     // Alpha 0 to start.
                     m_sprQuadNoir.m_sprRGBA.A = 0;
                     // Fades in to 180.
                     m_sprQuadNoir.Ark_SprSetEffectFadeIn(10, 0, 180);
                     // Fade on.
                     m_sprQuadNoir.m_sprEftFadeOn = true;
                     }

                  // Scroll with the player
                  GAME_Camera.GACM_UpdateCamera(Player.Position);

                  // With the light item off, the mask follows the cat 70 pixels above its screen
                  // position, and four black quads cover the rest of the screen.
                  if (!this.m_activateItLumiere)
                     {
                     // Camera matrix: world to screen.
                     Vector2 _pos = Vector2.Transform (this.player.Position, GAME_Camera.m_camera);
                     // Mask X on the cat.
                     this.m_sprMaskLumiere.m_sprX = (int)_pos.X;
                     // 70 pixels higher.
                     this.m_sprMaskLumiere.m_sprY = (int)(_pos.Y - 70f);
                     // Top quad: from the screen top to the mask's top edge. Example: a 400-tall
                     // mask with origin Y 200 at Y 330 gives a height of 130.
                     this.m_sprMaskLumiereContour[0].m_sprX = 0;
                     // Screen top.
                     this.m_sprMaskLumiereContour[0].m_sprY = 0;
                     // Top-left origin.
                     this.m_sprMaskLumiereContour[0].m_sprOriginX = 0;
                     // Origin Y 0.
                     this.m_sprMaskLumiereContour[0].m_sprOriginY = 0;
                     // Full screen width.
                     this.m_sprMaskLumiereContour[0].m_sprFrmWidth = CLASS_SCREEN.VIEW_WIDTH;
                     // Height down to the mask's top.
                     this.m_sprMaskLumiereContour[0].m_sprFrmHeight = (int)(this.m_sprMaskLumiere.m_sprY - this.m_sprMaskLumiere.m_sprOriginY);

                     // Bottom quad: anchored at the screen bottom with its origin at its own
                     // bottom, so it grows upward to the mask's bottom edge (330 + 200 = 530 in
                     // that example).
                     this.m_sprMaskLumiereContour[1].m_sprX = 0;
                     // Screen bottom.
                     this.m_sprMaskLumiereContour[1].m_sprY = CLASS_SCREEN.VIEW_HEIGHT;
                     // Full screen width.
                     this.m_sprMaskLumiereContour[1].m_sprFrmWidth = CLASS_SCREEN.VIEW_WIDTH;
                     // Height from the mask's bottom to the screen bottom.
                     this.m_sprMaskLumiereContour[1].m_sprFrmHeight = (int)(CLASS_SCREEN.VIEW_HEIGHT - (this.m_sprMaskLumiere.m_sprY + this.m_sprMaskLumiere.m_sprOriginY));
                     // Origin X 0.
                     this.m_sprMaskLumiereContour[1].m_sprOriginX = 0;
                     // Origin at its bottom.
                     this.m_sprMaskLumiereContour[1].m_sprOriginY = this.m_sprMaskLumiereContour[1].m_sprFrmHeight;

                     // Left quad at X 0.
                     this.m_sprMaskLumiereContour[2].m_sprX = 0;
                     // Starts below the top quad.
                     this.m_sprMaskLumiereContour[2].m_sprY = this.m_sprMaskLumiereContour[0].m_sprFrmHeight;
                     // Origin X 0.
                     this.m_sprMaskLumiereContour[2].m_sprOriginX = 0;
                     // Origin Y 0.
                     this.m_sprMaskLumiereContour[2].m_sprOriginY = 0;
                     // Width up to the mask's left edge.
                     this.m_sprMaskLumiereContour[2].m_sprFrmWidth = (int)(this.m_sprMaskLumiere.m_sprX - this.m_sprMaskLumiere.m_sprOriginX);
                     // Same height as the mask.
                     this.m_sprMaskLumiereContour[2].m_sprFrmHeight = this.m_sprMaskLumiere.m_sprFrmHeight;

                     // Right quad: anchored at the screen's right edge with its origin on its
                     // right side, so it extends left to the mask's right edge.
                     this.m_sprMaskLumiereContour[3].m_sprX = CLASS_SCREEN.VIEW_WIDTH;
                     // Starts below the top quad.
                     this.m_sprMaskLumiereContour[3].m_sprY = this.m_sprMaskLumiereContour[0].m_sprFrmHeight;
                     // Width from the mask's right edge to the screen edge.
                     this.m_sprMaskLumiereContour[3].m_sprFrmWidth = (int)(CLASS_SCREEN.VIEW_WIDTH - (this.m_sprMaskLumiere.m_sprX + this.m_sprMaskLumiere.m_sprOriginX));
                     // Same height as the mask.
                     this.m_sprMaskLumiereContour[3].m_sprFrmHeight = this.m_sprMaskLumiere.m_sprFrmHeight;
                     // Origin on its right side.
                     this.m_sprMaskLumiereContour[3].m_sprOriginX = this.m_sprMaskLumiereContour[3].m_sprFrmWidth;
                     // Origin Y 0.
                     this.m_sprMaskLumiereContour[3].m_sprOriginY = 0;
                     }
                  }
               // Ends platform play.
               break;

            // While the text box is open, only B is checked; the world stays frozen.
            case GAME_LEVEL_STATE.SIGN:
               // B closes the sign.
               if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(byte)GAMEPAD_BUTTON.B] & GAMEPAD_STATE.PRESSED) != 0)
                  {
                  // Back to play.
                  this.StopSignMode();
                  }

               // Ends the sign case.
               break;

            // The scan logic runs first, then the camera follows whatever is selected.
            case GAME_LEVEL_STATE.SCAN:
               // Centre sur un élément.
               Vector2 _posEl = Vector2.Zero;
               // Selected sprite.
               CLASS_SPR _sprEl = null;
               // Its enigma index.
               short _enigmaEl = -1;
               // Cursor, selection and zoom steps.
               this.ProcessScanMode();

               // On suit un élément s'il est sélectionné.
               if (m_enmSelected != null)
               {
                  // Selected enemy's map.
                  _enigmaEl = m_enmSelected.m_enigma;
                  // Its sprite.
                  _sprEl = m_enmSelected.m_sprite;
                  // Its position.
                  _posEl = m_enmSelected.Position;
               }
               else if (m_catSelected)
               {
                  // Cat's map.
                  _enigmaEl = player.m_enigma;
                  // Cat's sprite.
                  _sprEl = player.m_catState.m_sprite;
                  // Cat's X.
                  _posEl.X = player.Position.X;
                  // Cat's Y.
                  _posEl.Y = player.Position.Y;
               }
               else if (m_tilSelected != null)
               {
                  // Tile's map.
                  _enigmaEl = m_tilSelected.m_enigma;
                  // Tile's sprite.
                  _sprEl = m_tilSelected.m_sprite;
                  // Recorded tile position.
                  _posEl = m_tilSelectedPos;
                  // Adds the tile sprite's saved origin, so the target matches where the tile was
                  // before selection changed its origin.
                  _posEl.X += _sprEl.m_sprOriginXOld;
                  // Same for Y.
                  _posEl.Y += _sprEl.m_sprOriginYOld;
               }

               // On recentre sur les éléments au lieu de la caméra.
               if (_sprEl != null)
               {
                  // Targets with a map are offset toward the map's start position.
                  if (_enigmaEl != -1)
                     {
                     switch (this.m_stateScan)
                        {
                         // While zooming back out, the target also includes the selected case's
                         // offset inside the zoom map, in cube units, so the camera lands where
                         // that map was showing.
                         case GAME_LEVEL_STATE_SCAN.ZOOM_OUT :
                           // On recentre en tenant compte du zoom.
                           _posEl.X += (-_sprEl.m_sprOriginX + (zoomMaps[_enigmaEl].m_map.m_zmPosStartX - zoomMaps[_enigmaEl].m_posStartCase.X * ARK_CUBE.CUBE_SIZE + zoomMaps[_enigmaEl].m_posCase.X * ARK_CUBE.CUBE_SIZE));
                           // The Y offset adds 3.5 as well.
                           _posEl.Y += (-_sprEl.m_sprOriginY + (zoomMaps[_enigmaEl].m_map.m_zmPosStartY - zoomMaps[_enigmaEl].m_posStartCase.Y * ARK_CUBE.CUBE_SIZE + zoomMaps[_enigmaEl].m_posCase.Y * ARK_CUBE.CUBE_SIZE) + 3.5f);
                           // Ends the zoom-out case.
                           break;

                        // Free cursor and zoom in: map start offset plus 3.5 on each axis.
                        default :
                           // On recentre en tenant compte du zoom.
                           _posEl.X += (-_sprEl.m_sprOriginX + zoomMaps[_enigmaEl].m_map.m_zmPosStartX + 3.5f);
                           // Y offset.
                           _posEl.Y += (-_sprEl.m_sprOriginY + zoomMaps[_enigmaEl].m_map.m_zmPosStartY + 3.5f);
                           // Ends the default case.
                           break;
                        }
                     }

                  // The cat's position minus its origin shift is passed, so a selected cat does
                  // not throw the camera's base point off.
                  GAME_Camera.GACM_UpdateCamera(Player.Position - new Vector2(Player.m_catState.m_sprite.m_sprOriginX - Player.m_catState.m_sprite.m_sprOriginXOld, Player.m_catState.m_sprite.m_sprOriginY - Player.m_catState.m_sprite.m_sprOriginYOld), _posEl, true);
               }
               else
               {
                  // Nothing selected: the camera follows the cat, minus any origin shift.
                  GAME_Camera.GACM_UpdateCamera(Player.Position - new Vector2(Player.m_catState.m_sprite.m_sprOriginX - Player.m_catState.m_sprite.m_sprOriginXOld, Player.m_catState.m_sprite.m_sprOriginY - Player.m_catState.m_sprite.m_sprOriginYOld));
               }

               // Ends the scan case.
               break;

            // Zoom map running.
            case GAME_LEVEL_STATE.ZOOM:
               // Runs the zoom map.
               this.ProcessZoomMode();
               // Camera held on the map's position.
               GAME_Camera.GACM_UpdateCamera(map.m_posCoord, map.m_posCoord, false);
               // Ends the zoom case.
               break;

            // Enigma running.
            case GAME_LEVEL_STATE.ENIGMA:
               // Mouvement camera.
               Vector2 _posZero = Vector2.Zero;
               // Screen center X.
               _posZero.X = CLASS_SCREEN.VIEW_WIDTH / 2;
               // Screen center Y.
               _posZero.Y = CLASS_SCREEN.VIEW_HEIGHT / 2;

               // Runs the enigma.
               m_enigmaCurrent.Process();

               // When the enigma ends, the camera zooms back out through scan mode and the level
               // music returns.
               if (m_enigmaCurrent.m_state == GANG_STATE.QUIT)
                  {
                  // Fades in from black.
                  CLASS_MOD_FADE.Mod_FadeStartFadeInBlack(20);
                  // Back to scan.
                  this.m_state = GAME_LEVEL_STATE.SCAN;
                  // Zoom-out substate.
                  this.m_stateScan = GAME_LEVEL_STATE_SCAN.ZOOM_OUT;
                  // Camera restarts from scale 60.
                  GAME_Camera.m_scale = Z_SCAN_ON;
                  // Starts the zoom out.
                  GAME_Camera.GACM_ZoomOut ();
                  // Generators visible.
                  this.ShowPlatformGenerators();
                  // Then held for the scan.
                  this.HoldPlatformGenerators(true);

                  // Stops the enigma music.
                  m_sndMUSEnigme.Stop (AudioStopOptions.Immediate);
                  // Resets the enigma music category.
                  CLASS_SND_CATEGORY.GetCategory("MusicEnigma").Ark_SndCtgSetEffectFadeIn(0);
                  // Fade on.
                  CLASS_SND_CATEGORY.GetCategory("MusicEnigma").m_sndCtgEftFadeOn = true;
                  // Level music back.
                  CLASS_SOUND.Ark_SndResumeCategory ("Music");
                  // Fades it in.
                  CLASS_SND_CATEGORY.GetCategory("Music").Ark_SndCtgSetEffectFadeIn(20);
                  // Fade on.
                  CLASS_SND_CATEGORY.GetCategory("Music").m_sndCtgEftFadeOn = true;
                  }

               // Camera fixed at screen center.
               GAME_Camera.GACM_UpdateCamera(_posZero, _posZero, false);
               // Ends the enigma case.
               break;
            }

         // The victory countdown can overshoot zero by a fraction of a second; the clamp keeps the
         // TimeRemaining == TimeSpan.Zero check exact on later frames.
         if (this.timeRemaining < TimeSpan.Zero)
            {
            // Clamped to zero.
            this.timeRemaining = TimeSpan.Zero;
            }
         }

      /// <summary>
      /// Read : Live update on tiles.
      /// </summary>
      /// <param name="gameTime">Time.</param>
      public void UpdateTiles(GameTime gameTime)
         {
         // Processes every tile in the shared static list; Dispose clears that list between
         // levels.
         foreach (GAME_Tile _tile in GAME_Tile.m_listTilesToProcess)
            {
            // Runs the tile's own behaviour.
            _tile.GATI_Process();
            }
         }

      /// <summary>
      /// Read : Animates each enemy.
      /// </summary>
      private void UpdateEnemies(GameTime gameTime)
         {
         // Every enemy is updated each frame, dead ones included.
         foreach (GAME_Enemy _enemy in enemies)
            {
            // Enemy logic.
            _enemy.Update(gameTime);

            // Collision checks skip dead enemies.
            if (!_enemy.m_dead)
               {
               // Ramasse les particule qui touchent les ennemis.
               if (_enemy.m_type != GAEN_TYPE.ROCKHEAD && _enemy.m_type != GAEN_TYPE.WEATHERMACHINE)
                  {
                  // Element.
                  ColideEnemyParticule(CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CAT_MAOU], _enemy);
                  }

               //////////////////////////
               //      Collisions      //
               //////////////////////////
               if (!_enemy.m_dead)
                  {
                  // Player sucessfully kills enemy. Give him some points.
                  if (!this.Player.isHit && !Player.wasHit && this.Player.m_catState.m_state != GACT_STATE.MAOU && Player.isDrawn == 0 && !_enemy.m_invisible)
                     {
                     // Colide returns 1 or 2 for the two kinds of contact; any other value does
                     // nothing.
                     switch (_enemy.Colide(this.Player.BoundingRectangle))
                        {
                        // Contact type 1.
                        case 1 :
                           // Spiked enemies always hurt on this contact.
                           if (_enemy is GAME_Enemy_Pic)
                              {
                              // Cat is hurt.
                              OnPlayerHit(2);
                              }
                           else
                              {
                              // Uniquement descente.
                              if (this.Player.Velocity.Y < 0f && !(_enemy is GAME_Enemy_Flying) && !(_enemy is GAME_Enemy_Jump))
                                 {
                                 // A ground enemy hit while the cat's Y velocity is negative hurts
                                 // the cat. Flying and jumping enemies hit the same way fall
                                 // through to the next test, which needs Y velocity ≥ 0, so
                                 // nothing happens.
                                 OnPlayerHit(2);
                                 // Ends the check.
                                 break;
                                 }
                              else if (this.Player.Velocity.Y >= 0f)
                                 {
                                 // Y velocity ≥ 0 kills the enemy.
                                 _enemy.Kill(false);

                                 // Boss check.
                                 if (_enemy is GAME_Enemy_Boss)
                                    {
                                    // Boss protect phase.
                                    if (((GAME_Enemy_Boss)_enemy).m_phase == GAEN_BOSS_PHASES.PROTECT)
                                       {
                                       // Bounces the cat.
                                       this.Player.Rebound();
                                       // No reward.
                                       break;
                                       }
                                    }

                                 // Kill reward.
                                 this.Player.EnemyKill();
                                 }
                              }
                           // Ends contact type 1.
                           break;

                        // Contact type 2 always hurts the cat.
                        case 2 :
                           // Cat is hurt.
                           OnPlayerHit(2);
                        // Ends contact type 2.
                        break;
                 }
              }
           }
        }
        }

     // Enemy projectiles are checked once per frame after all enemies, each generator with its own
     // enlarged hit box.
     ColidePlayerParticule(CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_ROBOT], GAEN_TYPE.ROBOT);
     // Cheese going left.
     ColidePlayerParticule(CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_LEFT], GAEN_TYPE.MOUSE);
     // Cheese going right.
     ColidePlayerParticule(CLASS_PARTICULE.m_partGenerator[(int)PARTICULES.ATTACK_CHEESE_RIGHT], GAEN_TYPE.MOUSE);
     }

      /// <summary>
      /// Read : Particule colision on enemy.
      /// </summary>
      /// <param name="_gen">Generator.</param>
      /// <param name="_enemy">Enemy.</param>
      private void ColideEnemyParticule(
         CLASS_GEN _gen,
         GAME_Enemy _enemy)
         {
         // Particle being tested.
         CLASS_BOUL _boul;
         // Enemy bounds, read once.
         Rectangle _rectEnemy = _enemy.BoundingRectangle;

         // Checks every particle slot up to the current maximum; free slots are skipped by the
         // Ark_BoulIsFree test.
         for (int i = 0; i < _gen.m_genBoulCurMax; i ++)
            {
            // Empty until filled in.
            Rectangle _rectParticule = Rectangle.Empty;

            // Stops once the enemy is dead, so Kill(true) runs only once.
            if (_enemy.m_dead)
               {
               // Already dead.
               return;
               }

            // On vérifie si la particule touche l'ennemi.
            _boul = _gen.m_genBoul[i];
           
            // The hit box is 400 times the particle's scale: a scale of 0.25 gives a 100-pixel
            // square centered on the particle.
            float _scaleBallX = 400f * _boul.m_boulGph.m_gphScaleX;
            // Box height.
            float _scaleBallY = 400f * _boul.m_boulGph.m_gphScaleY;

            // Si la frame courante à un display inferieur a une certaine valeur : On laisse l'alpha descendre.
            if ((_boul.m_boulGph.m_gphRGBAHexa & 0x000000ff) < 0x00000080)
               {
               // Faded: empty box.
               _rectParticule = Rectangle.Empty;
               }
            else
               {
               // Box centered on the particle.
               _rectParticule.X = (int)(_boul.m_boulGph.m_gphX - _scaleBallX / 2);
               // Y of the box.
               _rectParticule.Y = (int)(_boul.m_boulGph.m_gphY - _scaleBallY / 2);
               // Box width.
               _rectParticule.Width = (int)_scaleBallX;
               // Box height.
               _rectParticule.Height = (int)_scaleBallY;
               }

            // Rectangle.Intersect returns Rectangle.Empty when the boxes do not overlap, so only
            // live, visible particles that touch the enemy count.
            if (!_boul.Ark_BoulIsFree() && Rectangle.Intersect(_rectEnemy, _rectParticule) != Rectangle.Empty)
               {
               // The enemy is killed by a particle.
               _enemy.Kill (true);
               }
            }
         }

      /// <summary>
      /// Read : Particule colision on palyer.
      /// </summary>
      /// <param name="_gen">Generator.</param>
      /// <param name="_typeEnnemi">Ennemi type.</param>
      private void ColidePlayerParticule(
         CLASS_GEN _gen,
         GAEN_TYPE _typeEnnemi)
         {
         // Particle being tested.
         CLASS_BOUL _boul;
         // The player's bounds are copied and then enlarged per projectile type.
         Rectangle _rectPlayer = Player.BoundingRectangle;
         // Slot index.
         int _i;

         // Enlarges the box per type.
         switch (_typeEnnemi)
            {
            // Robot shots: 25 pixels wider on each side and 30 taller upward only, since Y moves
            // up by as much as the height grows, so the bottom edge stays.
            case GAEN_TYPE.ROBOT :
               // Left edge out 25.
               _rectPlayer.X -= 25;
               // Right edge out 25.
               _rectPlayer.Width += 50;
               // Top edge up 30.
               _rectPlayer.Y -= 30;
               // Height grows 30.
               _rectPlayer.Height += 30;
               // Ends the robot case.
               break;

            // Cheese shots: 20 on each side and 15 upward.
            case GAEN_TYPE.MOUSE :
               // Left edge out 20.
               _rectPlayer.X -= 20;
               // Right edge out 20.
               _rectPlayer.Width += 40;
               // Top edge up 15.
               _rectPlayer.Y -= 15;
               // Height grows 15.
               _rectPlayer.Height += 15;
               // Ends the cheese case.
               break;
            }

         // Every particle slot up to the current maximum.
         for (_i = 0; _i < _gen.m_genBoulCurMax; _i ++)
            {
            // During invincibility no particle is checked or used up.
            if (Player.invicibleTimer > 0)
               {
               // Stops checking.
               return;
               }

            // Current particle.
            _boul = _gen.m_genBoul[_i];

            // Only live particles.
            if (!_boul.Ark_BoulIsFree())
               {
               // Si on touche.
               if (_boul.m_boulGph.m_gphX > _rectPlayer.Left && _boul.m_boulGph.m_gphX < _rectPlayer.Right && _boul.m_boulGph.m_gphY > _rectPlayer.Top && _boul.m_boulGph.m_gphY < _rectPlayer.Bottom)
                  {
                  // On blesse le chat.
                  OnPlayerHit(3);

                  // On tue la particule.
                  _boul.Ark_BoulEnd();
                  }
               }
            }
         }


      /// <summary>
      /// Events run when the player is hurt.
      /// </summary>
      private void OnPlayerHit(int _hitType)
      {
         // Invincibility cancels any hit.
         if (Player.invicibleTimer > 0) return;
         
         // The hit type sets the damage.
         switch(_hitType)
         {
            // Water.
            case 1 :
               // Six points of damage.
               Player.OnHit(6);
               // Ends type 1.
               break;

            // Down from falling.
            case 2 :
            // Type 3 is a projectile.
            case 3 :
               // One point of damage.
               Player.OnHit(1);
               // Ends types 2 and 3.
               break;
         }
      }

      /// <summary>
      /// Called when the player reaches the level's exit.
      /// </summary>
      private void OnExitReached()
         {
         // The cat's own end-of-level handling.
         Player.OnReachedExit();
          // Victory music.
          CLASS_SOUND.Ark_SndPlaySound("MUS_GAME_Win");

         // From the next frame on, Update takes the victory branch, which moves time into score,
         // and Draw shows the win banners.
         reachedExit = true;

         // Window reward.
         player.m_catState.m_sprite.m_sprZ = Z_TEXTBOX;
         // Overlay behind the cat, which was raised to depth 20.
         m_sprQuadNoir.m_sprZ = Z_QUAD_TEXTBOX;
         // Alpha 0 to start.
         m_sprQuadNoir.m_sprRGBA.A = 0;
         // Fades in to 180.
         m_sprQuadNoir.Ark_SprSetEffectFadeIn(10, 0, 180);
         // Fade on.
         m_sprQuadNoir.m_sprEftFadeOn = true;
         }

      /// <summary>
      /// Read : Switch all tiles.
      /// </summary>
      /// <param name="_typeTile">Type to switch.</param>
      private void OnSwitchTile (GATI_TYPE _typeTile)
         {
         // Every cell of the given type is swapped to its partner in one pass. Each cell is
         // visited once, so a cell swapped to the other type is not swapped back in the same call.
         for (int i = 0; i < Height; i ++)
            {
            // Columns.
            for (int j = 0; j < Width; j ++)
               {
               // Only the given type.
               if (tiles[j, i].m_type == _typeTile)
                  {
                  // Partner tile placed.
                  tiles[j, i] = tiles[j, i].m_otherTile;
                  }
               }
            }
         }

      /// <summary>
      /// Reset cat position.
      /// </summary>
      public void StartNewLife()
      {
         // start is the start cell, or the checkpoint when the level loaded at one.
         Player.Reset(start);
      }


      /// <summary>
      /// Draws everything in the level from background to foreground.
      /// </summary>
      public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
         {
         // Shared loop counter.
         short                _i;

         // Zoom and enigma modes draw only their own screen, not the platform.
         switch (m_state)
            {
            // Zoom mode.
            case GAME_LEVEL_STATE.ZOOM:
               // Draws the zoom map.
               map.Display();
               // Nothing else.
               return;

            // Enigma mode.
            case GAME_LEVEL_STATE.ENIGMA:
               // Draws the enigma.
               m_enigmaCurrent.Display();
               // Nothing else.
               return;
            }
         
         // All three backgrounds are drawn; the day and night layers scroll at half the camera's
         // speed.
         for (_i = 0; _i < this.m_sprBackgrounds.Length; _i ++)
            {
            // The gradient layer stays fixed.
            if (_i != 0)
               {
               // Horizontal parallax at half speed.
               m_sprBackgrounds[_i].m_sprX = -GAME_Camera.m_camera.Translation.X / 2;
               // When the camera's Y translation equals view height minus map height, the term is
               // zero and the layer sits at its saved Y. Every pixel of camera movement moves it
               // half a pixel.
               m_sprBackgrounds[_i].m_sprY = -((Height * GAME_Tile.GATI_SIZE.Y - CLASS_SCREEN.VIEW_HEIGHT + GAME_Camera.m_camera.Translation.Y) / 2 )+ m_sprBackgrounds[_i].m_sprYOld;
               }

            // Queued for depth sorting.
            m_sprBackgrounds[_i].Ark_SprDisplayToZSort();
            }

         // Draw the tiles.
         DrawTiles(spriteBatch);

         // Draw the player.
         Player.Draw(gameTime, spriteBatch, GAME_Camera.m_camera);

         // Draw enemies.
         foreach (GAME_Enemy _e in enemies)
            {
            _e.Display(GAME_Camera.m_camera);
            }

         switch (m_state)
            {
            case GAME_LEVEL_STATE.PLATFORM:
            case GAME_LEVEL_STATE.SIGN:
               // Each energy icon uses two points: frame 0 for two or more, 1 for one, 2 for none.
               // Energy 5 gives frames 0, 0, 1; energy 2 gives 0, 2, 2.
               short _energy = this.player.m_catEnergy;

               // One icon per slot.
               for (short _j = 0; _j < IT_ENERGY_NB; _j ++)
                  {
                  // Two or more left.
                  if (_energy >= 2)
                     {
                     // Frame 0.
                     m_sprItEnergy[_j].m_sprFrmCur = 0;
                     }
                  else if (_energy == 1)
                     {
                     // Frame 1.
                     m_sprItEnergy[_j].m_sprFrmCur = 1;
                     }
                  else
                     {
                     // Frame 2.
                     m_sprItEnergy[_j].m_sprFrmCur = 2;
                     }

                  // Queued for drawing.
                  m_sprItEnergy[_j].Ark_SprDisplayToZSort();

                  // Two points used per icon.
                  _energy -= 2;
                  }

               if (this.m_activateItLoupe)
                  {
                  // Loupe icon.
                  m_sprItLoupe.Ark_SprDisplayToZSort();
                  }

               if (this.m_activateItJauge)
                  {
                  // A gauge of 5 is full.
                  if (this.player.m_catMaouJauge == 5)
                     {
                     // Frame 0 means the full loop has not started yet.
                     if (m_sprItJauge.m_sprFrmCur == 0)
                        {
                        // Full gauge loops frames 1 to 2.
                        m_sprItJauge.m_sprFrmStart = 1;
                        // Last frame of the loop.
                        m_sprItJauge.m_sprFrmStop = 2;
                        // Loops back to frame 1.
                        m_sprItJauge.m_sprFrmLoop = m_sprItJauge.m_sprFrmStart;
                        // Autoplay on.
                        m_sprItJauge.m_sprFlg |= FLG_GPH.AUTOPLAY;
                        // Full bar width: 5 × 175 / 5 = 175 pixels.
                        m_sprItJaugeRemplissage[1].m_sprFrmWidth = this.player.m_catMaouJauge * 175 / 5;
                        }

                     // Full bar.
                     m_sprItJaugeRemplissage[1].Ark_SprDisplayToZSort();
                     }
                  else
                     {
                     // Idle frame.
                     m_sprItJauge.m_sprFrmCur = 0;
                     // Autoplay off.
                     m_sprItJauge.Ark_SprResetFlg(FLG_GPH.AUTOPLAY);
                     // Bar width scales to 183 pixels at 5. Example: 3 gives 549 / 5 = 109 with
                     // integer division.
                     m_sprItJaugeRemplissage[0].m_sprFrmWidth = this.player.m_catMaouJauge * 183 / 5;
                     // Filling bar.
                     m_sprItJaugeRemplissage[0].Ark_SprDisplayToZSort();
                     }

                  // No glow at 0.
                  if (this.player.m_catMaouJauge > 0)
                     {
                     // Glow frame is the gauge value minus 1.
                     m_sprItJaugeGlow.m_sprFrmCur = this.player.m_catMaouJauge - 1;
                     // Glow strip.
                     m_sprItJaugeGlow.Ark_SprDisplayToZSort();
                     }

                  // Gauge frame.
                  m_sprItJauge.Ark_SprDisplayToZSort();
                  }

               // Treasure icons need this level's save row, so level 0 never reaches here.
               if (this.m_activateItTresors)
                  {
                  // One icon per slot.
                  for (_i = 0; _i < m_sprItTresor.Length; _i ++)
                     {
                     // Found treasures show frame 0, missing ones frame 1.
                     if (CLASS_SAVE.m_saveData.m_savTresors[m_levelIndex - 1][_i])
                        {
                        // Found.
                        m_sprItTresor[_i].m_sprFrmCur = 0;
                        }
                     else
                        {
                        // Not found.
                        m_sprItTresor[_i].m_sprFrmCur = 1;
                        }

                     // Queued for drawing.
                     m_sprItTresor[_i].Ark_SprDisplayToZSort();
                     }
                  }

               // Text box only in SIGN.
               if (m_state == GAME_LEVEL_STATE.SIGN)
                  {
                  // Panel.
                  m_sprTextBox.Ark_SprDisplayToZSort();
                  // Text.
                  m_fntTextBox.Ark_FntDisplayToZSort();
                  }

               // Victory banners; after death, the lose banners instead.
               if (this.ReachedExit)
                  {
                  // The second win banner starts bouncing once its fade start timer reaches 0.
                  if (m_sprItWin[1].m_sprEftFadeTimerStart == 0)
                     {
                     // Bounce on.
                     m_sprItWin[1].m_sprEftBounceOn = true;
                     }

                  // First banner.
                  m_sprItWin[0].Ark_SprDisplayToZSort();
                  // Second banner.
                  m_sprItWin[1].Ark_SprDisplayToZSort();
                  }
               else if (!this.player.IsAlive)
                  {
                  // First lose banner.
                  m_sprItLose[0].Ark_SprDisplayToZSort();
                  // Second lose banner.
                  m_sprItLose[1].Ark_SprDisplayToZSort();
                  }
               // Ends the platform and sign drawing.
               break;

            case GAME_LEVEL_STATE.SCAN:
               // Scan cursor.
               m_sprCursor.Ark_SprDisplayToZSort();

               // Scan substate.
               switch (this.m_stateScan)
                  {
                  // Free cursor.
                  case GAME_LEVEL_STATE_SCAN.SCAN :
                     // The A prompt fades in on the first frame something is selected and hides at
                     // once when nothing is.
                     if (m_tilSelected != null || this.m_catSelected || m_enmSelected != null)
                        {
                        // Fade-in starts only from fully transparent, so it runs once per
                        // selection.
                        if (!this.m_sprScanButtonA.m_sprEftFadeOn && this.m_sprScanButtonA.m_sprRGBA.A == 0)
                           {
                           // Fades the button in.
                           this.m_sprScanButtonA.Ark_SprSetEffectFadeIn(20, 0);
                           // Fades the label in.
                           this.m_sprScanAction.Ark_SprSetEffectFadeIn(20, 0);
                           // Fade on.
                           this.m_sprScanButtonA.m_sprEftFadeOn = true;
                           // Fade on.
                           this.m_sprScanAction.m_sprEftFadeOn = true;
                           }

                        // Button.
                        this.m_sprScanButtonA.Ark_SprDisplayToZSort();
                        // Label.
                        this.m_sprScanAction.Ark_SprDisplayToZSort();
                        }
                     else
                        {
                        // Hidden at once.
                        this.m_sprScanButtonA.m_sprRGBA.A = 0;
                        // Label hidden.
                        this.m_sprScanAction.m_sprRGBA.A = 0;
                        // No fade.
                        this.m_sprScanButtonA.m_sprEftFadeOn = false;
                        // No fade.
                        this.m_sprScanAction.m_sprEftFadeOn = false;
                        }

                     // Ends the free cursor case.
                     break;

                  // Zooming in.
                  case GAME_LEVEL_STATE_SCAN.ZOOM_IN :
                  // Zooming out.
                  case GAME_LEVEL_STATE_SCAN.ZOOM_OUT :
                     // The zoom blur does not animate while paused.
                     if (!this.m_pause)
                        {
                        // Animation.
                        this.m_sprZoomEffect.Ark_SprAnimPlay();
                        }

                     // Blur overlay.
                     this.m_sprZoomEffect.Ark_SprDisplayToZSort();
                     // Ends the zoom cases.
                     break;
                  }
               // Ends the scan drawing.
               break;
            }

         // Always submitted; its alpha decides whether anything shows.
         this.m_sprQuadNoir.Ark_SprDisplayToZSort();

         //////////
         // Light.
         //////////
         
         if (!m_activateItLumiere)
            {
            // The darkness is drawn only at camera scale 1, so it disappears during scan zooms.
            if (GAME_Camera.m_scale == 1f)
               {
               // Mask.
               m_sprMaskLumiere.Ark_SprDisplayToZSort();

               // The four quads.
               for (_i = 0; _i < m_sprMaskLumiereContour.Length; _i ++)
                  {
                  // Queued for drawing.
                  m_sprMaskLumiereContour[_i].Ark_SprDisplayToZSort();
                  }
               }
            }
         }

      /// <summary>
      /// Read : Draw tilemap contents.
      /// </summary>
      /// <param name="spriteBatch">Sprite batch.</param>
      private void DrawTiles(SpriteBatch spriteBatch)
         {
         // Sprite being placed.
         CLASS_SPR _sprite;

         // Tile animation pauses while sign or scan mode has stopped all autoplay.
         if (!CLASS_SPR.m_sprAnmAutoplayStopAll)
            {
            // Animated tiles.
            foreach (GAME_Tile _tile in GAME_Tile.m_listTilesToAnim)
               {
               // Animation.
               _tile.m_sprite.Ark_SprAnimPlay();
               }
            }

         // Tile effects pause under the global effect stop.
         if (!CLASS_SPR.m_sprEftStopAll)
            {
            // Tiles with effects.
            foreach (GAME_Tile _tile in GAME_Tile.m_listTilesToEffect)
               {
               // Runs the tile's effect.
               _tile.m_sprite.Ark_SprProcessEffect();
               }
            }

         // The selected tile runs its effect every frame, except for breakable tiles and sign
         // decos, so its bounce keeps moving even while effects are stopped.
         if (m_tilSelected != null)
            {
            // Depends on the tile type.
            switch (m_tilSelected.m_type)
               {
               // Breakable tiles are skipped.
               case GATI_TYPE.BREAKABLE :
               // Sign decos are skipped.
               case GATI_TYPE.SIGN_DECO_B :
                  // No extra update.
                  break;
                     
               default:
                  // Scale : Important !!!
                  m_tilSelected.m_sprite.Ark_SprProcessEffect();
                  // Ends the default case.
                  break;
               }
            }

         // World position of the screen's top-left corner.
         Vector2 _posZero = Vector2.Transform(Vector2.Zero, Matrix.Invert(GAME_Camera.m_camera));

         // Calculate the visible range of tiles.
         Rectangle _visibleArea = Rectangle.Empty;

         // World X of the view.
         _visibleArea.X = (int)(_posZero.X);
         // World Y of the view.
         _visibleArea.Y = (int)(_posZero.Y);
         // Screen width.
         _visibleArea.Width = CLASS_SCREEN.VIEW_WIDTH;
         // Screen height.
         _visibleArea.Height = CLASS_SCREEN.VIEW_HEIGHT;

         // Visible tile range with a one-cell margin, clamped to the map.
         int _firstColumn = (int)Math.Floor((float)_visibleArea.Left / GAME_Tile.GATI_SIZE.X) - 1;
         // Last column plus 1.
         int _lastColumn = (int)Math.Ceiling((float)_visibleArea.Right / GAME_Tile.GATI_SIZE.X) + 1;
         // First row minus 1.
         int _firstRow = (int)Math.Floor((float)_visibleArea.Top / GAME_Tile.GATI_SIZE.Y) - 1;
         // Last row plus 1.
         int _lastRow = (int)Math.Ceiling((float)_visibleArea.Bottom / GAME_Tile.GATI_SIZE.Y) + 1;

         // Kept inside the map.
         _firstColumn = MathHelper.Clamp(_firstColumn, 0, Width - 1);
         // Kept inside the map.
         _lastColumn = MathHelper.Clamp(_lastColumn, 0, Width - 1);
         // Kept inside the map.
         _firstRow = MathHelper.Clamp(_firstRow, 0, Height - 1);
         // Kept inside the map.
         _lastRow = MathHelper.Clamp(_lastRow, 0, Height - 1);

         // For each tile position
         for (int y = _firstRow; y <= _lastRow; ++y)
            {
            // Columns in range.
            for (int x = _firstColumn; x <= _lastColumn; ++x)
               {
               // If there is a visible tile in that position
               if (tiles[x, y].m_tileOn)
                  {
                  // Sprite
                  _sprite = tiles[x, y].m_sprite;

                  // Some tiles have no sprite.
                  if (_sprite != null)
                     {
                     // Draw it in screen space
                     _sprite.m_sprX = x * GAME_Tile.GATI_SIZE.X + tiles[x, y].m_localPosition.X + tiles[x, y].m_sprite.m_sprOriginX;
                     // Same for Y.
                     _sprite.m_sprY = y * GAME_Tile.GATI_SIZE.Y + tiles[x, y].m_localPosition.Y + tiles[x, y].m_sprite.m_sprOriginY;
                     // Queued for depth sorting.
                     _sprite.Ark_SprDisplayToZSort();
                     }

                  // Deco
                  if (tiles[x, y].m_decoTile != null)
                     {
                     // First deco level, drawn at the tile's cell and local offset without any
                     // origin.
                     _sprite = tiles[x, y].m_decoTile.m_sprite;
                     // Deco X.
                     _sprite.m_sprX = x * GAME_Tile.GATI_SIZE.X + tiles[x, y].m_localPosition.X;
                     // Deco Y.
                     _sprite.m_sprY = y * GAME_Tile.GATI_SIZE.Y + tiles[x, y].m_localPosition.Y;
                     // Queued for drawing.
                     _sprite.Ark_SprDisplayToZSort();

                     // Deco 2 ? 
                     if (tiles[x, y].m_decoTile.m_decoTile != null)
                        {
                        // Second deco level adds its own local offset, such as the sign's (44,
                        // -146).
                        _sprite = tiles[x, y].m_decoTile.m_decoTile.m_sprite;
                        // X with the extra offset.
                        _sprite.m_sprX = x * GAME_Tile.GATI_SIZE.X + tiles[x, y].m_localPosition.X + tiles[x, y].m_decoTile.m_decoTile.m_localPosition.X;
                        // Y with the extra offset.
                        _sprite.m_sprY = y * GAME_Tile.GATI_SIZE.Y + tiles[x, y].m_localPosition.Y + tiles[x, y].m_decoTile.m_decoTile.m_localPosition.Y;
                        // Queued for drawing.
                        _sprite.Ark_SprDisplayToZSort();
                        }
                     }
                  }
               }
            }
         }
      }
   }
