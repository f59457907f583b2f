using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents the type of a data field.  The type determines how a data field's values are converted to an alphanumeric string.
    /// </summary>
    public enum DataFieldType
    {
        /// <summary>
        /// The values of <see cref="IDataField"/>s with this <see cref="DataFieldType"/> are alphanumeric strings.
        /// </summary>
        String = 0,
        /// <summary>
        /// The values of <see cref="IDataField"/>s with this <see cref="DataFieldType"/> are integral numbers.
        /// </summary>
        Number = 1,
        /// <summary>
        /// The values of <see cref="IDataField"/>s with this <see cref="DataFieldType"/> are <see cref="DateTime"/> objects.
        /// </summary>
        DateTime = 2,
        /// <summary>
        /// The values of <see cref="IDataField"/>s with this <see cref="DataFieldType"/> are monetary values.
        /// </summary>
        Currency = 3,
        /// <summary>
        /// The values of <see cref="IDataField"/>s with this <see cref="DataFieldType"/> are floating-point values.
        /// </summary>
        Float = 4
    }

}
