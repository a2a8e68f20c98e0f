/*
 * Plays levels through GAMEMain and Level. Each test reaches its level in one of two ways:
 * ToLevel0 goes through New Game, while ToLevel writes a bought save with the earlier levels
 * finished and picks the level under Continue. The cat is then moved with PutCat, or with
 * Player.Reset in pixels, and targets are solved through scan, zoom and enigma. Results are read
 * from public fields or, through Field, private ones. Positions are in pixels, taken as 88 per map
 * cell, as the divisions by 88 show. A cell's x + 44 is its centre column.
 */
using LowLevel;
using Scale.GAME;
using Scale.TITLE;
using Xunit;
using static Scale.Tests.GameDriver;

namespace Scale.Tests
{
    /// <summary>In a level, through GAMEMain and Level as the game joins them.</summary>
    [Collection("Game")]
    public class LevelTests
    {
        [Fact]
        public void SignOpensAndClosesAndSignRGivesTheMagnifier()
        {
            // Two signs are read in turn. The one at (4, 7) opens and closes without giving the
            // magnifier; the one at (9, 7) gives it only once B has closed it.
            Play(d => d.ToLevel0()
                .Do(() => Assert.False(d.Level.m_activateItLoupe))
                .PutCat(4, 7)
                .Press(Pad.B)
                .Until("sign open", () => d.Level.m_state == GAME_LEVEL_STATE.SIGN)
                .Press(Pad.B)
                .Until("sign closed", () => d.Level.m_state == GAME_LEVEL_STATE.PLATFORM)
                .Do(() => Assert.False(d.Level.m_activateItLoupe))
                .PutCat(9, 7)
                .Press(Pad.B)
                .Until("sign r open", () => d.Level.m_state == GAME_LEVEL_STATE.SIGN)
                .Press(Pad.B)
                .Until("magnifier given", () => d.Level.m_activateItLoupe));
        }

        [Fact]
        public void ExitSwitchThroughScanAndZoomOpensTheExitAndTheExitWins()
        {
            // The magnifier is switched on directly, so scan mode works without reading the sign.
            // Solving the switch enigma at (23, 5) opens the exit. Walking onto (27, 7) then
            // records level 0 in the save and loads level 1. The frame limit is twice the default
            // of 6000.
            Play(d => d.ToLevel0()
                .Do(() => { Assert.False(d.Level.m_exitOn); d.Level.m_activateItLoupe = true; })
                .PutCat(21, 7)
                .ScanZoomToEnigma(23, 5)
                .Press(Pad.A)
                .Until("exit on", () => d.Level.m_exitOn)
                .Until("back on the platform", () => d.Level.m_state == GAME_LEVEL_STATE.PLATFORM)
                .PutCat(27, 7)
                .Until("level 0 recorded", () => CLASS_SAVE.m_saveData.m_savLevels[0])
                .Until("level 1 running", () => d.LevelRunning(1)), frameLimit: 12000);
        }

        [Fact]
        public void BonusAndTreasureEnigmasGiveEnergyAndTreasures()
        {
            // Energy is set to 2 first, so the bonus enigma at (13, 6) shows up as a rise to 5.
            // Treasures 0 and 2 come from the enigmas at (15, 3) and (33, 3). The save starts with
            // no treasures, so the final check shows treasure 1 stays unfound.
            Play(d => d.ToLevel(1)
                .PutCat(12, 7)
                .Do(() => { d.Level.Player.m_catEnergy = d.Level.Player.m_catEnergyHeal = 2; })
                .ScanZoomToEnigma(13, 6)
                .Press(Pad.A)
                .Until("energy won", () => d.Level.Player.m_catEnergyHeal == 5)
                .Until("back on the platform", () => d.Level.m_state == GAME_LEVEL_STATE.PLATFORM)
                .Hold(Pad.Back, false)
                .PutCat(15, 7)
                .ScanZoomToEnigma(15, 3)
                .Press(Pad.A)
                .Until("treasure 0 found", () => CLASS_SAVE.m_saveData.m_savTresors[0][0])
                .Until("back on the platform", () => d.Level.m_state == GAME_LEVEL_STATE.PLATFORM)
                .Hold(Pad.Back, false)
                .PutCat(33, 7)
                .ScanZoomToEnigma(33, 3)
                .Press(Pad.A)
                .Until("treasure 2 found", () => CLASS_SAVE.m_saveData.m_savTresors[0][2])
                .Do(() => Assert.False(CLASS_SAVE.m_saveData.m_savTresors[0][1])), frameLimit: 20000);
        }

