/*
 * Resolves a context object into the DVR systems, transactional data sources, recorders, cameras,
 * audio channels, data channels or render groups it refers to. The context can be a system, a
 * source, a stream collection, a stream, a render info, or a sequence of streams or render infos.
 * Each public method is a chain of runtime type tests, and the first matching branch wins. When no
 * branch yields a result, the method falls back to an empty array. Systems come either from
 * SystemFactory.Systems or by walking from a recorder source up to its DVR system through
 * GetDvrSystem. Recorders, cameras and channels are gathered by walking down from a DVR system to
 * its recorders, and many of those descents skip anything not reporting Connected. Some methods
 * reuse each other: GetRecorders(null) enumerates GetDvrSystems(null), and an IntegralSystem is
 * re-dispatched as its DvrSystem or DataSource.
 */
using System;
using System.Collections.Generic;

using ObraNia.Sources;
using Integral.Common.Persistence;

namespace ObraNia.Sources.Context
{
    internal static class ICSDataRetriever
    {
        #region  Systems

        /// <summary>
        /// Maps the context to DVR systems. A null context means every DVR system known to the
        /// factory. The group context marker object means only DVR systems that have at least one
        /// render group. Sources, streams and render infos are mapped to the DVR system that owns
        /// their recorder source.
        /// </summary>
        public static IEnumerable<IDVRSystem> GetDvrSystems( object ctx )
        {
            IEnumerable<IDVRSystem> result = null;

            if ( ctx == null )
            {
                // Return all IDVRSystem instances from the systems factory
                List<IDVRSystem> systems = new List<IDVRSystem>();
                // SystemFactory.Systems holds endpoints of several kinds, so only those that are
                // also IDVRSystem are kept.
                foreach ( INetworkEndpoint system in SystemFactory.Systems )
                {
                    if ( system is IDVRSystem )
                        systems.Add( system as IDVRSystem );
                }

                result = systems;
            }
            else if ( object.ReferenceEquals( ctx, ICSContextProvider.SystemGroupContextObject ) )
            {
                // Return all IDVRSystem instances with defined groups
                List<IDVRSystem> systems = new List<IDVRSystem>();
                foreach ( INetworkEndpoint system in SystemFactory.Systems )
                {
                    // A system with an empty Groups collection is left out, so it never appears
                    // under the group branch of the tree.
                    if ( system is IDVRSystem &&
                        ( system as IDVRSystem ).Groups.Count > 0 )
                    {
                        systems.Add( system as IDVRSystem );
                    }
                }

                result = systems;
            }
            else if ( ctx is IDVRSystem )
            {
                result = new IDVRSystem[] { ctx as IDVRSystem };
            }
            else if ( ctx is ISource )
            {
                // A source that is not a recorder has no DVR system, and result stays null, ending
                // as an empty array below.
                IDVRSystem dvr = GetDvrSystem( ctx as ISource );
                if ( dvr != null )
                    result = new IDVRSystem[] { dvr };
            }
            else if ( ctx is StreamCollection )
            {
                // HashBySource groups the collection by source; only the distinct source keys are
                // used here, and each one is mapped to its DVR system.
                IDictionary<ISource, StreamCollection> sources = ( ctx as StreamCollection ).HashBySource();
                List<IDVRSystem> systems = new List<IDVRSystem>();

                foreach ( ISource source in sources.Keys )
                {
                    IDVRSystem dvr = GetDvrSystem( source );
                    if ( dvr != null )
                        systems.Add( dvr );
                }

                result = systems;
            }
            else if ( ctx is IEnumerable<IStream> )
            {
                List<IDVRSystem> systems = new List<IDVRSystem>();

                foreach ( IStream stream in ctx as IEnumerable<IStream> )
                {
                    IDVRSystem dvr = GetDvrSystem( stream.Source );
                    // Many streams can share one recorder or DVR system, so Contains keeps each
                    // system once. For example, three streams on two recorders of one DVR yield a
                    // single entry.
                    if ( dvr != null && !systems.Contains( dvr ) )
                        systems.Add( dvr );
                }

                result = systems;
            }
            else if ( ctx is IStream )
            {
                IDVRSystem dvr = GetDvrSystem( ( ctx as IStream ).Source );
                if ( dvr != null )
                    result = new IDVRSystem[] { dvr };
            }
            else if ( ctx is IEnumerable<IStreamRenderInfo> )
            {
                List<IDVRSystem> systems = new List<IDVRSystem>();

                foreach ( IStreamRenderInfo renderInfo in ctx as IEnumerable<IStreamRenderInfo> )
                {
                    IDVRSystem dvr = GetDvrSystem( renderInfo.Source );
                    // Same de-duplication as for streams, keyed on each render info's Source.
                    if ( dvr != null && !systems.Contains( dvr ) )
                        systems.Add( dvr );
                }

                result = systems;
            }
            else if ( ctx is IStreamRenderInfo )
            {
                IDVRSystem dvr = GetDvrSystem( ( ctx as IStreamRenderInfo ).Source );
                if ( dvr != null )
                    result = new IDVRSystem[] { dvr };
            }

            // Branches that found nothing, and contexts of an unrecognised type, leave result
            // null; callers always get an empty array instead.
            if ( result == null )
                result = new IDVRSystem[ 0 ];

            return result;
        }

