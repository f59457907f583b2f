namespace DVDCDWriter
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface: new CFoxBurner() creates CFoxBurnerClass. It carries the IID of its
    /// default interface ICDWriter and adds the class's events.
    /// </summary>
    [ComImport, Guid("F9CBD1B4-BFDF-4C5D-B408-5FB21316E07B"), CoClass(typeof(CFoxBurnerClass))]
    public interface CFoxBurner : ICDWriter, _ICDWriterEvents_Event
    {
    }

    /// <summary>
    /// The .NET events of _ICDWriterEvents; adding a handler advises a sink on the component's
    /// connection point through _ICDWriterEvents_EventProvider.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden), ComEventInterface(typeof(_ICDWriterEvents), typeof(_ICDWriterEvents_EventProvider))]
    public interface _ICDWriterEvents_Event
    {
        event _ICDWriterEvents_ProgressEventHandler Progress;
        event _ICDWriterEvents_HasUserCancelledEventHandler HasUserCancelled;
    }
}
