using System;
using System.Collections.Generic;
using System.Data.SqlClient;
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
        /// Reads ConnectionString with the SQL Server connection-string parser, so a value that
        /// CargarConnectionString quoted (one holding ';', '=' or a space) comes back as it was.
        /// An ill-formed string throws ArgumentException.
        /// </summary>
        public void CargarPropiedades()
        { 
            var connConfig = new SqlConnectionStringBuilder(ConnectionString);
            Server = connConfig.DataSource;
            BaseDeDatos = connConfig.InitialCatalog;
            if (connConfig.ShouldSerialize("Integrated Security"))
            {
                AutenticacionDeWindows = connConfig.IntegratedSecurity;
            }
            else
            {
                // User and password are read only when both are present and non-empty; otherwise
                // the previous values are kept.
                if (connConfig.UserID != "" && connConfig.Password != "")
                {
                    Usuario = connConfig.UserID;
                    Password = connConfig.Password;
                }
            }
        }

        /// <summary>
        /// Builds the string with the SQL Server connection-string builder, which quotes a value
        /// holding ';', '=' or a space, so CargarPropiedades reads each value back whole. Example:
        /// Server "srv", BaseDeDatos "db", Windows auth gives "Data Source=srv;Initial
        /// Catalog=db;Integrated Security=True".
        /// </summary>
        public void CargarConnectionString()
        { 
            // A missing value is written empty, as before; the builder throws on null.
            var builder = new SqlConnectionStringBuilder { DataSource = Server ?? "", InitialCatalog = BaseDeDatos ?? "" };
            if (AutenticacionDeWindows)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = Usuario ?? "";
                builder.Password = Password ?? "";
            }
            ConnectionString = builder.ConnectionString;
        }


        public static bool CanConnect(string connStr)
        {
            return EntityServices.CanConnect(connStr);
        }
    }
}
