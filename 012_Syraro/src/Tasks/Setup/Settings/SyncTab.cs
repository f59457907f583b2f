using System;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;

using Syraro.Properties;

namespace Syraro.Tasks.Setup.Settings
{
    /// <summary>
    /// SyncTab is used to import and export settings files as well as SharedCachePath to share between clients.
    /// </summary>
    public class SyncTab : TabPageBase
    {
        /// <summary>
        /// Path to the shared cache settings directory/settings.cp file.
        /// </summary>
        public string SharedSettingsPath { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SyncTab() : base()
        {
            // Intialize shared cache path with a default path
            SharedSettingsPath = LocalCache.SharedSettings.SharedCachePath;
        }

        /// <summary>
        /// Export the current settings to the particular shared directory
        /// </summary>
        /// <param name="dstFilename">Location of destination file</param>
        public void ExportSettings(string dstFilename)
        {
            try
            {
                CPSettingsFile.OpenFromLocalCache().ExportToCPFile(dstFilename);
                SendStatusUpdate("Export Settings: Successful", new TimeSpan(0, 0, 10));
            }
            catch(Exception)
            {
                // Export failures are swallowed the same way, so callers cannot tell success from
                // failure except by the status text.
                SendStatusUpdate("Export Settings: Error", new TimeSpan(0, 0, 10));
            }
        }
        /// <summary>
        /// Import another recently exported settings file and merge it with our current settings.
        /// </summary>
        /// <param name="srcFilename">Location of settings to be merged.</param>
        public void ImportSettings(string srcFilename)
        {
            try
            {
                string result = PromptYesNo(
                    Resources.Sync_Import_Options,
                    Resources.Sync_Merge_File,
                    Resources.Sync_YesToMerge,
                    "Question_Image.png");

                // Only Yes and No carry a choice; any other result, such as a closed dialog,
                // cancels before the file is read, so local settings stay untouched.
                if(result != DialogCommands.Yes.Name && result != DialogCommands.No.Name)
                {
                    SendStatusUpdate("Import Settings: Cancelled", new TimeSpan(0, 0, 10));
                    return;
                }

                // Yes merges the imported file with the local cache; No replaces the local
                // settings with it.
                bool importMerge = (result == DialogCommands.Yes.Name);

                //Load the file
                CPSettingsFile importedSharedSettings = CPSettingsFile.OpenCP(srcFilename);

                // The mode decided above is applied here; the order matters because the export
                // below writes the combined result.
                importedSharedSettings.MergeXmlFile(LocalCache.FileName, importMerge);
                // Export the imported settings. Now you are synced to everyone else who has this folder synced.
                importedSharedSettings.ExportToXmlFile(LocalCache.FileSyncPath);

                SendStatusUpdate("Import Settings: Successful", new TimeSpan(0, 0, 10));
                // The new settings take effect only after a restart, so the user is told to
                // restart once the export has finished.
                SendInformRestart(Resources.CPSettings_LanguageChangeSuccess);

            }
            catch(Exception)
            {
                SendStatusUpdate("Import Settings: Error", new TimeSpan(0, 0, 10));
            }
        }

    }
}
