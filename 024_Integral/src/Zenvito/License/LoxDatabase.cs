using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Zenvito.License.LOXLicense
{
    /// <summary>
    /// What a product's licence is bound to.
    /// </summary>
    public enum SerialNumberTypes
    {
        ProductID,
        MotherboardSerialNumber,
        HardDriveSerialNumber,
        MacAddress
    }

    public class LoxProduct
    {
        public string Name { get; set; }
        public SerialNumberTypes SerialNumberType { get; set; }
    }

    public class LoxLicenseKey
    {
        public string ProductName { get; set; }
        public string LicenseKey { get; set; }
    }

    /// <summary>
    /// Entries looked up by product name; an unknown name gives null.
    /// </summary>
    public class LoxCollection<T> where T : class
    {
        private readonly List<KeyValuePair<string, T>> items = new List<KeyValuePair<string, T>>();

        internal void Add(string name, T item)
        {
            items.Add(new KeyValuePair<string, T>(name, item));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public int IndexOf(string name)
        {
            return items.FindIndex(i => string.Equals(i.Key, name, StringComparison.OrdinalIgnoreCase));
        }

        public T this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : items[index].Value;
            }
        }
    }

    /// <summary>
    /// Reads a licence database file: the licensed products, the serial numbers the licences were
    /// issued against and the licence keys. It only reports what the file holds; it checks nothing.
    /// <code>
    /// &lt;LoxDatabase&gt;
    ///   &lt;SerialNumber Type="ProductID"&gt;...&lt;/SerialNumber&gt;
    ///   &lt;Product Name="..." SerialNumberType="ProductID" /&gt;
    ///   &lt;LicenseKey Product="..."&gt;...&lt;/LicenseKey&gt;
    /// &lt;/LoxDatabase&gt;
    /// </code>
    /// </summary>
    public class LoxDatabase
    {
        private readonly Dictionary<SerialNumberTypes, string> serialNumbers = new Dictionary<SerialNumberTypes, string>();

        public LoxCollection<LoxProduct> Products { get; private set; }
        public LoxCollection<LoxLicenseKey> LicenseKeys { get; private set; }

        private LoxDatabase()
        {
            Products = new LoxCollection<LoxProduct>();
            LicenseKeys = new LoxCollection<LoxLicenseKey>();
        }

        /// <summary>
        /// Returns null when the path is empty, the file is missing or it is not a licence database.
        /// </summary>
        public static LoxDatabase LoadDatabase(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                if (doc.DocumentElement == null || doc.DocumentElement.Name != "LoxDatabase")
                    return null;

                LoxDatabase db = new LoxDatabase();
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("SerialNumber"))
                    db.serialNumbers[ParseType(e.GetAttribute("Type"))] = e.InnerText.Trim();
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("Product"))
                    db.Products.Add(e.GetAttribute("Name"), new LoxProduct { Name = e.GetAttribute("Name"), SerialNumberType = ParseType(e.GetAttribute("SerialNumberType")) });
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("LicenseKey"))
                    db.LicenseKeys.Add(e.GetAttribute("Product"), new LoxLicenseKey { ProductName = e.GetAttribute("Product"), LicenseKey = e.InnerText.Trim() });
                return db;
            }
            catch (XmlException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                // a serial number type this reader does not know
                return null;
            }
        }

        /// <summary>
        /// Index of the product in Products, or -1.
        /// </summary>
        public int FindProduct(string name)
        {
            return Products.IndexOf(name);
        }

        /// <summary>
        /// The serial number of this type recorded in the database, or "N/A" when it holds none.
        /// </summary>
        public string GetSerialNumber(SerialNumberTypes type)
        {
            string serial;
            return serialNumbers.TryGetValue(type, out serial) ? serial : "N/A";
        }

        private static SerialNumberTypes ParseType(string type)
        {
            return (SerialNumberTypes)Enum.Parse(typeof(SerialNumberTypes), type, true);
        }
    }
}
