/*
 * Holds two kinds of compile-time constant text: the file names of the XML schemas used for
 * validation, and Spanish messages about DGI and receiver acknowledgements, daily reports,
 * envelopes and number range availability. Messages with {0}, {1} and so on are composite format
 * strings, so whoever formats them must pass at least as many arguments as the highest index plus
 * one, or string.Format throws FormatException. Some entries are fragments meant to be joined to
 * others, which is why a few begin or end with a space.
 */
namespace Reports
{
    /// <summary>
    /// Texts of the DGI answer processing (AcknowledgementProcessor, CaeRangeHelper) and the file
    /// names of the XML schemas the CFE and envelope documents are validated against, under the
    /// schema folder of the settings (UcfeInfo.GetSchemaFullPath). The schema files themselves
    /// (DGI's and the signature's) are not in these sources: they are installed there.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Unlike the entries after it, this value has no .xsd extension, so it is not a schema
        /// file name.
        /// </summary>
        public const string XmlSchemaSetThreadManager = "XmlSchemaSetThreadManager";
        /// <summary>
        /// These are schema file names only, without folders; two versions each of the Ucfe and
        /// Cylarix schemas are listed side by side.
        /// </summary>
        public const string TrxUcfe1_0XmlSchemaPath = "Ucfe_1.0.xsd";
        public const string TrxUcfe3_4XmlSchemaPath = "Ucfe_3.4.xsd";
        public const string TrxCylarix1_0XmlSchemaPath = "Cylarix_1.0.xsd";
        public const string TrxCylarix3_4XmlSchemaPath = "Cylarix_3.4.xsd";
        public const string TrxDgiSoboge1_6XmlSchemaPath = "Soboge_1.6.xsd";
        public const string SenaryXmlSchemaPath = "EnvioCFE_entreEmpresas.xsd";
        public const string TrxDgiRes_AceptacionEntXmlSchemaPath = "Res_AceptacionEnt.xsd";
        public const string TrxDgiSobreXmlSchemaPath = "EnvioCFE.xsd";
        public const string TrxDSigCoreXmlPath = "xmldsig-core-schema.xsd";
        public const string TrxDSigXmlPath = "xmldsig.xsd";

