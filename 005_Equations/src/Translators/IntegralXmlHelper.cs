/*
 * Static XML helpers that escape and unescape the five predefined entities, append attributes and
 * elements to an XmlDocument, and read attribute values with fallbacks. Encode and Decode pair the
 * two arrays by index and rely on "&" being at index 0. The typed attribute writers convert
 * through ToString and the typed readers parse that text back, so values round-trip as text.
 * Element creation with a null parent falls back to the document root, which lets a caller build a
 * tree starting from an empty document.
 */
using System;
using System.Xml;

namespace Equations.Translators
{
	public class IntegralXmlHelper
	{
		#region Encode/Decode  
		/// <summary>
		/// The two arrays are index-aligned pairs; Encode and Decode depend on this order.
		/// </summary>
		public static readonly string[] unescapedChars = { "&", "\"", "'", "<", ">" };
		public static readonly string[] escapedChars   = { "&amp;", "&quot;", "&apos;", "&lt;", "&gt;" };

		public static string Encode(string s)
		{   
			// Null or empty input is returned as is.
			if (String.IsNullOrEmpty(s))
				return s;
			// "&" is replaced first so the entities added afterwards are not escaped again: "<"
			// becomes "&lt;", not "&amp;lt;".
			for (int i = 0; i < unescapedChars.Length; i++) 
                s = s.Replace(unescapedChars[i], escapedChars[i]);
			return s;
		}

		public static string Decode(string s)
		{
			// The loop runs in reverse so "&amp;" is decoded last: "&amp;lt;" becomes "&lt;", not
			// "<".
			for (int i = unescapedChars.Length - 1; i >= 0; i--) 
                s = s.Replace(escapedChars[i], unescapedChars[i]);
			return s;
		}
		#endregion Encode/Decode  

		#region XML Creation/Writeing

        public static XmlAttribute AddXmlAttribute(
            XmlDocument xdoc, 
            XmlNode parentNode, 
            string name, 
            string value)
        {
            XmlAttribute xmlAttrib = xdoc.CreateAttribute(name);
            xmlAttrib.Value = value;

            parentNode.Attributes.Append(xmlAttrib);

            return xmlAttrib;
        }

        public static XmlAttribute AddXmlAttribute(
            XmlDocument xdoc, 
            XmlNode parentNode, 
            string name, 
            int value)
        {
            // The int is written with ToString under the current culture and read back by
            // GetXmlAttributeValueInt with int.Parse.
            return AddXmlAttribute(xdoc, parentNode, name, value.ToString());
        }

        public static XmlAttribute AddXmlAttribute(
            XmlDocument xdoc, 
            XmlNode parentNode, 
            string name, 
            bool value)
        {
            // bool.ToString writes "True" or "False", which bool.Parse reads back without regard
            // to case.
            return AddXmlAttribute(xdoc, parentNode, name, value.ToString());
        }

        public static XmlNode AddXmlElement(XmlDocument xdoc, XmlNode parentNode, string name)
        {
            XmlNode curNode = xdoc.CreateElement(name);

            // With no parent, the element goes under the document root, or becomes the root when
            // the document is still empty.
            if (parentNode == null)
            {
                if (xdoc.DocumentElement == null)
                    xdoc.AppendChild(curNode);
                else
                    xdoc.DocumentElement.AppendChild(curNode);
            }
            else
                parentNode.AppendChild(curNode);

            return curNode;
        }

		#endregion XML Creation/Writeing

		#region XML File Reading

        public static int GetXmlAttributeValueInt(XmlNode parentNode, string name, int defaultValue)
        {
            // The default applies only when the attribute is absent; an attribute holding text
            // like "abc" makes int.Parse throw FormatException.
            return int.Parse(IntegralXmlHelper.GetXmlAttributeValue(parentNode, name, defaultValue.ToString()));
        }

        public static bool GetXmlAttributeValueBool(XmlNode parentNode, string name, bool defaultValue)
        {
            return bool.Parse(IntegralXmlHelper.GetXmlAttributeValue(parentNode, name, defaultValue.ToString()));
        }

        public static string GetXmlAttributeValue(XmlNode parentNode, string name)
        {
            return IntegralXmlHelper.GetXmlAttributeValue(parentNode, name, null);
        }

        /// <summary>
        /// Returns defaultValue for a null node, an empty name, or a node with no attribute
        /// collection, such as a non-element node.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode parentNode, string name, string defaultValue)
        {
            if (parentNode == null)
                return defaultValue;
            if (String.IsNullOrEmpty(name))
                return defaultValue;
            if (parentNode.Attributes == null)
                return defaultValue;

            // 1) Get the attribute
            XmlAttribute xmlAttrib = parentNode.Attributes[name];

            // 2) return attribute value if exists. Else - default.
            if (xmlAttrib != null)
                return xmlAttrib.Value;
            else
                return defaultValue;
        }

		#endregion XML File Reading
    }
}
