using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SobreEmitido : EntityBase
    {
        public const string ModoDeEnvioWebService = "WS";
        public const string ModoDeEnvioEMail = "EM";
        public const string ModoDeEnvioFileTransfer = "FT";

        #region Properties

        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string ModoDeEnvio { get; set; }

        /// <summary>
        /// Es true cuando el sobre es de envío a DGI, y false cuando es de envío a
        /// receptor.
        /// </summary>
        [DataMember]
        public bool EsEnvioADgi { get; set; }

        /// <summary>
        /// Id de la empresa emisora del sobre.
        /// Corresponde a la propiedad Id de Empresa.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// RUT del receptor de los documentos del sobre.
        /// </summary>
        [DataMember]
        public string RutReceptor { get; set; }

        /// <summary>
        /// RUC del emisor de los documentos del sobre.
        /// </summary>
        [DataMember]
        public string RucEmisor { get; set; }

        /// <summary>
        /// Cantidad de documentos que tiene el sobre.
        /// </summary>
        [DataMember]
        public int CantidadComprobantes { get; set; }

        /// <summary>
        /// Fecha y hora del sobre, tal como se incluye dentro del sobre.
        /// </summary>
        [DataMember]
        public DateTime FechaHoraSobre { get; set; }

        /// <summary>
        /// Estado en que se encuentra el sobre.
        /// </summary>
        [DataMember]
        public EstadoSobreEmitido Estado { get; set; }

        /// <summary>
        /// Token para autenticar al enviar el sobre.
        /// </summary>
        [DataMember]
        public byte[] Token { get; set; }

        /// <summary>
        /// La fecha y hora a la que se envió el sobre.
        /// Si es null, el sobre no se ha enviado todavía.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraEnvioSobre { get; set; }

        /// <summary>
        /// La fecha y hora a la que se recibió la respuesta al envío del sobre.
        /// Si es null, todavía no se recibió respuesta al envío del sobre.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraRespuestaSobre { get; set; }

        /// <summary>
        /// La fecha y hora a la que se envió la primer consulta por el estado del sobre.
        /// Si es null, no se han enviado consultas por el estado del sobre todavía.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraEnvioCons { get; set; }

        /// <summary>
        /// La fecha y hora a la que se recibió la última respuesta a la consulta por el estado
        /// del sobre.
        /// Si es null, no se ha recibido ninguna respuesta a una consulta por el estado del
        /// sobre.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraRespuestaCons { get; set; }

        /// <summary>
        /// El XML del sobre a enviar a DGI o al receptor.
        /// </summary>
        /// <remarks>
        /// Si la propiedad EsEnvioADgi es true, no se usa la propiedad Xml, y en cambio los
        /// XMLs están en los CFEs que tiene asociados el sobre.
        /// </remarks>
        [DataMember]
        public string Xml { get; set; }

        /// <summary>
        /// El XML de respuesta al sobre devuelta por DGI o por el receptor.
        /// Solo se usa cuando Estado es 'R', 'AEnSR' o 'ASRR'.
        /// </summary>
        [DataMember]
        public string XmlOErrorRespuestaSobre { get; set; }

        /// <summary>
        /// El XML de la segunda respuesta al sobre.
        /// </summary>
        [DataMember]
        public string XmlOErrorSegundaRespuesta { get; set; }

        /// <summary>
        /// La fecha y hora del primer envío del sobre, aunque el sobre luego haya sido
        /// reintentado, o null si todavía no se ha enviado.
        /// </summary>
        [DataMember]
        public DateTime? FechaHoraPrimerEnvio { get; set; }

        /// <summary>
        /// El error ocurrido en el primer envío del sobre, aunque el sobre luego haya sido
        /// reintentado, o null si todavía no se ha enviado o no ocurrió un error.
        /// </summary>
        [DataMember]
        public string ErrorPrimerEnvio { get; set; }

        [DataMember]
        public long? IdSobreEmitidoContraparte { get; set; }

        [DataMember]
        public long? IdReceptor { get; set; }

        [DataMember]
        public List<MotivoRechazoSobreEmitido> MotivosRechazo { get; set; }

        [DataMember]
        public int? CantidadDeEnviosSobre { get; set; }

        [DataMember]
        public int? CantidadDeEnviosConsulta { get; set; }

        [DataMember]
        public DateTime? FechaReintentoEnvio { get; set; }

        public bool TieneArchivoEnvio
        {
            // A sobre sent to DGI keeps its XML in its CFEs, so for such a sobre this is normally
            // false.
            get { return !string.IsNullOrEmpty(Xml); }
        }

        public string NombreArchivoEnvio
        {
            get
            {
                // The file name is RUC_envio_YYYYMMDD_Id.xmleeb, with month and day padded to two
                // digits. For example, RUC 2100, 5 March 2024 and Id 9 give
                // "2100_envio_20240305_9.xmleeb".
                string extension = "xmleeb";
                return string.Format("{0}_envio_{1}{2:00}{3:00}_{4}.{5}", RucEmisor,
                    FechaHoraSobre.Year, FechaHoraSobre.Month, FechaHoraSobre.Day,
                    Id, extension);
            }
        }

        public bool TieneArchivoPrimeraRespuesta
        {
            get
            {
                // A first reply file exists only in the states that store a reply, and only if
                // that reply text is not empty.
                return Estado == EstadoSobreEmitido.AceptadoEsperandoSegundaRespuesta ||
                    Estado == EstadoSobreEmitido.Rechazado ||
                    Estado == EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida ?
                    !string.IsNullOrEmpty(XmlOErrorRespuestaSobre) : false;
            }
        }

        public string NombreArchivoPrimeraRespuesta
        {
            get
            {
                string extension = "xmleeb";
                // A missing IdReceptor shows up as 0 in the name. For example,
                // "respuesta_0_2100_20240305_9.xmleeb".
                return string.Format("respuesta_{0}_{1}_{2}{3:00}{4:00}_{5}.{6}",
                    IdReceptor.GetValueOrDefault(), RucEmisor, FechaHoraSobre.Year,
                    FechaHoraSobre.Month, FechaHoraSobre.Day, Id, extension);
            }
        }

        public bool TieneArchivoSegundaRespuesta
        {
            get
            {
                // A second reply is available only once it has been received, so any other estado
                // returns false even when text is present.
                return Estado == EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida &&
                    !string.IsNullOrEmpty(XmlOErrorSegundaRespuesta);
            }
        }

        public string NombreArchivoSegundaRespuesta
        {
            get
            {
                return string.Format("segrespuesta_{0}_{1}_{2}{3:00}{4:00}_{5}.xmleeb",
                    IdReceptor.GetValueOrDefault(), RucEmisor, FechaHoraSobre.Year,
                    FechaHoraSobre.Month, FechaHoraSobre.Day, Id);
            }
        }

        [DataMember]
        public string DescripcionEstado { get; set; }

        public bool ErrorTransitorioGmailAlEnviar { get; set; }

        /// <summary>
        /// Si ocurrió un error por el cual no se pudo enviar dos veces, aquí se indica.
        /// </summary>
        public string ErrorEnvio { get; set; }
        #endregion

        public SobreEmitido()
        {
        }


        public SobreEmitido(long id)
        {
            Id = id;
        }


        /// <summary>
        /// Identity rests only on Id, so two unsaved sobres that both have Id 0 count as equal.
        /// GetHashCode follows the same rule.
        /// </summary>
        public bool Equals(SobreEmitido other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }


        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }


        public static SobreEmitido Get(long id, bool getXml = false,
            bool cargarPropiedadesExtendidas = false
            )
        {
            return EntityServices.GetSobreEmitido(id, getXml,
                cargarPropiedadesExtendidas);
        }


        public void Insert(long[] cfeEmitidos)
        {
            // Id is assigned from the value the insert returns, so it stays unset until this call
            // succeeds.
            Id = EntityServices.InsertSobreEmitido(this, cfeEmitidos);
        }


        public void UpdatePrimeraRespuesta()
        {
            EntityServices.UpdateSobreEmitidoPrimeraRespuesta(this);
        }


        public void UpdateSegundaRespuesta()
        {
            EntityServices.UpdateSobreEmitidoSegundaRespuesta(this);
        }


        public static SobreEmitido GetPrimerEncoladoEmisor(string modoDeEnvio,
            int idEmpresa,
            bool cargarPropiedadesExtendidas = false
            )
        {
            // Passing null as the starting id means the search starts from the beginning of the
            // queue. The overload that takes idAPartirDe continues from a given sobre.
            return EntityServices.GetPrimerSobreEmitidoEncoladoEmisor(null,
                modoDeEnvio, idEmpresa, cargarPropiedadesExtendidas);
        }


        public static SobreEmitido GetPrimerEncoladoEmisor(string modoDeEnvio,
            long idAPartirDe, int idEmpresa,
            bool cargarPropiedadesExtendidas = false
            )
        {
            return EntityServices.GetPrimerSobreEmitidoEncoladoEmisor(idAPartirDe,
                modoDeEnvio, idEmpresa, cargarPropiedadesExtendidas);
        }


        public static SobreEmitido GetPrimerEncoladoDgi(string modoDeEnvio,
            DateTime queuedSince, int idEmpresa,
            bool cargarPropiedadesExtendidas = false
            )
        {
            return EntityServices.GetPrimerSobreEmitidoEncoladoDgi(null, modoDeEnvio,
                queuedSince, idEmpresa, cargarPropiedadesExtendidas);
        }


        public static SobreEmitido GetPrimerEncoladoDgi(string modoDeEnvio, long idAPartirDe,
            DateTime queuedSince, int idEmpresa,
            bool cargarPropiedadesExtendidas = false
            )
        {
            return EntityServices.GetPrimerSobreEmitidoEncoladoDgi(idAPartirDe,
                modoDeEnvio, queuedSince, idEmpresa, cargarPropiedadesExtendidas);
        }


        public void LoadMotivoRechazo()
        {
            MotivosRechazo = EntityServices.GetAllMotRechazoSobreEmitido(Id);
        }


        public static List<SobreEmitido> GetWithFilterByDateFirst(
            SobreEmitidoFilterByDate filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetSobreEmitidoWithFilterByDateFirst(
                filter, pageSize, out totalRows);
        }


        public static List<SobreEmitido> GetWithFilterByDatePage(
            SobreEmitidoFilterByDate filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetSobreEmitidoWithFilterByDatePage(
                filter, pageSize, pageNumber);
        }


        public static List<SobreEmitido> GetWithFilterByEstadoFirst(
            SobreEmitidoFilterByEstado filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetSobreEmitidoWithFilterByEstadoFirst(
                filter, pageSize, out totalRows);
        }


        public static List<SobreEmitido> GetWithFilterByEstadoPage(
            SobreEmitidoFilterByEstado filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetSobreEmitidoWithFilterByEstadoPage(
                filter, pageSize, pageNumber);
        }


        public static List<SobreEmitido> GetWithFilterByRutReceptorFirst(
            SobreEmitidoFilterByRutReceptor filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetSobreEmitidoWithFilterByRutReceptorFirst(
                filter, pageSize, out totalRows);
        }


        public static List<SobreEmitido> GetWithFilterByRutReceptorPage(
            SobreEmitidoFilterByRutReceptor filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetSobreEmitidoWithFilterByRutReceptorPage(
                filter, pageSize, pageNumber);
        }


        public static List<SobreEmitido> GetWithFilterByEncoladoFirst(
            SobreEmitidoFilterByEncolado filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetSobreEmitidoWithFilterByEncoladoFirst(
                filter, pageSize, out totalRows);
        }


        public static List<SobreEmitido> GetWithFilterByEncoladoPage(
            SobreEmitidoFilterByEncolado filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetSobreEmitidoWithFilterByEncoladoPage(
                filter, pageSize, pageNumber);
        }


        public static ResultadoExportacion Exportar(ParametrosExportacion parametros,
            SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByDate filter)
        {
            return EntityServices.ExportarSobreEmitidoPorFechaDeSobre(parametros,
                columnas, filter);
        }


        public static ResultadoExportacion Exportar(ParametrosExportacion parametros,
            SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByRutReceptor filter)
        {
            return EntityServices.ExportarSobreEmitidoPorReceptor(parametros,
                columnas, filter);
        }


        public static ResultadoExportacion Exportar(ParametrosExportacion parametros,
            SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByEncolado filter)
        {
            return EntityServices.ExportarSobreEmitidoPorEncolado(parametros,
                columnas, filter);
        }


        public static int GetCountSobreEmitidoPendienteEnvio(int idEmpresa)
        {
            return EntityServices.GetCountSobreEmitidoPendienteEnvio(idEmpresa);
        }


        public static int GetCountSobreEmitidoNoSePudoEnviar(int idEmpresa)
        {
            return EntityServices.GetCountSobreEmitidoNoSePudoEnviar(idEmpresa);
        }


        /// <summary>
        /// Checks a reply file name of the form respuesta_X_cfe_RUT_YYYYMMDD_ID.xml, splitting on
        /// '_' into exactly six parts. On success it fills rut, date and emisorId and returns true;
        /// on any mismatch it returns false, and the ref arguments may already hold partly parsed
        /// values.
        /// </summary>
        public static bool EsUnNombreDeArchivoRtaSobreValido(string name,
            ref long rut, ref DateTime date, ref long emisorId)
        {
            int year, month, day;

            if (String.IsNullOrEmpty(name))
                return false;

            const int index = 4;
            var parts = name.Split('_');

            // The length check must come before Substring(name.Length - 4) so that very short
            // names cannot throw. The last part keeps its ".xml" suffix until its final four
            // characters are cut off to parse emisorId. For example, in
            // "respuesta_7_cfe_211234560018_20240115_42.xml" rut is 211234560018, the date is
            // 15/01/2024 and emisorId is 42.
            if (name.Length > 32 && parts.Length == 6 &&
                parts[0].ToLower() == "respuesta" &&
                parts[2].ToLower() == "cfe" &&
                name.Substring(name.Length - 4).ToLower() == ".xml" &&
                Int64.TryParse(parts[index - 1], out rut) &&
                parts[index].Length == 8 &&
                Int32.TryParse(parts[index].Substring(0, 4), out year) &&
                Int32.TryParse(parts[index].Substring(4, 2), out month) &&
                Int32.TryParse(parts[index].Substring(6, 2), out day) &&
                Int64.TryParse(parts[index + 1].Substring(0,
                parts[index + 1].Length - 4), out emisorId))
            {
                // TryParse only checks that the pieces are numbers, so a month of 13 or a day of
                // 31 in February still gets this far. DateTime then throws, and that case is
                // treated as an invalid name instead of being passed to the caller.
                try
                {
                    date = new DateTime(year, month, day);
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
            }

            return false;
        }


        /// <summary>
        /// Same rules as EsUnNombreDeArchivoRtaSobreValido, but the first part must be
        /// "sdarespuesta". The minimum length is one greater because that prefix is three
        /// characters longer, minus the shared part.
        /// </summary>
        public static bool EsUnNombreDeArchivoSdaRtaSobreValido(string name,
            ref long rut, ref DateTime date, ref long emisorId)
        {
            int year, month, day;

            if (String.IsNullOrEmpty(name))
                return false;

            var parts = name.Split('_');

            // The date part must be exactly eight digits, as YYYYMMDD. emisorId is taken from the
            // last part with its four-character ".xml" extension removed.
            if (name.Length > 33 && parts.Length == 6 &&
                parts[0].ToLower() == "sdarespuesta" &&
                parts[2].ToLower() == "cfe" &&
                name.Substring(name.Length - 4).ToLower() == ".xml" &&
                Int64.TryParse(parts[3], out rut) &&
                parts[4].Length == 8 &&
                Int32.TryParse(parts[4].Substring(0, 4), out year) &&
                Int32.TryParse(parts[4].Substring(4, 2), out month) &&
                Int32.TryParse(parts[4].Substring(6, 2), out day) &&
                Int64.TryParse(parts[5].Substring(0,
                parts[5].Length - 4), out emisorId))
            {
                try
                {
                    date = new DateTime(year, month, day);
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
            }

            return false;
        }


        public List<BitacoraSobreEmitido> ObtenerRegistrosBitacora()
        {
            return BitacoraSobreEmitido.GetByIdSobreEmitido(Id);
        }


        public void PasarEstadoErrorAEnEsperaDeEnvio()
        {
            // Only Error, Rechazado, Descartado, EsperandoRespuesta and NoSePudoEnviar can be put
            // back in the queue. Any other estado throws before the database is touched.
            if (Estado != EstadoSobreEmitido.Error &&
                Estado != EstadoSobreEmitido.Rechazado &&
                Estado != EstadoSobreEmitido.Descartado &&
                Estado != EstadoSobreEmitido.EsperandoRespuesta &&
                Estado != EstadoSobreEmitido.NoSePudoEnviar)
            {
                throw new ApplicationException("El sobreemitido referido " +
                    "está en un estado que no puede ser transicionado a " +
                    "En espera de envío.");
            }

            // The in-memory Estado changes only when the service reports success. That keeps this
            // object in step with the stored row if the update does not apply.
            if(EntityServices.PasarEstadoErrorAEnEsperaDeEnvio(Id))
                Estado = EstadoSobreEmitido.EnEsperaDeEnvio;
        }

        /// <summary>
        /// Crea copias de los CFE del sobre actual realizando
        /// soft delete de los CFEs del sobre anterior.
        /// </summary>
        public void ReensobrarCfesSobreRechazado()
        {
            // Descartado and Error are accepted here along with Rechazado, even though the message
            // mentions only Rechazado.
            if (Estado != EstadoSobreEmitido.Rechazado &&
                Estado != EstadoSobreEmitido.Error &&
                Estado != EstadoSobreEmitido.Descartado)
            {
                throw new ApplicationException("El sobre no está Rechazado" +
                    " y por lo tanto no se pueden reensobrar los CFEs");
            }

            // Once its CFEs have been copied into a new sobre, this sobre is marked Reemplazado.
            // The current time is passed as the moment of the change.
            if (EntityServices.ReensobrarCfesSobreRechazado(Id, DateTime.Now))
                Estado = EstadoSobreEmitido.Reemplazado;
        }

        public static void ReensobrarCfesMultiplesSobresRechazados(List<int> idSobres,
            int? idEmpresa)
        {
            EntityServices.ReensobrarCfesMultiplesSobresRechazados(idSobres, idEmpresa);
        }


        /// <summary>
        /// Coloca el estado del sobre en "En espera de envío" para que sea reenviado a DGI.
        /// Solamente para envíos a DGI y sobres rechazados, ya que el resto no se puede
        /// reintentar.
        /// </summary>
        public void VolverAEnviarSobreRechazadoDgi()
        {
            if (!EsEnvioADgi)
            {
                throw new ApplicationException("La propiedad EsEnvioADgi del sobre es false," +
                    " pero estamos pidiendo reintentar envío a DGI del sobre");
            }

            // Only Rechazado is accepted, even though the message also mentions Error.
            if (!(Estado == EstadoSobreEmitido.Rechazado))
            {
                throw new ApplicationException("El sobre no está Rechazado o en Error" +
                    " y por lo tanto no se puede reintentar su envío a DGI");
            }

            if (EntityServices.VolverAEnviarSobreRechazadoDgi(Id))
                Estado = EstadoSobreEmitido.EnEsperaDeEnvio;
        }


        public static void VolverAEnviarMultiplesSobres(List<int> idSobres, int? idEmpresa)
        {
            EntityServices.VolverAEnviarMultiplesSobres(idSobres, idEmpresa);
        }


        /// <summary>
        /// Confirma manualmente que el envío del sobre a DGI fue aceptado.
        /// Solamente sirve para sobres a DGI que están en Error, EnEsperaDeEnvio,
        /// AceptadoEsperandoSegundaRespuesta o Rechazado.
        /// </summary>
        public void ConfirmarManualmenteSobreDgi()
        {
            if (!EsEnvioADgi)
            {
                throw new ApplicationException("La propiedad EsEnvioADgi del sobre es false," +
                    " pero estamos pidiendo reintentar envío a DGI del sobre");
            }

            // Manual confirmation is allowed only from these four estados; every other estado
            // throws.
            if (!(Estado == EstadoSobreEmitido.EnEsperaDeEnvio ||
                Estado == EstadoSobreEmitido.Rechazado ||
                Estado == EstadoSobreEmitido.AceptadoEsperandoSegundaRespuesta ||
                Estado == EstadoSobreEmitido.Error))
            {
                throw new ApplicationException("El sobre no está Rechazado, AEnSR, Error ni " +
                    "EnEsperaDeEnvio, y por lo tanto no puede confirmarse manualmente su envío " +
                    "a DGI");
            }

            if (EntityServices.ConfirmarManualmenteSobreDgi(Id))
                Estado = EstadoSobreEmitido.ConfirmadoManualmente;
        }


        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when either pair holds. Comparing a
        /// null count with &gt; 1 yields false, so a sobre with no recorded envíos or consultas is
        /// never counted as encolado.
        /// </summary>
        public bool Encolado()
        {
            return Estado == EstadoSobreEmitido.EnEsperaDeEnvio &&
                CantidadDeEnviosSobre > 1 ||
                Estado == EstadoSobreEmitido.AceptadoEsperandoSegundaRespuesta &&
                CantidadDeEnviosConsulta > 1;
        }


        public static ResultadoExportacion ExportarExcel(
            SobresEmitidosColumnasReporte columnas, SobreEmitidoFilter filter)
        {
            return EntityServices.ExportarSobreEmitidoExcel(columnas, filter);
        }


        public void DescartarSobreReceptor()
        {
            // Discarding applies only to sobres sent to a receptor. Sobres sent to DGI are
            // rejected first, whatever their estado.
            if (EsEnvioADgi)
            {
                throw new ApplicationException("El sobre no es para un receptor" +
                    " y por lo tanto no se puede descartar");
            }

            if (Estado != EstadoSobreEmitido.Rechazado &&
                Estado != EstadoSobreEmitido.Error)
            {
                throw new ApplicationException("El sobre no está Rechazado ni en Error," +
                    " y por lo tanto no se puede descartar");
            }

            if (EntityServices.DescartarSobreReceptor(Id))
                Estado = EstadoSobreEmitido.Descartado;
        }


        public static void DescartarMultiplesSobresReceptor(List<int> idSobres,
            int? idEmpresa)
        {
            EntityServices.DescartarMultiplesSobresReceptor(idSobres, idEmpresa);
        }


        public static ResultadoProcesamientoRtaSobre ProcesarRtaSobreWs(Empresa empresa,
            string archivo)
        {
            // The byte order mark is removed before processing, so a reply saved with a BOM is
            // handled the same way as one without it.
            archivo = XmlUtils.RemoveByteOrderMark(archivo);
            return EntityServices.ProcesarRtaSobreWs(empresa, archivo);
        }


        public static ResultadoProcesamientoSdaRtaSobre ProcesarSdaRtaSobreWs(
            Empresa empresa, string archivo)
        {
            archivo = XmlUtils.RemoveByteOrderMark(archivo);
            return EntityServices.ProcesarSdaRtaSobreWs(empresa, archivo);
        }
    }
}
