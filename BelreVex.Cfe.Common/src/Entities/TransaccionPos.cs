using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Esta clase se utiliza para validar el POS que confeccionó el CFE.
    /// La informacion se obtiene de la trama que devuelve el POS como respuesta en una transaccion.
    /// </summary>
    [DataContract]
    public class TransaccionPos : EntityBase
    {

        #region Atributos

        /// <summary>
        /// This links the response to the issued receipt, and GetTransaccionesPos looks responses
        /// up by it.
        /// </summary>
        [DataMember]
        public long IdCfeEmitido { get; set; }

        /// <summary>
        /// Id de transacción del vendedor, corresponde con el Id que aparece en las conciliaciones.
        /// </summary>
        [DataMember]
        public long TransactionId { get; set; }

        [DataMember]
        public string TransactionString { get; set; }

        [DataMember]
        public string TransactionType { get; set; }

        /// <summary>
        /// Amounts, dates and tax fields are kept as strings, as they come from the terminal's
        /// reply frame, so nothing here parses or validates them.
        /// </summary>
        [DataMember]
        public string TotalAmount { get; set; }

        /// <summary>
        /// Acquirer and Issuer are nullable, so a reply may lack either value.
        /// </summary>
        [DataMember]
        public int? Acquirer { get; set; }

        [DataMember]
        public int? Issuer { get; set; }

        [DataMember]
        public string CardNumber { get; set; }

        [DataMember]
        public string ExpirationDate { get; set; }

        [DataMember]
        public string CardOwnerName { get; set; }

        [DataMember]
        public string CardAccountType { get; set; }

        [DataMember]
        public string Currency { get; set; }

        [DataMember]
        public string Quota { get; set; }

        [DataMember]
        public string PosPlan { get; set; }

        [DataMember]
        public string TaxRefund { get; set; }

        [DataMember]
        public string TaxAmount { get; set; }

        [DataMember]
        public string TransactionDate { get; set; }

        [DataMember]
        public string TransactionHour { get; set; }

        /// <summary>
        /// Ticket del POS
        /// </summary>
        [DataMember]
        public string Ticket { get; set; }

        /// <summary>
        /// Ticket de referencia de la transacción, este campo solo se llena cuando se hacen devoluciones del tipo #02.
        /// </summary>
        [DataMember]
        public string TicketOriginal { get; set; }

        /// <summary>
        /// Número de liquidación del POS.
        /// </summary>
        [DataMember]
        public string Batch { get; set; }

        /// <summary>
        /// Respuesta interna del POS a la transacción que realizaron, este puede incluir los datos de respuesta 
        /// de la transacción a la Red.
        /// </summary>
        [DataMember]
        public string PosResponseCode { get; set; }

        /// <summary>
        /// Código de autorización, este campo es de suma importancia, es el que se utiliza en la primera conciliación. 
        /// Si en la columna CodAutorizacion de la primera conciliación se muestra 
        /// en blanco, no existe la trx en la base de datos, es decir, no hay seguridad de que se haya iniciado 
        /// esta transacción desde el POS.
        /// </summary>
        [DataMember]
        public string AuthorizationCode { get; set; }

        /// <summary>
        /// Numero de POS
        /// </summary>
        [DataMember]
        public string PosID { get; set; }

        /// <summary>
        /// This is nullable, so a stored response may have no terminal type.
        /// </summary>
        [DataMember]
        public TipoPOS? TipoPos { get; set; }


        #endregion

        #region Métodos

        public void Insert()
        {
            // Each call stores this response as its own record. Several records may share one
            // IdCfeEmitido, so calling this again for the same receipt adds a row rather than
            // replacing one.
            EntityServices.InsertTransaccionPos(this);
        }

        /// <summary>
        /// Obtiene todas las transacciones POS de un cfe en especifico
        /// Existen situaciones en las que se generan multiples transacciones de pos para un mismo CFE
        /// (Devoluciones con CFE en Soporte Fisico y sin CFE, precontado etc)
        /// </summary>
        public static List<TransaccionPos> GetTransaccionesPos(long idCfeEmitido)
        {
            // The result can hold more than one response, because refunds and similar cases link
            // several terminal transactions to one receipt.
            return EntityServices.GetTransaccionesPos(idCfeEmitido);
        }

        public static List<TransaccionPos> GetTransaccionesPos(int idEmpresa, CfeTypes tipoCfe, string serie, int numero)
        {
            // This resolves the receipt by company, type, series and number, then uses the same
            // lookup as the id overload. The three false flags are passed as they stand to the
            // receipt query.
            var idCfeEmitido = EntityServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, serie, numero, false, false, false).Id;
            // This may return several responses for one receipt, the same as the id overload.
            return EntityServices.GetTransaccionesPos(idCfeEmitido);
        }

        #endregion

    }
}
