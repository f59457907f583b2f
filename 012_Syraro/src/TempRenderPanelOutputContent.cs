/*
 * A RenderPanelOutputContent subclass that adds only an empty public constructor.
 */
using ObraNia.Sources;
using ObraNia.Sources.UI;
using System.Windows;

namespace Syraro
{
    public class TempRenderPanelOutputContent : RenderPanelOutputContent
    {
        public TempRenderPanelOutputContent()
            {
            }
    }
}
