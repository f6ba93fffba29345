using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>The searches of the pending received-CFE screen, as it posts them (GetCfeRecibidoPendientesInicial and GetCfeRecibidoPendientes; 0 is the pending list itself).</summary>
    public enum TipoFiltroCfeRecibido
    {
        CFE_RECIBIDOS_PENDIENTES = 0,
        CONSULTAR_CFE = 1,
        BUSCAR_POR_FORMA_PAGO = 2,
        BUSCAR_POR_FECHA_COMPROBANTE = 4,
        CFE_RECIBIDO_LISTA_INICIAL = 5,
    }

    public partial class CfeRecibidoController
    {
        /// <summary>
        /// First page of the pending list with its total: the same states as the initial list,
        /// with no payment kind (its later pages are ObtenerComunGetByEstadoPage).
        /// </summary>
        private ListaVM<CfeRecibidoVM> ObtenerComunGet0(int pageSize, int? Etiqueta, int? Orden)
        {
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, $"Empresa[{user.NombreFantasiaEmpresa}] -> Etiqueta:{Etiqueta}, usuario:{user.Login}");
            int idEmpresa = (int)System.Web.HttpContext.Current.Session[Constants.ViewBagIdEmpresa];
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado
            {
                Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                IdEmpresa = idEmpresa,
                CargarEtiquetasCfe = true,
                IdEtiqueta = Etiqueta,
                Order = (CfeRecibidoOrder?)Orden,
            };
            var lstC = CfeRecibido.GetWithFilterByEstadoFirst(filtro, pageSize, out var total);
            ListaVM<CfeRecibidoVM> lista = new ListaVM<CfeRecibidoVM> { rows = new List<CfeRecibidoVM>(), total = total };
            if (lstC != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(idEmpresa);
                lstC.ForEach(cfe => lista.rows.Add(new CfeRecibidoVM(cfe, etiquetas)));
            }
            return lista;
        }
    }
}