        /// <summary>
        /// Works like GetDvrSystems but keeps systems that implement ITransactionalDataSource. Here
        /// a source maps to itself when it implements that interface, instead of walking up to a
        /// DVR system.
        /// </summary>
        public static IEnumerable<ITransactionalDataSource> GetDataSystems( object ctx )
        {
            IEnumerable<ITransactionalDataSource> result = null;

            // A null context returns every transactional data source in SystemFactory.Systems,
            // whatever its connection state.
            if ( ctx == null )
            {
                // Return all ITransactionalDataSource instances from the systems factory
                List<ITransactionalDataSource> systems = new List<ITransactionalDataSource>();

                foreach ( INetworkEndpoint system in SystemFactory.Systems )
                {
                    if ( system is ITransactionalDataSource )
                        systems.Add( system as ITransactionalDataSource );
                }

                result = systems;
            }
            else if ( ctx is ITransactionalDataSource )
            {
                result = new ITransactionalDataSource[] { ctx as ITransactionalDataSource };
            }
            else if ( ctx is ISource )
            {
                // The ISource context itself is cast; if it does not implement
                // ITransactionalDataSource, result stays null and becomes an empty array.
                ITransactionalDataSource tds = ( ctx as ITransactionalDataSource );
                if ( tds != null )
                    result = new ITransactionalDataSource[] { tds };
            }
            else if ( ctx is StreamCollection )
            {
                IDictionary<ISource, StreamCollection> sources = (ctx as StreamCollection).HashBySource();
                List<ITransactionalDataSource> systems = new List<ITransactionalDataSource>();

                foreach ( ISource source in sources.Keys )
                {
                    // Each distinct source key of the collection is kept only if it is itself a
                    // transactional data source.
                    ITransactionalDataSource tds = source as ITransactionalDataSource;
                    if ( tds != null )
                        systems.Add( tds );
                }

                result = systems;
            }
            else if ( ctx is IEnumerable<IStream> )
            {
                List<ITransactionalDataSource> systems = new List<ITransactionalDataSource>();

                foreach ( IStream stream in ctx as IEnumerable<IStream> )
                {
                    ITransactionalDataSource tds = stream.Source as ITransactionalDataSource;
                    // Contains avoids listing the same data source once per stream that comes from
                    // it.
                    if ( tds != null && !systems.Contains( tds ) )
                        systems.Add( tds );
                }

                result = systems;
            }
            else if ( ctx is IStream )
            {
                ITransactionalDataSource tds = ( ctx as IStream ).Source as ITransactionalDataSource;
                if ( tds != null )
                    result = new ITransactionalDataSource[] { tds };
            }
            else if ( ctx is IEnumerable<IStreamRenderInfo> )
            {
                List<ITransactionalDataSource> systems = new List<ITransactionalDataSource>();

                foreach ( IStreamRenderInfo renderInfo in ctx as IEnumerable<IStreamRenderInfo> )
                {
                    ITransactionalDataSource tds = renderInfo.Source as ITransactionalDataSource;
                    // Render infos are de-duplicated on their Source in the same way as streams.
                    if ( tds != null && !systems.Contains( tds ) )
                        systems.Add( tds );
                }

                result = systems;
            }
            else if ( ctx is IStreamRenderInfo )
            {
                ITransactionalDataSource tds = ( ctx as IStreamRenderInfo ).Source as ITransactionalDataSource;
                if ( tds != null )
                    result = new ITransactionalDataSource[] { tds };
            }

            if ( result == null )
                result = new ITransactionalDataSource[ 0 ];

            return result;
        }

