/*
 * Builds rule conditions through the ConditionFactory found by reflection in the core assembly and
 * evaluates them on emitted CFEs. Create passes the condition and a null second argument to the
 * factory's static Create. EvaluateEmitted calls the rule's EvaluateEmitted with the CfeEmitido
 * trigger and the document. The tests cover an amount-and-currency rule, a missing amount read as
 * zero, an empty rule that accepts everything, and a rule on [tipo] that throws
 * NotSupportedException.
 */
using System;
using System.Reflection;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// Conditions of the action chains, built by 012's ConditionFactory as the chains build them.
    /// </summary>
    public class CfeRuleEvaluatorTests
    {
        /// <summary>
        /// Loaded by name, so the tests reach the factory's types only through reflection.
        /// </summary>
        private static readonly Assembly Core = Assembly.Load("BelreVex.Cfe.Core");

        private static object Create(ICondicion condicion)
        {
            // Passing true makes a missing type throw instead of returning null.
            var factory = Core.GetType("Reports.ConditionFactory", true);
            return factory.GetMethod("Create").Invoke(null, new object[] { condicion, null });
        }

        private static bool EvaluateEmitted(object rule, CfeEmitido cfe)
        {
            var method = rule.GetType().GetMethod("EvaluateEmitted");
            try
            {
                // The document goes in the third of four arguments, after the trigger. The first
                // and last arguments are null.
                return (bool)method.Invoke(rule, new object[] { null, TipoDesencadenadorAccion.CfeEmitido, cfe, null });
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the rule's own exception, so Assert.Throws<NotSupportedException> sees
                // it instead of the reflection wrapper.
                throw ex.InnerException;
            }
        }

        [Fact]
        public void RuleOnAmountsAndCurrencyIsEvaluatedOnTheCfe()
        {
            // [importe] reads MontoTotal and [moneda] reads TipoMoneda. 1500 UYU passes, 1500 USD
            // fails on currency, and 900 UYU fails on amount.
            var rule = Create(new ReglaSobreXmlCfe { Regla = "[importe] > 1000 And [moneda] = 'UYU'" });

            Assert.True(EvaluateEmitted(rule, new CfeEmitido { MontoTotal = 1500m, TipoMoneda = "UYU" }));
            Assert.False(EvaluateEmitted(rule, new CfeEmitido { MontoTotal = 1500m, TipoMoneda = "USD" }));
            Assert.False(EvaluateEmitted(rule, new CfeEmitido { MontoTotal = 900m, TipoMoneda = "UYU" }));
        }

        [Fact]
        public void MissingAmountCountsAsZeroAndEmptyRuleAcceptsAll()
        {
            // A CFE with no amount set satisfies "= 0".
            Assert.True(EvaluateEmitted(Create(new ReglaSobreXmlCfe { Regla = "[importe] = 0" }), new CfeEmitido()));
            Assert.True(EvaluateEmitted(Create(new ReglaSobreXmlCfe { Regla = "" }), new CfeEmitido { MontoTotal = 5m }));
        }

        [Fact]
        public void RuleNamingTheDocumentTypeStopsAtTheHiddenString()
        {
            var rule = Create(new ReglaSobreXmlCfe { Regla = "[tipo] = 'x'" });

            Assert.Throws<NotSupportedException>(() => EvaluateEmitted(rule, new CfeEmitido { TipoCfe = CfeTypes.ETicket }));
        }
    }
}
