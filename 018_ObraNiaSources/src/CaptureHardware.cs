using System;

namespace ObraNia.Sources
{
	/// <summary>
	/// Capture card hardware device information.
	/// </summary>
	public class CaptureHardware
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CaptureHardware"/> class.
		/// </summary>
		/// <param name="compression">Type of compression.</param>
		/// <param name="category">Type of board.</param>
		/// <param name="name">Name of the capture hardware.</param>
		public CaptureHardware(CaptureHardwareCompression compression, CaptureHardwareCategory category, String name)
		{
			// Values are fixed at construction; the class exposes only getters, so an instance
			// never changes afterwards.
			m_compressionType = compression;
			m_boardCategory = category;
			// The name is stored as given, with no null or empty check.
			m_boardName = name;
		}

		private CaptureHardwareCompression m_compressionType;
		/// <summary>
		/// Gets the compression type.
		/// </summary>
		/// <value>The compression type.</value>
		public CaptureHardwareCompression Compression
		{
			get	{ return m_compressionType; }
		}

		private CaptureHardwareCategory m_boardCategory;
		/// <summary>
		/// Gets the board category.
		/// </summary>
		/// <value>The board category.</value>
		public CaptureHardwareCategory Category
		{
			get	{ return m_boardCategory; }
		}
		
		private String m_boardName;
		/// <summary>
		/// Gets the hardware name.
		/// </summary>
		/// <value>The hardware name.</value>
		public String Name
		{
			get	{ return m_boardName; }
		}
	}
}
