/*
 * Supplies the application's primary navigation modes to the context system as flat root nodes
 * under one key, with no children. Each request builds fresh nodes from string and image
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObraNia.Context;

namespace Syraro
{
    /// <summary>
    /// Supplies the primary navigation modes as root nodes under the single key
    /// Syraro.PrimaryNavigation.
    /// </summary>
    class PrimaryNavigationContextProvider : IContextProvider
    {
        /// <summary>
        /// Mode identifiers, read from resources when the class is first used. Each navigation
        /// node's Name holds one of them.
        /// </summary>
        public static readonly string KEY_Live = Properties.Resources.KEY_Live;
        public static readonly string KEY_Search = Properties.Resources.KEY_Search;
        public static readonly string KEY_TDSearch = Properties.Resources.KEY_TDSearch;
        public static readonly string KEY_Analog = Properties.Resources.KEY_Analog;
        public static readonly string KEY_Setup = Properties.Resources.KEY_Setup;
        public static readonly string KEY_Help = Properties.Resources.KEY_Help;
        public static readonly string KEY_ManagementConsole = Properties.Resources.KEY_ManagementConsole;
        public static readonly string KEY_AlarmPopup = Properties.Resources.KEY_AlarmPopup;

        #region Constants

        /// <summary>
        /// The only key this provider answers; it matches the group key in the XML definition
        /// below.
        /// </summary>
        const string KEY_PrimaryNavigation = "Syraro.PrimaryNavigation";

        internal const string PrimaryNavigationXmlHierarchyDefinition =
            "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
            "<group key=\"Syraro.PrimaryNavigation\" />";

        #region Private Helper Methods

        /// <summary>
        /// Builds four nodes in the fixed order Setup, Live, Search, Help. Each carries the mode
        /// identifier as Name, the description text as ContextObject, the display name as Text and
        /// an image URI string as Image.
        /// </summary>
        IContextNode[] GeneratePrimaryNavigationNodes()
        {
            List<IContextNode> nodes = new List<IContextNode>();
            ContextNode node = null;

            // Setup
            node = new ContextNode(KEY_PrimaryNavigation);
            node.Name = KEY_Setup;
            node.ContextObject = Properties.Resources.ModeSetup_Description;
            node.Text = Properties.Resources.ModeSetup_Name;
            node.Image = GenerateImageResourceName("ModeSetup_Image.png");
            nodes.Add(node);

            // Live
            node = new ContextNode(KEY_PrimaryNavigation);
            node.Name = KEY_Live;
            node.ContextObject = Properties.Resources.ModeLive_Description;
            node.Text = Properties.Resources.ModeLive_Name;
            node.Image = GenerateImageResourceName("ModeLive_Image.png");
            nodes.Add(node);
            // Search
            node = new ContextNode(KEY_PrimaryNavigation);
            node.Name = KEY_Search;
            node.ContextObject = Properties.Resources.ModeSearch_Description;
            node.Text = Properties.Resources.ModeSearch_Name;
            node.Image = GenerateImageResourceName("ModeSearch_Image.png");
            nodes.Add(node);

            // Help
            node = new ContextNode(KEY_PrimaryNavigation);
            node.Name = KEY_Help;
            node.ContextObject = Properties.Resources.ModeHelp_Description;
            node.Text = Properties.Resources.ModeHelp_Name;
            node.Image = GenerateImageResourceName("ModeHelp_Image.png");
            nodes.Add(node);

            return nodes.ToArray();
        }

        string GenerateImageResourceName(string imageName)
        {
            // Returns the resource URI as text, or null when no URI is produced, which leaves the
            // node without an image.
            Uri imageUri = App.GenerateResourceUri(imageName);
            if (imageUri != null)
                return imageUri.ToString();
            return null;
        }

        #endregion

        #endregion

        #region IContextProvider Members

        /// <summary>
        /// Stored for the context system; nothing in this class reads it.
        /// </summary>
        public IContextManager Manager
        {
            get;
            set;
        }

        public string[] SupportedKeys
        {
            get
            {
                return new string[] { KEY_PrimaryNavigation };
            }
        }

        public bool SupportsKey(string key)
        {
            // string.Compare here is culture-sensitive and case-sensitive. A null key compares
            // unequal and is rejected.
            return string.Compare(key, KEY_PrimaryNavigation) == 0;
        }

        public bool Refresh(IContextNode item)
        {
            // Always returns true; the nodes are rebuilt on every request anyway.
            return true;
        }

        public IContextNode[] GetContextNodes(IContextNode parent, string key)
        {
            // Any parent gives an empty array, since modes have no children. An unsupported key
            // also gives an empty array, unlike OutputContextProvider, which returns null.
            if (parent != null)
                return new IContextNode[0];
            else if (!SupportsKey(key))
                return new IContextNode[0];
            else
                return GeneratePrimaryNavigationNodes();
        }

        #endregion
    }
}
