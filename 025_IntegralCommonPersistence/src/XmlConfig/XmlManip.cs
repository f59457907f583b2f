/*
 * Merges two XML settings caches, a left one and a right one, one top-level setting at a time. The
 * public overloads fill in defaults (MergeConflict.UseLeft, Settings.Everything) and load the text
 * from files or strings. They then hand off to the XmlDocument overload, which walks each selected
 * Settings flag, looks up its tag in the shared Elements table and takes the first matching
 * element on each side. Single-value settings are taken whole from one side, while list settings
 * are either replaced or have missing children appended, optionally filtered by a comparer. The
 * right document is edited in place and returned, so anything not touched keeps its right-hand
 * value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;

namespace Integral.Common.Persistence.XmlConfig
{
    internal class XmlManip
    {
        /// <summary>
        /// Maps each Settings flag except Everything to the XML tag that holds that setting; it is
        /// shared by all calls and filled before any merge runs, so looking up Everything throws.
        /// </summary>
        private static readonly Dictionary<Settings, string> Elements = new Dictionary<Settings, string>();

        static XmlManip()
        {
            PopulateElements();
        }

        /// <summary>
        /// Refills only when empty; the static constructor has normally filled the table already,
        /// and a second fill would throw on duplicate keys.
        /// </summary>
        public XmlManip()
        {
            if (Elements.Count == 0)
                PopulateElements();
        }

        #region Public Methods

        /// <summary>
        /// Used for both file paths, this method simply calls the defualt one using Settings.Everything as the default setting argument.
        /// </summary>
        /// <param name="cacheXmlPathLeft"></param>
	    /// <param name="cacheXmlPathRight"></param>
        /// <param name="mergedPath"></param>
        /// <param name="actionOption"></param>        
        public static void CombineTwoCacheFiles(string cacheXmlPathLeft, string cacheXmlPathRight, string mergedPath, ActionOption actionOption)
        {
            CombineTwoCacheFiles(cacheXmlPathLeft, cacheXmlPathRight, mergedPath, MergeConflict.UseLeft, actionOption);
        }

        public static void CombineTwoCacheFiles(string cacheXmlPathLeft, string cacheXmlPathRight, string mergedPath, MergeConflict conflict, ActionOption actionOption)
        {
            CombineTwoCacheFiles(cacheXmlPathLeft, cacheXmlPathRight, mergedPath, Settings.Everything, conflict, actionOption);
        }

        public static void CombineTwoCacheFiles(string cacheXmlPathLeft, string cacheXmlPathRight, string mergedPath, Settings settings, MergeConflict conflict, ActionOption actionOption)
        {
            // Both inputs must exist before anything is read, using the same ".xml" rule as
            // GetXmlData; mergedPath is not checked, and WriteAllText creates or overwrites it.
            if (!ArgsAreValid(cacheXmlPathLeft, cacheXmlPathRight))
            {
                throw new ArgumentException("The paths to one or both of the provided cache files is incorrect");
            }
            try
            {
                var xmlLeft = GetXmlData(cacheXmlPathLeft);
                var xmlRight = GetXmlData(cacheXmlPathRight);
                var mergedXml = CombineTwoCacheFilesXmlInternal(xmlLeft, xmlRight, settings, actionOption, conflict);
                // Both inputs are fully read before this write, so mergedPath may be one of the
                // input paths.
                File.WriteAllText(mergedPath, mergedXml);
            }
            catch (Exception e)
            {
                // Any load, merge or write failure is passed on to the caller.
                Debugger.Break();
                throw;
            }
        }

        /// <summary>
        /// Used for both xmlStrings, this method simply calls the defualt one using Settings.Everything as the default setting argument.
        /// </summary>
        /// <param name="leftXml"></param>
	    /// <param name="rightXml"></param>
        /// <param name="actionOption"></param>   
        public static string CombineTwoCacheFilesXml(string leftXml, string rightXml, ActionOption actionOption)
        {
            return CombineTwoCacheFilesXml(leftXml, rightXml, MergeConflict.UseLeft, actionOption);
        }
        public static string CombineTwoCacheFilesXml(string leftXml, string rightXml, MergeConflict conflict, ActionOption actionOption)
        {
            return CombineTwoCacheFilesXml(leftXml, rightXml, Settings.Everything, conflict, actionOption);
        }
        public static string CombineTwoCacheFilesXml(string leftXml, string rightXml, Settings settings, MergeConflict conflict, ActionOption actionOption)
        {
            try
            {
                return CombineTwoCacheFilesXmlInternal(leftXml, rightXml, settings, actionOption, conflict);
            }
            catch (Exception e)
            {
                Debugger.Break();
                // Unlike the file overloads, any parse or merge failure is swallowed here and the
                // caller only sees null.
                return null;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected static string CombineTwoCacheFilesXmlInternal(string leftXml, string rightXml, Settings settings, ActionOption actionOption, MergeConflict conflict)
        {
            XmlDocument left = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the input are not fetched
            // while loading.
            left.XmlResolver = null;
            left.LoadXml(leftXml);

            XmlDocument right = new XmlDocument();
            right.XmlResolver = null;
            right.LoadXml(rightXml);

            // Argument order matters: left becomes newDoc, the source of changes, and right
            // becomes originalDoc, the document that is edited and returned.
            XmlDocument results = CombineTwoCacheFiles(left, right, settings, actionOption, conflict);

            return results.OuterXml;
        }

        protected static XmlDocument CombineTwoCacheFiles(XmlDocument newDoc, XmlDocument originalDoc, Settings settings, ActionOption action, MergeConflict conflict)
        {
            XmlElement newElement = newDoc.DocumentElement;
            XmlElement originalElement = originalDoc.DocumentElement;

            // Each single flag set in settings becomes one step, e.g. Systems | Tours (0x2 | 0x8 =
            // 0xA) yields Systems and Tours.
            List<Settings> elementsToProcess = ElementsToProcess(settings).ToList();

            // Everything is its own bit rather than the union of the others, so it is expanded to
            // every enum value; Everything itself stays in the list, and its tag lookup throws and
            // is skipped by the catch below.
            if (elementsToProcess.Contains(Settings.Everything))
            {
                elementsToProcess.Clear();
                elementsToProcess.AddRange(Enum.GetValues(typeof(Settings)).Cast<Settings>());
            }


            foreach (Settings element in elementsToProcess)
            {
                // A failure on one setting skips only that setting; changes already made to
                // originalDoc for it stay, and the loop goes on with the next.
                try
                {
                    // GetElementsByTagName searches all descendants, not just the root's children,
                    // and only the first match in document order is used; a side with no match
                    // gets null.
                    XmlNodeList newNodeList = newElement.GetElementsByTagName(Elements[element]);
                    XmlNodeList originalNodeList = originalElement.GetElementsByTagName(Elements[element]);

                    XmlNode newFirstNode = newNodeList.Count > 0 ? newNodeList[0] : null;
                    XmlNode originalFirstNode = originalNodeList.Count > 0 ? originalNodeList[0] : null;

                    // In Merge mode AddedFields bypasses ProcessElement and goes to the
                    // four-argument AppendNodeChildren, with originalDoc's node as the source and
                    // newDoc's node as the destination.
                    if (newFirstNode != null
                        && action == ActionOption.Merge 
                        && newFirstNode.Name == Elements[Settings.AddedFields])
                    {
                        AppendNodeChildren(originalDoc, originalFirstNode, newDoc, newFirstNode);
                    }
                    else
                    {
                        ProcessElement(newDoc, newFirstNode,
                            originalDoc, originalFirstNode,
                            element, action, conflict);
                    }
                }
                catch (Exception e)
                { continue; }
            }

            return originalDoc;
        }

        protected static void ReplaceNode(XmlDocument originalDoc, XmlNode originalNode, XmlNode newNode)
        {
            // A missing left node leaves the right side unchanged; a missing right node means the
            // imported copy is appended at the end of the root.
            if (newNode == null)
            { return; }
            XmlNode nodeToAdd = originalDoc.ImportNode(newNode, true);
            if (originalNode == null)
            {
                originalDoc.DocumentElement.AppendChild(nodeToAdd);
            }
            else
            {
                // ReplaceChild needs originalNode to be a direct child of the root; a deeper match
                // throws, and the caller's catch skips that setting.
                originalDoc.DocumentElement.ReplaceChild(nodeToAdd, originalNode);
            }
        }

        protected static void MergeNode(XmlDocument originalDoc, XmlNode originalNode, XmlNode newNode, EqualityComparer<XmlNode> comparer)
        {
            AppendNodeChildren(originalDoc, originalNode, newNode, comparer);
        }

        protected static IEnumerable<Settings> ElementsToProcess(Settings settings)
        {
            foreach (Settings setting in Enum.GetValues(typeof(Settings)))
            {
                // A value is yielded only when all its bits are set in settings; values come in
                // ascending numeric order.
                if ((settings & setting) != setting)
                { continue; }
                yield return setting;
            }
        }

        protected static string GetXmlData(string xmlPath)
        {
            if (Path.HasExtension(xmlPath))
            {
                // A path with an extension is read as given, as CacheXmlPathIsValid checked it,
                // e.g. a shared "CPSettings.cp"; ".xml" is appended only to a path without one.
                return LocalCache.GetValidXmlStringFromFile(xmlPath);
            }
            return LocalCache.GetValidXmlStringFromFile(string.Format("{0}.xml", xmlPath));
        }

        protected static bool NodeInList(XmlNode node, XmlNodeList nodeList, EqualityComparer<XmlNode> comparer)
        {
            // Returns true at the first node the comparer calls equal; an empty list gives false.
            bool inList = false;
            foreach (XmlNode updatedNode in nodeList)
            {
                inList = comparer.Equals(node, updatedNode);

                if (inList)
                    break;
            }
            return inList;
        }

        protected static void ProcessElement(XmlDocument newDoc, XmlNode newNode,
            XmlDocument originalDoc, XmlNode originalNode, Settings setting,
            ActionOption actionOption, MergeConflict mergeConflict)
        {
            // 1 marks single-value settings taken whole from one side, 2 marks list settings that
            // can be merged child by child; any unlisted value such as Everything keeps -1 and
            // nothing happens.
            int replaceCriteria = -1;
            // Stays null for Groups, Tours and AddedFields, so merging those appends every left
            // child with no duplicate check.
            EqualityComparer<XmlNode> comparer = null;

            switch (setting)
            {
                case Settings.TimeFormat:
                case Settings.KbdSerializePort:
                case Settings.BandwidthValue:
                case Settings.AlarmSettings:
                case Settings.CurrentLanguage:
                case Settings.JpegSavePath:
                case Settings.JpegQuality:
                case Settings.ManualRecordDuration:
                case Settings.SnapShotSettings:
                case Settings.SetupPasswordHash:
                case Settings.GeneralSettings:
                case Settings.ExportSettings:
                    replaceCriteria = 1;
                    break;
                case Settings.Groups:
                case Settings.Tours:
                case Settings.AddedFields:
                    replaceCriteria = 2;
                    break;
                case Settings.Systems:
                    replaceCriteria = 2;
                    comparer = new SystemComparer();
                    break;
                case Settings.OSDSettings:
                    replaceCriteria = 2;
                    comparer = new OSDSettingsComparer();
                    break;
                case Settings.NamedPtzPresets:
                    replaceCriteria = 2;
                    comparer = new NamedPtzPresetComparer();
                    break;
            }

            if (replaceCriteria == 1)
            {
                // Replace always takes the left value, but Merge takes it only with UseLeft, so
                // Merge with UseRight keeps, e.g., the right file's TimeFormat.
                if (actionOption == ActionOption.Replace || (actionOption == ActionOption.Merge && mergeConflict == MergeConflict.UseLeft))
                {
                    ReplaceNode(originalDoc, originalNode, newNode);
                }
            }
            else if (replaceCriteria == 2)
            {
                // For list settings MergeConflict is not consulted: Replace swaps the whole node
                // and Merge adds missing children.
                if (actionOption == ActionOption.Replace)
                {
                    ReplaceNode(originalDoc, originalNode, newNode);
                    return;
                }
                if (actionOption == ActionOption.Merge)
                {
                    MergeNode(originalDoc, originalNode, newNode, comparer);
                }
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Tags differ from enum names in places, e.g. AlarmSettings is stored under AlarmPopup and
        /// GeneralSettings under Configuration.
        /// </summary>
        private static void PopulateElements()
        {
            Elements.Add(Settings.TimeFormat, "TimeFormat");
            Elements.Add(Settings.Systems, "Systems");
            Elements.Add(Settings.Groups, "Groups");
            Elements.Add(Settings.Tours, "Tours");
            Elements.Add(Settings.OSDSettings, "OSDSettings");
            Elements.Add(Settings.NamedPtzPresets, "NamedPtzPresets");
            Elements.Add(Settings.KbdSerializePort, "KBDSerialPort");
            Elements.Add(Settings.BandwidthValue, "BandwidthValue");
            Elements.Add(Settings.AlarmSettings, "AlarmPopup");
            Elements.Add(Settings.CurrentLanguage, "CurrentLanguage");
            Elements.Add(Settings.JpegSavePath, "JPEGSavePath");
            Elements.Add(Settings.JpegQuality, "JPEGQuality");
            Elements.Add(Settings.ManualRecordDuration, "ManualRecordDuration");
            Elements.Add(Settings.SnapShotSettings, "Snapshot");
            Elements.Add(Settings.SetupPasswordHash, "SetupPasswordHash");
            Elements.Add(Settings.AddedFields, "AddedFields");
            Elements.Add(Settings.GeneralSettings, "Configuration");
            Elements.Add(Settings.ExportSettings, "ExportInfo");
        }

        /// <summary>
        /// Copies every child of srcNode into dstNode with no duplicate check; a null source does
        /// nothing, and a null destination gets the whole source node appended to dst's root.
        /// </summary>
        private static void AppendNodeChildren(XmlDocument src, XmlNode srcNode, XmlDocument dst, XmlNode dstNode)
        {
            if (srcNode == null)
            { return; }
            
            if (dstNode == null)
            {
                XmlNode imported = dst.ImportNode(srcNode, deep: true);
                dst.DocumentElement.AppendChild(imported);
                return;
            }

            foreach (XmlNode child in srcNode.ChildNodes)
            {
                XmlNode copy = dst.ImportNode(child, deep: true);
                dstNode.AppendChild(copy);
            }
        }

        private static void AppendNodeChildren(XmlDocument originalDoc, XmlNode originalNode, XmlNode newNode, EqualityComparer<XmlNode> comparer)
        {
            if (newNode == null)
            { return; }

            // If the right side lacks the setting, the whole left node is imported and appended to
            // the right root.
            if (originalNode == null)
            {
                XmlNode nodeToAdd = originalDoc.ImportNode(newNode, true);
                originalDoc.DocumentElement.AppendChild(nodeToAdd);
                return;
            }

            // originalNode.ChildNodes is live, so children appended in earlier passes are compared
            // too; with a comparer, two equal left children produce only one copy.
            foreach (XmlNode child in newNode.ChildNodes)
            {
                bool nodeInList = comparer != null && NodeInList(child, originalNode.ChildNodes, comparer);

                if (!nodeInList)
                {
                    XmlNode nodeToAdd = originalDoc.ImportNode(child, true);
                    originalNode.AppendChild(nodeToAdd);
                }
            }
        }

        private static bool ArgsAreValid(string cacheXmlPathSrc, string cacheXmlPathDst)
        {
            return CacheXmlPathIsValid(cacheXmlPathSrc) && CacheXmlPathIsValid(cacheXmlPathDst);
        }

        private static bool CacheXmlPathIsValid(string cacheXmlPathSrc)
        {
            string path;
            // Example: "cache/local" is checked as "cache/local.xml", while "settings.cp" is
            // checked unchanged.
            if (System.IO.Path.HasExtension(cacheXmlPathSrc))
            {
                path = cacheXmlPathSrc;
            }
            else
            {
                 path = string.Format("{0}.xml", cacheXmlPathSrc);
            }
            return File.Exists(path);
        }
        #endregion Private Methods


        #region Auxilary Classes

        /// <summary>
        /// Replace takes the left node for every selected setting; Merge keeps right single-value
        /// settings unless UseLeft and adds missing left list entries.
        /// </summary>
        public enum ActionOption
        {
            Merge,
            Replace
        }
        /// <summary>
        /// Consulted only for single-value settings in Merge mode.
        /// </summary>
        public enum MergeConflict
        {
            UseLeft,
            UseRight
        }
        [Flags]
        public enum Settings
        {
            TimeFormat = 0x00000001,
            Systems = 0x00000002,
            Groups = 0x00000004,
            Tours = 0x00000008,
            OSDSettings = 0x00000010,
            NamedPtzPresets = 0x00000020,
            KbdSerializePort = 0x00000040,
            BandwidthValue = 0x00000080,
            AlarmSettings = 0x00000100,
            CurrentLanguage = 0x00000200,
            JpegSavePath = 0x00000400,
            JpegQuality = 0x00000800,
            ManualRecordDuration = 0x00001000,
            SnapShotSettings = 0x00002000,
            SetupPasswordHash = 0x00004000,
            AddedFields = 0x00008000,
            GeneralSettings = 0x00010000,
            ExportSettings = 0x00020000,
            Everything = 0x00100000
        }
        #endregion Auxilary Classes
    }
}
