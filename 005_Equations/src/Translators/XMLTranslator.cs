/*
 * Turns an Equation into an XML string and back through one shared instance. Writing hands a new,
 * empty XmlDocument to the equation's WriteXmlNode with a null parent, so its first element
 * becomes the root. Reading loads the text and has a new Equation fill itself from the root
 * element.
 */
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;

namespace Equations.Translators
{
	public class XMLTranslator
	{
        #region Singleton

		/// <summary>
		/// Singleton
		/// </summary>
		public static XMLTranslator Instance
		{
			get { return SingletonHelper.instance; }
		}

		/// <summary>
		/// Trick to make Singleton thread-safe
		/// </summary>
		class SingletonHelper
		{
			static internal readonly XMLTranslator instance;

			static SingletonHelper() 
			{
				instance = new XMLTranslator();
			}
		}

		/// <summary>
		/// CTOR
		/// </summary>
		XMLTranslator()
		{
		}

        #endregion Singleton

		#region Translate to XML

        public string Translate(Equation equation)
        {
            return Translate(equation, null);
        }

		public string Translate(Equation equation, Hashtable propertyMapping)
		{
			XmlDocument xdoc = new XmlDocument();

            equation.WriteXmlNode(xdoc, xdoc.DocumentElement);

			StringBuilder sb = new StringBuilder();

			using (StringWriter writer = new StringWriter(sb))
			{
				// A StringWriter reports UTF-16, so the saved XML declaration names that encoding.
				xdoc.Save(writer);
			}
			
			return sb.ToString();
		}

		#endregion Translate to XML

		#region Translate to rule
        
        public Equation Translate(string equation)
        {
            return Translate(equation, null);
        }

		public Equation Translate(string equation, Hashtable propertyMapping)
		{
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities.
            xdoc.XmlResolver = null;
			xdoc.LoadXml(equation);

            // The equation starts named "tmp"; SqlDBHelper.GetEquationsByType overwrites the name
            // with the stored one.
            Equation eq = new Equation("tmp");
            eq.ReadXmlNode(xdoc.DocumentElement);

            return eq;
		}

		#endregion Translate to rule
	}
}
