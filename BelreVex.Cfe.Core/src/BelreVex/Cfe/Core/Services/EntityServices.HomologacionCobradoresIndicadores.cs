/*
 * Hides or shows homologation processes again, saves and lists collectors, reads account balances
 * and indicators, and builds a readable summary of field changes between two homologation
 * processes. Each method that writes gets a transaction descriptor from dalServices, makes its
 * changes and commits. Only after the commit does it write a user log entry through the security
 * services. So a failed write leaves no log entry, and a failed log entry does not undo the
 * committed write. The read methods return the data-layer result from inside a using block, which
 * disposes the descriptor once the value is returned.
 */
namespace BelreVex.Cfe.Core.Services
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Common.Entities;
    using Common.Services;
    using Dal;
    using Trx;

    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Compares the two processes field by field and appends one sentence for each difference,
        /// in a fixed order: the six dates, then the DGI user, the DGI password and the six flags.
        /// </summary>
        private string BuildProcesoChangeSummary(ProcesoHomologacion original, ProcesoHomologacion nuevo)
        {
            // Stays empty when every compared field matches, so callers get "" rather than null
            // when nothing changed.
            var resultado = "";

            // Dates use the "G" format of the current culture, and a missing date prints as NULL.
            // For example, a planned date going from null to a set value gives "desde [NULL] a
            // [<fecha G>]. ".
            if (original.FechaPostulacionEfectiva != nuevo.FechaPostulacionEfectiva)
                resultado += "Se cambio la fecha de postulacion efectiva desde [" +
                             (original.FechaPostulacionEfectiva?.ToString("G") ?? "NULL") + "] a [" +
                             (nuevo.FechaPostulacionEfectiva?.ToString("G") ?? "NULL") + "]. ";

            if (original.FechaHomologacion != nuevo.FechaHomologacion)
                resultado += "Se cambio la fecha de homologacion desde [" +
                             (original.FechaHomologacion?.ToString("G") ?? "NULL") + "] a [" +
                             (nuevo.FechaHomologacion?.ToString("G") ?? "NULL") + "]. ";

            if (original.FechaHomologacionPlanificada != nuevo.FechaHomologacionPlanificada)
                resultado += "Se cambio la fecha de homologacion planificada desde [" +
                             (original.FechaHomologacionPlanificada?.ToString("G") ?? "NULL") + "] a [" +
                             (nuevo.FechaHomologacionPlanificada?.ToString("G") ?? "NULL") + "]. ";

            if (original.FechaPostulacion != nuevo.FechaPostulacion)
                resultado += "Se cambio la fecha de postulacion desde [" +
                             (original.FechaPostulacion?.ToString("G") ?? "NULL") + "] a [" +
                             (nuevo.FechaPostulacion?.ToString("G") ?? "NULL") + "]. ";

            if (original.FechaDeclaracionDeCumplimiento != nuevo.FechaDeclaracionDeCumplimiento)
                resultado += "Se cambio la fecha de declaracion de cumplimiento desde [" +
                             (original.FechaDeclaracionDeCumplimiento?.ToString("G") ?? "NULL") + "] a [" +
                             (nuevo.FechaDeclaracionDeCumplimiento?.ToString("G") ?? "NULL") + "]. ";

            if (original.FechaEmisorElectronico != nuevo.FechaEmisorElectronico)
                resultado += "Se cambio la fecha de emisor electronico desde [" +
                             (original.FechaEmisorElectronico?.ToString("G") ?? "NULL") + "] a [" +
                             (nuevo.FechaEmisorElectronico?.ToString("G") ?? "NULL") + "]. ";

            if (original.UsuarioDgi != nuevo.UsuarioDgi)
                resultado += "Se cambio el usuario de la DGI desde [" + (original.UsuarioDgi ?? "NULL") + "] a [" +
                             (nuevo.UsuarioDgi ?? "NULL") + "]. ";

            // Only records that the password changed; neither the old nor the new value goes into
            // the text.
            if (original.PasswordDgi != nuevo.PasswordDgi)
                resultado += "Se cambio la clave de la DGI. ";

            // For each flag the sentence states the new state, not the old one.
            if (original.SetBasico != nuevo.SetBasico)
                resultado += nuevo.SetBasico ? "Se activo el set básico." : "Se desactivo el set básico.";

            if (original.Remito != nuevo.Remito)
                resultado += nuevo.Remito ? "Se activo el remito." : "Se desactivo el remito.";

            if (original.Resguardo != nuevo.Resguardo)
                resultado += nuevo.Resguardo ? "Se activo el resguardo." : "Se desactivo el resguardo.";

            if (original.Exportacion != nuevo.Exportacion)
                resultado += nuevo.Exportacion ? "Se activo la exportacion." : "Se desactivo la exportacion.";

            if (original.CuentaAjena != nuevo.CuentaAjena)
                resultado += nuevo.CuentaAjena ? "Se activo cuenta ajena." : "Se desactivo cuenta ajena.";

            if (original.Boleta != nuevo.Boleta)
                resultado += nuevo.Boleta ? "Se activo boleta." : "Se desactivo boleta.";

            return resultado;
        }

        public ProcesoHomologacion PasarProcesoHomologacionAOculto(int idProceso)
        {
            ProcesoHomologacion proceso;

            using (var td = dalServices.GetTransactionDescriptor())
            {
                proceso = dalServices.GetProcesoHomologacion(td, idProceso);
                // Hiding is allowed only from the OK or ERROR state; any other state throws before
                // the row is touched.
                if (proceso.Estado != EstadoProcesoHomologacion.OK
                    && proceso.Estado != EstadoProcesoHomologacion.ERROR) 
                    throw new ApplicationException("Para archivar un proceso el mismo debe de estar en un estado de finalización.");
                proceso.Oculto = true;
                // The update goes through the same descriptor as the read, and it only takes
                // effect through the commit that follows.
                dalServices.UpdateProcesoHomologacion(td, proceso);

                td.Transaction.Commit();
            }

            // Runs after the using block, so the hidden flag is already committed. With no session
            // user the log records "?" as the login.
            var usuario = GetSessionUser();
            var login = usuario == null ? "?" : usuario.Login;
            // The RUT is null when Empresa.Get finds no company, and the entry is still written
            // with it.
            var rut = Empresa.Get(proceso.IdEmpresa)?.Rut;
            var comentario = $"Se ocultó la homologacion {proceso.Id}. Información: {proceso.DescripcionComprobantes()}";

            var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            securityServices.InsertBitacoraUsuario(new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.ModificaProcesoHomologacion,
                Comentario = comentario,
                Usuario = login,
                FechaEntrada = DateTime.Now,
                RutEmpresa = rut,
                TipoUsuario = usuario?.Tipo
            });

            return proceso;
        }

        public ProcesoHomologacion VolverAMostrarProcesoHomologacion(int idProceso)
        {
            ProcesoHomologacion proceso;

            using (var td = dalServices.GetTransactionDescriptor())
            {
                proceso = dalServices.GetProcesoHomologacion(td, idProceso);
                // The reverse of hiding: a process that is not hidden throws, so calling this
                // twice fails the second time.
                if (!proceso.Oculto) throw new ApplicationException("El proceso de homologacion no se encuentra ocultado.");
                proceso.Oculto = false;
                dalServices.UpdateProcesoHomologacion(td, proceso);

                td.Transaction.Commit();
            }

            var usuario = GetSessionUser();
            var login = usuario == null ? "?" : usuario.Login;
            var rut = Empresa.Get(proceso.IdEmpresa)?.Rut;
            var comentario = $"Se dejó de ocultar la homologacion {proceso.Id}. Información: {proceso.DescripcionComprobantes()}";

            var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            securityServices.InsertBitacoraUsuario(new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.ModificaProcesoHomologacion,
                Comentario = comentario,
                Usuario = login,
                FechaEntrada = DateTime.Now,
                RutEmpresa = rut,
                TipoUsuario = usuario?.Tipo
            });

            return proceso;
        }

        public SaldoACuentaProveedor GetSaldoACuentaProveedor(long idProveedor, string moneda)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // The descriptor is disposed as the using block exits after the data-layer result
                // is returned.
                return dalServices.GetSaldoACuentaProveedor(td, idProveedor, moneda);
            }
        }

        public SaldoACuentaCliente GetSaldoACuentaCliente(long idCliente, string moneda)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                return dalServices.GetSaldoACuentaCliente(td, idCliente, moneda);
            }
        }

        /// <summary>
        /// Rows whose Id is 0 are inserted and all others are updated, all in one transaction.
        /// idEmpresa is not read here.
        /// </summary>
        public void InsertUpdateCobradores(List<Cobrador> cobradores, int idEmpresa)
        {
            // Created on first use, so an empty input list leaves both lists null and writes no
            // log entries.
            List<Cobrador> cobradoresUpdated = null;
            List<Cobrador> cobradoresInserted = null;

            using (var td = dalServices.GetTransactionDescriptor())
            {
                foreach (var cobrador in cobradores)
                {
                    if (cobrador.Id == 0)
                    {
                        dalServices.InsertCobrador(td, cobrador);
                        if (cobradoresInserted == null) cobradoresInserted = new List<Cobrador>();
                        cobradoresInserted.Add(cobrador);
                    }
                    else
                    {
                        dalServices.UpdateCobrador(td, cobrador);
                        if (cobradoresUpdated == null) cobradoresUpdated = new List<Cobrador>();
                        cobradoresUpdated.Add(cobrador);
                    }
                }

                // Commits the whole batch at once. An exception from any insert or update skips
                // the commit and all logging.
                td.Transaction.Commit();
            }

            // All inserts are logged first and then all updates, whatever their order in the input
            // list.
            if (cobradoresInserted != null)
            {
                foreach (var cob in cobradoresInserted)
                    WriteCobradorLog(cob, true);
            }

            if (cobradoresUpdated != null)
            {
                foreach (var cob in cobradoresUpdated)
                    WriteCobradorLog(cob, false);
            }
        }

        /// <summary>
        /// Writes one user log entry per collector. esAlta picks "ingresó" for a new collector and
        /// "modificó" for a changed one.
        /// </summary>
        private void WriteCobradorLog(Cobrador cobrador, bool esAlta)
        {
            var usuario = GetSessionUser();
            var login = usuario == null ? "?" : usuario.Login;

            // The note on being disabled is added only when Deshabilitado is true; otherwise
            // nothing is said about the enabled state.
            var comentario = "Se " + (esAlta ? "ingresó el" : "modificó el") + " cobrador [" + cobrador.Nombre + "]. " +
                             (cobrador.Deshabilitado ? "Ahora se encuentra deshabilitado." : "");

            // The company RUT logged comes from the session user, not from the collector. With no
            // session user it is null and the login is "?".
            var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            securityServices.InsertBitacoraUsuario(new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.ModificaCobrador,
                Comentario = comentario,
                Usuario = login,
                FechaEntrada = DateTime.Now,
                RutEmpresa = usuario?.RutEmpresa,
                TipoUsuario = usuario?.Tipo
            });
        }

        public List<Cobrador> GetCobradoresByIdEmpresa(int idEmpresa, bool? deshabilitados)
        {
            // The deshabilitados filter is passed to the data layer as it is, including null.
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCobradoresByIdEmpresa(td, idEmpresa, deshabilitados);
            }
        }

        public List<Indicador> GetAllIndicadores(bool getXml)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                // getXml is handed straight to the data layer.
                return dalServices.GetAllIndicadores(td, getXml);
            }
        }

        public Indicador GetIndicadorById(int id)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetIndicadorById(td, id);
            }
        }
    }
}
