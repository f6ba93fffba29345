using System;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// Estrategia que define que se debe cumplir obligatoriamente para poder tener acceso a este tipo de acción
    /// </summary>
    class ReceivedCfeAlreadyExistsRule : RuleEvaluatorBase
    {
        #region Private Members

        /// <summary>
        /// Acceso a DalServices
        /// </summary>
        readonly IDalServices DalServi;

        #endregion

        #region Constructors

        public ReceivedCfeAlreadyExistsRule(IDalServices dalServi)
        {
            DalServi = dalServi;
        }


        #endregion

        #region Override Methods


        /// <summary>
        /// No aplica para un cfe emitido.
        /// </summary>
        public bool EvaluateEmitted(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeEmitido cfe, string nombreBufferEtl = null)
        {
            // This rule applies only to received receipts; calling it for an emitted one always
            // throws, so callers must route emitted receipts elsewhere.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Valida si este cfe ya existe.
        /// </summary>
        public bool EvaluateReceived(ITransactionDescriptor td, TipoDesencadenadorAccion tipoDesencadenador, CfeRecibido cfe)
        {
            // Counts stored received receipts with the same company, issuer RUC, type, series and
            // number.
            long cantidad = DalServi.ContarCfeRecibidoPorTipoSerieNumero(td, cfe.IdEmpresa, cfe.RucEmisor, cfe.TipoCfe, cfe.Serie, cfe.Numero);
            // True only when two or more match; a single match, or none, gives false.
            if (cantidad > 1)
                return true;

            return false;
        }


        public override string ToString()
        {
            return "Le fue enviado un CFE igual a este pero en un momento diferente.";
        }


        #endregion
    }
}
