/*
 * Lets an object write itself under an XML parent node and read itself back.
 */
using System.Xml;

namespace Equations.Translators
{
	public interface IXmlNodeSerialization3
	{
		void WriteXmlNode(XmlDocument xdoc, XmlNode parent);

		void ReadXmlNode(XmlNode node);
	}
}
