/*
 * Internal player contract: render or unrender a stream's info, start, stop, and read the absolute
 * position.
 */
using System;

namespace ObraNia.Sources
{
    interface IInternalStreamPlayer
    {
        void Render(IStreamRenderInfo info);
        void Unrender(IStreamRenderInfo info);
        void Start();
        void Stop();
        DateTime AbsolutePosition { get; }
    }
}
