/*
 * Builds the table adapter's SqlDataAdapter on first use: the SQL text of its insert and update
 * commands is generated from two parameter-name arrays, and each command gets one parameter per
 * name, in array order. The insert writes every listed column, and the update writes the same
 * columns, guards the row with an optimistic-concurrency WHERE over its original values, then
 * reselects it by Id.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Cylarix.LibUcfe.UcfeClienteDataSetTableAdapters
{
    /// <summary>
    /// The adapter's commands on the client database table dbo.TransaccionTarjeta. The parameters
    /// stand in the order the Insert and Update methods fill them; Update changes the row only when
    /// it still holds the original values (IsNull_ flags mark the originals that were null).
    /// </summary>
    public partial class TransaccionTarjetaTableAdapter
    {
        /// <summary>
        /// Each name is at once a column and a parameter, so it must match the table's column name
        /// exactly; the order fixes both the column list and the parameter indexes. Id is not among
        /// the 44 names, so the insert never writes it.
        /// </summary>
        private static readonly string[] InsertParameters =
        {
            "IdPos", "IdTransaccion", "Estado", "Operacion", "NumeroTerminal", "CodigoComercio", "Importe",
            "ImportePropinaOAdelanto", "ImporteDevolucionImpuestos", "Moneda", "MesesDiferidos", "Cuotas",
            "Plan", "Documento", "NumeroDeFactura", "DevolucionDeImpuesto", "Ticket", "Lote",
            "DatosAdicionales", "CodigoAutorizacion", "CodigoRespuesta", "IdAdquirente", "CodigoEmisor",
            "NumeroDeTarjeta", "FechaVencimiento", "TipoIngresoTarjeta", "FechaHoraTransaccion",
            "TicketOriginal", "FechaOriginal", "EmvApplicationName", "EmvApplicationIdentifier",
            "TipoDeCuenta", "Cuenta", "NombreTarjetahabiente", "ImporteFactura", "ImporteGravadoTransaccion",
            "TipoOrigenTarjeta", "FechaHoraCierreLote", "ContadorErroresTransferencia", "ErrorTransferencia",
            "EstadoAnterior", "FechaHoraAlta", "FechaHoraTransferencia", "UuidCfe"
        };

        /// <summary>
        /// Opens with the same 44 names in the same order as InsertParameters, for the SET list,
        /// then Original_Id, then the originals the WHERE compares, and ends with Id for the
        /// reselect. IdPos, IdTransaccion, Estado, Operacion and FechaHoraAlta have no IsNull_
        /// flag, so they are compared by plain equality, and ErrorTransferencia has no Original_
        /// entry at all, so a change to it is never checked.
        /// </summary>
        private static readonly string[] UpdateParameters =
        {
            "IdPos", "IdTransaccion", "Estado", "Operacion", "NumeroTerminal", "CodigoComercio", "Importe",
            "ImportePropinaOAdelanto", "ImporteDevolucionImpuestos", "Moneda", "MesesDiferidos", "Cuotas",
            "Plan", "Documento", "NumeroDeFactura", "DevolucionDeImpuesto", "Ticket", "Lote",
            "DatosAdicionales", "CodigoAutorizacion", "CodigoRespuesta", "IdAdquirente", "CodigoEmisor",
            "NumeroDeTarjeta", "FechaVencimiento", "TipoIngresoTarjeta", "FechaHoraTransaccion",
            "TicketOriginal", "FechaOriginal", "EmvApplicationName", "EmvApplicationIdentifier",
            "TipoDeCuenta", "Cuenta", "NombreTarjetahabiente", "ImporteFactura", "ImporteGravadoTransaccion",
            "TipoOrigenTarjeta", "FechaHoraCierreLote", "ContadorErroresTransferencia", "ErrorTransferencia",
            "EstadoAnterior", "FechaHoraAlta", "FechaHoraTransferencia", "UuidCfe", "Original_Id",
            "Original_IdPos", "Original_IdTransaccion", "Original_Estado", "Original_Operacion",
            "IsNull_NumeroTerminal", "Original_NumeroTerminal", "IsNull_CodigoComercio",
            "Original_CodigoComercio", "IsNull_Importe", "Original_Importe",
            "IsNull_ImportePropinaOAdelanto", "Original_ImportePropinaOAdelanto",
            "IsNull_ImporteDevolucionImpuestos", "Original_ImporteDevolucionImpuestos", "IsNull_Moneda",
            "Original_Moneda", "IsNull_MesesDiferidos", "Original_MesesDiferidos", "IsNull_Cuotas",
            "Original_Cuotas", "IsNull_Plan", "Original_Plan", "IsNull_Documento", "Original_Documento",
            "IsNull_NumeroDeFactura", "Original_NumeroDeFactura", "IsNull_DevolucionDeImpuesto",
            "Original_DevolucionDeImpuesto", "IsNull_Ticket", "Original_Ticket", "IsNull_Lote",
            "Original_Lote", "IsNull_DatosAdicionales", "Original_DatosAdicionales",
            "IsNull_CodigoAutorizacion", "Original_CodigoAutorizacion", "IsNull_CodigoRespuesta",
            "Original_CodigoRespuesta", "IsNull_IdAdquirente", "Original_IdAdquirente",
            "IsNull_CodigoEmisor", "Original_CodigoEmisor", "IsNull_NumeroDeTarjeta",
            "Original_NumeroDeTarjeta", "IsNull_FechaVencimiento", "Original_FechaVencimiento",
            "IsNull_TipoIngresoTarjeta", "Original_TipoIngresoTarjeta", "IsNull_FechaHoraTransaccion",
            "Original_FechaHoraTransaccion", "IsNull_TicketOriginal", "Original_TicketOriginal",
            "IsNull_FechaOriginal", "Original_FechaOriginal", "IsNull_EmvApplicationName",
            "Original_EmvApplicationName", "IsNull_EmvApplicationIdentifier",
            "Original_EmvApplicationIdentifier", "IsNull_TipoDeCuenta", "Original_TipoDeCuenta",
            "IsNull_Cuenta", "Original_Cuenta", "IsNull_NombreTarjetahabiente",
            "Original_NombreTarjetahabiente", "IsNull_ImporteFactura", "Original_ImporteFactura",
            "IsNull_ImporteGravadoTransaccion", "Original_ImporteGravadoTransaccion",
            "IsNull_TipoOrigenTarjeta", "Original_TipoOrigenTarjeta", "IsNull_FechaHoraCierreLote",
            "Original_FechaHoraCierreLote", "IsNull_ContadorErroresTransferencia",
            "Original_ContadorErroresTransferencia", "IsNull_EstadoAnterior", "Original_EstadoAnterior",
            "Original_FechaHoraAlta", "IsNull_FechaHoraTransferencia", "Original_FechaHoraTransferencia",
            "IsNull_UuidCfe", "Original_UuidCfe", "Id"
        };

        private SqlDataAdapter _adapter;

        /// <summary>
        /// Only creates the connection; nothing is opened or built until Adapter is first read.
        /// </summary>
        public TransaccionTarjetaTableAdapter(string connectionString)
        {
            Connection = new SqlConnection(connectionString);
        }

        public SqlConnection Connection { get; set; }

        /// <summary>
        /// Builds the commands on the first read only; later reads return the same adapter, whose
        /// commands keep whichever Connection was set at that moment.
        /// </summary>
        protected internal SqlDataAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                    InitAdapter();
                return _adapter;
            }
        }

        /// <summary>
        /// Parameters are added in array order with no value, so index i of the command is name i
        /// of the array and each value must be assigned before the command runs.
        /// </summary>
        private static SqlCommand NewCommand(string sql, SqlConnection connection, string[] parameters)
        {
            var command = new SqlCommand(sql, connection);
            foreach (string name in parameters)
                command.Parameters.Add(new SqlParameter("@" + name, null));
            return command;
        }

        private void InitAdapter()
        {
            string[] columns = InsertParameters;
            // With the first two names this gives INSERT INTO [dbo].[TransaccionTarjeta] ([IdPos],
            // [IdTransaccion], ...) VALUES (@IdPos, @IdTransaccion, ...).
            string insert = "INSERT INTO [dbo].[TransaccionTarjeta] (" + string.Join(", ", columns.Select(c => "[" + c + "]"))
                + ") VALUES (" + string.Join(", ", columns.Select(c => "@" + c)) + ")";
            // Original_Id starts the clause and each other original adds a test: Cuotas, having
            // IsNull_Cuotas, adds AND ((@IsNull_Cuotas = 1 AND [Cuotas] IS NULL) OR ([Cuotas] =
            // @Original_Cuotas)), while Estado adds AND ([Estado] = @Original_Estado), which a
            // NULL column cannot pass.
            string where = "[Id] = @Original_Id" + string.Concat(UpdateParameters
                .Where(p => p.StartsWith("Original_") && p != "Original_Id")
                .Select(p => p.Substring("Original_".Length))
                .Select(c => UpdateParameters.Contains("IsNull_" + c)
                    ? " AND ((@IsNull_" + c + " = 1 AND [" + c + "] IS NULL) OR ([" + c + "] = @Original_" + c + "))"
                    : " AND ([" + c + "] = @Original_" + c + ")"));
            // The SET list comes from InsertParameters, so it uses the first 44 update parameters;
            // the trailing SELECT lets the adapter refresh the DataRow with what the database now
            // holds. When the WHERE matches no row the UPDATE affects none, which the adapter
            // reports as a concurrency violation.
            string update = "UPDATE [dbo].[TransaccionTarjeta] SET " + string.Join(", ", columns.Select(c => "[" + c + "] = @" + c))
                + " WHERE " + where + "; SELECT * FROM [dbo].[TransaccionTarjeta] WHERE [Id] = @Id";
            _adapter = new SqlDataAdapter
            {
                InsertCommand = NewCommand(insert, Connection, InsertParameters),
                UpdateCommand = NewCommand(update, Connection, UpdateParameters)
            };
        }
    }
}
