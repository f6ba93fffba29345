/*
 * Builds the issuer block of a CFE document from one split text line. It works out which of seven
 * document kinds the CFE item is, attaches a new Emisor to that kind's header, then copies each
 * nonempty field by position into it. Fields that are absent or empty leave the matching property
 * unset.
 */
using System;

namespace Cylarix.Ucfe.Inbox
{
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using BelreVex.Cfe.Common.Xml.Types;
    using BelreVex.Cfe.Common;
    using CfeModel;

    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
        /// <summary>
        /// campos holds the line's fields already split; index 0 is never read here, so issuer data
        /// starts at index 1.
        /// </summary>
        private void FillIssuerHeader(CfeDocument cfe, string[] campos, int nroLinea, string texto)
        {
            // Each as-cast yields null when the item is another type, so at most one of these
            // seven variables is non-null.
            CFEDefTypeETck cfeTck = cfe.Cfe.Item as CFEDefTypeETck;
            CFEDefTypeEFact cfeFact = cfe.Cfe.Item as CFEDefTypeEFact;
            CFEDefTypeERem cfeRem = cfe.Cfe.Item as CFEDefTypeERem;
            CFEDefTypeEResg cfeResg = cfe.Cfe.Item as CFEDefTypeEResg;
            CFEDefTypeEFact_Exp cfeExp = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp cfeRemExp = cfe.Cfe.Item as CFEDefTypeERem_Exp;
            CFEDefTypeEBoleta cfeBoleta = cfe.Cfe.Item as CFEDefTypeEBoleta;

            // If the item is none of the seven kinds, a BugException is thrown before any header
            // is touched.
            if (cfeTck == null && cfeFact == null && cfeRem == null && cfeResg == null && cfeExp == null && cfeRemExp == null && cfeBoleta == null)
            {
                throw new Trx.Exceptions.BugException();
            }

            // The Emisor is attached before it is filled; as a reference, the later property
            // assignments still show up in the header.
            var emisor = new Emisor();
            if (cfeTck != null)
                cfeTck.Encabezado.Emisor = emisor;
            else if (cfeFact != null)
                cfeFact.Encabezado.Emisor = emisor;
            else if (cfeRem != null)
                cfeRem.Encabezado.Emisor = emisor;
            else if (cfeResg != null)
                cfeResg.Encabezado.Emisor = emisor;
            else if (cfeExp != null)
                cfeExp.Encabezado.Emisor = emisor;
            else if (cfeRemExp != null)
                cfeRemExp.Encabezado.Emisor = emisor;
            else if (cfeBoleta != null)
                cfeBoleta.Encabezado.Emisor = emisor;

            if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1]))
                emisor.RUCEmisor = campos[1];

            if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2]))
                emisor.RznSoc = campos[2];

            if (campos.Length > 3 && !string.IsNullOrEmpty(campos[3]))
                emisor.NomComercial = campos[3];

            if (campos.Length > 4 && !string.IsNullOrEmpty(campos[4]))
                emisor.GiroEmis = campos[4];

            // Field 5 is needed for any phone, and field 6 alone is dropped: "", "099" gives no
            // Telefono, while "2901", "" gives a one-element array.
            if (campos.Length > 5 && !string.IsNullOrEmpty(campos[5]))
            {
                if (campos.Length > 6 && !string.IsNullOrEmpty(campos[6]))
                    emisor.Telefono = new String[] { campos[5], campos[6] };
                else
                    emisor.Telefono = new String[] { campos[5] };
            }

            if (campos.Length > 7 && !string.IsNullOrEmpty(campos[7]))
                emisor.CorreoEmisor = campos[7];

            if (campos.Length > 8 && !string.IsNullOrEmpty(campos[8]))
                emisor.EmiSucursal = campos[8];

            if (campos.Length > 9 && !string.IsNullOrEmpty(campos[9]))
                emisor.CdgDGISucur = campos[9];

            if (campos.Length > 10 && !string.IsNullOrEmpty(campos[10]))
                emisor.DomFiscal = campos[10];

            if (campos.Length > 11 && !string.IsNullOrEmpty(campos[11]))
                emisor.Ciudad = campos[11];

            if (campos.Length > 12 && !string.IsNullOrEmpty(campos[12]))
                emisor.Departamento = campos[12];

            // Field 13 is the last one read, so any later fields are ignored.
            if (campos.Length > 13 && !string.IsNullOrEmpty(campos[13]))
                emisor.InfoAdicionalEmisor = campos[13];
        }
    }
}
