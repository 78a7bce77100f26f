/*
 * Keeps one GUID per device in a hidden file under /sdcard, creating and saving it on first
 * request. Loading and saving both catch and log every exception. A missing, unreadable or
 * malformed file therefore loads as Guid.Empty, which GenerateGuid and DoesGuidExist treat as
 * absent.
 */
using PCLStorage;
using System.Threading.Tasks;
using System;
using IO = System.IO;
using fenreVio.Logger;

namespace Shire.Core.ConsoleGuid
{
    public class ConsoleGuid : IConsoleGuid
    {
        const string GuidFile = ".ConsoleGuid";
        const string GuidFolderLocation = "/sdcard/";
        readonly IFileSystem fileSystem;

        string GuidFileLocation
        {
            get
            {
                return IO.Path.Combine(GuidFolderLocation, GuidFile);
            }
        }

        public ConsoleGuid(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// A failed save is only logged, so the new GUID is still returned, but the next call may
        /// generate a different one.
        /// </summary>
        public async Task<Guid> GenerateGuid()
        {
            Guid guid = await LoadGuid();
            if (guid == Guid.Empty) {
                guid = Guid.NewGuid();
                await SaveGuid(guid);
            }
            return guid;
        }

        public async Task<bool> DoesGuidExist()
        {
            return await LoadGuid() != Guid.Empty;
        }

        public async Task SaveGuid(Guid guid) 
        {
            try 
            {
                IFile guidFile = await fileSystem.LocalStorage.CreateFileAsync(GuidFileLocation, CreationCollisionOption.ReplaceExisting);
                // Format "D" writes 32 hex digits in hyphenated groups, the same form LoadGuid
                // requires through ParseExact.
                await guidFile.WriteAllTextAsync(guid.ToString("D"));
            }
            catch(Exception e)
            {
                Log.Error("DeviceAdmin", string.Format("Error saving Guid: {0}", e.Message));
            }
        }

        public async Task<Guid> LoadGuid()
        {
            try
            {
                IFile guidFile = await fileSystem.GetFileFromPathAsync(GuidFileLocation);
                if (guidFile != null)
                {
                    return Guid.ParseExact(await guidFile.ReadAllTextAsync(), "D");
                }
            }
            catch (Exception e)
            {
                Log.Error("DeviceAdmin", string.Format("Error loading Guid: {0}", e.Message));
            }

            return Guid.Empty;
        }
    }
}
