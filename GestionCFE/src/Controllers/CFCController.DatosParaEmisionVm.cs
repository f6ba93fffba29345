/*
 * Data shapes for CFE emission: a view model nested in CFCController, whose nine properties each
 * read and write one private field, and two classes of auto-properties, one nested in the
 * controller and one at namespace level. None of these types holds logic, checks values or links
 * one property to another. Any agreement between related values, such as TiposCfe and
 * TiposCfeConCaeConfiguradoEnEmpresa, depends on the code that fills them.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using GestionCFE.GestionLib.Entities;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.LibUcfe.Entities;

namespace GestionCFE.Controllers
{
    public partial class CFCController : ApiController
    {
        public partial class DatosParaEmisionVm
        {
            // Backing fields of the properties below.
            private List<LeyendaObligatoria> c7c3552b3323a72e301dc04d5a9aaa7c1;
            private List<LeyendaObligatoria> ccca90a77656f37dada373b8b73540a51;
            private List<LeyendaObligatoria> c2f929610f607da96f3a98efeb41b83ce;
            private List<DropDownListItem> cd7f0ef24d787bc41ea489320dd4221e0;
            private ListaVM<Cae> cd89615d3ace8e8f89bd2aa4af79f546b;
            private List<DropDownListItem> c072715056f11180c0339b2099b56839a;
            private Comprobante c9b3e60a66a1a639858ce48bd1ba22b0f;
            /// <summary>
            /// Starts false, so MostrarAsistenteAlEmitir reads false until something sets it.
            /// </summary>
            private bool c75758bacb5d874b77e3a20b23d7e4387;
            private List<int> c6c6a70464414ce830c57ee4caefdc894;

            /// <summary>
            /// Each property only forwards to its backing field above; nothing here checks or
            /// copies the value, so a null list reaches the caller unchanged.
            /// </summary>
            public List<LeyendaObligatoria> LeyendasCfe
            {
                get => c7c3552b3323a72e301dc04d5a9aaa7c1;
                set => c7c3552b3323a72e301dc04d5a9aaa7c1 = value;
            }
            public List<LeyendaObligatoria> LeyendasEmisor
            {
                get => ccca90a77656f37dada373b8b73540a51;
                set => ccca90a77656f37dada373b8b73540a51 = value;
            }
            public List<LeyendaObligatoria> LeyendasProducto
            {
                get => c2f929610f607da96f3a98efeb41b83ce;
                set => c2f929610f607da96f3a98efeb41b83ce = value;
            }
            public List<DropDownListItem> ListasPrecios
            {
                get => cd7f0ef24d787bc41ea489320dd4221e0;
                set => cd7f0ef24d787bc41ea489320dd4221e0 = value;
            }
            public ListaVM<Cae> CaeContingencia
            {
                get => cd89615d3ace8e8f89bd2aa4af79f546b;
                set => cd89615d3ace8e8f89bd2aa4af79f546b = value;
            }
            public List<DropDownListItem> TiposCfe
            {
                get => c072715056f11180c0339b2099b56839a;
                set => c072715056f11180c0339b2099b56839a = value;
            }
            public Comprobante CfeInicial
            {
                get => c9b3e60a66a1a639858ce48bd1ba22b0f;
                set => c9b3e60a66a1a639858ce48bd1ba22b0f = value;
            }
            public bool MostrarAsistenteAlEmitir
            {
                get => c75758bacb5d874b77e3a20b23d7e4387;
                set => c75758bacb5d874b77e3a20b23d7e4387 = value;
            }
            /// <summary>
            /// Holds plain ints, while TiposCfe holds DropDownListItem entries; nothing here keeps
            /// the two lists in step.
            /// </summary>
            public List<int> TiposCfeConCaeConfiguradoEnEmpresa
            {
                get => c6c6a70464414ce830c57ee4caefdc894;
                set => c6c6a70464414ce830c57ee4caefdc894 = value;
            }
        }

        /// <summary>
        /// Uses auto-properties with lower-camel names instead of explicit backing fields; when
        /// unset, the three bools read false and cfc reads null.
        /// </summary>
        public class WrapperDatosParaEmisionAlEmitir
        {
            public bool habilitarAlertaPrimerEnvio { get; set; }
            public bool deshabilitarAlertaFecha { get; set; }
            public bool esCfne { get; set; }
            public Comprobante cfc { get; set; }
        }

    }


    /// <summary>
    /// Declared outside CFCController, so other code can name it without the controller as a
    /// prefix.
    /// </summary>
    public class WrapperDatosAsistenteAlEmitir
    {
        public List<TipoCfe> TiposCfeQueEmiteLaEmpresa { get; set; }
        public TipoCfe TipoCfePreferido { get; set; }
        /// <summary>
        /// Nullable, so an unset preferred payment form reads null rather than the enum's default
        /// value; MonedaPreferida and IndicadorDeFacturacionPreferido are plain ints and read 0
        /// when unset.
        /// </summary>
        public FormaPago? FormaPagoPreferida { get; set; }
        public int MonedaPreferida { get; set; }
        public Boolean TipoCambioAutomatico { get; set; }
        public int IndicadorDeFacturacionPreferido { get; set; }
        /// <summary>
        /// Both strings stay null when unset, and nothing here checks them against known units or
        /// print configurations.
        /// </summary>
        public string UnidadDeMedidaPreferida { get; set; }
        public string ConfiguracionDeRepresentacionImpresaPreferida { get; set; }
    }
}
