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
