using System;
using System.Linq;

using System.Runtime.InteropServices;

namespace Integral.Common
{
	/// <summary>
	/// This class converts structures to and from raw byte arrays.
	/// </summary>
	public static class Raw
	{
		/// <summary>
		/// Convert a byte array to an Object of type T
		/// </summary>
		public static T Deserialize<T>(byte[] data) { return Deserialize<T>(data, 0, Marshal.SizeOf(typeof(T))); }
		/// <summary>
		/// Convert a byte array to an Object of type T
		/// </summary>
		/// <param name="elementIndex">The index of the element in the array to deserialize (in Marsha.SizeOf(type(T)) sized elements)</param>
		public static T Deserialize<T>(byte[] data, int elementIndex)
		{
			// Example: elementIndex 2 with a 12-byte T starts at byte offset 24.
			int size = Marshal.SizeOf(typeof(T));
			return Deserialize<T>(data, elementIndex * size, size);
		}

		/// <summary>
		/// Convert a byte array to an Object of type T
		/// </summary>
		/// <param name="index">The index within the array where the object starts</param>
		/// <param name="size">The amount of bytes to copy to the object</param>
		// Source: http://msdn.microsoft.com/en-us/library/tw2tyy79(v=vs.110).aspx
		public static T Deserialize<T>(byte[] rawdata, int index, int size)
		{
			IntPtr buffer = Marshal.AllocHGlobal(size);
			try
			{
				// Throws when index + size runs past rawdata, before any structure is built.
				Marshal.Copy(rawdata, index, buffer, size);
				return (T)Marshal.PtrToStructure(buffer, typeof(T));
			}
			finally
			{
				// The unmanaged buffer is freed even when the copy or conversion throws.
				Marshal.FreeHGlobal(buffer);
			}
		}

		// http://stackoverflow.com/questions/1445231/serializing-structures-to-byte-in-c-sharp
		/// <summary>
		/// Convert an Object to a byte array
		/// </summary>
		public static byte[] Serialize(object obj)
		{
			int size = Marshal.SizeOf(obj);
			byte[] dataOut = new byte[size];
			IntPtr buffer = Marshal.AllocHGlobal(size);
			// false because the freshly allocated buffer holds no earlier structure to release.
			Marshal.StructureToPtr(obj, buffer, false);
			Marshal.Copy(buffer, dataOut, 0, size);
			Marshal.FreeHGlobal(buffer);
			return dataOut;
		}
	}
}
