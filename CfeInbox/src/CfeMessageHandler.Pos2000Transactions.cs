/*
 * Handles the POS2000 request messages. Each handler takes a request XmlDocument, resolves its
 * target PosCfe through ResolvePosCfe, checks the fields it needs, and answers with an XML string
 * built by BuildResultMessage or from a WSResources template. Work on one PosCfe runs inside a
 * lock on that object, so concurrent requests for the same terminal object are serialized. Three
 * handlers query the cfeService, and two submission handlers locate a CFE and pass it to
 * SendCfeDocument, which checks its state and prints it. Failures come back as failure messages
 * rather than exceptions, and unexpected exceptions are logged and replaced by fixed text.
 */
using System;
using System.Xml;
using BelreVex.Cfe.Common;
using Cylarix.LibUcfe.Dal;


namespace CfeInbox
{
    internal partial class CfeMessageHandler
    {
        /// <summary>
        /// Answers AceptarExisteCae with the card transaction the cfeService returns for the
        /// resolved terminal. When there is none, the transaction fields are empty; the reply
        /// carries true in both cases.
        /// </summary>
        private string GetTransactionStatus(XmlDocument doc)
        {
            this.Logger.Debug("CfePos2000AceptarExisteCae");

            Cylarix.LibUcfe.PosCfe posCfe;
            // ResolvePosCfe returns an error message or null, and gives the PosCfe through the out
            // parameter. The two results are checked separately below.
            string retorno = ResolvePosCfe(doc, "AceptarExisteCae", out posCfe);

            if (retorno == null)
                retorno = BuildResultMessage(true, "AceptarExisteCae");

            // Without a PosCfe the method returns retorno as it stands. That is the resolver's
            // message, or the success message built just above when the resolver returned none.
            if (posCfe == null)
                return retorno;

            if(this.cfeService == null)
                return BuildResultMessage(false, "AceptarExisteCae", "No existe conexion a la base de datos");

            try
            {
                // This check runs inside the try, so an exception raised while reading the
                // configuration reaches the catch blocks below instead of leaving the method.
                if(string.IsNullOrEmpty(posCfe.Configuracion.CodigoTerminalPos2000))
                    return BuildResultMessage(false, "AceptarExisteCae", "Falta indicar el campo CodigosPosDisponibles");
               

                // Locking on the PosCfe instance serializes every handler here that works on the
                // same object, so service calls for one terminal do not interleave.
                lock (posCfe)
                {
                    TransaccionTarjeta tarjeta = this.cfeService.ObtenerTarjeta(posCfe);
                    string idTransaccion = string.Empty;
                    string respuesta = string.Empty;

                    // With no transaction, both idTransaccion and respuesta stay empty and the
                    // reply still says true. A caller can only tell "none" from "found" by the
                    // empty fields.
                    if (tarjeta != null)
                    {
                        idTransaccion = string.Format(WSResources.AceptarExisteCaeIdTransaccionResponse, tarjeta.IdTransaccion);
                        respuesta = Pos2000Document.GetDatosPos(tarjeta).DevolverString();
                    }

                    return string.Format(WSResources.AceptarExisteCaeResponse, "AceptarExisteCae", true, idTransaccion, respuesta);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages go back to the caller word for word. Any other
                // exception is logged and replaced by a fixed resource text.
                return BuildResultMessage(false, "AceptarExisteCae", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(WSResources.AceptarExisteCaeException, ex);
                return BuildResultMessage(false, "AceptarExisteCae", WSResources.AceptarExisteCae_Exception);
            }
        }

        /// <summary>
        /// Looks up a terminal by the number in NroPos, scoped to the configured POS2000 terminal
        /// code, and reports whether it was found.
        /// </summary>
        private string QueryTerminalState(XmlDocument doc)
        {
            this.Logger.Debug("AceptarNroEmision");

            Cylarix.LibUcfe.PosCfe posCfe;
            string retorno = ResolvePosCfe(doc, "CfeAceptarNroEmision", out posCfe);

            if (retorno == null)
                retorno = BuildResultMessage(true, "CfeAceptarNroEmision");

            if (posCfe == null)
                return retorno;

            if (this.cfeService == null)
                return BuildResultMessage(false, "AceptarExisteCae", "No existe conexion a la base de datos");
            
            try
            {
                if (string.IsNullOrEmpty(posCfe.Configuracion.CodigoTerminalPos2000))
                    return BuildResultMessage(false, "CfeAceptarNroEmision", "Falta indicar el campo CodigosPosDisponibles");

                lock (posCfe)
                {

                    string nroPos = GetXmlElementText(doc, "NroPos");
                    if (string.IsNullOrEmpty(nroPos))
                        return BuildResultMessage(false, "CfeAceptarNroEmision", "Falta NroPos");

                    int numeroPos;
                    // TryParse rejects non-numeric text, and zero is rejected explicitly. "abc"
                    // and "0" both give "NroPos incorrecto", while "7" continues with numeroPos =
                    // 7. A negative value such as "-2" parses and is passed on.
                    if(!int.TryParse(nroPos, out numeroPos) || numeroPos == 0)
                        return BuildResultMessage(false, "CfeAceptarNroEmision", "NroPos incorrecto");
                    TerminalInfo searchPos = this.cfeService.ObtenerPosSec(posCfe.Configuracion.CodigoTerminalPos2000, numeroPos);

                    // The template gets the found flag and its negation. A hit formats (True,
                    // False, terminal text); a miss formats (False, True, empty string).
                    return string.Format(WSResources.AceptarNroEmisionResponse, "CfeAceptarNroEmision", searchPos != null, searchPos == null, searchPos != null ? searchPos.DevolverString() : string.Empty);
                }
            }
            catch (ApplicationException ex)
            {
                return BuildResultMessage(false, "CfeAceptarNroEmision", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(WSResources.AceptarNroEmisionException, ex);
                return BuildResultMessage(false, "CfeAceptarNroEmision", WSResources.AceptarNroEmision_Exception);
            }
        }


        /// <summary>
        /// Asks the cfeService to accept the first serial number for the code in the Pos element,
        /// and returns the service's boolean.
        /// </summary>
        private string VerifyCfeRecord(XmlDocument doc)
        {
            this.Logger.Debug("CfePos2000AceptarPrimerNroSerie");

            Cylarix.LibUcfe.PosCfe posCfe;
            string retorno = ResolvePosCfe(doc, "CfePos2000AceptarPrimerNroSerie", out posCfe);

            if (retorno == null)
                retorno = BuildResultMessage(true, "CfePos2000AceptarPrimerNroSerie");

            if (posCfe == null)
                return retorno;

            if (this.cfeService == null)
                return BuildResultMessage(false, "AceptarExisteCae", "No existe conexion a la base de datos");

            try
            {
                if (string.IsNullOrEmpty(posCfe.Configuracion.CodigoTerminalPos2000))
                    return BuildResultMessage(false, "CfePos2000AceptarPrimerNroSerie", "Falta indicar el campo CodigosPosDisponibles");

                lock (posCfe)
                {
                    string codPos = GetXmlElementText(doc, "Pos");
                    if (string.IsNullOrEmpty(codPos))
                        return BuildResultMessage(false, "CfePos2000AceptarPrimerNroSerie", "Falta Pos");

                    bool result = this.cfeService.AceptarPrimerNumeroSerie(posCfe, codPos);
                    // The bool is formatted through ToString, so the body is the text True or
                    // False, e.g.
                    // <CfePos2000AceptarPrimerNroSerie>False</CfePos2000AceptarPrimerNroSerie>. A
                    // false result is still a normal reply, not a BuildResultMessage failure.
                    return string.Format("<?xml version='1.0' encoding='UTF-8'?><{0}>{1}</{0}>", "CfePos2000AceptarPrimerNroSerie", result);
                }

            }
            catch (ApplicationException ex)
            {
                return BuildResultMessage(false, "CfePos2000AceptarPrimerNroSerie", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("CfePos2000AceptarPrimerNroSerie", ex);
                return BuildResultMessage(false, "CfePos2000AceptarPrimerNroSerie", "no se pudo aceptar el primer número de serie");
            }
        }

        /// <summary>
        /// Submits a CFE given as XML text for printing. Unlike the query handlers, it neither
        /// checks cfeService nor requires a POS2000 terminal code.
        /// </summary>
        private string SubmitCfe(XmlDocument doc)
        {
            this.Logger.Debug("CfePos2000IngresarCFE");

            Cylarix.LibUcfe.PosCfe posCfe;
            string retorno = ResolvePosCfe(doc, "CfePos2000IngresarCFE", out posCfe);

            if (retorno == null)
                retorno = BuildResultMessage(true, "CfePos2000IngresarCFE");

            if (posCfe == null)
                return retorno;

            try
            {
                lock (posCfe)
                {
                    string xmlCfe = GetXmlElementText(doc, "XmlCfe");
                    if (string.IsNullOrEmpty(xmlCfe))
                        return BuildResultMessage(false, "CfePos2000IngresarCFE", "Falta XmlCfe");

                    // A security code sent in the request wins. Only when it is missing or empty
                    // is one taken from BuildPrinterParameters; if that also yields nothing, the
                    // request fails before any lookup.
                    string codigoSeguridad = GetXmlElementText(doc, "CodigoSeguridad");
                    if (string.IsNullOrEmpty(codigoSeguridad))
                        codigoSeguridad = BuildPrinterParameters(posCfe);

                    if (string.IsNullOrEmpty(codigoSeguridad))
                        return BuildResultMessage(false, "CfePos2000IngresarCFE", "No se pudo obtener el codigo de seguridad");

                    // SendCfeDocument throws CfeMessageException when the CFE cannot be located or
                    // its state has Error set. The catch below returns that message, so reaching
                    // the next line means the print call returned.
                    SendCfeDocument(posCfe, xmlCfe, null, null, null, codigoSeguridad);
                        

                    return string.Format("<?xml version='1.0' encoding='UTF-8'?><{0}>True</{0}>", "CfePos2000IngresarCFE");
                }
            }
            catch (CfeMessageException ex)
            {
                Logger.Error("CfePos2000IngresarCFE", ex);
                return BuildResultMessage(false, "CfePos2000IngresarCFE", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("CfePos2000IngresarCFE", ex);
                return BuildResultMessage(false, "CfePos2000IngresarCFE", "no se pudo aceptar el primer número de serie");
            }
        }

        /// <summary>
        /// Does the same submission as SubmitCfe, but locates the CFE by type code, series and
        /// number instead of by its XML.
        /// </summary>
        private string SubmitCfeByNumber(XmlDocument doc)
        {
            this.Logger.Debug("CfePos2000IngresarSerieNumeroAdendaCFE");

            Cylarix.LibUcfe.PosCfe posCfe;
            string retorno = ResolvePosCfe(doc, "CfePos2000IngresarSerieNumeroAdendaCFE", out posCfe);

            if (retorno == null)
                retorno = BuildResultMessage(true, "CfePos2000IngresarSerieNumeroAdendaCFE");

            if (posCfe == null)
                return retorno;

            try
            {
                lock (posCfe)
                {
                    string strTipoCFE = GetXmlElementText(doc, "TipoCFE");
                    if (string.IsNullOrEmpty(strTipoCFE))
                        return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "Faltan datos para localizar el Cfe.");

                    int codTipoCfe;
                    // The fields are required in order. TipoCFE and Numero must parse as int, so
                    // "101" becomes 101 while "A1" stops with an error; Serie is taken as text
                    // with no format check.
                    if (!int.TryParse(strTipoCFE, out codTipoCfe))
                        return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "El codigo de tipo Cfe no es correcto.");

                    string serie = GetXmlElementText(doc, "Serie");
                    if (string.IsNullOrEmpty(serie))
                        return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "Faltan datos para localizar el Cfe.");

                    string strNumero = GetXmlElementText(doc, "Numero");
                    if (string.IsNullOrEmpty(strNumero))
                        return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "Faltan datos para localizar el Cfe.");

                    int numero;
                    if (!int.TryParse(strNumero, out numero))
                        return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "El número no es correcto.");

                    // The security code is resolved here the same way as in SubmitCfe: request
                    // value first, then BuildPrinterParameters.
                    string codigoSeguridad = GetXmlElementText(doc, "CodigoSeguridad");
                    if (string.IsNullOrEmpty(codigoSeguridad))
                        codigoSeguridad = BuildPrinterParameters(posCfe);

                    if (string.IsNullOrEmpty(codigoSeguridad))
                        return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "No se pudo obtener el codigo de seguridad");


                    // Passing null for the XML sends SendCfeDocument into its series/number
                    // branch, which needs all three of serie, numero and codTipoCfe.
                    SendCfeDocument(posCfe, null, serie, numero, codTipoCfe, codigoSeguridad);

                    return string.Format("<?xml version='1.0' encoding='UTF-8'?><{0}>True</{0}>", "CfePos2000IngresarSerieNumeroAdendaCFE");
                }
            }
            catch (CfeMessageException ex)
            {
                Logger.Error("CfePos2000IngresarCFE", ex);
                return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("CfePos2000IngresarCFE", ex);
                return BuildResultMessage(false, "CfePos2000IngresarSerieNumeroAdendaCFE", "no se pudo aceptar el primer número de serie");
            }
        }

