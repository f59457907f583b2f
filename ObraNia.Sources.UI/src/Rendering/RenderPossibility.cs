namespace ObraNia.Sources.UI
{
    /// <summary>
    /// One way of showing streams in a panel item: the action, the destination (the full type name
    /// of the control the streams are drawn in; null: none) and the extension that does it.
    /// </summary>
    public class RenderPossibility
    {
        public RenderAction RenderAction { get; set; }

        public string DestinationType { get; set; }

        public IRenderExtension RenderProvider { get; set; }

        /// <summary>
        /// The menu text: the action, and the destination's short type name when there is one.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(DestinationType))
                return RenderAction.ToString();
            return string.Format("{0} ({1})", RenderAction, DestinationType.Substring(DestinationType.LastIndexOf('.') + 1));
        }
    }
}
