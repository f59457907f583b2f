/*
 * Adds the start/stop interface to the shared PTZ translation for DX4600 channels, forwarding
 * StartPtz and StopPtz to the device control and returning 0.
 */
namespace ObraNia.Sources
{
    using System;
    using DXSharp;
    using DXSharp.DX4600;

    [Serializable]
    class Dranetia4600PTZControl : DXPtzControlBase, IPTZStartStop
    {
        public Dranetia4600PTZControl(DX4600System system, IChannel channel) : base(system, channel)
        { }

        public int StartPtz()
        {
            PtzControl.Start();
            return 0;
        }

        public int StopPtz()
        {
            PtzControl.Stop();
            return 0;
        }
    }

}
