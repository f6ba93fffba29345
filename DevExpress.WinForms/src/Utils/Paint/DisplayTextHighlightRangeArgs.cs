/*
 * Holds a source string and a list of highlight ranges, and extracts the text one range covers.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Paint {
    public class DisplayTextHighlightRangeArgs {
		public string Source { get; set; }
		public IList<DisplayTextHighlightRange> Ranges { get; set; }
		public bool IsEmpty { get { return Ranges == null || Ranges.Count == 0 || string.IsNullOrEmpty(Source); } }

		public string GetText(int rangeIndex) {
			// Returns null instead of throwing when a range is missing, degenerate, or starts past
			// the end of Source.
			if(Ranges == null || rangeIndex >= Ranges.Count || string.IsNullOrEmpty(Source)) return null;
			DisplayTextHighlightRange range = Ranges[rangeIndex];
			if(range.Start < 0 || range.Length < 1 || range.Start >= Source.Length) return null;
			// The length is clamped to the source end, e.g. "Hello" with Start 3 and Length 10
			// yields Substring(3, 2) = "lo".
			return Source.Substring(range.Start, Math.Min(Source.Length - range.Start, range.Length));
		}
	}
}
