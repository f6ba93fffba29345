/*
 * Covers several tasks on emitted CFEs: folding sales detail lines into per-article totals,
 * writing filtered CFE exports to delimited files, accepting DGI rejection, annulment or
 * observation results, and paging filtered CFE queries. Each export method follows one pattern:
 * take the session user's login, open a read descriptor, get a result and writer from
 * CreateFlatExportResult, let the DAL write the header and rows while counting them, then store
 * that count on the result. Accepting a DGI result changes the CFE's flags, deletes its rejection
 * reasons and logs the change in one committed transaction. The annulment and observation cases
 * also update the customer account, indicators, reports and stock. The query methods pass the
 * user's login as a row filter only when the user holds the permission for it.
 */
using Polly;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Xml.Types;
using System.Net.Http.Headers;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using Newtonsoft.Json;
using System.Net.Http;
using BelreVex.Cfe.Core.Services.Wcf;

namespace BelreVex.Cfe.Core.Services
{
    #region Clase EntityServices
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Adds one detail line into lineas. The key joins code, name and currency with a looked-up
        /// separator, so lines of the same article and currency merge while other currencies stay
        /// apart.
        /// </summary>
        private void AccumulateArticleTotals(DetalleCfe detalle, Dictionary<string, LineaVentaPorArticulos> lineas)
        {
            decimal cantidad = 0;
            decimal monto = 0;

            // A detail whose TipoCfe equals any of ten looked-up strings is subtracted instead of
            // added. The match is an exact string comparison.
            bool restar = detalle.TipoCfe == StringLookup.StringTable.Get(225495)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225502)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225509)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225516)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225523)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225530)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225537)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225544)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225551)
                || detalle.TipoCfe == StringLookup.StringTable.Get(225558);

            if (restar)
            {
                // A missing Cantidad or MontoItem counts as 0. Example: a line of 5 units for 100,
                // followed by a subtracted line of 2 units for 40, leaves the key at 3 units and
                // 60.
                cantidad -= detalle.Cantidad ?? 0;
                monto -= detalle.MontoItem ?? 0;
            }
            else
            {
                cantidad += detalle.Cantidad ?? 0;
                monto += detalle.MontoItem ?? 0;
            }

            string separador = StringLookup.StringTable.Get(225565);
            string clave = detalle.Codigo + separador + detalle.Nombre + separador + detalle.Moneda;

            // An existing key is updated in place, so a repeated key never adds a second entry.
            if (lineas.ContainsKey(clave))
            {
                lineas[clave].Cantidad += cantidad;
                lineas[clave].Monto += monto;
            }
            else
            {
                lineas.Add(clave, new LineaVentaPorArticulos
                {
                    Codigo = detalle.Codigo,
                    Nombre = detalle.Nombre,
                    Cantidad = cantidad,
                    Moneda = detalle.Moneda,
                    Monto = monto
                });
            }
        }

        public ResultadoExportacion ExportarCfeEmitidoPorFechaDeFirma(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterBySignDate filter)
        {
            // Unlike the Get methods below, the exports use the login of any session user as the
            // filter, with no permission check. With no session user the filter stays null.
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                // The result and its writer are created together. The DAL writes the header, built
                // from the columns with the chosen separator, and then every matching row into
                // that writer.
                var resultadoExportacion = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidoPorFechaDeFirma(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                // The count is attached through an as-cast, so a result of another type reaches
                // SetExportedRecordCount as null.
                SetExportedRecordCount(resultadoExportacion as ResultadoExportacionFinalizada, totalRegistros);

                return resultadoExportacion;
            }
        }

        /// <summary>
        /// Same flow as the export by signature date, selecting CFEs by number.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorNumero(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByNumber filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidoPorNumero(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Same flow, selecting CFEs by UUID.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorUuid(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByUuid filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidoPorUuid(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Same flow, selecting CFEs by receptor.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorReceptor(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByReceptor filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidoPorReceptor(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Same flow, selecting pending CFEs through the pending filter.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPendientes(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterPendientes filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidosPendientes(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Same flow, selecting CFEs by terminal.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPorTerminal(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByTerminal filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidosPorTerminal(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Same flow, selecting CFEs by mandante.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPorMandante(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByMandante filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (var td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidosPorMandante(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        /// <summary>
        /// Same flow, selecting CFEs by sale modality.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPorModalidadDeVenta(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByModalidadDeVenta filter)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null)
                filtroAplicadoUsuario = usuario.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false)) // No es un reporte devuelto al usuario, no hace falta para isolation level, que podria estar leyendo datos incompletos
            {
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);

                dalServices.ExportarCfeEmitidosPorModalidadDeVenta(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter, filtroAplicadoUsuario);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);

                return resultado;
            }
        }

        public void AceptarCfeEmitidoDgi(long id, string motivo)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // Loads the CFE inside the write transaction. An unknown id is treated as an
                // internal error.
                var cfe = dalServices.GetCfeEmitido(td, id, false, true, false);

                if (cfe == null)
                    throw new BugException();

                // Resolving a rejection only clears the rejected flag and its reasons. The
                // account, indicator, report and stock steps of the next branch do not run here.
                if (motivo == Consts.DGI.MotivoParaAceptarResultadoRechazado)
                {
                    // Si no esta anulado es el caso en el que se resuelve un rechazo, si esta anulado no debe hacer nada.
                    if (!cfe.Anulado)
                    {
                        // Se verifica que el Cfe este rechazado por la DGI
                        if (cfe.RechazadoPorDgi.HasValue && cfe.RechazadoPorDgi.Value)
                        {
                            // Actualiza los datos del cfe
                            cfe.RechazadoPorDgi = false;
                            // Without a session user, the log entry is attributed to the console
                            // user constant.
                            Usuario usuario = GetSessionUser();
                            string login = usuario == null ? Consts.UcfeHelper.ConsoleUser : usuario.Login;

                            // Saves the cleared flag first; deleting the reasons and writing the
                            // log follow, and the commit applies all three together.
                            dalServices.UpdateEstadoCfeEmitido(td, cfe);

                            // Borra los motivos de rechazo del cfe
                            if (cfe.IdSobreEmitidoDgi.HasValue)
                                dalServices.DeleteMotRechazoObsCfeEmitido(td, cfe.Id, cfe.IdSobreEmitidoDgi.Value);

                            // Agrega el log para el cfe
                            dalServices.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido
                            {
                                IdCfeEmitido = cfe.Id,
                                FechaEntrada = DateTime.Now,
                                Usuario = login,
                                Comentario = $"Se aceptó el CFE {motivo}."
                            });


                            td.Transaction.Commit();
                        }
                        else
                            throw new ApplicationException(Errores.ErrorRechazarEstaAceptado);
                    }
                    else
                        throw new ApplicationException(Errores.ErrorRechazarEstaAnulado);
                }

                #region Acepta cfe anulado por la DGI.

                else if (motivo == Consts.DGI.MotivoParaAceptarResultadoAnularPorDgi || motivo == Consts.DGI.MotivoParaAceptarResultadoObservadoPorDgi)
                {
                    // Accepting an annulment requires the CFE to be currently rejected, and clears
                    // both the rejected and the annulled flags.
                    if (motivo == Consts.DGI.MotivoParaAceptarResultadoAnularPorDgi)
                    {
                        if (!cfe.RechazadoPorDgi.HasValue || !cfe.RechazadoPorDgi.Value)
                            throw new ApplicationException(Errores.ErrorRechazarEstaAceptado);

                        // Actualiza los datos del cfe
                        cfe.RechazadoPorDgi = false;
                        cfe.Anulado = false;
                    }

                    // Accepting an observation requires the observed flag to be set, and clears
                    // only that flag.
                    if (motivo == Consts.DGI.MotivoParaAceptarResultadoObservadoPorDgi)
                    {
                        if (!cfe.ObservadoPorDgi.HasValue || !cfe.ObservadoPorDgi.Value)
                            throw new ApplicationException(Errores.ErrorRechazarEstaAceptadoParaAnular);

                        // Actualiza los datos del cfe
                        cfe.ObservadoPorDgi = false;
                    }

                    Usuario usuario = GetSessionUser();
                    string login = usuario == null ? Consts.UcfeHelper.ConsoleUser : usuario.Login;

                    dalServices.UpdateEstadoCfeEmitido(td, cfe);

                    // Borra los motivos de rechazo del cfe
                    if (cfe.IdSobreEmitidoDgi.HasValue)
                        dalServices.DeleteMotRechazoObsCfeEmitido(td, cfe.Id, cfe.IdSobreEmitidoDgi.Value);

                    Cliente cliente;
                    var serializer = new XmlSerializer(typeof(CFE));
                    // The stored Xml is deserialized once and reused by both the account update
                    // and the stock control.
                    var cfeDes = (CFE)serializer.Deserialize(new StringReader(cfe.Xml));

                    // Updates the customer's account for this emitted CFE within the same
                    // transaction, using the deserialized document.
                    UpdateCuentaCliente(td, cfe, TipoReferencia.CfeEmitido, out cliente, true, cfeDes, null);

                    // Annuls the CFE's indicator entry for its company and CFE type.
                    dalServices.AnularCfeIndicador(td, cfe.IdEmpresa, EntidadIndicador.CfeEmitido, cfe.Id, cfe.TipoCfe);

                    // Comparing formatted day strings ignores the time of day. If the CFE was
                    // signed on an earlier day, the report for the signature date, truncated to
                    // midnight, is marked for regeneration.
                    if (cfe.FechaFirma.Value.ToString("dd/MM/yyyy") != DateTime.Now.ToString("dd/MM/yyyy"))
                        dalServices.MarcarReporteParaRegeneracion(td, cfe.IdEmpresa, new DateTime(cfe.FechaFirma.Value.Year, cfe.FechaFirma.Value.Month, cfe.FechaFirma.Value.Day));

                    if (ServiciosUcfe.TieneFuncionesErp())
                    {
                        // The caja's IdSucursal tells stock control which branch to use. This step
                        // runs only when ERP functions are enabled.
                        var caja = Caja.Get(cfe.IdCaja.Value);

                        // Stock is controlled again inside the same transaction as the state change.
                        ServicesFactoryProvider.GetInstance().GetEntityServices().ControlarStock(td, cfeDes,(int)cfe.TipoCfe,cfe.IdEmpresa, caja.IdSucursal, cfe.Serie, cfe.Numero, false);
                    }

                    // The log entry records the motivo and the user. It is the last write before
                    // the single commit.
                    dalServices.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido
                    {
                        IdCfeEmitido = cfe.Id,
                        FechaEntrada = DateTime.Now,
                        Usuario = login,
                        Comentario = $"Se aceptó el CFE {motivo}."
                    });

                    td.Transaction.Commit();
                }
                else
                {
                    // Any motivo other than the three constants is refused; nothing has been
                    // written at that point.
                    throw new ApplicationException(Errores.ErrorMotivoNoValido);
                }
                #endregion
            }
        }

        #region Region para obtencion de Cfe Emitidos con Filters
        /// <summary>
        /// First page of CFEs by voucher date. The user's login becomes a row filter only when the
        /// user holds CfeAplicarFiltroUsuarioEnReportes, and totalRows reports the full match
        /// count.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobanteFirst(
            CfeEmitidoFilterByFechaComprobante filter,
            int pageSize,
            out int totalRows,
            bool datosAdicionales = true,
            bool[] configuracionDetalle = null)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null && usuario.Permisos.Contains(Features.CfeAplicarFiltroUsuarioEnReportes))
                filtroAplicadoUsuario = usuario.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetCfeEmitidoWithFilterByFechaComprobanteFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, filtroAplicadoUsuario);
        }

        /// <summary>
        /// Later pages by voucher date, with the same permission-based login filter and a fixed
        /// true flag passed to the DAL.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobantePage(
            CfeEmitidoFilterByFechaComprobante filter,
            int pageSize,
            int pageNumber)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null && usuario.Permisos.Contains(Features.CfeAplicarFiltroUsuarioEnReportes))
                filtroAplicadoUsuario = usuario.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetCfeEmitidoWithFilterByFechaComprobantePage(td, filter, pageSize, pageNumber, true, filtroAplicadoUsuario);
        }

        /// <summary>
        /// Terminal version of the first-page query. It makes the same permission check and passes
        /// the optional detail arguments through.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalFirst(
            CfeEmitidoFilterByTerminal filter,
            int pageSize,
            out int totalRows,
            bool datosAdicionales = true,
            bool[] configuracionDetalle = null)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null && usuario.Permisos.Contains(Features.CfeAplicarFiltroUsuarioEnReportes))
                filtroAplicadoUsuario = usuario.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetCfeEmitidoWithFilterByTerminalFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, filtroAplicadoUsuario);
        }

        /// <summary>
        /// Terminal version of the later-page query, with the same permission check and fixed true
        /// flag.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalPage(
            CfeEmitidoFilterByTerminal filter,
            int pageSize,
            int pageNumber)
        {
            string filtroAplicadoUsuario = null;
            Usuario usuario = GetSessionUser();
            if (usuario != null && usuario.Permisos.Contains(Features.CfeAplicarFiltroUsuarioEnReportes))
                filtroAplicadoUsuario = usuario.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetCfeEmitidoWithFilterByTerminalPage(td, filter, pageSize, pageNumber, true, filtroAplicadoUsuario);
        }
        #endregion
    }

    
    #endregion Clase EntityServices
}
