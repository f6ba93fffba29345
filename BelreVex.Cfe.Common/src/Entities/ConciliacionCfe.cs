/*
 * Represents one CFE reconciliation run for a company and passes each data operation straight to
 * EntityServices: saving, loading, starting emitted or received reconciliations, reading results
 * and mailing them. EnviarResultadoPorMail is the only method with its own logic. It turns the
 * run's Filtro, Estado and company name into a mail subject and body, then saves a
 * NotificacionMail. On success it attaches two result files. On error it sends a short failure
 * notice with no attachments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
    public class ConciliacionCfe: EntityBase
	{        
		public ConciliacionCfe()
        {
        }
        
        [DataMember]
        public Int32 Id { get; set; }
        
        [DataMember]
        public Int32 IdEmpresa { get; set; }
        
        /// <summary>
        /// EnviarResultadoPorMail looks for the substring "CFEPR" here to choose between "emitidos"
        /// and "recibidos" wording, so Filtro must not be null when a result is mailed.
        /// </summary>
        [DataMember]
        public String Filtro { get; set; }
        
        [DataMember]
        public String NombreArchivo { get; set; }
        
        [DataMember]
        public Nullable<Decimal> Tiempo { get; set; }
        
        [DataMember]
        public String Email { get; set; }
        
        /// <summary>
        /// In the success mail, GeneradaConErrores changes both the subject suffix and the body
        /// wording; any other value counts as a successful run.
        /// </summary>
        [DataMember]
        public EstadoConciliacionCfe Estado { get; set; }
        
        [DataMember]
        public String RutEmpresa { get; set; }
        
        /// <summary>
        /// Used only as the last part of the success subject, after "en".
        /// </summary>
        [DataMember]
        public String NombreFantasiaEmpresa { get; set; }        
        
        public void Update()
        {
            EntityServices.UpdateConciliacionCfe(this);
        }
        
        public void Insert()
        {
      		EntityServices.InsertConciliacionCfe(this);            
        }
        
        public static ConciliacionCfe Get(Int32 id)
        {
        	return EntityServices.GetConciliacionCfe(id);
        }
        
        /// <summary>
        /// The nullable id goes to EntityServices unchanged; this class does not read or change it.
        /// </summary>
        public static ConciliacionCfe GetConciliacionCfeAGenerar(Nullable<Int32> id)
        {
        	return EntityServices.GetConciliacionCfeAGenerar(id);
        }
        
        public static Int32 ConciliarCfe(CfeEmitidoFilter filter, String archivo, String nombreArchivo)
        {
        	return EntityServices.ConciliarCfe(filter, archivo, nombreArchivo);
        }
        
        public static Int32 ConciliarCfeRecibidos(DateTime fechaDesde, DateTime fechaHasta, Int32 idEmpresa)
        {
        	return EntityServices.ConciliarCfeRecibidos(fechaDesde, fechaHasta, idEmpresa);
        }
        
        public static String ConsultarResultado(Int32 id)
        {
        	return EntityServices.ConsultarResultadoConciliacion(id);
        }
        
        public static String ConsultarResultadoDescarga(Int32 id)
        {
        	return EntityServices.ConsultarResultadoConciliacionDescarga(id);
        }
        
        public static void EnviarPorMail(Int32 id, String mail)
        {
        	EntityServices.EnviarConciliacionPorMail(id, mail);
        }
        
        /// <summary>
        /// The error flag picks the branch. When it is false, file and file2 both become
        /// attachments; when it is true, neither path is read and only the failure notice is sent.
        /// </summary>
        public static void EnviarResultadoPorMail(ConciliacionCfe conciliacion, String file, String mail, Boolean error, String file2)
        {
        	if(!error)
        	{
        		// Only file is tested. file2 must also exist, because File.ReadAllBytes throws
        		// FileNotFoundException when it does not.
        		if(System.IO.File.Exists(file))
				{
	        		// Se envia el archivo por mail.
					Byte[] fileContent = System.IO.File.ReadAllBytes(file);
		        	AdjuntoNotificacionMail afil1 = new AdjuntoNotificacionMail {
						Content = fileContent,
		                Name = Path.GetFileName(file)
					};
		        	
		        	Byte[] fileContent2 = System.IO.File.ReadAllBytes(file2);
		        	AdjuntoNotificacionMail afil2 = new AdjuntoNotificacionMail {
						Content = fileContent2,
		                Name = Path.GetFileName(file2)
					};
		        	
		        	// Example: if Filtro contains "CFEPR", Estado is not GeneradaConErrores and
		        	// NombreFantasiaEmpresa is N, the subject is "Trx: Resultados de conciliacion
		        	// CFE emitidos (generado exitosamente) en N".
		        	String subject = String.Format(
		        		@"Trx: Resultados de conciliacion CFE " + (conciliacion.Filtro.Contains("CFEPR") ? "emitidos" : "recibidos") + @"{0} en {1}",
		        		(conciliacion.Estado == EstadoConciliacionCfe.GeneradaConErrores ? " (generado con errores)" : " (generado exitosamente)"), conciliacion.NombreFantasiaEmpresa);
		        	// {0} is the send time, formatted with the current culture. {1} says
		        	// "planillas" (plural) for an errored run and "planilla" (singular) otherwise,
		        	// even though two files are always attached.
		        	String body    = String.Format(
		        		@"<p style='color: black; font-family: Calibri, Helvetica, Arial, sans-serif; -webkit-text-size-adjust: none;'>Fecha: <strong>{0}</strong><br />" + "<br />Adjunto{1}",
		                DateTime.Now, (conciliacion.Estado == EstadoConciliacionCfe.GeneradaConErrores ? " planillas con la siguiente informacion:<br />- Resultado operativa" : " planilla con resultado de operativa"));
		        	
		        	NotificacionMail notification = new NotificacionMail(subject, body) { IdEmpresa = conciliacion.IdEmpresa, MailTo = mail };
		        	notification.Insert(false, new List<AdjuntoNotificacionMail>{afil1, afil2});
				}
				else
				{
					// Reached when the run succeeded but file is missing; no notification is
					// saved, and the exception carries the run's Id.
					throw new ApplicationException(String.Format("No se pudo enviar el archivo por mail porque el archivo no existe ningun archivo en la conciliación {0}", conciliacion.Id));
				}
        	}
			else
        	{
        		// The subject always ends with the same error suffix, and the body names
        		// NombreArchivo instead of a date.
        		String subject = @"Trx: Resultados de conciliacion CFE " + (conciliacion.Filtro.Contains("CFEPR") ? "emitidos" : "recibidos") + @": error al generar reporte de conciliacion";
	        	String body    = @"<p style='color: black; font-family: Calibri, Helvetica, Arial, sans-serif; -webkit-text-size-adjust: none;'>Error al generar reporte de conciliacion: " + conciliacion.NombreArchivo;
	        	
	        	NotificacionMail notification = new NotificacionMail(subject, body) { IdEmpresa = conciliacion.IdEmpresa, MailTo = mail };
	        	// A null attachment list is passed, so nothing is attached.
	        	notification.Insert(false, null);
        	}
        		
        }
    }
}
