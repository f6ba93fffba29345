/*
 * Client-account movements (debit or credit amounts in a currency, with dates and annulled or
 * corrected flags) and MovimientoPorComprobante, which pairs a referencing id and type with a
 * document id, type and amount. Most members forward to EntityServices. ObtenerDataTable is the
 * only logic computed here: it turns a movement list into a five-column statement table with a
 * running balance and hands back the final balance through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;
using System.Data;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class MovimientoCuentaCliente : EntityBase
    {
        public MovimientoCuentaCliente() { }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public Int64 IdCliente { get; set; }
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
        public bool? NoImputaDeuda { get; set; }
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
        public List<String> MovimientosRelacionados { get; set; }
        /// <summary>Series and number of the document behind the movement (007 CFEEmitidosController compares a reference's with a payment's).</summary>
        [DataMember]
        public string NroSerie { get; set; }
        [DataMember]
        public long? NroOrden { get; set; }

        /// <summary>
        /// Identity rests on Id alone, matching GetHashCode.
        /// </summary>
        public bool Equals(MovimientoCuentaCliente other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #region CRUD

        public static MovimientoCuentaCliente Get(int id)
        {
            return EntityServices.GetMovimientoCuentaCliente(id);
        }

        /// <summary>
        /// Id takes the value InsertMovimientoCuentaCliente returns. These three instance methods
        /// pass null as the second EntityServices argument.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertMovimientoCuentaCliente(this, null);
        }

        public void Update()
        {
            EntityServices.UpdateMovimientoCuentaCliente(this, null);
        }

        public void Delete()
        {
            EntityServices.DeleteMovimientoCuentaCliente(this, null);
        }

        #endregion

        #region Modulo Cta Cliente
        public static List<MovimientoCuentaCliente> GetEstadoCuentaCliente(Int64 idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta)
        {
            return EntityServices.GetEstadoCuentaCliente(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta);
        }
        public static List<MovimientoCuentaCliente> GetMovimientosPendientesDePago(Int64 idCliente, DateTime fecha, string moneda)
        {
            return EntityServices.GetMovimientosPendientesDePago(idCliente, fecha, moneda);
        }
        public static List<Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>> GetMovimientosRelacionados(TipoReferencia tipoReferenciado, Int64 idComprobante)
        {
            return EntityServices.GetMovimientosRelacionados(tipoReferenciado, idComprobante);
        }
        public static ResultadoExportacion ExportarEstadoCuenta(Int64 idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato)
        {
            return EntityServices.ExportarEstadoCuenta(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, formato);
        }
        /// <summary>
        /// Rows are written in list order, and the Saldo column accumulates in that order. A null
        /// list yields the columns with no rows and saldo 0.
        /// </summary>
        public static DataTable ObtenerDataTable(List<MovimientoCuentaCliente> estadoCuenta, DateTime fechaHasta, out decimal saldo)
        {
            DataTable dt = new DataTable();

            //se definen los campos de la grilla
            dt.Columns.Add(new DataColumn("Comprobante", Type.GetType("System.String")));
            // The indexes dr[0] to dr[4] used below follow this Add order: Comprobante, Fecha,
            // Debito, Credito, Saldo.
            dt.Columns.Add(new DataColumn("Fecha", Type.GetType("System.DateTime")));
            dt.Columns.Add(new DataColumn("Debito", Type.GetType("System.Decimal")));
            dt.Columns.Add(new DataColumn("Credito", Type.GetType("System.Decimal")));
            dt.Columns.Add(new DataColumn("Saldo", Type.GetType("System.Decimal")));

            // The out value is set first so that it is assigned even when estadoCuenta is null.
            saldo = 0;

            if (estadoCuenta != null)
            {
                // This is the running balance: MontoDebe adds to it and MontoHaber subtracts from
                // it. For example, a debit of 100 followed by a credit of 30 gives Saldo values of
                // 100 and then 70, and saldo ends at 70.
                decimal sald = 0;

                DataRow dr;
                foreach (var m in estadoCuenta)
                {
                    dr = dt.NewRow();
                    string descripcion = m.Descripcion;

                    // The search is case-insensitive through ToUpper, but the text is cut from the
                    // original string. It keeps what starts 9 characters after ORIGINAL:, which is
                    // that marker's length, and stops 2 characters before CORREGIDO:. This expects
                    // CORREGIDO: to come after ORIGINAL:. For example, "Original: A-12, Corregido:
                    // A-13" gives Substring(9, 16 - 0 - 11), which is " A-12".
                    if (descripcion.ToUpper().Contains("ORIGINAL:"))
                        descripcion = descripcion.Substring(descripcion.ToUpper().IndexOf("ORIGINAL:") + 9, descripcion.ToUpper().IndexOf("CORREGIDO:") - descripcion.ToUpper().IndexOf("ORIGINAL:") - 11);

                    // Only one suffix is added. Annulled takes precedence over corrected, and
                    // corrected takes precedence over the due date.
                    if (m.Anulado ?? false)
                        descripcion = descripcion += " (Anulado)";
                    else if (m.Observado.HasValue && m.Observado.Value)
                        descripcion = descripcion += " (Corregido)";
                    else if (m.FechaVencimiento.HasValue)
                        descripcion = descripcion += " (Fecha de Pago: " + m.FechaVencimiento.Value.ToString("dd/MM/yyyy") + ")";

                    dr[0] = descripcion;
                    dr[1] = m.Fecha;
                    // Annulled or corrected movements still get a row, but both amount cells are
                    // DBNull and they leave the balance unchanged. A null MontoDebe is also shown
                    // blank.
                    if (m.MontoDebe != null && (m.Anulado == null || !m.Anulado.Value) && (m.Observado == null || !m.Observado.Value))
                    {
                        dr[2] = m.MontoDebe.Value;
                        sald += m.MontoDebe.Value;
                    }
                    else
                        dr[2] = DBNull.Value;


                    if (m.MontoHaber != null && (m.Anulado == null || !m.Anulado.Value) && (m.Observado == null || !m.Observado.Value))
                    {
                        dr[3] = m.MontoHaber.Value;
                        sald -= m.MontoHaber.Value;
                    }
                    else
                        dr[3] = DBNull.Value;


                    // This is the balance after this row, including every earlier row that
                    // counted.
                    dr[4] = sald;

                    dt.Rows.Add(dr);
                }

                // The out value equals the Saldo of the last row, or 0 for an empty list.
                saldo = sald;
            }

            return dt;
        }

        /// <summary>
        /// Only forwards to EntityServices; mailTo is passed through as given.
        /// </summary>
        public static void EnvioCorreoEstadoCuenta(Int64 idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, string mailTo)
        {
            EntityServices.EnvioCorreoEstadoCuenta(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, mailTo);
        }
        #endregion

    }

    /// <summary>
    /// Each instance pairs IdReferencia and TipoReferencia with IdComprobante and TipoReferenciado
    /// and carries the amount Monto. GetMovimientosRelacionados returns lists of these alongside
    /// each movement.
    /// </summary>
    [DataContract]
    public class MovimientoPorComprobante : EntityBase
    {
        public MovimientoPorComprobante() { }

        [DataMember]
        public Int64 IdReferencia { get; set; }
        [DataMember]
        public Int64 IdComprobante { get; set; }
        [DataMember]
        public TipoReferencia TipoReferencia { get; set; }
        [DataMember]
        public TipoReferencia TipoReferenciado { get; set; }
        [DataMember]
        public decimal Monto { get; set; }
        /// <summary>
        /// Nullable, unlike Monto, so it can be left unset.
        /// </summary>
        [DataMember]
        public decimal? MontoSaldoAFavor { get; set; }
        /// <summary>The paid document's id under the name 007 CFEEmitidosController reads it by.</summary>
        public Int64 IdCfeEmitido { get { return IdComprobante; } }
    }
}
