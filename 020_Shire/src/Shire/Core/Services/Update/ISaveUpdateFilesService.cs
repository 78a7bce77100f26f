/*
 * Keeps firmware-update files in a save folder. It records a pair key against a software number
 * and stores update details. Single files can be saved, read or deleted. It reads back the current
 * update's version, pair key and firmware, lists previously connected machines as string and int
 * pairs, and cleans up either all saved files or only the current update's files.
 */
using PCLStorage;
using Shire.Core.Services.Update.Firmware;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Update
{
    public interface ISaveUpdateFilesService
    {
        IFolder SaveFolder { get; }

        Task SavePairKeySoftwareNumber(string pairKey, int softwareNumber);

        Task SaveUpdateDetails(IFirmware firmware, string pairKey = null);

        Task SaveFile(string fileName, IFile file);

        Task<IVersion> GetCurrentUpdateVersion();

        Task<string> GetCurrentUpdatePairKey();

        Task<IFirmware> GetCurrentUpdateFirmware();

        Task<IFile> GetFileFromFolder(string path);

        Task<List<Tuple<string, int>>> GetSetOfPreviouslyConnectedMachines();

        Task CleanUpSavedFiles();

        Task CleanUpCurrentUpdateFiles();

        Task DeleteFileFromFolder(string fileName);
    }
}
