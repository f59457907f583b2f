namespace IntegralAudioRemote;

/// <summary>
/// Coclass interface: new CAudioRemoteClient() creates CAudioRemoteClientClass. It carries the IID
/// of its default interface IAudioRemoteClient and adds the class's events.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("5C1756DA-8F82-4B59-99B0-FDF2F3BFDB2B")]
[System.Runtime.InteropServices.CoClass(typeof(CAudioRemoteClientClass))]
public interface CAudioRemoteClient : IAudioRemoteClient, _IAudioRemoteClientEvents_Event
{
}

/// <summary>
/// Coclass interface of CAudioRemoteHostClass, with the IID of its default interface
/// IAudioRemoteHost.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("2F430CFE-30E5-4B9F-A4A2-FF6573464EEE")]
[System.Runtime.InteropServices.CoClass(typeof(CAudioRemoteHostClass))]
public interface CAudioRemoteHost : IAudioRemoteHost, _IAudioRemoteHostEvents_Event
{
}

/// <summary>
/// The host's source interface declares no events; its IID is the one
/// _IAudioRemoteHostEvents_EventProvider looks up.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
[System.Runtime.InteropServices.Guid("E9BEF42F-B96D-4439-A5C6-17399F9D97A4")]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
public interface _IAudioRemoteHostEvents
{
}

/// <summary>
/// The .NET event of _IAudioRemoteClientEvents; adding a handler advises a sink on the
/// component's connection point through _IAudioRemoteClientEvents_EventProvider.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ComEventInterface(typeof(_IAudioRemoteClientEvents), typeof(_IAudioRemoteClientEvents_EventProvider))]
public interface _IAudioRemoteClientEvents_Event
{
    event _IAudioRemoteClientEvents_OnStatusChangeEventHandler OnStatusChange;
}

[System.Runtime.InteropServices.ComVisible(false)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ComEventInterface(typeof(_IAudioRemoteHostEvents), typeof(_IAudioRemoteHostEvents_EventProvider))]
public interface _IAudioRemoteHostEvents_Event
{
}
