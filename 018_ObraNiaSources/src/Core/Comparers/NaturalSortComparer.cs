using System;
using System.Collections.Generic;

namespace ObraNia.Sources.Core.Comparers
{
	/// <summary>
	/// Orders strings so that digit runs compare by value, e.g. "cam2" before "cam10".
	/// </summary>
	public class NaturalSortComparer : IComparer<String>
	{
		private StringComparison _comparison;
		/// <summary>
		/// The default instance of the <see cref="NaturalSortComparer"/> class.
		/// </summary>
		public static readonly NaturalSortComparer Default = new NaturalSortComparer(StringComparison.CurrentCultureIgnoreCase);

		/// <summary>
		/// Initializes a new instance of the <see cref="NaturalSortComparer"/> class.
		/// </summary>
		/// <param name="comparison">The string comparison.</param>
		public NaturalSortComparer(StringComparison comparison)
		{
			_comparison = comparison;
		}

		public Int32 Compare(string x, string y)
		{
			int xValue;
			int yValue;
			// When both strings parse as whole integers they compare numerically; otherwise they
			// are split into text and digit pieces.
			if (!Int32.TryParse(x, out xValue) || !Int32.TryParse(y, out yValue))
			{
				List<String> x1 = new List<string>();
				List<String> y1 = new List<string>();

				// The capture group keeps the digit runs in the output, so "cam10" splits into
				// "cam", "10" and a trailing empty piece.
				x1.AddRange(System.Text.RegularExpressions.Regex.Split(x, "([0-9]+)"));
				y1.AddRange(System.Text.RegularExpressions.Regex.Split(y, "([0-9]+)"));
				
				// Split can return the first and last entries to be empty ""
				//  this causes issues, so removed those entries
				if (x1.Count > 1)
				{
					if (x1[0] == String.Empty)
					{
						x1.RemoveAt(0);
					}
					if (x1[x1.Count - 1] == String.Empty)
					{
						x1.RemoveAt(x1.Count - 1);
					}
				}
				if (y1.Count > 1)
				{
					if (y1[0] == String.Empty)
					{
						y1.RemoveAt(0);
					}
					if (y1[y1.Count - 1] == String.Empty)
					{
						y1.RemoveAt(y1.Count - 1);
					}
				}

				// A string with a single piece has no mixed text and digits, so it falls back to a
				// plain string comparison.
				if (x1.Count <= 1 || y1.Count <= 1)
				{
					return String.Compare(x, y, StringComparison);
				}

				// Pieces are compared with this comparer again, so digit pieces compare as numbers
				// and text pieces by the chosen string comparison.
				EnumerableComparer<String> cmpr = new EnumerableComparer<string>(this);
				return cmpr.Compare(x1.ToArray(), y1.ToArray());

			}

			return xValue.CompareTo(yValue);
		}

		/// <summary>
		/// Gets the string comparison.
		/// </summary>
		/// <value>The string comparison.</value>
		public StringComparison StringComparison
		{
			get { return _comparison; }
		}
	}
}
