using System;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// Names the resource string that gives an enum value its display text: the resource set,
    /// the key in it, the text to use when the key is missing, and a note for translators.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class StringResourceAttribute : Attribute
    {
        public StringResourceAttribute(string resourceName, string key, string defaultValue, string comment)
        {
            ResourceName = resourceName;
            Key = key;
            DefaultValue = defaultValue;
            Comment = comment;
        }

        public string ResourceName { get; private set; }

        public string Key { get; private set; }

        public string DefaultValue { get; private set; }

        public string Comment { get; private set; }
    }
}
