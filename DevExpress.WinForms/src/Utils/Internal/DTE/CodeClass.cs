/*
 * Declares a COM-imported, type-embedded interface whose members are bound by vtable position, so
 * the placeholder method keeps Name and FullName at the slots the COM object expects. Name is the
 * default member, and both strings are marshaled as BSTR.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DevExpress.Utils.Internal.DTE {
    [ComImport, Guid("B1F42514-91CD-4D3A-8B25-A317D8032B24"), TypeIdentifier]
    [CLSCompliant(false), DefaultMember("Name")]
    public interface CodeClass {
        /// <summary>
        /// Reserves two vtable slots; removing or reordering it shifts every later member onto the
        /// wrong slot.
        /// </summary>
        [SpecialName]
        void _VtblGap1_2();
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [param: MarshalAs(UnmanagedType.BStr)]
        set; }
        [DispId(3)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }
    }
}
