/*
 * Points XDG_DATA_HOME at a fresh temporary folder for each test, then drives CLASS_SAVE through
 * the title-screen load sequence. The tests check that a save is created, kept across reloads,
 * reset, replaced when unreadable, and flagged through m_reset when the path is a folder. Dispose
 * clears the variable and deletes the folder, so no test sees another test's files.
 */
using System;
using System.IO;
using LowLevel;
using Xunit;

namespace Scale.Tests
{
    /// <summary>
    /// CLASS_SAVE through the storage replacement, called as TITLEMain (Ark_SavInit, then
    /// Ark_SavLoad each frame) and GameScale (Ark_SavReset, Ark_SavSave) call it.
    /// </summary>
    [Collection("Game")]
    public class SaveTests : IDisposable
    {
        private readonly string m_dataHome;
        private readonly string m_saveFile;

        public SaveTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own GUID-named
            // folder.
            m_dataHome = Path.Combine(Path.GetTempPath(), "scale-save-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_dataHome);
            // This is the file the save code is expected to use under the data home, and the tests
            // check or block this exact path.
            m_saveFile = Path.Combine(m_dataHome, "Fendevia Series - 03 PIXEL!", "Not_Signed_In.sav");
            // m_saveData is static, so it is cleared here to keep data from an earlier test out of
            // this one.
            CLASS_GAMEPAD.Ark_GpadInit(null);
            CLASS_SAVE.m_saveData = null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Directory.Delete(m_dataHome, true);
        }

        private static void LoadAsTitle()
        {
            // Cleared again so that Ark_SavInit and Ark_SavLoad must rebuild the data from disk
            // instead of keeping the copy in memory.
            CLASS_SAVE.m_saveData = null;
            CLASS_SAVE.Ark_SavInit();
            CLASS_SAVE.Ark_SavLoad();
        }

        [Fact]
        public void CreatesLoadsSavesAndResets()
        {
            LoadAsTitle();
            Assert.True(CLASS_SAVE.m_initOk);
            Assert.False(CLASS_SAVE.m_reset);
            Assert.True(File.Exists(m_saveFile));
            // A first load with no file present writes a fresh save with every level cleared.
            Assert.DoesNotContain(true, CLASS_SAVE.m_saveData.m_savLevels);

            CLASS_SAVE.m_saveData.m_savLevels[0] = true;
            CLASS_SAVE.m_saveData.m_savTresors[5][2] = true;
            // Saving and then reloading from disk shows that both flags were written out.
            CLASS_SAVE.Ark_SavSave();
            LoadAsTitle();
            Assert.True(CLASS_SAVE.m_saveData.m_savLevels[0]);
            Assert.True(CLASS_SAVE.m_saveData.m_savTresors[5][2]);

            // A reset followed by a save must clear the same flags on disk, not only in memory.
            CLASS_SAVE.Ark_SavReset();
            CLASS_SAVE.Ark_SavSave();
            LoadAsTitle();
            Assert.False(CLASS_SAVE.m_saveData.m_savLevels[0]);
            Assert.False(CLASS_SAVE.m_saveData.m_savTresors[5][2]);
        }

        [Fact]
        public void UnreadableSaveIsReplacedByAFreshOne()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_saveFile));
            File.WriteAllText(m_saveFile, "not a save");
            LoadAsTitle();
            Assert.True(CLASS_SAVE.m_initOk);
            Assert.False(CLASS_SAVE.m_reset);
            Assert.DoesNotContain(true, CLASS_SAVE.m_saveData.m_savLevels);
        }

        [Fact]
        public void UnwritableSaveSetsReset()
        {
            // A folder where the file should be: it can be neither read nor created.
            Directory.CreateDirectory(m_saveFile);
            // The file can be neither read nor created, so no data is left and m_reset reports the
            // failure.
            LoadAsTitle();
            Assert.True(CLASS_SAVE.m_reset);
            Assert.False(CLASS_SAVE.m_initOk);
            Assert.Null(CLASS_SAVE.m_saveData);
        }
    }
}
