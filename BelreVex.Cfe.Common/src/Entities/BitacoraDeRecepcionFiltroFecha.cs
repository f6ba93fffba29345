/*
 * Holds the criteria for a date-bounded query over reception log entries as a data contract, so
 * each DataMember property is serialized. Both entry-date bounds are non-nullable DateTime values
 * and so always carry a value, while the company, error flag and reception mode may be left null.
 */
using System;
using System.Net.Mail;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
  [DataContractAttribute()]
  public partial class BitacoraDeRecepcionFiltroFecha
  {
    #region Properties

    [DataMemberAttribute()]
    public System.DateTime FechaEntradaDesde { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaEntradaHasta { get; set; }

    [DataMemberAttribute()]
    public Nullable<int> IdEmpresa { get; set; }

    [DataMemberAttribute()]
    public string EmailRemitente { get; set; }

    [DataMemberAttribute()]
    public string Comentario { get; set; }

    [DataMemberAttribute()]
    public string RutRemitente { get; set; }

    [DataMemberAttribute()]
    public Nullable<bool> Errores { get; set; }

    [DataMemberAttribute()]
    public Nullable<ModoDeRecepcionBitacoraRecepcion> ModoDeRecepcion { get; set; }

    #endregion
  }
}
