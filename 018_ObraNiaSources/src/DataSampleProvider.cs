/*
 * Serves a named, sorted set of data transaction items as stream samples, one item per sample
 * number. GetSample writes one item as a GARDARIA_FRAME into a caller-supplied buffer.
 * GetSampleDetails reports every item's time and marker flag, and GetSampleMediaInfo reports a
 * media type with a fixed major type. OnNewDataSample lazily obtains a shared render helper, loads
 * it with every item and then selects the item matching each reported time. SetSampleData must run
 * before samples are read, and Dispose releases the helper and the items.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using Integral.SampleExtraData;

namespace ObraNia.Sources;

internal class DataSampleProvider : IIntegralSampleProvider2, IDisposable
{
    /// <summary>
    /// Sorted by SetSampleData; sample numbers are indexes into this order.
    /// </summary>
    private DataTransactionItemCollection _transactionItems;
    private string _name;
    private DataChannelRenderHelper _renderer;
    /// <summary>
    /// Nonzero after Dispose; OnNewDataSample checks it and ignores late samples.
    /// </summary>
    private int _disposed;

    public DataSampleProvider()
    {
    }

    public void SetSampleData(string name, DataTransactionItemCollection samples)
    {
        _name = name;
        _transactionItems = new DataTransactionItemCollection(samples);
        // Sorting fixes the mapping between sample numbers and items that GetSample and
        // GetSampleDetails both rely on.
        _transactionItems.Sort();
    }

    #region IIntegralSampleProvider2 Members

    /// <summary>
    /// Major Type of the data samples.
    /// </summary>
    private Guid MAJORTYPE = new Guid("56c57240-f815-4bcf-9b04-4eb4322fdefd");

    public DSGSReturnCodes GetSample(int sampleNumber, int pSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
    {
        pBytesWrittenToSampleBuffer = 0;
        pExtraDataOffset = 0;
        pMediaTypeChanged = 0;

        // Empty or missing data still reports success, with zero bytes written.
        if (_transactionItems == null || _transactionItems.Count == 0)
        {
            return DSGSReturnCodes.DSGSNoError;
        }

        // Out-of-range sample numbers are treated the same way, not as errors.
        if (sampleNumber < 0 || sampleNumber >= _transactionItems.Count)
        {
            return DSGSReturnCodes.DSGSNoError;
        }

        DataTransactionItem item = _transactionItems[sampleNumber];
        GARDARIA_FRAME frame = new GARDARIA_FRAME();
        // The frame time is UTC file time, matching what GetSampleDetails reports.
        frame.FrameAbsoluteTime = item.TimeStamp.ToFileTimeUtc();
        
        // Encoding.ASCII replaces characters outside ASCII with '?'.
        byte[] itemText = Encoding.ASCII.GetBytes(item.Text);
        frame.pTDText = new char[256];
        // At most 255 characters are copied into the 256-element array, so the last element stays
        // zero. A 300-character text keeps only its first 255 characters.
        Encoding.ASCII.GetChars(itemText, 0, Math.Min(255, itemText.Length), frame.pTDText, 0);

        // The buffer address arrives as an int and is wrapped as a pointer for marshalling.
        IntPtr pBuffer = new IntPtr(pSampleBuffer);
        Marshal.StructureToPtr(frame, pBuffer, true);

        // The extra data offset equals the frame size, so any extra data would start right after
        // the frame.
        pBytesWrittenToSampleBuffer = Marshal.SizeOf(frame);
        pExtraDataOffset = pBytesWrittenToSampleBuffer;
        pMediaTypeChanged = 0;
        return DSGSReturnCodes.DSGSNoError;
    }

    public int GetSampleCount()
    {
        return _transactionItems != null ? _transactionItems.Count : 0;
    }

    public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
    {
        if (_transactionItems == null)
        {
            saSampleTimes = new long[0];
            saSampleRecordFlags = new int[0];
        }
        else
        {
            saSampleTimes = new long[_transactionItems.Count];
            saSampleRecordFlags = new int[_transactionItems.Count];

            long[] times = saSampleTimes as long[];
            int[] flags = saSampleRecordFlags as int[];

            int pos = 0;
            foreach (DataTransactionItem item in _transactionItems)
            {
                // Times are UTC file times, matching FrameAbsoluteTime in GetSample.
                times[pos] = item.TimeStamp.ToFileTimeUtc();
                // Alarmed items are flagged as event markers and all others as text-data markers.
                if (item.Alarmed)
                {
                    flags[pos] = (int)SampleBufferContentsFlags.SBCF_EVENTMARKER;
                }
                else
                {
                    flags[pos] = (int)SampleBufferContentsFlags.SBCF_TDMARKER;
                }

                ++pos;
            }
        }

        return DSGSReturnCodes.DSGSNoError;
    }

    /// <summary>
    /// Memory structure representing the AM_MEDIA_TYPE structure.
    /// </summary>
    private struct AM_MEDIA_TYPE
    {
        /// <summary>Major type GUID       </summary>
        internal Guid majortype;  //GUID majortype
        /// <summary>Sub type GUID        </summary>
        internal Guid subtype;    //GUID subType
        /// <summary>Whether samples are fixed size      </summary>
        internal bool bFixedSizeSamples;   //BOOL  bFixedSizeSamples
        /// <summary>Whether temporal compression is used     </summary>
        internal bool bTemporalCompression;//BOOL  bTemporalCompression
        /// <summary>Sample size                </summary>
        internal uint lSampleSize;         //ULONG lSampleSize
        /// <summary>Format block type      </summary>
        internal Guid formattype;    //GUID  formattype
        /// <summary>Future Expansion          </summary>
        internal IntPtr pUnk;        //UNKNOWNPTR *pUnk
        /// <summary>Size of the format block      </summary>
        internal uint cbFormat;      //ULONG cbFormat
        /// <summary>Format block            </summary>
        internal IntPtr pbFormat;      //BYTE  *pbFormat
    }

    public DSGSReturnCodes GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
    {
        // Only the major type is set. The remaining fields keep their default values, and there is
        // no format block.
        AM_MEDIA_TYPE type = new AM_MEDIA_TYPE();
        type.majortype = MAJORTYPE;
        type.cbFormat = 0;
        type.pbFormat = IntPtr.Zero;

        byte[] types = Integral.Common.Raw.Serialize(type);

        saAmMediaType = types;
        saMediaFormatBlock = null;
        saSampleExtraData = null;

        return DSGSReturnCodes.DSGSNoError;
    }

    public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
    {
        pCapabilities = SampleProviderCapabilities.SPC_TRICKPLAYSTANDARD;
    }

    public string GetStreamName()
    {
        return _name;
    }

    public StreamTypes GetStreamType()
    {
        return StreamTypes.StreamTypeTD;
    }
    #endregion

    internal void OnNewDataSample(IStreamRenderInfo info, DateTime time)
    {
        if (_disposed > 0)
        {
            return;
        }

        if (_renderer == null)
        {
            // GetRenderHelper may return null; in that case a helper is requested again on the
            // next sample.
            _renderer = DataChannelRenderHelper.GetRenderHelper(info);
            if (_renderer != null)
            {
                // The full item list is pushed once, when the helper is obtained; the helper's
                // count and age limits then apply.
                _renderer.AddRange(_transactionItems.ToArray());
            }
        }

        if (_renderer != null)
        {
            // Selection follows playback: each reported time selects the item FindByDate returns.
            DataTransactionItem item = _transactionItems.FindByDate(time);
            _renderer.Select(item);
        }
    }

    #region IDisposable Members

    public void Dispose()
    {
        // The flag is set first, so OnNewDataSample stops using the renderer while it is being
        // released.
        Interlocked.Increment(ref _disposed);
        if (_renderer != null)
        {
            // Releases this provider's reference to the shared helper, which clears the
            // destination.
            _renderer.Dispose();
            _renderer = null;
        }

        if (_transactionItems != null)
        {
            _transactionItems.Clear();
            _transactionItems = null;
        }
    }
    #endregion
}