        /// <summary>
        /// Locates the CFE through the terminal's Charlador, either from XML text or from series,
        /// number and type. It throws if the returned state has Error set, and otherwise prints the
        /// CFE.
        /// </summary>
        private void SendCfeDocument(Cylarix.LibUcfe.PosCfe posCfe, string xmlCfe, string serie, int? numero, int? codigoTipoCfe, string codigoSeguridad)
        {

            Cylarix.LibUcfe.Entities.EstadoCfe estadoCfe;
            // The XML form takes precedence: when xmlCfe is non-empty, the series, number and type
            // arguments are ignored even if supplied.
            if (!string.IsNullOrEmpty(xmlCfe))
            {
                estadoCfe = posCfe.Charlador.ConsultarPorSerieNumero(xmlCfe);
            }
            else if (!string.IsNullOrEmpty(serie) && numero.HasValue && codigoTipoCfe.HasValue)
            {
                // The int code is cast straight to TipoCfe. A C# enum cast does not check that the
                // value is a defined member, so an unknown code reaches the lookup unchanged.
                estadoCfe = posCfe.Charlador.ConsultarPorSerieNumero(new Cylarix.LibUcfe.Entities.SerieNumeroCfe() { 
                    Serie = serie, 
                    Numero = numero.Value, 
                    TipoCfe = (Cylarix.LibUcfe.Entities.TipoCfe)codigoTipoCfe.Value 
                });
            }
            else throw new BelreVex.Cfe.Common.CfeMessageException("SerieNumeroTipoCfe", "Faltan datos para localizar el Cfe.");

            // A state with Error set ends the request with CfeMessageException. Both callers turn
            // it into a failure reply reading "CFE Incorrecto.".
            if (estadoCfe.Error)
                throw new BelreVex.Cfe.Common.CfeMessageException("SerieNumeroTipoCfe", "CFE Incorrecto.");

            // Printing gets the XML, security code and addenda from the lookup, plus the security
            // code chosen by the caller, so both codes reach PrintRepresentation.
            PrintRepresentation(estadoCfe.Xml, estadoCfe.CodigoSeguridad, estadoCfe.Adenda, posCfe, codigoSeguridad);
        }
    }
}
