/*
 * Estimates a stream's frame rate and GOP length from per-sample timestamps and flags. The frame
 * rate comes from the most common gap between the first samples' FILETIME stamps. The GOP estimate
 * gathers I-frame intervals in batches, up to evaluations × iFramesPerEvaluation of them, and
 * returns the most frequent interval length, or -1 when none is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ObraNia.Sources.Util
{
	static class SampleHelper
	{
		public static int EstimateGop( Array sampleTimes, Array sampleRecordFlags, int iFramesPerEvaluation = 3, int evaluations = 3 )
		{
			if( sampleTimes == null || sampleRecordFlags == null )
			{
				return -1;
			}
			// These casts throw if the arrays hold anything other than long and int elements.
			long[] timesArray = (long[])sampleTimes;
			int[] flagsArray = (int[])sampleRecordFlags;
			return EstimateGop( timesArray, flagsArray, iFramesPerEvaluation, evaluations );
		}

		public static int EstimateGop( long[] sampleTimes, int[] sampleRecordFlags, int iFramesPerEvaluation, int evaluations )
		{
			var gopSets = GetGOPSets( sampleTimes, sampleRecordFlags, iFramesPerEvaluation, evaluations );
			return GetEstimatedGOP( gopSets );
		}

		/// <summary>
		/// Only the first tenth of the samples is examined, but at least one interval when there are
		/// two or more samples. With fewer than two samples -1 is returned.
		/// </summary>
		public static int EstimateFrameRate( long[] sampleTimes )
		{

			// Example: 50 samples give min(max(5, 1), 49) = 5 gaps, read between samples 0 and 5.
			int tenPercent = Math.Min( Math.Max( sampleTimes.Length * 10 / 100, 1 ), sampleTimes.Length - 1 );
			List<double> diffs = new List<double>();
			int index = 0;
			for( int i = 1; i <= tenPercent; i++ )
			{
				DateTime time = DateTime.FromFileTimeUtc( sampleTimes[i] );
				DateTime prevTime = DateTime.FromFileTimeUtc( sampleTimes[index] );
				double timeDiff = time.Subtract( prevTime ).TotalMilliseconds;
				diffs.Add( timeDiff );
				index = i;
			}
			var occurance = new Dictionary<double, double>();
			foreach( var d in diffs )
			{
				double dint = (double)d;
				if( occurance.ContainsKey( dint ) )
				{
					occurance[dint] = occurance[dint] + 1;
				}
				else
				{
					occurance[dint] = 1;
				}
			}
			if( occurance.Count == 0 )
			{
				return -1;
			}
			// Picks the most frequent gap; on a tie the later entry in dictionary order wins,
			// because equal counts keep r.
			double timeDifference = occurance.Aggregate( ( l, r ) => l.Value > r.Value ? l : r ).Key;

			// Example: a most common gap of 40 ms gives 25; a gap of 33 ms gives 30.3, which
			// rounds to 30.
			double frameRate = 1000 / timeDifference;
			return Convert.ToInt32( frameRate );
		}

		private class GOPSet
		{
			public int IFrameStartIndex { get; set; }
			public int GOP { get; set; }

			public GOPSet()
			{

			}
			public GOPSet( int iFrameStartIndex, int gop )
			{
				IFrameStartIndex = iFrameStartIndex;
				GOP = gop;
			}
		}

		private static IEnumerable<GOPSet> GetGOPSets( long[] times, int[] flags, int iFramesPerEvaluation, int evaluations )
		{
			var retval = new List<GOPSet>();


			bool last = false;
			int index = 0;
			// Stops once enough sets are gathered, when a batch comes back short or empty, or when
			// the next start runs past the samples.
			while( retval.Count < evaluations * iFramesPerEvaluation && !last )
			{
				var GOPSets = ParseIFrameIntervals( times, flags, index, iFramesPerEvaluation ).ToArray();
				int setsCount = GOPSets.Length;
				if( setsCount == 0 )
				{
					break;
				}
				if( setsCount != iFramesPerEvaluation )
				{
					last = true;
				}
				var lastSet = GOPSets[setsCount - 1];

				// IFrameStartIndex + GOP is the index of the I-frame that closed the last set, so
				// the next batch resumes from there.
				index = lastSet.IFrameStartIndex + lastSet.GOP;
				retval.AddRange( GOPSets );
				if( index >= times.Length )
				{
					last = true;
				}
			}

			return retval;

		}

		/// <summary>
		/// The search starts one past startIndex, so an I-frame at startIndex never opens a set,
		/// and after each set it resumes past the closing I-frame, so only every other interval is
		/// measured. Example: I-frames at 0, 10, 20, 30 and 40 from start 0 give the sets (10, 10)
		/// and (30, 10).
		/// </summary>
		private static IEnumerable<GOPSet> ParseIFrameIntervals( long[] times, int[] flags, int startIndex, int iFramesToParse )
		{
			int prevIframe = startIndex;
			int i = 0;
			while( prevIframe != -1 && i < iFramesToParse )
			{
				int frames = 0;
				int index = GetNextIFrameIndex( times, flags, prevIframe + 1, out frames );
				if( index == -1 )
				{
					break;
				}

				int nextIframe = GetNextIFrameIndex( times, flags, index + 1, out frames ); ;
				if( nextIframe == -1 )
				{
					break;
				}
				yield return new GOPSet( index, frames );

				i++;

				prevIframe = nextIframe;
			}

			yield break;
		}

		private static int GetEstimatedGOP( IEnumerable<GOPSet> gopSets )
		{
			var gopValues = new Dictionary<int, int>();
			foreach( var set in gopSets )
			{
				if( gopValues.ContainsKey( set.GOP ) )
				{
					gopValues[set.GOP] = gopValues[set.GOP] + 1;
				}
				else
				{
					gopValues[set.GOP] = 1;
				}
			}
			int estimatedGOP = -1;
			if( gopValues.Count > 1 )
			{
				// On a tie, the first most-frequent length in dictionary order is taken.
				var max = gopValues.FirstOrDefault( pair => pair.Value == gopValues.Values.Max() );
				estimatedGOP = max.Equals( default( KeyValuePair<int, int> ) ) ? estimatedGOP : max.Key;
			}
			else if( gopValues.Count == 1 )
			{
				estimatedGOP = gopValues.First().Key;
			}

			return estimatedGOP;
		}

		private static int GetNextIFrameIndex( long[] times, int[] flags, int startIndex, out int framesPassed )
		{
			int index = -1;
			framesPassed = 0;
			for( int i = startIndex; i < times.Length; i++ )
			{
				// Counts every sample scanned, including the I-frame found. Example: a scan from
				// 11 to an I-frame at 20 gives 10, the distance from the previous I-frame at 10.
				framesPassed++;
				if( IsIFrame( flags[i] ) )
				{
					index = i;
					break;
				}
			}

			return index;
		}

		private static bool IsIFrame( int flag )
		{
			// A sample counts as an I-frame when both of its two lowest flag bits are clear.
			return ( flag & 3 ) == 0;
		}
	}
}
