/*
 * Builds the list of totals a report can use by inspecting its bands at runtime, with no
 * compile-time knowledge of the report type. LeerMiembroDinamico reads one named member from any
 * object through a late-bound call site. ObtenerTotalesUtilizables uses it to reach the report's
 * band collection. It then tests each band against a fixed series of flag members, each paired
 * with a label taken from StringTable. A label is added the first time any band enables it, so
 * every label appears at most once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace Reports
{
    internal partial class CfeReportBuilder
    {
        /// <summary>
        /// Works like `objeto.Member` on a `dynamic` value, with the member name chosen at runtime.
        /// If the member does not exist, or `objeto` is null, the binder throws
        /// RuntimeBinderException.
        /// </summary>
        private static dynamic LeerMiembroDinamico(object objeto, string nombreMiembro)
        {
            // A new call site is created on every call, so nothing is cached between lookups.
            // Passing typeof(CfeReportBuilder) as context means accessibility is judged as if the
            // member were read from inside this class.
            CallSite<Func<CallSite, object, object>> sitio = CallSite<Func<CallSite, object, object>>.Create(
                Binder.GetMember(CSharpBinderFlags.None, nombreMiembro, typeof(CfeReportBuilder),
                    new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
            // The call site's delegate performs the actual binding and read against the runtime
            // type of `objeto`.
            return sitio.Target(sitio, objeto);
        }

        /// <summary>
        /// Returns labels in first-seen order. Bands are scanned in sequence, and within each band
        /// the checks run in order. For example, if band one enables only the second check and band
        /// two only the first, the result is [second label, final label, first label].
        /// </summary>
        private static List<string> ObtenerTotalesUtilizables(dynamic dynamicReporte)
        {
            List<string> listaTotalesUtilizables = new List<string>();
            // A null report yields an empty list and reads nothing.
            if (dynamicReporte != null)
            {
                // This read and the enumeration below sit outside any try. A missing member here,
                // a null container, or a non-enumerable result propagates to the caller.
                object contenedorBandas = LeerMiembroDinamico((object)dynamicReporte, StringTable.Get(4806));
                foreach (object objBanda in LeerMiembroDinamico(contenedorBandas, StringTable.Get(4793)))
                {
                    try
                    {
                        // The Contains test comes first, so a flag is not read once its label is
                        // present. The flag's dynamic result is converted to bool by the if. A
                        // missing member or a non-boolean value throws, and the empty catch skips
                        // only that check.
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(4823)) && LeerMiembroDinamico(objBanda, StringTable.Get(4850)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(4823));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(4895)) && LeerMiembroDinamico(objBanda, StringTable.Get(4928)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(4895));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(4979)) && LeerMiembroDinamico(objBanda, StringTable.Get(5006)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(4979));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5051)) && LeerMiembroDinamico(objBanda, StringTable.Get(5084)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5051));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5135)) && LeerMiembroDinamico(objBanda, StringTable.Get(5156)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5135));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5195)) && LeerMiembroDinamico(objBanda, StringTable.Get(5222)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5195));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5267)) && LeerMiembroDinamico(objBanda, StringTable.Get(5296)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5267));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5343)) && LeerMiembroDinamico(objBanda, StringTable.Get(5372)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5343));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5419)) && LeerMiembroDinamico(objBanda, StringTable.Get(5448)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5419));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5495)) && LeerMiembroDinamico(objBanda, StringTable.Get(5518)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5495));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5559)) && LeerMiembroDinamico(objBanda, StringTable.Get(5586)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5559));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5631)) && LeerMiembroDinamico(objBanda, StringTable.Get(5662)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5631));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // This label has no flag and is added during the first band's pass. It
                        // appears whenever the collection yields at least one band, and never for
                        // an empty collection.
                        if (!listaTotalesUtilizables.Contains(StringTable.Get(5711)))
                        {
                            listaTotalesUtilizables.Add(StringTable.Get(5711));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // The list can be empty, either when the report is null or when it has no bands.
            return listaTotalesUtilizables;
        }
    }
}
