using System;
using Dranetia.Endura;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    [Serializable]
    internal sealed class DranetiaEnduraSystem : DVRSystem
    {
        #region Members =================================================================================================
        /// <summary>A static random number generator for provider local use.</summary>
        /// <remarks>
        /// Note we use this to avoid conflicts from clients being in the same DRC3 instance. 
        /// Dranetia before was using the same port number causing RTP conflict.
        /// </remarks>
        private static Random _port;
        #endregion ======================================================================================================

        internal DranetiaEnduraSystem(string address, int port, string username, string password)
            : base(address, address, port, username, password, SystemType.DranetiaEndura)
        {
        }

        internal override bool HasUserRight(UserRightList r)
        {
            return true;
        }

        protected override RecorderCollection GetRecorders()
        {
            IRecorder recorder = SourceFactory.Instance.FindOrCreateEndpoint<DranetiaEnduraSource>(
                IPAddress,
                Port,
                Username,
                Password);

            // If the factory returns an endpoint of another type, null is returned instead of a
            // collection.
            if (recorder is DranetiaEnduraSource)
            {
                DranetiaEnduraSource dranetiaSource = recorder as DranetiaEnduraSource;
                dranetiaSource.Name = this.Name;
                dranetiaSource.DVRSystem = this;
                // The shared endpoint takes this system's name and is linked back to it, so the
                // last system to call this names it.
                return new RecorderCollection(1) { recorder };
            }

            return null;
        }

        /// <summary>Gets a random (but valid) even port number for a 
        /// multicast SDP connection to utilize.</summary>
        /// <remarks>This is made available to all Dranetia providers.</remarks>
        /// <returns>The port number.</returns>
        internal static Int32 FindAvailablePort()
        {
            if (_port == null)
            {
                _port = new Random();
            }

            // Next excludes its upper bound, so values run from 10000 to 65534.
            Int32 retVal = _port.Next(10000, 65535);
            // Odd values are rounded down to keep the port even, leaving the next odd port free.
            // For example, 40001 becomes 40000. The result stays at 10000 or above because 10000
            // is even.
            if (retVal % 2 == 1)
            {
                retVal--;
            }
            return retVal;
        }
    }
}
