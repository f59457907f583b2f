/*
 * Accepts Tour objects dropped onto a render panel with a Move or Copy effect and starts playing
 * them there. IsDropSupported accepts only tours with at least one item. NotifyDrop finds the
 * enclosing RenderPanelOutputContent, attaches a new TourRenderManager to it, labels it with the
 * tour name and starts the manager.
 */
using ObraNia.Sources.UI;
using System.Windows;
using ObraNia.Sources;

namespace Syraro
{
    class TourDragDropExtension : IDragDropExtension
    {
        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, System.Windows.DragDropKeyStates keyStates, out bool handled)
        {
            if (effect == DragDropEffects.Move || effect == DragDropEffects.Copy)
            {
                if (data is Tour)
                {
                    Tour tour = data as Tour;

                    if (tour.Items.Count > 0)
                    {
                        handled = true;
                        return true;
                    }
                }
            }

            // Any other effect or data reaches this point, so the effect is cleared and the drop
            // is refused.
            effect = DragDropEffects.None;
            handled = false;
            return false;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            if (effect == DragDropEffects.Move || effect == DragDropEffects.Copy)
            {
                if (data is Tour)
                {
                    // Without an enclosing output content the drop is left unhandled, but the
                    // incoming effect is not cleared.
                    RenderPanelOutputContent content = GetRenderPanelOutputContent(panel);
                    if (content == null)
                    {
                        handled = false;
                        return;
                    }

                    TourRenderManager manager = new TourRenderManager(content, data as Tour);
                    content.TourRenderManager = manager;
                    content.Text = (data as Tour).Name;
                    manager.Start();
                    handled = true;
                    return;
                }
            }

            effect = DragDropEffects.None;
            handled = false;
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {
        }

        /// <summary>
        /// Walks up the logical Parent chain from the panel, skipping the panel itself. Returns the
        /// first RenderPanelOutputContent ancestor, or null when the chain ends without one.
        /// </summary>
        private RenderPanelOutputContent GetRenderPanelOutputContent(IRenderPanel panel)
        {
            FrameworkElement control = panel as FrameworkElement;

            while (control.Parent != null)
            {
                control = control.Parent as FrameworkElement;
                if (control is RenderPanelOutputContent)
                {
                    return control as RenderPanelOutputContent;
                }
            }

            return null;
        }
    }
}
