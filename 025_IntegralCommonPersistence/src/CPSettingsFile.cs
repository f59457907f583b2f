using System.IO;
using Integral.Common.Persistence.XmlConfig;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// The client's settings as one file handed between clients (a ".cp" file, e.g. the sync
    /// folder's CPSettings.cp): it holds the local cache's XML as it is.
    /// </summary>
    public sealed class CPSettingsFile
    {
        private string _xml;

        private CPSettingsFile(string xml)
        {
            _xml = xml;
        }

        /// <summary>
        /// The settings of the local cache file.
        /// </summary>
        public static CPSettingsFile OpenFromLocalCache()
        {
            return Open(LocalCache.FileName);
        }

        /// <summary>
        /// The settings of a ".cp" file.
        /// </summary>
        public static CPSettingsFile OpenCP(string path)
        {
            return Open(path);
        }

        private static CPSettingsFile Open(string path)
        {
            string xml = LocalCache.GetValidXmlStringFromFile(path);
            if (string.IsNullOrEmpty(xml))
                throw new InvalidDataException(string.Format("{0} holds no settings.", path));
            return new CPSettingsFile(xml);
        }

        /// <summary>
        /// Combines these settings with the cache file <paramref name="xmlFile"/>: with
        /// <paramref name="merge"/> the two are merged, these settings winning where both have a
        /// value; without it these settings replace the file's. The file itself is not changed.
        /// </summary>
        public void MergeXmlFile(string xmlFile, bool merge)
        {
            string local = LocalCache.GetValidXmlStringFromFile(xmlFile);
            if (string.IsNullOrEmpty(local))
                return;
            string combined = XmlManip.CombineTwoCacheFilesXml(_xml, local, merge ? XmlManip.ActionOption.Merge : XmlManip.ActionOption.Replace);
            if (combined == null)
                throw new InvalidDataException(string.Format("The settings cannot be combined with {0}.", xmlFile));
            _xml = combined;
        }

        public void ExportToCPFile(string path)
        {
            File.WriteAllText(path, _xml);
        }

        /// <summary>
        /// Writes the settings as a cache file (e.g. <see cref="LocalCache.FileSyncPath"/>, which
        /// the next load applies); a ".cp" file holds that XML as it is.
        /// </summary>
        public void ExportToXmlFile(string path)
        {
            ExportToCPFile(path);
        }
    }
}