        #endregion

        #region Recorders

        /// <summary>
        /// Maps the context to recorders, either by descending from a DVR or integral system to its
        /// Recorders or by picking recorder sources out of streams and collections. Unmatched types
        /// fall to the final else and return an empty array.
        /// </summary>
        public static IEnumerable<IRecorder> GetRecorders( object ctx )
        {
            IEnumerable<IRecorder> result = null;

            if ( ctx == null )
            {
                List<IRecorder> recorders = new List<IRecorder>();
                // A null context is passed on, so this covers every DVR system in the factory.
                // Recorders are added without checking the connection state of the system or the
                // recorder.
                foreach ( IDVRSystem dvrSystem in ICSDataRetriever.GetDvrSystems( ctx ) )
                {
                    foreach ( IRecorder recorder in dvrSystem.Recorders )
                    {
                        recorders.Add( recorder );
                    }
                }

                result = recorders;
            }
            else if ( ctx is IDVRSystem )
            {
                IDVRSystem dvrSystem = ctx as IDVRSystem;
                // When the system is not connected, result is left unassigned here and becomes an
                // empty array below.
                if ( dvrSystem.ConnectionStatus == ConnectionState.Connected )
                    result = dvrSystem.Recorders;
            }
            else if ( ctx is ISource )
            {
                // Any ISource that is not an IRecorder yields an empty array here rather than
                // continuing to the later branches.
                if ( ctx is IRecorder )
                    result = new IRecorder[] { ctx as IRecorder };
                else
                    result = new IRecorder[ 0 ];
            }
            else if ( ctx is StreamCollection )
            {
                // Source keys are distinct, so no Contains check is needed to avoid duplicate
                // recorders.
                IDictionary<ISource, StreamCollection> sources = ( ctx as StreamCollection ).HashBySource();
                IList<IRecorder> recorders = new List<IRecorder>();

                foreach ( ISource source in sources.Keys )
                {
                    if ( source is IRecorder )
                        recorders.Add( source as IRecorder );
                }

                result = recorders;
            }
            else if ( ctx is IEnumerable<IStream> )
            {
                IList<IRecorder> recorders = new List<IRecorder>();

                foreach ( IStream stream in ctx as IEnumerable<IStream> )
                {
                    // Several streams typically share one recorder, so each recorder is added
                    // once. For example, four cameras on recorder R give [R].
                    if ( stream.Source is IRecorder )
                    {
                        IRecorder recorder = stream.Source as IRecorder;
                        if ( !recorders.Contains( recorder ) )
                            recorders.Add( recorder );
                    }
                }

                result = recorders;
            }
            else if ( ctx is IStream )
            {
                IStream stream = ctx as IStream;
                // When the stream's source is not a recorder, result stays null and is replaced by
                // an empty array before returning.
                if ( stream.Source is IRecorder )
                    result = new IRecorder[] { stream.Source as IRecorder };
            }
            else if ( ctx is IIntegralSystem )
            {
                // Unlike the IDVRSystem branch, this one lists the DVR system's recorders without
                // checking any connection state.
                IIntegralSystem integralSystem = ctx as IIntegralSystem;
                IList<IRecorder> recorders = new List<IRecorder>();

                if ( integralSystem != null )
                {
                    IDVRSystem dvrSystem = integralSystem.DvrSystem;
                    if ( dvrSystem != null )
                    {
                        foreach ( IRecorder recorder in dvrSystem.Recorders )
                        {
                            recorders.Add( recorder );
                        }
                    }
                }

                result = recorders;
            }
            else
                result = new IRecorder[ 0 ];

            // Catches the IDVRSystem branch when the system is not connected, and the IStream
            // branch when the source is not a recorder.
            if ( result == null )
                result = new IRecorder[ 0 ];

            return result;
        }

        #endregion

        #region  Cameras

