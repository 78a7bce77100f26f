/*
 * Keeps a per-console Guid and update pool in a JSON file on device storage. GenerateInfo asks
 * DoesInfoExist, which reads the file only while no Guid is held. If none comes back, it makes a
 * new Guid in the Production pool and writes it. SetUpdatePool rewrites the file with the held
 * Guid and the new pool. Load and save errors are logged, not thrown.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Files;
using fenreVio.Logger;
using Newtonsoft.Json;
using PCLStorage;

namespace Shire.Core.BuiltIn.UpdateCheck
{
    /// <summary>
    /// Package identifier strings, plus one value used when a package is not installed.
    /// </summary>
    public static class AppFqn
    {
        public static string Eru = "com.fenrevio.eru";
        public static string Launcher = "com.fenrevio.launcher";
        public static string Standalone = "com.fenrevio.standalone";
        public static string Webview = "com.android.webview";
        public static string NotInstalled = "package-not-installed";
    }
    
    /// <summary>
    /// Stored as JSON in the info file; a default instance holds the default Guid, which
    /// DoesInfoExist treats as nothing held.
    /// </summary>
    public struct UpdateInfo
    {
        public Guid Guid { get; set; }
        public UpdatePool Pool { get; set; }
    };

    public class ConsoleUpdateInfo : IConsoleUpdateInfo
    {
        private const string InfoFile = ".ConsoleUpdateId";
        private const string InfoFolderLocation = "/sdcard/";
        private string InfoFileLocation => $"{InfoFolderLocation}{InfoFile}";
        
        private readonly IFileSystem fileSystem;
        public UpdateInfo UpdateInfo { get; private set; }

        public ConsoleUpdateInfo(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public async Task GenerateInfo()
        {
            var result = await DoesInfoExist();
            if (!result)
            {
                this.UpdateInfo = new UpdateInfo {Guid = Guid.NewGuid(), Pool = UpdatePool.Production};
                await SaveInfo();
            }
        }

        public async Task<bool> LoadInfo()
        {
            try
            {
                var file = await fileSystem.LocalStorage.GetFileAsync(InfoFileLocation);
                // A null file leaves UpdateInfo as it was yet still returns true; only a thrown
                // error returns false.
                if (file != null)
                {
                    this.UpdateInfo = JsonConvert.DeserializeObject<UpdateInfo>(await file.ReadAllTextAsync());
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Error("UpdateInfo", $"Error loading Update Info: {e.Message}");
            }

            return false;
        }
        
        public async Task SetUpdatePool(UpdatePool pool)
        {
            // Keeps the held Guid, which is still the default one if nothing was loaded or
            // generated first.
            this.UpdateInfo = new UpdateInfo {Guid = this.UpdateInfo.Guid, Pool = pool};
            await SaveInfo();
        }
        
        private async Task SaveInfo()
        {
            try
            {
                var guidInfoText = JsonConvert.SerializeObject(this.UpdateInfo);
                // ReplaceExisting overwrites the earlier file; a failure here is only logged, so
                // callers can't tell the write failed.
                var file = await fileSystem.LocalStorage.CreateFileAsync(InfoFileLocation, CreationCollisionOption.ReplaceExisting);
                await file.WriteAllTextAsync(guidInfoText);
            }
            catch (Exception e)
            {
                Log.Error("UpdateInfo", $"Error saving Update Info: {e.Message}");
            }
        }
        
        private async Task<bool> DoesInfoExist()
        {
            // The result of LoadInfo is not checked: a failed or empty load leaves the default
            // Guid, so GenerateInfo makes a new one.
            if (this.UpdateInfo.Guid == Guid.Empty)
            {
                await LoadInfo();
                return this.UpdateInfo.Guid != Guid.Empty;
            }

            return true;
        }
    }
}
