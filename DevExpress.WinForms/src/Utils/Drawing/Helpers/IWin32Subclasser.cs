/*
 * Disposable contract that exposes two native pointer values, Id and Handle.
 */
using System;

namespace DevExpress.Utils.Drawing.Helpers
{
    public interface IWin32Subclasser : IDisposable
    {
        IntPtr Id { get; }
        IntPtr Handle { get; }
    }
}
