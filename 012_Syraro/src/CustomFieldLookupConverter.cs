/*
 * Multi-binding converter that looks up the display string for a saved custom field. values[0]
 * must be a Guid-to-string dictionary and values[1] a SavedCustomFields, whose GuidTag is compared
 * with each key's text. Returns an empty string when no key matches; converting back throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Integral.Common.Persistence;

namespace Syraro
{
    public class CustomFieldLookupConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {

            Dictionary<Guid, string> customTags = (Dictionary<Guid, string>)values[0];

            SavedCustomFields customField = (SavedCustomFields)values[1];

            foreach (KeyValuePair<Guid, string> keyvalPair in customTags)
            {

                // Guid.ToString() gives the lowercase hyphenated form and == is case-sensitive, so
                // a GuidTag in another format or case does not match.
                if (customField.GuidTag == keyvalPair.Key.ToString())
                {
                    return keyvalPair.Value;
                }
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("The ConvertBack method is not implemented.");
        }
    }
}
