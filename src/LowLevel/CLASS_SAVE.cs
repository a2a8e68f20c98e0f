/*
 * Keeps one player's progress, seven level flags and six groups of three treasure flags, in a
 * static CLASS_SAVEDATA stored as XML in a per-gamertag .sav file inside a storage container.
 * Ark_SavInit must run first to clear the status flags and take the player index from the gamepad.
 * Ark_SavLoad is then called repeatedly: it asks the Guide for a device asynchronously and, once
 * the callback has stored a connected one, loads or creates the file. Ark_SavSave writes
 * m_saveData to that device and Ark_SavReset clears it in memory. Disk errors are swallowed and
 * show up only as null results or silent returns.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

using System.IO;
using System.Xml.Serialization;

namespace LowLevel
{
    public class CLASS_SAVE
    {
        #region SAVE_DATA
        /// <summary>
        /// Public fields and a parameterless constructor let XmlSerializer write and rebuild this
        /// type as it stands.
        /// </summary>
        [Serializable]
        public class CLASS_SAVEDATA
        {
            public int m_savVersion;
            public bool[]   m_savLevels;
            public bool[][] m_savTresors;

            public CLASS_SAVEDATA()
            {

                m_savLevels = new bool[7];
                for (int i = 0; i < m_savLevels.Length; i++ )
                {
                    m_savLevels[i] = false;
                }

                m_savTresors = new bool[6][];
                for (int i = 0; i < m_savTresors.Length; i++)
                {
                    m_savTresors[i] = new bool[3];
                    for (int j = 0; j < m_savTresors[i].Length; j++)
                    {
                        m_savTresors[i][j] = false;
                    }
                }

                m_savVersion = 1;
            }

            /// <summary>
            /// Clears every flag in place without reallocating, so m_savVersion and the array
            /// lengths stay as they are, including lengths read back from a file.
            /// </summary>
            public void Reset()
            {
                for (int i = 0; i < m_savLevels.Length; i++)
                {
                    m_savLevels[i] = false;
                }

                for (int i = 0; i < m_savTresors.Length; i++)
                {
                    for (int j = 0; j < m_savTresors[i].Length; j++)
                    {
                        m_savTresors[i][j] = false;
                    }
                }
            }
        }
        #endregion
        
        private const string NOM = "Fendevia Series - 03 PIXEL!";
        public static CLASS_SAVEDATA m_saveData;
        /// <summary>
        /// Assigned by StorageDeviceSelectorCallback, or cleared when opening the selector throws;
        /// DoSaveGame, DoLoadGame and DoCreate each return early while it is null or disconnected.
        /// </summary>
        private static StorageDevice device;
        private static PlayerIndex playerIndex;
        /// <summary>
        /// Raised when no device was chosen or when the save could neither be read nor created;
        /// only Ark_SavInit lowers it.
        /// </summary>
        public static bool m_reset = false;
        public static bool m_initOk = false;
        /// <summary>
        /// Holds off a second selector request while one is pending; cleared on a throw, after a
        /// failed create and after a successful load.
        /// </summary>
        private static bool m_storageRequested = false;

        public static void Ark_SavInit()
        {
            m_reset = false;
            m_initOk = false;
            m_storageRequested = false;
            // The index taken here names the save file through NameFromPlayer, so it must be set
            // before Ark_SavLoad runs.
            playerIndex = CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex;
        }

        public static void Ark_SavLoad()
        {
            // The selector is requested only when the Guide is not already showing and no earlier
            // request is outstanding; a request that throws is forgotten so a later call can
            // retry.
            if (!Guide.IsVisible && m_storageRequested == false)
            {
                try
                {
                    m_storageRequested = true;
                    Guide.BeginShowStorageDeviceSelector(StorageDeviceSelectorCallback, null);
                }   
                catch
                {
                    m_storageRequested = false;
                    device = null;
                }
            }

            // Until the callback has stored a connected device this block is skipped; only the
            // first success fills m_saveData, because later calls find it non-null.
            if (device != null && device.IsConnected )
            {
                if ( m_saveData == null )
                {
                    m_saveData = DoLoadGame(device,playerIndex);
                    if (m_saveData == null) //Not Found, We Create
                    {
                        // A null read also covers an unreadable file, which DoCreate then
                        // overwrites with defaults before the second read.
                        DoCreate(device, playerIndex);
                        m_saveData = DoLoadGame(device, playerIndex);
                        if (m_saveData == null) //fail to create, so we keep classic saveData
                        {
                            // m_initOk stays false and m_saveData stays null, and clearing the
                            // request flag lets a later call ask for a device again.
                            m_storageRequested = false;
                            m_reset = true;
                            return;
                        }
                    }

                    m_initOk = true;
                    m_storageRequested = false;
                }
            }     
        }

        private static void StorageDeviceSelectorCallback(IAsyncResult result)
        {
            // Runs when the selector closes; a null or disconnected result leaves device null and
            // raises m_reset.
            if (result != null)
            {
                if (result.IsCompleted == true)
                {
                    device = Guide.EndShowStorageDeviceSelector(result);
                    if (device != null && device.IsConnected == false)
                        device = null;

                    if (device == null)
                        m_reset = true;
                }
            }
        }

        public static void Ark_SavReset()
        {
            // Requires a loaded m_saveData; it changes memory only, so Ark_SavSave must follow for
            // the cleared flags to reach disk.
            m_saveData.Reset();
        }

        public static void Ark_SavSave()
        {
            // Does nothing without a connected device, so progress then stays in memory only.
            DoSaveGame(device,m_saveData,playerIndex);  
        }

        #region USEFUL_STUFF
        public static string NameFromPlayer(PlayerIndex player)
        {
            // Each signed-in gamer gets a file named after their gamertag, and players who are not
            // signed in all share Not_Signed_In.sav.
            string gamerTag = "Not_Signed_In";
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == player)
                {
                    gamerTag = gamer.Gamertag;
                    break;
                }
            }
            return gamerTag;
        }

        public static void DoSaveGame(StorageDevice device, CLASS_SAVEDATA data, PlayerIndex idx)
        {
            if (device == null || device.IsConnected == false)
                return;

            StorageContainer Store = null;
            FileStream stream = null;
            try
            {
                Store = device.OpenContainer(NOM);

                string filename = Path.Combine(Store.Path, NameFromPlayer(idx) + ".sav");

                stream = File.Open(filename, FileMode.Create);

                XmlSerializer serial = new XmlSerializer(typeof(CLASS_SAVEDATA));
                serial.Serialize(stream, data);
                stream.Close();

                Store.Dispose();
            }
            catch
            {
                // A failed write still closes the file and the container.
                if (stream != null)
                    stream.Close();
                if (Store != null && !Store.IsDisposed)
                    Store.Dispose();
            }
        }

        public static CLASS_SAVEDATA DoLoadGame(StorageDevice device, PlayerIndex idx)
        {
            if (device == null || device.IsConnected == false)
                return null;

            CLASS_SAVEDATA saveData;
            StorageContainer Store = null;
            FileStream stream = null;
            try
            {
                Store = device.OpenContainer(NOM);
                string filename = Path.Combine(Store.Path, NameFromPlayer(idx) + ".sav");

                // A missing file returns null without an exception, and Ark_SavLoad takes that as
                // the cue to create one.
                if (File.Exists(filename) == false)
                {
                    if ( Store.IsDisposed == false )
                        Store.Dispose();
                    return null;
                }

                stream = File.Open(filename, FileMode.Open, FileAccess.Read);

                XmlSerializer serial = new XmlSerializer(typeof(CLASS_SAVEDATA));

                saveData = (CLASS_SAVEDATA)serial.Deserialize(stream);

                stream.Close();
                Store.Dispose();
            }
            catch
            {
                // A failed read still closes the file and the container.
                if (stream != null)
                    stream.Close();
                if (Store != null && !Store.IsDisposed)
                    Store.Dispose();
                // Any read or deserialize error, such as malformed XML, yields the same null as a
                // missing file.
                saveData = null;
            }
            return saveData;
        }

        /// <summary>
        /// Writes a default save only if no readable file exists yet: a missing or unreadable one is
        /// replaced. The container is disposed first, because DoSaveGame opens its own.
        /// </summary>
        public static void DoCreate(StorageDevice device, PlayerIndex idx)
        {
            if (device==null || device.IsConnected == false )
                return;

            try
            {
                StorageContainer Store = device.OpenContainer(NOM);
                string filename = Path.Combine(Store.Path, NameFromPlayer(idx) + ".sav");

                // File.Exists short-circuits, so DoLoadGame is tried only on a file that exists;
                // failing either check leads to a rewrite.
                if ( File.Exists(filename) == false || DoLoadGame(device, idx) == null)
                {
                    FileStream stream = File.Create(filename);
                    stream.Close();

                    CLASS_SAVEDATA saveData = new CLASS_SAVEDATA();

                    Store.Dispose();

                    DoSaveGame(device,saveData,idx);
                }
                else
                {
                    if ( !Store.IsDisposed )
                        Store.Dispose();
                }
            }
            catch
            {
                // Any exception abandons creation, and Ark_SavLoad learns of it only through the
                // read that follows.
                return;
            }
        }
        #endregion
    }

    
}
