/*
 * Lets code change NewIndex and OldIndex on an existing ListChangedEventArgs, where both are
 * read-only properties. The static constructor finds the private fields by name once and emits a
 * tiny setter delegate for each. The extension methods call those delegates and return the same
 * args instance for chaining.
 */
namespace DevExpress.XtraEditors.Controls.Internal {
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Reflection.Emit;
    using DevExpress.Utils.Helpers;

    public static class ListChangedEventArgsExtension {
        private static readonly System.Type argsType = typeof(ListChangedEventArgs);
        private static readonly System.Action<ListChangedEventArgs, int> setNewIndex;
        private static readonly System.Action<ListChangedEventArgs, int> setOldIndex;

        /// <summary>
        /// If a field lookup or the emission throws, the type initializer fails, and every later
        /// use of this class throws TypeInitializationException.
        /// </summary>
        static ListChangedEventArgsExtension() {
#pragma warning disable 618
            FieldInfo newIndexField = NativeField<ListChangedEventArgs>.Ensure("newIndex", "NewIndex");
#pragma warning restore 618
            setNewIndex = FieldMutator.EmitFieldMutator(newIndexField);
#pragma warning disable 618
            FieldInfo oldIndexField = NativeField<ListChangedEventArgs>.Ensure("oldIndex", "OldIndex");
#pragma warning restore 618
            setOldIndex = FieldMutator.EmitFieldMutator(oldIndexField);
        }

        public static ListChangedEventArgs WithNewIndex(this ListChangedEventArgs args, int index) {
            setNewIndex(args, index);
            return args;
        }

        /// <summary>
        /// Writes the same index into both fields.
        /// </summary>
        public static ListChangedEventArgs WithNewAndOldIndex(this ListChangedEventArgs args, int index) {
            setNewIndex(args, index);
            setOldIndex(args, index);
            return args;
        }


        private static class FieldMutator {
            private static readonly System.Type[] mutatorArgs = new System.Type[] { argsType, typeof(int) };

            internal static System.Action<ListChangedEventArgs, int> EmitFieldMutator(FieldInfo field) {
                // Passing true for restrictedSkipVisibility, together with the owning module, lets
                // the emitted stfld write a private field of another type; the IL amounts to
                // args.field = value.
                var method = new DynamicMethod($"__set_{field.Name}", MethodAttributes.Family | MethodAttributes.FamANDAssem | MethodAttributes.Static, CallingConventions.Standard, typeof(void), mutatorArgs, typeof(FieldMutator).Module, true);
                var gen = method.GetILGenerator();
                gen.Emit(OpCodes.Ldarg_0);
                gen.Emit(OpCodes.Ldarg_1);
                gen.Emit(OpCodes.Stfld, field);
                gen.Emit(OpCodes.Ret);
                return method.CreateDelegate(typeof(Action<ListChangedEventArgs, int>)) as Action<System.ComponentModel.ListChangedEventArgs, int>;
            }
        }
    }
}
