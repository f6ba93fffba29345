/*
 * Code model of one file: three reserved vtable slots precede CodeElements, which is the entry
 * point into that file's element tree.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DevExpress.Utils.Internal.DTE {
    [ComImport, Guid("ED1A3F99-4477-11D3-89BF-00C04F688DDE"), TypeIdentifier]
    [CLSCompliant(false)]
    public interface FileCodeModel {
        [SpecialName]
        void _VtblGap1_3();
        [DispId(4)]
        CodeElements CodeElements { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] 
        [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