        [Fact]
        public void DeathReloadsTheLevelFromTheCheckpoint()
        {
            // Keeps the level object from before the death, so the reload can be told apart by
            // reference.
            Level first = null;
            Play(d => d.ToLevel(1)
                .PutCat(20, 7)
                .Until("checkpoint on", () => d.Level.m_checkpointOn)
                .Do(() =>
                {
                    first = d.Level;
                    // With one energy left, the fall is fatal.
                    d.Level.Player.m_catEnergy = 1;
                    // Below the map: the fall costs more energy than is left.
                    d.Level.Player.Reset(new Microsoft.Xna.Framework.Vector2(10 * 88, 10 * 88));
                })
                .Until("dead", () => !first.Player.IsAlive)
                .Until("level reloaded", () => d.Level != first && d.LevelRunning(1))
                .Do(() =>
                {
                    Assert.True(d.Level.m_checkpointOn);
                    // The reloaded level keeps its checkpoint, and the cat starts in column 20,
                    // the cell where it reached the checkpoint.
                    Assert.Equal(20, (int)(d.Level.Player.Position.X / 88));
                }), frameLimit: 12000);
        }

        [Fact]
        public void StompsFillTheGaugeAndAFullGaugeMeows()
        {
            // Kept outside the script so later steps can watch the same enemy.
            GAME_Enemy apple = null;
            Play(d => d.ToLevel(1)
                .Do(() =>
                {
                    // Takes the first apple in the enemy list and drops the cat three cells (264
                    // pixels) above it, so the fall lands on it. One stomp raises the gauge to 1.
                    // The gauge is then filled to CAT_MAOU_NB_ENEMIES, and LeftShoulder empties
                    // it.
                    apple = d.Enemies.Find(e => e.m_type == GAEN_TYPE.APPLE);
                    d.Level.Player.Reset(apple.Position - new Microsoft.Xna.Framework.Vector2(0, 3 * 88));
                })
                .Until("apple stomped", () => apple.m_dead)
                .Do(() => Assert.Equal(1, d.Level.Player.m_catMaouJauge))
                .PutCat(15, 7)
                .Do(() => d.Level.Player.m_catMaouJauge = Scale.GAME.GAME_Cat.CAT_MAOU_NB_ENEMIES)
                .Press(Pad.LeftShoulder)
                .Until("meow", () => d.Level.Player.m_catMaouJauge == 0));
        }

        [Fact]
        public void WaterCostsEnergyAndBringsTheCatBack()
        {
            // The cat drops into the centre of column 6 at (572, 528) and lands in water, which
            // the test expects to take it below 6 energy. It passes once the cat stands alive on a
            // column whose row-8 cell is not WATER.
            Play(d => d.ToLevel(1)
                .Do(() => d.Level.Player.Reset(new Microsoft.Xna.Framework.Vector2(6 * 88 + 44, 6 * 88)))
                .Until("energy lost", () => d.Level.Player.m_catEnergy < 6)
                .Until("back on safe ground", () => d.Level.Player.IsOnGround && d.Level.Player.IsAlive
                    && d.Level.GetTile((int)(d.Level.Player.Position.X / 88), 8).m_type != GATI_TYPE.WATER));
        }

        [Fact]
        public void SpringLaunchesTheCat()
        {
            float ground = 0;
            // PutCat(11, 7) first settles the cat beside the spring. It is then reset onto the
            // centre of cell (12, 7) at the floor line, and must rise more than 352 pixels above
            // that line. Y grows downwards, so going up makes Y smaller.
            Play(d => d.ToLevel(1)
                .Do(() => ground = d.Level.GetBounds(12, 7).Bottom)
                .PutCat(11, 7)
                .Do(() => d.Level.Player.Reset(new Microsoft.Xna.Framework.Vector2(12 * 88 + 44, ground)))
                .Until("launched four tiles up", () => d.Level.Player.Position.Y < ground - 4 * 88));
        }

        [Fact]
        public void LadderClimbsAndDownTakesTheCatBackAtOnce()
        {
            // Up is held until the cat is more than one cell above the ladder's floor. Up is then
            // released and Down pressed in the same frame. Five frames later the vertical velocity
            // must be positive, that is, downwards. The last step releases Down, so no button
            // stays held.
            Play(d => d.ToLevel0()
                .PutCat(16, 7)
                .Hold(Pad.Up, true)
                .Until("climbing", () => d.Level.Player.Position.Y < d.Level.GetBounds(16, 7).Bottom - 88)
                .Wait(10)
                .Hold((Pad.Up, false), (Pad.Down, true))
                .Wait(5)
                .Do(() => Assert.True(d.Level.Player.Velocity.Y > 0, "still climbing up after Down"))
                .Hold(Pad.Down, false));
        }

