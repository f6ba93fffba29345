/*
 * Handles the service side of recurring billing: deleting templates, turning due schedules into
 * recurring-billing records, moving those records between states, annulling and exporting their
 * CFEs, and replacing the per-client variable values of a schedule. Each write opens a descriptor
 * with GetTransactionDescriptor(true), calls the DAL and commits. Audit entries are inserted only
 * after that commit, so a failing log insert cannot roll the change back.
 * SetupFacturacionRecurrenteIfNecesary is the scheduler step: it creates a FacturacionRecurrente
 * for each due schedule and advances that schedule's ProximaEjecucion by one period.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

#endregion

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, IEntityServices
	{



		#region Plantilla facturacion recurrente.

		/// <summary>
		/// Refuses to delete while any schedule of the same company points at this template, and
		/// the message names only the first one found. The deletion is committed before the user
		/// log is written. With no session user, the log is recorded as "system" with no company
		/// RUT or user type.
		/// </summary>
		public void DeleteFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity)
		{
			var planificadas = FacturacionRecurrentePlanificada.GetByIdEmpresa(entity.IdEmpresa, null);
			planificadas = planificadas?.Where(x => x.IdPlantillaFacturacionRecurrente == entity.Id).ToList();
			if (planificadas?.Count > 0)
				throw new ApplicationException("No se puede eliminar la plantilla. Está asociada a Facturación Recurrente Planificada: " + planificadas[0].Nombre);
			using (var td = dalServices.GetTransactionDescriptor(true))
			{
				dalServices.DeleteFacturacionRecurrentePlantilla(td, entity.Id, entity.IdEmpresa);
				td.Transaction.Commit();
			}

			var user = GetSessionUser();
			var login = user == null ? "system" : user.Login;
			var security = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			security.InsertBitacoraUsuario(new BitacoraUsuario
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.BorrarFacturacionRecurrentePlantilla,
				Comentario = "Plantilla: " + entity.Nombre + " eliminada por el usuario",
				Usuario = login,
				FechaEntrada = DateTime.Now,
				RutEmpresa = user?.RutEmpresa,
				TipoUsuario = user == null ? (TipoUsuario?)null : user.Tipo,
			});
		}

		public List<BitacoraFacturacionRecurrentePlantilla> GetBitacoraParaFacturacionRecurrentePlantilla(int idFacturacionRecurrentePlantilla)
		{
			using (var td = dalServices.GetTransactionDescriptor(false))
			{
				return dalServices.GetBitacoraParaFacturacionRecurrentePlantilla(td, idFacturacionRecurrentePlantilla);
			}
		}

		/// <summary>
		/// Commits before returning the id the DAL gives the new log entry.
		/// </summary>
		public long InsertBitacoraFacturacionRecurrentePlantilla(BitacoraFacturacionRecurrentePlantilla entidad)
		{
			using (var td = dalServices.GetTransactionDescriptor())
			{
				var id = dalServices.InsertBitacoraFacturacionRecurrentePlantilla(td, entidad);
				td.Transaction.Commit();
				return id;
			}
		}

		#endregion



		#region Planificada facturacion recurrente.

		/// <summary>
		/// Each schedule of the company whose ProximaEjecucion is set and not later than fecha gets
		/// one new FacturacionRecurrente in state Creada, dated at that ProximaEjecucion.
		/// ProximaEjecucion then moves forward one period, so a schedule several periods behind
		/// catches up only one period per call. The insert and the schedule update share one
		/// transaction.
		/// </summary>
		public void SetupFacturacionRecurrenteIfNecesary(int idEmpresa, DateTime fecha)
		{
			// Buscar planificadas
			var planificadas = FacturacionRecurrentePlanificada.GetByIdEmpresa(idEmpresa, true);
			if (planificadas == null)
				return;

			foreach (var planificada in planificadas)
			{
				// Si la planificada no tiene prox ejecucion o prox ejecucion es mayor a hoy me voy a la otra
				if (!planificada.ProximaEjecucion.HasValue || fecha < planificada.ProximaEjecucion.Value)
					continue;

				FacturacionRecurrente recurrente;
				using (var td = dalServices.GetTransactionDescriptor(true))
				{
					// The template supplies TipoCfe and IdCaja; the schedule supplies the date,
					// the mail template and the name.
					var plantilla = FacturacionRecurrentePlantilla.Get(planificada.IdPlantillaFacturacionRecurrente);
					// Creo la facturacion recurrente
					recurrente = new FacturacionRecurrente
					{
						Fecha = planificada.ProximaEjecucion.Value,
						Estado = EstadoFacturacionRecurrente.Creada,
						IdFacturacionRecurrentePlanificada = planificada.Id,
						IdPlantillaCorreo = planificada.IdPlantillaCorreo,
						IdEmpresa = idEmpresa,
						TipoCfe = plantilla.TipoCfe,
						IdCaja = plantilla.IdCaja,
						NombrePlanificadaFacturacionRecurrente = planificada.Nombre
					};
					// The record is inserted before the next date is computed because its Fecha is
					// the current ProximaEjecucion. Daily adds CadaCuanto days and weekly adds
					// CadaCuanto × 7 days, so weekly with CadaCuanto 2 moves a Monday to the
					// Monday two weeks later. Any periodicity other than daily, weekly or monthly
					// leaves the date as it was.
					dalServices.InsertFacturacionRecurrente(td, recurrente);

					// Calculo la proxima ejecucion
					if (planificada.TipoPeriodicidad == TipoPeriodicidad.Diario)
						planificada.ProximaEjecucion = planificada.ProximaEjecucion.Value.AddDays(planificada.CadaCuanto);
					else if (planificada.TipoPeriodicidad == TipoPeriodicidad.Semanal)
						planificada.ProximaEjecucion = planificada.ProximaEjecucion.Value.AddDays(planificada.CadaCuanto * 7);
					else if (planificada.TipoPeriodicidad == TipoPeriodicidad.Mensual)
					{
						// Without DiaSemana, a set DiaMes keeps the day of month and adds
						// CadaCuanto months; AddMonths clamps to the month's end, so the 31st plus
						// one month lands on the 28th or 29th, and later periods start from that
						// clamped day. With neither set, the next date is the last day of the
						// month CadaCuanto months ahead: any January day with CadaCuanto 1 becomes
						// the first of January, plus two months, minus one day, the end of
						// February.
						if (planificada.DiaSemana.HasValue)
						{
							// Monthly by weekday: DiaSemana is cast to DayOfWeek (0 is Sunday),
							// and DiaMes picks which occurrence of that weekday becomes the next
							// date in the month CadaCuanto months ahead. The scan starts on day 1
							// of that month, and primerDiaDelMes keeps the month so a match that
							// spills into the next month can be detected.
							var calcularDesde = planificada.ProximaEjecucion.Value.AddMonths(planificada.CadaCuanto);
							calcularDesde = new DateTime(calcularDesde.Year, calcularDesde.Month, 1);
							var primerDiaDelMes = new DateTime(calcularDesde.Year, calcularDesde.Month, 1);
							// The count is tested before it is incremented and starts at 0, so
							// DiaMes 2 with Mondays sees 0, 1 and 2 on the first three Mondays and
							// stops at the third.
							var ordinalDia = 0;
							while (true)
							{
								if (calcularDesde.DayOfWeek == (DayOfWeek)planificada.DiaSemana.Value)
								{
									if (planificada.DiaMes.Value == ordinalDia)
									{
										// Primero chequeo que sea en el mes ya que todos los dias del mesa anterior cuando ordinalDia > 4 me corresponden
										if (calcularDesde.Month == primerDiaDelMes.Month)
										{
											planificada.ProximaEjecucion = calcularDesde;
											break;
										}

										// When the wanted occurrence spills into the next month,
										// the scan restarts at day 1 with the count one higher.
										// For example, DiaMes 4 asks for a fifth Monday in a month
										// that has only four. After the restart the scan stops at
										// the fourth Monday, the last one in the month. continue
										// skips the AddDays, so day 1 itself is tested again.
										calcularDesde = new DateTime(primerDiaDelMes.Year, primerDiaDelMes.Month, 1);
										ordinalDia = 1;
										continue;
									}

									ordinalDia++;
								}

								calcularDesde = calcularDesde.AddDays(1);
							}
						}
						else if (planificada.DiaMes.HasValue)
							planificada.ProximaEjecucion = planificada.ProximaEjecucion.Value.AddMonths(planificada.CadaCuanto);
						else
							planificada.ProximaEjecucion = new DateTime(planificada.ProximaEjecucion.Value.Year, planificada.ProximaEjecucion.Value.Month, 1).AddMonths(planificada.CadaCuanto + 1).AddDays(-1);	// Al setear el dia en cero me voy al ultimo dia del mes anterior de la fecha, por ende + 1.
					}
					// The advanced date is saved in the same transaction as the insert, so a
					// failure leaves the schedule still due and creates no record.
					dalServices.UpdateFacturacionRecurrentePlanificada(td, planificada);
					td.Transaction.Commit();
				}
				// Bitacoro
				new BitacoraFacturacionRecurrentePlanificada { Comentario = "Se creó una Factura Recurrente Planificada", Usuario = "system", FechaEntrada = DateTime.Now, IdFacturacionRecurrentePlanificada = planificada.Id }.Insert();
				new BitacoraFacturacionRecurrenteEjecutada { Comentario = "Se creó una Facturación Recurrente", Usuario = "system", FechaEntrada = DateTime.Now, IdFacturacionRecurrenteEjecutada = recurrente.Id }.Insert();
			}
		}

		#endregion

		#region Facturacion recurrente.

		/// <summary>
		/// Reads in this region and the next open a descriptor only around the DAL call and return
		/// without committing.
		/// </summary>
		public FacturacionRecurrente GetFacturacionRecurrenteAGenerar(EstadoFacturacionRecurrente estado, EstadoFacturacionRecurrente? estadoSecundario, int? id)
		{
			using (var td = dalServices.GetTransactionDescriptor())
			{
				return dalServices.GetFacturacionRecurrenteAGenerar(td, estado, estadoSecundario, id);
			}
		}

		/// <summary>
		/// Returns the first page and reports the total row count through totalRows. Later pages
		/// come from GetFacturacionRecurrenteWithFilterPage with the same filter and page size.
		/// </summary>
		public List<FacturacionRecurrente> GetFacturacionRecurrenteWithFilterFirst(FacturacionRecurrenteFilter filter, int pageSize, out int totalRows)
		{
			using (var td = dalServices.GetTransactionDescriptor(false))
			{
				return dalServices.GetFacturacionRecurrenteWithFilterFirst(td, filter, pageSize, out totalRows);
			}
		}

		public List<FacturacionRecurrente> GetFacturacionRecurrenteWithFilterPage(FacturacionRecurrenteFilter filter, int pageSize, int pageNumber)
		{
			using (var td = dalServices.GetTransactionDescriptor(false))
			{
				return dalServices.GetFacturacionRecurrenteWithFilterPage(td, filter, pageSize, pageNumber);
			}
		}

		/// <summary>
		/// Checks the requested transition against the stored state before writing. Confirmada is
		/// accepted only from Diferida or ConfirmacionConError, and Creada only from Diferida.
		/// Anulada is refused only while the record is still Creada and its Fecha is on or before
		/// today's midnight. Any other target state passes unchecked. sinLeyendasObligatorias only
		/// changes the log text.
		/// </summary>
		public void UpdateEstadoFacturacionRecurrente(int id, EstadoFacturacionRecurrente estado, bool sinLeyendasObligatorias, DateTime? fechaDiferida)
		{
			var facturacionRecurrente = GetFacturacionRecurrente(id);
			// No existe
			if (facturacionRecurrente == null)
				throw new ApplicationException(string.Format("No se pudo actualizar el estado de la Facturación Recurrente ya que la misma no existe.", id));

			// Si pasa a estado confirmada y no estaba diferida o con error al confirmar
			if (estado == EstadoFacturacionRecurrente.Confirmada && facturacionRecurrente.Estado != EstadoFacturacionRecurrente.Diferida && facturacionRecurrente.Estado != EstadoFacturacionRecurrente.ConfirmacionConError)
				throw new ApplicationException(string.Format("No se pudo actualizar el estado de la Facturación Recurrente a Confirmada ya que está en un estado no válido.", id));

			// Si pasa a anulada no estaba ni confirmada, ni diferida
			if (estado == EstadoFacturacionRecurrente.Anulada && facturacionRecurrente.Estado != EstadoFacturacionRecurrente.Confirmada && facturacionRecurrente.Estado != EstadoFacturacionRecurrente.Diferida && facturacionRecurrente.Estado == EstadoFacturacionRecurrente.Creada && facturacionRecurrente.Fecha <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
				throw new ApplicationException(string.Format("No se pudo actualizar el estado de la Facturación Recurrente a Anulada ya que está en un estado no válido.", id));
			
			// Si pasa a Creada solo pue venir de Diferida
			if (estado == EstadoFacturacionRecurrente.Creada && facturacionRecurrente.Estado != EstadoFacturacionRecurrente.Diferida)
				throw new ApplicationException(string.Format("No se pudo actualizar el estado de la Facturación Recurrente a Creada ya que está en un estado no válido.", id));
			
			using (var td = dalServices.GetTransactionDescriptor(true))
			{
				dalServices.UpdateEstadoFacturacionRecurrente(td, id, estado, null, fechaDiferida);
				td.Transaction.Commit();
			}

			var user = GetSessionUser();
			var login = user == null ? "system" : user.Login;

			string log;
			switch (estado)
			{
				case EstadoFacturacionRecurrente.Confirmada:
					log = "Se confirmó la Facturación Recurrente" + (sinLeyendasObligatorias ? " sin Documento Relacionado y/o Leyenda" : "");
					break;
				case EstadoFacturacionRecurrente.Anulada:
					log = "Se anuló la Facturación Recurrente";
					break;
				default:
					log = "Se actualizó el estado de la Facturación Recurrente";
					break;
			}

			new BitacoraFacturacionRecurrenteEjecutada { Comentario = log, Usuario = login, FechaEntrada = DateTime.Now, IdFacturacionRecurrenteEjecutada = id}.Insert();
		}

		public FacturacionRecurrente GetFacturacionRecurrente(int id)
		{
			using (var td = dalServices.GetTransactionDescriptor())
			{
				return dalServices.GetFacturacionRecurrente(td, id);
			}
		}

		#endregion

		#region Facturacion recurrente cfe.

		public FacturacionRecurrenteCfe GetFacturacionRecurrenteCfe(string uuid, bool getXml, bool getAdenda)
		{
			using (var td = dalServices.GetTransactionDescriptor())
			{
				return dalServices.GetFacturacionRecurrenteCfe(td, uuid, getXml, getAdenda);
			}
		}

		public List<FacturacionRecurrenteCfe> GetFacturacionRecurrenteCfeByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado, bool getXml, bool getAdenda)
		{
			using (var td = dalServices.GetTransactionDescriptor())
			{
				return dalServices.GetFacturacionRecurrenteCfeByRecurrente(td, id, estado, getXml, getAdenda);
			}
		}

		/// <summary>
		/// Does not remove the row: the CFE is loaded without XML or addenda, marked Anulada, and
		/// only its state is written back.
		/// </summary>
		public void DeleteFacturacionRecurrenteCfe(string uuid)
		{
			// Busco la factura
			var facturacionRecurrenteCfe = FacturacionRecurrenteCfe.Get(uuid, false, false);

			// Actualizo el estado
			facturacionRecurrenteCfe.Estado = EstadoFacturacionRecurrenteCfe.Anulada;

			using (var td = dalServices.GetTransactionDescriptor(true))
			{
				dalServices.UpdateEstadoFacturacionRecurrenteCfe(td, facturacionRecurrenteCfe);
				td.Transaction.Commit();
			}
		}

		/// <summary>
		/// Builds an Excel file under ExportExcelDirectory with a random GUID name, passing seven
		/// column widths for the single table. The file is read back, Base64-encoded and compressed
		/// into Datos, then deleted. The descriptor stays open while the file is generated.
		/// </summary>
		public ResultadoExportacion ExportarFacturacionRecurrenteCfeExcelByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado)
		{
			// Buscar datos
			using (var td = dalServices.GetTransactionDescriptor(false))
			{
				// Me aseguro que este creado el directorio de exportacion a excel
				if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
					Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);

				// Pass variables to the Exporter
				var fileName = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, Guid.NewGuid().ToString());
				var widthsColFacturas = new List<int> { 410, 175, 70, 90, 235, 80, 110 };
				int cantRegistros;

				var dataTable = dalServices.ExportarFacturacionRecurrenteCfeExcelByRecurrente(td, id, estado, out cantRegistros);

				var tablas = new List<List<System.Data.DataTable>> { new List<System.Data.DataTable> { dataTable } };
				var widthCols = new List<List<int>> { widthsColFacturas };
				ReportGenerator.GenerarExportacionExcelXL(tablas, fileName, widthCols);

				// Empaquetar resultado
				var resultado = new ResultadoExportacionComprimidaExcel { Datos = Common.Utils.ZlibUtils.ZlibCodecCompress( Convert.ToBase64String(File.ReadAllBytes(fileName))) };
				resultado.CntRegistrosExportados = cantRegistros;
				resultado.ExportacionExitosa = true;

				File.Delete(fileName);

				return resultado;
			}
		}

		#endregion

		#region Planificadas variables

		public List<Cliente> GetClientesByIdFacturacionRecurrentePlanificada(int idPlanificada)
		{
			using (var td = dalServices.GetTransactionDescriptor(false))
			{
				return dalServices.GetClientesByIdFacturacionRecurrentePlanificada(td, idPlanificada);
			}
		}

		/// <summary>
		/// Replaces all stored variable rows of a schedule in one transaction. It deletes the rows
		/// of every previously linked client, then inserts one row for each entry of clientes:
		/// Item1 is the client id and Item2 the values. NombreVariables comes from the schedule's
		/// template.
		/// </summary>
		public void GuardarClientesFacturacionRecurrentePlanificada(int id, List<Tuple<int, string>> clientes, bool sinVariables)
		{
			// Busco
			var planificada = FacturacionRecurrentePlanificada.Get(id);
			if (planificada == null)
				throw new ApplicationException(string.Format("No se pudo guardar la Configuración ya que no existe la Planificada de Facturación Recurrente {0}", id));

			var plantilla = FacturacionRecurrentePlantilla.Get(planificada.IdPlantillaFacturacionRecurrente);
			if (plantilla == null)
				throw new ApplicationException(string.Format("No se pudo guardar la Configuración ya que no existe la Plantilla de Facturación Recurrente {0}", planificada.IdPlantillaFacturacionRecurrente));

			// One instance is reused for every insert, and only ValorVariables changes between
			// clients.
			var variable = new PlanificacionRecurrenteVariable { IdPlanificada = id, NombreVariables = plantilla.Variables };

			// Buscar clientes anteriores
			var clientesAnteriores = Cliente.GetByIdFacturacionRecurrentePlanificada(id);
			using (var td = dalServices.GetTransactionDescriptor(true))
			{
				#region Borrar variables anteriores

				if (clientesAnteriores != null)
					foreach (var cliente in clientesAnteriores)
						dalServices.DeleteVariablesFacturacionRecurrente(td, cliente.Id, id);

				#endregion

				#region Insertar nuevas

				foreach (var cliente in clientes)
				{
					// With sinVariables, Item2 is ignored: a previously linked client keeps the
					// first value it had stored, and a new client gets null. When no clients were
					// linked before, ValorVariables is never assigned and keeps its initial value.
					if (sinVariables && clientesAnteriores != null)
					{
						variable.ValorVariables = null;
						if (clientesAnteriores.Any(x => x.Id == cliente.Item1))
						{
							var clienteEncontrado = clientesAnteriores.FirstOrDefault(x => x.Id == cliente.Item1);
							if (clienteEncontrado?.VariablesFacturacionRecurrente?.FirstOrDefault()?.ValorVariables != null)
								variable.ValorVariables = clienteEncontrado.VariablesFacturacionRecurrente[0].ValorVariables;
						}
					}

					if (!sinVariables)
						variable.ValorVariables = cliente.Item2;

					dalServices.InsertVariableFacturacionRecurrente(td, cliente.Item1, variable);
				}

				#endregion

				td.Transaction.Commit();
			}
			// The log is built from a reload after the commit. Null means all clients were
			// removed, more than one client gives the plural text and otherwise the singular one
			// is used, listing document number and business name per line.
			var clientesActualizados = Cliente.GetByIdFacturacionRecurrentePlanificada(id);
			var comentarioLog = clientesActualizados != null ? string.Join("\n", clientesActualizados.Select(x => x.NroDocumento + " : " + x.RazonSocial)) : "";

			// Loguear
			var user = GetSessionUser();
			var login = user == null ? "system" : user.Login;
			new BitacoraFacturacionRecurrentePlanificada { Comentario = clientesActualizados == null ? "Se borraron todos los clientes de la planificada" : clientesActualizados.Count > 1 ? (sinVariables ? "Se actualizaron los datos y se borraron las variables de los siguientes clientes:\n" : "Se actualizaron los siguientes datos de variables:\n") + comentarioLog : (sinVariables ? "Se actualizaron los datos y se borraron las variables del siguiente cliente: " : "Se actualizaron los siguientes datos de variables: ") + comentarioLog, Usuario = login, FechaEntrada = DateTime.Now, IdFacturacionRecurrentePlanificada = id}.Insert();
		}

		#endregion
	}
}
