/*
 * Lets an implementer build default output content for a requested type string.
 */
using ObraNia.UI.Windows;
using System.Windows.Controls;
using ObraNia.Sources.UI;
using ObraNia.Context;

namespace Syraro
{
    public interface IGenerateDefaultContent
    {
        IOutputContent GenerateDefaultContent(string type);
    }
}
