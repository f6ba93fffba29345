/*
 * Adds lookup helpers and a data-loading GET action to a Web API controller. The three private
 * helpers each turn a numeric code into a display label, and every label ends with a brace tag
 * that repeats its code. Codes with no entry give an empty string. The action reads the current
 * user, active branch and CFC flag from the ASP.NET session, which earlier requests must already
 * have filled. It loads the emission data through CfeBase, wraps it in a view model, and writes
 * the Formato21Activo flag back into the session. Before returning, it logs the elapsed time and
 * replaces any null legend list with an empty one.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using log4net;
using System.Net.Http.Formatting;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class CFCController : ApiController
    {

        /// <summary>
        /// Maps a behaviour-type code to its label by exact match on each listed case. The result
        /// is the descriptive text plus a trailing tag such as "{ TipoComportamiento: 17 }", so
        /// _tipoComportamiento(17) gives "Lote Asado de Tira{ TipoComportamiento: 17 }". The tag
        /// has an unquoted key, so it is not valid JSON, and treating the label as a JSON fragment
        /// would fail. The numbering has gaps, and a gap falls through to the default case rather
        /// than to a neighbouring code: _tipoComportamiento(39) gives "", not the label for 38 or
        /// 40.
        /// </summary>
        private string _tipoComportamiento(int nro)
        {
            // There is no range check before the switch, so negative values, values above 181 and
            // the missing codes all reach the default. The call never throws for any int input.
            switch (nro)
            {
                // Code 0 is a real entry with its own label. A caller that uses 0 as an "unset"
                // marker will still get a non-empty label back.
                case 0:
                    return "Lote normal (faenas y pesca).{ TipoComportamiento: 0 }";
                case 1:
                    return "Lote barbacoa{ TipoComportamiento: 1 }";
                case 2:
                    return "Lote cortes especiales{ TipoComportamiento: 2 }";
                case 3:
                    return "Lote forma especial Sauce03{ TipoComportamiento: 3 }";
                case 4:
                    return "Lote categoria especial Paso de los Toros {  TipoComportamiento: 4 }";
                case 5:
                    return "Lote de lana - vellones{  TipoComportamiento: 5 }";
                case 6:
                    return "Lotes carne árbol 90 y cuarta { TipoComportamiento: 6 }";
                case 7:
                    return "Lote de arroz representaciones y consignaciones(CGS){ TipoComportamiento: 7 }";
                case 8:
                    return "Lotes de cortes presentados en promoción; unidades de consumo promoción{ TipoComportamiento: 8 }";
                case 9:
                    return "Lotes contenedores de troncos ó trozas (Forestales)  { TipoComportamiento: 9 }";
                case 10:
                    return "Lote cortes especiales faena supervisada(Planta Delta) { TipoComportamiento: 10 }";
                case 11:
                    return "Lote de lana sucia por Kgs.Productor;Consignaciones;Remates{ TipoComportamiento: 11 }";
                case 12:
                    return "Lote pescado alternativo(Max dif peso neto vs l... variab){ TipoComportamiento: 12 }";
                case 13:
                    return "Lote venta singular (Lana, Granos, Frutas, etc... Varias){ TipoComportamiento: 13 }";
                case 14:
                    return "Lote promoción puntual{ TipoComportamiento: 14 }";
                case 15:
                    return "Lote Maiz.{ TipoComportamiento: 15 }";
                case 16:
                    return "Lote Garras/Patas/Senos{ TipoComportamiento: 16 }";
                case 17:
                    return "Lote Asado de Tira{ TipoComportamiento: 17 }";
                case 18:
                    return "Lote Carne Vacuna Proyección Comercial{ TipoComportamiento: 18 }";
                case 19:
                    return "Lote Animales en Pie{ TipoComportamiento: 19 }";
                case 20:
                    return "Lote Porcinos packs cortes{ TipoComportamiento: 20 }";
                case 21:
                    return "Lote de leche en polvo por kilogramo{ TipoComportamiento: 21 }";
                case 22:
                    return "Lote de Pellón.{ TipoComportamiento: 22 }";
                case 23:
                    return "Talla y Número{ TipoComportamiento: 23 }";
                case 24:
                    return "Componentes que integran combo/pack-cuarteo; tendeja(Lote Refrigerados) { TipoComportamiento: 24 }";
                case 25:
                    return "Lote de Subproductos Cárnicos { TipoComportamiento: 25 }";
                case 26:
                    return "Lote Frutos del Mar { TipoComportamiento: 26 }";
                case 27:
                    return "Lote Arroz 50 Kgs { TipoComportamiento: 27 }";
                case 28:
                    return "Lote de ajo Canasta 55 Kg { TipoComportamiento: 28 }";
                case 29:
                    return "Lote venta unidad; medidas aproximadas; uniformidad requerida por su característica intrínseca base fardo{ TipoComportamiento: 29 }";
                case 30:
                    return "Lote cortes mano de obra propia-mercadería cliente{ TipoComportamiento: 30 }";
                case 31:
                    return "Lote cortes mano de obra cliente{ TipoComportamiento: 31 }";
                case 32:
                    return "Lote cortes cliente{ TipoComportamiento: 32 }";
                case 33:
                    return "Lote petrolero.{ TipoComportamiento: 33 }";
                case 34:
                    return "Lote canasta de ajo REN(-10gr c.diente, 20%grueso).{ TipoComportamiento: 34 }";
                case 35:
                    return "Lote de arroz cáscara o secado de arroz{ TipoComportamiento: 35 }";
                case 36:
                    return "Lote de madera con peso individual{ TipoComportamiento: 36 }";
                case 37:
                    return "Venta LanaSucia/Mohair consignado/tasado/comprador/productor.{ TipoComportamiento: 37 }";
                case 38:
                    return "Lote de Yuyo de algas{ TipoComportamiento: 38 }";
                // Code 39 has no case, so the list jumps from 38 to 40 here and 39 returns an
                // empty string.
                case 40:
                    return "Lote producto con peso en lote{ TipoComportamiento: 40 }";
                case 41:
                    return "Lote blanqueado sin desgrase.{ TipoComportamiento: 41 }";
                case 42:
                    return "Lote de Venta de Maquinaria y repuestos{ TipoComportamiento: 42 }";
                case 43:
                    return "Lote granos troceados-tendeja{ TipoComportamiento: 43 }";
                case 44:
                    return "Lote cortes cliente sin desgrasar{ TipoComportamiento: 44 }";
                // Code 45 is skipped, so it falls to the default and yields an empty string.
                case 46:
                    return "Lote lanar en bruto-Kgs.vellón{ TipoComportamiento: 46 }";
                case 47:
                    return "Lote miscelaneos secreto comercial{ TipoComportamiento: 47 }";
                case 48:
                    return "Lote bandejas por unidades choice-anatómico (precio por componente KG){ TipoComportamiento: 48 }";
                case 49:
                    return "Lote cortes secado{ TipoComportamiento: 49 }";
                case 50:
                    return "Carne Premium [Cliente Omega]{ TipoComportamiento: 50 }";
                case 51:
                    return "Lote de palos y granos troceados contenedor{ TipoComportamiento: 51 }";
                case 52:
                    return "Lote piezas absorción servicio { TipoComportamiento: 52 }";
                case 53:
                    return "Lote Embutidos servicio { TipoComportamiento: 53 }";
                case 54:
                    return "Lote Preparados servicio { TipoComportamiento: 54 }";
                case 55:
                    return "Lote pesca-embalaje-peso mínimo-oferta pesada, ventas de oportunidad{ TipoComportamiento: 55 }";
                case 56:
                    return "Lote de Porcinos empaquetados{ TipoComportamiento: 56 }";
                case 57:
                    return "Lote Hidrocarburos cliente{ TipoComportamiento: 57 }";
                case 58:
                    return "Lote de Carne Vacuna Empaquetada{ TipoComportamiento: 58 }";
                case 59:
                    return "Lote Lácteos (PREDECIR){ TipoComportamiento: 59 }";
                case 60:
                    return "Lote Pesca320(fecha de oferta){ TipoComportamiento: 60 }";
                case 61:
                    return "Lote Componentes Ganaderos vendidos por cabeza por consignatarios{ TipoComportamiento: 61 }";
                case 62:
                    return "Lote miscelaneos secreto comercial (ISP){ TipoComportamiento: 62 }";
                case 63:
                    return "Lote determinado exclusivamente con un código de cliente{ tipocomportamiento:63 }";
                case 64:
                    return "Lote de productos de chacinados o embutidos{ TipoComportamiento: 64 }";
                case 65:
                    return "Lote de servicios en lote en diferencia de precio. { TipoComportamiento: 65 }";
                case 66:
                    return "Lote planteinas; mondongo; nervios{ TipoComportamiento: 66 }";
                case 67:
                    return "Lote de granos húmedos o verdes, transportados mediante medios propios.{ TipoComportamiento: 67 }";
                case 68:
                    return "Lote lluvia de meteoros{ TipoComportamiento: 68 }";
                case 69:
                    return "Lote Travez{ TipoComportamiento: 69 }";
                case 70:
                    return "Lote acopio de sorgo.{ TipoComportamiento: 70 }";
                case 71:
                    return "Medidas de asado{ TipoComportamiento: 71 }";
                case 72:
                    return "Lote carne Ternera Premium{ TipoComportamiento: 72 }";
                case 73:
                    return "Lote venta derivados arroz farolito.{ TipoComportamiento: 73 }";
                case 74:
                    return "Granos/frutas conteniendo fee ingreso cámara.{ TipoComportamiento: 74 }";
                case 75:
                    return "Lote de queso graneado (Granulado).{ TipoComportamiento: 75 }";
                case 76:
                    return "Lote repuestos maquinaria.{ TipoComportamiento: 76 }";
                case 77:
                    return "Lote embutidos Planta Delta.{ TipoComportamiento: 77 }";
                case 78:
                    return "Lote por producción y desgrase cliente sin desgrasar carúnculas.{ TipoComportamiento: 78 }";
                case 79:
                    return "Lote de vacas+vaquillonas conformadas según pautas entidad faenadora, clientes exportación{ TipoComportamiento: 79 }";
                case 80:
                    return "Lote de arroz envasado al vacío.{ TipoComportamiento: 80 }";
                case 81:
                    return "Lote maquinaria sin bultos ID o cualquier método estructurado de identificar piezas.{ TipoComportamiento: 81 }";
                case 82:
                    return "Lote carbón vegetal.{ TipoComportamiento: 82 }";
                case 83:
                    return "Arroz concentrado y/o refinado o fortificado{ TipoComportamiento: 83 }";
                case 84:
                    return "Lote carne with bone{  TipoComportamiento: 84 }";
                case 85:
                    return "Venta cortes registrados{ TipoComportamiento: 85 }";
                case 86:
                    return "Entradas plazas altura porcinos eventuales{ TipoComportamiento: 86 }";
                case 87:
                    return "Venta de servicio de flete vending Quérans-Montes de Oca.{ TipoComportamiento: 87 }";
                // Codes 88 and 89 have no entries, so the sequence resumes at 90 and both of those
                // values return "".
                case 90:
                    return "Componentes faena.{ TipoComportamiento: 90 }";
                case 91:
                    return "Venta lotes cuartos de Palah.{ TipoComportamiento: 91 }";
                case 92:
                    return "Arroz Blanco { TipoComportamiento: 92 }";
                case 93:
                    return "Tira de asado 11GB.{ TipoComportamiento: 93 }";
                case 94:
                    return "Lote venta de leche en polvo por cuartos/terceras.{ TipoComportamiento: 94 }";
                case 95:
                    return "Forma de venta de la cebolla y péndulo.{ TipoComportamiento: 95 }";
                case 96:
                    return "Sesos cerebros criadero { TipoComportamiento: 96 }";
                case 97:
                    return "Limone.{ TipoComportamiento: 97 }";
                case 98:
                    return "Subproductos caprinos.{ TipoComportamiento: 98 }";
                // Code 99 has no case here, so it returns an empty string like any other unknown
                // code.
                case 100:
                    return "Lote granos por kg { TipoComportamiento: 100 }";
                case 101:
                    return "Costillas Langer{ TipoComportamiento: 101 }";
                case 102:
                    return "Lote granos por secado y selección.{ TipoComportamiento: 102 }";
                case 103:
                    return "Cortes medidas perecederos.{ TipoComportamiento: 103 }";
                case 104:
                    return "Medias reses y cuartos delanteros animales pie { TipoComportamiento: 104 }";
                case 105:
                    return "Lote de cortes en bandejas con precio por componentes; c/detalle/aditivo.{ TipoComportamiento: 105 }";
                case 106:
                    return "Lote componentes just in time inc.retorno vehículo dif.precio compra-venta bienes muebles. { TipoComportamiento: 106 }";
                case 107:
                    return "Lote carnes reses empaquetadas.{ TipoComportamiento: 107 }";
                case 108:
                    return "Lote granos precio por despacho con packing list{ TipoComportamiento: 108 }";
                case 109:
                    return "Lote Carne asado con hueso 13GB.{ TipoComportamiento: 109 }";
                case 110:
                    return "Cortes fallas { TipoComportamiento: 110 }";
                case 111:
                    return "Lote de venta por carcasa cuarteadas kilo/peso vivo.{ TipoComportamiento: 111 }";
                case 112:
                    return "Cortes Envasados al vacío.{ TipoComportamiento: 112 }";
                case 113:
                    return "Lote carne CuarteoPremum faena embarco{ TipoComportamiento: 113 }";
                case 114:
                    return "Lote de cortes varios { TipoComportamiento: 114 }";
                case 115:
                    return "Lote para subproductos carnicos.{ TipoComportamiento: 115 }";
                case 116:
                    return "Lote canastas de ajos por kg.{ TipoComportamiento: 116 }";
                case 117:
                    return "Lote subsidio intervenciones (CEBUGA){ TipoComportamiento: 117 }";
                case 118:
                    return "Lote componentes encasillados múltiples destinos faena exportación.{ TipoComportamiento: 118 }";
                case 119:
                    return "Lote granos valorizado, con adicionales solicitados.{ TipoComportamiento: 119 }";
                case 120:
                    return "Granella Plateada { TipoComportamiento: 120 }";
                case 121:
                    return "Huevos { TipoComportamiento: 121 }";
                case 122:
                    return "Canto de caña por tonelada.{ TipoComportamiento: 122 }";
                case 123:
                    return "Venta de postes y soleras de madera.{ TipoComportamiento: 123 }";
                case 124:
                    return "Lote coordinación facturación corsus a CGS.{ TipoComportamiento: 124 }";
                case 125:
                    return "Lote subproductos cárnicos vending.{ TipoComportamiento: 125 }";
                case 126:
                    return "Lote productos Quesos/Chacinados/Frutas/Verduras{ TipoComportamiento: 126 }";
                case 127:
                    return "Arroz Marisma {  TipoComportamiento: 127 }";
                case 128:
                    return "Frutas y Legumbres { TipoComportamiento: 128 }";
                case 129:
                    return "Embalaje Tendeja.{ TipoComportamiento: 129 }";
                case 130:
                    return "Lote para carnicerías { TipoComportamiento: 130 }";
                case 131:
                    return "Lote carne reses empaquetada { TipoComportamiento: 131 }";
                // Code 132 is absent, so the switch moves from 131 straight to 133.
                case 133:
                    return "Costilla Entraña { TipoComportamiento: 133 }";
                case 134:
                    return "Lote venta Pintura. { TipoComportamiento: 134 }";
                case 135:
                    return "Lote productos de derrame.{ TipoComportamiento: 135 }";
                case 136:
                    return "Lote carne con hueso por reses completas o cuartos.{ TipoComportamiento: 136 }";
                case 137:
                    return "Lote misceláneos { TipoComportamiento: 137 }";
                case 138:
                    return "Lotes cortes y subproductos bandeja tipo I{ TipoComportamiento: 138 }";
                case 139:
                    return "Lote componentes compra venta reventa de la misma mercadería lanar{ TipoComportamiento: 139 }";
                case 140:
                    return "Costillar 13GB{ TipoComportamiento: 140 }";
                case 141:
                    return "Lote artículos varios carnes{ TipoComportamiento: 141 }";
                case 142:
                    return "Lote productos de procesamiento interno.{ TipoComportamiento: 142 }";
                case 143:
                    return "Lote artículos fideos farolito.{ TipoComportamiento: 143 }";
                case 144:
                    return "Lote cortes chanchos.{ TipoComportamiento: 144 }";
                case 145:
                    return "Lote granos Paysandú por peso eventual{ TipoComportamiento: 145 }";
                case 146:
                    return "Lote granos maquiladora Beta por despacho{ TipoComportamiento: 146 }";
                case 147:
                    return "Lote canto de caña por tonel.{ TipoComportamiento: 147 }";
                // This entry carries only the trailing tag with no descriptive text. The result is
                // therefore non-empty, and a check for an empty string will treat 148 as known
                // even though it shows no description.
                case 148:
                    return "{ TipoComportamiento: 148 }";
                case 149:
                    return "Lote tendeja selección tipo planta(Gamma){ TipoComportamiento: 149 }";
                case 150:
                    return "Lote de venta de bovinos en pie { TipoComportamiento: 150 }";
                // Codes 151 and 152 have no entries, so they return empty strings.
                case 153:
                    return "Lote componentes de paltas.{ TipoComportamiento: 153 }";
                case 154:
                    return "Cordero liviano descarte de exportación.{ TipoComportamiento: 154 }";
                case 155:
                    return "Lote miscelaneos {  TipoComportamiento: 155 }";
                case 156:
                    return "Lana peinada en vellones U$S/KG y sus subproductos { TipoComportamiento: 156 }";
                case 157:
                    return "Lote Mata Ojo.{  TipoComportamiento: 157 }";
                case 158:
                    return "Arroz laqueado y no laqueado concentrado mano de obra propia mercadería del cliente.{ TipoComportamiento: 158 }";
                case 159:
                    return "Productor de lana virtual (a través de otro productor).{ TipoComportamiento: 159 }";
                case 160:
                    return "Venta de suministros generales.{ TipoComportamiento: 160 }";
                case 161:
                    return "Lote de granel humedo mano propia-mercaderia del cliente{ TipoComportamiento: 161 }";
                case 162:
                    return "Lote Remolacha/Zanahorias/Papas.{ TipoComportamiento: 162 }";
                case 163:
                    return "Lote Verduras Frut.Legumbres { TipoComportamiento: 163 }";
                case 164:
                    return "Lote Productos Frutas y Legumbres/Molido-Hamborguesas/Chorizos/Hot Dogs { TipoComportamiento: 164 }";
                case 165:
                    return "Lote de bandejas con porcinos { TipoComportamiento: 165 }";
                case 166:
                    return "Lote pescado congelado alt.venta{ TipoComportamiento: 166 }";
                case 167:
                    return "Lote visceras { TipoComportamiento: 167 }";
                // Codes 168 and 169 are skipped, so the sequence jumps from 167 to 170.
                case 170:
                    return "Componentes bovinos y ovinos{ TipoComportamiento: 170 }";
                case 171:
                    return "Componentes productos de exportación tipo premium{ TipoComportamiento: 171 }";
                case 172:
                    return "Lote de limones{ TipoComportamiento: 172 }";
                case 173:
                    return "Lote de cortes con subproductos para cliente.{ TipoComportamiento: 173 }";
                case 174:
                    return "Lote productos Travez para exportación.{ TipoComportamiento: 174 }";
                // Code 175 has no case, so it falls to the default.
                case 176:
                    return "Lote Costilla Vacuna{ TipoComportamiento: 176 }";
                case 177:
                    return "Lote de rabas { TipoComportamiento: 177 }";
                case 178:
                    return "Centrolla{ TipoComportamiento: 178 }";
                case 179:
                    return "Lote de Quesos Artesanales.{ TipoComportamiento: 179 }";
                case 180:
                    return "Limones secos{ TipoComportamiento: 180 }";
                case 181:
                    return "Lote de bioetanol{ TipoComportamiento: 181 }";
                // Every code not matched above gets an empty string. That covers 39, 45, 88, 89,
                // 99, 132, 151, 152, 168, 169, 175, anything below 0 and anything above 181. An
                // unknown code cannot be told apart from any other empty result by the string
                // alone.
                default:
                    return "";
            }
        }
        /// <summary>
        /// Maps a lot-type code to a label built like the behaviour-type labels, with a "{
        /// TipoLote: n }" tag at the end. Only 0 and 1 are defined. So _tipoLote(1) gives the label
        /// for a sale lot that precedes a gift lot, and _tipoLote(2) or _tipoLote(-1) gives "".
        /// </summary>
        private string _tipoLote(int nro)
        {
            // As in the behaviour-type lookup, there is no validation before the switch.
            // Out-of-range input is absorbed by the default instead of raising an error.
            switch (nro)
            {
                case 0:
                    return "Su Lote de venta.{ TipoLote: 0 }";
                case 1:
                    return "Lote de venta que antecede a lote regalo.{ TipoLote: 1 }";
                // An unknown lot type gives an empty string. This is the same marker the other two
                // helpers use for codes they do not recognise.
                default:
                    return "";
            }
        }
        /// <summary>
        /// Maps a price-unit code to a label ending in "{ UnidadPrecio: n }". It uses an if/else
        /// chain instead of a switch, but the result is the same as an exact match on 1 and 2. Here
        /// 0 is not a defined unit, so _unidadPrecio(0) returns string.Empty, which equals "". That
        /// matches the empty result of the other helpers.
        /// </summary>
        private string _unidadPrecio(int nro)
        {
            // The checks run in order and each returns at once. The final else catches every other
            // value, including negatives.
            if (nro == 1) return "Hora.{ UnidadPrecio: 1 }";
            else if (nro == 2) return "Tonelada.{ UnidadPrecio: 2 }";
            else return string.Empty;
        }
        /// <summary>
        /// The action answers HTTP GET. It also carries an anti-forgery attribute and an
        /// authorization attribute listing two Features values, on top of the exception-handling
        /// and session-expiry filters on the class. The esCfne flag arrives as a request parameter.
        /// The other inputs come only from the session.
        /// </summary>
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new Features[] { Features.FacturaOctavaParte, Features.CertificadoCompraConsignacionDirecta })]
        public DatosParaEmisionVm GetDatosParaEmision(bool esCfne)
        {
            // The start time is taken before any session reads, so the logged duration covers the
            // session access, the data load and the view-model construction. It uses local
            // wall-clock time, so a clock adjustment during the request would skew the reported
            // seconds.
            var inicio = DateTime.Now;
            // This is a reference-type cast from the session. If the "user" key is missing, user
            // is null and the first failure is the NullReferenceException on user.Login in the log
            // call below, before any data is loaded.
            var user = (Usuario)HttpContext.Current.Session["user"];
            // This is an unboxing cast. A missing "sucursalActiva" key throws
            // NullReferenceException, and a value stored as any type other than int throws
            // InvalidCastException. Either way it happens before any logging or data access.
            var sucursal = (int)HttpContext.Current.Session["sucursalActiva"];
            // The CFC flag comes from the session, while the CFNE flag comes from the request.
            // Both are passed to the data load, so the same user can get different data by
            // changing only the esCfne parameter.
            var esCfc = (bool)HttpContext.Current.Session["esCfc"];
            // The start log records the branch and login. It can be matched to the completion log
            // by those two values, since no request identifier is written.
            Logger.Instance.Log(LogType.Info, $@"Router 5.0: Obteniendo datos para emisión de sucursal {sucursal}, usuario {user.Login}");
            // Arguments are passed in the order branch, CFC flag, CFNE flag, login. The two bool
            // parameters sit next to each other, so swapping esCfc and esCfne would still compile
            // but load different data.
            var datos = CfeBase.GetDatosParaEmision(sucursal, esCfc, esCfne, user.Login);
            // The controller instance itself is handed to the view-model constructor alongside the
            // loaded data, so the view model is built with access to this controller.
            var vm = new DatosParaEmisionVm(datos, this);
            // The Formato21Activo flag from the loaded data is kept in the session so that later
            // requests in the same session can read it. The write happens only if the load and
            // view-model construction succeed. An exception above leaves any earlier session value
            // in place.
            HttpContext.Current.Session["formato21Activo"] = datos.Formato21Activo;
            // The end time is taken before the null-list checks below, so those cheap assignments
            // are not part of the reported duration.
            var fin = DateTime.Now;
            // TotalSeconds is a fractional double. A start at 10:00:00.000 and an end at
            // 10:00:01.250 logs 1.25, not 1.
            Logger.Instance.Log(LogType.Info, $@"Router 5.0: Datos para emisión obtenidos de sucursal {sucursal}, usuario {user.Login} en {fin.Subtract(inicio).TotalSeconds}");
            // Each legend list is normalized independently. A null list becomes a new empty list,
            // and an existing list, even an empty one, is left as is. This makes the JSON response
            // carry [] instead of null, so the client can iterate over every legend collection
            // without null checks.
            if (vm.LeyendasAdenda == null)
                vm.LeyendasAdenda = new List<LeyendaObligatoria>();
            // The same null-to-empty rule applies to the CFE legends, independent of whether the
            // addenda list was null.
            if (vm.LeyendasCfe == null)
                vm.LeyendasCfe = new List<LeyendaObligatoria>();
            // The issuer legends get the same treatment. A populated list is returned exactly as
            // the view model built it.
            if (vm.LeyendasEmisor == null)
                vm.LeyendasEmisor = new List<LeyendaObligatoria>();
            // The client legends are replaced only when null, so order and contents of an existing
            // list are preserved.
            if (vm.LeyendasCliente == null)
                vm.LeyendasCliente = new List<LeyendaObligatoria>();
            // This is the last of the legend lists normalized before return. After this point none
            // of them is null.
            if (vm.LeyendasProducto == null)
                vm.LeyendasProducto = new List<LeyendaObligatoria>();
            // The view model is returned directly, and Web API serializes it according to the
            // request's content negotiation.
            return vm;
        }
    }
}
