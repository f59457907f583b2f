namespace Syraro
{
    /// <summary>
    /// The object of the drag in progress from the navigation tree, kept beside the DataObject the
    /// drag carries, so a drop target can read it without unpacking the DataObject.
    /// </summary>
    public static class DragDropHelper
    {
        public static object DragDropObject { get; set; }
    }
}
