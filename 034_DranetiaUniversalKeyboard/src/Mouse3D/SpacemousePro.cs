using System.Collections.Generic;

namespace Dranetia.UniversalKeyboard.Mouse3D
{
    internal interface ISpacemousePro
    {
        /// <summary>Decodes one raw input report.</summary>
        SpacemousePro.SpacemouseData ProcessData(byte[] rawData);

        /// <summary>Takes the axes as they are now as the rest position.</summary>
        void Rezero();
    }

    /// <summary>
    /// Decodes the Spacemouse Pro's input reports: the translation report ("straight"), the
    /// rotation report and the key report, each laid out as SpaceMouseControls.InputData.
    /// </summary>
    internal class SpacemousePro : ISpacemousePro
    {
        public enum ReportType
        {
            UNKNOWN,
            STRAIGHT,
            ROTATION,
            KEY
        }

        /// <summary>
        /// The keys as the bits that MouseButtonCommands tests.
        /// </summary>
        public enum Keys : uint
        {
            NodeSelect = 0x1,
            CameraSelector = 0x2,
            PrevCamera = 0x4,
            NextCamera = 0x8,
            CloseIris = 0x10,
            OpenIris = 0x20,
            IncreaseFocus = 0x40,
            DecreaseFocus = 0x80,
            GoLive = 0x200,
            QuickSearch = 0x400,
            ActivatePtz = 0x800,
            PresetHome = 0x1000,
            ActivateFullScreen = 0x4000,
        }

        public class SpacemouseData
        {
            public ReportType reportType;

            // translation report
            public int X;
            public int Y;
            public int updown;

            // rotation report
            public int rotationX;
            public int rotationY;
            public int Z;

            // key report
            public List<Keys> PressedKeys = new List<Keys>();
        }

        /// <summary>
        /// Report ID (byte 0) of each report type. The device's IDs are not in the code present:
        /// they are 1, 2, 3 in the order ReportType names them (0 is the ID of no report ID).
        /// </summary>
        private static readonly Dictionary<byte, ReportType> ReportIds = new Dictionary<byte, ReportType>
        {
            { 1, ReportType.STRAIGHT }, { 2, ReportType.ROTATION }, { 3, ReportType.KEY }
        };

        /// <summary>
        /// Key code (SpaceMouseInputData.Keys, 255 = no key) of each key. The device's codes are not
        /// in the code present: they are 0 to 12 in the order of Keys.
        /// </summary>
        private static readonly Dictionary<byte, Keys> KeyCodes = new Dictionary<byte, Keys>
        {
            { 0, Keys.NodeSelect }, { 1, Keys.CameraSelector }, { 2, Keys.PrevCamera }, { 3, Keys.NextCamera },
            { 4, Keys.CloseIris }, { 5, Keys.OpenIris }, { 6, Keys.IncreaseFocus }, { 7, Keys.DecreaseFocus },
            { 8, Keys.GoLive }, { 9, Keys.QuickSearch }, { 10, Keys.ActivatePtz }, { 11, Keys.PresetHome },
            { 12, Keys.ActivateFullScreen }
        };

        private const byte NoKey = 255;

        private readonly int[] _lastStraight = new int[3];
        private readonly int[] _lastRotation = new int[3];
        private readonly int[] _zeroStraight = new int[3];
        private readonly int[] _zeroRotation = new int[3];

        public SpacemouseData ProcessData(byte[] rawData)
        {
            SpaceMouseControls.InputData report = SpaceMouseControls.GetInputReport(rawData);
            SpacemouseData data = new SpacemouseData();
            ReportType type;
            data.reportType = ReportIds.TryGetValue(report.t, out type) ? type : ReportType.UNKNOWN;

            switch (data.reportType)
            {
                case ReportType.STRAIGHT:
                    ReadAxes(report, _lastStraight);
                    data.X = _lastStraight[0] - _zeroStraight[0];
                    data.Y = _lastStraight[1] - _zeroStraight[1];
                    data.updown = _lastStraight[2] - _zeroStraight[2];
                    break;
                case ReportType.ROTATION:
                    ReadAxes(report, _lastRotation);
                    data.rotationX = _lastRotation[0] - _zeroRotation[0];
                    data.rotationY = _lastRotation[1] - _zeroRotation[1];
                    data.Z = _lastRotation[2] - _zeroRotation[2];
                    break;
                case ReportType.KEY:
                    foreach (byte code in report.d.Keys)
                    {
                        Keys key;
                        if (code != NoKey && KeyCodes.TryGetValue(code, out key))
                            data.PressedKeys.Add(key);
                    }
                    break;
            }

            return data;
        }

        public void Rezero()
        {
            _lastStraight.CopyTo(_zeroStraight, 0);
            _lastRotation.CopyTo(_zeroRotation, 0);
        }

        /// <summary>
        /// The three 16-bit axis fields as signed values.
        /// </summary>
        private static void ReadAxes(SpaceMouseControls.InputData report, int[] axes)
        {
            for (int i = 0; i < axes.Length; i++)
                axes[i] = (short)report.d.Joystick[i];
        }
    }
}
