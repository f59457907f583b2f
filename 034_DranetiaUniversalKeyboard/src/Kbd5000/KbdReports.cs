using Dranetia.UniversalKeyboard.Win32;
using KbdControls = Dranetia.UniversalKeyboard.Kbd5000.Kbd5000.KbdControls;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    /// <summary>
    /// An input report of a KBD5000 module laid out as KbdControls.InputData.
    /// </summary>
    internal class KbdInputReport : InputReport
    {
        public KbdInputReport(HIDDevice device)
            : base(device)
        {
        }

        public KbdControls.InputData ReportData { get; private set; }

        public override void ProcessData()
        {
            ReportData = KbdControls.GetInputReport(Buffer);
        }
    }

    /// <summary>
    /// An output report of a KBD5000 module holding the bytes given to SendData.
    /// </summary>
    internal class KbdOutputReport : OutputReport
    {
        public KbdOutputReport(HIDDevice device)
            : base(device)
        {
        }

        public void SendData(byte[] data)
        {
            SetBuffer(data);
        }
    }
}
