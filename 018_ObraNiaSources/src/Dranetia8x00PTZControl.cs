/*
 * Adds no behavior of its own; all PTZ control comes from DXPtzControlBase, given the system and
 * channel.
 */
using DXSharp;
using DXSharp.DX8100;
using System;
namespace ObraNia.Sources
{
    [Serializable()]
    class Dranetia8x00PTZControl : DXPtzControlBase
    {
        public Dranetia8x00PTZControl(DX8100System system, IChannel channel)
            : base(system, channel)
        {
        }
    }
}
