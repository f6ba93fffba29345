/*
 * Holds one supplier account movement as a data-contract entity and routes its loading, saving and
 * queries through the shared EntityBase.EntityServices. Insert writes the id returned by that
 * service back into Id, which Equals and GetHashCode then use. ObtenerDataTable turns a list of
 * movements, in the order given, into a statement table with a running balance and reports the
 * resulting debt to the supplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class MovimientoCuentaProveedor : EntityBase
    {
        public MovimientoCuentaProveedor()
        { }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public long IdProveedor { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public decimal? MontoDebe { get; set; }

        [DataMember]
        public decimal? MontoHaber { get; set; }

        [DataMember]
        public DateTime? Fecha { get; set; }

        [DataMember]
        public bool? TotalmenteSaldado { get; set; }

        [DataMember]
        public decimal? MontoSaldado { get; set; }

        [DataMember]
        public bool? Anulado { get; set; }

        [DataMember]
        public bool? Observado { get; set; }

        [DataMember]
        public int? IdCorregido { get; set; }

        [DataMember]
        public DateTime? FechaVencimiento { get; set; }

        [DataMember]
        public bool? RechazoComercial { get; set; }

        [DataMember]
        public bool? RechazoEstadoCuenta { get; set; }

        /// <summary>
        /// Voucher links of this movement; the class itself never reads or fills this list, so it
        /// stays null unless the service or a caller sets it.
        /// </summary>
        [DataMember]
        public List<MovimientoPorComprobanteProv> Referencias { get; set; }

        /// <summary>
        /// Identity is by Id alone, and ReferenceEquals is only a shortcut, so two distinct objects
        /// with the same Id compare equal, including two not yet inserted whose Id is still 0.
        /// </summary>
        public bool Equals(MovimientoCuentaProveedor other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        /// <summary>
        /// Hashes the same single field that Equals compares, so movements that are equal land in
        /// the same hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Busca un MovimientoCuentaProveedor por Id
        /// </summary>
        /// <param name="id">Id del MovimientoCuentaProveedor</param>
        /// <returns>MovimientoCuentaProveedor</returns>
        public static MovimientoCuentaProveedor Get(int id)
        {
            return EntityBase.EntityServices.GetMovimientoCuentaProveedor(id);
        }
        public void Insert()
        {
            // The service's return value becomes the Id, so this object carries its stored
            // identity after insertion.
            Id = EntityBase.EntityServices.InsertMovimientoCuentaProveedor(this, null);
        }
        public void Update()
        {
            EntityBase.EntityServices.UpdateMovimientoCuentaProveedor(this, null);
        }
        public void Delete()
        {
            EntityBase.EntityServices.DeleteMovimientoCuentaProveedor(this, null);
        }

        public static List<MovimientoCuentaProveedor> GetEstadoCuentaProveedor(long idProveedor, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta)
        {
            return EntityBase.EntityServices.GetEstadoCuentaProveedor(idProveedor, idEmpresa, moneda, fechaDesde, fechaHasta);
        }

        /// <summary>
        /// Obtiene los movimientos cuenta proveedor y sus correspondientes movimientos por comprobante (debe contener relacion) para reportar los recibos
        /// </summary>
        /// <param name="tipoReferenciado">Ej. tipo recibo</param>
        /// <param name="idComprobante">Id recibo</param>
        public static List<Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>> GetMovimientosRelacionados(TipoReferencia tipoReferenciado, long idComprobante)
        {
            return EntityBase.EntityServices.GetMovimientosRelacionadosProveedor(tipoReferenciado, idComprobante);
        }

        /// <summary>
        /// Obtiene los movimientos del proveedor que no han sido liquidados aún en su totalidad para una fecha y moneda especifica.
        /// </summary>
        /// <returns> Lista de movimientos </returns>
        public static List<MovimientoCuentaProveedor> GetMovimientosPendientesDePago(long idProveedor, DateTime fecha, string moneda)
        {
            return EntityBase.EntityServices.GetMovimientosPendientesDePagoProveedor(idProveedor, fecha, moneda);
        }

        /// <summary>
        /// Exporta el estado de cuenta del proveedor en el formato requerido.
        /// </summary>
        public static BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato)
        {
            return EntityBase.EntityServices.ExportarEstadoCuentaProveedor(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, formato);
        }

        /// <summary>
        /// Builds the five-column statement table with one row per movement in list order, and
        /// returns through deudaAProveedor the negated final balance; a null list gives an empty
        /// table and a debt of 0.
        /// </summary>
        public static DataTable ObtenerDataTable(List<MovimientoCuentaProveedor> estadoCuenta, DateTime fechaHasta, out decimal deudaAProveedor)
        {
            // Se genera la tabla con el estado de cuenta a reportar

            DataTable tablaEstadoCuenta = new DataTable();

            tablaEstadoCuenta.Columns.Add(new DataColumn("NomCpto", System.Type.GetType("System.String")));
            tablaEstadoCuenta.Columns.Add(new DataColumn("FecCoprobante", System.Type.GetType("System.DateTime")));
            tablaEstadoCuenta.Columns.Add(new DataColumn("Debe", System.Type.GetType("System.Decimal")));
            tablaEstadoCuenta.Columns.Add(new DataColumn("Haber", System.Type.GetType("System.Decimal")));
            tablaEstadoCuenta.Columns.Add(new DataColumn("Saldo", System.Type.GetType("System.Decimal")));

            // Assigned before the null check so the null-list path still reports a debt of 0.
            deudaAProveedor = 0;

            if (estadoCuenta != null)
            {
                // Running balance in which debits add and credits subtract; each row's Saldo holds
                // the value after that row.
                decimal saldoAux = 0;

                foreach (MovimientoCuentaProveedor movimiento in estadoCuenta)
                {
                    DataRow fila = tablaEstadoCuenta.NewRow();

                    string descripcion = movimiento.Descripcion;

                    // Requires Descripcion to be non-null. When it contains DGI. in any case, the
                    // kept text starts 9 characters after that marker and ends 2 characters before
                    // , MONEDA; e.g. marker at 0 and , MONEDA at 20 gives Substring(9, 9),
                    // characters 9 to 17. If , MONEDA is missing or too close, the length is
                    // negative and Substring throws.
                    if (descripcion.ToUpper().Contains("DGI."))
                        descripcion = descripcion.Substring(descripcion.ToUpper().IndexOf("DGI.") + 9, descripcion.ToUpper().IndexOf(", MONEDA") - descripcion.ToUpper().IndexOf("DGI.") - 11);

                    // Only the first matching marker is appended, checked in this order, so a
                    // movement with a due date never shows the RECHAZADO marker even if it is
                    // commercially rejected.
                    if (movimiento.Anulado.HasValue && movimiento.Anulado.Value)
                        descripcion += " ** Anulado **";
                    else if (movimiento.Observado.HasValue && movimiento.Observado.Value)
                        descripcion += " ** Observado **";
                    else if (movimiento.FechaVencimiento.HasValue)
                        descripcion += " ** Vence: " + movimiento.FechaVencimiento.Value.ToString("dd/MM/yyyy") + "**";
                    else if (movimiento.RechazoComercial.HasValue && movimiento.RechazoComercial.Value)
                        descripcion += " ** RECHAZADO **";

                    fila[0] = descripcion;
                    fila[1] = movimiento.Fecha;

                    // Annulled, observed or commercially rejected movements get an empty Debe cell
                    // and leave the balance untouched; a null flag counts as false.
                    if (movimiento.MontoDebe.HasValue && ((movimiento.Anulado == null || movimiento.Anulado == false) && (movimiento.Observado == null || movimiento.Observado == false) && (movimiento.RechazoComercial == null || movimiento.RechazoComercial == false)))
                    {
                        fila[2] = movimiento.MontoDebe.Value;
                        saldoAux += movimiento.MontoDebe.Value;
                    }
                    else
                    {
                        fila[2] = DBNull.Value;
                    }

                    // Same exclusion for credits; e.g. a debit of 100 followed by a credit of 250
                    // gives Saldo 100, then -150.
                    if (movimiento.MontoHaber.HasValue && ((movimiento.Anulado == null || movimiento.Anulado == false) && (movimiento.Observado == null || movimiento.Observado == false) && (movimiento.RechazoComercial == null || movimiento.RechazoComercial == false)))
                    {
                        fila[3] = movimiento.MontoHaber.Value;
                        saldoAux -= movimiento.MontoHaber.Value;
                    }
                    else
                    {
                        fila[3] = DBNull.Value;
                    }

                    fila[4] = saldoAux;

                    tablaEstadoCuenta.Rows.Add(fila);
                }

                // Negated so that a balance where credits outweigh debits reads as a positive
                // debt; the -150 example yields 150.
                deudaAProveedor = -saldoAux;
            }

            return tablaEstadoCuenta;
        }
    }
}
