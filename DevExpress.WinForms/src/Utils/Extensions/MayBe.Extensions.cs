/*
 * Null-guarded chaining helpers: Get yields defaultValue when the target or selector is null, else
 * the selector's result; Do runs the action only when both are non-null and returns the target
 * unchanged.
 */
using System;

namespace DevExpress.Utils.Extensions {
    static class MayBe {
        [System.Diagnostics.DebuggerStepThrough]
        internal static TResult Get<T, TResult>(this T @this, Func<T, TResult> get, TResult defaultValue = default(TResult)) {
            return @this == null || get == null ? defaultValue : get(@this);
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static T Do<T>(this T @this, Action<T> @do) {
            if (@this != null && @do != null) @do(@this);
            return @this;
        }
    }
}
