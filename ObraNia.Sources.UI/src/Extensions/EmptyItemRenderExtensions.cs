using System;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Shows a slot without streams as disabled: it takes no selection and no drop.
    /// </summary>
    public class EmptyItemRenderExtension : StreamRenderExtension
    {
        protected override Type Destination
        {
            get { return null; }
        }

        protected override bool Accepts(StreamCollection streams)
        {
            return streams.Count == 0;
        }

        public override void RenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
                item.IsEnabled = false;
            OnRenderProgress(100);
        }

        public override void UnrenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
                item.ClearValue(RenderPanelItem.IsEnabledProperty);
            base.UnrenderRange(items);
        }
    }

    /// <summary>
    /// Shows a slot without streams as a place to drag a camera to.
    /// </summary>
    public class DraggableEmptyItemRenderExtension : EmptyItemRenderExtension
    {
        public override void RenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
                item.Text = Properties.Resources.DragCameraHere;
            OnRenderProgress(100);
        }
    }
}
