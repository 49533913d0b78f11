// Small working replacement for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have:
// the one storage device is this machine's disk, and a container is a real folder of its name
// under the user's data folder, made when missing.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        public StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), titleName);
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
        }
    }
}
