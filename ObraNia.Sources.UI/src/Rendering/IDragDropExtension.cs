using System.Windows;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Takes part in drag and drop on a render panel. For a drag over an item, each registered
    /// extension in turn may accept (true) and may change the data or the effect; 'handled' ends
    /// the round. On the drop, NotifyDrop likewise: 'handled' means the extension has dealt with
    /// the drop, otherwise the panel shows the (possibly changed) data itself. NotifyDropElsewhere
    /// tells of an item dragged out of the panel and dropped on another target.
    /// </summary>
    public interface IDragDropExtension
    {
        bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled);

        void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled);

        void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data);
    }

    /// <summary>
    /// Lets a caller drop data on a panel item as a mouse drop would (the keyboard's monitor key).
    /// </summary>
    public interface IDragDropAdvisor
    {
        DragDropEffects OnDragDrop(RenderPanelItem item, DragDropEffects effects, IDataObject data, DragDropKeyStates keyStates);
    }

    /// <summary>
    /// Picks one of several ways of showing dropped streams (null: none, the drop is dropped).
    /// </summary>
    public interface IRenderPossibilitySelector
    {
        RenderPossibility GetRenderPossibility(System.Collections.Generic.IEnumerable<RenderPossibility> possibilities);
    }
}
