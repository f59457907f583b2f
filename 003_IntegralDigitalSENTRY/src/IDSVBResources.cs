/*
 * COM interface for choosing the UI culture and reading localized strings by name.
 */
using System.Runtime.InteropServices;

namespace Integral.DigitalSENTRY
{
    [GuidAttribute("81FB5339-461E-4320-8AA7-8BAE3A78ED82")]
    public interface IDSVBResources
    {
        void SetCurrentCulture(string Culture);
        string GetString(string StringName);
        string GetCurrentCultureString();
    }
}
