using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;

namespace Cylarix.GestionLib.Business
{
    /// <summary>
    /// Records and lists events in the log of stored CFEs.
    /// </summary>
    public class BitacoraCFE
    {
        /// <summary>
        /// Registra en la bitacora del CFE
        /// </summary>
        /// <param name="idCfe">Cfe sobre el cual se registra el evento</param>
        /// <param name="comentario">Comentario del evento</param>
        /// <param name="usuario">Usuario que ejecuta el evento</param>
        public static void RegistroBitacora(long idCfe, string comentario, string usuario)
        {
            // Errors are logged and swallowed, so callers get no exception.
            try
            {
                // The entry time is local server time from DateTime.Now.
                BitacoraCfeAlmacenado bit = new BitacoraCfeAlmacenado()
                {
                    Comentario = comentario,
                    FechaEntrada = DateTime.Now,
                    IdCfeAlmacenado = idCfe,
                    Usuario = usuario
                };
                bit.Insert();
            }
            catch (Exception ex)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, ex);
            }
        }

        /// <summary>
        /// Lista los eventos de un Cfe
        /// </summary>
        /// <param name="cfeId">Cfe en el cual se quiere saber los eventos.</param>
        /// <returns>Lista de eventos of type <see cref="LogCfe"/> </returns>
        public static List<LogCfe> ListarEventosParaCfe(long cfeId)
        {
            // The list is never null. On error the caller gets the events mapped so far, possibly
            // none.
            List<LogCfe> res = new List<LogCfe>();
            try
            {
                var lista = BitacoraCfeAlmacenado.GetByIdCfeAlmacenado(cfeId);

                // IdCfeAlmacenado maps to IdCfeGuardado in the returned LogCfe.
                foreach (var evento in lista)
                {
                    res.Add(new LogCfe()
                    {
                        Comentario = evento.Comentario,
                        FechaEntrada = evento.FechaEntrada,
                        Id = evento.Id,
                        IdCfeGuardado = evento.IdCfeAlmacenado,
                        Usuario = evento.Usuario
                    });
                }

            }
            catch (Exception ex)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, ex);
            }

            return res;
        }
    }
}
