/*
 * Provides Windows and reflection helpers. One tells whether the current Windows identity is in
 * the built-in Administrators role. The other scans the DLLs in the program folder for types that
 * implement a given interface. It describes each match by name, Description attribute and
 * parameter attributes so it can be loaded by name later.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using Trx.Logging;

namespace BelreVex.Cfe.Common.Utils
{
    public static class SystemUtils
    {
        /// <summary>
        /// Any exception during the check yields false, so a caller cannot tell a failed check from
        /// a user who is not an administrator.
        /// </summary>
        public static bool IsUserAdministrator()
        {
            bool isAdmin = false;
            try
            {
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                if (user != null)
                {
                    WindowsPrincipal principal = new WindowsPrincipal(user);
                    isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            return isAdmin;
        }

        /// <summary>
        /// Returns null rather than an empty list when the interface name does not resolve, the
        /// folder path is empty, or no type matches.
        /// </summary>
        public static List<DescriptorDeTipo> ObtenerTiposQueImplementanInterfaz(string nombreInterfaz, ILogger logger)
        {
            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or mscorlib.
            Type interfaz = Type.GetType(nombreInterfaz);
            if (interfaz == null)
                return null;

            // The program's folder without its final separator: Mono keeps an AppDomain's base as
            // it was set, with or without one.
            string path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            if (string.IsNullOrEmpty(path))
                return null;

            List<DescriptorDeTipo> listaTipos = null;
            DirectoryInfo directory = new DirectoryInfo(path);
            foreach (FileInfo file in directory.GetFiles("*.dll"))
            {
                Assembly asm;

                try
                {
                    // Loads by simple name, so the runtime's normal probing picks the assembly,
                    // not necessarily this exact file.
                    asm = Assembly.Load(Path.GetFileNameWithoutExtension(file.Name));
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("No se pudo cargar el ensamblado {0}.", file.Name), ex);
                    continue;
                }
                // A failure while scanning one assembly, including a type-load failure from
                // GetTypes, is logged and the scan continues with the next file; descriptors
                // already added stay in the list.
                try
                {
                    foreach (Type t in asm.GetTypes())
                    {
                        if (t == interfaz)
                        {
                            continue;
                        }

                        // IsAssignableFrom also matches derived interfaces and abstract classes,
                        // so the list is not limited to concrete types.
                        if (interfaz.IsAssignableFrom(t))
                        {
                            if (listaTipos == null)
                                listaTipos = new List<DescriptorDeTipo>();
                            // The 'FullName, AssemblyName' form is one that Type.GetType can
                            // resolve again.
                            DescriptorDeTipo d = new DescriptorDeTipo(string.Format("{0}, {1}", t.FullName, asm.GetName().Name));
                            DescriptionAttribute descripcion = (DescriptionAttribute)Attribute.GetCustomAttribute(t, typeof(DescriptionAttribute));
                            if (descripcion != null)
                                d.Descripcion = descripcion.Description;
                            Attribute[] atributosParametro = Attribute.GetCustomAttributes(t, typeof(ParametroAttribute));
                            foreach (Attribute atributo in atributosParametro)
                            {
                                ParametroAttribute parametro = atributo as ParametroAttribute;
                                if (parametro == null)
                                {
                                    continue;
                                }

                                // Parametros stays null for a type with no ParametroAttribute.
                                if (d.Parametros == null)
                                    d.Parametros = new List<DescriptorDeParametro>(atributosParametro.Length);
                                d.Parametros.Add(new DescriptorDeParametro(parametro.Nombre) { Encriptar = parametro.Encriptar });
                            }
                            listaTipos.Add(d);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("No se pudo cargar el ensamblado {0}.", file.Name), ex);
                }
            }
            return listaTipos;
        }
    }
}
