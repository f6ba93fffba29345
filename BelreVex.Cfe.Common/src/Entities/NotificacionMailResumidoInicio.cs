/*
 * Holds a summarized mail notification for a start page, sent as a data contract, and finds what
 * it points to. ObtenerDetalleEntidadReferenciada splits SubCategoria on dots and, by the numeric
 * Categoria, parses the parts into a company id plus a date, a CFE type, series and number, a UUID
 * or a long sobre id. It then loads the matching Reporte, CfeEmitido or SobreEmitido, and returns
 * null on any mismatch. ObtenerXmlArchivoAdjunto loads the notification's attachments by Id and
 * decodes the one whose name matches a file-name constant chosen by category.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionMailResumidoInicio : EntityBase
    {
        #region Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public TipoNotificacionMail Tipo { get; set; }

		[DataMember]
		public Nullable<int> Categoria { get; set; }

		[DataMember]
		public string SubCategoria { get; set; }

		[DataMember]
		public string Titulo { get; set; }

        [DataMember]
        public string Cuerpo { get; set; }

        [DataMember]
        public bool MarcadaComoVista { get; set; }

        [DataMember]
        public DateTime FechaAlta { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Obtener detalle de la entidad referenciada
        /// </summary>
        public EntityBase ObtenerDetalleEntidadReferenciada()
        {
			// An empty or null SubCategoria returns null before any split, so no category can
			// resolve without it.
			if (string.IsNullOrEmpty(this.SubCategoria))
				return null;

			string[] paramEspecificoParts = this.SubCategoria.Split('.');

			// A null Categoria skips the switch and reaches the final null, as does any category
			// not listed.
			if (this.Categoria.HasValue)
			{
				switch (this.Categoria.Value)
				{
					case 3: //Categoria ReportesAlertasEnvio 
						// For a value shaped like "12.y/m/d.REF", the dot split gives three parts
						// and the middle part is split on '/'. All four numbers must parse,
						// otherwise the break leads to null. A parsed month or day that is out of
						// range makes the DateTime constructor throw instead of returning null.
						if (paramEspecificoParts.Length == 3) //Formato= "{idEmpresa}.{año}/{mes}/{dia}.{REFERENCIAVALIDD}",
						{
							string[] fechaReference = paramEspecificoParts[1].Split('/');
							if (fechaReference.Length == 3)
							{
								int anio, mes, dia, idEmpresa;

								if (int.TryParse(fechaReference[0], out anio) && int.TryParse(fechaReference[1], out mes) && int.TryParse(fechaReference[2], out dia) && int.TryParse(paramEspecificoParts[0], out idEmpresa))
								{
									return Reporte.Get(idEmpresa, new DateTime(anio, mes, dia));
								}
							}
						}
						break;
					case 5: //Categoria DocumentacionCaidaPlataforma
					case 8: //Categoria EmisionTestigo
				    case 10: //Categoria EmisionAsincronica
					case 17:
						// The file name must hold no dot, since an extra dot gives more than two
						// parts and skips the lookup. After Constants.ExtensionsXml is removed,
						// "12.T-A-345" splits into type T, series A and number 345 for a lookup by
						// type, series and number. A name with no dash is taken whole as a UUID.
						if (paramEspecificoParts.Length == 2) //"{idEmpresa}.{nombre_archivo}"
						{
							int idEmpresa;
							if (int.TryParse(paramEspecificoParts[0], out idEmpresa))
							{
								//{TipoCfe}-{Serie/RangoNumeracion}-{Numero} ó {UUID}
								string[] nombreArchivoSeparado = paramEspecificoParts[1].Replace(Constants.ExtensionsXml, "").Split('-');
								if (nombreArchivoSeparado.Length == 3)
								{
									CfeTypes tipoCfe;
									int numero;

									if (!string.IsNullOrEmpty(nombreArchivoSeparado[1]) && int.TryParse(paramEspecificoParts[0], out idEmpresa)
										&& Enum.TryParse(nombreArchivoSeparado[0], out tipoCfe)
										&& int.TryParse(nombreArchivoSeparado[2], out numero))
									{
										// The series must be non-empty and is trimmed, and T must
										// parse as a CfeTypes value. The load skips addenda, XML
										// and extended properties.
										return CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, nombreArchivoSeparado[1].Trim(), numero, getAdenda: false, getXml: false, cargarPropiedadesExtendidas: false);
									}
								}
								else if(nombreArchivoSeparado.Length == 1)
								{
									return CfeEmitido.GetByEmpresaAndUuid(idEmpresa, nombreArchivoSeparado[0].Trim(), getAdenda: false, getXml: false, cargarPropiedadesExtendidas: false);
								}
							}
						}
						break;
					case 6: // Categoria DocumentacionError
						if (paramEspecificoParts.Length == 2) //"{idEmpresa}.{nombre_archivo}"
						{
							// Everything from the first underscore on is dropped, so only the
							// leading T-A-345 style part is parsed.
							string[] sinTieneZip = paramEspecificoParts[1].Split('_');
							//{TipoCfe}-{Serie/RangoNumeracion}-{Numero}
							string[] nombreArchivoSeparado = sinTieneZip[0].Replace(Constants.ExtensionsXml, "").Split('-');
							if (nombreArchivoSeparado.Length == 3)
							{
								int idEmpresa;
								CfeTypes tipoCfe;
								int numero;
								if (!string.IsNullOrEmpty(nombreArchivoSeparado[1]) && int.TryParse(paramEspecificoParts[0], out idEmpresa)
									&& Enum.TryParse(nombreArchivoSeparado[0], out tipoCfe)
									&& int.TryParse(nombreArchivoSeparado[2], out numero))
								{
									//NotificacionMailIDocRespuesta: paramEspecifico = idEmpresa.nombre_archivo_zip(sin extension) | idEmpresa.nombre_archivo_zip(sin extension)_nombre_archivo_ticket_localizado
									return CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, nombreArchivoSeparado[1].Trim(), numero, getAdenda: false, getXml: false, cargarPropiedadesExtendidas: false);
								}
							}
						}
						break;
					case 11: //Categoria SobreRecibidoContent
					case 16:
					case 19: //Categoria ReceptorNotificacion
						// Only the second part is read, as a long sobre id. The first part must be
						// present but is never parsed.
						if (paramEspecificoParts.Length == 2)
						{
							long sobreId;
							if (long.TryParse(paramEspecificoParts[1], out sobreId))
							{
								return SobreEmitido.Get(sobreId, false, false);
							}
						}
						break;					
				}
			}
			return null;
        }

		public string ObtenerXmlArchivoAdjunto()
		{
			if (this.Categoria.HasValue)
			{
				switch (this.Categoria.Value)
				{
					case 5: //Categoria DocumentacionCaidaPlataforma
					case 7: //Categoria NotificacionCaidaPlataforma
					case 9: //Categoria NotificacionCaidaPlataformaMaster
					case 13: // Categoria EmisionAsincronica
						// Category 5 looks for Constants.FileNameTimeOut, while 7, 9 and 13 look
						// for Constants.FileNameError.
						string nombreEspeifico = Constants.FileNameError;
						if (this.Categoria.Value == 5)
							nombreEspeifico = Constants.FileNameTimeOut;

						List<AdjuntoNotificacionMail> adjuntos = EntityServices.GetAttachmentsNotificacionMail(this.Id);
						if (adjuntos != null && adjuntos.Count > 0)
						{
							foreach (AdjuntoNotificacionMail adjunto in adjuntos)
							{
								// Only the attachment name is lowercased, so the constant must be
								// lower case to match. The first match is decoded as UTF-8 and
								// returned, and no match gives null.
								if (adjunto.Name.ToLower() == nombreEspeifico)
									return Encoding.UTF8.GetString(adjunto.Content);
							}
						}
						break;
				}
			}
			return null;
		}

        #endregion

    }
}
