/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 chars and returns 0 for null.
 */
namespace Reports {
    internal sealed class Fnv1aHasher {
        internal static uint ComputeHash(string input)
        {
            uint hash = default;
            if((object)input!=null)
            {
                // Standard FNV-1a offset basis; an empty string skips the loop and returns
                // 2166136261.
                hash=2166136261U;
                for (int i=0;i<input.Length;i++)
                {
                    // Each char is XORed whole, so the result matches byte-wise FNV-1a only for
                    // ASCII text.
                    hash=(input[i]^ hash)*16777619U;
                }
            }
            return hash;
        }
    }
}
