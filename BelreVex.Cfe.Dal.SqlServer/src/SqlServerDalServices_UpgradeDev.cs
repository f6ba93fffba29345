/*
 * Runs one-off data upgrade steps against the SQL Server database. Most steps receive an open
 * connection and transaction from their caller and wrap them in a SqlTransactionDescriptor, so
 * their reads and writes join that caller's transaction. The per-company steps load every company
 * and insert or update rows for each one. Settings are stored with a read-then-update-or-insert
 * pattern keyed by parameter name. UpgradeCfeEmitido20161102_2 is different: it opens its own
 * connection, walks the cfe table by ascending id, commits in blocks and records how far it got in
 * the ProcesoActualizacionBackground so a later run can resume.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;

using Trx.Exceptions;
using Trx.Logging;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
	public partial class SqlServerDalServices : IDalServices
	{
		#region Upgrade DEV
		/// <summary>
		/// Forwards to SaveEmpresa with the three boolean flags set to false and every notifier
		/// list and validator configuration passed through unchanged; CreateDefaultPriceLists calls
		/// it with all of those arguments null.
		/// </summary>
		public void UpdateEmpresa20161115_1(
			ITransactionDescriptor td,
			Empresa entity,
			List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi,
			List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor,
			List<ParametroNotificador> parametrosNotificadorCfeRecibido,
			List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado,
			ConfiguracionValidadorTotales configuracionValidadorTotales,
			ConfiguracionValidadorImpuestos configuracionValidadorImpuestos,
			ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet,
			ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido,
			ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido,
			ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido)
		{
			SaveEmpresa(td,
			                        entity,
									false,
			                        parametrosNotificadorCfeEmitidoRechazadoDgi,
			                        parametrosNotificadorCfeEmitidoRechazadoReceptor,
			                        parametrosNotificadorCfeRecibido,
			                        parametrosNotificadorCfeRecibidoAnulado,
			                        configuracionValidadorTotales,
			                        configuracionValidadorImpuestos,
			                        configuracionValidadorCabVsDet,
			                        configuracionValidadorTotalesCfeRecibido,
			                        configuracionValidadorImpuestosCfeRecibido,
			                        configuracionValidadorCabVsDetCfeRecibido,
									false,
									false);
        }

		/// <summary>
		/// For every company read by GetAllEmpresaLegacy, creates a price list named
		/// "Predeterminada" holding all of that company's products, then points the company at that
		/// list.
		/// </summary>
		private void CreateDefaultPriceLists(UcfeDatabase db, SqlConnection conn, SqlTransaction transaction, ref int index, int upgradeNumber, StreamWriter sw)
		{
			// The post-increment shows the current step and leaves the next number for the
			// following step through the shared ref counter; with index 3 and upgradeNumber 7 it
			// shows "paso 3 de 7" and leaves index at 4.
			db.UpdateProgress(String.Format("Actualización de datos: paso {0} de {1}", index++, upgradeNumber), -1);

			LogUtils.Write2LogEntry("Upgrade 20161115_1 Procesar cada una de las empresas:" + "\n", sw);

			// Obtener empresas mediante SqlTransactionDescriptor
			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			List<Empresa> lEmpresas = GetAllEmpresaLegacy(td);

			// A null company list ends the step after the progress message and log line, without
			// writing anything.
			if (lEmpresas == null)
				return;

			// Para cada empresa, crear la lista de precios con todos sus productos.
			// Cada producto incluido tiene el flag PrecioModificablePorUsuario en true,
			// el precio es el precio unitario del producto.
			foreach (Empresa empresa in lEmpresas)
			{
				//ListaPrecio
				ListaPrecios listaPrecios = new ListaPrecios()
				{ IdEmpresa = empresa.Id, Nombre = "Predeterminada", Descripcion = "Predeterminada" };
				// The items and the company below use listaPrecios.Id as it stands after this
				// insert, so the insert has to come first.
				InsertListaPrecios(td, listaPrecios);

				//ListaPrecioItems
				int total;
				// Int32.MaxValue is passed as the limit so that one call returns the whole product
				// set of the company; total receives the count reported by the query.
				List<Producto> todosLosProductos = GetProductosWithFilterFirst20161115_1(
					td,
					new ProductosFilter() { IdEmpresa = empresa.Id },
					Int32.MaxValue,
					out total);

				if (todosLosProductos != null)
				{
					foreach (Producto producto in todosLosProductos)
					{
						// Each item copies the product's unit price and lets the user change it.
						ListaPreciosItem listaPreciosItem = new ListaPreciosItem()
						{
							IdListaPrecios = listaPrecios.Id,
							IdProducto = producto.Id,
							Precio = producto.PrecioUnitario,
							PrecioModificablePorUsuario = true
						};
						InsertListaPreciosItem(td, listaPreciosItem);
					}
				}

				//Actualizar Empresa luego
				empresa.IdListaPrecios = listaPrecios.Id;
				// Only IdListaPrecios was changed on the entity; all notifier and validator
				// arguments are null.
				UpdateEmpresa20161115_1(td, empresa, null, null, null, null, null, null, null, null, null, null);

				// The logged count is the total from the product query, not a count of the items
				// inserted in the loop.
				LogUtils.Write2LogEntry(String.Format("Se crea la lista de precios predeterminada para {0} productos para la empresa {1}",
					total, empresa.NombreFantasia), sw);
			}
		}

		/// <summary>
		/// Advances the shared step counter, runs one query inside the caller's transaction through
		/// ExecuteCommand, and writes a completion line to the log.
		/// </summary>
		private void ExecuteUpgradeStep(UcfeDatabase db, SqlConnection conn, SqlTransaction transaction, ref int index, int upgradeNumber, StreamWriter sw)
		{
			db.UpdateProgress(String.Format("Actualización de datos: paso {0} de {1}", index++, upgradeNumber), -1);

			using (SqlCommand cmm = conn.CreateCommand())
			{
				cmm.CommandType = CommandType.Text;
				cmm.Transaction = transaction;
				cmm.CommandText = @"select cfeemitido.id, copia.xml 
                    from efactura.dbo.cfeemitido join (
                    SELECT efactura.dbo.cfe.id,DATALENGTH(efactura.dbo.cfe.xml) as largo,efactura.dbo.cfe.xml 
                    FROM efactura.dbo.cfe) as copia on copia.id = efactura.dbo.cfeemitido.idcfe
                    where efactura.dbo.cfeemitido.cfetransladado <> '0x01'";

				int x = ExecuteCommand(cmm);
			}

			LogUtils.Write2LogEntry(String.Format("Upgrade 20161102_2 Proceso finalizado: descomprimir xml en cfe emitidos"), sw);
        }

		/// <summary>
		/// Resumable batch pass over the cfe table. Each row's compressed xml is inflated and
		/// passed to UpdateCfeEmitidoFromXml. Returns true when it stops because no rows remain or
		/// the EjecutarHasta limit is passed. Returns false when continuarProceso asks it to stop
		/// first.
		/// </summary>
		public bool UpgradeCfeEmitido20161102_2(ILogger logger, ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso)
		{
			Logger.Info("Inicio Upgrade 20161102_2");
			int procesados = 0;
			bool seguir = true;
			using (SqlConnection conn = new SqlConnection(ConnectionString))
			{
				conn.Open();
				int commitCount = 0;

				// Resumes after the last id recorded by an earlier run; with no record it starts
				// from -1, so the first query takes the smallest id above it.
				long readFrom = proceso.EjecutadoHasta ?? -1;
				// Continuar hasta que no se encuentren más resultados o se llegue a EjecutarHasta si es que se
				// estableció un tope
				while (seguir)
				{
					// Each pass of the outer loop opens one transaction that spans a block of up
					// to 10000 updated rows.
					SqlTransaction transaction = conn.BeginTransaction();
					SqlCommand cmm = new SqlCommand("SELECT id, efactura.dbo.cfe.xml FROM efactura.dbo.cfe WHERE id > @readFrom ORDER BY id ASC", conn)
						{ Transaction = transaction, CommandType = CommandType.Text };
					// The same command and parameter are reused for every row; setting parId.Value
					// to the last id read moves the query forward on its next execution.
					SqlParameter parId = AddParameter(cmm, "readFrom", DbType.Int64, readFrom);

					for (;;)
					{
						string xml;

						// Obtener xml
						using (SqlDataReader reader = ExecuteReader(cmm, CommandBehavior.SingleRow))
						{
							// Reaching the end marks the run finished; the block processed so far
							// is still committed below.
							if (!reader.Read())
							{
								// No hay más resultados
								seguir = false;
								break;
							}

							// Registrar cual es el Id
							readFrom = reader.GetInt64(0);
							// The id beyond the limit is read but not processed, so EjecutadoHasta
							// stays at the last id that was updated.
							if (proceso.EjecutarHasta.HasValue && proceso.EjecutarHasta.Value < readFrom)
							{
								// Salir del upgrade cuando se llega a EjecutarHasta
								seguir = false;
								break;
							}

							// Si el xml es NULL saltear.
							if (reader.IsDBNull(1))
							{
								// A NULL xml advances the cursor but does not update
								// EjecutadoHasta or the counters, so the row is not counted as
								// processed.
								Logger.Warn(string.Format("Valor nulo en el campo Xml del CFE {0}", readFrom));
								parId.Value = readFrom;
								continue;
							}

							// Obtener contenido binario del campo y descomprimirlo
							long blenght = reader.GetBytes(1, 0, null, 0, 0);
							byte[] zxmlBin = new byte[blenght];
							reader.GetBytes(1, 0, zxmlBin, 0, zxmlBin.Length);
							xml = ZlibUtils.ZlibCodecDecompress(zxmlBin);
						}

						// Runs after the reader is disposed, because the update uses the same
						// connection.
						UpdateCfeEmitidoFromXml(conn, transaction, xml, readFrom, logger);
						procesados++;
						commitCount++;

						// Dejar registrado cuál fue el último Id actualizado
						parId.Value = readFrom;

						proceso.EjecutadoHasta = readFrom;

						// Verificar si el bloque termino o si debe terminar la actualización en este momento.
						if (commitCount%10000 == 0 || !continuarProceso())
						{
							// Block end: commitCount is never reset, so this fires at 10000, 20000
							// and so on, or earlier when continuarProceso returns false.
							Logger.Info(String.Format("Se realizaron los siguientes cambios: {0}", commitCount));
							break;
						}
					}

					// The progress record is written in the same transaction as the updates, so
					// the stored EjecutadoHasta and the updated rows commit together.
					ActualizarEstadoProcesoActualizacionBackground(new SqlTransactionDescriptor(conn, transaction), proceso);
					transaction.Commit();

					// Stopping here leaves seguir true, so the method returns false and a later
					// run resumes from EjecutadoHasta.
					if (!continuarProceso())
					{
						break;
					}
				}
			}

			Logger.Info(string.Format("Fin Upgrade 20161102_2. Procesados: {0}", procesados));

			return !seguir;
		}

		/// <summary>
		/// Deserializes the xml into a CFE, extracts its data into a CfeEmitido, and runs one
		/// update on the CfeEmitido rows whose idCfe matches and whose formaPago matches the
		/// extracted one.
		/// </summary>
		private void UpdateCfeEmitidoFromXml(SqlConnection conn, SqlTransaction transaction, string xml, long idcfe, ILogger logger)
		{
			CFE xmlCFE;
			try
			{
				XmlSerializer cfeSerializer = new XmlSerializer(typeof(CFE));
				xmlCFE = (CFE)cfeSerializer.Deserialize(new StringReader(xml));
			}
			catch (Exception ex)
			{
				// A malformed xml is logged and skipped without an update; the caller still counts
				// the row as processed and moves past it.
				logger.Error(string.Format("No se pudo procesar el xml: {0}", xml), ex);
				return;
			}

			CfeEmitido cfeEmitido = new CfeEmitido();

			string rHon, rTz;
			decimal montoTotal;
			CfeTypes tipoCfe;
			string strSerie, serieNro;

			// GetCfeData fills cfeEmitido and the out values; when it fails, the BugException
			// leaves the batch loop before the commit.
			if (!XmlUtils.GetCfeData(xmlCFE, cfeEmitido, out rHon, out rTz, out tipoCfe, out strSerie, out serieNro, out montoTotal))
				throw new BugException("InsertCfeEmitidoSegunXml: Parámetros inválidos");

			using (SqlCommand cmm = conn.CreateCommand())
			{
				cmm.CommandType = CommandType.Text;
				cmm.Transaction = transaction;
				cmm.CommandText = @"UPDATE dbo.CfeEmitido SET XmlCfe = '0x01' WHERE idCfe = @idCfe AND (formaPago = @formapago OR (formaPago IS NULL AND @formapago IS NULL))";

				// Parámetros
				SqlParameter parId = AddParameter(cmm, "idCfe", DbType.Int64, idcfe);
				// A null payment method is sent as DBNull, which matches only through the IS NULL
				// branch of the query; a value of 2 matches only rows whose formaPago is 2.
				if (cfeEmitido.FormaPago == null)
					AddParameter(cmm, "formapago", DbType.Byte, DBNull.Value);
				else
					AddParameter(cmm, "formapago", DbType.Byte, cfeEmitido.FormaPago);

				int ra = ExecuteCommand(cmm);
			}
		}
		#endregion

		#region Upgrade SOD
		/// <summary>
		/// Per the log line, inserts the default payment methods for every company returned by
		/// GetAllEmpresa.
		/// </summary>
		private void RecalculateEmpresaCounters(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("Se insertan los medios de pago predeterminados de cada una de las empresas:" + "\n", sw);

			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			List<Empresa> lEmpresas = GetAllEmpresa(td);

			foreach (Empresa empresa in lEmpresas)
			{
				InsertDefaultMediosPago(td, empresa.Id);
			}
		}

		/// <summary>
		/// For each company, inserts a default mail template, then saves the company with all
		/// notifier and validator arguments null.
		/// </summary>
		private void ResetEmpresaSettings(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("50202 Procesar cada una de las empresas:" + "\n", sw);

			// Obtener empresas mediante SqlTransactionDescriptor
			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			List<Empresa> lEmpresas = GetAllEmpresa(td);

			foreach (Empresa empresa in lEmpresas)
			{
				InsertDefaultPlantillaCorreo(td, empresa);
				UpdateEmpresa(td, empresa, null, null, null, null, null, null, null, null, null, null);
			}
		}

		/// <summary>
		/// Inserts the default mail templates for every company, with no company update afterwards.
		/// </summary>
		private void ApplyEmpresaDefaults(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("Se insertan las plantillas de correo predeterminadas de cada una de las empresas:" + "\n", sw);

			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			List<Empresa> lEmpresas = GetAllEmpresa(td);

			foreach (Empresa empresa in lEmpresas)
			{
				InsertDefaultPlantillasCorreo(td, empresa);
			}
		}

		/// <summary>
		/// For each company, inserts the account-statement mail template, then saves the company
		/// with all notifier and validator arguments null.
		/// </summary>
		private void RefreshEmpresaConfiguration(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("Se inserta la plantilla de correo del estado de cuenta de cada una de las empresas:" + "\n", sw);

			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			List<Empresa> lEmpresas = GetAllEmpresa(td);

			foreach (Empresa empresa in lEmpresas)
			{
				InsertPlantillaCorreoEstadoCuenta(td, empresa);
				UpdateEmpresa(td, empresa, null, null, null, null, null, null, null, null, null, null);
			}
		}

		private void ExecuteBulkUpdate(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("30002 Se actualizó la propiedad Expandida.", sw);

			// Name and value pairs spliced into the VALUES list below, where each becomes a row of
			// T(prop, a); a user whose propiedad is "x" gains ";ec_Action=true" and the other
			// names over the passes.
			String valores = @"    ('Action', 'true'),
    ('Assigned', 'true'),
    ('Categories', 'true'),
    ('Companies', 'true'),
    ('Companies Expanded','true'),
    ('Configuration', 'true'),
    ('DataCFE', 'true'),
    ('EResg 1', 'true'),
    ('EResg 2', 'true'),
    ('Export', 'true'),
    ('Files', 'true'),
    ('New Daily Report', 'true'),
    ('New Invoice', 'true'),
    ('New Invoice', 'true'),
    ('New Uploaded', 'true'),
    ('Profiles', 'true'),
    ('Products', 'true'),
    ('Profiles', 'true'),
    ('Received', 'true'),
    ('Received', 'true'),
    ('Registered', 'true'),
    ('ResgPdf 1', 'true'),
    ('ResgPdf 2', 'true'),
    ('Sent', 'true'),
    ('Uploaded', 'true'),
    ('Users', 'true'),
    ('Users', 'true'),
	('ResgRequest', 'true')";

			using (SqlCommand cmm = conn.CreateCommand())
			{
				cmm.CommandType = CommandType.Text;
				cmm.Transaction = transaction;
				// RTRIM removes padding before ';ec_', the name, '=' and its value are appended. An
				// appended name is skipped when the property text already contains 'ec_<name>='. One
				// update changes a user once, so it repeats until no user lacks a name.
				cmm.CommandText = @"WHILE 1 = 1
BEGIN
update usuario set propiedad = RTRIM(propiedad) + ';ec_' + prop + '=' + a  from usuario JOIN 
(VALUES
" + valores + @"
)
AS T(prop, a) ON PATINDEX('%ec_' + prop + '=%', propiedad) = 0;
IF @@ROWCOUNT = 0 BREAK;
END";
				int x = ExecuteCommand(cmm);
			}
		}

		/// <summary>
		/// Rebuilds stored permissions for every user except those of type Consulta. Deleting first
		/// means each user ends with exactly the set returned by ObtenerPermisosSegunTipo for their
		/// type. A null or empty user list changes nothing.
		/// </summary>
		private void ResetUserPermissions(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("Se actualizan los permisos de los usuarios.", sw);

			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			List<Usuario> usuarios = GetAllUsers(td, null);
			if (usuarios != null && usuarios.Count > 0)
			{
				foreach (Usuario user in usuarios)
				{
					if (user.Tipo != TipoUsuario.Consulta)
					{
						this.DeletePermisosPorUsuario(td, user.Login);
						this.InsertPermisosPorUsuario(td, user.Login, ObtenerPermisosSegunTipo(user.Tipo));
					}
				}
			}
		}

		/// <summary>
		/// Sets the system parameter "IsDevelopment" to "true", updating it when present and
		/// inserting it otherwise.
		/// </summary>
		private void StoreDefaultSetting(SqlConnection conn, SqlTransaction transaction)
		{
			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			string valor = "true";

			BelreVex.Cfe.Common.Entities.ParametroNvDeSistema parametro = this.GetParametroNvDeSistema(td, "IsDevelopment");

			if (parametro != null)
			{
				parametro.Valor = valor;
				this.UpdateParametroNvDeSistema(td, parametro);
			}
			else
			{
				this.InsertParametroNvDeSistema(td, new BelreVex.Cfe.Common.Entities.ParametroNvDeSistema() { Nombre = "IsDevelopment", Valor = valor });
			}
		}

		/// <summary>
		/// Chooses test or production service addresses and stores them through
		/// InsertarOActualizarUrlPfeSistarbanc.
		/// </summary>
		private void ConfigurePfeSistarbancUrl(SqlConnection conn, SqlTransaction transaction, StreamWriter sw)
		{
			LogUtils.Write2LogEntry("Se configuran las URL del servicio PFE de Sistarbanc.", sw);

			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);

			BelreVex.Cfe.Common.Entities.Parametros parametros = this.GetParametros(td, 1);
			if (parametros == null)
			{
				// The step needs the parameters row with id 1, because both the license and the
				// DGI service address come from it.
				throw new ApplicationException("No hay configuración de parámetros previa al upgrade.");
			}

			LicenciaUcfe licencia = GetLicencia(td, parametros);

			var esDevTest = parametros.UrlWebServiceDgi.ToLower();

			// && binds tighter than ||, so a homologation or test license alone selects test;
			// otherwise the lowercased DGI address must contain "virtual" and also one of the two
			// other markers.
			if (licencia.EsHomologacion || licencia.EsTest || esDevTest.Contains("virtual") && (esDevTest.Contains("192.168.25.41") || esDevTest.Contains("test")))
			{
				InsertarOActualizarUrlPfeSistarbanc(td, true);
			}
			else
			{
				InsertarOActualizarUrlPfeSistarbanc(td, false);
			}
		}

		/// <summary>
		/// Upserts two system parameters, the main and the backup service address, each taking its
		/// test or production value from the flag.
		/// </summary>
		public void InsertarOActualizarUrlPfeSistarbanc(ITransactionDescriptor td, bool test)
		{
			ParametroNvDeSistema parametroUrlFePpal = GetParametroNvDeSistema(td, "UrlWebServicePfe");

			if (parametroUrlFePpal != null)
			{
				parametroUrlFePpal.Valor = test ? "https://test.pfe.example/ServicioPfe.svc" : "https://pfe.example/ServicioPfe.svc";
				UpdateParametroNvDeSistema(td, parametroUrlFePpal);
			}
			else
			{
				InsertParametroNvDeSistema(td, new BelreVex.Cfe.Common.Entities.ParametroNvDeSistema() { Nombre = "UrlWebServicePfe", Valor = test ? "https://test.pfe.example/ServicioPfe.svc" : "https://pfe.example/ServicioPfe.svc" });
			}

			ParametroNvDeSistema parametroUrlFeResguardo = GetParametroNvDeSistema(td, "UrlWebServicePfeResguardo");

			if (parametroUrlFeResguardo != null)
			{
				parametroUrlFeResguardo.Valor = test ? "https://test.pfe-resguardo.example/ServicioPfe.svc" : "https://pfe-resguardo.example/ServicioPfe.svc";
				UpdateParametroNvDeSistema(td, parametroUrlFeResguardo);
			}
			else
			{
				InsertParametroNvDeSistema(td, new BelreVex.Cfe.Common.Entities.ParametroNvDeSistema() { Nombre = "UrlWebServicePfeResguardo", Valor = test ? "https://test.pfe-resguardo.example/ServicioPfe.svc" : "https://pfe-resguardo.example/ServicioPfe.svc" });
			}
		}

		/// <summary>
		/// Se ponen los datos de asociación con Microsoft en parámetros.
		/// </summary>
		/// <param name="conn"></param>
		/// <param name="transaction"></param>
		public void InsertarOActualizarClientSecretMicrosoft(SqlConnection conn, SqlTransaction transaction)
		{
			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			// The stored value is the prefix and suffix joined by ';', written to
			// "ValidCertificates" by update when the parameter exists or by insert otherwise.
			string validCertificate = ClientSecretPrefix + ";" + ClientSecretSuffix;
			ParametroNvDeSistema parametroUrlFePpal = GetParametroNvDeSistema(td, "ValidCertificates");
			if (parametroUrlFePpal != null)
			{
				parametroUrlFePpal.Valor = validCertificate;
				UpdateParametroNvDeSistema(td, parametroUrlFePpal);
			}
			else
			{
				InsertParametroNvDeSistema(td, new BelreVex.Cfe.Common.Entities.ParametroNvDeSistema()
				{ Nombre = "ValidCertificates", Valor = validCertificate });
			}
		}

		/// <summary>
		/// Se ponen los datos de asociación con Mercadolibre en parámetros.
		/// </summary>
		/// <param name="conn"></param>
		/// <param name="transaction"></param>
		public void InsertarOActualizarClientSecretMercadoLibre(SqlConnection conn, SqlTransaction transaction)
		{
			SqlTransactionDescriptor td = new SqlTransactionDescriptor(conn, transaction);
			// Same upsert pattern, storing the prefix and suffix joined by ';' under the
			// credentials parameter name.
			string validCertificate = MercadoLibreClientSecretPrefix + ";" + MercadoLibreClientSecretSuffix;
			ParametroNvDeSistema parametroUrlFePpal = GetParametroNvDeSistema(td, "MercadoLibreCredentials");
			if (parametroUrlFePpal != null)
			{
				parametroUrlFePpal.Valor = validCertificate;
				UpdateParametroNvDeSistema(td, parametroUrlFePpal);
			}
			else
			{
				InsertParametroNvDeSistema(td, new BelreVex.Cfe.Common.Entities.ParametroNvDeSistema()
				{ Nombre = "MercadoLibreCredentials", Valor = validCertificate });
			}
		}
		#endregion
	}
}
