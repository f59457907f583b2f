/*
 * Keeps a log in one file used as a ring. The constructor creates or truncates the file. Each
 * WriteToLogFile call reopens it, seeks to a position tracked only in memory, writes and closes
 * it. Both string writers turn each character into one byte and add no line terminator.
 */
using System;
using System.IO;

namespace Integral.ErrorHandler
{
	/// <summary>
	/// Writes log data into a file of fixed maximum size, wrapping to the start when full.
	/// </summary>
	public class FileLogger
	{
		private FileStream fs;
		private string m_filename = "";
		private int max_bytes;
		private long file_byte_position;

		public FileLogger(string filename ,int maxFilesize)
		{
			this.m_filename = filename;
			this.max_bytes = maxFilesize;
			// FileShare.Write lets the later opens in WriteToLogFile write while this stream is
			// still open.
			fs = new FileStream(this.m_filename, FileMode.Create, FileAccess.Write, FileShare.Write,max_bytes, false);
		}


		public void WritelineToLogFile(string data)
		{

			char[] charDataArray = data.ToCharArray();
			byte[] b = new byte[charDataArray.Length];
			if (charDataArray.Length > 0)
			{
				for (int i = 0; i < charDataArray.Length; i++)
				{
					// Each character is written as one byte; anything above 255 is written as '?'.
					b[i] = charDataArray[i] <= 255 ? (byte)charDataArray[i] : (byte)'?';
				}
				WriteToLogFile(b);
			}
		}

        public void WritelineToLogFile(string data, DateTime dtTimeStamp)
        {

            string strdata = "[" + dtTimeStamp.ToString() + "] " + data;

            char[] charDataArray = strdata.ToCharArray();
            byte[] b = new byte[charDataArray.Length];
            if (charDataArray.Length > 0)
            {
                for (int i = 0; i < charDataArray.Length; i++)
                {
                    b[i] = charDataArray[i] <= 255 ? (byte)charDataArray[i] : (byte)'?';
                }
                WriteToLogFile(b);
            }
        }

		public void WriteToLogFile(byte[] data)
		{
			
			int length = data.Length;
			fs = new FileStream(this.m_filename, FileMode.Open, FileAccess.Write, FileShare.Write,max_bytes, false);

			// Wrap example: with max_bytes 100 and position 90, a 10-byte write gives 100 >= 100.
			// It goes to offset 0 and the position becomes 10, while older bytes past it stay in
			// the file.
			if (file_byte_position + length >= max_bytes)
			{
				file_byte_position = 0;
			}
			fs.Seek(file_byte_position, SeekOrigin.Begin);
			fs.Write(data,0,length);
			fs.Close();
			file_byte_position += length;
		}

	}
}
