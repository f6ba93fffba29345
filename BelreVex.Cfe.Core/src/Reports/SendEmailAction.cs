/*
 * Turns a send-mail action into a queued mail notification plus a log entry on the CFE. Each
 * Ejecutar overload loads the configured mail template, and without one it returns false and
 * writes nothing. Otherwise it builds the subject and body and inserts a NotificacionMail in the
 * queued state. It then logs on the CFE which notification was inserted and which attachments the
 * template asks for. The emitted and received paths differ in the sender named in the default
 * subject, the category value and the log table.
 */
using System;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;

namespace Reports
{
    class SendEmailAction : CfeActionBase
    {
        #region Private Members

        /// <summary>
        /// Supplies the template id and the recipients; it is required and checked in the
        /// constructor.
        /// </summary>
        readonly EnviarCorreoElectronico EnviarCorr;
        readonly IDalServices DalServi;

        #endregion


        #region Constructors

        public SendEmailAction(EnviarCorreoElectronico ec, IDalServices dalServi)
        {
            if (ec == null)
                throw new ArgumentNullException("Se requiere el EnviarCorreo.");

            EnviarCorr = ec;
            DalServi = dalServi;
        }

        #endregion

        #region Override Methods

        
        /// <summary>
        /// Se ejecuta para un cfe emitido
        /// </summary>
        public override bool Ejecutar(ITransactionDescriptor td, Accion acc, CfeEmitido cfe)
        {
            Empresa emp = DalServi.GetEmpresa(td, cfe.IdEmpresa);
            // A null template means no mail and no log entry; the method returns false at its end.
            PlantillaCorreo plantilla = DalServi.GetPlantillaCorreo(td, EnviarCorr.PlantillaCorreo);

            if (plantilla != null)
            {
                // The trimmed series feeds both the default subject and SubCategoria, so
                // surrounding spaces reach neither.
                string serie = cfe.Serie.Trim();
                var asunto = plantilla.Asunto;

                // cfeDoc starts null and is passed by ref to both ReplaceTags calls, so whatever
                // the subject call stores in it is seen by the body call.
                CFE cfeDoc = null;
                // A null or empty template subject falls back to a fixed sentence with the company
                // name, CFE type description, series and number.
                if (string.IsNullOrEmpty(asunto))
                    asunto = string.Format("{0} le envio un {1} serie {2} numero {3}", emp.RazonSocial, XmlUtils.DescripcionTipoCfe(cfe.TipoCfe, false, cfe.Cobranza), serie, cfe.Numero);
                else
                    asunto = PlantillaCorreo.ReplaceTags(asunto, cfe, ref cfeDoc);

                #region Cuerpo mail

                // The body starts with an id header: cfe.Id 7, template 3 and Parametros "a=1"
                // give "CfeEmitidoId: 7, PlantillaId: 3, Parámetros: a=1". The tag-replaced
                // template body follows on a new line only when the template has one.
                StringBuilder sbCuerpoMail = new StringBuilder(string.Format("CfeEmitidoId: {0}, PlantillaId: {1}", cfe.Id, plantilla.Id));

                if (!string.IsNullOrEmpty(plantilla.Parametros))
                    sbCuerpoMail.Append(", Parámetros: ").Append(plantilla.Parametros);
                
                if (!string.IsNullOrEmpty(plantilla.Cuerpo))
                {
                    sbCuerpoMail.AppendLine();
                    var cuerpo = PlantillaCorreo.ReplaceTags(plantilla.Cuerpo, cfe, ref cfeDoc);
                    sbCuerpoMail.Append(cuerpo);
                }
                #endregion

                // Queued with no sends so far. Categoria is 12 here and 22 for received CFEs, and
                // SubCategoria records company, numeric CFE type, series and number.
                NotificacionMail nm = new NotificacionMail (asunto, sbCuerpoMail.ToString());
                nm.IdEmpresa = cfe.IdEmpresa;
                nm.Tipo = TipoNotificacionMail.Informacion;
                nm.MailTo = EnviarCorr.Destinatarios;
                nm.MailFrom = emp.MailFrom;
                nm.Estado = EstadoNotificacionMail.EnCola;
                nm.CantidadDeEnvios = 0;
                nm.Categoria = 12;
                nm.SubCategoria = string.Format("Empresa:{0}, TipoCfe:{1}, Serie:{2}, Numero:{3}", cfe.IdEmpresa, (int)cfe.TipoCfe, serie, cfe.Numero);

                DalServi.InsertNotificacionMail(td, nm, false, null);

                // Null attachment flags count as false.
                var adjPdf = plantilla.AdjuntarPdf.HasValue && plantilla.AdjuntarPdf.Value;
                var adjXml = plantilla.AdjuntarXml.HasValue && plantilla.AdjuntarXml.Value;
                // The builder is reused for the log text, which reads nm.Id after the insert. Both
                // flags give "CC: XML, PDF." and only PDF gives "CC:  PDF." with two spaces. Only
                // XML gives "CC: XML.", and neither leaves "CC: " followed directly by the success
                // sentence.
                sbCuerpoMail = new StringBuilder(string.Format("Se inserto en NotificacionMail el id {0} CC: ", nm.Id));
                if (adjXml)
                    sbCuerpoMail.Append("XML");
                if (adjPdf)
                    sbCuerpoMail.Append(adjXml ? ", " : " ").Append("PDF");
                if (adjXml||adjPdf)
                    sbCuerpoMail.Append(".");
                sbCuerpoMail.Append(string.Format("Accion con id {0} y nombre {1} se ejecuto exitosamente.", acc.Id, acc.Nombre));

                DalServi.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido 
                {
                     IdCfeEmitido = cfe.Id,
                     FechaEntrada = DateTime.Now,
                     Usuario = "sys",
                     Comentario = sbCuerpoMail.ToString()
                }, false);

                return true;
            }

