/*
 * Starts a background export of sales by article and performs logical deletion of a company. The
 * export reads emitted CFEs for the dates and filters, may look up the client's business name by
 * document number, and stores an export record. It then hands generation to a new thread that
 * shares the same transaction descriptor, and returns the record at once. Deletion checks the
 * user's rights and how long the company has been disabled. It then stores an export process
 * starting at the oldest month to migrate and flags the company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
public partial class EntityServices : BaseServices, IEntityServices
{
    public ExportacionCfe ExportarReporteVentaPorArticulos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa, FormatoGeneracionReporte formato, int? idSucursal, int? idCaja, string codigo = null, string nombre = null, int? tipoDocumento = null, string numeroDocumento = null)
    {
        List<CfeEmitido> reporte;

        Usuario usuario = GetSessionUser();

        ITransactionDescriptor tran = dalServices.GetTransactionDescriptor(false);
        int totalRowCount = 0;
        // The out parameter receives the total row count, which sizes the export record created
        // below.
        reporte = dalServices.GetCfeEmitidoForReporteVentaArticulos(tran, fechaDesde, fechaHasta, idEmpresa, idSucursal, idCaja, tipoDocumento, numeroDocumento, out totalRowCount);

        String descripcion = null;
        if(!String.IsNullOrEmpty(numeroDocumento)){
            List<Cliente> listClientes = Cliente.BuscarClientes(new ClientesFilter()
            {
                IdEmpresa = idEmpresa,
                NroDocumento = numeroDocumento,
                TipoDocumento = tipoDocumento,
                Tipo = Common.TipoCliente.Cliente
            });

            // If the search returns null or no clients, descripcion stays null and the report goes
            // without a business name.
            descripcion = listClientes?.FirstOrDefault()?.RazonSocial;
        }
        ExportacionCfe exportacion = new ExportacionCfe(totalRowCount, usuario?.Login, TipoExportacionXml.ReporteVentaPorArticulos);

        int exportacionId = dalServices.InsertExportacionCfe(tran, exportacion);
        // The generated Id is set on the object before the thread starts, so background generation
        // sees it.
        exportacion.Id = exportacionId;

        // The caller gets the export record without waiting; report content is produced later on
        // this thread, using the captured rows and filters.
        System.Threading.Thread hilo = new System.Threading.Thread(() => GenerarExportacionReporteVentaArticulos(tran, reporte, exportacion, formato, fechaDesde, fechaHasta, idEmpresa, idSucursal, idCaja, codigo, nombre, tipoDocumento, numeroDocumento, descripcion));
        hilo.Start();

        return exportacion;
    }

    #region Eliminar
    /// <summary>
    /// Permite eliminacion logica de una empresa
    /// </summary>
    public void DeleteEmpresa(int idEmpresa, bool testUnitarios = false)
    {
        var usuario = GetSessionUser();

        // Only an Agesic user with the EliminaEmpresas right may delete, unless testUnitarios
        // bypasses the check.
        if(!testUnitarios && !(usuario.Tipo == TipoUsuario.Agesic && usuario.EliminaEmpresas))
            throw new ApplicationException(StringExceptions.EliminarEmpresaConUsuarioIncorrecto);

        Empresa empresa = GetEmpresa(idEmpresa, false);

        // FechaDeshabilitacion is read only when Deshabilitada is true; e.g. a company disabled on
        // the 10th of one month becomes eligible from the 10th three months later.
        if(testUnitarios || (empresa.Deshabilitada.HasValue && empresa.Deshabilitada.Value && empresa.FechaDeshabilitacion.Value.AddMonths(3) <= DateTime.Now))
        {
            //Para eliminar primero tenemos que generar exportaciones
            Common.Entities.ProcesoExportacionEliminacionEmpresa procesoExportacion = new Common.Entities.ProcesoExportacionEliminacionEmpresa();
            procesoExportacion.IdEmpresa = empresa.Id;
            procesoExportacion.FechaAlta = DateTime.Now;
            procesoExportacion.EtapaProceso = global::BelreVex.Cfe.Entities.EtapaExportacionEmpresa.GenerarExportacionEliminacion;
            procesoExportacion.EtapaProcesoSecundaria = global::BelreVex.Cfe.Entities.EtapaExportacionEmpresaSecundaria.GenerarExportacionEliminacion;
            // Within one transaction descriptor, the oldest date is read and truncated to the 1st
            // of its month (a date on the 17th becomes the 1st); a missing date stays null.
            using(var transaccion = dalServices.GetTransactionDescriptor(false))
            {
                //Obtenemos la fecha mas vieja que haya que migrar, para eliminar, por distintas fuentes
                procesoExportacion.FechaMesMigrar = dalServices.ObtenerFechaMasViejaParaEliminacion(transaccion, empresa.Id);

                //Truncamos por mes
                if(procesoExportacion.FechaMesMigrar.HasValue)
                    procesoExportacion.FechaMesMigrar = new DateTime(procesoExportacion.FechaMesMigrar.Value.Year, procesoExportacion.FechaMesMigrar.Value.Month, 1);

                dalServices.InsertProcesoExportacionEliminacionEmpresa(transaccion, procesoExportacion);
            }

            //Marcamos la entidad para que un proceso se encargue de deshabilitarla
            empresa.MarcadaParaEliminar = true;
            // Persists the MarcadaParaEliminar flag.
            empresa.Update();
        }
        else
        {
            throw new ApplicationException(StringExceptions.EliminarEmpresaNoDeshabilitadaPorSeisMeses);
        }
    }

    #endregion
}
}
