using System;
using System.IO;
using System.Xml.Serialization;

namespace Integral.Archiving.Utilities
{
    /// <summary>
    /// Turns a property value into XML text and back with XmlSerializer, so it can be stored in a
    /// text column with its type name beside it. A base type such as Recurrence takes in its
    /// subclasses through their XmlInclude attributes.
    /// </summary>
    public static class PropertySerializer
    {
        public static StringWriter SeralizePropertyValue(Type propType, object value)
        {
            XmlSerializer serializer = new XmlSerializer(propType);
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            return writer;
        }

        public static object DeserializePropertyValue(Type propType, string value)
        {
            XmlSerializer serializer = new XmlSerializer(propType);
            using (StringReader reader = new StringReader(value))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
