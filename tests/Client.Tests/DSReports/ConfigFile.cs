using System;
using System.IO;
using Dranetia.DSReports;

namespace Client.Tests.DSReports
{
    /// <summary>
    /// Writes a report settings file in the layout 012's ReportXml.SaveXml gives it, into a temp
    /// folder that also holds the report destination.
    /// </summary>
    internal sealed class ConfigFile : IDisposable
    {
        public string Folder { get; }
        public string Destination { get; }
        public string Path { get; }

        public ConfigFile()
        {
            // Each instance gets its own folder, so tests running at once never share files.
            // Destination is created up front so that reports naming it point at an existing
            // folder.
            Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DSReportsTest_" + Guid.NewGuid().ToString("N"));
            Destination = System.IO.Path.Combine(Folder, "out");
            Directory.CreateDirectory(Destination);
            Path = System.IO.Path.Combine(Folder, "reports.xml");
        }

        public static string Report(string tag, string ip, string password, string options, string format, string destination, string style)
        {
            // The password is written encrypted, as the importer decrypts it. Values go in
            // unescaped, and options is inserted as raw XML. A null options leaves the element
            // out.
            return "<" + tag + "><system><ip>" + ip + "</ip><username>admin</username><password>" +
                Crypto.Encrypt(password, Crypto.PASSWORD) + "</password><systemname>Local</systemname>" +
                "<usewinauth>false</usewinauth></system>" +
                (options == null ? "" : "<options>" + options + "</options>") +
                "<format>" + format + "</format><destination>" + destination + "</destination><style>" + style + "</style></" + tag + ">";
        }

        public void Write(bool separateFiles, params string[] reports)
        {
            // separateFiles is written through bool.ToString, as "True" or "False".
            File.WriteAllText(Path, "<?xml version=\"1.0\"?><reports><separatefiles>" + separateFiles +
                "</separatefiles>" + string.Concat(reports) + "</reports>");
        }

        public void Dispose()
        {
            // Recursive, so the settings file and the out folder are deleted with it.
            Directory.Delete(Folder, true);
        }
    }
}
