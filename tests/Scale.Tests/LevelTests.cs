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
            Play(d => d.ToLevel1()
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
            Level first = null;
            Play(d => d.ToLevel1()
                .PutCat(20, 7)
                .Until("checkpoint on", () => d.Level.m_checkpointOn)
                .Do(() =>
                {
                    first = d.Level;
                    d.Level.Player.m_catEnergy = 1;
                    // Below the map: the fall costs more energy than is left.
                    d.Level.Player.Reset(new Microsoft.Xna.Framework.Vector2(10 * 88, 10 * 88));
                })
                .Until("dead", () => !first.Player.IsAlive)
                .Until("level reloaded", () => d.Level != first && d.LevelRunning(1))
                .Do(() =>
                {
                    Assert.True(d.Level.m_checkpointOn);
                    Assert.Equal(20, (int)(d.Level.Player.Position.X / 88));
                }), frameLimit: 12000);
        }

        [Fact]
        public void SpringLaunchesTheCat()
        {
            float ground = 0;
            Play(d => d.ToLevel1()
                .Do(() => ground = d.Level.GetBounds(12, 7).Bottom)
                .PutCat(11, 7)
                .Do(() => d.Level.Player.Reset(new Microsoft.Xna.Framework.Vector2(12 * 88 + 44, ground)))
                .Until("launched four tiles up", () => d.Level.Player.Position.Y < ground - 4 * 88));
        }

        [Fact]
        public void PauseAndQuitToTheTitle()
        {
            Play(d => d.ToLevel0()
                .Press(Pad.Start)
                .Until("paused", () => d.Level.m_pause)
                .Wait(30)
                .Press(Pad.B)
                .Until("title", () => d.Screen<TITLEMain>() != null));
        }
    }
}
