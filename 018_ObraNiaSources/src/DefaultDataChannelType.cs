namespace ObraNia.Sources
{
    /// <summary>
    /// Where a recorder's own data channel types stand in its DataChannelTypes: a recorder source
    /// has one, its notifications, first.
    /// </summary>
    internal enum DefaultDataChannelType
    {
        Notification = 0
    }
}
