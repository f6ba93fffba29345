/*
 * Maps a word to a corrected spelling by comparing its lower-case form against strings fetched
 * from StringTable by numeric id. A table of id pairs is turned into a string dictionary once, on
 * first use, through a Lazy wrapper. txtCorrection checks two special words before the dictionary,
 * and for those two the comp flag picks between two replacements. Words that match nothing come
 * back exactly as passed in, with their original casing.
 */
using System;
using System.Collections.Generic;
using Invoicing;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
	 public partial class SqlServerDalServices : IDalServices
        {
            // Pairs of string table ids: lower-case name, corrected name.
            private static readonly int[,] CorrectionIds =
            {
                { 3331, 109787 },
                { 102339, 109821 },
                { 102348, 109864 },
                { 102367, 109891 },
                { 13038, 109932 },
                { 102400, 109955 },
                { 102429, 109992 },
                { 102474, 110035 },
                { 102519, 110078 },
                { 102554, 110113 },
                { 102585, 110148 },
                { 102616, 110183 },
                { 102639, 110208 },
                { 102684, 110253 },
                { 102725, 110298 },
                { 102746, 110327 },
                { 101985, 110356 },
                { 102761, 110379 },
                { 102788, 110424 },
                { 102809, 110437 },
                { 101103, 110466 },
                { 101383, 110509 },
                { 101412, 110542 },
                { 101467, 110603 },
                { 101512, 110652 },
                { 101549, 110711 },
                { 101594, 110770 },
                { 101639, 110829 },
                { 101956, 110884 },
                { 102830, 110915 },
                { 102857, 110946 },
                { 101680, 110977 },
                { 101717, 111020 },
                { 101754, 111063 },
                { 101787, 111102 },
                { 101808, 111125 },
                { 102884, 111166 },
                { 102915, 111205 },
                { 102928, 111226 },
                { 101845, 111259 },
                { 101880, 111298 },
                { 100604, 111337 },
                { 102957, 111398 },
                { 102980, 111449 },
                { 102997, 111494 },
                { 103020, 111533 },
                { 103041, 111584 },
                { 103046, 111615 },
                { 103073, 111658 },
                { 101913, 111705 },
                { 100736, 111764 },
                { 100782, 111791 },
                { 103114, 111804 },
                { 103139, 111851 },
                { 103156, 111896 },
                { 103195, 111947 },
                { 103228, 111992 },
                { 103249, 6583 },
                { 103254, 112015 },
                { 103285, 112056 },
                { 103312, 112099 },
                { 103351, 112156 },
                { 103396, 112225 },
                { 103435, 112282 },
                { 103474, 112333 },
                { 103531, 112416 },
                { 103584, 112493 },
                { 103629, 112562 },
                { 103682, 112657 },
                { 103717, 112694 },
                { 103746, 112725 },
                { 103787, 112774 },
                { 103830, 112825 },
                { 103877, 112862 },
                { 100667, 112919 },
                { 103920, 112944 },
                { 103949, 112983 },
                { 100876, 113046 },
                { 104000, 113103 },
                { 104017, 113150 },
                { 104034, 113201 },
                { 100966, 113266 },
                { 104071, 113353 },
                { 104096, 113426 },
                { 104123, 113507 },
                { 104140, 113538 },
                { 104193, 113627 },
                { 104250, 113696 },
                { 100919, 113775 },
                { 104305, 113840 },
                { 104322, 113895 },
                { 104339, 113954 },
                { 104364, 114035 },
                { 100993, 114128 },
                { 104413, 114223 },
                { 104462, 114314 },
                { 104517, 114377 },
                { 104566, 114436 },
                { 104623, 114543 },
                { 104680, 114628 },
                { 101035, 114687 },
                { 101234, 114770 },
                { 104731, 114823 },
                { 104774, 114900 },
                { 104833, 114983 },
                { 104880, 115082 },
                { 104933, 115167 },
                { 104968, 115214 },
                { 105023, 115305 },
                { 105060, 115356 },
                { 101020, 115433 },
                { 101082, 115460 },
                { 105107, 115479 },
                { 105136, 115522 },
                { 105185, 115601 },
                { 105236, 115664 },
                { 105275, 115739 },
                { 105328, 115798 },
                { 105351, 115835 },
                { 105374, 115904 },
                { 105397, 115971 },
                { 105420, 116010 },
                { 105443, 116081 },
                { 105466, 116150 },
                { 105489, 116213 },
                { 105512, 116308 },
                { 105535, 116401 },
                { 105558, 116462 },
                { 105581, 116545 },
                { 105604, 116660 },
                { 105627, 116773 },
                { 105650, 116858 },
                { 105673, 116975 },
                { 105696, 117090 },
                { 105719, 117149 },
                { 105742, 117240 },
                { 105765, 117329 },
                { 105788, 117366 },
                { 105811, 117409 },
                { 105890, 117468 },
                { 105971, 117549 },
                { 106054, 117612 },
                { 106135, 117673 },
                { 106218, 117756 },
                { 106303, 117821 },
                { 106326, 117848 },
                { 106349, 109796 },
                { 106372, 117877 },
                { 106391, 117898 },
                { 106432, 117947 },
                { 100434, 117958 },
                { 106461, 117971 },
                { 106472, 117982 },
                { 106511, 118011 },
                { 106558, 118048 },
                { 106595, 118083 },
                { 106640, 118144 },
                { 106681, 118187 },
                { 106732, 118250 },
                { 106753, 118273 },
                { 106796, 118310 },
                { 106845, 118353 },
                { 106884, 118408 },
                { 106915, 118447 },
                { 106932, 118474 },
                { 107002, 118564 },
                { 107039, 118605 },
                { 107062, 118630 },
                { 107085, 118655 },
                { 107118, 118696 },
                { 107143, 118729 },
                { 107176, 118770 },
                { 107205, 118801 },
                { 1929, 118842 },
                { 107244, 118859 },
                { 107281, 118904 },
                { 107292, 118925 },
                { 107321, 118962 },
                { 107344, 118985 },
                { 107389, 119032 },
                { 107410, 119063 },
                { 107453, 119112 },
                { 107492, 45061 },
                { 107499, 119153 },
                { 107528, 119184 },
                { 107551, 119209 },
                { 107592, 119252 },
                { 107623, 119285 },
                { 107642, 119306 },
                { 107661, 119327 },
                { 107672, 119338 },
                { 107701, 119383 },
                { 107750, 119442 },
                { 107785, 119493 },
                { 107812, 119522 },
                { 107845, 119563 },
                { 107870, 119616 },
                { 107901, 119675 },
                { 107942, 119720 },
                { 107989, 119771 },
                { 108016, 119830 },
                { 108059, 119881 },
                { 108092, 119922 },
                { 108141, 119975 },
                { 108160, 120020 },
                { 108187, 120027 },
                { 108226, 117947 },
                { 108251, 120060 },
                { 108280, 120097 },
                { 100577, 120130 },
                { 108311, 120165 },
                { 108336, 120200 },
                { 108355, 120221 },
                { 108384, 120252 },
                { 108407, 120277 },
                { 108422, 120296 },
                { 108437, 120315 },
                { 108452, 120334 },
                { 108483, 120377 },
                { 108504, 120412 },
                { 108515, 120439 },
                { 108556, 120478 },
                { 101354, 120491 },
                { 108581, 120522 },
                { 108622, 120565 },
                { 108645, 120594 },
                { 108660, 120607 },
                { 108683, 120656 },
                { 100506, 120689 },
                { 108698, 120704 },
                { 108727, 120735 },
                { 108770, 120766 },
                { 108791, 120797 },
                { 108822, 120810 },
                { 108841, 55296 },
                { 108868, 119327 },
                { 108909, 120829 },
                { 108950, 120852 },
                { 100638, 120893 },
                { 108997, 120926 },
                { 109054, 120963 },
                { 109087, 121000 },
                { 109124, 121031 },
                { 109165, 121064 },
                { 109224, 121125 },
                { 109259, 121166 },
                { 109280, 121197 },
                { 109305, 121224 },
                { 109344, 121257 },
                { 109373, 121310 },
                { 109404, 121367 },
                { 100696, 72651 },
                { 109427, 121416 },
                { 109482, 121453 },
                { 109509, 121490 },
                { 109538, 121529 },
                { 100828, 121552 },
                { 100853, 121587 },
                { 109561, 121606 },
                { 100560, 121635 },
                { 109586, 121674 },
                { 100755, 121707 },
                { 100525, 121764 },
                { 109605, 121821 },
                { 100795, 121866 },
                { 109636, 117947 },
                { 109667, 121913 },
                { 109698, 121934 },
                { 109727, 102214 },
                { 109760, 121951 }
            };

            /// <summary>
            /// The default Lazy constructor uses thread-safe publication, so BuildCorrections runs
            /// once, on the first read of Value, even when several threads call txtCorrection at
            /// the same moment. Every later call reuses the same dictionary, so StringTable is not
            /// queried for the pairs again.
            /// </summary>
            private static readonly Lazy<Dictionary<string, string>> Corrections =
                new Lazy<Dictionary<string, string>>(BuildCorrections);

            /// <summary>
            /// Resolves each id pair in CorrectionIds into its two strings and stores them as key
            /// and value. The dictionary uses the default ordinal string comparer, so a key only
            /// matches a lookup word if it is exactly equal, character for character.
            /// </summary>
            private static Dictionary<string, string> BuildCorrections()
            {
                // The dictionary is sized as it grows, and it starts out empty. An empty
                // CorrectionIds array would leave it empty, and every lookup would then miss.
                var corrections = new Dictionary<string, string>();
                // GetLength(0) is the number of rows, one per pair, so each row is read exactly
                // once. Column 0 is the key id and column 1 is the replacement id.
                for (int i = 0; i < CorrectionIds.GetLength(0); i++)
                {
                    // The indexer is used rather than Add, so two rows whose key ids resolve to
                    // the same string do not throw; the later row silently overwrites the earlier
                    // one. Several rows share a replacement id, such as 117947 and 119327, which
                    // simply maps different keys to the same correction.
                    corrections[StringTable.Get(CorrectionIds[i, 0])] = StringTable.Get(CorrectionIds[i, 1]);
                }
                // The returned dictionary is never changed after this point, which keeps later
                // concurrent reads through Corrections.Value consistent.
                return corrections;
            }

            /// <summary>
            /// Returns a replacement for sWord or sWord itself. comp only affects the two special
            /// words checked first; for dictionary matches the result is the same whether comp is
            /// true or false. A null sWord throws NullReferenceException at the ToLower call.
            /// </summary>
            private static string txtCorrection(string sWord, bool comp = false)
            {
                // ToLower uses the current culture, and every comparison below runs on this
                // lowered copy. For example, "AbC" is compared as "abc". If nothing matches, the
                // original "AbC" is returned, not the lowered form.
                string word = sWord.ToLower();

                // This special word is tested before the dictionary, so it keeps its
                // comp-dependent result even if the same string also appeared as a dictionary key.
                if (word == StringTable.Get(1910))
                {
                    // With comp true this returns the string at id 109796, which the pair table
                    // also uses as the replacement for id 106349. With comp false it returns the
                    // string at id 2461 instead.
                    return comp ? StringTable.Get(109796) : StringTable.Get(2461);
                }

                // This is the second special word with a comp-dependent result, and it is also
                // tested ahead of the dictionary lookup.
                if (word == StringTable.Get(106975))
                {
                    // The comp-false branch returns id 109864, the same replacement the pair table
                    // gives for key id 102348. The comp-true branch uses id 118527, which appears
                    // nowhere else in this code.
                    return comp ? StringTable.Get(118527) : StringTable.Get(109864);
                }

                // The out variable is declared separately, and it only holds a usable value when
                // TryGetValue returns true.
                string corrected;
                // Reading Value here is what triggers BuildCorrections on the very first call. For
                // example, a word whose lower-case form equals StringTable.Get(3331) finds the key
                // built from the first row and yields StringTable.Get(109787).
                if (Corrections.Value.TryGetValue(word, out corrected))
                {
                    // The stored replacement is returned exactly as the string table gives it; the
                    // casing of the input word is not carried over.
                    return corrected;
                }

                // When there is no match, the untouched input is returned, so callers can apply
                // this to any word without first checking whether it needs a correction.
                return sWord;
            }
        }
}
