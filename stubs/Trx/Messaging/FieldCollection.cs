// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Trx.Messaging
{
    /// <summary>
    /// The fields of a message by number; adding a number already present replaces that field.
    /// </summary>
    public class FieldCollection : IEnumerable<Field>
    {
        private readonly SortedDictionary<int, Field> _fields = new SortedDictionary<int, Field>();

        /// <summary>The field with that number, or null when the message has none.</summary>
        public Field this[int fieldNumber]
        {
            get
            {
                Field field;
                return _fields.TryGetValue(fieldNumber, out field) ? field : null;
            }
        }

        public int MaximumFieldNumber
        {
            get { return _fields.Count == 0 ? 0 : _fields.Keys.Max(); }
        }

        public void Add(Field field)
        {
            _fields[field.FieldNumber] = field;
        }

        public void Add(int fieldNumber, string value)
        {
            Add(new StringField(fieldNumber, value));
        }

        public void Add(int fieldNumber, byte[] value)
        {
            Add(new BinaryField(fieldNumber, value));
        }

        public bool Contains(int fieldNumber)
        {
            return _fields.ContainsKey(fieldNumber);
        }

        /// <summary>True when every one of the numbers is present.</summary>
        public bool Contains(int[] fieldNumbers)
        {
            return fieldNumbers.All(_fields.ContainsKey);
        }

        public void Remove(int fieldNumber)
        {
            _fields.Remove(fieldNumber);
        }

        public void Remove(params int[] fieldNumbers)
        {
            foreach (int fieldNumber in fieldNumbers)
                _fields.Remove(fieldNumber);
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return _fields.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
