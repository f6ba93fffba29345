/*
 * Runs the follow-up steps after a CFE is emitted: configured postprocessors, saving the fiscal
 * complement and receiver data read from the CFE XML object, and recording the number as used in
 * its CAE range. RunPostprocessors takes a comma-separated list of registered names, looks each
 * one up in the ObjectRegistrar singleton and calls them in list order. SaveComplementoFiscal and
 * SaveReceptor look at the runtime type of cfe.Item, build an entity from its header and insert it
 * through the DAL with the caller's transaction descriptor. ReserveCaeRangeForCfe loads the range
 * that covers the CFE's series and number and passes it to ConsumeCaeRangeNumber, which moves
 * UsadoHasta forward, keeps the gap and fully-used flags in step, and saves the range.
 */
using System;
using BelreVex;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelreVex.Cfe.Common.Xml.Types;
using System.Xml.Serialization;
using System.Xml;
using BelreVex.Cfe.Common.Xml;
using System.CodeDom.Compiler;
using LiquidTechnologies.Runtime.Net40;
using Trx.Utilities;
using System.Net.Http;
using Polly;
using Polly.Retry;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        /// <summary>
        /// Fails the whole step on the first postprocessor that cannot be resolved or used.
        /// Postprocessors earlier in the list have already run by then, and later ones never run.
        /// </summary>
        private void RunPostprocessors(ITransactionDescriptor td, Empresa empresa, Sucursal sucursal, Caja caja, CfeEmitido cfeEmitido, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe)
        {
            #region Código

            // A single shared registrar, so names registered by other code become visible here
            // while this method is polling.
            ObjectRegistrar objReg = ObjectRegistrar.GetInstance();

            // Configuration precedence is caja, then sucursal, then empresa. A null or empty value
            // at one level falls through to the next.
            string postProcsCfe = caja.PostprocesadoresCfe;
            if (string.IsNullOrEmpty(postProcsCfe)) postProcsCfe = sucursal.PostprocesadoresCfe;
            if (string.IsNullOrEmpty(postProcsCfe)) postProcsCfe = empresa.PostprocesadoresCfe;
            // No level configures postprocessors, so nothing runs and no error is raised.
            if (string.IsNullOrEmpty(postProcsCfe)) return;

            // Entries are used exactly as written, without trimming. "A, B" looks up "A" and " B".
            string[] klases = postProcsCfe.Split(',');

            foreach (string klase in klases)
            {
                // waited counts only the nominal sleep time, not real elapsed time. The loop makes
                // at most 200 extra lookups, 10 ms apart, and blocks the calling thread while it
                // waits.
                int waited = 0;
                object postProc = objReg[klase];

                while (waited < 2000 && postProc == null)
                {
                    System.Threading.Thread.Sleep(10);
                    waited += 10;
                    postProc = objReg[klase];
                }

                // Still missing after the wait. The log names the entry, but the exception carries
                // code "96", the same code used for a wrong-type entry, so callers cannot tell the
                // two cases apart from the exception.
                if (postProc == null)
                {
                    TrxService.Logger.Warn(string.Format("Postprocesador {0} no está registrado", klase));
                    throw new CfeMessageException("96", "No se pudo comprimir/encriptar el PDF");
                }

                // An `as` cast yields null for a registered object that does not implement the
                // postprocessor interface, so no InvalidCastException is raised here.
                IPostprocesadorCfeEmitido iPostProc = postProc as IPostprocesadorCfeEmitido;

                if (iPostProc == null)
                {
                    TrxService.Logger.Warn(string.Format("Postprocesador {0} no implementa la interfaz correcta", klase));
                    throw new CfeMessageException("96", "No se pudo comprimir/encriptar el PDF");
                }

                // Each postprocessor receives the same td, cfeEmitido and cfe instances. Any
                // change one makes to them is seen by the ones after it.
                iPostProc.Procesar(td, cfeEmitido, cfe);

            }

            #endregion
        }

        /// <summary>
        /// Only e-Factura and e-Ticket variants are checked for a fiscal complement. Every other
        /// CFE type, or a complement whose Item is some other type, ends with no insert and no
        /// error.
        /// </summary>
        private void SaveComplementoFiscal(IDalServices dal, ITransactionDescriptor td, CfeEmitido cfeEmitido, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe)
        {
            #region Código
            // The e-Ticket check runs only when this cast fails, so at most one branch can build
            // the entity.
            global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEFact efact = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEFact;

            ComplementoFiscal compl = null;

            if (efact != null)
            {
                if (efact.Compl_Fiscal != null)
                {
                    // Compl_Fiscal wraps an Item that may hold another type. Only
                    // Compl_Fiscal_DataType carries the mandante data copied below.
                    Compl_Fiscal_DataType cfiscal = efact.Compl_Fiscal.Item as Compl_Fiscal_DataType;

                    if (cfiscal != null)
                    {
                        // The XML document-type and country values are converted to entity values
                        // through XmlUtils. The row is tied to the emitted CFE by its Id, so
                        // cfeEmitido must already have one.
                        compl = new ComplementoFiscal()
                        {
                            IdCfeEmitido = cfeEmitido.Id,
                            RucEmisor = cfiscal.RUCEmisor,
                            TipoDocMandante = XmlUtils.GetDocType(cfiscal.TipoDocMdte),
                            CodPais = XmlUtils.GetCodPaisType(cfiscal.Pais),
                            DocMandante = cfiscal.DocMdte,
                            NombreMandante = cfiscal.NombreMdte
                        };
                    }
                }
            }
            else
            {
                global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeETck eticket = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeETck;

                if (eticket != null)
                {
                    if (eticket.Compl_Fiscal != null)
                    {
                        Compl_Fiscal_DataType cfiscal = eticket.Compl_Fiscal.Item as Compl_Fiscal_DataType;

                        if (cfiscal != null)
                        {
                            compl = new ComplementoFiscal()
                            {
                                IdCfeEmitido = cfeEmitido.Id,
                                RucEmisor = cfiscal.RUCEmisor,
                                TipoDocMandante = XmlUtils.GetDocType(cfiscal.TipoDocMdte),
                                CodPais = XmlUtils.GetCodPaisType(cfiscal.Pais),
                                DocMandante = cfiscal.DocMdte,
                                NombreMandante = cfiscal.NombreMdte
                            };
                        }
                    }
                }
            }

            // With no complement, nothing is written and the method ends quietly.
            if (compl == null)
            {
                return;
            }
            else
            {
                dal.InsertComplementoFiscal(td, compl);
                return;
            }

            #endregion
        }

        /// <summary>
        /// Tries each known CFE type in turn: e-Factura, e-Ticket, e-Resguardo, e-Remito, export
        /// e-Factura, export e-Remito, e-Boleta. A receiver comes from Encabezado.Receptor when
        /// present. Otherwise, if the professional-secrecy marker is set, it is read from the
        /// adenda. Any other Item type throws BugException.
        /// </summary>
        private void SaveReceptor(IDalServices dal, ITransactionDescriptor td, CfeEmitido cfeEmitido, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe)
        {
            #region Código

            CfeEmitidoReceptor receptor = null;

            global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEFact efact = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEFact;

            if (efact != null)
            {
                // For e-Factura the document type, country and document are copied without
                // checking Specified flags, unlike most of the other types below.
                if (efact.Encabezado.Receptor != null)
                {
                    receptor = new CfeEmitidoReceptor()
                    {
                        TipoDocRecep = XmlUtils.GetDocType(efact.Encabezado.Receptor.TipoDocRecep),
                        CodPaisRecep = XmlUtils.GetCodPaisType(efact.Encabezado.Receptor.CodPaisRecep),
                        DocRecep = efact.Encabezado.Receptor.DocRecep,
                        RznSocRecep = efact.Encabezado.Receptor.RznSocRecep,
                        DirRecep = efact.Encabezado.Receptor.DirRecep,
                        CiudadRecep = efact.Encabezado.Receptor.CiudadRecep,
                        DeptoRecep = efact.Encabezado.Receptor.DeptoRecep,
                        Cp = efact.Encabezado.Receptor.CP,
                        InfoAdicional = efact.Encabezado.Receptor.InfoAdicional,
                        IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                    };
                }
                else if (efact.Encabezado.IdDoc.SecProfSpecified == true && (efact.Encabezado.IdDoc.SecProf == SecProfType.Item0 || efact.Encabezado.IdDoc.SecProf == SecProfType.Item1))
                {
                    // Without a Receptor element, the secrecy marker Item0 or Item1 sends this to
                    // the adenda. e-Factura and e-Ticket accept both values; the other types
                    // accept only Item0.
                    receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                }
            }
            else
            {
                // Reached only when Item is not an e-Factura. The nested else chain continues this
                // way until one cast matches.
                global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeETck eticket = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeETck;

                if (eticket != null)
                {
                    if (eticket.Encabezado.Receptor != null)
                    {
                        // Only the always-present text fields are set here. Document type and
                        // country are applied afterwards and only when their Specified flags are
                        // true, so otherwise they keep the entity's defaults.
                        receptor = new CfeEmitidoReceptor()
                        {
                            RznSocRecep = eticket.Encabezado.Receptor.RznSocRecep,
                            DirRecep = eticket.Encabezado.Receptor.DirRecep,
                            CiudadRecep = eticket.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = eticket.Encabezado.Receptor.DeptoRecep,
                            Cp = eticket.Encabezado.Receptor.CP,
                            InfoAdicional = eticket.Encabezado.Receptor.InfoAdicional,
                            IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                        };

                        if (eticket.Encabezado.Receptor.TipoDocRecepSpecified) receptor.TipoDocRecep = XmlUtils.GetDocType(eticket.Encabezado.Receptor.TipoDocRecep);
                        if (eticket.Encabezado.Receptor.CodPaisRecepSpecified) receptor.CodPaisRecep = XmlUtils.GetCodPaisType(eticket.Encabezado.Receptor.CodPaisRecep);
                        // The receiver document arrives in the generic Item member. A null Item
                        // leaves DocRecep unset instead of overwriting it.
                        if (eticket.Encabezado.Receptor.Item != null) receptor.DocRecep = eticket.Encabezado.Receptor.Item;
                    }
                    else if (eticket.Encabezado.IdDoc.SecProfSpecified == true && (eticket.Encabezado.IdDoc.SecProf == SecProfType.Item0 || eticket.Encabezado.IdDoc.SecProf == SecProfType.Item1))
                    {
                        receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                    }
                }
                else
                {
                    // e-Resguardo follows the same pattern as e-Ticket, except that only SecProf
                    // Item0 triggers the adenda lookup.
                    global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEResg eresguardo = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEResg;
                    if (eresguardo != null)
                    {
                        if (eresguardo.Encabezado.Receptor != null)
                        {
                            receptor = new CfeEmitidoReceptor()
                            {
                                RznSocRecep = eresguardo.Encabezado.Receptor.RznSocRecep,
                                DirRecep = eresguardo.Encabezado.Receptor.DirRecep,
                                CiudadRecep = eresguardo.Encabezado.Receptor.CiudadRecep,
                                DeptoRecep = eresguardo.Encabezado.Receptor.DeptoRecep,
                                Cp = eresguardo.Encabezado.Receptor.CP,
                                InfoAdicional = eresguardo.Encabezado.Receptor.InfoAdicional,
                                IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                            };

                            if (eresguardo.Encabezado.Receptor.TipoDocRecepSpecified) receptor.TipoDocRecep = XmlUtils.GetDocType(eresguardo.Encabezado.Receptor.TipoDocRecep);
                            if (eresguardo.Encabezado.Receptor.CodPaisRecepSpecified) receptor.CodPaisRecep = XmlUtils.GetCodPaisType(eresguardo.Encabezado.Receptor.CodPaisRecep);
                            if (eresguardo.Encabezado.Receptor.Item != null) receptor.DocRecep = eresguardo.Encabezado.Receptor.Item;
                        }
                        else if (eresguardo.Encabezado.IdDoc.SecProfSpecified == true && eresguardo.Encabezado.IdDoc.SecProf == SecProfType.Item0)
                        {
                            // The adenda is parsed from cfeEmitido, not from the XML, so the
                            // adenda must already be on the entity before this runs.
                            receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                        }
                    }
                    else
                    {
                        // e-Remito uses the same optional-field handling as e-Ticket and
                        // e-Resguardo.
                        global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeERem erem = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado.Receptor != null)
                            {
                                receptor = new CfeEmitidoReceptor()
                                {
                                    RznSocRecep = erem.Encabezado.Receptor.RznSocRecep,
                                    DirRecep = erem.Encabezado.Receptor.DirRecep,
                                    CiudadRecep = erem.Encabezado.Receptor.CiudadRecep,
                                    DeptoRecep = erem.Encabezado.Receptor.DeptoRecep,
                                    Cp = erem.Encabezado.Receptor.CP,
                                    InfoAdicional = erem.Encabezado.Receptor.InfoAdicional,
                                    IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                                };

                                if (erem.Encabezado.Receptor.TipoDocRecepSpecified) receptor.TipoDocRecep = XmlUtils.GetDocType(erem.Encabezado.Receptor.TipoDocRecep);
                                if (erem.Encabezado.Receptor.CodPaisRecepSpecified) receptor.CodPaisRecep = XmlUtils.GetCodPaisType(erem.Encabezado.Receptor.CodPaisRecep);
                                if (erem.Encabezado.Receptor.Item != null) receptor.DocRecep = erem.Encabezado.Receptor.Item;
                            }
                            else if (erem.Encabezado.IdDoc.SecProfSpecified == true && erem.Encabezado.IdDoc.SecProf == SecProfType.Item0)
                            {
                                receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                            }
                        }
                        else
                        {
                            // Export e-Factura uses the same handling, with Specified checks and
                            // Item0-only secrecy.
                            global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEFact_Exp efact_exp = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEFact_Exp;
                            if (efact_exp != null)
                            {
                                if (efact_exp.Encabezado.Receptor != null)
                                {
                                    receptor = new CfeEmitidoReceptor()
                                    {
                                        RznSocRecep = efact_exp.Encabezado.Receptor.RznSocRecep,
                                        DirRecep = efact_exp.Encabezado.Receptor.DirRecep,
                                        CiudadRecep = efact_exp.Encabezado.Receptor.CiudadRecep,
                                        DeptoRecep = efact_exp.Encabezado.Receptor.DeptoRecep,
                                        Cp = efact_exp.Encabezado.Receptor.CP,
                                        InfoAdicional = efact_exp.Encabezado.Receptor.InfoAdicional,
                                        IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                                    };

                                    if (efact_exp.Encabezado.Receptor.TipoDocRecepSpecified) receptor.TipoDocRecep = XmlUtils.GetDocType(efact_exp.Encabezado.Receptor.TipoDocRecep);
                                    if (efact_exp.Encabezado.Receptor.CodPaisRecepSpecified) receptor.CodPaisRecep = XmlUtils.GetCodPaisType(efact_exp.Encabezado.Receptor.CodPaisRecep);
                                    if (efact_exp.Encabezado.Receptor.Item != null) receptor.DocRecep = efact_exp.Encabezado.Receptor.Item;
                                }
                                else if (efact_exp.Encabezado.IdDoc.SecProfSpecified == true && efact_exp.Encabezado.IdDoc.SecProf == SecProfType.Item0)
                                {
                                    receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                                }
                            }
                            else
                            {
                                // Export e-Remito, same handling as the types above.
                                global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeERem_Exp erem_exp = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeERem_Exp;
                                if (erem_exp != null)
                                {
                                    if (erem_exp.Encabezado.Receptor != null)
                                    {
                                        receptor = new CfeEmitidoReceptor()
                                        {
                                            RznSocRecep = erem_exp.Encabezado.Receptor.RznSocRecep,
                                            DirRecep = erem_exp.Encabezado.Receptor.DirRecep,
                                            CiudadRecep = erem_exp.Encabezado.Receptor.CiudadRecep,
                                            DeptoRecep = erem_exp.Encabezado.Receptor.DeptoRecep,
                                            Cp = erem_exp.Encabezado.Receptor.CP,
                                            InfoAdicional = erem_exp.Encabezado.Receptor.InfoAdicional,
                                            IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                                        };

                                        if (erem_exp.Encabezado.Receptor.TipoDocRecepSpecified) receptor.TipoDocRecep = XmlUtils.GetDocType(erem_exp.Encabezado.Receptor.TipoDocRecep);
                                        if (erem_exp.Encabezado.Receptor.CodPaisRecepSpecified) receptor.CodPaisRecep = XmlUtils.GetCodPaisType(erem_exp.Encabezado.Receptor.CodPaisRecep);
                                        if (erem_exp.Encabezado.Receptor.Item != null) receptor.DocRecep = erem_exp.Encabezado.Receptor.Item;
                                    }
                                    else if (erem_exp.Encabezado.IdDoc.SecProfSpecified == true && erem_exp.Encabezado.IdDoc.SecProf == SecProfType.Item0)
                                    {
                                        receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                                    }
                                }
                                else
                                {
                                    // e-Boleta is the last known type. Any other Item type falls
                                    // through to the BugException.
                                    global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEBoleta ebol = cfe.Item as global::BelreVex.Cfe.Common.Xml.Types.CFEDefTypeEBoleta;
                                    if (ebol != null)
                                    {
                                        if (ebol.Encabezado.Receptor != null)
                                        {
                                            // Unlike the other ticket-style types, e-Boleta copies
                                            // document type, country and Item unconditionally,
                                            // with no Specified or null checks.
                                            receptor = new CfeEmitidoReceptor()
                                            {
                                                RznSocRecep = ebol.Encabezado.Receptor.RznSocRecep,
                                                DirRecep = ebol.Encabezado.Receptor.DirRecep,
                                                CiudadRecep = ebol.Encabezado.Receptor.CiudadRecep,
                                                DeptoRecep = ebol.Encabezado.Receptor.DeptoRecep,
                                                Cp = ebol.Encabezado.Receptor.CP,
                                                InfoAdicional = ebol.Encabezado.Receptor.InfoAdicional,
                                                IdentificacionCompra = XmlUtils.ObtenerIdentificacionCompra(cfe),
                                                TipoDocRecep = XmlUtils.GetDocType(ebol.Encabezado.Receptor.TipoDocRecep),
                                                CodPaisRecep = XmlUtils.GetCodPaisType(ebol.Encabezado.Receptor.CodPaisRecep),
                                                DocRecep = ebol.Encabezado.Receptor.Item,
                                            };
                                        }
                                        else if (ebol.Encabezado.IdDoc.SecProfSpecified == true && ebol.Encabezado.IdDoc.SecProf == SecProfType.Item0)
                                        {
                                            receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(cfeEmitido.Adenda);
                                        }
                                    }
                                    else
                                        throw new BugException("[50492] El XML no tiene ninguno de los Dts conocidos!");
                                }
                            }
                        }
                    }
                }
            }

            // No receiver element and no applicable secrecy marker: nothing is saved, and
            // cfeEmitido.Receptor is left as it was.
            if (receptor == null)
            {
                return;
            }
            else
            {
                // The receiver is linked to the in-memory CFE and given its foreign key before the
                // insert, so the stored row points at cfeEmitido.Id.
                cfeEmitido.Receptor = receptor;
                receptor.IdCfeEmitido = cfeEmitido.Id;
                dal.InsertCfeEmitidoReceptor(td, receptor, false);
            }

            #endregion
        }

        /// <summary>
        /// Returns false without saving when the range is for BelreVex emission, is already fully
        /// used, or already ends exactly at this number. Otherwise it returns true after a
        /// successful save. Example with range 1..100 and UsadoHasta 10: number 11 moves UsadoHasta
        /// to 11 with no gap; number 14 moves it to 14 and sets the gap flag; number 5 leaves
        /// UsadoHasta at 10 and recounts.
        /// </summary>
        internal static bool ConsumeCaeRangeNumber(IDalServices dal, ITransactionDescriptor td, CfeEmitido cfeEmitido, RangoCae oldRangoCae)
        {
            #region Código

            // Ranges reserved for BelreVex emission, and ranges already used up, are never changed
            // here.
            if (oldRangoCae.EsParaEmisionBelreVex || oldRangoCae.TotalmenteUtilizado)
                return false;

            bool updateRangoCae = false;
            if (oldRangoCae.UsadoHasta.HasValue)
            {
                // The number is beyond the last used one. The gap flag is only ever set on this
                // forward path; clearing it needs the recount below.
                if (oldRangoCae.UsadoHasta < cfeEmitido.Numero)
                {
                    // A jump of more than one number means some numbers were skipped. For example,
                    // UsadoHasta 10 and number 12 gives 11 < 12.
                    if (oldRangoCae.UsadoHasta.Value + 1 < cfeEmitido.Numero)
                        oldRangoCae.HaySaltosDeNumeracion = true;

                    oldRangoCae.UsadoHasta = cfeEmitido.Numero;
                }
                else
                {
                    // The same number again is treated as already recorded, and nothing is saved.
                    if (oldRangoCae.UsadoHasta == cfeEmitido.Numero)
                        return false;

                    // At this point the number is below UsadoHasta, for example filling a number
                    // that was skipped earlier. UsadoHasta stays where it is, but the gap state
                    // must be worked out again.
                    if (oldRangoCae.UsadoHasta > cfeEmitido.Numero)
                        updateRangoCae = true;
                }
            }
            else
            {
                // UsadoHasta is null
                oldRangoCae.UsadoHasta = cfeEmitido.Numero;
                // First use of the range. Starting anywhere after NumeroDesde may leave earlier
                // numbers unused, so a recount decides the gap flag. Example: NumeroDesde 1 and
                // first number 3 gives a count over 1..3.
                if (oldRangoCae.UsadoHasta > oldRangoCae.NumeroDesde)
                    updateRangoCae = true;
            }

            if (updateRangoCae)
            {
                // Counts the emitted CFEs of this company, type and series between NumeroDesde and
                // UsadoHasta, inclusive.
                int usados = dal.ContarCfeEmitidoEnRango(td, cfeEmitido.IdEmpresa, oldRangoCae.TipoCfe, oldRangoCae.Serie, oldRangoCae.NumeroDesde, oldRangoCae.UsadoHasta.Value);
                // With no gaps the count equals the size of the span. Range 1..10 expects 10. A
                // count of 9 sets the flag; a count of 10 clears it, even if it was set earlier.
                oldRangoCae.HaySaltosDeNumeracion = usados != (oldRangoCae.UsadoHasta.Value - oldRangoCae.NumeroDesde + 1);
            }

            // A range counts as fully used only when its last number is reached and the gap flag
            // is not set. Skipped numbers keep the range open so they can still be filled.
            if (oldRangoCae.UsadoHasta == oldRangoCae.NumeroHasta && (oldRangoCae.HaySaltosDeNumeracion != true))
                oldRangoCae.TotalmenteUtilizado = true;

            // The range changes only matter once saved. A failed update aborts with
            // ApplicationException code 36602 instead of returning false.
            if (!dal.UpdateRangoCae(td, oldRangoCae))
                throw new ApplicationException("[36602] No se pudo cambiar el estado del CAE!!");

            #endregion

            return true;
        }

        /// <summary>
        /// Loads the CAE range that covers this CFE's type, series and number for the company and
        /// this caja's sucursal and caja. It then records the number in that range through
        /// ConsumeCaeRangeNumber.
        /// </summary>
        private void ReserveCaeRangeForCfe(IDalServices dal, ITransactionDescriptor td, CfeEmitido cfe, Caja caja)
        {
            #region Código

            RangoCae oldRangoCae = dal.GetRangoCaeParaNumeroYSerie(td, cfe.TipoCfe, cfe.IdEmpresa, caja.IdSucursal, caja.Id, cfe.Serie, cfe.Numero, true);

            // Having no covering range is treated as an internal error, not a validation message.
            if (oldRangoCae == null)
                throw new BugException();

            // ConsumeCaeRangeNumber may decide that nothing needs saving, for example when the
            // number was already recorded; that case is not an error here.
            bool acumulado = ConsumeCaeRangeNumber(dal, td, cfe, oldRangoCae);

            #endregion
        }
    }
}
