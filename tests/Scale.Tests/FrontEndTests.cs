/*
 * Plays the front end from program start, one GameDriver script per test. Each script is a chain
 * of steps checked once a frame; the steps press buttons of the virtual controller and wait on
 * screen components, or on the static save, guide and particle modules. Play runs each test in a
 * child process of its own with a fresh data folder, so no test starts with a save.
 */
using LowLevel;
using Microsoft.Xna.Framework.GamerServices;
using Scale.CREDITS;
using Scale.INTRO;
using Scale.TITLE;
using Xunit;
using static Scale.Tests.GameDriver;

namespace Scale.Tests
{
    /// <summary>The front end, played from the start of the program with the controller stand-in.</summary>
    [Collection("Game")]
    public class FrontEndTests
    {
        [Fact]
        public void BootsThroughTheLogosToTheTitleMenu()
        {
            // The data folder is new, so there is no progress to continue. Down from New Game (0)
            // therefore skips Continue (1) and lands on Credits (2), and Up goes straight back to
            // 0.
            Play(d => d.ToTitleMenu()
                .Until("menu on New Game", () => d.Screen<TITLEMain>().m_menuChoix == 0)
                .Press(Pad.Down)
                // Continue is hidden without progress: Down goes to Credits.
                .Until("cursor on Credits", () => d.Screen<TITLEMain>().m_menuChoix == 2)
                .Press(Pad.Up)
                .Until("cursor back on New Game", () => d.Screen<TITLEMain>().m_menuChoix == 0));
        }

        [Fact]
        public void NewGameShowsTheIntro()
        {
            // With no save, New Game starts with no level recorded as finished.
            Play(d => d.ToTitleMenu()
                .Press(Pad.A)
                .Until("intro", () => d.Screen<INTROMain>() != null)
                .Do(() => Assert.DoesNotContain(true, CLASS_SAVE.m_saveData.m_savLevels)));
        }

        [Fact]
        public void CreditsOpenAndBComesBack()
        {
            // Down then A picks Credits (2); B is pressed only after 40 frames on that screen.
            Play(d => d.ToTitleMenu()
                .Press(Pad.Down)
                .Press(Pad.A)
                .Until("credits", () => d.Screen<CREDITSMain>() != null)
                .Wait(40)
                .Press(Pad.B)
                .Until("title again", () => d.Screen<TITLEMain>() != null && d.Screen<CREDITSMain>() == null));
        }

        [Fact]
        public void PurchaseSellsNothingAndTheGameStaysATrial()
        {
            // Up from New Game wraps to Purchase (3). ShowMarketplace does nothing, so the menu
            // comes back to 0 and IsTrialMode stays true. Only ToLevel clears that flag.
            Play(d => d.ToTitleMenu()
                .Press(Pad.Up)
                .Until("cursor on Purchase", () => d.Screen<TITLEMain>().m_menuChoix == 3)
                .Press(Pad.A)
                .Until("back on the menu", () => d.Screen<TITLEMain>().m_menuChoix == 0)
                .Wait(10)
                .Do(() => Assert.True(Guide.IsTrialMode))
                .Press(Pad.Up)
                .Until("Purchase still offered", () => d.Screen<TITLEMain>().m_menuChoix == 3));
        }

        [Fact]
        public void BackOnTheTitleEndsTheProgram()
        {
            // This condition never holds, so the script cannot run out. With expectGameExit set,
            // Play fails if the driver ended the game, so the test passes only when Back makes the
            // game exit by itself.
            Play(d => d.ToTitleMenu()
                .Press(Pad.Back)
                .Until("the program ends", () => false), expectGameExit: true);
        }

        [Fact]
        public void ParticleFileFillsEveryGeneratorTheGameStarts()
        {
            int started = 0;
            // The first step passes on its first check, so the particle slots are checked on the
            // next frame, after the game has loaded its data.
            Play(d => d.Until("first frame", () => true)
                .Do(() =>
                {
                    foreach (PARTICULES slot in System.Enum.GetValues(typeof(PARTICULES)))
                        Assert.NotNull(CLASS_PARTICULE.m_partGenerator[(int)slot].m_genBoul);
                })
                // One-shot effects end by themselves and give their slots back: a start a frame
                // never runs out of the 100 generator slots.
                .Until("300 starts", () =>
                {
                    Assert.NotNull(CLASS_PARTICULE.Ark_PartStartGenerator((int)PARTICULES.POUF_ENNEMI));
                    // The step is checked once a frame, so one generator starts a frame. The
                    // counter is raised before the comparison, which stops the step after exactly
                    // 300 starts.
                    return ++started == 300;
                }));
        }
    }
}
