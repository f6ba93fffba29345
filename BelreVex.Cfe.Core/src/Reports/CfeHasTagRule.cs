using System;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// Estrategia que define que se debe cumplir obligatoriamente para poder tener acceso a este tipo de acción
    /// </summary>
    class CfeHasTagRule : RuleEvaluatorBase
    {
        #region Private Members

        /// <summary>
        /// Condición con la etiqueta a buscar.
        /// </summary>
        readonly CfeTieneEtiqueta CfeTieneEtiq;
        /// <summary>
        /// Para acceder a la base
        /// </summary>
        readonly IDalServices DalServi;

        #endregion

        #region Constructors

        public CfeHasTagRule(CfeTieneEtiqueta cte, IDalServices dalServi)
        {
            // The tag id is read on every evaluation and in ToString, so a missing condition is
            // rejected here; dalServi is not checked.
            if (cte == null)
                throw new ArgumentNullException("Se requiere el CfeTieneEtiqueta.");

            CfeTieneEtiq = cte;
            DalServi = dalServi;
        }


        #endregion

        #region Override Methods


        /// <summary>
        /// Valida si el cfe tiene la etiqueta.
        /// </summary>
        public bool EvaluateEmitted(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeEmitido cfe, string nombreBufferEtl = null)
        {
            // A null or empty tag list means the receipt has no tags, so the result is false
            // rather than an error.
            var etiquetasDeEsteCfe = DalServi.GetEtiquetasDeCfeEmitidoEmpresa(td, cfe.Id);
            if (etiquetasDeEsteCfe != null && etiquetasDeEsteCfe.Count > 0)
                return etiquetasDeEsteCfe.Any(et => et == CfeTieneEtiq.IdEtiqueta);

            return false;
        }


        /// <summary>
        /// Valida si el cfe tiene la etiqueta.
        /// </summary>
        public bool EvaluateReceived(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeRecibido cfe)
        {
            // Same rule as for emitted receipts, but read from the received receipt's tags.
            var etiquetasDeEsteCfe = DalServi.GetEtiquetasDeCfeRecibidoEmpresa(td, cfe.Id);
            if (etiquetasDeEsteCfe != null && etiquetasDeEsteCfe.Count > 0)
                return etiquetasDeEsteCfe.Any(et => et == CfeTieneEtiq.IdEtiqueta);

            return false;
        }

        public override string ToString()
        {
            return string.Format("CFE no tiene etiqueta con id {0}", CfeTieneEtiq.IdEtiqueta);
        }


        #endregion
    }
}
