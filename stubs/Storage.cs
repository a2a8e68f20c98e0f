// Replacement for Microsoft.Xna.Framework.Storage, which MonoGame does not have: a container is a
// real folder of that name under the user's data folder; TitleLocation is the game's own folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        public static string TitleLocation { get { return AppContext.BaseDirectory; } }

        public string Path { get; private set; }
        public bool IsDisposed { get; private set; }

        internal StorageContainer(string titleName)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Path = System.IO.Path.Combine(root, titleName);
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
