/*
 * Computes a value lazily by calling the supplied delegate on the first read of Value, then
 * returns that same result until Reset or SetDirty clears it. After clearing, the next read calls
 * the delegate again. The result is wrapped in a private box, so a null or default result still
 * counts as created.
 */
namespace DevExpress.Utils {
    using System;
    using System.Diagnostics;
    using System.ComponentModel;


    public class ValueCache<T> {
        readonly Func<T> getValue;
        /// <summary>
        /// Null until the first read and after any reset; non-null even when the cached value
        /// itself is null.
        /// </summary>
        ValueBox valueBox;

        public ValueCache(Func<T> getValue) {
            Guard.ArgumentNotNull(getValue, "getValue");
            this.getValue = getValue;
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public T Value {
            get {
                if(valueBox == null) {
                    valueBox = new ValueBox(getValue());
                }
                return valueBox.Value;
            }
        }

        public bool IsValueCreated { get { return valueBox != null; } }

        public void Reset() {
            valueBox = null;
        }

        public override string ToString() {
            if(!IsValueCreated)
                return "(No Value)";

            return valueBox.ToString();
        }


        sealed class ValueBox {
            public readonly T Value;

            internal ValueBox(T value) {
                Value = value;
            }

            public sealed override string ToString() {
                var value = Value;
                // A cached null prints as (Null), which differs from the (No Value) shown before
                // any read.
                return value != null ? value.ToString() : "(Null)";
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public void SetDirty() {
            valueBox = null;
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public bool IsDirty { get { return valueBox == null; } }
    }
}
