/*
 * Saves a client and its dependent lists through stored procedures, all run on the caller's
 * connection and transaction. SaveCliente picks the insert or update procedure and sends the
 * client's fields, leaving out optional ones that have no value. On insert it reads the generated
 * Id back and uses it for every child row. It then rewrites credit limits, recurring billing
 * variables and mandatory legends by deleting and re-inserting them. Additional addresses are
 * instead written one by one, and stored addresses that no longer appear in the list are deleted.
 * The caller must open the transaction beforehand and commit or roll it back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.FacturacionRecurrente;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region Clientes

        /// <summary>
        /// Writes the client row and then its child collections, in that order. Children need
        /// cliente.Id, and on insert that Id only exists once the main procedure has run. isNew
        /// decides both which procedure runs and whether C_ID is an input or an output.
        /// </summary>
        private void SaveCliente(ITransactionDescriptor transactionDescriptor, Cliente cliente, bool isNew)
        {
            SqlTransactionDescriptor sqlTransactionDescriptorServices = ToSqlTransactionDescriptor(transactionDescriptor);
            using (SqlCommand sqlCommand = sqlTransactionDescriptorServices.SqlConnection.CreateCommand())
            {
                // The command must be enlisted in the caller's transaction. SqlClient refuses to
                // run a command on a connection that has a pending local transaction unless that
                // transaction is assigned to the command.
                sqlCommand.Transaction = sqlTransactionDescriptorServices.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = isNew ? STP_SQL_INSERTAR_CLIENTE : STP_SQL_ACTUALIZAR_CLIENTE;

                // C_ID must be the first parameter added, because the generated key is read back
                // below by position as Parameters[0].
                if (isNew)
                    AddParameterWithDirection(sqlCommand, C_ID, DbType.Int64, ParameterDirection.Output, 0);
                else
                    AddParameter(sqlCommand, C_ID, DbType.Int64, cliente.Id);

                AddParameter(sqlCommand, C_ID_EMPRESA, DbType.Int32, cliente.IdEmpresa);
                AddParameter(sqlCommand, C_TIPO_DOCUMENTO, DbType.Int32, cliente.TipoDocumento);
                AddParameter(sqlCommand, C_CODIGO_PAIS, DbType.String, cliente.CodigoPais);
                // Optional fields are skipped when null rather than sent. An omitted parameter is
                // left to however the procedure handles a missing argument. Here an empty string
                // is still sent.
                if (cliente.NombrePais != null)
                    AddParameter(sqlCommand, C_NOMBRE_PAIS, DbType.String, cliente.NombrePais);
                AddParameter(sqlCommand, C_NRODOCUMENTO, DbType.String, cliente.NroDocumento);
                AddParameter(sqlCommand, C_RAZON_SOCIAL, DbType.String, cliente.RazonSocial);
                if (cliente.NombreComercial != null)
                    AddParameter(sqlCommand, C_NOMBRE_COMERCIAL, DbType.String, cliente.NombreComercial);
                if (cliente.Direccion != null)
                    AddParameter(sqlCommand, C_DIRECCION, DbType.String, cliente.Direccion);
                if (cliente.Ciudad != null)
                    AddParameter(sqlCommand, C_CIUDAD, DbType.String, cliente.Ciudad);
                if (cliente.DepProvEstado != null)
                    AddParameter(sqlCommand, C_DEP_PROV_ESTADO, DbType.String, cliente.DepProvEstado);
                if (cliente.CodigoPostal != null)
                    AddParameter(sqlCommand, C_CODIGP_POSTAL, DbType.String, cliente.CodigoPostal);
                if (cliente.InfoAdicional != null)
                    AddParameter(sqlCommand, C_INFO_ADICIONAL, DbType.String, cliente.InfoAdicional);
                if (cliente.Telefono1 != null)
                    AddParameter(sqlCommand, C_TELEFONO1, DbType.String, cliente.Telefono1);
                if (cliente.Telefono2 != null)
                    AddParameter(sqlCommand, C_TELEFONO2, DbType.String, cliente.Telefono2);
                if (cliente.EmailEnvioRepImpresa != null)
                    AddParameter(sqlCommand, C_EMAIL_ENVIO_REP_IMPRESA, DbType.String, cliente.EmailEnvioRepImpresa);
                if (cliente.LugarDestinoEntrega != null)
                    AddParameter(sqlCommand, C_LUGAR_DESTINO_ENTREGA, DbType.String, cliente.LugarDestinoEntrega);
                if (cliente.NoImprimirRepImpresa != null)
                    AddParameter(sqlCommand, C_NO_IMPRIMIR_REP_IMPRESA, DbType.Boolean, cliente.NoImprimirRepImpresa);
                if (cliente.IdListaPrecios != null)
                    AddParameter(sqlCommand, C_ID_LISTA_PRECIOS, DbType.Int32, cliente.IdListaPrecios);
                if (cliente.Tipo != null)
                    AddParameter(sqlCommand, C_TIPO_CLIENTE, DbType.Int32, cliente.Tipo);
                if (cliente.CondicionDeVenta != null)
                    AddParameter(sqlCommand, C_CONDICION_DE_VENTA, DbType.Int32, cliente.CondicionDeVenta);
                if (cliente.PorcentajeAjustePrecios != null)
                    AddParameter(sqlCommand, C_PORCENTAJE_AJUSTE_PRECIOS, DbType.Decimal, cliente.PorcentajeAjustePrecios);
                if (cliente.IndicadorFacturacionHabitual != null)
                    AddParameter(sqlCommand, C_INDICADOR_FACTURACION_HABITUAL, DbType.Int32, cliente.IndicadorFacturacionHabitual);
                if (cliente.TipoMonedaHabitual != null)
                    AddParameter(sqlCommand, C_TIPO_MONEDA_HABITUAL, DbType.String, cliente.TipoMonedaHabitual);
                if (cliente.LlevaCuentaCorriente != null)
                    AddParameter(sqlCommand, C_LLEVA_CUENTA_CORRIENTE, DbType.Boolean, cliente.LlevaCuentaCorriente);
                // For this and the later string fields that use IsNullOrEmpty, an empty string is
                // treated like null and the parameter is omitted.
                if (!string.IsNullOrEmpty(cliente.PersonaContacto))
                    AddParameter(sqlCommand, C_PERSONA_CONTACTO, DbType.String, cliente.PersonaContacto);
                
                if (cliente.IdPlantillaCorreo != null)
                    AddParameter(sqlCommand, C_ID_PLANTILLA_CORREO, DbType.Int32, cliente.IdPlantillaCorreo);
                if (!string.IsNullOrEmpty(cliente.FormatoRepImpresa))
                    AddParameter(sqlCommand, C_FORMATO_REP_IMPRESA, DbType.String, cliente.FormatoRepImpresa);

                if (cliente.LlevaCuentaCorrienteProveedor != null)
                    AddParameter(sqlCommand, C_LLEVA_CUENTA_CORRIENTE_PROVEEDOR, DbType.Boolean, cliente.LlevaCuentaCorrienteProveedor);

                // These two flags are always sent, with no condition around them.
                AddParameter(sqlCommand, C_ENVIAR_PFE, DbType.Boolean, cliente.EnviarPfe);
                AddParameter(sqlCommand, C_ENVIAR_SISTARBANC, DbType.Boolean, cliente.EnviarSistarbanc);
                if (!string.IsNullOrEmpty(cliente.CodigoContable))
                    AddParameter(sqlCommand, C_CODIGO_CONTABLE, DbType.String, cliente.CodigoContable);
                if (!string.IsNullOrEmpty(cliente.CodigoGasto))
                    AddParameter(sqlCommand, C_CODIGO_GASTO, DbType.String, cliente.CodigoGasto);
                if (!string.IsNullOrEmpty(cliente.CodigoProveedor))
                    AddParameter(sqlCommand, C_CODIGO_PROVEEDOR, DbType.String, cliente.CodigoProveedor);

                int updatedRecords = ExecuteCommand(sqlCommand);
                // The output parameter holds its value once the command has executed. For example,
                // if the procedure returns 42, cliente.Id becomes 42 and every child insert below
                // uses 42.
                if (isNew)
                    cliente.Id = Convert.ToInt64(sqlCommand.Parameters[0].Value);

                // A null collection leaves the stored child rows untouched. An empty list on
                // update deletes every stored limit and inserts none.
                if (cliente.LimitesCredito != null)
                {
                    if (!isNew)
                        DeleteLimitesCreditoClientesPorIdCliente(transactionDescriptor, cliente.Id);
                    foreach (LimiteCreditoCliente limiteInsert in cliente.LimitesCredito)
                    {
                        InsertLimiteCreditoCliente(transactionDescriptor, cliente.Id, limiteInsert);
                    }
                }

                if (cliente.VariablesFacturacionRecurrente != null)
                {
                    // All stored variables for the client are removed first, so any variable whose
                    // EnUso is false simply disappears on update.
                    if (!isNew)
                        DeleteVariablesFacturacionRecurrente(transactionDescriptor, cliente.Id, null);
                    foreach (PlanificacionRecurrenteVariable variable in cliente.VariablesFacturacionRecurrente)
                    {
                        // Only variables marked EnUso are written back.
                        if (variable.EnUso)
                            InsertVariableFacturacionRecurrente(transactionDescriptor, cliente.Id, variable);
                    }
                }

                if (cliente.DireccionesAdicionales != null)
                {
                    // Starts empty so that a new client has no stored addresses to compare
                    // against.
                    List<DireccionAdicionalCliente> variablesDesconectadas = new List<DireccionAdicionalCliente>();
                    if (!isNew)
                    {
                        // The stored addresses are loaded before the inserts run, so this snapshot
                        // reflects the state prior to this save.
                        variablesDesconectadas = ObtenerDireccionesAdicionalesCliente(transactionDescriptor, cliente.Id);
                    }
                    foreach (DireccionAdicionalCliente direccionAdicionalClienteInsert in cliente.DireccionesAdicionales)
                    {
                        InsertDireccionAdicionalCliente(transactionDescriptor, cliente.Id, direccionAdicionalClienteInsert);
                        
                    }
                    // Guards against the lookup returning null.
                    if (!isNew && variablesDesconectadas != null)
                    {
                        foreach (DireccionAdicionalCliente v in variablesDesconectadas)
                        {
                            // Each stored address whose Id is missing from the incoming list is
                            // deleted. For example, stored Ids {1, 2, 3} with incoming Ids {1, 3}
                            // deletes only 2.
                            DeleteRemovedDireccionAdicional(transactionDescriptor, v, cliente.DireccionesAdicionales);
                        }
                    }
                }

                if (cliente.LeyendasObligatorias != null)
                {
                    if (!isNew)
                        DeleteLeyendasObligatorias(transactionDescriptor, cliente.Id);
                    foreach (LeyendaObligatoria leyendaObligatoria in cliente.LeyendasObligatorias)
                    {
                        InsertLeyendaObligatoria(transactionDescriptor, cliente.Id, leyendaObligatoria);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every mandatory legend row linked to the client in one procedure call.
        /// SaveCliente runs it before re-inserting the current list.
        /// </summary>
        private void DeleteLeyendasObligatorias(ITransactionDescriptor transactionDescriptor, long idCliente)
        {
            SqlTransactionDescriptor sqlTransactionDescriptor = ToSqlTransactionDescriptor(transactionDescriptor);
            using (SqlCommand sqlCommand = sqlTransactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = STP_SQL_DELETE_LEYENDA_OBLIGATORIA_CLIENTE;

                // The client Id is the only key passed, so the delete covers the whole set of the
                // client's legends.
                AddParameter(sqlCommand, C_ID_CLIENTE, DbType.Int64, idCliente);

                int updatedRecords = ExecuteCommand(sqlCommand);
            }
        }

        /// <summary>
        /// Links one mandatory legend to the client by the legend's Id.
        /// </summary>
        private void InsertLeyendaObligatoria(ITransactionDescriptor transactionDescriptor, long idCliente, LeyendaObligatoria leyenda)
        {
            SqlTransactionDescriptor sqlTransactionDescriptor = ToSqlTransactionDescriptor(transactionDescriptor);
            using (SqlCommand sqlCommand = sqlTransactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = STP_SQL_INSERT_LEYENDAS_OBLIGATORIAClIENTE;

                AddParameter(sqlCommand, C_ID_CLIENTE, DbType.Int64, idCliente);
                // The legend Id is bound as a string type, unlike the client Id, which is bound as
                // Int64.
                AddParameter(sqlCommand, C_ID, DbType.String, leyenda.Id);

                int updatedRecords = ExecuteCommand(sqlCommand);
            }
        }

        /// <summary>
        /// Deletes a stored address only when no address in direccionesActuales has the same Id.
        /// The lookup is a linear scan over the list for each stored address.
        /// </summary>
        private void DeleteRemovedDireccionAdicional(ITransactionDescriptor transactionDescriptor, DireccionAdicionalCliente direccionAdicional, List<DireccionAdicionalCliente> direccionesActuales)
        {
            if (!direccionesActuales.Any(d => d.Id == direccionAdicional.Id))
            {
                SqlTransactionDescriptor sqlTransactionDescriptor = ToSqlTransactionDescriptor(transactionDescriptor);
                using (SqlCommand sqlCommand = sqlTransactionDescriptor.SqlConnection.CreateCommand())
                {
                    sqlCommand.Transaction = sqlTransactionDescriptor.SqlTransaction;
                    sqlCommand.CommandType = CommandType.StoredProcedure;
                    sqlCommand.CommandText = STP_SQL_ELIMINAR_DIRECCION_ADICIONAL_CLIENTE;

                    // Both keys come from the stored row, including its IdCliente, rather than
                    // from the client being saved.
                    AddParameter(sqlCommand, C_ID, DbType.Int64, direccionAdicional.Id);
                    AddParameter(sqlCommand, C_ID_CLIENTE, DbType.Int64, direccionAdicional.IdCliente);

                    int updatedRecords = ExecuteCommand(sqlCommand);
                }
            }
        }

        /// <summary>
        /// Writes one additional address under idCliente. Unlike SaveCliente, every field is added
        /// here without a null check.
        /// </summary>
        private void InsertDireccionAdicionalCliente(ITransactionDescriptor transactionDescriptor, long idCliente, DireccionAdicionalCliente direccionAdicional)
        {
            SqlTransactionDescriptor sqlTransactionDescriptor = ToSqlTransactionDescriptor(transactionDescriptor);
            using (SqlCommand sqlCommand = sqlTransactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = STP_SQL_INSERTAR_ACTUALIZAR_DIRECION_ADICIONAL_CLIENTE; 

                // The address's own Id is passed as an input. SaveCliente later matches these Ids
                // against the stored ones to decide which stored addresses to delete.
                AddParameter(sqlCommand, C_ID, DbType.Int64, direccionAdicional.Id);
                AddParameter(sqlCommand, C_ID_CLIENTE, DbType.Int64, idCliente);
                AddParameter(sqlCommand, C_NOMBRE, DbType.String, direccionAdicional.Nombre);
                AddParameter(sqlCommand, C_DIRECCION, DbType.String, direccionAdicional.Direccion);
                AddParameter(sqlCommand, C_CIUDAD, DbType.String, direccionAdicional.Ciudad);
                AddParameter(sqlCommand, C_DEP_PROV_ESTADO, DbType.String, direccionAdicional.DepProvEstado);
                AddParameter(sqlCommand, C_CODIGP_POSTAL, DbType.String, direccionAdicional.CodigoPostal);
                AddParameter(sqlCommand, C_EMAIL_ENVIO_REP_IMPRESA, DbType.String, direccionAdicional.EmailEnvioRepImpresa);

                int updatedRecords = ExecuteCommand(sqlCommand);
            }
        }

        #endregion
    }
}