        /// <summary>
        /// Maps the context to cameras. Unlike the system methods, a null context matches no branch
        /// and returns an empty array. Because ISource and StreamCollection are tested before the
        /// sequence branches, an object implementing several of these types is handled by the
        /// earliest matching test.
        /// </summary>
        public static IEnumerable<ICamera> GetCameras( object ctx )
        {
            IEnumerable<ICamera> result;

            // The IntegralSystem class is tested before IDVRSystem. An integral system contributes
            // cameras only when it is connected, flagged as a DVR system and has a non-null
            // DvrSystem.
            if ( ctx is IntegralSystem )
            {
                IntegralSystem integralSystem = ctx as IntegralSystem;
                List<ICamera> cameras = new List<ICamera>();

                // The recursive call lands in the IDVRSystem branch below, which applies its own
                // connection checks.
                if ( integralSystem.IsConnected && integralSystem.IsDvrSystem )
                {
                    IDVRSystem dvrSystem = integralSystem.DvrSystem;
                    if ( dvrSystem != null )
                        cameras.AddRange( ICSDataRetriever.GetCameras( dvrSystem ) );
                }

                result = cameras;
            }
            else if ( ctx is IDVRSystem )
            {
                IDVRSystem dvrSystem = ctx as IDVRSystem;
                List<ICamera> cameras = new List<ICamera>();

                // Only a connected DVR system is searched, and within it only connected recorders
                // contribute cameras. For example, a system with one connected and one
                // disconnected recorder returns just the first recorder's cameras.
                if ( dvrSystem.ConnectionStatus == ConnectionState.Connected )
                {
                    foreach ( IRecorder recorder in dvrSystem.Recorders )
                    {
                        if ( recorder.ConnectionStatus == ConnectionState.Connected )
                            cameras.AddRange( recorder.Cameras );
                    }
                }

                result = cameras;
            }
            else if ( ctx is ISource )
            {
                // Returned as exposed by the source, without copying into a new list.
                result = ( ctx as ISource ).Cameras;
            }
            else if ( ctx is StreamCollection )
            {
                result = ( ctx as StreamCollection ).Cameras;
            }
            else if ( ctx is IEnumerable<IStream> )
            {
                List<ICamera> cameras = new List<ICamera>();

                // Streams that are not cameras, such as audio or data channels, are filtered out.
                foreach ( IStream stream in ctx as IEnumerable<IStream> )
                {
                    if ( stream is ICamera )
                        cameras.Add( stream as ICamera );
                }

                result = cameras;
            }
            else if ( ctx is CameraCollection )
            {
                // The CameraCollection and IEnumerable<ICamera> branches return the context object
                // itself, so the caller receives the same instance.
                result = ctx as CameraCollection;
            }
            else if ( ctx is IEnumerable<ICamera> )
            {
                result = ctx as IEnumerable<ICamera>;
            }
            else if ( ctx is IStream )
            {
                // A non-camera stream gives an empty array.
                if ( ctx is ICamera )
                    result = new ICamera[] { ctx as ICamera };
                else
                    result = new ICamera[ 0 ];
            }
            else if ( ctx is IEnumerable<IStreamRenderInfo> )
            {
                List<ICamera> cameras = new List<ICamera>();

                foreach ( IStreamRenderInfo renderInfo in ctx as IEnumerable<IStreamRenderInfo> )
                {
                    // For render infos, the camera is taken from the Stream property, not the
                    // Source used by the system methods.
                    if ( renderInfo.Stream is ICamera )
                        cameras.Add( renderInfo.Stream as ICamera );
                }

                result = cameras;
            }
            else if ( ctx is IStreamRenderInfo )
            {
                if ( ( ctx as IStreamRenderInfo ).Stream is ICamera )
                    result = new ICamera[] { ( ctx as IStreamRenderInfo ).Stream as ICamera };
                else
                    result = new ICamera[ 0 ];
            }
            else
                result = new ICamera[ 0 ];

            return result;
        }

        #endregion

        #region  Channels

