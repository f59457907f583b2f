using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// Opens a cache file for reading, brought up to <see cref="LocalCache.CURRENT_VERSION"/>
    /// first when it was written by an older client. Every member added since is optional, so an
    /// upgrade keeps all elements and only stamps the current version.
    /// </summary>
    internal static class LocalCacheUpgrader
    {
        private const string UpgradeStylesheet =
@"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:p='http://schemas.vendor.example/2007/07/Persistence'>
  <xsl:param name='version'/>
  <xsl:template match='@*|node()'>
    <xsl:copy><xsl:apply-templates select='@*|node()'/></xsl:copy>
  </xsl:template>
  <xsl:template match='/p:ControlPointSettings/p:Version'>
    <xsl:copy><xsl:value-of select='$version'/></xsl:copy>
  </xsl:template>
</xsl:stylesheet>";

        /// <summary>
        /// Returns a reader over the file's contents; the caller disposes it. A file that fails
        /// the safety checks of <see cref="LocalCache.GetValidXmlStringFromFile"/> reads as empty
        /// and fails to parse.
        /// </summary>
        public static XmlReader Load(string path)
        {
            string xml = LocalCache.GetValidXmlStringFromFile(path);
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

            XDocument doc = XDocument.Parse(xml);
            XElement version = doc.Root == null ? null : doc.Root.Element(XName.Get("Version", doc.Root.Name.NamespaceName));
            if (version == null || version.Value == LocalCache.CURRENT_VERSION)
                return XmlReader.Create(new StringReader(xml), settings);

            XslCompiledTransform transform = new XslCompiledTransform();
            using (XmlReader stylesheet = XmlReader.Create(new StringReader(UpgradeStylesheet)))
                transform.Load(stylesheet);

            XsltArgumentList args = new XsltArgumentList();
            args.AddParam("version", string.Empty, LocalCache.CURRENT_VERSION);

            StringWriter upgraded = new StringWriter();
            using (XmlReader source = doc.CreateReader())
            using (XmlWriter writer = XmlWriter.Create(upgraded, transform.OutputSettings))
                transform.Transform(source, args, writer);

            return XmlReader.Create(new StringReader(upgraded.ToString()), settings);
        }
    }
}
