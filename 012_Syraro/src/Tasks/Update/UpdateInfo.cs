/*
 * Describes one available update. UpdateItem reads the PATH entry as the download address and file
 * extension, and the VERSION entry for the saved file name.
 */
using System.Collections.Generic;

namespace Syraro.Tasks.Update
{
    public class UpdateInfo
    {
        public enum XmlTag
        {
            SYSTEM,
            PRODUCT,
            PATH,
            VERSION
        }

        public Dictionary<XmlTag, string> Info { get; set; }
        public string FriendlyProductName { get; set; }
        public string Tag { get; set; }
    }
}
