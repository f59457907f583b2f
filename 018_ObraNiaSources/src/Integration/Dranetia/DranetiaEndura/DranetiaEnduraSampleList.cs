/*
 * Keeps media samples in ascending SampleTime order and disposes each sample it drops. Add places
 * a sample by time, and the removal methods dispose what they take out; they can also trim a run
 * of frames up to the next keyframe. FindSampleIndex and the bounds accessors depend on that order
 * to locate samples around a reference time.
 */
namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    using System.Collections.Generic;

    internal class DranetiaEnduraSampleList : List<DranetiaEnduraSample>
    {
        #region Public interface

        public DranetiaEnduraSampleList(int       capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Scans backwards and inserts after the last sample whose time is not later, so equal
        /// times keep arrival order: with times 10, 20, 30, adding 20 lands at index 2. An empty
        /// list, or a time earlier than all, inserts at 0. Because this is declared new, the
        /// ordering applies only when called through this type.
        /// </summary>
        public new void Add(DranetiaEnduraSample sample)
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].SampleTime <= sample.SampleTime)
                {
                    this.Insert(i + 1, sample);
                    return;
                }
            }

            this.Insert(0, sample);
        }

        public new void RemoveRange(int index, int count)
        {
            // Copies the range first so those samples can still be disposed after they leave the
            // list.
            List<DranetiaEnduraSample> removedItems = this.GetRange(index, count);
            
            base.RemoveRange(index, count);

            foreach (DranetiaEnduraSample sample in removedItems)
                sample.Dispose();
        }

        public void RemoveHead()
        {
            this.RemoveGOPAtIndex(0);
        }

        public void RemoveTail()
        {
            // After the last sample is removed the loop starts at Count and ends, so only that one
            // sample goes; on an empty list the index is -1 and the indexer throws.
            this.RemoveGOPAtIndex(this.Count - 1);
        }

        public new void RemoveAt(int i)
        {
			DranetiaEnduraSample sample = this[i];

            base.RemoveAt(i);

            // Null entries are removed without being disposed.
            if (sample != null) sample.Dispose();
        }
		
		/// <summary>
		/// Remove all frames from the specified frame to and including the next keyframe.
		/// </summary>
        public void RemoveGOPAtIndex(int index)
        {
			// The sample at index is removed even if it is a keyframe. The loop leaves i unchanged
			// because each removal shifts the rest down, and it stops at the next keyframe, which
			// stays. With K,P,P,K,P and index 0, the first K,P,P are removed.
			RemoveAt(index);

            for (int i = index; i < this.Count; )
            {
				if (IsKeyFrame(i)) break;

                RemoveAt(i);
			}
        }

        #endregion
        #region Accessors

        public bool IsKeyFrame(int index)
        {
            // Out-of-range indexes give false instead of throwing, which ends the loop in
            // RemoveGOPAtIndex at the list end.
            return 0 <= index && index < this.Count && this[index].IsKeyFrame;
        }

        public new void Clear()
        {
            // Goes through RemoveAt so each sample is disposed.
            while (this.Count > 0)
            {
                this.RemoveAt(0);
            }
        }

        /// <summary>
        /// Every case relies on ascending order and returns -1 when nothing matches; Next_I and
        /// Previous_I skip a sample exactly at referenceTime.
        /// </summary>
        public int FindSampleIndex(SyncSampleType sampleType, long referenceTime)
        {
            switch (sampleType)
            {
                case SyncSampleType.Next:
                    for (int i = 0; i < Count; ++i)
                    {
                        if (this[i].SampleTime >= referenceTime)
                            return i;
                    }
                    break;
                    
                case SyncSampleType.Next_I:
                    for (int i = 0; i < Count; ++i)
                    {
                        if ((this[i].SampleTime > referenceTime) && IsKeyFrame(i))
                            return i;
                    }
                    break;
                    
                case SyncSampleType.Previous:
                    for (int i = Count - 1; i >= 0; --i)
                    {
                        // Any sample at or before referenceTime matches, mirroring Next.
                        if (this[i].SampleTime <= referenceTime)
                            return i;
                    }
                    break;
                
                case SyncSampleType.Previous_I:
                    for (int i = Count - 1; i >= 0; --i)
                    {
                        if (this[i].SampleTime < referenceTime && IsKeyFrame(i))
                            return i;
                    }
                    break;

                case SyncSampleType.Closest_I:
                    int prev = -1;
                    int next = -1;
                    
                    for (int i = 0; i < Count; i++)
                    {
                        if (IsKeyFrame(i))
                        {
                            if (this[i].SampleTime <= referenceTime)
                                prev = i;
                            else
                            {
                                next = i;
                                break;
                            }
                        }
                    }
                    
                    if (next == -1 && prev == -1)
                        return -1;
                    
                    if (next == -1)
                        return prev;
                    
                    if (prev == -1)
                        return next;

                    long prevDiff = referenceTime - this[prev].SampleTime;
                    long nextDiff = this[next].SampleTime - referenceTime;
                    
                    // Equal distances go to the later keyframe: keyframes at 100 and 200 with
                    // referenceTime 150 give 50 and 50, so next is returned.
                    if (prevDiff < nextDiff)
                        return prev;
                    else
                        return next;
            }

            return -1;
        }

        public void GetSampleListBounds(out long startTime, out long endTime, out int sampleCount)
        {
            sampleCount = this.Count;
            
            if (sampleCount > 0)
            {
                startTime = this[0].SampleTime;
                endTime = this[sampleCount - 1].SampleTime;
            }
            else
            {
                // -1 marks an empty list, as in StartTime and EndTime.
                startTime = -1;
                endTime = -1;
            }
        }

        public long StartTime
        {
            get
            {
                return this.Count > 0 ? this[0].SampleTime : -1;
            }
        }

        public long EndTime
        {
            get 
            {
                return this.Count > 0 ? this[this.Count - 1].SampleTime : -1;
            }
        }

        #endregion
    }
}
