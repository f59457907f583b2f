/*
 * Receives the burner's callbacks and forwards each one to whichever delegate is stored in its
 * public fields; a callback with no delegate is ignored.
 */
namespace DVDCDWriter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ICDWriterEvents_SinkHelper : _ICDWriterEvents
    {

        public _ICDWriterEvents_ProgressEventHandler m_ProgressDelegate;
        public _ICDWriterEvents_HasUserCancelledEventHandler m_HasUserCancelledDelegate;
        /// <summary>
        /// Connection cookie for this sink, 0 until assigned.
        /// </summary>
        public int m_dwCookie;

        public void Progress(int Step, int PercentComplete)
        {
            if (m_ProgressDelegate != null)
            {
                m_ProgressDelegate(Step, PercentComplete);
                return;
            }
        }

        /// <summary>
        /// Bridges the ref form to the delegate's out form, so a handler must assign Cancel.
        /// </summary>
        public void HasUserCancelled(ref int Cancel)
        {
            if (m_HasUserCancelledDelegate != null)
            {
                m_HasUserCancelledDelegate(out Cancel);
                return;
            }
        }

        void _ICDWriterEvents.HasUserCancelled(out int Cancel)
        {
            // Preset to 0 so the COM caller gets 0, not an unassigned value, when no delegate is
            // set.
            Cancel = 0;
            HasUserCancelled(ref Cancel);
        }

        internal _ICDWriterEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ProgressDelegate = null;
            m_HasUserCancelledDelegate = null;
        }
    }
}
