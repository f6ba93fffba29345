/*
 * COM project item bound by vtable position. Five reserved slots come before Name, and sixteen
 * more come before FileCodeModel. Callers follow FileCodeModel, then CodeElements, then each
 * element's Children to reach the code inside the item.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DevExpress.Utils.Internal.DTE {
    [ComImport, Guid("0B48100A-473E-433C-AB8F-66B9739AB620")]
    [TypeIdentifier, CLSCompliant(false), DefaultMember("Name")]
    public interface ProjectItem {
        [SpecialName]
        void _VtblGap1_5();
        [DispId(0)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: MarshalAs(UnmanagedType.BStr), In]
            set;
        }
        /// <summary>
        /// Sixteen reserved slots; FileCodeModel works only if this count matches the COM layout
        /// exactly.
        /// </summary>
        [SpecialName]
        void _VtblGap2_16();
        [DispId(117)]
        FileCodeModel FileCodeModel { [MethodImpl(MethodImplOptions.InternalCall), DispId(117)] 
        [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
