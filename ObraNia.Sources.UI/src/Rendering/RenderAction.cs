namespace ObraNia.Sources.UI
{
    /// <summary>
    /// What a render extension does with streams dropped on a panel item. Replace puts them in the
    /// item in place of what it shows, ReplaceView too where the item shows streams; AddView and
    /// AddDataResult (a data channel's results counted) add them to what the item shows when the
    /// extension that shows it offers them; Clear empties the item; Forward is carried out without
    /// being offered to the user when another choice exists; the others are carried out by the
    /// extension itself in RenderRange (the item is handed the streams as for Replace).
    /// </summary>
    public enum RenderAction
    {
        Replace,
        Clear,
        Forward,
        AddView,
        ReplaceView,
        AddDataResult,
        CreateRenderPanel,
        Other
    }
}
