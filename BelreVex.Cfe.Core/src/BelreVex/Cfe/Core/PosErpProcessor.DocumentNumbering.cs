/*
 * Writes the numbering and authorization data from a CAE onto a received CFE before it is issued.
 * ApplyCaeToDocument tests the document's Item against seven concrete document types. On the first
 * match it sets the header series and number and attaches a newly built CAEDataType holding the
 * authorization id, the authorized number range and the expiry date. Special-CAE fields are added
 * only when the CAE is flagged special, using MapCaeEspecialType from elsewhere in this partial
 * class. Any other Item type ends in a CfeMessageException.
 */
using System.Globalization;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        /// <summary>
        /// Mutates cfeRecibido in place and returns nothing. Nothing here checks that nroCFEActual
        /// lies within the CAE's range. For example, series "A", number 57 and a CAE covering 1 to
        /// 500 give Serie "A", Nro "57", DNro "1" and HNro "500".
        /// </summary>
        private void ApplyCaeToDocument(
            CFE cfeRecibido,
            string cAEDNro,
            int nroCFEActual,
            Cae cAE)
        {
            // Each branch repeats the same steps for one document type, so a change to the CAE
            // mapping must be made in all seven branches. A null Item matches no pattern and falls
            // through to the throw.
            if (cfeRecibido.Item is CFEDefTypeEFact _eFact)
            {
                _eFact.Encabezado.IdDoc.Serie = cAEDNro;
                // Invariant formatting keeps the number text independent of the current thread's
                // culture.
                _eFact.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                // A new CAEDataType replaces any CAEData the document already carried, so a second
                // call leaves only the last CAE's data.
                _eFact.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                // For an ordinary CAE the three special fields are not touched, so they keep
                // whatever the new CAEDataType defaults to.
                if (cAE.CaeEspecial)
                {
                    // The flag is always true inside this block. Under the XmlSerializer Specified
                    // convention it decides whether the optional CAEEspecial element is written,
                    // so it must be set together with the value.
                    _eFact.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    // The CAE's special-type value is translated by MapCaeEspecialType rather than
                    // assigned directly.
                    _eFact.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _eFact.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else if (cfeRecibido.Item is CFEDefTypeERem _eResg)
            {
                // Same numbering and CAEData steps, for a CFEDefTypeERem item.
                _eResg.Encabezado.IdDoc.Serie = cAEDNro;
                _eResg.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                _eResg.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                if (cAE.CaeEspecial)
                {
                    _eResg.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    _eResg.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _eResg.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else if (cfeRecibido.Item is CFEDefTypeEResg _Resg)
            {
                // Same steps, for a CFEDefTypeEResg item.
                _Resg.Encabezado.IdDoc.Serie = cAEDNro;
                _Resg.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                _Resg.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                if (cAE.CaeEspecial)
                {
                    _Resg.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    _Resg.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _Resg.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else if (cfeRecibido.Item is CFEDefTypeETck _eTck)
            {
                // Same steps, for a CFEDefTypeETck item.
                _eTck.Encabezado.IdDoc.Serie = cAEDNro;
                _eTck.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                _eTck.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                if (cAE.CaeEspecial)
                {
                    _eTck.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    _eTck.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _eTck.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else if (cfeRecibido.Item is CFEDefTypeEFact_Exp _eFactExp)
            {
                // Same steps, for a CFEDefTypeEFact_Exp item.
                _eFactExp.Encabezado.IdDoc.Serie = cAEDNro;
                _eFactExp.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                _eFactExp.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                if (cAE.CaeEspecial)
                {
                    _eFactExp.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    _eFactExp.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _eFactExp.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else if (cfeRecibido.Item is CFEDefTypeERem_Exp _eRemExp)
            {
                // Same steps, for a CFEDefTypeERem_Exp item.
                _eRemExp.Encabezado.IdDoc.Serie = cAEDNro;
                _eRemExp.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                _eRemExp.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                if (cAE.CaeEspecial)
                {
                    _eRemExp.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    _eRemExp.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _eRemExp.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else if (cfeRecibido.Item is CFEDefTypeEBoleta _eBoleta)
            {
                // Same steps, for a CFEDefTypeEBoleta item.
                _eBoleta.Encabezado.IdDoc.Serie = cAEDNro;
                _eBoleta.Encabezado.IdDoc.Nro = nroCFEActual.ToString(CultureInfo.InvariantCulture);
                _eBoleta.CAEData = new CAEDataType()
                {
                    CAE_ID = cAE.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                    DNro = cAE.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                    HNro = cAE.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                    FecVenc = cAE.FechaVencimiento,
                };

                if (cAE.CaeEspecial)
                {
                    _eBoleta.CAEData.CAEEspecialSpecified = cAE.CaeEspecial;
                    _eBoleta.CAEData.CAEEspecial = MapCaeEspecialType(cAE.TipoCaeEspecial);
                    _eBoleta.CAEData.CausalCAEEsp = cAE.CausalCaeEsp;
                }
            }
            else
            {
                // Reached when Item is null or of an unhandled type. It reports code "96", and the
                // message shows the runtime type of cfeRecibido itself rather than that of its
                // Item.
                throw new CfeMessageException("96",
                    $" Tipo no contenplado [{cfeRecibido.GetType()}]");
            }
        }
    }
}
