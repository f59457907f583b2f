/*
 * Placement choices passed to IOutputManager.SetOutput when adding output content. Their implicit
 * values run from First at 0 to Float at 6, so reordering them changes the stored numbers.
 */
using ObraNia.UI.Windows;

namespace Syraro
{
    public enum SetOutputType
    {
        [StringResourceAttribute("Resources", "SetOutputType_First", "First", "OutputManager.cs - SetOutputType")]
        First,
        [StringResourceAttribute("Resources", "SetOutputType_Last", "Last", "OutputManager.cs - SetOutputType")]
        Last,
        [StringResourceAttribute("Resources", "SetOutputType_Before", "Before", "OutputManager.cs - SetOutputType")]
        Before,
        [StringResourceAttribute("Resources", "SetOutputType_After", "After", "OutputManager.cs - SetOutputType")]
        After,
        [StringResourceAttribute("Resources", "SetOutputType_Replace", "Replace", "OutputManager.cs - SetOutputType")]
        Replace,
        /// <summary>
        /// Sort alone has no string resource attribute, unlike every other member.
        /// </summary>
        Sort,
        [StringResourceAttribute("Resources", "SetOutputType_Float", "Float", "OutputManager.cs - SetOutputType")]
        Float
    }
}
