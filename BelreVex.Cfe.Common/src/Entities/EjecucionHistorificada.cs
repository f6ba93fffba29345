/*
 * Stores one run's history entry (start time, record count, and duration and periods as text) and
 * saves itself through a static service call.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;


    [DataContract]
    public class EjecucionHistorificada : EntityBase
    {
		
    	[DataMember]
    	public long Id { get; set; }
		
    	[DataMember]
    	public System.DateTime FechaInicioEjecucion { get; set; }
		
    	[DataMember]
    	public int CantidadRegistros { get; set; }
		
    	[DataMember]
    	public string DuracionTotal { get; set; }
		
    	[DataMember]
    	public string PeriodosHistorificados { get; set; }

        /// <summary>
        /// Passes this instance to EntityServices as-is, with no validation or field defaults
        /// applied here.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertEjecucionHistorificada(this);
        }
    }

}
