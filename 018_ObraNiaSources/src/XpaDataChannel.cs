/*
 * Exposes one data stream of a loaded XPA file as a seekable data channel. The constructor reads
 * metadata from the file's raw data-stream provider. CreateProvider reads every data sample from
 * the file at once, turns each into a DataTransactionItem and loads them into a managed
 * DataSampleProvider.
 */
using System;
using System.Runtime.InteropServices;
using IntegralFileProvider;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
	[Serializable]
	internal sealed class XpaDataChannel : SeekableDataChannel
	{
		[NonSerialized]
		private IntegralFileProvider.IIntegralFileProvider _provider;

		/// <summary>
		/// Every channel uses the first entry of the file's DataChannelTypes, which File builds as
		/// a single "XPAFileData" type.
		/// </summary>
		internal XpaDataChannel(File source, int index, IntegralFileProvider.IIntegralFileProvider provider)
			: base(source, null, index, source.DataChannelTypes[0])
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			_provider = provider;

			// The provider is fetched directly here because this class's CreateProvider returns a
			// managed DataSampleProvider, not the raw stream provider that holds the metadata.
			object baseProvider;
			_provider.GetSampleProvider(Number, IntegralFileProvider.StreamTypes.STDataStream, out baseProvider);
			IIntegralSampleProvider2 baseSampleProvider = baseProvider as IIntegralSampleProvider2;
			if (baseSampleProvider == null)
				throw new ArgumentException("Could not create provider for video stream " + Number);
			try
			{
				Name = baseSampleProvider.GetStreamName();
				SampleCount = baseSampleProvider.GetSampleCount();
				Array dsgTimes, dsgFlags;
				baseSampleProvider.GetSampleDetails(out dsgTimes, out dsgFlags);
				TimeStart = DateTime.FromFileTimeUtc(((long[])dsgTimes)[0]);
				TimeEnd = DateTime.FromFileTimeUtc(((long[])dsgTimes)[SampleCount - 1]);
			}
			finally
			{
				if (Marshal.IsComObject(baseSampleProvider))
					Marshal.FinalReleaseComObject(baseSampleProvider);
			}
		}

		internal override object CreateProvider(RenderParameter parameter)
		{
			DataSampleProvider provider = new DataSampleProvider();
			DataTransactionItemCollection items = new DataTransactionItemCollection();
			Array times, IDs, IsActives, StartTimes, EndTimes;

			// With no file provider, no data provider is returned.
			if (_provider == null)
				return null;

			_provider.GetAllTDSamples(
				this.Number,
				out times,
				out IDs,
				out IsActives,
				out StartTimes,
				out EndTimes);

			int numtimes = times.Length;
			
			// check data integrity
			if (numtimes == times.Length &&
				numtimes == IDs.Length &&
				numtimes == IsActives.Length &&
				numtimes == StartTimes.Length &&
				numtimes == EndTimes.Length)
			{
				// Element i of each array describes the same sample, and i also becomes the item's
				// index.
				for (int i = 0; i < numtimes; i++)
				{
					// Each time is unboxed as a long and read as FILETIME ticks in UTC, as in the
					// constructor.
					System.DateTime frameTime = DateTime.FromFileTimeUtc((long)times.GetValue(i));

					// test event id
					string msgID = (string)IDs.GetValue(i);

					// event active?
					bool msgIsActive = (bool)IsActives.GetValue(i);
					
					// event start time
					int camNum = (int)StartTimes.GetValue(i);

					// end time
					int eventDataPos = (int)EndTimes.GetValue(i);

					// insert this data into the collection.
					DataTransactionItem dataItem = new DataTransactionItem(this, (long)i, frameTime,
																		eventDataPos,
																		camNum,
																		msgID,
																		false,
																		null);
					
					items.Add(dataItem);
				}
			}
			// The provider is filled on every call, so each call reads the file's data again.
			provider.SetSampleData(Name,items);
			return provider;
		}
	}
}
