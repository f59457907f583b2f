#pragma warning disable S2356 // Classes should be marked serializable
using System;
using IntegralBaseSampleProvider;
using GardaRia.ServiceReferences.TD;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace ObraNia.Sources;

#region DataCountRenderHelper

/// <summary>
/// Internal data count rendering helper class
/// </summary>
internal class DataCountRenderHelper : IDataCountHandler
{
    #region IDataCountHandler Members

    /// <summary>
    /// Add a new data count render position
    /// </summary>
    /// <param name="renderInfo">The render information</param>
    public void Add(IStreamRenderInfo renderInfo)
    {
        // Runs on the thread that owns the render destination, so the handler or overlay is only
        // touched from its UI thread.
        SynchronizeCall(new WaitCallback(Synchronous_Add), renderInfo, renderInfo.RenderDestination);
    }

    /// <summary>
    /// Remove a data count render position
    /// </summary>
    /// <param name="renderInfo">The render information</param>
    public void Remove(IStreamRenderInfo renderInfo)
    {
        SynchronizeCall(new WaitCallback(Synchronous_Remove), renderInfo, renderInfo.RenderDestination);
    }

    /// <summary>
    /// Update a data count display
    /// </summary>
    /// <param name="renderInfo">The render information</param>
    /// <param name="count">New data count value</param>
    public void Update(IStreamRenderInfo renderInfo, int count)
    {
        // Renderer and count are packed into a two-element array because the callback takes a
        // single object; Synchronous_Update relies on that exact shape.
        SynchronizeCall(new WaitCallback(Synchronous_Update), new object[] { renderInfo, count }, renderInfo.RenderDestination);
    }
    #endregion

    #region private static methods
    /// <summary>
    /// The synchronous add operation
    /// </summary>
    /// <param name="data">The render information as an object</param>
    private void Synchronous_Add(object data)
    {
        if (data is IStreamRenderInfo info)
        {
            object d = RenderDestination(info);
            if (d is IDataCountHandler)
            {
                (d as IDataCountHandler).Add(info);
            }
            else if (d is IVideoOverlay overlay)
            {
                // With no DATA_OVERLAYITEM parameter the entry falls back to the first counter
                // slot, and Synchronous_Remove uses the same fallback so removal clears the bit
                // that Add set.
                if (!RenderParameter.TryGetValue("DATA_OVERLAYITEM", out VideoOverlayItems item, info.RenderParameters))
                {
                    item = VideoOverlayItems.Counter1;
                }

                // Overlay items are flags, so several counters can be enabled on one overlay and
                // adding one leaves the others alone.
                overlay.EnabledItems |= item;
            }
        }
    }

    /// <summary>
    /// The synchronous remove operation
    /// </summary>
    /// <param name="data">The render information as an object</param>
    private void Synchronous_Remove(object data)
    {
        if (data is IStreamRenderInfo info)
        {
            object d = RenderDestination(info);
            if (d is IDataCountHandler)
            {
                (d as IDataCountHandler).Remove(info);
            }
            else if (d is IVideoOverlay overlay)
            {
                if (!RenderParameter.TryGetValue("DATA_OVERLAYITEM", out VideoOverlayItems item, info.RenderParameters))
                {
                    item = VideoOverlayItems.Counter1;
                }

                // Clears only this entry's bit; the other enabled overlay items stay on.
                overlay.EnabledItems &= ~item;
            }
        }
    }

    /// <summary>
    /// The synchronous update operation
    /// </summary>
    /// <param name="data">The render information and count as an object array</param>
    private void Synchronous_Update(object data)
    {
        // Anything other than the two-element array built by Update is ignored.
        if (data is object[] array && array.Length == 2)
        {
            IStreamRenderInfo info = array[0] as IStreamRenderInfo;
            // Unboxing assumes the second element is an int, which Update guarantees.
            int count = (int)array[1];
            object target = RenderDestination(info);
            if (target is IDataCountHandler)
            {
                (target as IDataCountHandler).Update(info, count);
            }
            else if (target is IVideoOverlay)
            {
                VideoOverlay_Update(info, count);
            }
            else if (target is Control)
            {
                Control_Update(info, count);
            }
        }
    }

