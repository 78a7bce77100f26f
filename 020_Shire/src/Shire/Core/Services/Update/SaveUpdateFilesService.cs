/*
 * Keeps firmware-update state in a subfolder of local storage: the firmware files, their version
 * text, the pair key of the current BLE update, and a newline-separated "key:number" list of
 * previously connected machines. The constructor starts creating the folder in the background, and
 * folderTcs completes once SaveFolder is set, so the methods that touch the folder await it first.
 * SaveUpdateDetails writes a whole update to disk, and GetCurrentUpdateFirmware rebuilds one from
 * those files through a resolved IFirmwareFactoryService, trying the BLE files before the USB one.
 * Two semaphores keep the machine list and version reads from overlapping with CleanUpSavedFiles
 * or with each other.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using IO = System.IO;
using fenreVio.Logger;
using MoreLinq;
using System.Runtime.CompilerServices;
using PCLStorage;
using Shire.Core.Services.Update.Firmware;
using Shire.Core.Services.Update;
using MvvmCross.Platform;

namespace Shire.Core.Services.Update
{
    public class SaveUpdateFilesService : ISaveUpdateFilesService
    {
        /// <summary>
        /// Combined under the base directory passed to the constructor, so every saved file lives
        /// in this one subfolder.
        /// </summary>
        const string SaveFolderName = ".wolfUpdating";
        const string VersionFileName = "version.txt";
        /// <summary>
        /// Holds one "pairKey:softwareNumber" line per machine; CleanUpCurrentUpdateFiles does not
        /// delete it, so the list outlives each update.
        /// </summary>
        const string PairKeySoftwareNumberFileName = "pairKeysSoftwareNumber.txt";
        const string PairKeyFileName = "currentUpdatePairKey.txt";

        /// <summary>
        /// A BLE update is saved as the .hex and .dat pair and a USB update as the single .cyacd
        /// file; GetCurrentUpdateFirmware checks which of these names exist to decide the kind of
        /// update on disk.
        /// </summary>
        public const string BleFirmwareFileName = "application.hex";
        public const string BleMetadataFileName = "application.dat";
        public const string UsbFirmwareFileName = "usbFirmwareFile.cyacd";

        /// <summary>
        /// Null until SetupFile completes; await folderTcs before using it.
        /// </summary>
        public IFolder SaveFolder { get; protected set; }

        /// <summary>
        /// pairKeySS is taken when the machine list is read or appended and during
        /// CleanUpSavedFiles; versionSS is taken when the version file is read and during
        /// CleanUpSavedFiles.
        /// </summary>
        readonly SemaphoreSlim pairKeySS = new SemaphoreSlim(1,1);
        readonly SemaphoreSlim versionSS = new SemaphoreSlim(1, 1);
        readonly TaskCompletionSource<bool> folderTcs;

        public SaveUpdateFilesService(string baseUrl)
        {
            folderTcs = new TaskCompletionSource<bool>();
            // Not awaited, so the constructor returns before the folder exists; folderTcs is how
            // later calls wait for it.
            Task.Run(() => SetupFile(baseUrl));
        }

        async Task SetupFile(string dir)
        {
            if (dir == null)
            {
                return;
            }

            // OpenIfExists reuses a folder that is already there, so files saved by an earlier
            // instance stay readable.
            SaveFolder = await FileSystem.Current.LocalStorage.CreateFolderAsync(
                IO.Path.Combine(dir, SaveFolderName),
                option: CreationCollisionOption.OpenIfExists);
            folderTcs.TrySetResult(true);
        }

        public async Task CleanUpSavedFiles()
        {
            try
            {
                await folderTcs.Task;
                // Both semaphores are held while deleting, so no machine-list or version read runs
                // against files that are being removed.
                await pairKeySS.WaitAsync();
                await versionSS.WaitAsync();
                var files = await SaveFolder.GetFilesAsync();
                // Every delete is awaited before the semaphores are released.
                await Task.WhenAll(files.Select(file => file.DeleteAsync()));
            }
            catch (Exception ex)
            {
                Log.Error("Updating", $"Error Cleaning Up All Saved Files {ex}");
                // The error is rethrown after logging; the finally block still releases both
                // semaphores.
                throw;
            }
            finally
            {
                pairKeySS.Release();
                versionSS.Release();
            }
        }

        public async Task<IFile> GetFileFromFolder(string path)
        {
            await folderTcs.Task;
            // OpenIfExists means a missing file is created empty rather than reported as absent.
            return await SaveFolder.CreateFileAsync(path,  CreationCollisionOption.OpenIfExists);
        }

        public async Task<List<Tuple<string, int>>> GetSetOfPreviouslyConnectedMachines()
        {
            var results = new List<Tuple<string, int>>();
            // ReadFile gives an empty string for a new file and null on error; both end in an
            // empty list below.
            var file = await ReadFile(PairKeySoftwareNumberFileName, pairKeySS);
            if (String.IsNullOrWhiteSpace(file))
            {
                return results;
            }
            // Example: "AB:12\nbad\n" splits into "AB:12" and "bad"; GetTupleFromLine turns them
            // into (AB, 12) and null, and the null is dropped.
            var lines = file.Split(new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
            results.AddRange(lines.Select(GetTupleFromLine).Where(lineTuple => (lineTuple != null)));
            return results;
        }

        public async Task SaveFile(string fileName, IFile file)
        {
            try
            {
                await folderTcs.Task;
                // A file already at its target path is left where it is.
                if (IO.Path.Combine(SaveFolder.Path,fileName).Equals(file.Path))
                {
                    return;
                }
                // Moves the caller's file into SaveFolder under the fixed name, replacing any
                // saved file with that name.
                await file.MoveAsync(IO.Path.Combine(SaveFolder.Path, fileName), NameCollisionOption.ReplaceExisting);
            }
            catch (Exception ex)
            {
                Log.Error("Updating", $"Error in saving file [{fileName}] to disk", ex);
                throw;
            }
        }

        public async Task SaveUpdateDetails(IFirmware firmware, string pairKey = null)
        {
            try
            {
                // The version is written first for both kinds of update.
                await SaveVersion(firmware.Version);
                // A blank pair key selects the USB layout, which saves only the firmware file and
                // no metadata.
                if(String.IsNullOrWhiteSpace(pairKey))
                {
                    await SaveFile(UsbFirmwareFileName, firmware.FirmwareFile);
                    return;
                }

                // SavePairKey logs and swallows its own errors, so a failed key write does not
                // stop the firmware files from being saved.
                await SavePairKey(pairKey);
                await SaveFile(BleFirmwareFileName, firmware.FirmwareFile);
                await SaveFile(BleMetadataFileName, firmware.MetadataFile);
            }
            catch(Exception ex)
            {
                Log.Error("Updating", "Problem in `SaveUpdateDetails`", ex);
                throw;
            }
        }

        public async Task<IVersion> GetCurrentUpdateVersion()
        {
            var versionFileString = await ReadFile(VersionFileName, versionSS);
            return UpdateVersion.Factory(versionFileString);
        }

        public async Task<IFirmware> GetCurrentUpdateFirmware()
        {
            // try to get ble firmware factory service
            IVersion version = null;
            try
            {
                version = await GetCurrentUpdateVersion();
                if (version == null)
                {
                    return null;
                }
                // Missing files are treated as null, because GetFileFromFolder would create them
                // empty, so the null check below skips the BLE path when they are absent.
                var firmware = await SaveFolder.CheckExistsAsync(BleFirmwareFileName) == ExistenceCheckResult.FileExists
                    ? await GetFileFromFolder(BleFirmwareFileName) : null;
                var metadata = await SaveFolder.CheckExistsAsync(BleMetadataFileName) == ExistenceCheckResult.FileExists
                    ? await GetFileFromFolder(BleMetadataFileName) : null;
                if (firmware != null && metadata != null)
                {
                    IFirmwareFactoryService factoryService;
                    // If no factory is registered, control falls through to the USB attempt below.
                    if (Mvx.TryResolve<IFirmwareFactoryService>(out factoryService))
                    {
                        return await factoryService.Create(version, firmware, metadata);
                    }
                }
            }
            catch
            {
                //continue
            }

            //try to get usb firmware factory service
            try
            {
                var firmware = await GetFileFromFolder(UsbFirmwareFileName);
                if (firmware != null)
                {
                    IFirmwareFactoryService usbFactoryService;
                    if (Mvx.TryResolve<IFirmwareFactoryService>(out usbFactoryService))
                    {
                        // version can still be null here if the BLE block threw before assigning
                        // it.
                        return await usbFactoryService.Create(version, firmware, metadata: null);
                    }
                }
            }
            catch
            {
                //continue
            }
            return null;
        }

        public async Task DeleteFileFromFolder(string fileName)
        {
            try
            {
                await folderTcs.Task;
                // A missing file is a no-op; errors are logged and not rethrown, so callers
                // deleting several files carry on past a failure.
                if (await SaveFolder.CheckExistsAsync(fileName) == ExistenceCheckResult.FileExists)
                {
                    var file = await SaveFolder.GetFileAsync(fileName);
                    await file.DeleteAsync();
                    Log.Trace("Updating", $"Deleted file [{fileName}]");
                }
            }
            catch (Exception ex)
            {
                Log.Error("Updating", $"Error deleting file [{fileName}] to disk", ex);
            }
        }

        public async Task CleanUpCurrentUpdateFiles()
        {
            // Deleted one by one; each call swallows its own errors. The machine list file is not
            // among these and is kept.
            await DeleteFileFromFolder(PairKeyFileName);
            await DeleteFileFromFolder(VersionFileName);
            await DeleteFileFromFolder(BleFirmwareFileName);
            await DeleteFileFromFolder(BleMetadataFileName);
            await DeleteFileFromFolder(UsbFirmwareFileName);
        }

        public async Task SavePairKeySoftwareNumber(string pairKey, int softwareNumber)
        {
            await folderTcs.Task;
            await pairKeySS.WaitAsync();
            try {
                // The semaphore is held across read and write so no other writer can interleave.
                var pairKeyFile = await SaveFolder.CreateFileAsync(
                    PairKeySoftwareNumberFileName,
                    CreationCollisionOption.OpenIfExists);
                var text = await pairKeyFile.ReadAllTextAsync();
                // Normalises whitespace-only content to empty before the duplicate check and
                // append.
                if(String.IsNullOrWhiteSpace(text))
                {
                    text = String.Empty;
                }

                //already exists
                if (ParseFileForPairKey(text, pairKey) != -1)
                {
                    return;
                }

                // Appends "pairKey:softwareNumber" plus a newline, the format GetTupleFromLine and
                // ParseFileForPairKey read back.
                text += string.Format("{0}:{1}\n",pairKey, softwareNumber);
                await pairKeyFile.WriteAllTextAsync(text);
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so the caller gets no sign that the entry
                // was not saved.
                Log.Error("Updating", "Error in `SavingPairKeySoftwareNumber`", ex);
            }
            finally
            {
                pairKeySS.Release();
            }
        }

        async Task SaveVersion(IVersion version)
        {
            try {
                await folderTcs.Task;
                // ReplaceExisting overwrites the previous version; this text is what
                // UpdateVersion.Factory later parses in GetCurrentUpdateVersion.
                await (await SaveFolder.CreateFileAsync(VersionFileName, CreationCollisionOption.ReplaceExisting)).WriteAllTextAsync(version.ToString());
            }
            catch (Exception ex)
            {
                Log.Error("Updating",$"Error Creating File [{VersionFileName}] in folder [{SaveFolder}]", ex);
                throw;
            }
        }

       
        /// <summary>
        /// "AB:12" gives (AB, 12); "AB:CD:12" has three parts and "AB:" one part after dropping
        /// empties, so both give null, as does a non-numeric number.
        /// </summary>
        protected Tuple<string, int> GetTupleFromLine(string line)
        {
            if(String.IsNullOrWhiteSpace(line))
            {
                return null;
            }
            var keyAndSoftwareNumber = line.Split(new []{':'},StringSplitOptions.RemoveEmptyEntries);
            if(keyAndSoftwareNumber.Length != 2)
            {
                return null;
            }
            int softwareNumber;
            if(int.TryParse(keyAndSoftwareNumber.LastOrDefault(), out softwareNumber))
            {
                return new Tuple<string, int>(keyAndSoftwareNumber[0], softwareNumber);
            }
            return null;
        }

        /// <summary>
        /// Waits for the folder, then the given semaphore, and reads the file; a missing file is
        /// created and reads as empty, and any error yields null.
        /// </summary>
        protected async Task<string> ReadFile(string fileName, SemaphoreSlim ss)
        {
            try {
                await folderTcs.Task;
                await ss.WaitAsync();
                var file = await SaveFolder.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists);
                return await file.ReadAllTextAsync();

            }
            catch (Exception ex)
            {
                Log.Error("Updating", "Error in `GetSavedSoftwareNumberForPairKey`", ex);
                return null;
            }
            finally {
                ss.Release();
            }
        }

        /// <summary>
        /// Returns the number stored for pairKey, or -1 when it is absent or either input is blank.
        /// Example: file "AB:7\nCD:9\n", key "cd" returns 9.
        /// </summary>
        protected int ParseFileForPairKey(string file, string pairKey)
        {
            if (String.IsNullOrWhiteSpace(pairKey) || String.IsNullOrWhiteSpace(file))
            {
                return -1;
            }
            var lines = file.Split(new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
            if(lines == null)
            {
                return -1;
            }

            foreach(var lineInText in lines)
            {
                //split by pairKey and software (split by :)
                var pairKeyAndSoftwareNumber = lineInText.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int softwareNumber;

                // Unlike GetTupleFromLine, the first and last parts are used whatever the part
                // count, so "AB:x:7" matches key AB with 7; the first matching line wins.
                if (pairKey.Equals(pairKeyAndSoftwareNumber.FirstOrDefault(), StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(pairKeyAndSoftwareNumber.LastOrDefault(), out softwareNumber))
                {
                    return softwareNumber;
                }
            }
            return -1;
        }

        protected async Task SavePairKey(string pairKey)
        {
            try{
                await folderTcs.Task;
                // WriteAllTextAsync replaces the file's text, so only the latest pair key is kept;
                // errors are logged and swallowed.
                await (await SaveFolder.CreateFileAsync(IO.Path.Combine(SaveFolder.Path, PairKeyFileName), CreationCollisionOption.OpenIfExists))
                .WriteAllTextAsync(pairKey);
            }
            catch (Exception ex)
            {
                Log.Error("Updating", $"Error Creating File [{PairKeyFileName}] in folder [{SaveFolder}]", ex);
            }
        }

        public async Task<string> GetCurrentUpdatePairKey()
        {
            try {
                await folderTcs.Task;
                // Returns empty text when no key has been saved and null on error;
                // BleUpdaterService uses this as its fallback pair key.
                return await (await SaveFolder.CreateFileAsync(PairKeyFileName, CreationCollisionOption.OpenIfExists)).ReadAllTextAsync();
            }
            catch (Exception ex)
            {
                Log.Error("Updating", "Error getting current update pair key", ex);
                return null;
            }
        }
    }
}
