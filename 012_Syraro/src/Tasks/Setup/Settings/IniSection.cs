/*
 * Holds one named section's key/value strings as filled in by IniFileParser.
 */
using System.Collections.Generic;

namespace Syraro.Tasks.Setup.Settings {
    public class IniSection {
        public IniSection() {
            Name = string.Empty;
            Dictionary = new Dictionary<string, string>();
        }

        public string Name { get; set; }
        public Dictionary<string, string> Dictionary { get; private set; }

        /// <summary>
        /// Returns null for a missing key, where the dictionary indexer would throw.
        /// </summary>
        public string GetValue(string key) {
            if (Dictionary.ContainsKey(key)) return Dictionary[key];
            return null;
        }

    }
}
