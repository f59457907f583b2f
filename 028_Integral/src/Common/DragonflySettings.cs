using System.Runtime.Serialization;

namespace Integral.Common
{
    /// <summary>
    /// The panoramic (Dragonfly) camera view settings the user last applied; the client pushes them
    /// to each panoramic player it opens. Flags are kept as bools; the player takes them as 0/1.
    /// The local cache (Integral.Common.Persistence) sees it through its enclosing namespace; the
    /// main program's settings dialog names the editor control of the same name
    /// (ObraNia.Sources.UI.Controls.DragonflySettingEditor) beside both usings, so this class can
    /// stand in neither of those namespaces.
    /// </summary>
    [DataContract(Name = "DragonflySettings", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class DragonflySettings
    {
        [DataMember(Name = "ViewType", Order = 0, IsRequired = false, EmitDefaultValue = false)]
        public int ViewType { get; set; }

        [DataMember(Name = "PtzLimit", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        public int PtzLimit { get; set; }

        [DataMember(Name = "ToggleViewOnDoubleClick", Order = 2, IsRequired = false, EmitDefaultValue = false)]
        public bool ToggleViewOnDoubleClick { get; set; }

        [DataMember(Name = "ToggleViewOnZoom", Order = 3, IsRequired = false, EmitDefaultValue = false)]
        public bool ToggleViewOnZoom { get; set; }

        [DataMember(Name = "ZoomInThreshold", Order = 4, IsRequired = false, EmitDefaultValue = false)]
        public int ZoomInThreshold { get; set; }

        [DataMember(Name = "ZoomOutThreshold", Order = 5, IsRequired = false, EmitDefaultValue = false)]
        public int ZoomOutThreshold { get; set; }

        [DataMember(Name = "RenderingOptimization", Order = 6, IsRequired = false, EmitDefaultValue = false)]
        public int RenderingOptimization { get; set; }

        [DataMember(Name = "ShowNameOverlay", Order = 7, IsRequired = false, EmitDefaultValue = false)]
        public bool ShowNameOverlay { get; set; }

        [DataMember(Name = "ShowDateOverlay", Order = 8, IsRequired = false, EmitDefaultValue = false)]
        public bool ShowDateOverlay { get; set; }

        [DataMember(Name = "ShowTimeOverlay", Order = 9, IsRequired = false, EmitDefaultValue = false)]
        public bool ShowTimeOverlay { get; set; }

        [DataMember(Name = "ShowMilliseconds", Order = 10, IsRequired = false, EmitDefaultValue = false)]
        public bool ShowMilliseconds { get; set; }

        [DataMember(Name = "OverlayFontSelection", Order = 11, IsRequired = false, EmitDefaultValue = false)]
        public int OverlayFontSelection { get; set; }

        [DataMember(Name = "OverlayFontSize", Order = 12, IsRequired = false, EmitDefaultValue = false)]
        public int OverlayFontSize { get; set; }

        /// <summary>
        /// Null until the user picks a font; callers then keep the player's own font.
        /// </summary>
        [DataMember(Name = "OverlayFontName", Order = 13, IsRequired = false, EmitDefaultValue = false)]
        public string OverlayFontName { get; set; }
    }
}