            return false;
        }


        /// <summary>
        /// Se ejecuta para un cfe recibido
        /// </summary>
        public override bool Ejecutar(ITransactionDescriptor td, Accion acc, CfeRecibido cfe)
        {
            // With no EmisorReceptor found for the issuer's RUC, the raw RUC names the sender in
            // the default subject. Otherwise the trade name is used, or the business name when the
            // trade name is null.
            EmisorReceptor emisorReceptor = EmisorReceptor.Get(cfe.RucEmisor);
            PlantillaCorreo plantilla = DalServi.GetPlantillaCorreo(td, EnviarCorr.PlantillaCorreo);
            if (plantilla == null)
                return false;

            
            var serie = cfe.Serie.Trim();

            string emisor;
            if (emisorReceptor == null)
                emisor = cfe.RucEmisor;
            else
                emisor = emisorReceptor.NombreFantasia ?? emisorReceptor.RazonSocial;

            var emp = DalServi.GetEmpresa(td, cfe.IdEmpresa);

            var asunto = plantilla.Asunto;
            CFE cfeDoc = null;
            if (string.IsNullOrEmpty(asunto))
                asunto = string.Format("{0} le envio un {1} serie {2} numero {3}", emisor, XmlUtils.DescripcionTipoCfe(cfe.TipoCfe, false, cfe.Cobranza), serie, cfe.Numero);
            else
                asunto = PlantillaCorreo.ReplaceTags(asunto, cfe, ref cfeDoc);

            #region Cuerpo mail

            // Same header, parameters and body layout as for emitted CFEs.
            StringBuilder sbCuerpoMail = new StringBuilder(string.Format("CfeEmitidoId: {0}, PlantillaId: {1}", cfe.Id, plantilla.Id));

            if (!string.IsNullOrEmpty(plantilla.Parametros))
                sbCuerpoMail.Append(", Parámetros: ").Append(plantilla.Parametros);

            if (!string.IsNullOrEmpty(plantilla.Cuerpo))
            {
                sbCuerpoMail.AppendLine();
                var cuerpo = PlantillaCorreo.ReplaceTags(plantilla.Cuerpo, cfe, ref cfeDoc);
                sbCuerpoMail.Append(cuerpo);
            }
            #endregion

            NotificacionMail nm = new NotificacionMail(asunto, sbCuerpoMail.ToString());
            nm.IdEmpresa = cfe.IdEmpresa;
            nm.Tipo = TipoNotificacionMail.Informacion;
            nm.MailTo = EnviarCorr.Destinatarios;
            nm.MailFrom = emp.MailFrom;
            nm.Estado = EstadoNotificacionMail.EnCola;
            nm.CantidadDeEnvios = 0;
            nm.Categoria = 22;
            nm.SubCategoria = string.Format("Empresa:{0}, RucEmisor:{1}, TipoCfe:{2}, Serie:{3}, Numero:{4}", cfe.IdEmpresa, cfe.RucEmisor, (int)cfe.TipoCfe, serie, cfe.Numero);

            DalServi.InsertNotificacionMail(td, nm, false, null);

            var adjPdf = plantilla.AdjuntarPdf.HasValue && plantilla.AdjuntarPdf.Value;
            var adjXml = plantilla.AdjuntarXml.HasValue && plantilla.AdjuntarXml.Value;
            sbCuerpoMail = new StringBuilder(string.Format("Se inserto en NotificacionMail el id {0} CC: ", nm.Id));
            if (adjXml)
                sbCuerpoMail.Append("XML");
            if (adjPdf)
                sbCuerpoMail.Append(adjXml ? ", " : " ").Append("PDF");
            if (adjXml || adjPdf)
                sbCuerpoMail.Append(".");
            sbCuerpoMail.Append(string.Format("Accion con id {0} y nombre {1} se ejecuto exitosamente.", acc.Id, acc.Nombre));

            // Logged in the received CFE's table; unlike the emitted path, no extra flag argument
            // is passed.
            DalServi.InsertBitacoraCfeRecibido(td, new BitacoraCfeRecibido
            {
                IdCfeRecibido = cfe.Id,
                FechaEntrada = DateTime.Now,
                Usuario = "sys",
                Comentario = sbCuerpoMail.ToString()
            });

            return true;
        }


        #endregion
    }
}
