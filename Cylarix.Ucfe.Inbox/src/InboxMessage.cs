using System;
using System.Linq;

using BelreVex.Cfe.Common;
using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
    /// <summary>
    /// The layout of one record type of the TXT format: its identifier (field 0 of the line), how
    /// many lines of it may come in a row, the handler that fills the CFE from its fields, the
    /// record types that may follow it and the record types nested under it.
    /// </summary>
    public class InboxMessage
    {
        public delegate void Handler(CfeDocument cfe, string[] campos, int linea, string texto);

        private readonly Handler handler;
        private readonly string[] siguientes;
        private readonly string[] hijos;

        public InboxMessage(string identificador, int cantidadMaximaContinua, Handler handler, string[] siguientes, string[] hijos = null)
        {
            Identificador = identificador;
            CantidadMaximaContinua = cantidadMaximaContinua;
            this.handler = handler;
            this.siguientes = siguientes;
            this.hijos = hijos ?? new string[0];
        }

        public string Identificador { get; }

        public int CantidadMaximaContinua { get; }

        public bool Matches(string nombre)
        {
            return string.Equals(Identificador, nombre, StringComparison.OrdinalIgnoreCase);
        }

        public bool AcceptsChild(string nombre)
        {
            return hijos.Any(h => string.Equals(h, nombre, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Throws when a line of type nombre may not come right after a line of this type.
        /// </summary>
        public void ValidateNext(string nombre, int linea)
        {
            if (!AcceptsChild(nombre) && !siguientes.Any(s => string.Equals(s, nombre, StringComparison.OrdinalIgnoreCase)))
                throw new CfeMessageException("214", string.Format("Linea {0}: el registro '{1}' no puede seguir a '{2}'.", linea, nombre, Identificador));
        }

        public InboxMessage CreateInstance()
        {
            return (InboxMessage)MemberwiseClone();
        }

        public void Process(CfeDocument cfe, string[] campos, int linea, string texto)
        {
            handler(cfe, campos, linea, texto);
        }
    }
}
