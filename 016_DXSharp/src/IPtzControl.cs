/*
 * Controls a camera's pan and tilt, zoom, focus and iris, presets, pattern recording and replay,
 * and aux outputs. The Max properties report the upper limits for speeds and for preset and
 * pattern numbers.
 */
namespace DXSharp
{
    public interface IPtzControl
    {
        int MaxPanSpeed { get; }

        int MaxTiltSpeed { get; }

        int MaxZoomSpeed { get; }

        int MaxFocusSpeed { get; }
        
        int MaxIrisSpeed { get; }

        int MaxPresetNumber { get; }

        int MaxPatternNumber { get; }

        void PanTilt(int pan, int tilt);

        void Zoom(int speed);

        void Preset(int preset, bool set);

        void PatternRecord(int pattern, bool start);

        void Pattern(int pattern);

        void Aux(int aux, bool on);

        void Focus(int speed);

        void Iris(int speed);

        void Start();

        void Stop();
    }
}