        /// <summary>
        /// Lower-case single words with no placeholder, whose case suits use in the middle of a
        /// sentence.
        /// </summary>
        public const string Aceptado = "aceptado";
        public const string Rechazado = "rechazado";
        public const string AltaAckCfeEstado = "Alta del acuse de recibo del CFE: {0}.";
        public const string AltaAckReporteDiario = "Alta del acuse de recibo del reporte diario.";
        public const string AltaRespuestaReporteDiario = "Alta de la respuesta al reporte diario.";
        public const string AltaSobreEmitido = "Alta del sobre emitido.";
        public const string AltaXmlRespuestaSobre = "Alta del XML de respuesta al sobre.";
        public const string CertificadoReceptorSinRutOBps = "El certificado del receptor no tiene RUT ni BPS.";
        public const string DemasiadosCfeEnSobreReceptor = "El sobre del receptor tiene demasiados CFE.";
        public const string ErrorAlValidarFirmaAckCfeDgi = "Error al validar la firma del acuse de recibo de CFE de DGI: {0}";
        public const string ErrorAlValidarFirmaAckCfeReceptor = "Error al validar la firma del acuse de recibo de CFE del receptor: {0}";
        /// <summary>
        /// Takes two arguments, and the first fits ErrorAlValidarFirmaAckSobreDgi or
        /// ErrorAlValidarFirmaAckSobreReceptor. For example, "de DGI" and "timeout" give "Error al
        /// validar la firma del acuse de recibo del sobre de DGI: timeout".
        /// </summary>
        public const string ErrorAlValidarFirmaAckSobre = "Error al validar la firma del acuse de recibo del sobre {0}: {1}";
        public const string ErrorAlValidarFirmaAckSobreDgi = "de DGI";
        public const string ErrorAlValidarFirmaAckSobreReceptor = "del receptor";
        public const string ErrorArgumentoNuloAlVerificarFirma = "Argumento nulo al verificar la firma de {0}: {1}";
        public const string ErrorXPathAlVerificarFirma = "Error de XPath al verificar la firma de {0}: {1}";
        public const string ErrorDeTipoInesperadoParaMotivoDeRechoEnCfe = "Tipo inesperado para el motivo de rechazo del CFE: {0}";
        /// <summary>
        /// First comes the count the acknowledgement answers, then the count in the envelope; with
        /// 3 and 5 it reads "El acuse de recibo responde 3 CFE y el sobre tiene 5."
        /// </summary>
        public const string ErrorEnCantRespondenAckCfeDiferente = "El acuse de recibo responde {0} CFE y el sobre tiene {1}.";
        public const string ErrorEnCantRespondenAckCfeErrorEnElFormato = "Cantidad de CFE respondidos con formato erróneo: {0}";
        /// <summary>
        /// These four take the local envelope value first and the acknowledgement value second,
        /// matching the sentence order.
        /// </summary>
        public const string ErrorEnRucEmisorAckCfeRucLocalErrado = "El RUC emisor del sobre ({0}) no coincide con el del acuse de recibo de CFE ({1}).";
        public const string ErrorEnRucEmisorAckSobreRucLocalErrado = "El RUC emisor del sobre ({0}) no coincide con el del acuse de recibo del sobre ({1}).";
        public const string ErrorEnRutReceptorAckCfeRutLocalErrado = "El RUT receptor del sobre ({0}) no coincide con el del acuse de recibo de CFE ({1}).";
        public const string ErrorEnRutReceptorAckSobreRutLocalErrado = "El RUT receptor del sobre ({0}) no coincide con el del acuse de recibo del sobre ({1}).";
        public const string ErrorMensaje = "Error: {0}";
        public const string ErrorMensajeConXml = "Error: {0}. XML: {1}";
        public const string ErrorXmlMalFormado = "XML mal formado: {0}";
        public const string IdEmisorEnAckCfeBadFormat = "Identificador de emisor con formato erróneo en el acuse de recibo de CFE: {0}";
        public const string IdEmisorEnAckSobreBadFormat = "Identificador de emisor con formato erróneo en el acuse de recibo del sobre: {0}";
        public const string IdReceptorEnAckSobreBadFormat = "Identificador de receptor con formato erróneo en el acuse de recibo: {0}";
        public const string LaDgiInformoQueNoEmitioElRecibidoRespectivo = "La DGI informó que no emitió el recibo respectivo.";
        public const string LaDgiRespondioConErrores = "La DGI respondió con errores.";
        public const string LaFirmaDelAckCfeRepDiarioNoEsValida = "La firma del acuse de recibo del reporte diario no es válida.";
        public const string LaFirmaDelAckNoEsValida = "La firma del acuse de recibo no es válida.";
        /// <summary>
        /// Three arguments each: start and end of the interval, then the report.
        /// </summary>
        public const string Mensaje_AjustarOrigenCfeDisponibilidadRepXIntervaloAAnularDe = "Intervalo a anular del {0} al {1} del reporte {2}.";
        public const string Mensaje_AjustarOrigenCfeDisponibilidadRepXIntervaloAUsarDe = "Intervalo a usar del {0} al {1} del reporte {2}.";
        /// <summary>
        /// In these five the report is always {0}; the second argument, where present, is the error
        /// text, the state or the CFE type.
        /// </summary>
        public const string Mensaje_NoPuedeRealizarProcesoRepXErrorAlDeserializarDefini = "No se puede procesar el reporte {0}: error al deserializar su definición: {1}";
        public const string Mensaje_NoPuedeRealizarProcesoRepXInexistente = "No se puede procesar el reporte {0}: no existe.";
        public const string Mensaje_NoPuedeRealizarProcesoRepXNONroEsperado = "No se puede procesar el reporte {0}: estado {1} no esperado.";
        public const string Mensaje_NoPuedeRealizarProcesoRepXSinArchivoDeEnvio = "No se puede procesar el reporte {0}: no tiene archivo de envío.";
        public const string Mensaje_NoPuedeRealizarProcesoRepXTipoCfeNoPrevisto = "No se puede procesar el reporte {0}: tipo de CFE {1} no previsto.";
        public const string Mensaje_PuntoEmisionDisponibilidadErrorEmpresa = "Error en la disponibilidad de la empresa.";
        /// <summary>
        /// {0} is the last number already delivered from the range.
        /// </summary>
        public const string Mensaje_PuntoEmisionDisponibilidadErrorRangoYaEntregado = "El rango ya fue entregado hasta el número {0}.";
        /// <summary>
        /// Ends in a space and has no placeholder, so text concatenated after it starts a new word.
        /// </summary>
        public const string Mensaje_PuntoEmisionDisponibilidadSucursal = "Disponibilidad de la sucursal ";
        /// <summary>
        /// MotivosDelRechazoDato starts with a space so it can follow this heading; for example,
        /// code E05 and text "firma" give "Motivos del rechazo: E05: firma."
        /// </summary>
        public const string MotivosDelRechazo = "Motivos del rechazo:";
        public const string MotivosDelRechazoDato = " {0}: {1}.";
        public const string NoSeEncontroCertificadoFirmaCfe = "No se encontró el certificado de firma del CFE {0}.";
        // CertUtils.GetRutOrBps returns the serial number field upper-cased: "UY" + "." + RUT.
        public const string PrefijoRutCertificado = "UY.";
        /// <summary>
        /// Has three slots for code, description and detail, and the trailing space lets several
        /// formatted answers be concatenated. SinCodigo, SinDescripcion and SinDetalle are
        /// parenthesised texts that fit those slots.
        /// </summary>
        public const string RespuestaDgiCodigoDescripcionDetalle = "Código: {0}, descripción: {1}, detalle: {2}. ";
        public const string RutCertificadoNoCoincideConReceptorSobre = "El RUT del certificado ({0}) no coincide con el receptor del sobre {1}.";
        public const string SinCodigo = "(sin código)";
        public const string SinDescripcion = "(sin descripción)";
        public const string SinDetalle = "(sin detalle)";
        public const string SobreReceptorSinCfeVigentes = "El sobre del receptor no tiene CFE vigentes.";
        public const string TimeoutValidarAgotarPoolXsdManejarCantidadDeRequestsSimultaneos = "Tiempo agotado esperando un validador de esquemas libre.";
        public const string Variante2DeDgiMajoraInformarChequearElCertificadoDgi = "Verifique el certificado de la DGI.";
        public const string ErrorEnNroCfEnAckCfeErrorEnElFormato = "Número de CFE con formato erróneo en el acuse de recibo de CFE: {0}";
        /// <summary>
        /// Four arguments: CFE type, series, number, then the emitted envelope; for example, 111,
        /// A, 42 and 7 give "El CFE 111 A-42 del acuse de recibo no pertenece al sobre emitido 7."
        /// </summary>
        public const string ErrorTipoYSerieYNroAprobCfeRcfEnAckCfeNoPertenceAlSobreEmitidoIdSobreSun = "El CFE {0} {1}-{2} del acuse de recibo no pertenece al sobre emitido {3}.";
        public const string ErrorEnSchemaDelRespXsdRespAckPartesCfeRecibidoXXXmlParaDebugYValida = "La respuesta no cumple el esquema: {0}";
        /// <summary>
        /// Both take the local emitted envelope first and the acknowledgement's value second.
        /// </summary>
        public const string ErrorEnIdSobreEmitidoAckSobreLocalErradoOPendientesInstalUpdateMasiva = "El sobre emitido {0} no coincide con el del acuse de recibo del sobre ({1}).";
        public const string ErrorEnIdSobreEmitidoAckCfeLocalErradoOPendientesInstalUpdateMasiva = "El sobre emitido {0} no coincide con el del acuse de recibo de CFE ({1}).";
    }
}
