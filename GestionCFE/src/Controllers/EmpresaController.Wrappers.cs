/*
 * Groups plain data classes nested in the partial EmpresaController. Each class has only public
 * auto-properties, with no constructors, checks or defaults. A member that is never set keeps its
 * type's default: null for strings and nullable values, false for bools and zero for numbers.
 */
using System.Web.Http;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController : ApiController
    {
        public partial class RaperValidador
        {
            /// <summary>
            /// Nothing here ties the flags to one another, so ModificarValidador and altaValidador,
            /// for example, can both be true at once.
            /// </summary>
            public string Nombre { get; set; }
            public bool Rechazar { get; set; }
            public bool MaximaDesviacionEsImporte { get; set; }
            public int idEmpresa { get; set; }
            public decimal MaximaDesviacion { get; set; }
            /// <summary>
            /// This is nullable, so null stays distinct from an explicit zero amount.
            /// </summary>
            public decimal? ImporteSignificativo { get; set; }
            public int tipo { get; set; }
            public int identificadorValidador { get; set; }
            public bool ModificarValidador { get; set; }
            public bool HabilitarValidador { get; set; }

            public bool altaValidador { get; set; }
            public bool EsEmitido { get; set; }

        }

        public class EmpresaWrapper
        {
            public string Name { get; set; }
            public string Rut { get; set; }
            public string Instance { get; set; }
        }

        public class WrapperParams
        {
            public int idEmpresa { get; set; }
            public string login { get; set; }
        }
        /// <summary>
        /// Each of the nine int range properties starts at zero, and nothing links them to the
        /// Reportes string.
        /// </summary>
        public class WrapperRangosReportes
        {
            public string Reportes { get; set; }
            public int RangoCae101 { get; set; }
            public int RangoCae111 { get; set; }
            public int RangoCae181 { get; set; }
            public int RangoCae124 { get; set; }
            public int RangoCae121 { get; set; }
            public int RangoCae182 { get; set; }
            public int RangoCae131 { get; set; }
            public int RangoCae141 { get; set; }
            public int RangoCae151 { get; set; }
        }
        public class SGSWrapper
        {
            public string SgsInfo { get; set; }
            public bool SgsMostrarActivarFuncionesERP { get; set; }
            public string correoSoporte { get; set; }
            public string linkText { get; set; }
            public string additionalText { get; set; }
            public string mensajeAlertaSuperaLimiteDePlan { get; set; }
            /// <summary>
            /// These nullable bools have three states (null, true or false), unlike the plain bools
            /// after them, which default to false.
            /// </summary>
            public bool? bloquearEmision { get; set; }
            public bool? MostrarBeneficioFiscal { get; set; }
            public bool BeneficioFiscalLiteralE { get; set; }
            public bool SinCaeLiteralE { get; set; }
        }
    }
}
