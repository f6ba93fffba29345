using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Clase que implementa la interfaz IDalServices descrita en el framework.
    /// </summary>
    public partial class SqlServerDalServices : IDalServices
    {        
        #region Tabla PlantillaCorreo

        ///<summary>
        /// Metodo para obtener un grupo de objetos PlantillaCorreo casados con los parametros de  filtro pasados 
        ///por el parametro PlantillaCorreoFilter. */
        ///</summary>
        ///<param name="td">Transaction Descriptor que hay que utilizar en esta llamada a Base de Datos.  El objeto dentro del td ha de ser de tipo SqlTransactionDescriptor. Nooe que se pone un tipo base ya que el framework no depende de  ninguna tecnologia</param>
        ///<param name="filter">PlantillaCorreoFilter object used as the filter in the search.</param>
        ///<param name="pageSize">Int32 con el tamanio de la pagina. El SP es responsable de devolver resultados a  lo sumo de ese tamanio dentro del recordset.</param>
        ///<param name="totalRows">Int32 con el Total de Filas que el SP devuelve antes de paginacion. OUTPUT.</param>
        ///<returns>List{PlantillaCorreo}.</returns>        
        public List<PlantillaCorreo> GetPlantillasCorreoWithFilterFirst(ITransactionDescriptor td, PlantillaCorreoFilter filter, int pageSize, out int totalRows)
        {
            // The command is bound to the caller's connection and transaction, so this call
            // commits or rolls back together with the rest of the caller's work.
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = @"curPlantillaCorreoGetPlantillasCorreoWithFilterFirst";
                // When the query returns no rows the total stays 0 and RetValue is not read.
                totalRows = 0;

                // Must stay the first parameter added, because the total is read back by index 0
                // after execution. The initial value 0 is overwritten by the stored procedure.
                this.AddParameterWithDirection(cmd, @"RetValue", System.Data.DbType.Int32, System.Data.ParameterDirection.Output, 0);
                this.AddParameter(cmd, @"PageSize", System.Data.DbType.Int32, pageSize);
                this.AddParameter(cmd, @"IdEmpresa", System.Data.DbType.Int32, filter.IdEmpresa);
                this.AddParameter(cmd, @"Nombre", System.Data.DbType.String, filter.Nombre);

                // Tipo takes precedence. When it has a value, ColeccionTipo is ignored. When
                // neither is given, no type parameter is sent and the stored procedure's default
                // applies.
                if (filter.Tipo != null)
                {
                    this.AddParameter(cmd, @"Tipo", System.Data.DbType.Int32, filter.Tipo.Value);
                }
                else if ((filter.ColeccionTipo != null) && (filter.ColeccionTipo.Length > 0))
                {
                    StringBuilder sb = new StringBuilder();
                    // The flag starts false to mark the first item, so a comma goes before every
                    // value except the first. For example, {1, 5, 7} becomes "1,5,7".
                    bool esPrimero = false;
                    foreach (int valor in filter.ColeccionTipo)
                    {
                        if (esPrimero)
                            sb.Append(@",");
                        else
                            esPrimero = true;
                        sb.Append(valor.ToString());
                    }

                    // Sent as one comma-separated string. Splitting it back into values is left to
                    // the stored procedure.
                    this.AddParameter(cmd, @"ColeccionTipo", System.Data.DbType.String, sb.ToString());
                }

                // Stays null when no row comes back, so callers get null and not an empty list.
                List<PlantillaCorreo> col = null;
                bool hayReg = false;
                using (SqlDataReader rdr = this.ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {
                    while (rdr != null && rdr.Read())
                    {
                        if (col == null)
                            col = new List<PlantillaCorreo>();
                        col.Add(this.MapPlantillaCorreo(rdr));
                        hayReg = true;
                    }
                }
                // Output parameters of a SqlCommand are only filled in once the reader is closed,
                // so RetValue is read here, after the using block, and not inside the loop.
                // Parameters[0] is RetValue only because it is added first.
                if (hayReg)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                return col;
            }
        }
        
        ///<summary>
        /// Metodo para obtener un grupo de objetos PlantillaCorreo casados con los parametros de  filtro pasados 
        ///por el parametro PlantillaCorreoFilter. */
        ///</summary>
        ///<param name="td">Transaction Descriptor que hay que utilizar en esta llamada a Base de Datos.  El objeto dentro del td ha de ser de tipo SqlTransactionDescriptor. Nooe que se pone un tipo base ya que el framework no depende de  ninguna tecnologia</param>
        ///<param name="filter">PlantillaCorreoFilter object used as the filter in the search.</param>
        ///<param name="pageSize">Int32 con el tamanio de la pagina. El SP es responsable de devolver resultados a  lo sumo de ese tamanio dentro del recordset.</param>
        ///<param name="pageNumber">Int32 con el numero de la pagina que se quiere obtener. Las paginas comienzan en 0.</param>
        ///<returns>List{PlantillaCorreo}.</returns>        
        public List<PlantillaCorreo> GetPlantillasCorreoWithFilterPage(ITransactionDescriptor td, PlantillaCorreoFilter filter, int pageSize, 
			int pageNumber)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = @"curPlantillaCorreoGetPlantillasCorreoWithFilterPage";

                this.AddParameter(cmd, @"PageSize", System.Data.DbType.Int32, pageSize);
                // Pages start at 0, so pageNumber 2 with pageSize 20 asks for rows 41 to 60 of the
                // filtered set.
                this.AddParameter(cmd, @"PageNumber", System.Data.DbType.Int32, pageNumber);
                this.AddParameter(cmd, @"IdEmpresa", System.Data.DbType.Int32, filter.IdEmpresa);
                this.AddParameter(cmd, @"Nombre", System.Data.DbType.String, filter.Nombre);

                // Same precedence as in the first-page query: Tipo wins over ColeccionTipo, and
                // with neither no type parameter is added.
                if (filter.Tipo != null)
                {
                    this.AddParameter(cmd, @"Tipo", System.Data.DbType.Int32, filter.Tipo.Value);
                }
                else if ((filter.ColeccionTipo != null) && (filter.ColeccionTipo.Length > 0))
                {
                    StringBuilder sb = new StringBuilder();
                    // The comma goes before every value except the first. For example, {2, 3}
                    // becomes "2,3".
                    bool esPrimero = false;
                    foreach (int valor in filter.ColeccionTipo)
                    {
                        if (esPrimero)
                            sb.Append(@",");
                        else
                            esPrimero = true;
                        sb.Append(valor.ToString());
                    }

                    this.AddParameter(cmd, @"ColeccionTipo", System.Data.DbType.String, sb.ToString());
                }

                using (SqlDataReader rdr = this.ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {
                    // Null, not an empty list, when the requested page has no rows.
                    List<PlantillaCorreo> col = null;
                    while (rdr != null && rdr.Read())
                    {
                        if (col == null)
                            col = new List<PlantillaCorreo>();
                        col.Add(this.MapPlantillaCorreo(rdr));
                    }

                    return col;
                }
            }
        }

		///<summary>
		/// Metodo para dar de alta un objeto PlantillaCorreo.  El valor de la clave primaria de la fila se hace volver por el mismo objeto 
		/// PlantillaCorreo en la propiedad Id. */
		///</summary>
		///<param name="td">Transaction Descriptor que hay que utilizar en esta llamada a Base de Datos.  El objeto dentro del td ha de ser de tipo SqlTransactionDescriptor. Nooe que se pone un tipo base ya que el framework no depende de  ninguna tecnologia</param>
		///<param name="entity">PlantillaCorreo object to insert.</param>
		///<returns>Int32.</returns>
        public int InsertPlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity)
        {
            // Save fills entity.Id on insert, so the value returned is the key generated by the
            // database.
            this.SavePlantillaCorreo(td, entity, true);
            return entity.Id;
        }

		///<summary>
		/// Metodo para actualizar un objeto PlantillaCorreo. */
		///</summary>
		///<param name="td">Transaction Descriptor que hay que utilizar en esta llamada a Base de Datos.  El objeto dentro del td ha de ser de tipo SqlTransactionDescriptor. Nooe que se pone un tipo base ya que el framework no depende de  ninguna tecnologia</param>
		///<param name="entity">PlantillaCorreo object to update.</param>
        public void UpdatePlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity)
        {
            // Uses the same parameter set as insert, except that Id is passed in rather than
            // returned.
            this.SavePlantillaCorreo(td, entity, false);
        }

        /// <summary>
        /// Metodo conveniencia que factoriza la ejecucion de las operaciones de Insert y Update de la entidad PlantillaCorreo. 
        /// </summary>
        ///<param name="td">Transaction Descriptor que hay que utilizar en esta llamada a Base de Datos.  El objeto dentro del td ha de ser de tipo SqlTransactionDescriptor. Nooe que se pone un tipo base ya que el framework no depende de  ninguna tecnologia</param>
        ///<param name="entity">PlantillaCorreo a insertar o actualizar.</param>
        ///<param name="isInsert">true si es un Insert, false si es un Update.</param>
        private void SavePlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity, bool isInsert)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = (isInsert) ?
                    @"curPlantillaCorreoInsert" :
                    @"curPlantillaCorreoUpdate";

                if (isInsert)
                {
                    // On insert, Id is an output parameter added first, because the generated key
                    // is read back through Parameters[0] after execution.
                    this.AddParameterWithDirection(cmd, @"Id", System.Data.DbType.Int32, System.Data.ParameterDirection.Output, 0);
                }
                else
                {
                    // On update, Id is an input parameter and identifies the row to change.
                    this.AddParameter(cmd, @"Id", System.Data.DbType.Int32, entity.Id);
                }
                                
                this.AddParameter(cmd, @"IdEmpresa", System.Data.DbType.Int32, entity.IdEmpresa);
                this.AddParameter(cmd, @"Asunto", System.Data.DbType.String, entity.Asunto);
                this.AddParameter(cmd, @"Nombre", System.Data.DbType.String, entity.Nombre);
                // Nullable flags are only sent when they have a value, so the stored procedure's
                // own default applies when they are null.
                if (entity.AdjuntarPdf != null)
                {
                    this.AddParameter(cmd, @"AdjuntarPdf", System.Data.DbType.Boolean, entity.AdjuntarPdf.Value);
                }
                if (entity.AdjuntarXml != null)
                {
                    this.AddParameter(cmd, @"AdjuntarXml", System.Data.DbType.Boolean, entity.AdjuntarXml.Value);
                }
                // An empty Cuerpo is treated like null and the parameter is omitted. The same
                // applies to Parameters below.
                if (!string.IsNullOrEmpty(entity.Cuerpo))
                {
                    this.AddParameter(cmd, @"Cuerpo", System.Data.DbType.String, entity.Cuerpo);
                }
                if (!string.IsNullOrEmpty(entity.Parametros))
                {
                    this.AddParameter(cmd, @"Parametros", System.Data.DbType.String, entity.Parametros);
                }
                this.AddParameter(cmd, @"Tipo", System.Data.DbType.Int32, entity.Tipo);
                if (entity.AdjuntarExcel != null)
                {
                    this.AddParameter(cmd, @"AdjuntarExcel", System.Data.DbType.Boolean, entity.AdjuntarExcel.Value);
                }

                int rowsAffected = this.ExecuteCommand(cmd);

                // Copies the new key into the entity, which is how InsertPlantillaCorreo returns
                // it.
                if (isInsert)
                    entity.Id = Convert.ToInt32(cmd.Parameters[0].Value);
            }
        }

		///<summary>
		/// Metodo para borrar un objeto PlantillaCorreo. */
		///</summary>
		///<param name="td">Transaction Descriptor que hay que utilizar en esta llamada a Base de Datos.  El objeto dentro del td ha de ser de tipo SqlTransactionDescriptor. Nooe que se pone un tipo base ya que el framework no depende de  ninguna tecnologia</param>
		///<param name="entity">PlantillaCorreo object to delete.</param>
        public void DeletePlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = @"curPlantillaCorreoDelete";

                // Only the Id is sent; the other properties of the entity play no part in the
                // delete.
                this.AddParameter(cmd, @"Id", System.Data.DbType.Int32, entity.Id);

                int rowsAffected = this.ExecuteCommand(cmd);
            }
        }
        
        #endregion
        
        /// <summary>
        /// Carga los datos de un ComprobanteTotales
        /// </summary>
        private ComprobanteTotalesFechaComprobante ReadTotalesFechaComprobante(SqlDataReader dataReader, bool esCfne)
        {
            ComprobanteTotalesFechaComprobante retValue = new ComprobanteTotalesFechaComprobante();
            // A null currency becomes an empty string, so rows without a currency still produce a
            // record.
            retValue.TipoMoneda = (dataReader.IsDBNull(0)) ? @"" : dataReader.GetString(0);
            // Year, month, day and count are read without a null check, so a null in those columns
            // makes GetInt32 throw.
            retValue.Year = dataReader.GetInt32(1);
            retValue.Mes = dataReader.GetInt32(2);
            retValue.Dia = dataReader.GetInt32(3);
            retValue.Cantidad = dataReader.GetInt32(6);
            // Null amounts are read as zero, so sums over these records never meet a null.
            retValue.MontoNoGravado = (dataReader.IsDBNull(7)) ? System.Decimal.Zero : dataReader.GetDecimal(7);
            retValue.MontoExportacionYAsimilados = (dataReader.IsDBNull(8)) ? System.Decimal.Zero : dataReader.GetDecimal(8);
            retValue.MontoImpuestoPercibido = (dataReader.IsDBNull(9)) ? System.Decimal.Zero : dataReader.GetDecimal(9);
            retValue.MontoIvaEnSuspenso = (dataReader.IsDBNull(10)) ? System.Decimal.Zero : dataReader.GetDecimal(10);
            retValue.MontoNetoIvaTasaMinima = (dataReader.IsDBNull(11)) ? System.Decimal.Zero : dataReader.GetDecimal(11);
            retValue.MontoNetoIvaTasaBasica = (dataReader.IsDBNull(12)) ? System.Decimal.Zero : dataReader.GetDecimal(12);
            retValue.MontoNetoIvaOtraTasa = (dataReader.IsDBNull(13)) ? System.Decimal.Zero : dataReader.GetDecimal(13);
            retValue.TotalIvaTasaMinima = (dataReader.IsDBNull(14)) ? System.Decimal.Zero : dataReader.GetDecimal(14);
            retValue.TotalIvaTasaBasica = (dataReader.IsDBNull(15)) ? System.Decimal.Zero : dataReader.GetDecimal(15);
            retValue.TotalIvaOtraTasa = (dataReader.IsDBNull(16)) ? System.Decimal.Zero : dataReader.GetDecimal(16);
            retValue.MontoTotal = (dataReader.IsDBNull(17)) ? System.Decimal.Zero : dataReader.GetDecimal(17);
            retValue.TotalMontoRetenido = (dataReader.IsDBNull(18)) ? System.Decimal.Zero : dataReader.GetDecimal(18);
            retValue.MontoNoFacturable = (dataReader.IsDBNull(19)) ? System.Decimal.Zero : dataReader.GetDecimal(19);
            retValue.MontoTotalAPagar = (dataReader.IsDBNull(20)) ? System.Decimal.Zero : dataReader.GetDecimal(20);
            retValue.TotalCreditosFiscales = (dataReader.IsDBNull(21)) ? System.Decimal.Zero : dataReader.GetDecimal(21);
            // Taken from the caller, not from the row.
            retValue.EsCfne = esCfne;
            // Receipt type and code are only set when not null. Otherwise they keep the default of
            // a new record.
            if (!dataReader.IsDBNull(4))
                retValue.TipoCfe = (CfeTypes)dataReader.GetInt32(4);
            if (!dataReader.IsDBNull(5))
                retValue.CodigoCasaDgi = dataReader.GetInt32(5);

            return retValue;
        }
    }
}