        /// <summary>
        /// Same dispatch as GetCameras, but selecting IAudioChannel instances. Integral and DVR
        /// systems are searched only through connected recorders, and a null or unrecognised
        /// context returns an empty array.
        /// </summary>
        public static IEnumerable<IAudioChannel> GetAudioChannels( object ctx )
        {
            IEnumerable<IAudioChannel> result;

            if ( ctx is IntegralSystem )
            {
                IntegralSystem integralSystem = ctx as IntegralSystem;
                List<IAudioChannel> channels = new List<IAudioChannel>();

                // Both the connection flag and the DVR flag must be set before the nested DVR
                // system is re-dispatched.
                if ( integralSystem.IsConnected && integralSystem.IsDvrSystem )
                {
                    IDVRSystem dvrSystem = integralSystem.DvrSystem;
                    if ( dvrSystem != null )
                        channels.AddRange( ICSDataRetriever.GetAudioChannels( dvrSystem ) );
                }

                result = channels;
            }
            else if ( ctx is IDVRSystem )
            {
                List<IAudioChannel> channels = new List<IAudioChannel>();

                // Disconnected systems and disconnected recorders contribute no channels.
                if ( ( ctx as IDVRSystem ).ConnectionStatus == ConnectionState.Connected )
                {
                    foreach ( IRecorder recorder in ( ctx as IDVRSystem ).Recorders )
                    {
                        if ( recorder.ConnectionStatus == ConnectionState.Connected )
                            channels.AddRange( recorder.AudioChannels );
                    }
                }

                result = channels;
            }
            else if ( ctx is ISource )
            {
                result = ( ctx as ISource ).AudioChannels;
            }
            else if ( ctx is StreamCollection )
            {
                result = ( ctx as StreamCollection ).AudioChannels;
            }
            else if ( ctx is IEnumerable<IStream> )
            {
                List<IAudioChannel> channels = new List<IAudioChannel>();

                foreach ( IStream stream in ctx as IEnumerable<IStream> )
                {
                    if ( stream is IAudioChannel )
                        channels.Add( stream as IAudioChannel );
                }

                result = channels;
            }
            else if ( ctx is AudioChannelCollection )
            {
                // Collection contexts are returned as the same instance.
                result = ctx as AudioChannelCollection;
            }
            else if ( ctx is IEnumerable<IAudioChannel> )
            {
                result = ctx as IEnumerable<IAudioChannel>;
            }
            else if ( ctx is IStream )
            {
                // A stream that is not an audio channel yields an empty array.
                if ( ctx is IAudioChannel )
                    result = new IAudioChannel[] { ctx as IAudioChannel };
                else
                    result = new IAudioChannel[ 0 ];
            }
            else if ( ctx is IEnumerable<IStreamRenderInfo> )
            {
                List<IAudioChannel> channels = new List<IAudioChannel>();

                foreach ( IStreamRenderInfo renderInfo in ctx as IEnumerable<IStreamRenderInfo> )
                {
                    if ( renderInfo.Stream is IAudioChannel )
                        channels.Add( renderInfo.Stream as IAudioChannel );
                }

                result = channels;
            }
            else if ( ctx is IStreamRenderInfo )
            {
                if ( ( ctx as IStreamRenderInfo ).Stream is IAudioChannel )
                    result = new IAudioChannel[] { ( ctx as IStreamRenderInfo ).Stream as IAudioChannel };
                else
                    result = new IAudioChannel[ 0 ];
            }
            else
                result = new IAudioChannel[ 0 ];

            return result;
        }

