/*
 * Represents an RView recorder's event channel and builds the provider that polls it. The recorder
 * settings, meaning the enabled event types and the motion camera set, are stored through the
 * IRecorderDataChannel members. CreateProvider first reads the event filter and the motion camera
 * list from the render parameters, falls back to defaults, and passes both to a new
 * RViewDataChannelProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml.Serialization;
using Integral.Common.Utility;

namespace ObraNia.Sources
{
    [Serializable]
    sealed class RviewDataChannel : DataChannel, IRecorderDataChannel
    {
        CameraCollection _motionCameras = null;
        RecorderEventType _eventNotifications = RecorderEventType.EnableAll;

        internal RviewDataChannel(RViewSource source, string name, int number,
            IDataChannelType type)
            : base(source, name, number, type)
        {
        }

        /// <summary>
        /// Initial call to create the underlying provider for this recorder
        /// </summary>
        /// <param name="parameter">Render parameters for the provider</param>
        /// <returns>New underlying provider</returns>
        internal override object CreateProvider(RenderParameter parameter)
        {
            RecorderEventType filter = RecorderEventType.DisableAll;
            // TryGetValue overwrites filter, so a missing DATA_FILTER enables every event type
            // rather than keeping the DisableAll start value.
            if (!parameter.TryGetValue("DATA_FILTER", out filter))
            {
                filter = RecorderEventType.EnableAll;
            }

            CameraCollection motionArray = null;
            // Motion cameras are looked up only when the filter includes Motion; otherwise the
            // provider gets a null collection and keeps no cameras.
            if ((filter & RecorderEventType.Motion) == RecorderEventType.Motion)
            {
                object motionValue = null;
                // The value may be a CameraCollection, any sequence of cameras or a single camera;
                // a value of any other type leaves motionArray null.
                if (parameter.TryGetValue("DATA_MOTIONCAMERAFILTER", out motionValue))
                {
                    if (motionValue is CameraCollection)
                    {
                        motionArray = motionValue as CameraCollection;
                    }
                    else if (motionValue is IEnumerable<ICamera>)
                    {
                        motionArray = new CameraCollection(motionValue as IEnumerable<ICamera>);
                    }
                    else if (motionValue is ICamera)
                    {
                        motionArray = new CameraCollection();
                        motionArray.Add(motionValue as ICamera);
                    }
                }
                else
                {
                    // With no parameter, the cameras stored through MotionNotifications are used.
                    motionArray = this._motionCameras;
                }
            }

            return new RViewDataChannelProvider(this, parameter, filter, motionArray);
        }

        #region IRecorderDataChannel Members

        /// <summary>
        /// CreateProvider takes its filter from the render parameters, not from this stored value.
        /// </summary>
        RecorderEventType IRecorderDataChannel.EventNotifications
        {
            get
            {
                return _eventNotifications;
            }
            set
            {
                _eventNotifications = value;
            }
        }

        bool IRecorderDataChannel.this[RecorderEventType type]
        {
            get
            {
                // True only when every bit of type is set, so a type made of several flags needs
                // all of them enabled.
                return (_eventNotifications & type) == type;
            }
        }

        CameraCollection IRecorderDataChannel.MotionNotifications
        {
            get
            {
                return _motionCameras;
            }
            set
            {
                _motionCameras = value;
            }
        }

        #endregion
    }
}