        [Fact]
        public void PauseAndQuitToTheTitle()
        {
            // Start pauses the level. After 30 frames, B leaves to the title screen.
            Play(d => d.ToLevel0()
                .Press(Pad.Start)
                .Until("paused", () => d.Level.m_pause)
                .Wait(30)
                .Press(Pad.B)
                .Until("title", () => d.Screen<TITLEMain>() != null));
        }
    
        [Fact]
        public void RockheadCodeOpensTheCaveAndTheLightTriggersAndEnigmaLight()
        {
            // The rockhead's code is read from the enigma's m_param, and each figure is stepped
            // with Up until it shows its digit. For a code of 37, Up is pressed until the first
            // figure reads 3; Right then moves to the second, which is stepped to 7. The cave part
            // then crosses the trigger between columns 11 and 14 three times and checks the light
            // flag after each crossing. Last, the light enigma at (36, 6) must clear the mask's
            // alpha.
            Play(d => d.ToLevel(2)
                .PutCat(23, 8)
                .ScanZoomToEnigma(25, 7)
                // The code is the one the enigma shows from the cat's energy.
                .PressUntil(Pad.Up, "tens", () => Figure(d, 0) == Code(d) / 10)
                .Press(Pad.Right)
                .PressUntil(Pad.Up, "units", () => Figure(d, 1) == Code(d) % 10)
                .Press(Pad.A)
                .Until("rockhead dead", () => d.Enemies.Exists(e => e is GAME_Enemy_Rockhead && e.m_dead))
                .Until("back on the platform", () => d.Level.m_state == GAME_LEVEL_STATE.PLATFORM)
                .Hold(Pad.Back, false)
                // Walking through a light trigger one way darkens the cave, the other way lights it.
                .PutCat(10, 8)
                .Hold(Pad.Right, true)
                .Until("past the trigger", () => d.Level.Player.Position.X > 14 * 88)
                .Hold(Pad.Right, false)
                .Until("dark", () => !d.Level.m_activateItLumiere)
                .Hold(Pad.Left, true)
                .Until("back past the trigger", () => d.Level.Player.Position.X < 11 * 88)
                .Hold(Pad.Left, false)
                .Until("light again", () => d.Level.m_activateItLumiere)
                .Hold(Pad.Right, true)
                .Until("dark again", () => d.Level.Player.Position.X > 14 * 88 && !d.Level.m_activateItLumiere)
                .Hold(Pad.Right, false)
                .PutCat(35, 8)
                .ScanZoomToEnigma(36, 6)
                .Press(Pad.A)
                .Until("light enigma lit", () => ((CLASS_SPR)Field(d.Level, "m_sprMaskLumiere")).m_sprRGBA.A == 0), frameLimit: 20000);
        }

        /// <summary>
        /// The number the current enigma was built with, read through reflection.
        /// </summary>
        private static int Code(GameDriver d) { return (int)Field(Field(d.Level, "m_enigmaCurrent"), "m_param"); }

        /// <summary>
        /// The frame shown by figure sprite i, which the code test compares with a digit.
        /// </summary>
        private static int Figure(GameDriver d, int i) { return ((CLASS_SPR[])Field(Field(d.Level, "m_enigmaCurrent"), "m_sprNbFiguresTab"))[i].m_sprFrmCur; }

        [Fact]
        public void ToxinCureAndTreeCut()
        {
            // Standing at (7, 8) poisons the cat. The scan cursor is then set 60 pixels above the
            // cat's position, which is its bottom centre, so the cat itself is the selected
            // target. Its enigma clears isToxic. The tree enigma at (31, 8) is solved from (33,
            // 8), and A is pressed until that cell becomes CUT_ON.
            Play(d => d.ToLevel(3)
                .PutCat(7, 8)
                .Until("poisoned", () => d.Level.Player.isToxic != 0)
                .Hold(Pad.Back, true)
                .Until("scan mode", () => d.Level.m_state == GAME_LEVEL_STATE.SCAN)
                .Do(() => d.SetCursor(d.Level.Player.Position - new Microsoft.Xna.Framework.Vector2(0, 60)))
                .ZoomThroughSelection()
                .Press(Pad.A)
                .Until("cured", () => d.Level.Player.isToxic == 0)
                .Until("back on the platform", () => d.Level.m_state == GAME_LEVEL_STATE.PLATFORM)
                .Hold(Pad.Back, false)
                .PutCat(33, 8)
                .ScanZoomToEnigma(31, 8)
                .PressUntil(Pad.A, "tree cut", () => d.Level.GetTile(31, 8).m_type == GATI_TYPE.CUT_ON)
                .Do(() =>
                {
                    // Once the cut is made, the five cells from 26 to 30 of row 8 must all be
                    // WOOD_FULL_DOWN.
                    for (int x = 26; x <= 30; x++)
                        Assert.Equal(GATI_TYPE.WOOD_FULL_DOWN, d.Level.GetTile(x, 8).m_type);
                    // The cell three rows above the cut tile must be WOOD_EMPTY.
                    Assert.Equal(GATI_TYPE.WOOD_EMPTY, d.Level.GetTile(31, 5).m_type);
                }), frameLimit: 20000);
        }

