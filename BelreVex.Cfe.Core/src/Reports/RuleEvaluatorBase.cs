using BelreVex.Cfe.Common.Acciones;

namespace Reports
{
    /// <summary>
    /// A condition of an action chain: tells whether an emitted or a received CFE meets it.
    /// </summary>
    internal interface RuleEvaluatorBase : ICondicionImpl
    {
    }
}
