// Stand-in for Microsoft.Xna.Framework.Storage, the storage devices of XNA 3.1, which MonoGame
// does not have. The one device is a folder, SavedGames, in the user's local application data;
// tests point Root at a temporary folder and can disconnect the device.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal static string Root = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames");

        /// <summary>
        /// True until a test disconnects the device.
        /// </summary>
        public bool IsConnected { get; internal set; } = true;

        /// <summary>
        /// The container is the title's folder, created if it is missing.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(Root, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// A folder holds no handle, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
