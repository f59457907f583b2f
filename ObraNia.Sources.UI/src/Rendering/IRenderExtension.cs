namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Shows one kind of stream in the items of a render panel. The panel asks every registered
    /// extension what it can do with an item's streams (null: nothing), creates the chosen
    /// extension's destination and hands it the items to render and, later, to unrender.
    /// </summary>
    public interface IRenderExtension
    {
        /// <summary>
        /// The possibilities for showing 'newStreams' in 'existingItem'; 'destinationType' is the
        /// destination the item's group entry asks for (null: any).
        /// </summary>
        RenderPossibility[] GetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType);

        /// <summary>
        /// A new destination of the given type (null when the type is null or empty).
        /// </summary>
        object CreateDestination(string destinationType);

        void RenderRange(RenderPanelItem[] items);

        void UnrenderRange(RenderPanelItem[] items);

        /// <summary>
        /// True when RenderRange returns before rendering ends; RenderProgress then reports 100 when
        /// it has ended.
        /// </summary>
        bool SupportsBackgroundRendering { get; }

        event RenderProgressEventHandler RenderProgress;
    }
}
