/*
 * Defines serializable data-contract entities for indicators, per-company pending counters, client
 * credit limits, tip lists and company code mappings, all deriving from EntityBase. The static
 * methods on Indicador and MapeoCodigoCasaDgi hold no state: each passes its arguments to the
 * matching EntityServices call and returns that result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class Indicador : EntityBase
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Categoria { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public string Descripcion { get; set; }
        [DataMember]
        public string Xml { get; set; }
        [DataMember]
        public string Imagen { get; set; }
        [DataMember]
        public int Orden { get; set; }
        [DataMember]
        public EntidadIndicador Tipo { get; set; }


        /// <summary>
        /// Two instances with the same Id compare equal even when Nombre, Xml or any other field
        /// differs; a null argument yields false, and the same reference returns true without
        /// comparing Ids.
        /// </summary>
        public bool Equals(Indicador other)
        {
            if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
            return other.Id == Id;
        }

        /// <summary>
        /// Hashing only Id puts instances with the same Id in the same bucket, matching Equals;
        /// changing Id after adding an instance to a hash-based collection would strand that entry.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Passes getXml unchanged to EntityServices.GetAllIndicadores.
        /// </summary>
        public static List<Indicador> GetAll(bool getXml)
        {
            return EntityServices.GetAllIndicadores(getXml);
        }

        public static Indicador GetById(int id)
        {
            return EntityServices.GetIndicadorById(id);
        }

        /// <summary>
        /// The result carries four counters for the given company and indicator type.
        /// </summary>
        public static IndicadorPorActualizar GetPorActualizar(int idEmpresa, EntidadIndicador tipo)
        {
            return EntityServices.GetIndicadoresPorActualizar(idEmpresa, tipo);
        }

        public static void ActualizarDatos(int idEmpresa, EntidadIndicador tipo, int cantidad)
        {
            EntityServices.ActualizarDatosIndicadores(idEmpresa, tipo, cantidad);
        }

    }

    [DataContract]
    public class IndicadorPorActualizar : EntityBase
    {
        [DataMember]
        public int CfeEmitidos { get; set; }
        [DataMember]
        public int CfeRecibidos { get; set; }
        [DataMember]
        public int CfneEmitidos { get; set; }
        [DataMember]
        public int CfneRecibidos { get; set; }
    }

    [DataContract]
    public class LimiteCreditoCliente : EntityBase
    {
        [DataMember]
        public long IdCliente { get; set; }
        [DataMember]
        public string Moneda { get; set; }
        [DataMember]
        public decimal Monto { get; set; }
        [DataMember]
        public bool Bloquear { get; set; }
    }

    [DataContract]
    public class ListaConsejos : EntityBase
    {
        [DataMember]
        public Consejo PrimerConsejo { get; set; }

        [DataMember]
        public bool HayConsejosNuevos { get; set; }

        [DataMember]
        public string LosOtrosConsejos { get; set; }

        [DataMember]
        public DateTime? NoMostrarConsejos { get; set; }
    }

    [DataContract]
    public class MapeoCodigoCasaDgi : EntityBase
    {
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public int CodigoOriginal { get; set; }
        [DataMember]
        public int CodigoNuevo { get; set; }
        [DataMember]
        public DateTime? FechaDesde { get; set; }
        [DataMember]
        public DateTime? FechaHasta { get; set; }
        /// <summary>
        /// Without DataMember, data-contract serialization skips this flag, so a deserialized
        /// instance has it at its default of false; being internal, it can only be set from this
        /// assembly.
        /// </summary>
        internal bool Aplicado { get; set; }

        public static List<MapeoCodigoCasaDgi> GetByIdEmpresa(int idEmpresa)
        {
            return EntityServices.GetMapeoCodigoCasaDgiByIdEmpresa(idEmpresa);
        }

        public static void Insert(List<MapeoCodigoCasaDgi> mapeos)
        {
            EntityServices.InsertMapeoCodigoCasaDgi(mapeos);
        }

        /// <summary>
        /// Unlike Insert, this also passes idEmpresa apart from the list.
        /// </summary>
        public static void Update(List<MapeoCodigoCasaDgi> mapeos, int idEmpresa)
        {
            EntityServices.UpdateMapeoCodigoCasaDgi(mapeos, idEmpresa);
        }
    }
}