    private void VideoOverlay_Update(IStreamRenderInfo info, int count)
    {
        // The destination is read again here, so it is rechecked rather than assumed to be an
        // overlay.
        if (!(RenderDestination(info) is IVideoOverlay overlay))
        {
            return;
        }

        VideoOverlayItems item;
        OSDCountDisplay c = null;
        // Here the parameter is read as an OSDCountDisplay, unlike Add and Remove which read it as
        // VideoOverlayItems; without one, nothing is drawn.
        RenderParameter.TryGetValue("DATA_OVERLAYITEM", out c, info.RenderParameters);
        if (c != null)
        {
            item = CounterOf(c);
            // Ids outside 1 to 4 get no slot and the update is dropped.
            if (item != VideoOverlayItems.None)
            {
                // The text is the display label followed by the count, for example "Items: 12".
                overlay.SetGenericTextOverlayData(item, new string[] { c.DisplayText + ": " + count });
            }
        }
    }

    /// <summary>
    /// The counter slot a count display draws to.
    /// </summary>
    internal static VideoOverlayItems CounterOf(OSDCountDisplay c)
    {
        VideoOverlayItems item = (VideoOverlayItems)c.OsdEnumId;
        // An OsdEnumId that is already a counter slot is used as is; otherwise the numeric Id
        // picks the slot, so Id 3 maps to Counter3.
        switch (item)
        {
            case VideoOverlayItems.Counter1:
            case VideoOverlayItems.Counter2:
            case VideoOverlayItems.Counter3:
            case VideoOverlayItems.Counter4:
                break;
            default:
                switch (c.Id)
                {
                    case 1:
                        item = VideoOverlayItems.Counter1;
                        break;
                    case 2:
                        item = VideoOverlayItems.Counter2;
                        break;
                    case 3:
                        item = VideoOverlayItems.Counter3;
                        break;
                    case 4:
                        item = VideoOverlayItems.Counter4;
                        break;
                    default:
                        item = VideoOverlayItems.None;
                        break;
                }

                break;
        }

        return item;
    }

    private void Control_Update(IStreamRenderInfo info, int count)
    {
        if (!(RenderDestination(info) is Control control))
        {
            return;
        }

        control.Text = count.ToString();
    }

    /// <summary>
    /// Get an objects (or it's parameter) render destination
    /// </summary>
    /// <param name="info">The render information</param>
    /// <returns>The overridden render destination</returns>
    private object RenderDestination(IStreamRenderInfo info)
    {
        // A set VideoOverlay takes precedence over RenderDestination as the drawing target.
        if (info != null)
        {
            if (info.VideoOverlay != null)
            {
                return info.VideoOverlay;
            }
            else
            {
                return info.RenderDestination;
            }
        }

        return null;
    }

    /// <summary>
    /// Executes a method on the (dispatcher) target using it's synchronization context
    /// </summary>
    private void SynchronizeCall(Delegate method, object arg, object destination)
    {
        // Synchronization is always decided by RenderDestination, even when drawing goes to the
        // overlay. WinForms targets are marshalled with Invoke, which blocks the caller until the
        // work is done.
        if (destination is System.ComponentModel.ISynchronizeInvoke target && target.InvokeRequired)
        {
            target.Invoke(method, new object[] { arg });
        }
        else if (destination is System.Windows.Threading.DispatcherObject obj && !obj.CheckAccess())
        {
            // WPF targets go through their Dispatcher at DataBind priority; this also blocks until
            // the work completes.
            obj.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, method, arg);
        }
        else
        {
            // Already on the owning thread, or the destination has no thread affinity, so the
            // method runs inline.
            method.DynamicInvoke(new object[] { arg });
        }
    }

    /// <summary>
    /// Unwrap the object
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="data">The sample data</param>
    /// <returns>The strong typed object</returns>
    private T UnwrapData<T>(object data)
    {
        // A direct cast is tried first; a null argument returns null for reference types.
        try
        {
            return (T)data;
        }
        catch (InvalidCastException)
        {
        }
        
        // If the cast fails, the first element of an object array is tried; anything else gives
        // default(T).
        if (data is object[] array && array.Length > 0)
        {
            try
            {
                return (T)array[0];
            }
            catch (InvalidCastException)
            {
                return default;
            }
        }
        else
        {
            return default;
        }
    }
    #endregion
}
#endregion

#pragma warning restore S2356 // Classes should be marked serializable
