namespace Equations
{
    /// <summary>
    /// The creator takes a field and its raw value and returns the constant text. The suggestor
    /// returns candidate values.
    /// </summary>
    public delegate string FieldValueConstantCreator(Field field, string fieldValue);
    public delegate string[] FieldValueSuggestor(Field field);
    public delegate void PropertyConditionValueProvider(Equation eq, PropertyCondition article);

	/// <summary>
    /// Suggests values for properties and converts property values to constant values.
	/// </summary>
    public interface IPropertyValueProvider
    {
        string[] SuggestedPropertyValues(Property prop);
        
        string ConvertToConstantValue(Property prop, string value);
    }
}
