namespace DSGraphSupport
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface: new CGenericGraphManager() creates CGenericGraphManagerClass. It carries
    /// the IID of its default interface IGenericGraphManager2 and adds the class's events.
    /// </summary>
    [ComImport, Guid("2A14D35C-93C1-4C00-A9BA-AE4AF5D65D93"), CoClass(typeof(CGenericGraphManagerClass))]
    public interface CGenericGraphManager : IGenericGraphManager2, _IGenericGraphManagerEvents_Event
    {
    }

    /// <summary>
    /// Coclass interface of CBandwidthControlClass, with the IID of its default interface
    /// IBandwidthControl2.
    /// </summary>
    [ComImport, Guid("D9991FFF-BE8A-405B-9FA4-AA9112807691"), CoClass(typeof(CBandwidthControlClass))]
    public interface CBandwidthControl : IBandwidthControl2
    {
    }

    /// <summary>
    /// The .NET events of _IGenericGraphManagerEvents; adding a handler advises a sink on the
    /// component's connection point through _IGenericGraphManagerEvents_EventProvider.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden), ComEventInterface(typeof(_IGenericGraphManagerEvents), typeof(_IGenericGraphManagerEvents_EventProvider))]
    public interface _IGenericGraphManagerEvents_Event
    {
        event _IGenericGraphManagerEvents_OnNewSampleEventHandler OnNewSample;
        event _IGenericGraphManagerEvents_OnNewGraphEventEventHandler OnNewGraphEvent;
        event _IGenericGraphManagerEvents_OnNewTDSampleEventHandler OnNewTDSample;
    }

    /// <summary>
    /// Listed among the interfaces of CGenericGraphManagerClass, which declares no member for it,
    /// and no caller uses it. Its IID is in none of the files, so it is not ComImport: the runtime
    /// derives an IID from the name, and casting the native object to it fails.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IIntegralVideoControl
    {
    }
}
