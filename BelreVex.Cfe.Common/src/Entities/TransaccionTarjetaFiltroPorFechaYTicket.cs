/*
 * Holds serializable criteria for the TransaccionTarjeta lookup: an IdEmpresa, a FechaDesde to
 * FechaHasta range, identifying strings and an int Ticket. It does not derive from EntityBase.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public class TransaccionTarjetaFiltroPorFechaYTicket
    {
        [System.Runtime.Serialization.DataMember()]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Nothing here checks that FechaDesde falls at or before FechaHasta.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public DateTime FechaDesde { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public DateTime FechaHasta { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string NumeroTerminal { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string CodigoComercio { get; set; }

        /// <summary>
        /// Ticket is a non-nullable int, so an unset value arrives as 0 rather than as absent.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public int Ticket { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string IdAdquirente { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string CodigoEmisor { get; set; }
    }
}
