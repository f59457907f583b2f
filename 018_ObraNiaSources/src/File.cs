using System;
using System.Runtime.InteropServices;
using System.IO;
using IntegralFileProvider;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
	/// <summary>
	/// Represents an XPA Archive file as a Source object
	/// </summary>
	public class File : SeekableSource, IFile, IDataSource
	{
		/// <summary>
		/// One provider is shared by every stream made from this file and is released in Dispose.
		/// </summary>
		private CIntegralFileProvider _fileProvider;
		private bool _isOpen;
		private string _fileName;
		private StreamCollection _streams;

		/// <summary>
		/// Initializes a new instance of the File class.
		/// </summary>
		public File()
			: base()
		{
			_fileProvider = new CIntegralFileProvider();
			_streams = new StreamCollection();
		}

		/// <summary>
		/// Initializes a new instance of the File class with a specified file name.
		/// </summary>
		/// <param name="filename">The name of the XPA file to open.</param>
		/// <remarks>This constructor will automatically open the file.</remarks>
		public File(string filename) : this()
		{
			// Setting FileName opens the file at once.
			FileName = (filename);
		}

		/// <summary>
		/// Gets or sets the name of the XPA file. 
		/// </summary>
		/// <remarks>
		/// This file is automatically opened when the property is set. To open a different
		/// file a new source instance must be used
		/// </remarks>
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				// Null, empty, or any value after a successful open is ignored, so one instance
				// loads at most one file.
				if (value != null && value != string.Empty && !_isOpen)
				{
					_fileName = value;
					OpenFile();
				}
			}
		}
		
		/// <summary>
		/// Gets the SourceType of this object.
		/// </summary>
		public override SourceType Type
		{
			get
			{
				return SourceType.File;
			}
		}

		/// <summary>
		/// Gets the collection of Streams within the file.
		/// </summary>
		public override StreamCollection Streams
		{
			get
			{
				return _streams;
			}
		}

		/// <summary>
		/// Resets the stream provider in the live connection and closes the 
		/// previously open file if open.
		/// </summary>
		private void OpenFile()
		{
			// Set before loading and cleared again on failure, so a failed open lets FileName be
			// set again.
			_isOpen = true;
			string message = string.Empty;

			foreach (IStream stream in _streams)
			{
				stream.Source = null;
			}
			_streams.Clear();

			// A missing file leaves the source with no streams and no exception.
			if (!System.IO.File.Exists(_fileName))
			{
				_isOpen = false;
				return;
			}

			createStreams();
		}
		/// <summary>
		/// Stream indexes restart at 0 for each kind, so video 0, audio 0 and data 0 can all exist
		/// together.
		/// </summary>
		private void createStreams()
		{
			IntegralFileProvider.DSGSReturnCodes retVal = IntegralFileProvider.DSGSReturnCodes.DSGSR_UNSUCCESSFUL;
			retVal = _fileProvider.LoadFile(_fileName);
			// A non-OK load code leaves the collection empty and the file marked as not open.
			if (retVal != IntegralFileProvider.DSGSReturnCodes.DSGSR_OK)
			{
				_isOpen = false;
				return;
			}

			for (int i = 0; i < _fileProvider.NumVideoStreams; i++)
			{
				XpaCamera cam = new XpaCamera(this, i, _fileProvider);
				_streams.Add(cam);
			}

			for (int i = 0; i < _fileProvider.NumAudioStreams; i++)
			{
				XpaAudioChannel ch = new XpaAudioChannel(this, i, _fileProvider);
				_streams.Add(ch);
			}

			for (int i = 0; i < _fileProvider.NumTDStreams; i++)
			{
				XpaDataChannel data = new XpaDataChannel(this, i, _fileProvider);
				_streams.Add(data);
			}
			return;
		}

		/// <summary>
		/// Releases the resources used by this object.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The COM provider is released here, whatever the disposing flag, and the streams'
			// copies of it then become unusable.
			if (_fileProvider != null && Marshal.IsComObject(_fileProvider))
			{
				Marshal.FinalReleaseComObject(_fileProvider);
				_fileProvider = null;
			}
			base.Dispose(disposing);
		}

		#region IDataSource Members

		private DataChannelTypeCollection _dataChannelTypes;

		/// <summary>
		/// Gets the DataChannelType collection for File sources.
		/// </summary>
		public DataChannelTypeCollection DataChannelTypes
		{
			get
			{
				if (_dataChannelTypes == null)
					_dataChannelTypes = new DataChannelTypeCollection(new IDataChannelType[] { CreateDataChannelType() });
				return _dataChannelTypes;
			}
		}

		private IDataChannelType CreateDataChannelType()
		{
			return new DataChannelType(this, 0, "XPAFileData", false, false, 
				null, null, null);
		}
		#endregion
	}
}
