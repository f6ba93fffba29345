/*
 * Builds System.Drawing.Color values that carry a custom name by calling Color's non-public
 * four-argument constructor (long value, short state, string name, KnownColor). CreateConstructor
 * emits a small dynamic method that forwards its four arguments to that constructor, and the
 * resulting delegate is cached in a static field when the type initializes. Both Create overloads
 * call the delegate with the same fixed state and no known color; they differ only in the color
 * value passed.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Reflection.Emit;
namespace DevExpress.Skins {
	public static class ColorCreator {
		private const long ControlColorValue = 0xFFF0F0F0;
		private const short CustomColorState = 11;
		public static Color Create(string name) {
			return constructor(ControlColorValue, CustomColorState, name, default(KnownColor));
		}
		public static Color Create(string name, Color baseColor) {
			// The value comes from the base color's ARGB, so the result keeps those channels but
			// carries the given name.
			return constructor((long)baseColor.ToArgb(), CustomColorState, name, default(KnownColor));
		}
		/// <summary>
		/// Static readonly, so the IL is generated once, during type initialization, before either
		/// Create overload can run.
		/// </summary>
		static readonly Func<long, short, string, KnownColor, Color> constructor = CreateConstructor();
		internal static Func<long, short, string, KnownColor, Color> CreateConstructor() {
			// The lookup matches the exact parameter list (long, short, string, KnownColor) among
			// non-public instance constructors.
			ConstructorInfo method = typeof(System.Drawing.Color).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(long), typeof(short), typeof(string), typeof(KnownColor) }, null);
			// The last argument skips visibility checks, which lets the emitted body call the
			// non-public constructor; the method is attached to this class's module.
			DynamicMethod dm = new DynamicMethod("__create_color", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static, CallingConventions.Standard, typeof(Color), new Type[] { typeof(long), typeof(short), typeof(string), typeof(KnownColor) }, typeof(ColorCreator).Module, true);
			ILGenerator ilGenerator = dm.GetILGenerator();
			// The four arguments are pushed in declaration order so they line up with the
			// constructor's parameters.
			ilGenerator.Emit(OpCodes.Ldarg_0);
			ilGenerator.Emit(OpCodes.Ldarg_1);
			ilGenerator.Emit(OpCodes.Ldarg_2);
			ilGenerator.Emit(OpCodes.Ldarg_3);
			// Newobj on a struct constructor leaves the constructed Color value on the stack, and
			// Ret returns it.
			ilGenerator.Emit(OpCodes.Newobj, method);
			ilGenerator.Emit(OpCodes.Ret);
			return (dm.CreateDelegate(typeof(Func<long, short, string, KnownColor, Color>)) as Func<long, short, string, KnownColor, Color>);
		}
	}
}
