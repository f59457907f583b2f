namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    using global::Dranetia.Endura.Services.PositioningControl;

    /// <summary>
    /// A position or a velocity of an Endura PTZ camera in the device's units: rotation about x
    /// (pan) and y (tilt), and translation along x and y. An axis the device leaves unspecified is
    /// null.
    /// </summary>
    public class EnduraPositionData
    {
        public int? RotationX { get; set; }
        public int? RotationY { get; set; }
        public int? TranslationX { get; set; }
        public int? TranslationY { get; set; }

        internal Velocity ToVelocity()
        {
            return new Velocity
            {
                rotation = EnduraPositionConversions.ToXyz(RotationX, RotationY),
                translation = EnduraPositionConversions.ToXyz(TranslationX, TranslationY)
            };
        }
    }

    /// <summary>
    /// The largest rotation on each axis, for positions or for velocities; null where the device
    /// gives none.
    /// </summary>
    public class EnduraPositionDataLimits
    {
        public int? RotationXMax { get; set; }
        public int? RotationYMax { get; set; }

        internal AxisLimits ToAxisLimits()
        {
            return new AxisLimits { rotation = ToXyzlimits() };
        }

        internal VelocityLimits ToVelocityLimits()
        {
            return new VelocityLimits { rotation = ToXyzlimits() };
        }

        Xyzlimits ToXyzlimits()
        {
            return new Xyzlimits
            {
                xMax = RotationXMax,
                xMaxSpecified = RotationXMax.HasValue,
                yMax = RotationYMax,
                yMaxSpecified = RotationYMax.HasValue
            };
        }
    }

    internal static class EnduraPositionConversions
    {
        public static EnduraPositionData ToEnduraPositionData(this Velocity velocity)
        {
            return new EnduraPositionData
            {
                RotationX = velocity.rotation != null && velocity.rotation.xSpecified ? velocity.rotation.x : (int?)null,
                RotationY = velocity.rotation != null && velocity.rotation.ySpecified ? velocity.rotation.y : (int?)null,
                TranslationX = velocity.translation != null && velocity.translation.xSpecified ? velocity.translation.x : (int?)null,
                TranslationY = velocity.translation != null && velocity.translation.ySpecified ? velocity.translation.y : (int?)null
            };
        }

        public static EnduraPositionDataLimits ToEnduraPositionDataLimits(this AxisLimits limits)
        {
            return ToLimits(limits.rotation);
        }

        public static EnduraPositionDataLimits ToEnduraPositionDataLimits(this VelocityLimits limits)
        {
            return ToLimits(limits.rotation);
        }

        static EnduraPositionDataLimits ToLimits(Xyzlimits rotation)
        {
            return new EnduraPositionDataLimits
            {
                RotationXMax = rotation != null && rotation.xMaxSpecified ? rotation.xMax : null,
                RotationYMax = rotation != null && rotation.yMaxSpecified ? rotation.yMax : null
            };
        }

        /// <summary>Both axes unspecified give no Xyz at all, as the device leaves it out.</summary>
        internal static Xyz ToXyz(int? x, int? y)
        {
            if (!x.HasValue && !y.HasValue)
                return null;
            return new Xyz { x = x ?? 0, xSpecified = x.HasValue, y = y ?? 0, ySpecified = y.HasValue };
        }
    }
}
