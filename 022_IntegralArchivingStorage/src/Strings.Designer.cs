using System.Resources;

namespace Integral.Archiving.Storage
{
    /// <summary>
    /// The messages of Strings.resx (embedded as Integral.Archiving.Storage.Strings.resources).
    /// </summary>
    internal class Strings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Integral.Archiving.Storage.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        internal static string ArchiveDbConnectError
        {
            get { return ResourceManager.GetString("ArchiveDbConnectError"); }
        }

        internal static string ArchiveDbCreateError
        {
            get { return ResourceManager.GetString("ArchiveDbCreateError"); }
        }

        internal static string ArchiveDbDataDeleteError
        {
            get { return ResourceManager.GetString("ArchiveDbDataDeleteError"); }
        }

        internal static string ArchiveDbDeleteError
        {
            get { return ResourceManager.GetString("ArchiveDbDeleteError"); }
        }

        internal static string ArchiveDbExistsError
        {
            get { return ResourceManager.GetString("ArchiveDbExistsError"); }
        }

        internal static string ArchiveDbNotFoundError
        {
            get { return ResourceManager.GetString("ArchiveDbNotFoundError"); }
        }

        internal static string ArchiveDbSearchMinSampleTimeError
        {
            get { return ResourceManager.GetString("ArchiveDbSearchMinSampleTimeError"); }
        }

        internal static string ArchiveDbSelectError
        {
            get { return ResourceManager.GetString("ArchiveDbSelectError"); }
        }

        internal static string ArchiveDbUpdateError
        {
            get { return ResourceManager.GetString("ArchiveDbUpdateError"); }
        }

        internal static string ArchiveFullError
        {
            get { return ResourceManager.GetString("ArchiveFullError"); }
        }

        internal static string ArchiveSourceNotFoundError
        {
            get { return ResourceManager.GetString("ArchiveSourceNotFoundError"); }
        }

        internal static string ArchiveTempFileError
        {
            get { return ResourceManager.GetString("ArchiveTempFileError"); }
        }

        internal static string DefaultArchiveName
        {
            get { return ResourceManager.GetString("DefaultArchiveName"); }
        }

        internal static string NoFileStreamsError
        {
            get { return ResourceManager.GetString("NoFileStreamsError"); }
        }
    }
}
