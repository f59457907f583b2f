/*
 * Pins an object with a GCHandle so that Pointer gives a fixed address until Dispose or the
 * finalizer releases the pin. Dispose also suppresses finalization, and GCHandle.Alloc throws for
 * objects that cannot be pinned.
 */
using System;
using System.Runtime.InteropServices;

namespace ObraNia.Sources.Util
{
    public class Pinned : IDisposable
    {
        public Pinned(Object value)
        {
            Handle = GCHandle.Alloc(value, GCHandleType.Pinned);
            Pointer = Handle.AddrOfPinnedObject();
        }

        ~Pinned()
        {
            DisposeInternal();
        }

        public GCHandle Handle { get; private set; }

        public IntPtr Pointer { get; private set; }

        public void Dispose()
        {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }

        void DisposeInternal()
        {
            Pointer = IntPtr.Zero;
            if (Handle.IsAllocated)
                Handle.Free();
        }
    }
}
