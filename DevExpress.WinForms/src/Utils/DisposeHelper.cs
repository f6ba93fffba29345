/*
 * Static helpers that, in one call, dispose what a ref field holds and set that field to null. The
 * Lazy and ValueCache overloads dispose only a value that was already created, so disposal never
 * causes creation. DisposeItemsAndClear disposes every dictionary value, then the dictionary
 * itself if it is disposable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace DevExpress.Utils {
	public static class DisposeHelper {
		[DebuggerHiddenAttribute, DebuggerStepThroughAttribute]
		public static void Dispose<T>(ref T @object) where T : class, IDisposable {
			if(@object != null) @object.Dispose();
			@object = default(T);
		}
		[DebuggerHiddenAttribute, DebuggerStepThroughAttribute]
		public static void Dispose<T>(ref Lazy<T> lazyObject) where T : class, IDisposable {
			if(lazyObject != null && lazyObject.IsValueCreated) lazyObject.Value.Dispose();
			lazyObject = null;
		}
		[DebuggerHiddenAttribute, DebuggerStepThroughAttribute]
		public static void Dispose<T>(ref ValueCache<T> valueCache) where T : class, IDisposable {
			if(valueCache != null && valueCache.IsValueCreated) valueCache.Value.Dispose();
			valueCache = null;
		}
		[DebuggerHiddenAttribute, DebuggerStepThroughAttribute]
		public static void DisposeItemsAndClear<TKey, TValue>(ref IDictionary<TKey, TValue> dictionary) where TValue : IDisposable {
			if(dictionary != null && dictionary.Count > 0) {
				// Values are copied and the dictionary cleared before anything is disposed, so no
				// Dispose call runs while Values is being enumerated.
				TValue[] array = new TValue[dictionary.Count];
				dictionary.Values.CopyTo(array, 0);
				dictionary.Clear();
				Array.ForEach<TValue>(array, x => DisposeObjectIfPossible(x));
			}
			// Runs even for an empty dictionary; a null dictionary is skipped by the type test.
			DisposeObjectIfPossible(dictionary);
			dictionary = null;
		}
		static void DisposeObjectIfPossible(object @object) {
			var disposable = @object as IDisposable;
			if(disposable != null) disposable.Dispose();
		}
	}
}
