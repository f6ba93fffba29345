using System;
using System.Web;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>A mail notification as the notifications panel lists it.</summary>
    public class NotificacionMailVM
    {
        public NotificacionMailVM(NotificacionMailResumidoInicio notificacion)
        {
            Id = notificacion.Id;
            Tipo = notificacion.Tipo;
            Categoria = notificacion.Categoria;
            SubCategoria = notificacion.SubCategoria;
            Titulo = notificacion.Titulo;
            Cuerpo = notificacion.Cuerpo;
            MarcadaComoVista = notificacion.MarcadaComoVista;
            FechaAlta = notificacion.FechaAlta;
        }

        public int Id { get; set; }
        public TipoNotificacionMail Tipo { get; set; }
        public int? Categoria { get; set; }
        public string SubCategoria { get; set; }
        public string Titulo { get; set; }
        public string Cuerpo { get; set; }
        public bool MarcadaComoVista { get; set; }
        public DateTime FechaAlta { get; set; }

        /// <summary>
        /// How many of the user's mail notifications are not seen yet (of the session's company,
        /// or of every company for a user without one), as text; the count is kept in
        /// NotificacionesCache.
        /// </summary>
        public static string ObtenerCantidadDeNotificacionesPendientes(Usuario usuario)
        {
            int cantidad;
            var idEmpresa = HttpContext.Current?.Session?["IdEmpresa"] as int?;
            if (idEmpresa != null)
                NotificacionMail.GetWithFilterByPanelNotificacionesFirst(new NotificacionMailFilterPanelNotificaciones { IdEmpresa = idEmpresa.Value, RecuperarSoloAquellasNoVistas = true, Login = usuario.Login }, 1, out cantidad);
            else
                NotificacionMail.GetWithFilterByPanelNotificacionesFirstAdmin(new NotificacionMailFilterPanelNotificacionesAdmin { RecuperarSoloAquellasNoVistas = true, Login = usuario.Login }, 1, out cantidad);
            var texto = cantidad.ToString();
            NotificacionesCache.AddCantNotifications(usuario.Login, texto);
            return texto;
        }
    }

    /// <summary>The count of a user's unseen mail notifications, per login, kept an hour in MemoryCache.Default.</summary>
    public static class NotificacionesCache
    {
        const string Prefijo = "GestionCFE_CantNotifications_";

        public static void AddCantNotifications(string login, string cantidad)
        {
            System.Runtime.Caching.MemoryCache.Default.Set(Prefijo + login, cantidad, DateTimeOffset.Now.AddHours(1));
        }
    }
}
