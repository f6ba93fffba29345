/*
 * Repeatable class attribute carrying a fixed name and a boolean Encriptar flag.
 */
using System;

namespace BelreVex.Cfe.Common
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ParametroAttribute : Attribute
	{
		private readonly string _nombre;

		public ParametroAttribute(string nombre)
		{
			_nombre = nombre;
		}

		public string Nombre
		{
			get { return _nombre; }
		}

        /// <summary>
        /// Set as a named argument; defaults to false.
        /// </summary>
        public bool Encriptar { get; set; }
	}
}
