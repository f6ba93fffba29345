/*
 * Declares a getter-only interface reporting two boolean states: read-only and debugging.
 */
namespace System.ComponentModel.Design {
	public interface IDebugService {
		bool IsReadOnly { get; }
		bool IsDebugging { get; }
	}
}