        [Fact]
        public void FreezingTheWeatherMachineTurnsWaterToIce()
        {
            // Cell (20, 9) is checked as WATER first. Solving the enigma at (33, 5) sets
            // m_frozenOn and turns that cell into ICE.
            Play(d => d.ToLevel(4)
                .Do(() => Assert.Equal(GATI_TYPE.WATER, d.Level.GetTile(20, 9).m_type))
                .PutCat(30, 8)
                .ScanZoomToEnigma(33, 5)
                .Press(Pad.A)
                .Until("frozen", () => d.Level.m_frozenOn)
                .Do(() => Assert.Equal(GATI_TYPE.ICE, d.Level.GetTile(20, 9).m_type)), frameLimit: 12000);
        }

        [Fact]
        public void RevealSignEnigmaShowsTheSign()
        {
            // Solving the enigma at (27, 8) replaces that cell's tile with a GAME_Tile_Sign.
            Play(d => d.ToLevel(5)
                .PutCat(25, 8)
                .ScanZoomToEnigma(27, 8)
                .Press(Pad.A)
                .Until("sign shown", () => d.Level.GetTile(27, 8) is GAME_Tile_Sign), frameLimit: 12000);
        }

        [Fact]
        public void ButtonCombinationBeatsTheBulldog()
        {
            // The cat is dropped onto column 27 from row 5. The bulldog is counted as hit once an
            // enigma enemy's m_enigma is no longer -1. The combination is Up, Down, Left and then
            // Right; Right is pressed together with A in the same frame.
            Play(d => d.ToLevel(6)
                // Stomped, the bulldog shows its enigma for a while.
                .Do(() => d.Level.Player.Reset(new Microsoft.Xna.Framework.Vector2(27 * 88 + 44, 5 * 88)))
                .Until("bulldog hit", () => d.Enemies.Exists(e => e is GAME_Enemy_Enigma && e.m_enigma != -1))
                .ScanZoomToEnigma(27, 8)
                .Press(Pad.Up).Press(Pad.Down).Press(Pad.Left)
                // The last button of the combination, and another in the same frame.
                .Hold((Pad.Right, true), (Pad.A, true)).Wait(3).Hold((Pad.Right, false), (Pad.A, false))
                .Until("bulldog beaten", () => d.Enemies.Exists(e => e is GAME_Enemy_Enigma && e.m_dead)), frameLimit: 12000);
        }

        [Fact]
        public void FinishingTheLastLevelPlaysTheOutroThenTheEndingTheTreasuresEarn()
        {
            // Reaching (36, 8) in the last level records level 6 and opens the outro. A then leads
            // to the ending, which is END1 when no treasure is in the save. After 60 frames, A
            // leads back to the title.
            Play(d => d.ToLevel(6)
                .PutCat(36, 8)
                .Until("outro", () => d.Screen<Scale.OUTRO.OUTROMain>() != null)
                .Do(() => Assert.True(CLASS_SAVE.m_saveData.m_savLevels[6]))
                .PressUntil(Pad.A, "ending", () => d.Screen<Scale.END.ENDMain>() != null)
                .Do(() => Assert.Equal(Scale.END.END_STATE.END1, Field(d.Screen<Scale.END.ENDMain>(), "m_state")))
                .Wait(60)
                .PressUntil(Pad.A, "title", () => d.Screen<TITLEMain>() != null), frameLimit: 12000);
        }

        [Fact]
        public void AllEighteenTreasuresEarnTheSecondEnding()
        {
            // The same finish with every treasure already in the save gives END2 instead.
            Play(d => d.ToLevel(6, allTreasures: true)
                .PutCat(36, 8)
                .PressUntil(Pad.A, "ending", () => d.Screen<Scale.END.ENDMain>() != null)
                .Do(() => Assert.Equal(Scale.END.END_STATE.END2, Field(d.Screen<Scale.END.ENDMain>(), "m_state"))), frameLimit: 12000);
        }
    }
}
