/*
 * Represents a Dranetia 4x00 system and reaches its single recorder through the endpoint shared by
 * SourceFactory for the same address, port and credentials. Rights checks read the logged-in
 * user's group flags from that recorder's connection, and GetRecorders links the recorder back to
 * this system.
 */
using System;
using Integral.ErrorHandler;
using ObraNia.Sources;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents an Dranetia 4600 system.
    /// </summary>
    [Serializable]
    internal sealed class Dranetia4600System : DVRSystem
    {
        /// <summary>
        /// The address is passed for both of the first two base parameters.
        /// </summary>
        internal Dranetia4600System(string address, int port, string username, string password)
            : base(address, address, port, username, password, SystemType.Dranetia4x00) { }

        /// <summary>
        /// Determines if the current System [Username] has the rights to perform the specified action.
        /// </summary>
        /// <param name="r">Right to check against.</param>
        /// <returns>True = Value granted; False = Access denied.</returns>
        internal override bool HasUserRight(UserRightList r)
        {
            // FindOrCreateEndpoint returns the source registered for these settings, or a new one,
            // so rights checks reuse an existing connection.
            IRecorder source = SourceFactory.Instance.FindOrCreateEndpoint<Dranetia4600Source>(
                 base.IPAddress, base.Port, base.Username, base.Password);

            if (source is Dranetia4600Source)
            {
                Dranetia4600Source dranetia4600 = source as Dranetia4600Source;
                Dranetia4600Connection conn = dranetia4600.Connection;

                // Each mapped right is granted only when its group flag equals exactly 1; export
                // and print share EnableExport, and both PTZ rights share EnablePtz.
                switch (r)
                {
                    case UserRightList.ExportUser:
                    case UserRightList.PrintUser:
                        return conn.UserGroupInfo.EnableExport == 1;

                    case UserRightList.RecordedVideoViewer:
                        return conn.UserGroupInfo.EnableSearch == 1;

                    case UserRightList.PTZUser:
                    case UserRightList.PTZAdmin:
                        return conn.UserGroupInfo.EnablePtz == 1;
                }

                // Any right not listed above is granted, as is every right when the endpoint is
                // not a Dranetia4600Source.
                return true;
            }
            return true;
        }

        protected override RecorderCollection GetRecorders()
        {
            IRecorder recorder = SourceFactory.Instance.FindOrCreateEndpoint<Dranetia4600Source>(
                base.IPAddress, base.Port, base.Username, base.Password);

            if (recorder is Dranetia4600Source)
            {
                Dranetia4600Source source = recorder as Dranetia4600Source;
                // The source takes the system's name and a back-reference to it; the returned
                // collection then holds just this one recorder, and null is returned when the
                // endpoint has another type.
                source.Name = base.Name;
                source.DVRSystem = this;
                return new RecorderCollection(1) { source };
            }
            return null;
        }
    }
}
