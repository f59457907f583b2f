namespace Syraro
{
    /// <summary>
    /// Placement rule for SetOutput, from fixed ends to relative, sorted or floating positions.
    /// </summary>
    public enum SetOutputType
    {
        First,
        Last,
        Before,
        After,
        Replace,
        Sort,
        Float
    }
}
