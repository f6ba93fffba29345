/*
 * Builds a Spanish, human-readable summary of what differs between two snapshots of a company
 * record (Empresa), plus up to six pairs of validator configurations. Fields are compared pair by
 * pair with !=, and each difference adds a fragment such as "X se modificó de "old" a "new"; " to
 * one string, in the fixed order of the checks. Unset values are shown as placeholders like "--",
 * "Ninguna" or "no pertenece", and foreign keys are turned into names through lookup calls. Secret
 * fields record only that they changed, and the validator block hands the formatting to
 * DescribirValidador.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.ServiceModel;

using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Returns an empty string when no checked field differs, so callers can test the result
        /// for emptiness. Both Empresa arguments must be non-null because every check reads them at
        /// once. For each validator pair, a non-null "Ant" config is treated as the sign of a
        /// change, and its "Nueva" partner is then read without a null check. Any branch that runs
        /// also dereferences the new config's members, so a null partner fails there.
        /// </summary>
        private string DescribeChanges(global::BelreVex.Cfe.Common.Entities.Empresa empresaAnt, global::BelreVex.Cfe.Common.Entities.Empresa empresaNueva,
            global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales valTotPrecioSinImpDesdeAnt, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos valImpAnt, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet valCabDetAnt,
            global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales valTotPrecioSinImpHastaAnt, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos valImpHastaAnt, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet valCabDetHastaAnt,
            global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales valTotPrecioSinImpDesdeNueva, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos valImpNueva, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet valCabDetNueva,
            global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorTotales valTotPrecioSinImpHastaNueva, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorImpuestos valImpHastaNueva, global::BelreVex.Cfe.Common.Entities.ConfiguracionValidadorCabVsDet valCabDetHastaNueva)
        {
            //Empresa en general
            string observaciones = "";
            // String != compares contents, not references, so only a real text change adds a
            // fragment. Null renders as "--" through ??, but an empty string renders as empty
            // quotes. Example: old null, new "ACME" yields Nombre de Fantasía se modificó de "--"
            // a "ACME"; and old "ACME", new "" yields de "ACME" a "".
            if (empresaAnt.NombreFantasia != empresaNueva.NombreFantasia)
                observaciones += "Nombre de Fantasía" + " se modificó de \"" + (empresaAnt.NombreFantasia ?? "--") + "\" a \"" + (empresaNueva.NombreFantasia ?? "--") + "\"; ";
            if (empresaAnt.RazonSocial != empresaNueva.RazonSocial)
                observaciones += "Razón Social" + " se modificó de \"" + (empresaAnt.RazonSocial ?? "--") + "\" a \"" + (empresaNueva.RazonSocial ?? "--") + "\"; ";
            if (empresaAnt.DomicilioConstituido != empresaNueva.DomicilioConstituido)
                observaciones += "Domicilio Constituido" + " se modificó de \"" + (empresaAnt.DomicilioConstituido ?? "--") + "\" a \"" + (empresaNueva.DomicilioConstituido ?? "--") + "\"; ";
            if (empresaAnt.DomicilioFiscal != empresaNueva.DomicilioFiscal)
                observaciones += "Domicilio Fiscal" + " se modificó de \"" + (empresaAnt.DomicilioFiscal ?? "--") + "\" a \"" + (empresaNueva.DomicilioFiscal ?? "--") + "\"; ";
            // Deshabilitada is nullable (HasValue is used), and only its new state is written.
            // Both null and false print "No", so a change from null to false still adds the
            // fragment Deshabilitada se modificó a "No"; even though nothing visible differs.
            if (empresaAnt.Deshabilitada != empresaNueva.Deshabilitada)
                observaciones += (empresaNueva.Deshabilitada.HasValue && empresaNueva.Deshabilitada.Value ? "Deshabilitada se modificó a \"Sí\"; " : "Deshabilitada se modificó a \"No\"; ");
            if (empresaAnt.SitioPublicacion != empresaNueva.SitioPublicacion)
                observaciones += "Sitio para la copia de la Representación Impresa" + " se modificó de \"" + (empresaAnt.SitioPublicacion ?? "--") + "\" a \"" + (empresaNueva.SitioPublicacion ?? "--") + "\"; ";
            if (empresaAnt.ResolucionDgi != empresaNueva.ResolucionDgi)
                observaciones += "Resolución de la DGI que autoriza la impresión" + " se modificó de \"" + (empresaAnt.ResolucionDgi ?? "--") + "\" a \"" + (empresaNueva.ResolucionDgi ?? "--") + "\"; ";
            // string.Format writes a null argument as an empty string, so an unset code shows as
            // empty quotes, not the "--" placeholder used by the text fields above.
            if (empresaAnt.CodigoCasaDgiPorDefecto != empresaNueva.CodigoCasaDgiPorDefecto)
                observaciones += string.Format("{0} se modificó de \"{1}\" a \"{2}\"; ", "Código de la casa en la DGI", empresaAnt.CodigoCasaDgiPorDefecto, empresaNueva.CodigoCasaDgiPorDefecto);
            // The values pass through string.Format's default formatting, so their text follows
            // the current culture. This differs from the fixed dd/MM/yyyy pattern used for the
            // alternative certificate date further down.
            if (empresaAnt.FechaSalidaProduccion != empresaNueva.FechaSalidaProduccion)
                observaciones += string.Format("{0} se modificó de \"{1}\" a \"{2}\"; ", "Fecha puesta en producción", empresaAnt.FechaSalidaProduccion, empresaNueva.FechaSalidaProduccion);
            // Old and new values are handled differently here. The old value uses ??, so an empty
            // string shows as empty quotes. The new value uses IsNullOrEmpty, so both null and ""
            // show "--". Changing "" to null still counts as a change and reads de "" a "--".
            if (empresaAnt.Telefono1 != empresaNueva.Telefono1)
                observaciones += "Teléfono" + " se modificó de \"" + (empresaAnt.Telefono1 ?? "--") + "\" a \"" + (string.IsNullOrEmpty(empresaNueva.Telefono1) ? "--" : empresaNueva.Telefono1) + "\"; ";
            // The second phone field is labelled "Celular" and follows the same asymmetric
            // null/empty rule as Telefono1 above.
            if (empresaAnt.Telefono2 != empresaNueva.Telefono2)
                observaciones += "Celular" + " se modificó de \"" + (empresaAnt.Telefono2 ?? "--") + "\" a \"" + (string.IsNullOrEmpty(empresaNueva.Telefono2) ? "--" : empresaNueva.Telefono2) + "\"; ";
            if (empresaAnt.Email != empresaNueva.Email)
                observaciones += "Email" + " se modificó de \"" + (empresaAnt.Email ?? "--") + "\" a \"" + (string.IsNullOrEmpty(empresaNueva.Email) ? "--" : empresaNueva.Email) + "\"; ";
            // Only a non-null id triggers a Distribuidor.Get lookup, after a cast to int, and the
            // Nombre of the result is printed. A single change can therefore cause zero, one or
            // two lookups, and a null id on either side prints "--".
            if (empresaAnt.IdDistribuidor != empresaNueva.IdDistribuidor)
                observaciones += "Distribuidor" + " se modificó de \"" + (empresaAnt.IdDistribuidor == null ? "--" : global::BelreVex.Cfe.Common.Entities.Distribuidor.Get((int)empresaAnt.IdDistribuidor).Nombre) + "\" a \"" + (empresaNueva.IdDistribuidor == null ? "--" : global::BelreVex.Cfe.Common.Entities.Distribuidor.Get((int)empresaNueva.IdDistribuidor).Nombre) + "\"; ";
            if (empresaAnt.UriCertificado != empresaNueva.UriCertificado)
                observaciones += "Archivo del certificado" + " se modificó de \"" + (empresaAnt.UriCertificado ?? "--") + "\" a \"" + (empresaNueva.UriCertificado ?? "--") + "\"; ";
            if (empresaAnt.UriCertificadoAlternativo != empresaNueva.UriCertificadoAlternativo)
                observaciones += "Archivo del certificado alternativo" + " se modificó de \"" + (empresaAnt.UriCertificadoAlternativo ?? "--") + "\" a \"" + (empresaNueva.UriCertificadoAlternativo ?? "--") + "\"; ";
            // The dates are formatted as dd/MM/yyyy, and an unset side prints "no pertenece"
            // rather than "--".
            if (empresaAnt.FechaCertificadoAlternativo != empresaNueva.FechaCertificadoAlternativo)
                observaciones += "Fecha de certificado alternativo" + " se modificó de \"" + (empresaAnt.FechaCertificadoAlternativo.HasValue ? empresaAnt.FechaCertificadoAlternativo.Value.ToString("dd/MM/yyyy") : "no pertenece") + "\" a \"" + (empresaNueva.FechaCertificadoAlternativo.HasValue ? empresaNueva.FechaCertificadoAlternativo.Value.ToString("dd/MM/yyyy") : "no pertenece") + "\"; ";
            if (empresaAnt.UriCertificadoWs != empresaNueva.UriCertificadoWs)
                observaciones += "Archivo del certificado (webservices)" + " se modificó de \"" + (empresaAnt.UriCertificadoWs ?? "--") + "\" a \"" + (empresaNueva.UriCertificadoWs ?? "--") + "\"; ";
            if (empresaAnt.SmtpUsername != empresaNueva.SmtpUsername)
                observaciones += "Usuario cuenta de correo saliente" + " se modificó de \"" + (empresaAnt.SmtpUsername ?? "--") + "\" a \"" + (empresaNueva.SmtpUsername ?? "--") + "\"; ";
            // The raw values are still compared, so the secret is read, but neither the old nor
            // the new value is written.
            if (empresaAnt.SmtpPassword != empresaNueva.SmtpPassword)
                observaciones += "Contraseña cuenta de correo saliente se modificó"; //no loggear la contraseña
            if (empresaAnt.SmtpHost != empresaNueva.SmtpHost)
                observaciones += "Host del smtp" + " se modificó de \"" + (empresaAnt.SmtpHost ?? "--") + "\" a \"" + (empresaNueva.SmtpHost ?? "--") + "\"; ";
            // The port is nullable and compared by value. A null side prints "--"; otherwise
            // ToString gives the number, so 25 to 587 reads de "25" a "587".
            if (empresaAnt.SmtpPort != empresaNueva.SmtpPort)
                observaciones += "Puerto del smtp" + " se modificó de \"" + (empresaAnt.SmtpPort == null ? "--" : empresaAnt.SmtpPort.ToString()) + "\" a \"" + (empresaNueva.SmtpPort == null ? "--" : empresaNueva.SmtpPort.ToString()) + "\"; ";
            // Recipient lists are compared as whole strings. Reordering the same addresses is
            // therefore reported as a change.
            if (empresaAnt.DestinatariosCorreoMonitoreo != empresaNueva.DestinatariosCorreoMonitoreo)
                observaciones += "Destinatarios correo monitoreo" + " se modificó de \"" + (empresaAnt.DestinatariosCorreoMonitoreo ?? "--") + "\" a \"" + (empresaNueva.DestinatariosCorreoMonitoreo ?? "--") + "\"; ";
            if (empresaAnt.DestinatariosCorreoResumen != empresaNueva.DestinatariosCorreoResumen)
                observaciones += "Destinatarios de correo para resumen de emisiones" + " se modificó de \"" + (empresaAnt.DestinatariosCorreoResumen ?? "--") + "\" a \"" + (empresaNueva.DestinatariosCorreoResumen ?? "--") + "\"; ";
            // The witness accounts are a single comma-separated string compared as a whole, so
            // spacing or order differences count as changes.
            if (empresaAnt.CuentasTestigoEnvioReceptor != empresaNueva.CuentasTestigoEnvioReceptor)
                observaciones += "Cuentas testigo (separadas por coma) del envío automático al receptor" + " se modificó de \"" + (empresaAnt.CuentasTestigoEnvioReceptor ?? "--") + "\" a \"" + (empresaNueva.CuentasTestigoEnvioReceptor ?? "--") + "\"; ";
            // OAuth refresh tokens are treated like passwords: only the fact of the change is
            // recorded, never either token.
            if (empresaAnt.SmtpRefreshTokenOauthGmail != empresaNueva.SmtpRefreshTokenOauthGmail)
                observaciones += "Clave OAuth (refresh_token) para enviar correo con Gmail se modificó";
            if (empresaAnt.SmtpRefreshTokenOauthMicrosoft != empresaNueva.SmtpRefreshTokenOauthMicrosoft)
                observaciones += "Clave OAuth (refresh_token) para enviar correo con Microsoft se modificó";
            // The POP3 settings follow the same pattern as the SMTP ones: username, host and port
            // show both values, while the password shows only that it changed.
            if (empresaAnt.Pop3Username != empresaNueva.Pop3Username)
                observaciones += "Usuario cuenta de correo entrante" + " se modificó de \"" + (empresaAnt.Pop3Username ?? "--") + "\" a \"" + (empresaNueva.Pop3Username ?? "--") + "\"; ";
            if (empresaAnt.Pop3Password != empresaNueva.Pop3Password)
                observaciones += "Contraseña cuenta de correo entrante se modificó"; //no loggear la contraseña
            if (empresaAnt.Pop3Host != empresaNueva.Pop3Host)
                observaciones += "Host del pop3" + " se modificó de \"" + (empresaAnt.Pop3Host ?? "--") + "\" a \"" + (empresaNueva.Pop3Host ?? "--") + "\"; ";
            if (empresaAnt.Pop3Port != empresaNueva.Pop3Port)
                observaciones += "Puerto del pop3" + " se modificó de \"" + (empresaAnt.Pop3Port == null ? "--" : empresaAnt.Pop3Port.ToString()) + "\" a \"" + (empresaNueva.Pop3Port == null ? "--" : empresaNueva.Pop3Port.ToString()) + "\"; ";
            // The IMAP username, host and port follow the same old/new rendering; text nulls print
            // "--" through ??.
            if (empresaAnt.ImapUsername != empresaNueva.ImapUsername)
                observaciones += "Usuario cuenta de correo entrante" + " se modificó de \"" + (empresaAnt.ImapUsername ?? "--") + "\" a \"" + (empresaNueva.ImapUsername ?? "--") + "\"; ";
            if (empresaAnt.ImapPassword != empresaNueva.ImapPassword)
                observaciones += "Contraseña cuenta de correo entrante se modificó"; //no loggear la contraseña
            if (empresaAnt.ImapHost != empresaNueva.ImapHost)
                observaciones += "Host del imap" + " se modificó de \"" + (empresaAnt.ImapHost ?? "--") + "\" a \"" + (empresaNueva.ImapHost ?? "--") + "\"; ";
            // Like the SMTP and POP3 ports, a null IMAP port prints "--" and any other value
            // prints its ToString.
            if (empresaAnt.ImapPort != empresaNueva.ImapPort)
                observaciones += "Puerto del imap" + " se modificó de \"" + (empresaAnt.ImapPort == null ? "--" : empresaAnt.ImapPort.ToString()) + "\" a \"" + (empresaNueva.ImapPort == null ? "--" : empresaNueva.ImapPort.ToString()) + "\"; ";
            // The IMAP OAuth tokens, for both Gmail and Microsoft, are again reported without
            // their values.
            if (empresaAnt.ImapRefreshTokenOauthGmail != empresaNueva.ImapRefreshTokenOauthGmail)
                observaciones += "Clave OAuth (refresh_token) para recibir correo con Gmail se modificó";
            if (empresaAnt.ImapRefreshTokenOauthMicrosoft != empresaNueva.ImapRefreshTokenOauthMicrosoft)
                observaciones += "Clave OAuth (refresh_token) para recibir correo con Microsoft se modificó";

            //Validadores contra Dgi        
            if (valTotPrecioSinImpDesdeAnt != null)
                observaciones += "Validación de totales desde factura" + " se modificó " + DescribirValidador(valTotPrecioSinImpDesdeNueva.Habilitado, valTotPrecioSinImpDesdeNueva.Rechazar, valTotPrecioSinImpDesdeNueva.MaximaDesviacion, valTotPrecioSinImpDesdeNueva.MaximaDesviacionEsImporte, valTotPrecioSinImpDesdeNueva.ImporteSignificativo, valTotPrecioSinImpDesdeAnt.Habilitado, valTotPrecioSinImpDesdeAnt.Rechazar, valTotPrecioSinImpDesdeAnt.MaximaDesviacion, valTotPrecioSinImpDesdeAnt.MaximaDesviacionEsImporte, valTotPrecioSinImpDesdeAnt.ImporteSignificativo);
            // Each validator block here checks only whether the old config was passed, not whether
            // its values differ. DescribirValidador receives the new config's five values first,
            // then the old config's five, in the order Habilitado, Rechazar, MaximaDesviacion,
            // MaximaDesviacionEsImporte, ImporteSignificativo. Swapping the groups would reverse
            // the direction of the described change.
            if (valImpAnt != null)
                observaciones += "Validación de impuestos desde factura" + " se modificó " + DescribirValidador(valImpNueva.Habilitado, valImpNueva.Rechazar, valImpNueva.MaximaDesviacion, valImpNueva.MaximaDesviacionEsImporte, valImpNueva.ImporteSignificativo, valImpAnt.Habilitado, valImpAnt.Rechazar, valImpAnt.MaximaDesviacion, valImpAnt.MaximaDesviacionEsImporte, valImpAnt.ImporteSignificativo);
            // The header-versus-detail validator "desde" uses the same new-then-old argument
            // order, and a non-null valCabDetAnt requires valCabDetNueva to be non-null.
            if (valCabDetAnt != null)
                observaciones += "Validación de encabezado vs detalle desde factura" + " se modificó " + DescribirValidador(valCabDetNueva.Habilitado, valCabDetNueva.Rechazar, valCabDetNueva.MaximaDesviacion, valCabDetNueva.MaximaDesviacionEsImporte, valCabDetNueva.ImporteSignificativo, valCabDetAnt.Habilitado, valCabDetAnt.Rechazar, valCabDetAnt.MaximaDesviacion, valCabDetAnt.MaximaDesviacionEsImporte, valCabDetAnt.ImporteSignificativo);
            // The "hasta" validators repeat the three "desde" blocks with their own pairs. Each
            // block runs independently, so any subset of the six can add a fragment.
            if (valTotPrecioSinImpHastaAnt != null)
                observaciones += "Validación de totales hasta factura" + " se modificó " + DescribirValidador(valTotPrecioSinImpHastaNueva.Habilitado, valTotPrecioSinImpHastaNueva.Rechazar, valTotPrecioSinImpHastaNueva.MaximaDesviacion, valTotPrecioSinImpHastaNueva.MaximaDesviacionEsImporte, valTotPrecioSinImpHastaNueva.ImporteSignificativo, valTotPrecioSinImpHastaAnt.Habilitado, valTotPrecioSinImpHastaAnt.Rechazar, valTotPrecioSinImpHastaAnt.MaximaDesviacion, valTotPrecioSinImpHastaAnt.MaximaDesviacionEsImporte, valTotPrecioSinImpHastaAnt.ImporteSignificativo);
            // The tax validator "hasta" pairs valImpHastaAnt with valImpHastaNueva, keeping the
            // same argument order.
            if (valImpHastaAnt != null)
                observaciones += "Validación de impuestos hasta factura" + " se modificó " + DescribirValidador(valImpHastaNueva.Habilitado, valImpHastaNueva.Rechazar, valImpHastaNueva.MaximaDesviacion, valImpHastaNueva.MaximaDesviacionEsImporte, valImpHastaNueva.ImporteSignificativo, valImpHastaAnt.Habilitado, valImpHastaAnt.Rechazar, valImpHastaAnt.MaximaDesviacion, valImpHastaAnt.MaximaDesviacionEsImporte, valImpHastaAnt.ImporteSignificativo);
            // The last validator block. After it, comparisons return to plain Empresa fields.
            if (valCabDetHastaAnt != null)
                observaciones += "Validación de encabezado vs detalle hasta factura" + " se modificó " + DescribirValidador(valCabDetHastaNueva.Habilitado, valCabDetHastaNueva.Rechazar, valCabDetHastaNueva.MaximaDesviacion, valCabDetHastaNueva.MaximaDesviacionEsImporte, valCabDetHastaNueva.ImporteSignificativo, valCabDetHastaAnt.Habilitado, valCabDetHastaAnt.Rechazar, valCabDetHastaAnt.MaximaDesviacion, valCabDetHastaAnt.MaximaDesviacionEsImporte, valCabDetHastaAnt.ImporteSignificativo);

            // The percentage is printed as formatted by string.Format, with no percent sign added,
            // so 10 to 20 reads de "10" a "20".
            if (empresaAnt.PorcentajeCaeDisponibles != empresaNueva.PorcentajeCaeDisponibles)
                observaciones += string.Format("{0} se modificó de \"{1}\" a \"{2}\"; ", "% de códigos de autorización disponibles", empresaAnt.PorcentajeCaeDisponibles, empresaNueva.PorcentajeCaeDisponibles);
            // The notice window in days is printed through string.Format, and a null prints as
            // empty quotes.
            if (empresaAnt.VencCertificadoVentanaEnDias != empresaNueva.VencCertificadoVentanaEnDias)
                observaciones += string.Format("{0} se modificó de \"{1}\" a \"{2}\"; ", "Días de ventana de notificación de vencimiento", empresaAnt.VencCertificadoVentanaEnDias, empresaNueva.VencCertificadoVentanaEnDias);
            // This flag is nullable. GetValueOrDefault maps null to false, so a change from null
            // to false is reported as de "No" a "No".
            if (empresaAnt.DebeEnviarTodosLosCfeADgi != empresaNueva.DebeEnviarTodosLosCfeADgi)
                observaciones += "Enviar los CFE rechazados por la casa matriz" + " se modificó de \"" + (empresaAnt.DebeEnviarTodosLosCfeADgi.GetValueOrDefault() ? "Sí" : "No") + "\" a \"" + (empresaNueva.DebeEnviarTodosLosCfeADgi.GetValueOrDefault() ? "Sí" : "No") + "\"; ";
            // This and the following flags are used directly in the ternaries and so are plain
            // booleans. Each is printed as "Sí" or "No", with the old value first.
            if (empresaAnt.ReceptorObligatorio != empresaNueva.ReceptorObligatorio)
                observaciones += "Receptor obligatorio" + " se modificó de \"" + (empresaAnt.ReceptorObligatorio ? "Sí" : "No") + "\" a \"" + (empresaNueva.ReceptorObligatorio ? "Sí" : "No") + "\"; ";
            if (empresaAnt.IntegracionConMercadoLibre != empresaNueva.IntegracionConMercadoLibre)
                observaciones += "Habilitar funcionalidad MercadoLibre" + " se modificó de \"" + (empresaAnt.IntegracionConMercadoLibre ? "Sí" : "No") + "\" a \"" + (empresaNueva.IntegracionConMercadoLibre ? "Sí" : "No") + "\"; ";
            // The MercadoLibre token records only that it changed, like the other OAuth tokens.
            if (empresaAnt.RefreshTokenOauthMercadoLibre != empresaNueva.RefreshTokenOauthMercadoLibre)
                observaciones += "Clave OAuth (refresh_token) para MercadoLibre se modificó";
            // The inbox web service key is compared but never printed.
            if (empresaAnt.ClaveInboxWs != empresaNueva.ClaveInboxWs)
                observaciones += "Clave web service inbox se modificó";
            if (empresaAnt.EnvioPlataformasPago != empresaNueva.EnvioPlataformasPago)
                observaciones += "Envia datos a plataforma de pagos" + " se modificó de \"" + (empresaAnt.EnvioPlataformasPago ? "Sí" : "No") + "\" a \"" + (empresaNueva.EnvioPlataformasPago ? "Sí" : "No") + "\"; ";
            if (empresaAnt.TieneFuncionesErp != empresaNueva.TieneFuncionesErp)
                observaciones += "Tiene funciones ERP" + " se modificó de \"" + (empresaAnt.TieneFuncionesErp ? "Sí" : "No") + "\" a \"" + (empresaNueva.TieneFuncionesErp ? "Sí" : "No") + "\"; ";
            if (empresaAnt.EnvioReporteDiario != empresaNueva.EnvioReporteDiario)
                observaciones += "Envio reporte Diario" + " se modificó de \"" + (empresaAnt.EnvioReporteDiario ? "Sí" : "No") + "\" a \"" + (empresaNueva.EnvioReporteDiario ? "Sí" : "No") + "\"; ";
            if (empresaAnt.HabilitarSecretoProfesional != empresaNueva.HabilitarSecretoProfesional)
                observaciones += "Habilitar secreto profesional" + " se modificó de \"" + (empresaAnt.HabilitarSecretoProfesional ? "Sí" : "No") + "\" a \"" + (empresaNueva.HabilitarSecretoProfesional ? "Sí" : "No") + "\"; ";
            if (empresaAnt.HabilitarCuentaTerceros != empresaNueva.HabilitarCuentaTerceros)
                observaciones += "Habilitar cuenta de terceros" + " se modificó de \"" + (empresaAnt.HabilitarCuentaTerceros ? "Sí" : "No") + "\" a \"" + (empresaNueva.HabilitarCuentaTerceros ? "Sí" : "No") + "\"; ";
            if (empresaAnt.PermitirCodigosRepetidos != empresaNueva.PermitirCodigosRepetidos)
                observaciones += "Permitir códigos repetidos por producto" + " se modificó de \"" + (empresaAnt.PermitirCodigosRepetidos ? "Sí" : "No") + "\" a \"" + (empresaNueva.PermitirCodigosRepetidos ? "Sí" : "No") + "\"; ";
            // SistemaLiteralEAString turns each side into its display text, so the fragment shows
            // that helper's wording, not the raw value.
            if (empresaAnt.EsLiteralENuevo != empresaNueva.EsLiteralENuevo)
                observaciones += "Literal E se modificó de \"" + SistemaLiteralEAString(empresaAnt.EsLiteralENuevo) + "\" a \"" + SistemaLiteralEAString(empresaNueva.EsLiteralENuevo) + "\"; ";
            // Only the new state decides the message. Enabling it also states that the point of
            // sale was enabled, while disabling mentions only the administrator access.
            if (empresaAnt.HabilitarPosAdmin != empresaNueva.HabilitarPosAdmin)
                observaciones += (empresaNueva.HabilitarPosAdmin ? "Se habilitó el Punto de Venta y se habilitó el acceso Administrador a la consola de gestión de puntos de venta" : "Se deshabilitó el acceso Administrador a la consola de gestión de puntos de venta");
            // This is checked after HabilitarPosAdmin, so when both flags change, both messages
            // appear, in that order.
            if (empresaAnt.HabilitarPos != empresaNueva.HabilitarPos)
                observaciones += (empresaNueva.HabilitarPos ? "Se habilitó el Punto de Venta" : "Se deshabilitó el Punto de Venta");
            // FrecuenciaEnvioResumenEmpresaAString converts each side to text before the two are
            // joined.
            if (empresaAnt.FrecuenciaCorreoResumen != empresaNueva.FrecuenciaCorreoResumen)
                observaciones += "Frecuencia de Correo de Resumen se modificó de \"" + FrecuenciaEnvioResumenEmpresaAString(empresaAnt.FrecuenciaCorreoResumen) + "\" a \"" + FrecuenciaEnvioResumenEmpresaAString(empresaNueva.FrecuenciaCorreoResumen) + "\"; ";
            if (empresaAnt.EnvioNotificacionReporteDiario != empresaNueva.EnvioNotificacionReporteDiario)
                observaciones += "Envio Notificación Reporte Diario se modificó de \"" + (empresaAnt.EnvioNotificacionReporteDiario ? "Sí" : "No") + "\" a \"" + (empresaNueva.EnvioNotificacionReporteDiario ? "Sí" : "No") + "\"; ";
            // Each non-null id triggers a GetListaPrecios call with false as its second argument,
            // and the list's Nombre is printed. A null side prints "Ninguna".
            if (empresaAnt.IdListaPrecios != empresaNueva.IdListaPrecios)
                observaciones +=
                    "Lista de precios se modificó de \"" +
                    (empresaAnt.IdListaPrecios == null ? ("Ninguna") : GetListaPrecios((int)empresaAnt.IdListaPrecios, false).Nombre) +
                    "\" a \"" +
                    (empresaNueva.IdListaPrecios == null ? ("Ninguna") : GetListaPrecios((int)empresaNueva.IdListaPrecios, false).Nombre) + "\"; ";
            // Both "Actualización" flags are plain booleans shown as "Sí" or "No", like the
            // feature flags above.
            if (empresaAnt.ActualizacionDeContactoTecnicoRealizada != empresaNueva.ActualizacionDeContactoTecnicoRealizada)
                observaciones += "Actualización de contacto tecnico realizada se modificó de \"" + (empresaAnt.ActualizacionDeContactoTecnicoRealizada ? "Sí" : "No") + "\" a \"" + (empresaNueva.ActualizacionDeContactoTecnicoRealizada ? "Sí" : "No") + "\"; ";
            if (empresaAnt.ActualizacionDeUrlRealizada != empresaNueva.ActualizacionDeUrlRealizada)
                observaciones += "Actualización de url realizada se modificó de \"" + (empresaAnt.ActualizacionDeUrlRealizada ? "Sí" : "No") + "\" a \"" + (empresaNueva.ActualizacionDeUrlRealizada ? "Sí" : "No") + "\"; ";
            // The fragments are concatenated in the exact order of the checks above, so reordering
            // the checks changes the order of the text.
            return observaciones;
        }
    }
}
