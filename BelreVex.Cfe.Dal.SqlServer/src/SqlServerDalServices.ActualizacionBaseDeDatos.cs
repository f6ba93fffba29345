/*
 * Upgrades a SQL Server database's schema and data from a stored version to the newest one known
 * here, as one long chain of version-gated steps. Each step sits in its own if-block that runs
 * only when fromVersion is below that block's decimal threshold. The blocks are tested one after
 * another in source order: first a phase of SQL scripts run through RunScriptResource, then one
 * unconditional script, then a phase of helper calls that change data. All steps share one open
 * SqlConnection, one SqlTransaction and one append-mode log writer, and most blocks announce
 * "Actualización n de N" through db.UpdateProgress while advancing a shared counter. The version
 * is recorded and the transaction committed only after the last step; any exception rolls the
 * whole run back, is written to the log and is rethrown.
 */
using System;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using System.Data.SqlClient;
using System.IO;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Dal.SqlServer {
	public partial class SqlServerDalServices : IDalServices {
		/// <summary>
		/// fromVersion is the version the database holds now. It is compared with a decimal
		/// less-than against every threshold, so a value equal to a threshold counts as already
		/// applied and that block is skipped. True is the only value ever returned; failures leave
		/// as exceptions. The db object supplies the connection string and receives the progress
		/// reports, and it is also handed to RunScriptResource and to several helpers.
		/// </summary>
		public bool UpgradeDatabase(UcfeDatabase db, Decimal fromVersion) {
			// The log folder starts from the directory of the entry executable.
			// Path.GetDirectoryName returns null for a root path, and the next line handles that
			// case.
			string logPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
			// A non-null directory gets the subfolder log_files_Cfe appended. A null one falls
			// back to the process's current directory instead.
			logPath = logPath != null ? Path.Combine(logPath, "log_files_Cfe") : Directory.GetCurrentDirectory();
			// The folder is never created here. When the chosen directory does not exist, the log
			// goes to "." (the current directory) instead of raising an error, so a missing
			// log_files_Cfe folder moves the log file rather than stopping the upgrade.
			if (!Directory.Exists(logPath))
				logPath = ".";

			// Al iniciar, crear / actualizar un log de este proceso
			DateTime horaActual = DateTime.Now;
			// The file name uses the local year, month and day without zero padding, so a month of
			// 3 and a day of 7 give a name ending in "-3-7.log". The true argument opens the file
			// in append mode, so repeated runs on the same day add to one file instead of
			// overwriting it. The writer lives until the end of this method, after the finally
			// block below has written its last entry.
			using (StreamWriter stream = new StreamWriter(Path.Combine(logPath,
					string.Format("cfe_{0}-{1}-{2}.log", horaActual.Year, horaActual.Month, horaActual.Day)), true)) {
				// The header entry shows the starting version and the target version. Both are
				// formatted with the invariant culture, so the decimal separator is a point. The
				// target literal 20251120.6 equals the highest threshold tested in the chain, the
				// last block before InsertSchemaVersion, so the two values belong together
				// whenever steps are added.
				LogUtils.Write2LogEntry(string.Format(SqlTextCatalog.StringTable.Get(146089),
					fromVersion.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(",", "."),
					20251120.6m.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(",", ".")
					), stream);

				// The connection string comes from db. The using block closes and disposes the
				// connection when the method leaves, whether it succeeds or throws. Every call
				// below is handed this same conn.
				using (SqlConnection conn = new SqlConnection(db.ConnectionString)) {
					// Open and the BeginTransaction call after it sit outside the try. A failure
					// in either propagates without a rollback attempt, without
					// WriteExceptionDetails and without the final progress report; only the using
					// blocks clean up.
					conn.Open();
					// One local transaction covers the whole upgrade. ADO.NET requires every
					// SqlCommand on a connection with a pending local transaction to carry that
					// transaction, or execution throws InvalidOperationException. That is why tran
					// is passed to every script and helper call below, and why nothing done
					// through it becomes durable before the Commit near the end.
					SqlTransaction tran = conn.BeginTransaction();
					// The try spans every step, the version insert and the commit, so an exception
					// from any of them reaches the single catch below.
					try {
						// num is the 1-based number of the next step to announce. Each "num++"
						// inside string.Format uses the current value and then increments it. The
						// first executed block therefore shows "Actualización 1 de N" and leaves
						// num at 2; blocks that call UpdateProgress twice consume two numbers.
						int num = 1;
						// dbUpdates is derived from the same fromVersion and is used only as the N
						// in the progress text. Nothing in this method compares num against it, so
						// a step added to the chain gets consistent numbering on screen only when
						// this count grows with it.
						int dbUpdates = NumberOfDbUpdates(fromVersion);
						// Thresholds are compared as decimal values. A fromVersion of exactly
						// 20130604.1 is not less, so this block is skipped. A value of 20130604.0
						// or 0 runs it, and because no block uses else, it also runs every later
						// block whose threshold is higher.
						if (fromVersion < 20130604.1m) {
							// RecompressEmittedXml runs ahead of the first script and takes num by
							// reference. Whatever numbering it consumes carries over into the
							// announcement on the next line.
							RecompressEmittedXml(db, ref num, dbUpdates, stream);
							// In every block the announcement comes before the work, so the
							// displayed number names the step now running. If the script throws,
							// the last message shown still points at it.
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// Every RunScriptResource call in this method passes the same trailing
							// 0 and 99. Only the script name changes between steps; it is given
							// here as a literal and further down often as a catalog lookup.
							RunScriptResource(db, "201306041_create_db.sql", conn, tran, stream, 0, 99);
						}

						// The blocks are separate if statements rather than an else-if chain. A
						// database at 20130623.1 fails this test and the one above, then passes
						// every test from 20130709.1 onward. Each run therefore applies exactly
						// the blocks whose thresholds are above the stored version, in source
						// order.
						if (fromVersion < 20130623.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201306231_activate_constraints.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130709.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201307091_crea_tabla_maquinas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130722.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201307221_define_CFe_do_panel.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130827.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201308271_mas_campos_ventas_maquinas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130830.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201308301_proc_update_ventas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130902.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201309021_create_prc_impresion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130912.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201309121_create_prc_impresion_parcial.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130914.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201309141_cambia_prc_impresion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130915.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201309151_cambia_prc_impresion_parcial.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20130918.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201309181_moneda_desde_configuracion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131004.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201310041_prc_finalizar_venta_pago_caja.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131010.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201310101_ventas_reabiertas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131020.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201310201_prc_finalizar_venta_pago_caja.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131112.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201311121_indica_cajas_presentes.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131114.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201311141_corrige_indica_cajas_presentes.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131127.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201311271_conversion_monedas_automatico.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20131219.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201312191_nuevo_envase_en_impresion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140119.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201401191_fecha_formateada.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140211.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201402111_safrona.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140321.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201403211_redondeo_cfe_descuento.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140324.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201403241_autorizo_exoneracion_admin.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140325.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201403251_fixes_exoneracion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140428.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201404281_add_rq_paymethods.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140523.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201405231_add_apertura_to_printerproduct.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140530.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201405301_change_paymethod_columns.sql", conn, tran, stream, 0, 99);
							// The helper runs right after this block's script, inside the same
							// block, and receives tran plus num by reference. Any announcements it
							// makes are numbered after this block's and before the 20140607.1
							// block's.
							ExecuteDdlInNewTransaction(db, conn, tran, ref num, dbUpdates, stream);
						}

						// After the helper above, num holds whatever value that helper left
						// behind, so this announcement continues from there.
						if (fromVersion < 20140607.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201406071_add_productas_reg_price.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140611.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201406111_zoho_add_productostable.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140707.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201407071_add_blanquear_ventas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140715.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201407151_agrega_fecha_a_pagos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140818.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201408181_add_columna_fecha_servidor.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140903.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201409031_modifica_prc_ventas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140905.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201409051_resr_admin_grupo_pagos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20140925.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201409251_MonedaCodigoCategoriaPago.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141007.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201410071_nombre_empresa.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141013.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201410131_cambia_impresion_parcial.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141018.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// This threshold also gates the second zoho script nested in the
							// 20141126.1 block below. That script therefore runs only for
							// databases that run this block too.
							RunScriptResource(db, "201410181_zoho_customers.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141117.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201411171_dev_account.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141121.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201411211_printers.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141125.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201411251_header.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141126.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201411261_sales.sql", conn, tran, stream, 0, 99);
							// The nested test is narrower than the enclosing one. A database below
							// 20141018.1 also gets this second script, while one between
							// 20141018.1 and 20141126.1 gets only 201411261_sales.sql. For an old
							// database it runs after both the 20141018.1 block above and the sales
							// script, and it does not advance num.
							if (fromVersion < 20141018.1m)
								RunScriptResource(db, "2014101801_zoho_customers.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141202.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201412021_statistical_parameters.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141210.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201412101_zoho_productos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20141226.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201412261_clients.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150101.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201501011_TP_ext.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150102.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201501021_time_now.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150114.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201501141_statistical_parameters.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150119.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201501191_men_login_time.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150327.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201503271_journal_char.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150329.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201503291_approval_check.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150520.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201505201_qks_crud.sql", conn, tran, stream, 0, 99);
							// InformaProcesoUpdate follows the script inside the same block and
							// receives no db and no progress number, so the counter moves by one
							// for the pair.
							InformaProcesoUpdate(conn, tran, stream);
						}

						if (fromVersion < 20150527.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201505271_ie_unify.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150609.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201506091_productos_ajuste.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150611.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201506111_productos_ajuste.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150624.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201506241_productos_ext_pk.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150722.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201507221_men_fx.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150827.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201508271_men_fx.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150905.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201509051_prod_costprice.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150907.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201509071_ve_consumeproducts.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150911.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201509111_zoho_addresponseandstatuses.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150922.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201509221_prc_sales_categ.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20150930.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201509301_men_fx_descompomer.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20151111.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201511111_ctrl_iva_lang.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20151125.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201511251_fix_not_null_censatregistry.sql", conn, tran, stream, 0, 99);
							// This block announces twice and so advances num by two: once for the
							// script and once for ProcedimientoVacaciones, which runs after the
							// script on the same transaction.
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ProcedimientoVacaciones(conn, tran, stream);
						}

						if (fromVersion < 20151216.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// From this block on, many script names are not literals. They are
							// fetched from SqlTextCatalog.StringTable by numeric key at run time,
							// and the key must resolve to the intended script name for
							// RunScriptResource to run it.
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(147912), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20151231.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// Unlike the helpers above that take num by reference,
							// CopiaLogoALaTabla receives num by value. Any change it makes to its
							// copy does not reach this method's counter, and the next block
							// continues from the counter kept here.
							CopiaLogoALaTabla(db, conn, tran, stream, num, dbUpdates);
						}

						if (fromVersion < 20160109.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201601091_fixes_num_cabeza.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160122.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201601221_cajas_ext_codigos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160206.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201602061_id_cajero_vendedor.sql", conn, tran, stream, 0, 99);
						}

						// Two thresholds with the same integer part are ordered by their fraction.
						// A database stored at 20160206.1 skips the block above but runs this one,
						// because 20160206.1 < 20160206.2.
						if (fromVersion < 20160206.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201602062_camion_auditor.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160208.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201602081_men_lote_facturacion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160301.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// Like the CopiaLogoALaTabla block, this one runs only a helper and no
							// script. It still announces and consumes one number, and the helper
							// gets conn, tran and the log writer but not db.
							ActualizaCategorias(conn, tran, stream);
						}

						if (fromVersion < 20160306.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201603061_alter_level_txt.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160624.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ActualizaEnvasesGrupos(conn, tran, stream);
						}

						if (fromVersion < 20160625.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201606251_digits_for_check.sql", conn, tran, stream, 0, 99);
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// Two announcements again: first the script, then ManejaDatetimeRaro.
							// The next block's RegistraDatetimeRaro is gated by 20160625.2, so a
							// database below 20160625.1 runs all three, in this order.
							ManejaDatetimeRaro(conn, tran, stream);
						}

						if (fromVersion < 20160625.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RegistraDatetimeRaro(conn, tran, stream);
						}

						// 20160625.3 and .4 are consecutive fractions of one integer part. A
						// database at 20160625.2 runs both blocks; one at .3 runs only the .4
						// block.
						if (fromVersion < 20160625.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148112), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160625.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148137), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160714.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201607141_ie_lote_429.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160714.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201607142_img_misanex_pagos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160714.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201607143_add_instance_printers_config.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160718.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201607181_remitos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160729.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201607291_estados_mejorados.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20160923.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201609231_esco_rchs_registries.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161018.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201610181_industry.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161102.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201611021_men_lote_facturacion_revisado.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161102.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148362), conn, tran, stream, 0, 99);
						}

						// The fractions .2, .4, .6 and .8 of 20161102 split one integer part into
						// ordered steps. A database at 20161102.5 skips the .2 and .4 blocks and
						// runs .6, .8, .9 and .93.
						if (fromVersion < 20161102.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148387), conn, tran, stream, 0, 99);
						}

						// This threshold is shared with UpdateEmpresasHomologation in the data
						// phase. That helper runs for exactly the databases that run this script,
						// but only after every first-phase script and the unconditional one.
						if (fromVersion < 20161102.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148412), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161102.8m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148437), conn, tran, stream, 0, 99);
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// The helper after the script consumes a second number. Both steps
							// belong to the 20161102.8 threshold and run back to back on the same
							// transaction.
							PreciosFixes(conn, tran, stream);
						}

						if (fromVersion < 20161102.9m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148462), conn, tran, stream, 0, 99);
						}

						// The fractions compare as decimal values, not as integers after the
						// point. 20161102.93 is greater than 20161102.9, so a database stored at
						// 20161102.9 still runs this block, while one at 20161102.95 does not.
						if (fromVersion < 20161102.93m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "2016110293_alter_EF.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161109.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201611091_arglan.sql", conn, tran, stream, 0, 99);
							// As in the 20140530.1 block, a helper taking num by reference follows
							// the script. Any numbers it uses fall between this block's
							// announcement and the 20161115.1 block's.
							ExecuteUpgradeStep(db, conn, tran, ref num, dbUpdates, stream);
						}

						if (fromVersion < 20161115.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201611151_loteids_duplicados.sql", conn, tran, stream, 0, 99);
							// CreateDefaultPriceLists runs after 201611151_loteids_duplicados.sql
							// in the same transaction. Whatever the script changed is visible to
							// the helper's commands even though nothing is committed yet.
							CreateDefaultPriceLists(db, conn, tran, ref num, dbUpdates, stream);
						}

						if (fromVersion < 20161121.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201611211_remitos_comportamiento_con_garantia.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161201.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148589), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20161212.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148614), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170104.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201701041_ECF.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170110.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201701101_remito_costeo_absoluto_y_licitacion_requerida.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170113.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201701131_afecho_y_agregalizador_recepcion_detalle_tmp.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170131.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201701311_recepcion_dejar_en_historico.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170208.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201702081_corrige_remito_entre_estados_complejos.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170216.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201702161_afectados_notas_de_credito.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170227.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201702271_remitos_con_costo_y_afectacion_o_bonificado.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170228.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201702281_cenfe_recepcion_en_CC_: cambios_de_precio_y_importe.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170302.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201703021_cenfe_recepcion_detalle_sumar_totaldetalle_a_totaldocumento.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170306.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(148864), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170313.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201703131_cenfe_recepcion_detalle_uso_condicion_ventas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170321.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201703211_cenfe_trigger_id_fix.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170403.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201704031_fe_factura_conpagos_max_palabras.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170414.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201704141_rp_stock.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170418.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201704181_cenfe_remito_opt_precios.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170424.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201704241_ecfr.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170505.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201705051_reemplaza_pos_14_por_Actualizacion.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170511.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201705111_rp_tempo_fiscals_y_latis.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170518.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201705181_afecta_ventas.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170523.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, "201705231_camiones_zona_y_vendedores.sql", conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170523.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149139), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170615.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149164), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170628.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149189), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170829.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149214), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170904.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149239), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20170918.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149264), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180119.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149289), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180123.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149314), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180208.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149339), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180213.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149364), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180327.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149389), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180427.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149414), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180511.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149439), conn, tran, stream, 0, 99);
						}

						// A database stored at 20180515.5 still runs this block, since .5 is below
						// .7. One at 20180515.7 or above skips it.
						if (fromVersion < 20180515.7m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149464), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180517.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149489), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180524.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149514), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180912.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149539), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20180929.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149564), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181005.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149589), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181022.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149614), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181024.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149639), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181106.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149664), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181125.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149689), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181221.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149714), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181221.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149739), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181221.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149764), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190114.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149789), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190215.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149814), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190520.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149839), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190819.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149864), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190822.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149889), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190826.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149914), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20190919.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149939), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20191104.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149964), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20191107.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(149989), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20191118.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150014), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20191129.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150039), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200127.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150064), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200203.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150089), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200205.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150114), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200206.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150139), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200214.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150164), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200219.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150189), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200306.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150214), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200326.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150239), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200407.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150264), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200421.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150289), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200609.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150314), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200623.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150339), conn, tran, stream, 0, 99);
						}

						// Thresholds need not rise in source order. This 20200515.5 block runs
						// after the 20200609.1 and 20200623.1 blocks when all three apply. A
						// database at 20200601 skips it while still running those two.
						if (fromVersion < 20200515.5m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150364), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200714.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150389), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20200902.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150414), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20201006.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150439), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20201028.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150464), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210106.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150489), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210128.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150514), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210204.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150539), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210325.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150564), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210413.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150589), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210413.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150614), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210413.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150639), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210414.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150664), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210415.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150689), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210503.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150714), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210525.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150739), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210615.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150764), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210712.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150789), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210720.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150814), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210722.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150839), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210723.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150864), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210906.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150889), conn, tran, stream, 0, 99);
						}

						// This block tests the same threshold as the one above, so the two run
						// together or not at all. Each has its own catalog key and its own
						// progress number.
						if (fromVersion < 20210906.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150914), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20210906.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150939), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211011.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150964), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211015.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(150989), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211019.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151014), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211027.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151039), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211214.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151064), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211215.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151089), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211216.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151114), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20211217.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151139), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220311.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151164), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220317.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151189), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220322.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151214), conn, tran, stream, 0, 99);
						}

						// Another threshold lower than its neighbours. For a database below
						// 20220207.3, this script runs after the 20220322.1 block's script. A
						// database between 20220207.3 and 20220311.1 skips it but runs the three
						// blocks above.
						if (fromVersion < 20220207.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151239), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220418.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151264), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220422.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151289), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220518.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151314), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220527.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151339), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220602.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151364), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220613.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151389), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220621.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151414), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220704.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151439), conn, tran, stream, 0, 99);
							// InsertarOActualizarClientSecretMicrosoft runs in the script phase
							// here, directly after this block's script. The 20240219.5 and
							// 20251010.2 blocks of the data phase call it again, so a database
							// below 20220704.3 calls it three times. It receives no log writer, so
							// this method writes nothing about it to the log.
							InsertarOActualizarClientSecretMicrosoft(conn, tran);
						}

						if (fromVersion < 20220704.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151464), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220712.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151489), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220721.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151514), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220722.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151539), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220802.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151564), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20220808.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151589), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20221021.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151614), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20221118.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151639), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20221220.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151664), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20221223.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151689), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230105.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151714), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230207.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151739), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230302.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151764), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230414.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151789), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230421.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151814), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230512.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151839), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230512.5m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151864), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230525.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151889), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230609.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151914), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230829.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151939), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230829.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151964), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20230915.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(151989), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20231009.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152014), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20231009.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152039), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20231221.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152064), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240108.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152089), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240117.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152114), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240215.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152139), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240219.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152164), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240219.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152189), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240219.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152214), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240228.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152239), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240228.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152239), conn, tran, stream, 0, 99);
						}

						// One threshold guards four scripts and four announcements, so a database
						// below 20240322.6 advances num by four within this block.
						// StoreDefaultSetting in the data phase uses the same threshold.
						if (fromVersion < 20240322.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152264), conn, tran, stream, 0, 99);
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152289), conn, tran, stream, 0, 99);
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152316), conn, tran, stream, 0, 99);
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152343), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240517.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152370), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240523.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152395), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240605.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152420), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240613.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152445), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240617.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152470), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240701.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152495), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240705.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152520), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20240827.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152545), conn, tran, stream, 0, 99);
						}

						// Five scripts share a single announcement, so num moves by one for all of
						// them. The threshold 20240322.7 is lower than the blocks just above it. A
						// database at 20240322.6 skips the four-script block yet still runs these
						// five, while one at 20240701 skips them and runs the 20240705.1 and
						// 20240827.1 blocks.
						if (fromVersion < 20240322.7m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152570), conn, tran, stream, 0, 99);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152595), conn, tran, stream, 0, 99);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152622), conn, tran, stream, 0, 99);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152649), conn, tran, stream, 0, 99);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152676), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20241004.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152703), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20241022.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152728), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20241108.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152753), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20241119.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152778), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20241203.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152803), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20241220.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152828), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250102.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152853), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250103.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152878), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250108.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152903), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250113.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152928), conn, tran, stream, 0, 99);
						}

						// The 20250114 blocks use fractions .1, .2, .4, .5, .6, .8 and .9. A
						// database recorded at 20250114.3 runs only the .4, .5, .6, .8 and .9
						// blocks of this group, in that order.
						if (fromVersion < 20250114.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152953), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250114.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(152978), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250114.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153003), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250114.5m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153028), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250114.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153053), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250114.8m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153078), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250114.9m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153103), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250326.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153128), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250404.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153153), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250429.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153178), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250520.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153203), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250611.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153228), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250716.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153253), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250717.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153278), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20250908.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153303), conn, tran, stream, 0, 99);
						}

						// This is the last threshold of the script phase. A database at or above
						// 20251105.2 runs no first-phase script and goes straight to the
						// unconditional script below.
						if (fromVersion < 20251105.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153328), conn, tran, stream, 0, 99);
						}

						// This announcement takes its format string from the catalog and passes
						// num without incrementing it. The next announcing block therefore
						// receives the same value.
						db.UpdateProgress(string.Format(SqlTextCatalog.StringTable.Get(153353), num, dbUpdates), -1);
						// This script has no version test and runs on every upgrade, whatever
						// fromVersion is. It runs after all versioned first-phase scripts and
						// before any data-phase step, so even a database already at the newest
						// version runs it whenever this method is called.
						RunScriptResource(db, "201511241_trx_mig_tabs_normales.sql", conn, tran, stream, 0, 99);

						// The data phase starts its version tests again from old thresholds. Its
						// helpers run only after every first-phase script, including those with
						// far higher thresholds. A database at 20161102.5, for example, runs
						// UpdateEmpresasHomologation after the script gated by 20251105.2, not
						// next to the 20161102.6 script.
						if (fromVersion < 20161102.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							UpdateEmpresasHomologation(conn, tran, stream);
						}

						// RecalculateEmpresaCounters is gated by 20170221.1, which matches no
						// first-phase threshold. Its only ordering within this method is that all
						// first-phase scripts and the unconditional script have already run.
						if (fromVersion < 20170221.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RecalculateEmpresaCounters(conn, tran, stream);
						}

						// Two announcements and two numbers: ResetEmpresaSettings, then
						// ConvertEmailActionsToTemplates. Both share the 20170505.1 threshold with
						// the first-phase 201705051 script, which has already run by this point.
						if (fromVersion < 20170505.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ResetEmpresaSettings(conn, tran, stream);
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ConvertEmailActionsToTemplates(conn, tran, stream);
						}

						if (fromVersion < 20170628.2m) {
							// RefreshEmpresaConfiguration is gated by 20170628.2, just above the
							// first-phase 20170628.1 script. A database at exactly 20170628.1
							// skips that script but still gets this helper.
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RefreshEmpresaConfiguration(conn, tran, stream);
						}

						if (fromVersion < 20170824.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// ConfigurePfeSistarbancUrl is called again by the 20181022.1 block
							// below. Below 20170824.1 it runs twice; between 20170824.1 and
							// 20181022.1 it runs once; from 20181022.1 up it does not run.
							ConfigurePfeSistarbancUrl(conn, tran, stream);
						}

						if (fromVersion < 20170920.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							AddDefaultValidatorConfigs(conn, tran, stream);
						}

						if (fromVersion < 20170926.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							EnsureParametroNvDeSistema(conn, tran, stream);
						}

						if (fromVersion < 20171031.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							SeedMailTemplateParameters(conn, tran, stream);
						}

						// This block announces a number and does nothing else, so for databases
						// below 20171102.1 it only moves the counter on by one.
						if (fromVersion < 20171102.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
						}

						if (fromVersion < 20180319.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ExecuteBulkUpdate(conn, tran, stream);
						}

						if (fromVersion < 20180517.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ApplyEmpresaDefaults(conn, tran, stream);
						}

						if (fromVersion < 20180720.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// This script is executed from the data phase. Unlike first-phase
							// scripts, it runs after the unconditional script and after the
							// helpers above it.
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153489), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20181022.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ConfigurePfeSistarbancUrl(conn, tran, stream);
						}

						if (fromVersion < 20200312.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// SeedFullMailTemplateSetting is called from five blocks, gated by
							// 20200312.2, 20201207.1, 20210604.1, 20210726.1 and 20220207.2. A
							// database below 20200312.2 calls it five times; one at 20210101 calls
							// it three times, once for each threshold still above it.
							SeedFullMailTemplateSetting(conn, tran, stream);
						}

						if (fromVersion < 20200921.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							UpsertParametroNvDeSistemaFlag(conn, tran, stream);
						}

						if (fromVersion < 20201207.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							SeedFullMailTemplateSetting(conn, tran, stream);
						}

						if (fromVersion < 20210315.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							ReencryptPeriodoConnectionStrings(conn, tran, stream);
						}

						if (fromVersion < 20210604.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							SeedFullMailTemplateSetting(conn, tran, stream);
						}

						if (fromVersion < 20210720.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// SetGeoitdUrlFlags appears under 20210720.1, 20250626.1 and
							// 20251120.2. In one run it is called once for each of these
							// thresholds that lies above fromVersion, and the last call made is
							// the one gated by the highest of them.
							SetGeoitdUrlFlags(conn, tran, stream);
						}

						if (fromVersion < 20210726.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							SeedFullMailTemplateSetting(conn, tran, stream);
						}

						if (fromVersion < 20220207.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							SeedFullMailTemplateSetting(conn, tran, stream);
						}

						if (fromVersion < 20240215.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// SetLannoraUrlFlags runs again at 1594, so a database below
							// 20240215.1 executes it twice, the later call last.
							SetLannoraUrlFlags(conn, tran, stream);
						}

						if (fromVersion < 20240219.5m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// This is the second call site of this helper, again with no log
							// writer. A database between 20220704.3 and 20240219.5 reaches its
							// first call here.
							InsertarOActualizarClientSecretMicrosoft(conn, tran);
						}

						if (fromVersion < 20240322.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// StoreDefaultSetting gets neither the log writer nor db. It shares
							// its threshold with the four-script block of the first phase, so when
							// both apply it runs after those scripts.
							StoreDefaultSetting(conn, tran);
						}

						// Like the 20171102.1 block, this one only announces and advances num.
						if (fromVersion < 20240703.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
						}

						if (fromVersion < 20240322.7m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// This helper uses the 20240322.7 threshold of the five-script
							// first-phase block. It runs for the same databases, after those
							// scripts and after the higher-threshold block above it.
							SetDgiContactUrlFlags(conn, tran, stream);
						}

						if (fromVersion < 20250626.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// This is the second of three SetGeoitdUrlFlags call sites. A database
							// between 20210720.1 and 20250626.1 reaches its first call here.
							SetGeoitdUrlFlags(conn, tran, stream);
						}

						if (fromVersion < 20250820.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							SetLannoraUrlFlags(conn, tran, stream);
						}

						if (fromVersion < 20251010.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// This is the last of three call sites for this helper. For a database
							// between 20240219.5 and 20251010.2, it is the only one that runs.
							InsertarOActualizarClientSecretMicrosoft(conn, tran);
						}

						if (fromVersion < 20251020.1m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// ResetUserPermissions receives conn, tran and the writer, like most
							// data-phase helpers. When both apply, it runs after the helper in the
							// 20251010.2 block.
							ResetUserPermissions(conn, tran, stream);
						}

						if (fromVersion < 20251120.2m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// When this block and the 20250626.1 block both run, this later call
							// is the last to act on whatever the helper sets.
							SetGeoitdUrlFlags(conn, tran, stream);
						}

						if (fromVersion < 20251120.3m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							// Two scripts run in the data phase with thresholds just below the
							// target version. They run after every helper above, so any rows those
							// helpers wrote are visible to them within the same transaction.
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153514), conn, tran, stream, 0, 99);
						}

						if (fromVersion < 20251120.4m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							RunScriptResource(db, SqlTextCatalog.StringTable.Get(153539), conn, tran, stream, 0, 99);
						}

						// InsertFechaLimiteDgiParametro and UpsertFechaLimiteDgiParametro are
						// gated by consecutive thresholds. A database below 20251120.5 runs the
						// insert and then the upsert; one at exactly 20251120.5 runs only the
						// upsert; one at 20251120.6 or above runs neither.
						if (fromVersion < 20251120.5m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							InsertFechaLimiteDgiParametro(conn, tran, stream);
						}

						if (fromVersion < 20251120.6m) {
							db.UpdateProgress(string.Format("Actualización {0} de {1}…", num++, dbUpdates), -1);
							UpsertFechaLimiteDgiParametro(conn, tran, stream);
						}

						// InsertSchemaVersion runs after every step and inside the same
						// transaction. Whatever it writes becomes visible only with the commit,
						// and if an exception occurs before or during the commit it is undone
						// together with the steps.
						InsertSchemaVersion(conn, tran);

						// Commit is the single point where work done through tran becomes durable.
						// Anything executed through the transaction before an exception is rolled
						// back with it in the catch below.
						tran.Commit();
					} catch (Exception ex) {
						// Rollback sits in its own try with an empty catch. A failure while
						// rolling back, such as on a broken connection, cannot replace the
						// original exception, which is still logged and rethrown below.
						try {
							tran.Rollback();
						} catch {
						}
						// The details go to the same daily log as the step output, before the
						// rethrow, while the writer is still open.
						WriteExceptionDetails(ex, stream);
						// A bare throw rethrows ex with its original stack trace, so callers see
						// the failing step's own exception rather than a wrapper.
						throw;
					} finally {

						// Informar la finalización de la actualización
						db.UpdateProgress(string.Empty, 100);
						// The finally body runs after a commit and after a rethrown failure alike.
						// The completion progress of 100 and this entry are therefore produced
						// even when the upgrade was rolled back. It runs before the enclosing
						// using blocks dispose the connection and close the writer, so the log
						// write still has an open stream.
						LogUtils.Write2LogEntry("BASE ACTUALIZADA...", stream);
					}
				}
			}
			// This line is reached only when the try completed without an exception; the method
			// has no path that returns false.
			return true;
		}
	}
}
