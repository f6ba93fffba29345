// Stand-in for the hidden resource class that some EntityServices pieces read as A.X (a hashed
// class name): the code hides these texts and they are not decoded here. Every read throws, so a
// job whose path needs one stops there.
using System;

namespace BelreVex.Cfe.Core.Services
{
    internal static class A
    {
        /// <summary>
        /// Builds the message from the given name and always throws NotSupportedException, so it
        /// never returns; its string return type lets each property below be an expression-bodied
        /// getter that calls it directly.
        /// </summary>
        private static string Hidden(string name)
        {
            throw new NotSupportedException("Hidden string " + name + ": not decoded in this build.");
        }

        /// <summary>
        /// Each getter passes its own name through nameof, so the thrown message names the property
        /// that was read: reading A.Proveedor, for example, throws with Proveedor in the text.
        /// Nothing is cached, so every later read throws again.
        /// </summary>
        internal static string ServicioTransparente => Hidden(nameof(ServicioTransparente));
        internal static string CompraRegistrada => Hidden(nameof(CompraRegistrada));
        internal static string Proveedor => Hidden(nameof(Proveedor));
        internal static string DescripcionAnterior => Hidden(nameof(DescripcionAnterior));
        internal static string DescripcionNueva => Hidden(nameof(DescripcionNueva));
        internal static string NingunaDescripcion => Hidden(nameof(NingunaDescripcion));
        internal static string SaltoLinea => Hidden(nameof(SaltoLinea));
        internal static string MontoDebeAnterior => Hidden(nameof(MontoDebeAnterior));
        internal static string MontoHaberAnterior => Hidden(nameof(MontoHaberAnterior));
        /// <summary>
        /// Catching NotSupportedException around one of these reads only turns the read into a
        /// handled failure; no value is ever produced.
        /// </summary>
        internal static string IntentoModificarCompraConAsociacionesAplicadas => Hidden(nameof(IntentoModificarCompraConAsociacionesAplicadas));
        internal static string NoSePuedeEliminarCompraConRecibo => Hidden(nameof(NoSePuedeEliminarCompraConRecibo));
        internal static string NoSePuedeEliminarCompraConSaldos => Hidden(nameof(NoSePuedeEliminarCompraConSaldos));
        internal static string NoSePuedeEliminarCompraConSaldoAFavor => Hidden(nameof(NoSePuedeEliminarCompraConSaldoAFavor));
        internal static string NoSePuedeEliminarCompraConComprobanteDistinto => Hidden(nameof(NoSePuedeEliminarCompraConComprobanteDistinto));
        internal static string NoSePuedeEliminarCompraSiSaldoSeRefieraASaldoAFavor => Hidden(nameof(NoSePuedeEliminarCompraSiSaldoSeRefieraASaldoAFavor));
        internal static string CompraEliminada => Hidden(nameof(CompraEliminada));
        internal static string ELSaldoFavorAsociadoFueLiberado => Hidden(nameof(ELSaldoFavorAsociadoFueLiberado));
        internal static string MontoLiberado => Hidden(nameof(MontoLiberado));
        internal static string SaldoPuedeConsultarDepositos => Hidden(nameof(SaldoPuedeConsultarDepositos));

        /// <summary>
        /// The nested Resx.Recursos classes make the member reachable as
        /// A.Resx.Recursos.msg_RutEmpresaInvalida, a path separate from the flat members above.
        /// </summary>
        internal static class Resx
        {
            internal static class Recursos
            {
                /// <summary>
                /// Its getter uses the same Hidden call, so it throws the same way as the outer
                /// properties.
                /// </summary>
                internal static string msg_RutEmpresaInvalida => Hidden(nameof(msg_RutEmpresaInvalida));
            }
        }
    }
}
