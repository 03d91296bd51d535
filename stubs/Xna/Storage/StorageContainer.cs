// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage.StorageContainer: a folder opened by StorageDevice.
namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>An opened save folder.</summary>
    public class StorageContainer
    {
        /// <summary>Full path of the folder (it exists).</summary>
        public string Path { get; private set; }

        /// <summary>The device the container was opened on.</summary>
        public StorageDevice StorageDevice { get; private set; }

        internal StorageContainer(StorageDevice device, string path)
        {
            StorageDevice = device;
            Path = path;
        }
    }
}
