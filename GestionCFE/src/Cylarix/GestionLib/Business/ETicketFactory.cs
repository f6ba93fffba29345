/*
 * Builds a CFE holding an ETck document from a Comprobante and its CfeBaseLocal. It fills, in
 * order, the IdDoc header, the Emisor and Receptor, the Totales, the detail lines with their
 * retentions and perceptions, the informative subtotals, the payment lines, the global discounts
 * and surcharges, the references and an optional Compl_Fiscal. CrearComprobante only forwards to
 * CrearCfeEtck. The esCFNE flag changes how TipoCFE and numbering are set and which party data
 * goes where. The Empresa and Sucursal looked up at the start are reused by every later section,
 * and the Sucursal's CodigoComercio is written back onto the caller's Comprobante.
 */
using System;
using System.Collections.Generic;
using GestionCFE.GestionLib.Entities;
using LiquidTechnologies.Runtime.Net40;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace Cylarix.GestionLib.Business
{
    public class ETicketFactory : FactoryBase
    {
        public ETicketFactory()
        {
        }

        /// <summary>
        /// Entry point: passes the comprobante's own CfeBaseLocal as the base data and the
        /// comprobante itself as the concrete data, so both arguments of CrearCfeEtck come from one
        /// object; esCFNE defaults to false.
        /// </summary>
        public static CFE CrearComprobante(Comprobante comprobante, bool esCFNE = false)
        {
            return CrearCfeEtck(comprobante.CfeBaseLocal, comprobante, esCFNE);
        }

        static CFE CrearCfeEtck(CfeBaseLocal cfeBase, Comprobante cfeConcreto, bool esCFNE = false)
        {
            // The company identified by cfeBase.idEmpresa supplies Rut, RazonSocial,
            // DomicilioFiscal, phones and email for whichever side represents the company, and its
            // Rut is also passed to GetCompFiscal at the end.
            var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(cfeBase.idEmpresa);

            // The branch lookup is keyed by cfeConcreto.Sucursal; when it is found, its
            // CodigoComercio is copied onto the input comprobante, so the caller's object is
            // changed as a side effect of building the document.
            var codSucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(cfeConcreto.Sucursal);
            if (codSucursal != null)
                cfeConcreto.CodigoComercio = codSucursal.CodigoComercio;
            

            var cfe = new CFE
            {
                ETck = new ETck()
            };

            #region  Encabezado ETicket

            // Every header field below is written through this IdDoc_Tck taken from the new
            // document's Encabezado.
            IdDoc_Tck IdDocCFE = cfe.ETck.Encabezado.IdDoc;


            if (esCFNE)
            {
                // Starts empty, so a tipoCfe other than 111, 112 or 113 passes "" to
                // IdDoc_Tck_TipoCFEFromString, and the result depends on how that parser handles
                // it.
                var tipoCfe = "";

                switch (cfeConcreto.tipoCfe)
                {
                    case 111:
                        tipoCfe = Parametros.getParametro(32); // Código para "CFNE e-Tck"
                        break;
                    case 112:
                        tipoCfe = Parametros.getParametro(33); // Código para "CFNE N°1 - e-Tck"
                        break;
                    case 113:
                        tipoCfe = Parametros.getParametro(34); // Código para "CFNE N°2 - e-Tck"
                        break;
                }

                IdDocCFE.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFEFromString(tipoCfe);
            }
            else
                IdDocCFE.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFEFromString(cfeConcreto.tipoCfe.ToString());


            // A non-empty Serie is upper-cased. In CFNE mode the number is stored as text in
            // InfoAdicionalDoc, for example NumeroCfne 45 gives "45/2015", instead of being placed
            // in Nro.
            if (!String.IsNullOrEmpty(cfeConcreto.Serie))
            {
                IdDocCFE.Serie = cfeConcreto.Serie.ToUpper();

                if (esCFNE)
                    IdDocCFE.InfoAdicionalDoc = cfeConcreto.NumeroCfne + "/2015";
                else
                    IdDocCFE.Nro = cfeConcreto.Numero;
            }
            else if (esCFNE && (cfeConcreto.NumeroCfne != null))
            {
                IdDocCFE.InfoAdicionalDoc = cfeConcreto.NumeroCfne + "/2015";
            }

            // When IsValidInfoAdicionalDoc is true, the base text is appended directly after the
            // current value with no separator, so "45/2015" plus "X" gives "45/2015X"; otherwise
            // the base text replaces it.
            if (cfeBase.InfoAdicionalDoc != null)
            {
                if (IdDocCFE.IsValidInfoAdicionalDoc)
                    IdDocCFE.InfoAdicionalDoc = IdDocCFE.InfoAdicionalDoc + cfeBase.InfoAdicionalDoc;
                else
                    IdDocCFE.InfoAdicionalDoc = cfeBase.InfoAdicionalDoc;
            }

            // Mandatory document legends are each wrapped in asterisks and joined with
            // Environment.NewLine, so legends "A" and "B" produce "*A*", a newline, then "*B*".
            if ((cfeConcreto.LeyendasObligatoriasCfe != null) && (cfeConcreto.LeyendasObligatoriasCfe.Count > 0))
            {
                var textoLeyendasObligatorias = "";

                for (int i = 0; i < cfeConcreto.LeyendasObligatoriasCfe.Count; i++)
                {
                    var leyenda = cfeConcreto.LeyendasObligatoriasCfe[i];

                    if (i != 0)
                    {
                        textoLeyendasObligatorias = textoLeyendasObligatorias + Environment.NewLine;
                    }

                    textoLeyendasObligatorias = textoLeyendasObligatorias + "*" + leyenda.Texto + "*";
                }

                if (IdDocCFE.IsValidInfoAdicionalDoc)
                {
                    // The 150-character check adds the legend text to the existing
                    // InfoAdicionalDoc; exceeding it throws ApplicationException, and the whole
                    // document build stops.
                    if ((textoLeyendasObligatorias + IdDocCFE.InfoAdicionalDoc).Length > 150)
                    {
                        throw new ApplicationException("No hay espacio para añadir las leyendas al campo InformacionAdicional");
                    }

                    // Legends are placed before any earlier content, separated from it by a
                    // newline.
                    IdDocCFE.InfoAdicionalDoc = textoLeyendasObligatorias + Environment.NewLine + IdDocCFE.InfoAdicionalDoc;
                }
                else
                {
                    // With no existing value, only the legend text itself is measured against the
                    // 150-character limit.
                    if (textoLeyendasObligatorias.Length > 150)
                    {
                        throw new ApplicationException("No hay espacio para añadir las leyendas al campo InformacionAdicional");
                    }

                    IdDocCFE.InfoAdicionalDoc = textoLeyendasObligatorias;
                }
            }
            
            IdDocCFE.FchEmis.SetDate(cfeBase.FechaComprobante);

            // formaPago is treated as one-based and shifted down before the enum cast, so
            // formaPago 1 becomes enum value 0.
            IdDocCFE.FmaPago = (IdDoc_Tck_FmaPago) (cfeBase.formaPago - 1);

            // MntBruto is only set to n1 when detalleConIVA equals 1. Because the EsLiteralE check
            // runs afterwards, n3 takes precedence when both apply.
            if (cfeBase.detalleConIVA == 1)
                IdDocCFE.MntBruto = IdDoc_Tck_MntBruto.n1;

            if (cfeConcreto.EsLiteralE)
                IdDocCFE.MntBruto = IdDoc_Tck_MntBruto.n3;

            if (cfeBase.fechaVencimiento.HasValue)
            {
                IdDocCFE.FchVenc = new XmlDateTime(cfeBase.fechaVencimiento.Value);
            }
            if (cfeBase.PeriodoDesde.HasValue)
            {
                IdDocCFE.PeriodoDesde = new XmlDateTime(cfeBase.PeriodoDesde.Value);
            }
            if (cfeBase.PeriodoHasta.HasValue)
            {
                IdDocCFE.PeriodoHasta = new XmlDateTime(cfeBase.PeriodoHasta.Value);
            }
            if (cfeConcreto.TieneExportacionServicios)
            {
                IdDocCFE.ModVenta = ModVentaType.n90;
            }
            // TieneTaxFree is checked after TieneExportacionServicios, so ModVenta ends as n4 when
            // both flags are true.
            if (cfeConcreto.TieneTaxFree)
            {
                IdDocCFE.ModVenta = ModVentaType.n4;
            }
            // SecProf is set only when TieneSecretoProfesional is true; porCuentaAjena then picks
            // n1, otherwise n2.
            if (cfeConcreto.TieneSecretoProfesional)
            {
                if (cfeConcreto.porCuentaAjena)
                    IdDocCFE.SecProf = SecProfType.n1;
                else
                    IdDocCFE.SecProf = SecProfType.n2;
            }
            if (cfeConcreto.NoTieneIvaAlDia)
            {
                IdDocCFE.IVAalDia = IndIVAalDiaType.n1;
            }
            if (cfeConcreto.esCobranza)
                IdDocCFE.IndCobPropia = IndCobPropiaType.n1;

            if (cfeConcreto.TieneCuentaTerceros)
                IdDocCFE.IndPagCta3ros = IndPagCta3rosType.n1;

            #endregion

            #region Emisor ETicket

            var emisorETck = cfe.ETck.Encabezado.Emisor;

            // The branch name is cut to at most 20 characters; a 25-character name keeps only its
            // first 20.
            if (cfeConcreto.NombreSucursalEnXml)
            {
                emisorETck.EmiSucursal = codSucursal.Name.Length > 20 ? codSucursal.Name.Substring(0, 20) : codSucursal.Name;
            }

            #endregion

            #region Receptor ETicket

            // Stays null unless some branch below creates it, and whatever it holds is assigned to
            // the header after the party sections.
            Receptor_Tck receptorETck = null;

            if (esCFNE)
            {
                // For a CFNE that is not Emitido, the roles are swapped. The receptor data in
                // cfeBase fills the Emisor, and the company becomes the Receptor with country UY
                // and DocType.n2.
                if (!cfeConcreto.Emitido)
                {
                    if (cfeConcreto.DocumentoReceptor != null)
                    {
                        // With TipoDocRecep 2 the document number goes to RUCEmisor, and
                        // cfeBase.InfoAdicional, if present, goes to InfoAdicionalEmisor. Any
                        // other type leaves RUCEmisor empty and stores the document number in
                        // InfoAdicionalEmisor instead.
                        if (cfeBase.TipoDocRecep == 2)
                        {
                            emisorETck.RUCEmisor = cfeConcreto.DocumentoReceptor;
                            if (cfeBase.InfoAdicional != null)
                            {
                                emisorETck.InfoAdicionalEmisor = cfeBase.InfoAdicional;
                            }
                        }
                        else
                        {
                            emisorETck.RUCEmisor = "";
                            emisorETck.InfoAdicionalEmisor = cfeConcreto.DocumentoReceptor;
                        }
                    }

                    if (cfeBase.RznSocRecep != null)
                        emisorETck.RznSoc = cfeBase.RznSocRecep;

                    // The fiscal address joins DirRecep and CP with a space, for example "Calle 1"
                    // and 11000 give "Calle 1 11000". It falls back to DirRecep alone, then to an
                    // empty string.
                    if (cfeBase.CP.HasValue && cfeBase.DirRecep != null)
                    {
                        emisorETck.DomFiscal = cfeBase.DirRecep + " " + cfeBase.CP.ToString();
                    }
                    else if (cfeBase.DirRecep != null)
                    {
                        emisorETck.DomFiscal = cfeBase.DirRecep;
                    }
                    else
                    {
                        emisorETck.DomFiscal = "";
                    }

                    // The email validity flag is cleared, and this path never assigns
                    // CorreoEmisor.
                    emisorETck.IsValidCorreoEmisor = false;
                    emisorETck.Ciudad = cfeBase.CiudadRecep ?? "";
                    emisorETck.Departamento = cfeBase.DeptoRecep ?? "";
                    // Both CFNE paths use branch code 1, not the Sucursal's CodigoCasaDgi.
                    emisorETck.CdgDGISucur = 1;

                    if (cfeConcreto.NombreComercialProveedor != null)
                    {
                        emisorETck.NomComercial = cfeConcreto.NombreComercialProveedor;
                    }
                    if (cfeConcreto.Telefono1Proveedor != null)
                    {
                        emisorETck.Telefono.Add(cfeConcreto.Telefono1Proveedor);
                    }
                    if (cfeConcreto.Telefono2Proveedor != null)
                    {
                        emisorETck.Telefono.Add(cfeConcreto.Telefono2Proveedor);
                    }

                    receptorETck = new Receptor_Tck();
                    receptorETck.CodPaisRecep = CodPaisType.UY;
                    receptorETck.Receptor_Tck_Choice = new Receptor_Tck_Choice();
                    receptorETck.Receptor_Tck_Choice.DocRecep = empresa.Rut;
                    receptorETck.TipoDocRecep = DocType.n2;
                    receptorETck.RznSocRecep = empresa.RazonSocial;
                    receptorETck.DirRecep = empresa.DomicilioFiscal;

                    if (!String.IsNullOrEmpty(cfeBase.CompraID))
                        receptorETck.CompraID = cfeBase.CompraID;

                    if (!String.IsNullOrEmpty(cfeBase.LugarDestinoEntrega))
                        receptorETck.LugarDestEnt = cfeBase.LugarDestinoEntrega;
                }
                else
                {
                    emisorETck.RUCEmisor = empresa.Rut;
                    emisorETck.RznSoc = empresa.RazonSocial;
                    emisorETck.DomFiscal = empresa.DomicilioFiscal;
                    emisorETck.IsValidCorreoEmisor = false;

                    // Telefono2 is only added when Telefono1 exists, so a company with only a
                    // second phone gets no phone at all.
                    if (empresa.Telefono1 != null)
                    {
                        emisorETck.Telefono.Add(empresa.Telefono1);
                        if (empresa.Telefono2 != null)
                        {
                            emisorETck.Telefono.Add(empresa.Telefono2);
                        }
                    }

                    if (empresa.Email != null)
                    {
                        emisorETck.CorreoEmisor = empresa.Email;
                    }

                    emisorETck.CdgDGISucur = 1;

                    receptorETck = new Receptor_Tck();

                    // A null or zero TipoDocRecep leaves the receptor type unset. Other values
                    // pass through their string form, for example 2 becomes "2", into
                    // DocTypeFromString.
                    if (cfeBase.TipoDocRecep.HasValue && cfeBase.TipoDocRecep != 0)
                        receptorETck.TipoDocRecep = DocTypeFromString(cfeBase.TipoDocRecep.Value.ToString());

                    if (cfeConcreto.CodigoPais != null)
                        receptorETck.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(cfeConcreto.CodigoPais.Code);

                    if (!String.IsNullOrEmpty(cfeConcreto.PaisReceptor))
                        receptorETck.PaisRecep = cfeConcreto.PaisReceptor;

                    if (cfeConcreto.DocumentoReceptor != null)
                    {
                        receptorETck.Receptor_Tck_Choice = new Receptor_Tck_Choice();

                        // Types 2 and 3 store the document in DocRecep; every other type,
                        // including a null TipoDocRecep, uses DocRecepExt.
                        if (cfeBase.TipoDocRecep == 2 || cfeBase.TipoDocRecep == 3)
                            receptorETck.Receptor_Tck_Choice.DocRecep = cfeConcreto.DocumentoReceptor;
                        else
                            receptorETck.Receptor_Tck_Choice.DocRecepExt = cfeConcreto.DocumentoReceptor;
                    }

                    if (cfeBase.RznSocRecep != null)
                        receptorETck.RznSocRecep = cfeBase.RznSocRecep;

                    if (!String.IsNullOrEmpty(cfeBase.DeptoRecep))
                        receptorETck.DeptoRecep = cfeBase.DeptoRecep;

                    if (cfeBase.DirRecep != null)
                        receptorETck.DirRecep = cfeBase.DirRecep;

                    if (cfeBase.CiudadRecep != null)
                        receptorETck.CiudadRecep = cfeBase.CiudadRecep;

                    if (!String.IsNullOrEmpty(cfeConcreto.PaisReceptor))
                        receptorETck.PaisRecep = cfeConcreto.PaisReceptor;

                    if (!String.IsNullOrEmpty(cfeBase.CompraID))
                        receptorETck.CompraID = cfeBase.CompraID;

                    if (!String.IsNullOrEmpty(cfeBase.InfoAdicional))
                        receptorETck.InfoAdicional = cfeBase.InfoAdicional;

                    if (!String.IsNullOrEmpty(cfeBase.LugarDestinoEntrega))
                        receptorETck.LugarDestEnt = cfeBase.LugarDestinoEntrega;

                    if (cfeBase.CP.HasValue)
                        receptorETck.CP = cfeBase.CP;
                }
            }
            else
            {
                // Non-CFNE documents take identity from the company and location data from the
                // branch. These lines read codSucursal fields directly.
                emisorETck.RUCEmisor = empresa.Rut;
                emisorETck.RznSoc = empresa.RazonSocial;

                emisorETck.CdgDGISucur = codSucursal.CodigoCasaDgi;
                // The branch address is used when it is non-empty; otherwise the company's fiscal
                // address is used.
                if (!string.IsNullOrEmpty(codSucursal.Direccion))
                {
                    emisorETck.DomFiscal = codSucursal.Direccion;
                }
                else
                {
                    emisorETck.DomFiscal = empresa.DomicilioFiscal;
                }
                
                // Branch phones take priority. Company phones are used only when the branch has no
                // Telefono1, so the two sources are never mixed.
                if (codSucursal.Telefono1 != null)
                {
                    emisorETck.Telefono.Add(codSucursal.Telefono1);
                    if (codSucursal.Telefono2 != null)
                    {
                        emisorETck.Telefono.Add(codSucursal.Telefono2);
                    }
                }
                else if (empresa.Telefono1 != null)
                {
                    emisorETck.Telefono.Add(empresa.Telefono1);
                    if (empresa.Telefono2 != null)
                    {
                        emisorETck.Telefono.Add(empresa.Telefono2);
                    }                
                }

                // The email follows the same precedence: branch first, then company, otherwise
                // left unset.
                if (codSucursal.Email != null)
                {
                    emisorETck.CorreoEmisor = codSucursal.Email;
                }
                else if (empresa.Email != null)
                {
                    emisorETck.CorreoEmisor = empresa.Email;
                }
                // Missing city or department become the literal "No informado" rather than being
                // left empty.
                emisorETck.Ciudad = codSucursal.Ciudad ?? "No informado";
                emisorETck.Departamento = codSucursal.Departamento ?? "No informado";
                emisorETck.CdgDGISucur = codSucursal.CodigoCasaDgi;

                // Issuer legends use the same asterisk-and-newline format and the same
                // 150-character limit. They replace InfoAdicionalEmisor entirely rather than being
                // merged with other text.
                if (cfeConcreto.LeyendasObligatoriasEmisor != null && cfeConcreto.LeyendasObligatoriasEmisor.Count > 0)
                {
                    var textoLeyendasObligatorias = "";

                    for (int i = 0; i < cfeConcreto.LeyendasObligatoriasEmisor.Count; i++)
                    {
                        var leyenda = cfeConcreto.LeyendasObligatoriasEmisor[i];

                        if (i != 0)
                        {
                            textoLeyendasObligatorias = textoLeyendasObligatorias + Environment.NewLine;
                        }

                        textoLeyendasObligatorias = textoLeyendasObligatorias + "*" + leyenda.Texto + "*";
                    }

                    if (textoLeyendasObligatorias.Length > 150)
                    {
                        throw new ApplicationException("No hay espacio para añadir las leyendas al campo InformacionAdicionalEmisor.");
                    }

                    emisorETck.InfoAdicionalEmisor = textoLeyendasObligatorias;
                }

                // From here on the Receptor is created lazily, only when at least one receptor
                // field or legend is present. A ticket with no receptor data therefore leaves the
                // header's Receptor null.
                if (cfeBase.TipoDocRecep.HasValue && cfeBase.TipoDocRecep != 0)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();

                    receptorETck.TipoDocRecep = DocTypeFromString(cfeBase.TipoDocRecep.Value.ToString());
                }

                if (cfeConcreto.CodigoPais != null)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(cfeConcreto.CodigoPais.Code);
                }

                if (!String.IsNullOrEmpty(cfeConcreto.PaisReceptor))
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.PaisRecep = cfeConcreto.PaisReceptor;
                }                

                if (cfeConcreto.DocumentoReceptor != null)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();

                    // This comparison also accepts types 1 and 0. A null TipoDocRecep compares as
                    // false, so the document then goes to DocRecepExt.
                    if (cfeBase.TipoDocRecep <= 3)
                    {
                        receptorETck.Receptor_Tck_Choice = new Receptor_Tck_Choice
                        {
                            DocRecep = cfeConcreto.DocumentoReceptor
                        };
                    }
                    else
                    {
                        receptorETck.Receptor_Tck_Choice =  new Receptor_Tck_Choice()
                            {
                                DocRecepExt = cfeConcreto.DocumentoReceptor

                            };
                    }
                           
                }
                    

                if (cfeBase.RznSocRecep != null)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.RznSocRecep = cfeBase.RznSocRecep;                
                }

                if (!String.IsNullOrEmpty(cfeBase.DeptoRecep))
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.DeptoRecep = cfeBase.DeptoRecep;
                }                

                if (cfeBase.DirRecep != null)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.DirRecep = cfeBase.DirRecep;
                }
                    
                if (cfeBase.CiudadRecep != null)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.CiudadRecep = cfeBase.CiudadRecep;
                }

                if (!String.IsNullOrEmpty(cfeBase.CompraID))
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.CompraID = cfeBase.CompraID;
                }
    				
                if (!String.IsNullOrEmpty(cfeBase.InfoAdicional))
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();
                    receptorETck.InfoAdicional = cfeBase.InfoAdicional;
                }

                // Client legends are prepended to the receptor's InfoAdicional. The same
                // 150-character check throws when the combined text does not fit.
                if (cfeConcreto.LeyendasObligatoriasCliente != null && cfeConcreto.LeyendasObligatoriasCliente.Count > 0)
                {
                    var textoLeyendasObligatorias = "";

                    for (int i = 0; i < cfeConcreto.LeyendasObligatoriasCliente.Count; i++)
                    {
                        var leyenda = cfeConcreto.LeyendasObligatoriasCliente[i];

                        if (i != 0)
                        {
                            textoLeyendasObligatorias = textoLeyendasObligatorias + Environment.NewLine;
                        }

                        textoLeyendasObligatorias = textoLeyendasObligatorias + "*" + leyenda.Texto + "*";
                    }

                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();

                    if (receptorETck.IsValidInfoAdicional)
                    {
                        if ((textoLeyendasObligatorias + receptorETck.InfoAdicional).Length > 150)
                        {
                            throw new ApplicationException("No hay espacio para añadir las leyendas al campo InformacionAdicional del Receptor.");
                        }

                        receptorETck.InfoAdicional = textoLeyendasObligatorias + Environment.NewLine + receptorETck.InfoAdicional;
                    }
                    else
                    {
                        if (textoLeyendasObligatorias.Length > 150)
                        {
                            throw new ApplicationException("No hay espacio para añadir las leyendas al campo InformacionAdicional del Receptor.");
                        }

                        receptorETck.InfoAdicional = textoLeyendasObligatorias;
                    }
                }

                if (cfeBase.CP.HasValue)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();

                    receptorETck.CP = cfeBase.CP;
                }

                // Only null is excluded here, so an empty LugarDestinoEntrega still creates the
                // Receptor and is written.
                if (cfeBase.LugarDestinoEntrega != null)
                {
                    if (receptorETck == null)
                        receptorETck = new Receptor_Tck();

                    receptorETck.LugarDestEnt = cfeBase.LugarDestinoEntrega;
                }
            }
            #endregion

            cfe.ETck.Encabezado.Receptor = receptorETck;

            #region Totales ETicket

            Totales totalesETck = cfe.ETck.Encabezado.Totales;

            // The basic and minimum IVA rates are fixed enum members, whatever values cfeBase
            // holds.
            totalesETck.IVATasaBasica = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n22FullStop000;
            totalesETck.IVATasaMin = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n10FullStop000;
            // moneda is cast directly to TipMonType, so its integer value must match the enum's
            // numbering.
            totalesETck.TpoMoneda = (Cylarix.LibUcfe.Xml.Enumerations.TipMonType)cfeBase.moneda;

            totalesETck.CantLinDet = cfeBase.cantLineas;

            totalesETck.MntTotal = cfeBase.MontoTotal;

            // An exchange rate is written only for a currency other than UYU and only when
            // TipoCambio is non-null and non-zero.
            if ((totalesETck.TpoMoneda != TipMonType.UYU) && (cfeBase.TipoCambio != null && cfeBase.TipoCambio != 0))
                totalesETck.TpoCambio = cfeBase.TipoCambio.Value;

            // Each optional amount is marked valid only when it is non-null and non-zero. A zero
            // amount, such as TotalIvaTasaBasica 0, leaves the flag false and the value
            // unassigned.
            totalesETck.IsValidMntIVATasaBasica = cfeBase.TotalIvaTasaBasica != null && cfeBase.TotalIvaTasaBasica != 0;

            if (totalesETck.IsValidMntIVATasaBasica)
                totalesETck.MntIVATasaBasica = cfeBase.TotalIvaTasaBasica.Value;

            totalesETck.IsValidMntIVATasaMin = cfeBase.TotalIvaTasaMinima != null && cfeBase.TotalIvaTasaMinima != 0;

            if (totalesETck.IsValidMntIVATasaMin)
                totalesETck.MntIVATasaMin = cfeBase.TotalIvaTasaMinima.Value;

            totalesETck.IsValidMntIVAOtra = cfeBase.TotalIvaOtraTasa != null && cfeBase.TotalIvaOtraTasa != 0;

            if (totalesETck.IsValidMntIVAOtra)
                totalesETck.MntIVAOtra = cfeBase.TotalIvaOtraTasa.Value;

            totalesETck.IsValidMntNoGrv = cfeBase.MontoNoGravado != null && cfeBase.MontoNoGravado != 0;

            if (totalesETck.IsValidMntNoGrv)
                totalesETck.MntNoGrv = cfeBase.MontoNoGravado.Value;

            totalesETck.IsValidMntExpoyAsim = cfeBase.MontoExportacionYAsimilados != null && cfeBase.MontoExportacionYAsimilados != 0;

            if (totalesETck.IsValidMntExpoyAsim)
                totalesETck.MntExpoyAsim = cfeBase.MontoExportacionYAsimilados.Value;

            totalesETck.IsValidMntImpuestoPerc = cfeBase.MontoImpuestoPercibido != null && cfeBase.MontoImpuestoPercibido != 0;
            if (totalesETck.IsValidMntImpuestoPerc)
                totalesETck.MntImpuestoPerc = cfeBase.MontoImpuestoPercibido.Value;

            totalesETck.IsValidMntIVaenSusp = cfeBase.MontoIvaEnSuspenso != null && cfeBase.MontoIvaEnSuspenso != 0;

            if (totalesETck.IsValidMntIVaenSusp)
                totalesETck.MntIVaenSusp = cfeBase.MontoIvaEnSuspenso.Value;

            totalesETck.IsValidMntNetoIVAOtra = cfeBase.MontoNetoIvaOtraTasa != null && cfeBase.MontoNetoIvaOtraTasa != 0; 

            if (totalesETck.IsValidMntNetoIVAOtra)
                totalesETck.MntNetoIVAOtra = cfeBase.MontoNetoIvaOtraTasa.Value; 

            totalesETck.IsValidMntNetoIVATasaBasica = cfeBase.MontoNetoIvaTasaBasica != null && cfeBase.MontoNetoIvaTasaBasica != 0; 

            if (totalesETck.IsValidMntNetoIVATasaBasica)
                totalesETck.MntNetoIVATasaBasica = cfeBase.MontoNetoIvaTasaBasica.Value;

            totalesETck.IsValidMntNetoIvaTasaMin = cfeBase.MontoNetoIvaTasaMinima != null && cfeBase.MontoNetoIvaTasaMinima != 0;

            if (totalesETck.IsValidMntNetoIvaTasaMin)
                totalesETck.MntNetoIvaTasaMin = cfeBase.MontoNetoIvaTasaMinima.Value;

            totalesETck.IsValidMntExpoyAsim = cfeBase.MontoExportacionYAsimilados != null && cfeBase.MontoExportacionYAsimilados != 0;

            if (totalesETck.IsValidMntExpoyAsim)
                totalesETck.MntExpoyAsim = cfeBase.MontoExportacionYAsimilados.Value;

            // A missing retained total becomes 0, and the validity flag follows from whether the
            // stored value is non-zero.
            totalesETck.MntTotRetenido = cfeBase.TotalMontoRetenido ?? 0;

            totalesETck.IsValidMntTotRetenido = totalesETck.MntTotRetenido != 0;

            // A null fiscal-credit total explicitly clears the flag, and a zero total also leaves
            // it false.
            if (cfeBase.TotalMontoCreditosFiscales != null)
            {
                totalesETck.MntTotCredFisc = cfeBase.TotalMontoCreditosFiscales.Value;
                totalesETck.IsValidMntTotCredFisc = totalesETck.MntTotCredFisc != 0;
            }
            else
            {
                totalesETck.IsValidMntTotCredFisc = false;
            }

            // MontoNF is assigned only for a non-null, non-zero amount; no validity flag is
            // touched here.
            if (cfeBase.MontoNoFacturable != null && cfeBase.MontoNoFacturable != 0)
                totalesETck.MontoNF = cfeBase.MontoNoFacturable.Value;
            #endregion

            #region Detalle/RetencPercep ETicket

            var detalleETck = cfe.ETck.Detalle.Item;

            // The Totales retention collection is filled only after all detail lines are
            // processed, from the amounts gathered in montosRetPerc.
            var retPercGlobalesETck = totalesETck.RetencPercep;

            // This dictionary is shared across all detail lines. Each call to
            // agregarRetencionesPercepcionesDetalle receives it, and
            // agregarRetencionesPercepcionesGlobal then reads it once.
            var montosRetPerc = new Dictionary<string, decimal>();

            var nroLinea = 1;

            // Line numbers start at 1, so Item[nroLinea - 1] is the item just added. This depends
            // on the Item list of the new document starting empty.
            foreach (var datoDetalle in cfeBase.ListaDetalle)
            {
                var itemDetalle = GetItemDetalle(cfeConcreto, nroLinea, datoDetalle);
                cfe.ETck.Detalle.Item.Add(itemDetalle);

                var retPercDetalleActual = cfe.ETck.Detalle.Item[nroLinea - 1].RetencPercep;
                var retPercDetalle = datoDetalle.LineasRetencionPercepcionDetalle;
                agregarRetencionesPercepcionesDetalle(retPercDetalleActual, retPercDetalle, montosRetPerc);

                nroLinea++;
            }

            // The counter is reset before each list so subtotal lines and payment lines are each
            // numbered from 1.
            nroLinea = 1;

            // SubTotInfo is only created when there is at least one informative subtotal line;
            // otherwise the document has none.
            if (cfeConcreto.lineasSubtotalesInformativos != null && cfeConcreto.lineasSubtotalesInformativos.Count != 0)
            {
                cfe.ETck.SubTotInfo = new SubTotInfo();
                foreach (var lineaSubTInformativo in cfeConcreto.lineasSubtotalesInformativos)
                {
                    var subTotInfoItem = GetItemSubTotInf(nroLinea, lineaSubTInformativo);
                    cfe.ETck.SubTotInfo.STI_Item.Add(subTotInfoItem);
                    nroLinea++;
                }
            }

            nroLinea = 1;
            if (cfeConcreto.lineasMedioPago != null && cfeConcreto.lineasMedioPago.Count != 0)
            {
                cfe.ETck.MediosPago = new MediosPago();
                foreach (var lineaMedioPago in cfeConcreto.lineasMedioPago)
                {
                    var item = GetItemMedioPago(nroLinea, lineaMedioPago);
                    cfe.ETck.MediosPago.MedioPago.Add(item);
                    nroLinea++;
                }
            }

            // The container is only created when there is at least one discount or surcharge. With
            // none, the following loop does not run, so DscRcgGlobal is never read.
            if (cfeBase.DescuentosRecargos.Count > 0)
            {
                cfe.ETck.DscRcgGlobal = new DscRcgGlobal();
            }

            foreach (var dr in cfeBase.DescuentosRecargos)
            {
                cfe.ETck.DscRcgGlobal.DRG_Item.Add(ObtenerDescuentoRecargoGlobal(dr));
            }
            //retenciones percepciones globales detalle
            agregarRetencionesPercepcionesGlobal(retPercGlobalesETck, montosRetPerc);

            // MntPagar is set after the detail and retention processing, taken as given from
            // cfeBase.
            totalesETck.MntPagar = cfeBase.TotalMontoPagar;

            #endregion

            #region Referencia ETicket

            // References are built by agregarReferencias, with the same CFNE flag and false as its
            // third argument.
            cfe.ETck.Referencia = agregarReferencias(cfeConcreto, esCFNE, false);

            #endregion

            #region  Información de Compensación OPC

            // The compensation block is added only for documents on behalf of third parties
            // without professional secrecy, and the company's Rut is passed to GetCompFiscal.
            if (cfeConcreto.porCuentaAjena && !cfeConcreto.TieneSecretoProfesional)
            {
                cfe.ETck.Compl_Fiscal = GetCompFiscal(cfeConcreto, empresa.Rut);
            }

            #endregion

            return cfe;
        }

        
    }
}
