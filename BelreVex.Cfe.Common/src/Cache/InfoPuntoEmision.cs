/*
 * Carries CodigoSucursal and CodigoTerminal as plain string properties on top of CachedItemBase.
 * The setters store values as given, so null or empty strings pass through unchecked.
 */
namespace BelreVex.Cfe.Common.Cache
{
    public class InfoPuntoEmision : CachedItemBase
    {
        public InfoPuntoEmision() : base() { }

        private string codigoSucursal;
        public string CodigoSucursal
        {
            get
            { return codigoSucursal; }
            set
            { codigoSucursal = value; }
        }
        private string codigoTerminal;
        public string CodigoTerminal
        {
            get
            { return codigoTerminal; }
            set
            { codigoTerminal = value; }
        }
    }

}
