/*
 * Transaction manager contract: an enumerable, disposable item destination with aggregated events.
 * Its inputs are added as channels, whole DVR systems, or recorders, either singly or in batches.
 */
using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    public interface IDataTransactionManager : IDataTransactionItemDestination, IEventAggregate, System.Collections.IEnumerable, IDisposable
    {
        void Add(IDataChannel channel);
        void Add(IEnumerable<IDataChannel> channels);
        void Add(IDVRSystem system);
        void Add(IEnumerable<IRecorder> recorders);
        void Add(IRecorder recorder);
    }
}
