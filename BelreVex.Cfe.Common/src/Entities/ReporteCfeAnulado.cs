/*
 * Represents a received file of voided CFEs, including its receptor and emitter identifiers,
 * document count and XML. It uses [Serializable] rather than data contract attributes. Identity is
 * by Id. A static helper checks incoming file names and extracts the RUT and communication id from
 * them.
 */
using System;
using System.Runtime.Serialization;  //[DataContract]

namespace BelreVex.Cfe.Common.Entities
{
    [Serializable]
    public class ReporteCfeAnulado : EntityBase
    {
		public ReporteCfeAnulado()
		{

		}

		public ReporteCfeAnulado(long id)
		{
			Id = id;
		}

        public long Id { get; set; }

        public string ModoDeRecepcion { get; set; }

        public int IdEmpresa { get; set; }

        public string RutReceptor { get; set; }

        public string RucEmisor { get; set; }

        public long IdComunicacion { get; set; } //Lo extraigo del nombre archivo

        public int CantidadComprobantes { get; set; }

        public DateTime FechaHoraAlta { get; set; }

        public string Xml { get; set; }

        public DateTime Tmst { get; set; }

		public bool Equals(ReporteCfeAnulado other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return other.Id == Id;
        }

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

        /// <summary>
        /// Accepts names of the form crr_{rut}_{id}.xml. The crr prefix and .xml extension are
        /// case-insensitive, and there must be exactly two underscores and at least 23 characters.
        /// For example, crr_123456789012_4567.xml yields rut 123456789012 and idComunicacion 4567.
        /// Because &amp;&amp; short-circuits, the ref values change only once the earlier checks
        /// pass. A failed parse sets that value to 0, and a later failure still leaves an earlier
        /// parsed rut in place.
        /// </summary>
        public static bool EsUnNombreDeArchivoValido(string name, ref long rut, ref long idComunicacion)
        {          
            if (string.IsNullOrEmpty(name)) return false;

            var splitted = name.Split('_');

            if (name.Length >= 23
                && splitted.Length == 3
                && splitted[0].ToLower() == "crr"
                && name.Substring(name.Length - 4).ToLower() == ".xml"
                && Int64.TryParse(splitted[1], out rut)
                && Int64.TryParse(splitted[2].Substring(0, splitted[2].Length - 4), out idComunicacion))
            {
                return true;
            }
            return false;
        }

    }
}
