using System.Collections.Generic;

namespace ObraNia.Sources.Core.Comparers
{
	/// <summary>
	/// Compares sequences element by element; a sequence that is a prefix of the other sorts first,
	/// e.g. [a] before [a, b].
	/// </summary>
	public class EnumerableComparer<T> : IComparer<IEnumerable<T>>
	{
		private IComparer<T> _comparer;

		/// <summary>
		/// Initializes a new instance of the <see cref="EnumerableComparer&lt;T&gt;"/> class.
		/// </summary>
		public EnumerableComparer() : this (null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EnumerableComparer&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="comparer">The comparer.</param>
		public EnumerableComparer(IComparer<T> comparer)
		{
			if (comparer == null)
			{
				// With no comparer given, the default comparer for T is used.
				comparer = Comparer<T>.Default;
			}
			_comparer = comparer;
		}

		public int Compare(IEnumerable<T> x, IEnumerable<T> y)
		{
			// Both enumerators are disposed even when an element comparison throws.
			using (var xe = x.GetEnumerator())
			{
				using (var ye = y.GetEnumerator())
				{
					while (true)
					{
						bool xHasValue = xe.MoveNext();
						bool yHasValue = ye.MoveNext();
						if (!xHasValue && !yHasValue)
						{
							return 0;
						}
						if (!xHasValue)
						{
							return -1;
						}
						if (!yHasValue)
						{
							return 1;
						}
						int comparerResult = Comparer.Compare(xe.Current, ye.Current);
						if (comparerResult == 0)
						{
							continue;
						}
						return comparerResult;
					}
				}
			}
		}

		/// <summary>
		/// Gets the comparer.
		/// </summary>
		/// <value>The comparer.</value>
		public IComparer<T> Comparer
		{
			get { return _comparer; }
		}
	}
}
