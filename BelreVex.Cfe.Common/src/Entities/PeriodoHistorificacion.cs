using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class PeriodoHistorificacion : EntityBase
    {
        [DataMember]
        public int Id { get; set; }


        [DataMember]
        public DateTime FechaDesde { get; set; }


        [DataMember]
        public DateTime FechaHasta { get; set; }


        [DataMember]
        public string ConnectionString { get; set; }


        [DataMember]
        public string Server { get; set; }


        [DataMember]
        public string BaseDeDatos { get; set; }


        [DataMember]
        public bool AutenticacionDeWindows { get; set; }


        [DataMember]
        public string Usuario { get; set; }


        [DataMember]
        public string Password { get; set; }
     

        [DataMember]
        public string ProximoAHistorificar { get; set; }


        public static List<PeriodoHistorificacion> GetAll(bool cargarDatosAdicionales = false)
        {
            return EntityServices.GetAllPeriodoHistorificacion(cargarDatosAdicionales);
        }


        public static PeriodoHistorificacion Get(int id, bool cargarDatosAdicionales = false)
        {
            return EntityServices.GetPeriodoHistorificacion(id, cargarDatosAdicionales);
        }

       
        public void Insert()
        {
            // The stored Id is the one returned by the insert, replacing any value set before.
            Id = EntityServices.InsertPeriodoHistorificacion(this);
        }


        public void Update()
        {
            EntityServices.UpdatePeriodoHistorificacion(this);
        }


        public void Delete()
        {
            EntityServices.DeletePeriodoHistorificacion(this.Id);
        }

        /// <summary>
        /// Splits ConnectionString by position, so it expects the order Data Source, Initial
        /// Catalog, then either Integrated Security or User Id and Password. Fewer than three
        /// segments throws IndexOutOfRangeException.
        /// </summary>
        public void CargarPropiedades()
        { 
            var connConfig = ConnectionString.Split(new char[] { ';' });
            // Takes only the text after the first '=', so a value that itself contains '=' is cut
            // short.
            Server = connConfig[0].Split(new char[] { '=' })[1];
            BaseDeDatos = connConfig[1].Split(new char[] { '=' })[1];
            if (connConfig[2].Contains("Integrated Security"))
            {
                // Compared case-sensitively: "true" sets false.
                AutenticacionDeWindows = connConfig[2].Split(new char[] { '=' })[1] == "True";
            }
            else
            {
                // User and password are read only when both segments exist and are non-empty;
                // otherwise the previous values are kept.
                if (connConfig.Length > 3 && connConfig[2] != "" && connConfig[3] != "")
                {
                    Usuario = connConfig[2].Split(new char[] { '=' }, 2)[1];
                    Password = connConfig[3].Split(new char[] { '=' }, 2)[1];
                }
            }
        }

        /// <summary>
        /// Builds the string in the exact segment order CargarPropiedades expects, so the two stay
        /// round-trippable. Example: Server "srv", BaseDeDatos "db", Windows auth gives "Data
        /// Source=srv;Initial Catalog=db;Integrated Security=True".
        /// </summary>
        public void CargarConnectionString()
        { 
            if (AutenticacionDeWindows)
            {
                ConnectionString = "Data Source=" + Server + ";Initial Catalog=" + BaseDeDatos + ";Integrated Security=True";
            }
            else
            {
                // A ';' in Usuario or Password adds a segment and shifts the parsing done by
                // CargarPropiedades.
                ConnectionString = "Data Source=" + Server + ";Initial Catalog=" + BaseDeDatos + ";User Id=" + Usuario + ";Password=" + Password;
            }
        }


        public static bool CanConnect(string connStr)
        {
            return EntityServices.CanConnect(connStr);
        }
    }
}
