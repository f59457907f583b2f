/*
 * Argument checks that throw on failure, plus debugger helpers. Nearly every failing check goes
 * through the private Throw, which halts an attached debugger at the failing check before raising
 * the exception. DebuggerHidden keeps the debugger from stepping into the helpers themselves.
 * AssertEnum throws directly without breaking, and ThrowIfDebugging throws only when a debugger is
 * attached. Break and BreakIf only pause an attached debugger and never throw.
 */
using System;

namespace ObraNia.Sources.Core.Threading
{
    internal static class ArgHelper
    {
        #region Assert methods

        [System.Diagnostics.DebuggerHidden]
        public static void Assert(Exception ex)
        {
            // The exception is checked first, so a null argument raises ArgumentNullException for
            // "ex" instead; with a valid exception the throw is unconditional.
            ArgHelper.AssertNotNull(ex, "ex");
            Throw(ex);
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertThat(bool condition)
        {
            if (!condition)
                Throw(new ArgumentException());
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertThat(bool condition, Exception ex)
        {
            ArgHelper.AssertNotNull<Exception>(ex, "ex");
            if (!condition)
                Throw(ex);
        }

        [System.Diagnostics.DebuggerHidden]
        public static void Break()
        {
            try
            {
                // Debugger.Break is reached only when a debugger is attached, so without one this
                // is a no-op.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
            }
            catch (System.Security.SecurityException)
            {
                // This can happen if you are running under medium trust.
                // Safe to ignore.
            }
        }

        [System.Diagnostics.DebuggerHidden]
        public static bool BreakIf(bool value)
        {
            if (value == true)
                ArgHelper.Break();

            // Returning the input lets a call wrap a condition inline: if (BreakIf(x == null))
            // pauses and still takes the branch.
            return value;
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertNotNullOrEmpty(string argValue, string argName)
        {
            // An empty string fails as well as null, and both raise ArgumentNullException with the
            // given name.
            if (string.IsNullOrEmpty(argValue))
                Throw(new ArgumentNullException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertEquals(object arg, object value, string argName)
        {
            // object.Equals treats two nulls as equal and a single null as unequal, so null can be
            // asserted. The expected value is formatted with the current culture.
            if (!object.Equals(arg, value))
                Throw(new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Expected value '{0}'", value), argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void ThrowIfDebugging(Exception ex)
        {
            // Unlike Throw, this neither breaks first nor raises anything when no debugger is
            // attached, so callers go on normally.
            if (System.Diagnostics.Debugger.IsAttached)
                throw ex;
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertNotNull<T>(T arg, string argName) where T : class
        {
            if (arg == null)
                Throw(new ArgumentNullException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertEnum<T>(T arg, string argName) where T : struct, IConvertible
        {
            // Flags enums are checked bit by bit and others by exact membership, because a flags
            // value such as A|B is valid without being a defined member.
            if (!Attribute.IsDefined(typeof(T), typeof(FlagsAttribute), false))
            {
                //non-flags enum
                if (!Enum.IsDefined(typeof(T), arg))
                {
                    string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Enum value '{0}' is not defined for enumeration '{1}'.", arg, typeof(T).FullName);
                    throw new ArgumentException(msg);
                }
            }
            else
            {
                //flags enum
                bool invalid;
                long val = arg.ToInt64(System.Globalization.CultureInfo.InvariantCulture);
                // Zero is valid only when the enum defines a member whose value is zero.
                if (val == 0)
                    invalid = !Enum.IsDefined(typeof(T), Enum.ToObject(typeof(T), 0));
                else
                {
                    // Clears the bits of every defined member, so any bit left over is undefined.
                    // For [Flags] {A=1, B=2}, 3 clears to 0 and passes, while 5 leaves 4 and
                    // fails.
                    foreach (T value in Enum.GetValues(typeof(T)))
                        val &= ~value.ToInt64(System.Globalization.CultureInfo.InvariantCulture);

                    invalid = val != 0;
                }

                if (invalid)
                {
                    string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Enum value '{0}' is not valid for flags enumeration '{1}'.", arg, typeof(T).FullName);
                    throw new ArgumentException(msg);
                }
            }
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertValues<T>(T arg, string argName, params T[] values) where T : IComparable
        {
            // Matching uses Equals, not CompareTo, and an empty values list always throws.
            foreach (T value in values)
            {
                if (arg.Equals(value))
                    return;
            }

            Throw(new ArgumentOutOfRangeException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertRange<T>(T arg, string argName, T minValue, T maxValue) where T : IComparable
        {
            // Both bounds are exclusive: with min 0 and max 10, only 1 through 9 pass, and 0 or 10
            // throws.
            if (arg.CompareTo(minValue) <= 0 || arg.CompareTo(maxValue) >= 0)
                Throw(new ArgumentOutOfRangeException(argName));
        }


        [System.Diagnostics.DebuggerHidden]
        public static void AssertGreaterThan<T>(T arg, string argName, T value) where T : struct, IComparable
        {
            if (arg.CompareTo(value) <= 0)
                Throw(new ArgumentOutOfRangeException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertGreaterThanEqual<T>(T arg, string argName, T value) where T : struct, IComparable
        {
            // The -Equal variants accept an arg equal to value, while the plain variants reject
            // it.
            if (arg.CompareTo(value) < 0)
                Throw(new ArgumentOutOfRangeException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertLessThan<T>(T arg, string argName, T value) where T : struct, IComparable
        {
            if (arg.CompareTo(value) >= 0)
                Throw(new ArgumentOutOfRangeException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        public static void AssertLessThanEqual<T>(T arg, string argName, T value) where T : struct, IComparable
        {
            if (arg.CompareTo(value) > 0)
                Throw(new ArgumentOutOfRangeException(argName));
        }

        [System.Diagnostics.DebuggerHidden]
        private static void Throw(Exception ex)
        {
            // The break comes before the throw, so the debugger stops with the failing check still
            // on the stack.
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();

            throw ex;
        }
        #endregion
    }
}
