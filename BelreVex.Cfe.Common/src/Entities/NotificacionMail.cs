/*
 * Holds a queued mail as a data contract, and every lookup, listing, mark-as-seen call and save is
 * a single call to EntityServices. The only logic of its own is in the constructors, which stamp
 * the creation time. Company calls take an idEmpresa, while the Admin variants take none and use
 * their own filter types. Listings come in pairs: the First call also returns the total row count,
 * and the Page call fetches a numbered page. Insert stores the id the service returns, and
 * Attachments reads by that id, so an unsaved mail is looked up under Id 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A mail queued for sending by the mail task: addresses, text, category and sub-category
    /// (used to find an earlier mail of the same kind) and the send state.
    /// </summary>
    [DataContract]
    public class NotificacionMail : EntityBase
    {
        /// <summary>
        /// Name of the user setting that holds the last notification id a user has seen.
        /// </summary>
        public const string NotificacionMailIdVistoHasta = "NotificacionMailIdVistoHasta";

        /// <summary>
        /// Separates the parts of a mail-notification parameter (recipient, sender, copy, then
        /// name/value pairs).
        /// </summary>
        public const char SeparadorParametrosEmail = '|';

        /// <summary>
        /// The member's explicit value 18 is what goes into the int Categoria:
        /// (int)TipoCategoriasMail.ReporteDeEstadoDelEmisorCat18 gives 18, and the category
        /// parameters of the lookups take that int.
        /// </summary>
        public enum TipoCategoriasMail
        {
            ReporteDeEstadoDelEmisorCat18 = 18
        }

        /// <summary>
        /// FechaAlta takes local time when the object is built, not when it is inserted, so a mail
        /// built and saved later keeps the earlier time unless it is reassigned.
        /// </summary>
        public NotificacionMail()
        {
            this.FechaAlta = DateTime.Now;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so FechaAlta is stamped here as well before the
        /// subject and body are set.
        /// </summary>
        public NotificacionMail(string subject, string body) : this()
        {
            this.Subject = subject;
            this.Body = body;
        }

        [DataMember] public int Id { get; set; }
        /// <summary>
        /// Nullable, unlike the idEmpresa parameter of the lookups below, which is a plain int.
        /// </summary>
        [DataMember] public int? IdEmpresa { get; set; }
        [DataMember] public TipoNotificacionMail Tipo { get; set; }
        [DataMember] public int Categoria { get; set; }
        [DataMember] public string SubCategoria { get; set; }
        [DataMember] public EstadoNotificacionMail Estado { get; set; }
        [DataMember] public string MailFrom { get; set; }
        [DataMember] public string MailTo { get; set; }
        [DataMember] public string Subject { get; set; }
        [DataMember] public string Body { get; set; }
        /// <summary>
        /// Starts at 0 and is not changed anywhere in this class.
        /// </summary>
        [DataMember] public int CantidadDeEnvios { get; set; }
        [DataMember] public DateTime FechaAlta { get; set; }
        [DataMember] public DateTime? FechaUltimoEnvio { get; set; }
        [DataMember] public DateTime? FechaSiguienteEnvio { get; set; }

        public static NotificacionMail Get(int id)
        {
            return EntityServices.GetNotificacionMail(id);
        }

        public static NotificacionMail GetFirstToSend(int idEmpresa)
        {
            return EntityServices.GetFirstNotificacionMailToSend(idEmpresa);
        }

        /// <summary>
        /// Narrows GetFirstToSend(int) to one category and sub-category of the same company.
        /// </summary>
        public static NotificacionMail GetFirstToSend(int category, string subCategory, int idEmpresa)
        {
            return EntityServices.GetFirstNotificacionMailToSendForCategory(category, subCategory, idEmpresa);
        }

        /// <summary>
        /// Forwards to a service call whose name has no "ToSend", unlike the two lookups above.
        /// </summary>
        public static NotificacionMail GetLastToSend(int category, string subCategory, int idEmpresa)
        {
            return EntityServices.GetLastNotificacionMailForCategory(category, subCategory, idEmpresa);
        }

        /// <summary>
        /// The only lookup with no company parameter.
        /// </summary>
        public static NotificacionMail GetFirstSystemToSend()
        {
            return EntityServices.GetFirstSystemNotificacionMailToSend();
        }

        /// <summary>
        /// Returns the first page and the total row count, and
        /// GetWithFilterByPanelNotificacionesPage gets the following pages with the same filter.
        /// </summary>
        public static List<NotificacionMailResumidoInicio> GetWithFilterByPanelNotificacionesFirst(NotificacionMailFilterPanelNotificaciones filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetNotificacionMailWithFilterByPanelNotificacionesFirst(filter, pageSize, out totalRows);
        }

        public static List<NotificacionMailResumidoInicio> GetWithFilterByPanelNotificacionesPage(NotificacionMailFilterPanelNotificaciones filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetNotificacionMailWithFilterByPanelNotificacionesPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Admin counterpart of the pair above, with its own filter type and result type.
        /// </summary>
        public static List<NotificacionMailResumidoInicioAdmin> GetWithFilterByPanelNotificacionesFirstAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(filter, pageSize, out totalRows);
        }

        public static List<NotificacionMailResumidoInicioAdmin> GetWithFilterByPanelNotificacionesPageAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Marks only the listed ids, for one company and login.
        /// </summary>
        public static void MarcarListaComoVista(int idEmpresa, string login, List<int> idNotificaciones)
        {
            EntityServices.MarcarListaNotificacionesMailComoVistas(idEmpresa, login, idNotificaciones);
        }

        /// <summary>
        /// Same as MarcarListaComoVista but with no company.
        /// </summary>
        public static void MarcarListaComoVistaAdmin(string login, List<int> idNotificaciones)
        {
            EntityServices.MarcarListaNotificacionesMailComoVistasAdmin(login, idNotificaciones);
        }

        /// <summary>
        /// Takes an id bound and a filter rather than a list of ids.
        /// </summary>
        public static void MarcarTodasComoVistasHasta(int idNotificacion, NotificacionMailFilterPanelNotificaciones filter)
        {
            EntityServices.MarcarTodasNotificacionesMailComoVistasHasta(idNotificacion, filter);
        }

        public static void MarcarTodasComoVistasHastaAdmin(int idNotificacion, NotificacionMailFilterPanelNotificacionesAdmin filter)
        {
            EntityServices.MarcarTodasNotificacionesMailComoVistasHastaAdmin(idNotificacion, filter);
        }

        public static NotificacionMailConfiguracionPersonalInicio ObtenerCategoriasNotificacionesInicio(string login)
        {
            return EntityServices.ObtenerPersonalizacionNotificacionMailConfiguracionPersonalInicio(login);
        }

        public static void ConfigurarCategoriasNotificacionesInicio(string login, NotificacionMailConfiguracionPersonalInicio configuracion)
        {
            EntityServices.ActualizarPersonalizacionNotificacionMailConfiguracionPersonalInicio(login, configuracion);
        }

        /// <summary>
        /// Fetches the attachments from the service on each call, since nothing is cached on this
        /// object.
        /// </summary>
        public List<AdjuntoNotificacionMail> Attachments()
        {
            return EntityServices.GetAttachmentsNotificacionMail(this.Id);
        }

        public void Insert(bool replacePrevious, List<AdjuntoNotificacionMail> attachments)
        {
            // Attachments go in with the mail in the same call, and Id is set to the id the
            // service returns.
            this.Id = EntityServices.InsertNotificacionMail(this, replacePrevious, attachments);
        }

        public void Update()
        {
            // Sends the whole object, and needs Id from Insert or Get to refer to a stored mail.
            EntityServices.UpdateNotificacionMail(this);
        }
    }
}
