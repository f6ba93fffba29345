/*
 * Holds one monitoring entry as a type and a message. Both are stored in readonly fields by the
 * constructor and exposed only through getters, so an entry cannot change after it is built.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public class EntradaDeMonitoreo
    {
        private readonly TipoEntradaDeMonitoreo _tipo;
        private readonly string _mensaje;

        public EntradaDeMonitoreo(TipoEntradaDeMonitoreo tipo, string mensaje)
        {
            this._tipo = tipo;
            this._mensaje = mensaje;
        }

        public string Mensaje
        {
            get { return this._mensaje; }
        }

        public TipoEntradaDeMonitoreo Tipo
        {
            get { return this._tipo; }
        }
    }
}
