/*
 * Declares a COM-imported code element bound by vtable position. Three placeholder methods, each
 * reserving two slots, keep Name, Kind and Children at their expected positions. Kind reports the
 * element type as a vsCMElement value, and Children returns another CodeElements collection, so a
 * caller can walk the element tree recursively.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DevExpress.Utils.Internal.DTE {
    [ComImport, Guid("0CFBC2B6-0D4E-11D3-8997-00C04F688DDE"), DefaultMember("Name")]
    [TypeIdentifier, CLSCompliant(false)]
    public interface CodeElement {
        [SpecialName]
        void _VtblGap1_2();
        [DispId(0)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Two reserved slots between Name and Kind; dropping them would make Kind call the wrong
        /// vtable entry.
        /// </summary>
        [SpecialName]
        void _VtblGap2_2();
        [DispId(5)]
        vsCMElement Kind { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
        /// <summary>
        /// Two reserved slots between Kind and Children, kept for the same slot alignment.
        /// </summary>
        [SpecialName]
        void _VtblGap3_2();
        [DispId(8)]
        CodeElements Children { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] 
        [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