        /// <summary>
        /// Same dispatch as GetAudioChannels, but selecting IDataChannel instances. An integral
        /// system can contribute from both its DVR system and its data source.
        /// DataChannelCollection and IEnumerable&lt;IDataChannel&gt; are tested before
        /// IEnumerable&lt;IStream&gt;, so a data channel sequence is returned as the same instance
        /// rather than filtered.
        /// </summary>
        public static IEnumerable<IDataChannel> GetDataChannels( object ctx )
        {
            IEnumerable<IDataChannel> result;

            if ( ctx is IntegralSystem )
            {
                IntegralSystem integralSystem = ctx as IntegralSystem;
                List<IDataChannel> channels = new List<IDataChannel>();

                // A connected integral system can be both a DVR and a TD system. Channels from
                // both are appended to the same list in that order.
                if ( integralSystem.IsConnected )
                {
                    if ( integralSystem.IsDvrSystem )
                    {
                        IDVRSystem dvrSystem = integralSystem.DvrSystem;
                        if ( dvrSystem != null )
                            channels.AddRange( ICSDataRetriever.GetDataChannels( dvrSystem ) );
                    }

                    if ( integralSystem.IsTdSystem )
                    {
                        // The data source goes back through this method's type tests, so it
                        // contributes only if it matches one of the branches.
                        IDataSource dataSource = integralSystem.DataSource;
                        if ( dataSource != null )
                            channels.AddRange( ICSDataRetriever.GetDataChannels( dataSource ) );
                    }
                }

                result = channels;
            }
            else if ( ctx is IDVRSystem )
            {
                List<IDataChannel> channels = new List<IDataChannel>();

                // Only connected recorders of a connected DVR system contribute data channels.
                if ( ( ctx as IDVRSystem ).ConnectionStatus == ConnectionState.Connected )
                {
                    foreach ( IRecorder recorder in ( ctx as IDVRSystem ).Recorders )
                    {
                        if ( recorder.ConnectionStatus == ConnectionState.Connected )
                            channels.AddRange( recorder.DataChannels );
                    }
                }

                result = channels;
            }
            else if ( ctx is ISource )
            {
                result = ( ctx as ISource ).DataChannels;
            }
            else if ( ctx is StreamCollection )
            {
                result = ( ctx as StreamCollection ).DataChannels;
            }
            else if ( ctx is DataChannelCollection )
            {
                result = ctx as DataChannelCollection;
            }
            else if ( ctx is IEnumerable<IDataChannel> )
            {
                result = ctx as IEnumerable<IDataChannel>;
            }
            else if ( ctx is IEnumerable<IStream> )
            {
                List<IDataChannel> channels = new List<IDataChannel>();

                foreach ( IStream stream in ctx as IEnumerable<IStream> )
                {
                    if ( stream is IDataChannel )
                        channels.Add( stream as IDataChannel );
                }

                result = channels;
            }
            else if ( ctx is IStream )
            {
                if ( ctx is IDataChannel )
                    result = new IDataChannel[] { ctx as IDataChannel };
                else
                    result = new IDataChannel[ 0 ];
            }
            else if ( ctx is IEnumerable<IStreamRenderInfo> )
            {
                List<IDataChannel> channels = new List<IDataChannel>();

                foreach ( IStreamRenderInfo renderInfo in ctx as IEnumerable<IStreamRenderInfo> )
                {
                    // The data channel is taken from each render info's Stream.
                    if ( renderInfo.Stream is IDataChannel )
                        channels.Add( renderInfo.Stream as IDataChannel );
                }

                result = channels;
            }
            else if ( ctx is IStreamRenderInfo )
            {
                if ( ( ctx as IStreamRenderInfo ).Stream is IDataChannel )
                    result = new IDataChannel[] { ( ctx as IStreamRenderInfo ).Stream as IDataChannel };
                else
                    result = new IDataChannel[ 0 ];
            }
            else
                result = new IDataChannel[ 0 ];

            return result;
        }

        #endregion

        #region  RenderGroups

        /// <summary>
        /// Only a DVR system context yields render groups, and only while it is connected. Every
        /// other context, including null, gives an empty array.
        /// </summary>
        public static IEnumerable<RenderGroup> GetRenderGroups( object ctx )
        {
            IEnumerable<RenderGroup> result;

            if ( ctx is IDVRSystem )
            {
                IDVRSystem dvrSystem = ctx as IDVRSystem;
                List<RenderGroup> groups = new List<RenderGroup>();

                if ( ( ctx as IDVRSystem ).ConnectionStatus == ConnectionState.Connected )
                {
                    // Groups are copied into a new list, so the caller does not enumerate
                    // dvrSystem.Groups directly.
                    foreach ( RenderGroup group in dvrSystem.Groups )
                    {
                        groups.Add( group );
                    }
                }

                result = groups;
            }
            else
                result = new RenderGroup[ 0 ];

            return result;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Walks up from a recorder source to the DVR system that owns it. Any other source, and a
        /// null source, gives null, which the callers above filter out.
        /// </summary>
        private static IDVRSystem GetDvrSystem( ISource source )
        {
            return ( source is IRecorder ) ? ( source as IRecorder ).DVRSystem : null;
        }
        #endregion
    }
}
