/*
 * COM collection of code elements. It implements IEnumerable, so foreach works through
 * GetEnumerator, bound to the standard enumerator DispId -4, and Item, the default member, takes
 * its index as a VARIANT.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DevExpress.Utils.Internal.DTE {
    [ComImport, Guid("0CFBC2B5-0D4E-11D3-8997-00C04F688DDE"), TypeIdentifier]
    [CLSCompliant(false), DefaultMember("Item")]
    public interface CodeElements : IEnumerable {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        IEnumerator GetEnumerator();

        /// <summary>
        /// Two reserved vtable slots placed so that Item lands at its expected position after
        /// GetEnumerator.
        /// </summary>
        [SpecialName]
        void _VtblGap1_2();
        /// <summary>
        /// The index is an object marshaled as a VARIANT, so the COM side decides which index types
        /// it accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CodeElement Item([MarshalAs(UnmanagedType.Struct)] object index);
    }
}
