namespace Cylarix.LibUcfe.UcfeClienteDataSetTableAdapters {
    public partial class TransaccionTarjetaTableAdapter : global::System.ComponentModel.Component {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(
                    int IdPos, 
                    string IdTransaccion, 
                    int Estado, 
                    string Operacion, 
                    string NumeroTerminal, 
                    string CodigoComercio, 
                    System.Nullable<decimal> Importe, 
                    System.Nullable<decimal> ImportePropinaOAdelanto, 
                    System.Nullable<decimal> ImporteDevolucionImpuestos, 
                    string Moneda, 
                    System.Nullable<int> MesesDiferidos, 
                    System.Nullable<int> Cuotas, 
                    string Plan, 
                    string Documento, 
                    System.Nullable<int> NumeroDeFactura, 
                    string DevolucionDeImpuesto, 
                    System.Nullable<int> Ticket, 
                    System.Nullable<int> Lote, 
                    string DatosAdicionales, 
                    string CodigoAutorizacion, 
                    string CodigoRespuesta, 
                    string IdAdquirente, 
                    string CodigoEmisor, 
                    string NumeroDeTarjeta, 
                    string FechaVencimiento, 
                    string TipoIngresoTarjeta, 
                    System.Nullable<System.DateTime> FechaHoraTransaccion, 
                    System.Nullable<int> TicketOriginal, 
                    System.Nullable<System.DateTime> FechaOriginal, 
                    string EmvApplicationName, 
                    string EmvApplicationIdentifier, 
                    string TipoDeCuenta, 
                    string Cuenta, 
                    string NombreTarjetahabiente, 
                    System.Nullable<decimal> ImporteFactura, 
                    System.Nullable<decimal> ImporteGravadoTransaccion, 
                    string TipoOrigenTarjeta, 
                    System.Nullable<System.DateTime> FechaHoraCierreLote, 
                    System.Nullable<int> ContadorErroresTransferencia, 
                    string ErrorTransferencia, 
                    System.Nullable<int> EstadoAnterior, 
                    System.DateTime FechaHoraAlta, 
                    System.Nullable<System.DateTime> FechaHoraTransferencia, 
                    string UuidCfe) {
            this.Adapter.InsertCommand.Parameters[0].Value = ((int)(IdPos));
            if ((IdTransaccion == null)) {
                throw new global::System.ArgumentNullException("IdTransaccion");
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = ((string)(IdTransaccion));
            }
            this.Adapter.InsertCommand.Parameters[2].Value = ((int)(Estado));
            if ((Operacion == null)) {
                throw new global::System.ArgumentNullException("Operacion");
            }
            else {
                this.Adapter.InsertCommand.Parameters[3].Value = ((string)(Operacion));
            }
            if ((NumeroTerminal == null)) {
                this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = ((string)(NumeroTerminal));
            }
            if ((CodigoComercio == null)) {
                this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[5].Value = ((string)(CodigoComercio));
            }
            if ((Importe.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[6].Value = ((decimal)(Importe.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((ImportePropinaOAdelanto.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[7].Value = ((decimal)(ImportePropinaOAdelanto.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ImporteDevolucionImpuestos.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[8].Value = ((decimal)(ImporteDevolucionImpuestos.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((Moneda == null)) {
                this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = ((string)(Moneda));
            }
            if ((MesesDiferidos.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[10].Value = ((int)(MesesDiferidos.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((Cuotas.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[11].Value = ((int)(Cuotas.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((Plan == null)) {
                this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[12].Value = ((string)(Plan));
            }
            if ((Documento == null)) {
                this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[13].Value = ((string)(Documento));
            }
            if ((NumeroDeFactura.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[14].Value = ((int)(NumeroDeFactura.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((DevolucionDeImpuesto == null)) {
                this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = ((string)(DevolucionDeImpuesto));
            }
            if ((Ticket.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[16].Value = ((int)(Ticket.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((Lote.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[17].Value = ((int)(Lote.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((DatosAdicionales == null)) {
                this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = ((string)(DatosAdicionales));
            }
            if ((CodigoAutorizacion == null)) {
                this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[19].Value = ((string)(CodigoAutorizacion));
            }
            if ((CodigoRespuesta == null)) {
                this.Adapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[20].Value = ((string)(CodigoRespuesta));
            }
            if ((IdAdquirente == null)) {
                this.Adapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[21].Value = ((string)(IdAdquirente));
            }
            if ((CodigoEmisor == null)) {
                this.Adapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[22].Value = ((string)(CodigoEmisor));
            }
            if ((NumeroDeTarjeta == null)) {
                this.Adapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[23].Value = ((string)(NumeroDeTarjeta));
            }
            if ((FechaVencimiento == null)) {
                this.Adapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[24].Value = ((string)(FechaVencimiento));
            }
            if ((TipoIngresoTarjeta == null)) {
                this.Adapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[25].Value = ((string)(TipoIngresoTarjeta));
            }
            if ((FechaHoraTransaccion.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[26].Value = ((System.DateTime)(FechaHoraTransaccion.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((TicketOriginal.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[27].Value = ((int)(TicketOriginal.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((FechaOriginal.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[28].Value = ((System.DateTime)(FechaOriginal.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((EmvApplicationName == null)) {
                this.Adapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[29].Value = ((string)(EmvApplicationName));
            }
            if ((EmvApplicationIdentifier == null)) {
                this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[30].Value = ((string)(EmvApplicationIdentifier));
            }
            if ((TipoDeCuenta == null)) {
                this.Adapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[31].Value = ((string)(TipoDeCuenta));
            }
            if ((Cuenta == null)) {
                this.Adapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[32].Value = ((string)(Cuenta));
            }
            if ((NombreTarjetahabiente == null)) {
                this.Adapter.InsertCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[33].Value = ((string)(NombreTarjetahabiente));
            }
            if ((ImporteFactura.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[34].Value = ((decimal)(ImporteFactura.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((ImporteGravadoTransaccion.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[35].Value = ((decimal)(ImporteGravadoTransaccion.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((TipoOrigenTarjeta == null)) {
                this.Adapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[36].Value = ((string)(TipoOrigenTarjeta));
            }
            if ((FechaHoraCierreLote.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[37].Value = ((System.DateTime)(FechaHoraCierreLote.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((ContadorErroresTransferencia.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[38].Value = ((int)(ContadorErroresTransferencia.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((ErrorTransferencia == null)) {
                this.Adapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[39].Value = ((string)(ErrorTransferencia));
            }
            if ((EstadoAnterior.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[40].Value = ((int)(EstadoAnterior.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            this.Adapter.InsertCommand.Parameters[41].Value = ((System.DateTime)(FechaHoraAlta));
            if ((FechaHoraTransferencia.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[42].Value = ((System.DateTime)(FechaHoraTransferencia.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((UuidCfe == null)) {
                this.Adapter.InsertCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[43].Value = ((string)(UuidCfe));
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
#pragma warning restore 1591
