using System.Xml.Serialization;

namespace ObraNia.Sources
{
    /// <summary>
    /// The list of name types of DSUserRight.
    /// </summary>
    public static class DSUserRight
    {
        /// <summary>
        /// The right name is matched as this exact string, including the space.
        /// </summary>
        public const string ConfigurationManager = "Configuration Manager";
    }
}
