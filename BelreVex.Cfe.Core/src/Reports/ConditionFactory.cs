/*
 * Maps a condition definition to the rule evaluator that checks it. Con is tested against three
 * condition types in turn with as-casts, and the matching evaluator is built with the data
 * services. An unmatched type raises a BugException carrying con.Tipo.
 */
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// TIP. Framework Transaction Processing, pag 280. Factory Method
    /// </summary>
    static class ConditionFactory
    {
        public static RuleEvaluatorBase Create(ICondicion con, IDalServices dalSer)
        {
            ReglaSobreXmlCfe ryr = con as ReglaSobreXmlCfe;
            if (ryr != null)
                return new CfeRuleEvaluator(ryr, dalSer);

            CfeRecibidoYaExiste cyn = con as CfeRecibidoYaExiste;
            // Only the data services are passed; the matched cyn value is not used.
            if (cyn != null)
                return new ReceivedCfeAlreadyExistsRule(dalSer);

            CfeTieneEtiqueta cte = con as CfeTieneEtiqueta;
            if (cte != null)
                return new CfeHasTagRule(cte, dalSer);

            throw new BugException(string.Format("Falta implementar estrategia concreta de condicion para el tipo de condicion {0}", con.Tipo));
        }
    }
}
