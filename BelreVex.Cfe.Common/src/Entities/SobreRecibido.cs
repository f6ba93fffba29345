using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Información de cada uno de los sobres CFE enviados por un emisor a un receptor.
    /// </summary>
    [DataContract]
    public class SobreRecibido : EntityBase
    {
        /// <summary>
        /// Modo de envío WebServices
        /// </summary>
        [NonSerialized]
        public const string ModoDeEnvioWebService = "WS";

        /// <summary>
        /// Modo de envío EMail
        /// </summary>
        [NonSerialized]
        public const string ModoDeEnvioEMail = "EM";

        /// <summary>
        /// Modo de envío FileTransfer
        /// </summary>
        [NonSerialized]
        public const string ModoDeEnvioFileTransfer = "FT";

        public SobreRecibido()
        {
        }

        /// <summary>
        /// Sets only the Id. Every other property keeps its default until it is loaded or assigned.
        /// </summary>
        public SobreRecibido(long id)
        {
            Id = id;
        }

		/// <summary>
		/// Identificador unico del sobre
		/// </summary>
        [DataMember]
        public long Id { get; set; }

		/// <summary>
		/// Indica por donde se recibió el sobre.
		/// Los valores posibles son: FT (FileTransfer), EM (EMail), WS (Web Services)
		/// </summary>
        [DataMember]
        public string ModoDeRecepcion { get; set; }

        /// <summary>
        /// Identificador de la empresa a la que corresponde el sobre recibido.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Rut de la empresa receptora del sobre.
        /// </summary>
        [DataMember]
        public string RutReceptor { get; set; }
        /// <summary>
        /// Rut de la empresa emisora del sobre.
        /// </summary>
		[DataMember]
		public string RucEmisor { get; set; }

        /// <summary>
        /// Id de la empresa emisora del sobre a nivel del sistema de comprobantes fiscales electrónicos.
        /// </summary>
		[DataMember]
		public long IdEmisor { get; set; }
		
        /// <summary>
        /// Cantidad de comprobantes que componen el sobre.
        /// </summary>
		[DataMember]
		public int CantidadComprobantes { get; set; }

        /// <summary>
        /// Fecha y hora de generación del sobre.
        /// </summary>
		[DataMember]
        public DateTime FechaHoraSobre { get; set; }

        /// <summary>
        /// Estado de procesamiento del sobre.
        /// </summary>
		[DataMember]
		public EstadoSobreRecibido Estado { get; set; }

        /// <summary>
        /// Fecha y hora de alta del sobre.
        /// </summary>
		[DataMember]
		public DateTime FechaHoraAlta { get; set; }

        /// <summary>
        /// Token de acceso a la DGI para la empresa emisora de los comprobantes en el momento de haber recibido el sobre.
        /// </summary>
		[DataMember]
		public byte[] Token { get; set; }

        /// <summary>
        /// Fecha y hora en la que se entrega la respuesta al Emisor.
        /// </summary>
		[DataMember]
        public DateTime? FechaHoraRespuestaSobre { get; set; }
        

        /// <summary>
        /// Fecha y hora en la que se entrega la respuesta al Emisor de la 2da respuesta.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraRespuestaCons { get; set; }

        /// <summary>
        /// Cuando corresponda indica la cantidad de comprobantes procesados correctamente por la DGI.
        /// </summary>
		[DataMember]
		public int CantidadCfeProcesados { get; set; }

        /// <summary>
        /// El Xml completo recibido por el sobre. Antes de enviar solo se toma la parte del Sobre
        /// </summary>
		[DataMember]
		public string Xml { get; set; }

        /// <summary>
        /// El Xml de la primera respuesta al sobre.
        /// </summary>
        [DataMember]
        public string XmlRespuestaSobre { get; set; }

        [DataMember]
        public string XmlSegundaRespuesta { get; set; }

        [DataMember]
        public List<MotivoRechazoSobreRecibido> MotivosRechazo { get; set; }

        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Variable que indica si el SOBRE contiene Xml que se guarda en la nueva propiedad Xml de esta clase.
        /// </summary>
        public bool TieneArchivoEnvio
        {
            // Based only on Xml. Fetching with getXml false leaves Xml empty, and this then
            // reports false even if the envelope has a stored file.
            get { return !string.IsNullOrEmpty(Xml); }
        }

        /// <summary>
        /// nombre del archivo del cual se obtuvo este sobre
        /// </summary>
        public string NombreArchivoEnvio
        {
            get
            {
                string extension = "xml";
                // Month and day are not zero-padded. January 5, 2024 gives "202415", and both
                // 2024-1-15 and 2024-11-5 give "2024115". Anything that parses this name back into
                // a date cannot rely on a fixed width.
                return string.Format(@"Sobre_{0}_{1}{2}{3}_{4}.{5}", RucEmisor, this.FechaHoraSobre.Year, this.FechaHoraSobre.Month, this.FechaHoraSobre.Day, IdEmisor, extension);
            }
        }

        public bool TieneArchivoPrimeraRespuesta
        {
            // A first-response file exists only in these states and only when XmlRespuestaSobre
            // has content. WaitingForProcess counts here but not for the second response, because
            // the first reply can already be stored while processing is still pending.
            get { return (Estado == EstadoSobreRecibido.Aceptado || Estado == EstadoSobreRecibido.Rechazado || Estado == EstadoSobreRecibido.RechazadoDebeEnviarsePrimeraRespuesta || Estado == EstadoSobreRecibido.AceptadoDebeEnviarsePrimeraYSegundaRespuesta || Estado == EstadoSobreRecibido.WaitingForProcess) && !string.IsNullOrEmpty(XmlRespuestaSobre); }
        }

        public string NombreArchivoPrimeraRespuesta
        {
            get
            {
                string extension = "xml";
                // Same unpadded date layout as the envelope file name. The envelope Id is added
                // first so responses for different envelopes stay apart even when RucEmisor, date
                // and IdEmisor match.
                return string.Format(@"Respuesta_{0}_{1}_{2}{3}{4}_{5}.{6}", Id, RucEmisor, FechaHoraSobre.Year, FechaHoraSobre.Month, FechaHoraSobre.Day, IdEmisor, extension);
            }
        }

        public bool TieneArchivoSegundaRespuesta
        {
            // A second-response file needs one of these states and a non-empty
            // XmlSegundaRespuesta. RechazadoDebeEnviarsePrimeraRespuesta and WaitingForProcess are
            // left out, so a reply stored in those states is not reported as available.
            get { return (Estado == EstadoSobreRecibido.Aceptado || Estado == EstadoSobreRecibido.Rechazado || Estado == EstadoSobreRecibido.AceptadoDebeEnviarsePrimeraYSegundaRespuesta || Estado == EstadoSobreRecibido.AceptadoDebeEnviarseSegundaRespuesta) && !string.IsNullOrEmpty(XmlSegundaRespuesta); }
        }

        public string NombreArchivoSegundaRespuesta
        {
            get
            {
                // Built like the first-response name with a "Segunda_" prefix, so the first and
                // second response files of one envelope never share a name.
                return string.Format(@"Segunda_Respuesta_{0}_{1}_{2}{3}{4}_{5}.xml", Id, RucEmisor, FechaHoraSobre.Year, FechaHoraSobre.Month, FechaHoraSobre.Day, IdEmisor);
            }
        }

		/// <summary>
		/// Nombre de fantasea del RUC del emisor del sobre
		/// </summary>
		[DataMember]
		public string NombreFantasiaRucEmisor { get; set; }

		/// <summary>
		/// Explicación del estado del sobre
		/// </summary>
		[DataMember]
		public string DescripcionEstado { get; set; }

        /// <summary>
        /// indica si este sobre es igual al indicado
        /// </summary>
        /// <param name="other">otro sobre al que comparar</param>
        /// <returns></returns>
        public bool Equals(SobreRecibido other)
        {
            // Two envelopes are equal when they share an Id, whatever their other data. Two
            // unsaved instances that both have Id 0 therefore compare equal.
            return other != null && (ReferenceEquals(this, other) || other.Id == Id);
        }

        public override int GetHashCode()
        {
            // The hash comes from Id alone, to stay consistent with Equals. Changing Id while the
            // object is in a hash-based collection makes it unreachable there.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Obtiene el sobre por Id.
        /// </summary>
        /// <param name="id">Id del sobre</param>
        /// <param name="getXml">
        /// Indica si se desea obtener el xml contenido por el sobre.
        /// Deberia ser falso si solo necesita obtener informacion extra del sobre.
        /// Debería ser verdadero si necesita la información completa de los sobres.
        /// </param>
		/// <param name="cargarPropiedadesExtendidas">Indica si se desea obtener informacion extra sobre el sobre: DescripcionEstado, NombreFantasiaRucEmisor</param>
		/// <returns></returns>
        public static SobreRecibido Get(long id, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            // With getXml false, Xml is not loaded, and TieneArchivoEnvio will report false.
            return EntityServices.GetSobreRecibido(id, getXml, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// Obtiene un sobre a partir del Rut del receptor y del emisor y el identificador del emisor asignado por la DGI 
        /// </summary>
        /// <param name="rutReceptor">El RUT del receptor del sobre</param>
        /// <param name="rucEmisor">El RUT del emisor del sobre</param>
        /// <param name="idEmisor">el identificador del emisor asignado por la dgi</param>
        /// <param name="fecha">la fecha del sobre</param>
		/// <param name="getXml">
		/// Indica si se desea obtener el xml contenido por el sobre.
		/// Deberia ser falso si solo necesita obtener informacion extra del sobre.
		/// Debería ser verdadero si necesita la información completa de los sobres.
		/// </param>
        /// <param name="cargarPropiedadesExtendidas">Indica si se desea obtener informacion extra sobre el sobre: DescripcionEstado, NombreFantasiaRucEmisor</param>
        /// <returns></returns>
        public static SobreRecibido Get(string rutReceptor, string rucEmisor, long idEmisor, DateTime fecha, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetSobreRecibidoByRucAndIdEmisor(rutReceptor, rucEmisor, idEmisor, fecha, getXml, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// Obtiene el primer sobre EnCola para el idAEmpresa y el modo de recepcion indicado
        /// </summary>
        /// <param name="modoDeRecepcion"></param>
        /// <param name="idEmpresa"></param>
        /// <param name="cargarPropiedadesExtendidas">Indica si se desea obtener informacion extra sobre el sobre: DescripcionEstado, NombreFantasiaRucEmisor</param>
        /// <returns></returns>
        public static SobreRecibido GetPrimerEncoladoEmisor(string modoDeRecepcion, int idEmpresa, bool cargarPropiedadesExtendidas = false)
        {
            // Passing null as the starting id asks for the first queued envelope with no lower
            // bound on the envelope id.
            return EntityServices.GetPrimerSobreRecibidoEncoladoEmisor(null, modoDeRecepcion, idEmpresa, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// Obtiene el primer sobre EncolaEmisor para el idAEmpresa y el modo de recepcion indicado, pero el idSObre es mayor a idAPartirDe.
        /// </summary>
        /// <param name="modoDeRecepcion"></param>
        /// <param name="idAPartirDe"></param>
        /// <param name="idAEmpresa"></param>
        /// <param name="cargarPropiedadesExtendidas">Indica si se desea obtener informacion extra sobre el sobre: DescripcionEstado, NombreFantasiaRucEmisor</param>
        /// <returns></returns>
        public static SobreRecibido GetPrimerEncoladoEmisor(string modoDeRecepcion, long idAPartirDe, int idEmpresa, bool cargarPropiedadesExtendidas = false)
        {
            // Only envelopes whose id is greater than idAPartirDe are considered. A caller can
            // pass the last id it handled to step through the queue without getting the same
            // envelope twice.
            return EntityServices.GetPrimerSobreRecibidoEncoladoEmisor(idAPartirDe, modoDeRecepcion, idEmpresa, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// Actualiza el estado y el motivo de rechazo de la instancia del sobre recibido.
        /// </summary>
        public void UpdateEstado()
        {
            // Saves the current instance's state and rejection reasons, so set Estado and
            // MotivosRechazo before calling.
            EntityServices.UpdateSobreRecibidoEstado(this);
        }

        /// <summary>
        /// Obtiene el primer resultado de busqueda de sobres teniendo en cuenta un filtro.
        /// Ordena por fecha el resultado del busqueda
        /// </summary>
        /// <param name="filter">filtro a aplicar en la busqueda</param>
        /// <param name="pageSize">tamaño de página</param>
        /// <param name="totalRows">cantidad total de resultados (sin paginado)</param>
        /// <returns>la primera lista de resultados</returns>
        public static List<SobreRecibido> GetWithFilterByDateFirst(SobreRecibidoFilterByDate filter, int pageSize, out int totalRows)
        {
            // The first call also returns the total number of rows, which the caller needs for
            // paging. Later pages come from GetWithFilterByDatePage with the same filter and page
            // size.
            return EntityServices.GetSobreRecibidoWithFilterByDateFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Obtiene una página de resultados de búsqueda de sobres.
        /// Ordena por fecha el resultado del busqueda
        /// </summary>
        /// <param name="filter">filtro a aplicar en la busqueda</param>
        /// <param name="pageSize">tamaño de página</param>
        /// <param name="pageNumber">número de página a obtener</param>
        /// <returns>después de la primera página, se utiliza para obtener el resto de las páginas de la búsqueda</returns>
        public static List<SobreRecibido> GetWithFilterByDatePage(SobreRecibidoFilterByDate filter, int pageSize, int pageNumber)
        {
            // Page numbering is decided by EntityServices. The filter and page size should match
            // the First call or the pages will not line up with totalRows.
            return EntityServices.GetSobreRecibidoWithFilterByDatePage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Obtiene el primer resultado de busqueda de sobres teniendo en cuenta un filtro.
        /// Ordena por fecha el resultado del busqueda
        /// </summary>
        /// <param name="filter">filtro a aplicar en la busqueda</param>
        /// <param name="pageSize">tamaño de página</param>
        /// <param name="totalRows">cantidad total de resultados (sin paginado)</param>
        /// <returns>la primera lista de resultados</returns>
        public static List<SobreRecibido> GetWithFilterByEstadoFirst(SobreRecibidoFilterByEstado filter, int pageSize, out int totalRows)
        {
            // The state search pairs with GetWithFilterByEstadoPage in the same way: totalRows
            // comes only from this first call.
            return EntityServices.GetSobreRecibidoWithFilterByEstadoFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Obtiene una página de resultados de búsqueda de sobres.
        /// Ordena por fecha el resultado del busqueda
        /// </summary>
        /// <param name="filter">filtro a aplicar en la busqueda</param>
        /// <param name="pageSize">tamaño de página</param>
        /// <param name="pageNumber">número de página a obtener</param>
        /// <returns>después de la primera página, se utiliza para obtener el resto de las páginas de la búsqueda</returns>
        public static List<SobreRecibido> GetWithFilterByEstadoPage(SobreRecibidoFilterByEstado filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetSobreRecibidoWithFilterByEstadoPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Obtiene el primer resultado de busqueda de sobres teniendo en cuenta un filtro.
        /// Ordena por rut receptor el resultado del busqueda
        /// </summary>
        /// <param name="filter">filtro a aplicar en la busqueda</param>
        /// <param name="pageSize">tamaño de página</param>
        /// <param name="totalRows">cantidad total de resultados (sin paginado)</param>
        /// <returns>la primera lista de resultados</returns>
        public static List<SobreRecibido> GetWithFilterByRutReceptorFirst(SobreRecibidoFilterByRutEmisor filter, int pageSize, out int totalRows)
        {
            // Despite the method name, this takes the issuer-RUT filter and calls the RutEmisor
            // query.
            return EntityServices.GetSobreRecibidoWithFilterByRutEmisorFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Obtiene una página de resultados de búsqueda de sobres.
        /// Ordena por rut receptor el resultado del busqueda
        /// </summary>
        /// <param name="filter">filtro a aplicar en la busqueda</param>
        /// <param name="pageSize">tamaño de página</param>
        /// <param name="pageNumber">número de página a obtener</param>
        /// <returns>después de la primera página, se utiliza para obtener el resto de las páginas de la búsqueda</returns>
        public static List<SobreRecibido> GetWithFilterByRutReceptorPage(SobreRecibidoFilterByRutEmisor filter, int pageSize, int pageNumber)
        {
            // Like the First method, this goes to the RutEmisor query.
            return EntityServices.GetSobreRecibidoWithFilterByRutEmisorPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Exporta el resultado de un busqueda de sobres pasada por parametro y filtrada por fecha, a un archivo csv
        /// </summary>
        /// <param name="parametros">parametros para la exportación</param>
        /// <param name="columnas">columnas a exportar</param>
        /// <param name="filter">filtro de busqueda</param>
        /// <returns>resultado de la exportacion</returns>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByDate filter)
        {
            // Overload chosen by filter type: a date filter exports by envelope date.
            return EntityServices.ExportarSobreRecibidoPorFechaDeSobre(parametros, columnas, filter);
        }

        /// <summary>
        /// Exporta el resultado de un busqueda de sobres pasada por parametro y filtrada por rut emisor, a un archivo csv
        /// </summary>
        /// <param name="parametros">parametros para la exportación</param>
        /// <param name="columnas">columnas a exportar</param>
        /// <param name="filter">filtro de busqueda</param>
        /// <returns>resultado de la exportacion</returns>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByRutEmisor filter)
        {
            // Overload chosen by filter type: an issuer-RUT filter exports by issuer.
            return EntityServices.ExportarSobreRecibidoPorRutEmisor(parametros, columnas, filter);
        }

        /// <summary>
        /// Devuelve true si el formato del nombre del archivo es el correcto
        /// Devuelve el rut receptor, la fecha de envio y el codigo de empresa que figuran en el nombre del archivo
        /// </summary>
        /// <param name="name">el nombre del archivo</param>
        /// <param name="rut">el rut del receptor</param>
        /// <param name="date">la fecha en la que se recibio el sobre</param>
        /// <param name="emisorId">el codigo de la empresa receptora a nivel de la dgi</param>
        /// <returns></returns>
        public static bool EsUnNombreDeArchivoValido(string name, ref long rut, ref DateTime date, ref long emisorId)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            // The checks encode the only accepted layout: "cfe_" (any case), a 12-digit receiver
            // RUT, "_", the date as yyyyMMdd, "_", the issuer id, then ".zip". For example,
            // "CFE_123456789012_20240115_7.zip" has 31 characters, with underscores at indexes 3,
            // 16 and 25. Requiring more than 30 characters leaves room for at least one digit of
            // issuer id.
            if (name.Length > 30
                && name.Substring(0, 4).ToLower() == "cfe_"
                && name.Substring(name.Length - 4).ToLower() == ".zip"
                && name[3] == '_' 
                && name[16] == '_'
                && name[25] == '_')
            {
                // The substrings are fixed slices: the RUT at 4..15, the year at 17..20, the month
                // at 21..22 and the day at 23..24. The issuer id runs from index 26 and takes
                // Length - 30 characters, so it stops just before ".zip". In the example that is
                // 31 - 30 = 1 character, "7".
                if (long.TryParse(name.Substring(4, 12), out rut)
                    && int.TryParse(name.Substring(17, 4), out int year)
                    && int.TryParse(name.Substring(21, 2), out int month)
                    && int.TryParse(name.Substring(23, 2), out int day)
                    && long.TryParse(name.Substring(26, name.Length - (30)), out emisorId))
                {
                    // The digits can parse but still form no real date, such as month 13 or 30
                    // February. The DateTime constructor then throws, and the catches below turn
                    // that into a false result instead of an exception.
                    try
                    {
                        date = new DateTime(year, month, day);
                        return true;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // El método DateTime() lanza esta excepción si la fecha no es válida.
                    }
                    catch (ArgumentException)
                    {
                        // El método DateTime() lanza esta excepción si la fecha no es válida.
                    }
                }
            }
            // Any name that fails the length, prefix, extension, separator, number or date checks
            // ends here.
            return false;
        }

        /// <summary>
        /// Procesa un sobre para persistirlo en la bd
        /// </summary>
        /// <param name="empresa">empresa receptora del sobre</param>
        /// <param name="nombreArchivo">nombre del archivo del sobre</param>
        /// <param name="archivo">el xml del sobre</param>
        /// <returns>resultado del procesamiento del sobre</returns>
        public static ResultadoProcesamientoSobre ProcesarSobreRecibido(Empresa empresa, string nombreArchivo, string archivo)
        {
            // The byte order mark is removed before processing so that leading bytes ahead of the
            // XML declaration do not reach the XML handling.
            return EntityServices.ProcesarSobreRecibido(empresa, nombreArchivo, XmlUtils.RemoveByteOrderMark(archivo));
        }

        /// <summary>
        /// Procesa un sobre de anulación por rechazo de la dgi para persistirlo en la bd
        /// </summary>
        /// <param name="empresa">empresa receptora del sobre</param>
        /// <param name="archivo">el xml del sobre</param>
        /// <returns>resultado del procesamiento del sobre</returns>
        public static ResultadoProcesamientoAvisoAnul ProcesarAvisoAnulacionPorRechazoDgiWs(Empresa empresa, string archivo)
        {
            // The byte order mark is stripped here too, as with the other received XML.
            return EntityServices.ProcesarAvisoAnulacionPorRechazoDgiWs(empresa, XmlUtils.RemoveByteOrderMark(archivo));
        }

        /// <summary>
        /// Obtiene los registros de bitácora relacionados al sobre
        /// </summary>
        /// <returns>los registros de bitácora que pertenecen a la instancia del sobre</returns>
        public List<BitacoraSobreRecibido> ObtenerRegistrosBitacora()
        {
            // Looked up by Id, so the instance must already have the Id it was stored with.
            return BitacoraSobreRecibido.GetByIdSobreRecibido(Id);
        }

        /// <summary>
        /// Exporta el resultado de un busqueda de sobres pasada por parametro a un archivo excel
        /// </summary>
        /// <param name="columnas">columnas a exportar</param>
        /// <param name="filter">filtro de busqueda</param>
        /// <returns>resultado de la exportacion</returns>
        public static ResultadoExportacion ExportarExcel(SobresRecibidosColumnasReporte columnas, SobreRecibidoFilter filter)
        {
            // Accepts the base filter type, so any of the specific filters can be passed.
            return EntityServices.ExportarSobreRecibidoExcel(columnas, filter);
        }

        /// <summary>
        /// Realiza las validaciones de que el sobreRecibido es válido
        /// </summary>
        /// <param name="idEmpresa">el identificador de la empresa a la que se recibe el sobre.</param>
        /// <param name="nombreArchivo">el nombre del archivo utilizado para el modo de recepción email y file trasnfer</param>
        /// <param name="archivo">el xml recibido en el sobre</param>
        public static string ValidarSobreRecibido(int? idEmpresa, string nombreArchivo, string archivo)
        {
            return EntityServices.ValidarSobreRecibido(idEmpresa, nombreArchivo, archivo);
        }

        /// <summary>
        /// Procesa un sobre para persistirlo en la bd por el modo de recepcion ws
        /// </summary>
        /// <param name="empresa">empresa receptora del sobre</param>
        /// <param name="archivo">el xml del sobre</param>
        /// <returns>resultado del procesamiento del sobre</returns>
        public static ResultadoProcesamientoSobre ProcesarSobreRecibidoWs(Empresa empresa, string archivo)
        {
            // Same byte order mark removal as the file-based path, so envelopes from web services
            // and from files reach processing in the same form.
            return EntityServices.ProcesarSobreRecibidoWs(empresa, XmlUtils.RemoveByteOrderMark(archivo));
        }
    }

    /// <summary>
    /// Objeto que se utiliza como filtro de búsqueda de sobres recibidos
    /// </summary>
    [DataContract]
    public class SobreRecibidoFilterByDate:SobreRecibidoFilter
    {
        /// <summary>
        /// Id de empresa asociada a los sobres a buscar.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// rango desde del filtro
        /// </summary>
        [DataMember]
        public DateTime FechaSobreFrom { get; set; }

        /// <summary>
        /// rango hasta del filtro
        /// </summary>
        [DataMember]
        public DateTime FechaSobreTo { get; set; }

        /// <summary>
        /// Estado de los sobres a buscar.
        /// </summary>
        [DataMember]
        public EstadoSobreRecibido? Estado { get; set; }

    }

    /// <summary>
    /// Objeto que se utiliza como filtro de búsqueda de sobres recibidos
    /// </summary>
    [DataContract]
    public class SobreRecibidoFilterByEstado : SobreRecibidoFilter
    {
        /// <summary>
        /// Estado por el que se busca
        /// </summary>
        [DataMember]
        public EstadoSobreRecibido Estado { get; set; }

        /// <summary>
        /// Identificador de la empresa receptora del sobre
        /// </summary>
        [DataMember]
        public int? IdEmpresa { get; set; }
    }

    /// <summary>
    /// Objeto que se utiliza como filtro de búsqueda de sobres recibidos
    /// </summary>
    [DataContract]
    public class SobreRecibidoFilterByRutEmisor : SobreRecibidoFilter
    {
        /// <summary>
        /// Id de empresa asociada a los sobres a buscar.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Rut de la empresa emisora por el que se filtrara
        /// </summary>
        [DataMember]
        public string RutEmisor { get; set; }

        /// <summary>
        /// rango desde del filtro
        /// </summary>
        [DataMember]
        public DateTime FechaSobreFrom { get; set; }

        /// <summary>
        /// rango hasta del filtro
        /// </summary>
        [DataMember]
        public DateTime FechaSobreTo { get; set; }
    }
}
