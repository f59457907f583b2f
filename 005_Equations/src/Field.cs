using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Equations.Translators;

namespace Equations
{
    // FieldValueSuggestor and FieldValueConstantCreator are built from IPropertyValueProvider.cs.

    /// <summary>
    /// These fields are not the same as Properties!
    /// Fields are just things that the user types in for a constraint.
    /// </summary>
    [Serializable]
    public sealed class Field
    {
        // Name of the field as it appears in the database
        private readonly string fieldName;

        private readonly string fieldType;

        private readonly string providerId;

        /// <summary>
        /// The reference is fixed, but the list itself can be changed by any caller.
        /// </summary>
        public readonly List<Operator> SupportedOperators;

        public event FieldValueSuggestor ValueSuggestors;
        public event FieldValueConstantCreator ConstantCreator;

        /// <summary>
        /// Constructs a Field with the given name and type.
        /// </summary>
        /// <param name="name">Name of the field as appears in the database</param>
        /// <param name="type">Type (id) of the field</param>
        public Field(string name, string type, string providerId)
        {
            // All three values are required, and empty strings are rejected too.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(type))
                throw new ArgumentNullException("type");
            if (string.IsNullOrEmpty(providerId))
                throw new ArgumentNullException("providerID");

            fieldName = name;
            fieldType = type;
            this.providerId = providerId;

            SupportedOperators = new List<Operator>();
        }

        public string Name
        {
            get { return fieldName; }
        }

        public string Type
        {
            get { return fieldType; }
        }

        public string ProviderID
        {
            get { return providerId; }
        }

        /// <summary>
        /// Returns a string representation of the field.
        /// </summary>
        /// <returns>The Name of the field</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// If values for a field is a finite set it is possible for the creator of the field to set up a valuesuggestor.
        /// The client could then show these in a dropdown so that the user doesn't need to name them all by hand
        /// - or print them while he/she types for autocomplete.
        /// </summary>
        public AutoCompleteStringCollection SuggestedValues
        {
            get
            {
                // Builds a new collection on every read by calling each suggestor in invocation
                // order. Values are appended, so duplicates across suggestors are kept.
                AutoCompleteStringCollection c = new AutoCompleteStringCollection();
                if (ValueSuggestors != null)
                {
                    foreach (FieldValueSuggestor del in ValueSuggestors.GetInvocationList())
                        foreach (string s in del(this))
                            c.Add(s);
                }
                return c;
            }
        }

        /// <summary>
        /// Returns a string that can be used to store the field in the database
        /// </summary>
        /// <param name="FieldValue"></param>
        /// <returns></returns>
        public string GetConstantValue(string FieldValue)
        {
            // If several handlers are attached, only the last handler's return value is used. With
            // no handler the result is null.
            if (ConstantCreator != null)
                return ConstantCreator(this, FieldValue);

            return null;
        }


        public override int GetHashCode()
        {
            // ProviderID is left out of the hash. Equal fields still hash alike because they share
            // name and type. For example, "ab" with type "c" and "a" with type "bc" both hash
            // "abc" but are not equal.
            string s = fieldName + fieldType.ToString();
            return s.GetHashCode();
        }

        public override bool Equals(object Field)
        {
            if (Field == null)
                return false;

            // do the comparison
            return CompareMembers(Field as Field);
        }

        /// <summary>
        /// test to see if context and another field are the same
        /// </summary>
        /// <param name="anotherField"></param>
        /// <returns></returns>
        private bool CompareMembers(Field anotherField)
        {
            if (anotherField == null)
                return false;

            // string.Compare is culture-sensitive and case-sensitive, so names differing only in
            // case are different fields.
            return (string.Compare(Name, anotherField.Name) == 0 &&
                string.Compare(Type, anotherField.Type) == 0 &&
                string.Compare(ProviderID, anotherField.ProviderID) == 0);
        }
    }
}
