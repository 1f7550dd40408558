// Stand-in for XNA's storage (Microsoft.Xna.Framework.Storage), which MonoGame does not have.
// There is no selector: the one device is a folder of the user's, under LocalApplicationData, and
// a container is a sub-folder of it.
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string folder;

        StorageDevice(string folder)
        {
            this.folder = folder;
        }

        public bool IsConnected
        {
            get
            {
                // Reading IsConnected creates the folder and gives false only if that throws,
                // unlike XNA's property, which only reports whether the device is there.
                try { Directory.CreateDirectory(folder); return true; }
                catch { return false; }
            }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Homeless");
            return new GuideResult(callback, state).Complete(new StorageDevice(folder));
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            DirectoryInfo container = Directory.CreateDirectory(Path.Combine(folder, displayName));
            // The callback runs inside this call, before it returns, unlike XNA's asynchronous
            // open.
            return new GuideResult(callback, state).Complete(new StorageContainer(container.FullName));
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((GuideResult)result).Value;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public void Dispose()
        {
        }
    }
}
