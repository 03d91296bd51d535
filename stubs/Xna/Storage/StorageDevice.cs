// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage.StorageDevice: a per-user folder on this machine.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>The local disk as a storage device.</summary>
    public class StorageDevice
    {
        /// <summary>The disk is always there.</summary>
        public bool IsConnected
        {
            get { return true; }
        }

        internal StorageDevice()
        {
        }

        /// <summary>
        /// Opens (and creates) the container folder: $JUMPNBOUNCE_SAVE_DIR when set, otherwise
        /// $XDG_DATA_HOME (default ~/.local/share) plus the name, its backslashes as folders.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = Environment.GetEnvironmentVariable("JUMPNBOUNCE_SAVE_DIR");
            if (string.IsNullOrEmpty(path))
            {
                string root = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                path = root;
                foreach (string part in titleName.Split('\\', '/'))
                    if (part.Length > 0)
                        path = Path.Combine(path, part);
            }
            Directory.CreateDirectory(path);
            return new StorageContainer(this, path);
        }
    }
}
