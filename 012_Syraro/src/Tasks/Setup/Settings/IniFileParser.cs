/*
 * Reads INI-style text line by line into an ordered list of sections, each a set of key/value
 * strings, and looks sections up by name. ReadFile opens a file and hands it to ReadStream, which
 * appends to Sections without clearing it, so reading a second file adds its sections after those
 * already read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Syraro.Tasks.Setup.Settings {
    public class IniFileParser {
        public IniFileParser() {
            Sections = new List<IniSection>();
        }

        public void ReadFile(string filename) {
            using (StreamReader reader = File.OpenText(filename)) {
                ReadStream(reader);
            }
        }

        public void ReadStream(StreamReader reader) {
            string currentLine = null;
            IniSection currentSection = null;
            while (!reader.EndOfStream) {
                currentLine = reader.ReadLine();
                if (currentLine == null)
                    break;

                // Only lines whose first character is ';' count as comments; leading whitespace is
                // not trimmed.
                if (currentLine.StartsWith(";")) {
                    continue;
                }
                else if (currentLine.StartsWith("[")) {
                    currentSection = new IniSection();
                    // "[Video]" gives "Video"; a repeated header adds a second section with the
                    // same name.
                    currentSection.Name = currentLine.Trim(new char[] { '[', ']' });
                    Sections.Add(currentSection);
                }
                else {
                    // Key lines before the first header are dropped.
                    if (currentSection == null)
                        continue;

                    // Splits at the first '=' without trimming: "a=b=c" gives key "a" and value
                    // "b=c". Lines with no '=' are skipped, and a repeated key keeps its last
                    // value.
                    int i = currentLine.IndexOf("=");
                    if (i >= 0) {
                        string key = currentLine.Substring(0, i);
                        string value = currentLine.Substring(i + 1);
                        if (currentSection.Dictionary.ContainsKey(key))
                            currentSection.Dictionary[key] = value;
                        else
                            currentSection.Dictionary.Add(key, value);
                    }
                }
            }
        }

        public IniSection GetSection(string name) {
            // Case-sensitive name match; returns the first section with that name, or null if
            // there is none.
            return Sections.FirstOrDefault(section => section.Name == name);
        }

        public List<IniSection> Sections { get; private set; }
    }
}
