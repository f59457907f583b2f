/*
 * A DVR system that exposes exactly one recorder. That recorder is a Dranetia8x00Source which
 * SourceFactory finds or creates from this system's address, port and credentials.
 */
using System;

namespace ObraNia.Sources
{
    [Serializable]
    internal sealed class Dranetia8x00System : DVRSystem
    {
        #region construction / initialization

        /// <summary>
        /// The address is passed as both name and address.
        /// </summary>
        internal Dranetia8x00System(string address, int port, string username, string password)
            : base(address, address, port, username, password, SystemType.Dranetia8x00)
        {

        }
        #endregion construction / initialization

        /// <summary>
        /// Every user-right check passes.
        /// </summary>
        internal override bool HasUserRight(UserRightList r)
        {
            return true;
        }

        protected override RecorderCollection GetRecorders()
        {
            IRecorder recorder =
                SourceFactory.Instance.FindOrCreateEndpoint<Dranetia8x00Source>(IPAddress, Port, Username, Password);

            // Any other endpoint type yields null rather than an empty collection.
            if (recorder is Dranetia8x00Source)
            {
                Dranetia8x00Source source8100 = recorder as Dranetia8x00Source;
                // The back-reference lets the source's OpenCore write LastError to this system.
                source8100.Name = this.Name;
                source8100.DVRSystem = this;

                return new RecorderCollection(1) { source8100 };
            }
            else
            {
                return null;
            }
        }
    }
}
