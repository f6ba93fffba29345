/*
 * Groups five serialized lists of test records (ArticuloPruebas, RutPruebas, CiPruebas,
 * ReceptorExtPruebas, RetencionPruebas) into one data contract; nothing initializes them, so each
 * stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Homologacion
{
    [DataContract]
    public class ListasPruebas
    {
        [DataMember]
        public List<ArticuloPruebas> Articulos { get; set; }
        [DataMember]
        public List<RutPruebas> Ruts { get; set; }
        [DataMember]
        public List<CiPruebas> Cedulas { get; set; }
        [DataMember]
        public List<ReceptorExtPruebas> ReceptoresExt { get; set; }
        [DataMember]
        public List<RetencionPruebas> Retenciones { get; set; }
    }
}
