/*
 * Converts byte arrays to and from Base32 text, using an alphabet and padding character fixed at
 * construction. Encode packs every 5 bytes into 8 alphabet characters and pads a final partial
 * group out to 8. Decode trims trailing whitespace and hyphens, then decodes every 8-character
 * group before the last one through a reverse lookup table. It hands the last eight characters to
 * DecodeTail, which reads where the padding starts to decide how many bytes that group yields. The
 * constructor builds the lookup table from the alphabet, so both depend on the same alphabet
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Reports
{
    /// <summary>
    /// Base32 encoding and decoding. Based on RFC 4648
    /// </summary>
    class Base32Codec
    {
        const string DefaultAlphabet = "abcdefghijklmnopqrstuvwxyz234567"; // RFC4648/3.2. 26 characters + 6 digits (total of 32)
        const char DefaultPadding = '=';

        /// <summary>
        /// Characters indexed by 5-bit values 0..31; only its first 32 entries are ever reached by
        /// Encode because every index is masked with 0x1f.
        /// </summary>
        readonly string alphabet;
        /// <summary>
        /// Appended by Encode to fill the last group to 8 characters, and compared by DecodeTail to
        /// find where data ends.
        /// </summary>
        readonly char padding;
        /// <summary>
        /// Reverse of the alphabet, indexed by character code; entries for characters not in the
        /// alphabet keep the array's default of zero.
        /// </summary>
        readonly byte[] decodeTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="Base32Codec"/> class.
        /// </summary>
        public Base32Codec()
            : this(StringTable.Get(182427), DefaultPadding)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Base32Codec"/> class.
        /// </summary>
        public Base32Codec(char paddingChar)
            : this(StringTable.Get(182427), paddingChar)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Base32Codec"/> class.
        /// </summary>
        public Base32Codec(string alphabetChars)
            : this(alphabetChars, DefaultPadding)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Base32Codec"/> class.
        /// </summary>
        public Base32Codec(string alphabetChars, char paddingChar)
        {
            alphabet = alphabetChars;
            padding = paddingChar;
            // The table has 128 slots, so both the alphabet characters and the decoded input
            // characters must have codes below 128 to be used as indexes.
            decodeTable = new byte[128];
            // This must run after alphabet is assigned, since it reads that field to fill the
            // table.
            BuildDecodeTable();
        }

        /// <summary>
        ///     Converts an array of bytes to a Base-32 <see cref="String" />.
        /// </summary>
        public virtual string Encode(byte[] data)
        {
            StringBuilder result = new StringBuilder();
            // For example, 12 bytes give remainder 2 and fullLength 10: two full groups become 16
            // characters, and the switch encodes the last 2 bytes.
            int remainder = data.Length % 5;
            int fullLength = data.Length - remainder;

            for (int i = 0; i < fullLength; i += 5)
            {
                // The & 0xff keeps each value in the range 0..255, so the shifts below see only
                // the byte's 8 bits.
                int b0 = data[i] & 0xff;
                int b1 = data[i + 1] & 0xff;
                int b2 = data[i + 2] & 0xff;
                int b3 = data[i + 3] & 0xff;
                int b4 = data[i + 4] & 0xff;

                // The 40 bits of b0..b4 are split into eight 5-bit indexes, from the most
                // significant bit down; each mask keeps only the 5 bits for that character.
                result.Append(alphabet[(b0 >> 3) & 0x1f]);
                result.Append(alphabet[((b0 << 2) | (b1 >> 6)) & 0x1f]);
                result.Append(alphabet[(b1 >> 1) & 0x1f]);
                result.Append(alphabet[((b1 << 4) | (b2 >> 4)) & 0x1f]);
                result.Append(alphabet[((b2 << 1) | (b3 >> 7)) & 0x1f]);
                result.Append(alphabet[(b3 >> 2) & 0x1f]);
                result.Append(alphabet[((b3 << 3) | (b4 >> 5)) & 0x1f]);
                result.Append(alphabet[b4 & 0x1f]);
            }

            switch (remainder)
            {
                case 1:
                    // One byte gives 8 bits, which fill two characters (5 + 3 bits, low bits
                    // zero). For 0xFF the indexes are 31 and (0xFF << 2) & 0x1f = 28, and six
                    // padding characters follow.
                    int one0 = data[fullLength] & 0xff;
                    result.Append(alphabet[(one0 >> 3) & 0x1f]);
                    result.Append(alphabet[(one0 << 2) & 0x1f]);
                    result.Append(padding).Append(padding)
                        .Append(padding).Append(padding)
                        .Append(padding).Append(padding);
                    break;
                case 2:
                    // Two bytes give 16 bits, which fill four characters (the last carries 1 bit),
                    // plus four padding characters.
                    int two0 = data[fullLength] & 0xff;
                    int two1 = data[fullLength + 1] & 0xff;
                    result.Append(alphabet[(two0 >> 3) & 0x1f]);
                    result.Append(alphabet[((two0 << 2) | (two1 >> 6)) & 0x1f]);
                    result.Append(alphabet[(two1 >> 1) & 0x1f]);
                    result.Append(alphabet[(two1 << 4) & 0x1f]);
                    result.Append(padding).Append(padding)
                        .Append(padding).Append(padding);
                    break;
                case 3:
                    // Three bytes give 24 bits, which fill five characters (the last carries 4
                    // bits), plus three padding characters.
                    int three0 = data[fullLength] & 0xff;
                    int three1 = data[fullLength + 1] & 0xff;
                    int three2 = data[fullLength + 2] & 0xff;
                    result.Append(alphabet[(three0 >> 3) & 0x1f]);
                    result.Append(alphabet[((three0 << 2) | (three1 >> 6)) & 0x1f]);
                    result.Append(alphabet[(three1 >> 1) & 0x1f]);
                    result.Append(alphabet[((three1 << 4) | (three2 >> 4)) & 0x1f]);
                    result.Append(alphabet[(three2 << 1) & 0x1f]);
                    result.Append(padding).Append(padding)
                        .Append(padding);
                    break;
                case 4:
                    // Four bytes give 32 bits, which fill seven characters (the last carries 2
                    // bits), plus one padding character, so every output length is a multiple of
                    // 8.
                    int four0 = data[fullLength] & 0xff;
                    int four1 = data[fullLength + 1] & 0xff;
                    int four2 = data[fullLength + 2] & 0xff;
                    int four3 = data[fullLength + 3] & 0xff;
                    result.Append(alphabet[(four0 >> 3) & 0x1f]);
                    result.Append(alphabet[((four0 << 2) | (four1 >> 6)) & 0x1f]);
                    result.Append(alphabet[(four1 >> 1) & 0x1f]);
                    result.Append(alphabet[((four1 << 4) | (four2 >> 4)) & 0x1f]);
                    result.Append(alphabet[((four2 << 1) | (four3 >> 7)) & 0x1f]);
                    result.Append(alphabet[(four3 >> 2) & 0x1f]);
                    result.Append(alphabet[(four3 << 3) & 0x1f]);
                    result.Append(padding);
                    break;
            }

            return result.ToString();
        }

        /// <summary>
        ///     Converts a Base-32 <see cref="String" /> into an array of bytes.
        /// </summary>
        /// <remarks>
        /// All whitespace, hyphens, and padding are ignored.
        /// </remarks>
        public virtual byte[] Decode(string input)
        {
            List<byte> result = new List<byte>();

            int length = input.Length;

            // trim white space and hyphens
            while (length > 0)
            {
                // Only the end is trimmed here so that the last eight characters handed to
                // DecodeTail are the final real group.
                if (!IsIgnorable(input[length - 1]))
                    break;

                --length;
            }

            int index = 0;
            // Everything before the last eight characters goes through the loop, and DecodeTail
            // handles those eight. For a 16-character input the limit is 8: the loop decodes
            // characters 0..7 and stops at index 8.
            int limit = length - 8;
            index = SkipIgnored(input, index, limit);
            while (index < limit)
            {
                // Each lookup turns a character back into its 5-bit value; SkipIgnored between
                // reads lets spaces or hyphens sit inside a group.
                byte v0 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v1 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v2 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v3 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v4 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v5 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v6 = decodeTable[input[index++]];
                index = SkipIgnored(input, index, limit);
                byte v7 = decodeTable[input[index++]];

                // This reverses Encode: eight 5-bit values are rejoined into 40 bits. The (byte)
                // cast drops the bits that shifts such as v1 << 6 push above bit 7.
                result.Add((byte)((v0 << 3) | (v1 >> 2)));
                result.Add((byte)((v1 << 6) | (v2 << 1) | (v3 >> 4)));
                result.Add((byte)((v3 << 4) | (v4 >> 1)));
                result.Add((byte)((v4 << 7) | (v5 << 2) | (v6 >> 3)));
                result.Add((byte)((v6 << 5) | v7));

                index = SkipIgnored(input, index, limit);
            }

            // The last eight characters are read by position after trimming, so ignorable
            // characters are not skipped inside this final group.
            int tailLength = DecodeTail(result, input[length - 8], input[length - 7], input[length - 6],
                  input[length - 5], input[length - 4], input[length - 3], input[length - 2],
                  input[length - 1]);

            return result.ToArray();
        }

        /// <summary>
        ///     Parses the specified octets and adds them to the output <see cref="List{T}" />.
        /// </summary>
        protected virtual int DecodeTail(ICollection<byte> output,
            char c0, char c1, char c2, char c3,
            char c4, char c5, char c6, char c7)
        {
            // The first padding position shows how many data bytes the group holds, matching
            // Encode: padding at c2 means 1 byte, c4 means 2, c5 means 3, c7 means 4, and none
            // means a full 5.
            if (c2 == padding)
            {
                byte v0 = decodeTable[c0];
                byte v1 = decodeTable[c1];

                // Only the top 3 bits of v1 are used here; its low 2 bits were zero fill added by
                // Encode.
                output.Add((byte)((v0 << 3) | (v1 >> 2)));
                return 1;
            }
            else if (c4 == padding)
            {
                byte v0 = decodeTable[c0];
                byte v1 = decodeTable[c1];
                byte v2 = decodeTable[c2];
                byte v3 = decodeTable[c3];

                output.Add((byte)((v0 << 3) | (v1 >> 2)));
                output.Add((byte)((v1 << 6) | (v2 << 1) | (v3 >> 4)));

                return 2;
            }
            else if (c5 == padding)
            {
                byte v0 = decodeTable[c0];
                byte v1 = decodeTable[c1];
                byte v2 = decodeTable[c2];
                byte v3 = decodeTable[c3];
                byte v4 = decodeTable[c4];

                output.Add((byte)((v0 << 3) | (v1 >> 2)));
                output.Add((byte)((v1 << 6) | (v2 << 1) | (v3 >> 4)));
                output.Add((byte)((v3 << 4) | (v4 >> 1)));

                return 3;
            }
            else if (c7 == padding)
            {
                byte v0 = decodeTable[c0];
                byte v1 = decodeTable[c1];
                byte v2 = decodeTable[c2];
                byte v3 = decodeTable[c3];
                byte v4 = decodeTable[c4];
                byte v5 = decodeTable[c5];
                byte v6 = decodeTable[c6];

                output.Add((byte)((v0 << 3) | (v1 >> 2)));
                output.Add((byte)((v1 << 6) | (v2 << 1) | (v3 >> 4)));
                output.Add((byte)((v3 << 4) | (v4 >> 1)));
                output.Add((byte)((v4 << 7) | (v5 << 2) | (v6 >> 3)));

                return 4;
            }
            else
            {
                // With no padding the group carries all 40 bits and is decoded exactly like a
                // group in the main loop.
                byte v0 = decodeTable[c0];
                byte v1 = decodeTable[c1];
                byte v2 = decodeTable[c2];
                byte v3 = decodeTable[c3];
                byte v4 = decodeTable[c4];
                byte v5 = decodeTable[c5];
                byte v6 = decodeTable[c6];
                byte v7 = decodeTable[c7];

                output.Add((byte)((v0 << 3) | (v1 >> 2)));
                output.Add((byte)((v1 << 6) | (v2 << 1) | (v3 >> 4)));
                output.Add((byte)((v3 << 4) | (v4 >> 1)));
                output.Add((byte)((v4 << 7) | (v5 << 2) | (v6 >> 3)));
                output.Add((byte)((v6 << 5) | v7));

                return 5;
            }
        }

        /// <summary>
        ///     Advances the index past whitespace
        /// </summary>
        /// <remarks>
        ///     Whitespace, hyphens are always ignored regardless of settings, per
        ///     Section 3.3
        /// </remarks>
        protected int SkipIgnored(string input, int index, int limit)
        {
            // The index stays below limit, so skipping never reaches into the final eight
            // characters reserved for DecodeTail.
            while (index < limit && IsIgnorable(input[index]))
                index++;

            return index;
        }

        /// <summary>
        ///     Determines whether the specified character should be ignored while
        ///     processing
        /// </summary>
        protected bool IsIgnorable(char ch)
        {
            // These five characters are ignored wherever they occur in the input; they are not in
            // the decode table and would otherwise decode as value zero.
            return (ch == '\n') || (ch == '\r') || (ch == '\t') || (ch == ' ') || (ch == '-');
        }

        /// <summary>
        ///     Builds the decoder that maps octet to value used to fast-lookup values.
        /// </summary>
        protected void BuildDecodeTable()
        {
            for (int i = 0; i < alphabet.Length; i++)
            {
                // If the alphabet repeats a character, the later position overwrites the earlier
                // one, so that character decodes to its last index.
                decodeTable[alphabet[i]] = (byte)i;
            }
        }
    }
}
