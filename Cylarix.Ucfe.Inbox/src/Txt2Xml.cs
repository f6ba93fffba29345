/*
 * Builds, at construction, a lookup of InboxMessage entries keyed by lowercased identifier. Each
 * entry is made from a string fetched from StringTable, an integer, a handler method of this
 * class, an array of other identifiers and, for three entries, a second array. Every entry goes
 * through RegisterMessage into one SortedDictionary, so the table is complete once the constructor
 * returns. A field separator, defaulting to '|', sits alongside it and can be replaced through a
 * property.
 */
using System.Collections.Generic;

using BelreVex.Cfe.Common;

using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml: IPreprocesadorRequerimiento
    {
        /// <summary>
        /// Held in a field as well as in the table. Its first array holds only the identifier that
        /// keys the FillIssuerHeader entry.
        /// </summary>
        private readonly InboxMessage lastMessage;
        /// <summary>
        /// The default splits on a single pipe character. The getter returns this same array
        /// instance, so changing its elements from outside also changes the separator.
        /// </summary>
        private char[] fieldSeparator = { '|' };
            
        /// <summary>
        /// Keys are lowercased identifiers, kept in sorted order by the default string comparer. A
        /// second entry whose identifier lowercases to an existing key makes Add throw
        /// ArgumentException.
        /// </summary>
        private readonly SortedDictionary<string, InboxMessage> messagesByKey = new SortedDictionary<string, InboxMessage>();

        /// <summary>
        /// Entries refer to one another only through the StringTable identifiers in their arrays.
        /// For example, the FillReceptorData entry lists just the identifier that keys the
        /// ApplyTotals entry. The integers passed as second argument range from 1 to int.MaxValue.
        /// </summary>
        public Txt2Xml()
        {
            lastMessage = new InboxMessage(StringTable.ReadString(2990), 1, FillCfeFromFields,
                new System.String[] { StringTable.ReadString(3013) },
                new System.String[] { StringTable.ReadString(3013), StringTable.ReadString(3032), StringTable.ReadString(3055), StringTable.ReadString(3078),
                       StringTable.ReadString(3095), StringTable.ReadString(3118), StringTable.ReadString(3135), StringTable.ReadString(3156),
                       StringTable.ReadString(3179), StringTable.ReadString(3188), StringTable.ReadString(3203) });
            // Registered first, so its key is claimed before any other entry's. A later duplicate
            // key fails on that later entry and aborts the constructor, leaving the table only
            // partly filled.
            RegisterMessage(lastMessage);

            RegisterMessage(new InboxMessage(StringTable.ReadString(3013), 1, FillIssuerHeader,
                new System.String[] { StringTable.ReadString(3032), StringTable.ReadString(3055) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3032), 1, FillReceptorData,
                new System.String[] { StringTable.ReadString(3055) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3055), 1, ApplyTotals,
                new System.String[] { StringTable.ReadString(3228), StringTable.ReadString(3078) },
                new System.String[] { StringTable.ReadString(3228) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3228), 20, ApplyPerceptionWithholding,
                new System.String[] { StringTable.ReadString(3228), StringTable.ReadString(3078) }));
            // The first array holds this entry's own identifier, the four identifiers of the
            // entries registered right after it, and the later ones. The second array repeats just
            // those four.
            RegisterMessage(new InboxMessage(StringTable.ReadString(3078), 700, FillItem,
                new System.String[] { StringTable.ReadString(3078), StringTable.ReadString(3255), StringTable.ReadString(3272), StringTable.ReadString(3297),
                       StringTable.ReadString(3318), StringTable.ReadString(3095), StringTable.ReadString(3118), StringTable.ReadString(3135),
                       StringTable.ReadString(3156), StringTable.ReadString(3179), StringTable.ReadString(3188), StringTable.ReadString(3203) },
                new System.String[] { StringTable.ReadString(3255), StringTable.ReadString(3272), StringTable.ReadString(3297), StringTable.ReadString(3318) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3255), 5, AppendCodItems,
                new System.String[] { StringTable.ReadString(3078), StringTable.ReadString(3255), StringTable.ReadString(3272), StringTable.ReadString(3297),
                       StringTable.ReadString(3318), StringTable.ReadString(3095), StringTable.ReadString(3118), StringTable.ReadString(3135),
                       StringTable.ReadString(3156), StringTable.ReadString(3179), StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3272), 5, AddLineDiscount,
                new System.String[] { StringTable.ReadString(3078), StringTable.ReadString(3272), StringTable.ReadString(3297), StringTable.ReadString(3318),
                       StringTable.ReadString(3095), StringTable.ReadString(3118), StringTable.ReadString(3135), StringTable.ReadString(3156),
                       StringTable.ReadString(3179), StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3297), 5, AddSubRecargoEntries,
                new System.String[] { StringTable.ReadString(3078), StringTable.ReadString(3297), StringTable.ReadString(3318), StringTable.ReadString(3095),
                       StringTable.ReadString(3118), StringTable.ReadString(3135), StringTable.ReadString(3156), StringTable.ReadString(3179),
                       StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3318), 5, AddRetencPercepEntries,
                new System.String[] { StringTable.ReadString(3078), StringTable.ReadString(3095), StringTable.ReadString(3318), StringTable.ReadString(3118),
                       StringTable.ReadString(3135), StringTable.ReadString(3156), StringTable.ReadString(3179), StringTable.ReadString(3188),
                       StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3095), 20, AddSubTotInfo,
                new System.String[] { StringTable.ReadString(3095), StringTable.ReadString(3118), StringTable.ReadString(3135), StringTable.ReadString(3156),
                       StringTable.ReadString(3179), StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3118), 20, AddGlobalDiscountRecharge,
                new System.String[] { StringTable.ReadString(3118), StringTable.ReadString(3135), StringTable.ReadString(3156), StringTable.ReadString(3179),
                       StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3135), 40, AddPaymentMethod,
                new System.String[] { StringTable.ReadString(3135), StringTable.ReadString(3156), StringTable.ReadString(3179), StringTable.ReadString(3188),
                       StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3156), 40, AddReference,
                new System.String[] { StringTable.ReadString(3156), StringTable.ReadString(3156), StringTable.ReadString(3179), StringTable.ReadString(3188),
                       StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3179), 1, ApplyCaeData,
                new System.String[] { StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            RegisterMessage(new InboxMessage(StringTable.ReadString(3188), int.MaxValue, AppendAddenda,
                new System.String[] { StringTable.ReadString(3188), StringTable.ReadString(3203) }));
            // Passing an empty array instead of null means this entry lists no other identifiers.
            RegisterMessage(new InboxMessage(StringTable.ReadString(3203), 1, ApplyComplFiscal, new System.String[0]));
        }

        /// <summary>
        /// The setter does no null or empty check, so whatever array is assigned is stored as is.
        /// </summary>
        public char[] FieldSeparator
        {
            get { return fieldSeparator; }
            set { fieldSeparator = value;  }
        }

        private void RegisterMessage(InboxMessage message)
        {
            // ToLower uses the current culture, so the stored key can depend on the thread's
            // culture settings. An Identificador of null throws NullReferenceException here,
            // before anything is added.
            messagesByKey.Add(message.Identificador.ToLower(), message);
        }
    }
}
