/*
 * Stored draft receipts for the current company are listed, saved and deleted here, and each one
 * is turned into a CfeInfo view for the user. ListStoredCFEs reads the company id from the web
 * session and fetches one page of CfeAlmacenado records. It sorts that page, drops deleted
 * records, and maps each remaining one through ArmarCfeInfo. SaveCFE runs CargarCfeAlmacenado,
 * then stamps the JSON-serialized Comprobante onto the record, then calls
 * UpdateOrAddCfeAlmacenado, and finally builds the CfeInfo result. Listing and saving failures are
 * logged and rethrown as UCFEException, while DeleteCFE reports failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using GestionCFE.GestionLib.Entities;
using GestionCFE.GestionLib.Exceptions;
using Newtonsoft.Json;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
namespace Cylarix.GestionLib.Business
{
    /// <summary>
    ///     Business manager para iCfe
    /// </summary>
    public partial class CFEManager
    {
        /// <summary>
        ///     Funcion que me lista comprobantes almacenados.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="page"></param>
        /// <param name="sidx"></param>
        /// <param name="sord"></param>
        /// <returns></returns>
        public static List<CfeInfo> ListStoredCFEs(int rows, int page, string sidx, string sord)
        {
            // Starts empty, so when the data layer returns null for the page the caller gets an
            // empty list rather than null.
            var comprobantes = new List<CfeInfo>();

            try
            {
                List<CfeAlmacenado> cfeAlmacenados = null;
                
                // The session value is cast to a nullable int; if the key is missing,
                // idEmpresa.Value throws InvalidOperationException, which the catch below turns
                // into a UCFEException.
                var idEmpresa = (int?)HttpContext.Current.Session["IdEmpresa"];
                
                var filtroCfeAlmacenado = new CfeAlmacenadoFiltroPorUsuario()
                                              {
                                                  IdEmpresa = idEmpresa.Value,
                                                  UsuarioCreacion = string.Empty
                                              };

                int total;
                // The first page uses a query that also reports a total through an out parameter,
                // while later pages use a separate query that takes the page number.
                if (page == 1)
                {
                    cfeAlmacenados = CfeAlmacenado.ListadoConFiltroPrimeraPagina(filtroCfeAlmacenado, rows, out total);
                }
                else
                {
                    cfeAlmacenados = CfeAlmacenado.ListadoConFiltroOtraPagina(filtroCfeAlmacenado, rows, page);
                }

                if (cfeAlmacenados != null)
                {
                    // Sorting is applied after paging, so it orders only the rows already fetched
                    // for this page. Any sord other than exactly "asc" sorts descending, and an
                    // unrecognized sidx falls back to FechaUltimaActualizacion. For example, sidx
                    // "numero" with sord "desc" gives newest updates first.
                    switch (sidx)
                    {
                        case "formattedTipoCfe":
                            cfeAlmacenados = sord.Equals("asc") ? cfeAlmacenados.OrderBy(c => c.TipoCfe).ToList() : cfeAlmacenados.OrderByDescending(c => c.TipoCfe).ToList();
                            break;
                        case "titulo":
                            cfeAlmacenados = sord.Equals("asc") ? cfeAlmacenados.OrderBy(c => c.Titulo).ToList() : cfeAlmacenados.OrderByDescending(c => c.Titulo).ToList();
                            break;
                        case "fechaUltimaActualizacion":
                            cfeAlmacenados = sord.Equals("asc") ? cfeAlmacenados.OrderBy(c => c.FechaUltimaActualizacion).ToList() : cfeAlmacenados.OrderByDescending(c => c.FechaUltimaActualizacion).ToList();
                            break;
                        case "usuarioUltimaActualizacion":
                            cfeAlmacenados = sord.Equals("asc") ? cfeAlmacenados.OrderBy(c => c.UsuarioUltimaActualizacion).ToList() : cfeAlmacenados.OrderByDescending(c => c.UsuarioUltimaActualizacion).ToList();
                            break;
                        default:
                            cfeAlmacenados = sord.Equals("asc") ? cfeAlmacenados.OrderBy(c => c.FechaUltimaActualizacion).ToList() : cfeAlmacenados.OrderByDescending(c => c.FechaUltimaActualizacion).ToList();
                            break;
                    }

                    foreach (var cfeAlmacenado in cfeAlmacenados)
                    {
                        // Deleted records are filtered after paging, so a page can hold fewer than
                        // rows items.
                        if (!cfeAlmacenado.Eliminado)
                            comprobantes.Add(ArmarCfeInfo(cfeAlmacenado));
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is only logged; the UCFEException thrown to the caller
                // carries no message.
                Logger.Instance.Log(LogType.Error, ex);
                throw new UCFEException();
            }

            return comprobantes;
        }

        /// <summary>
        /// A partir de un CfeAlmacenado arma un CfeInfo con la información necesaria para que el usuario pueda decidir la acción a tomar con el CfeAlmacenado.
        /// </summary>
        /// <param name="cfeAlmacenado"></param>
        /// <returns></returns>
        private static CfeInfo ArmarCfeInfo(CfeAlmacenado cfeAlmacenado)
        {
            // Null fields get fallbacks. The last-update user falls back to the creator, a missing
            // update date becomes DateTime.MinValue, and a missing number becomes 0.
            // TieneSerieYNumero is true only when Serie is non-empty.
            var cfeInfo = new CfeInfo();

            cfeInfo.UsuarioUltimaActualizacion = !string.IsNullOrEmpty(cfeAlmacenado.UsuarioUltimaActualizacion) ? cfeAlmacenado.UsuarioUltimaActualizacion : cfeAlmacenado.UsuarioCreacion;
            cfeInfo.FechaUltimaActualizacion = cfeAlmacenado.FechaUltimaActualizacion.HasValue ? cfeAlmacenado.FechaUltimaActualizacion.Value : DateTime.MinValue;
            cfeInfo.Id = cfeAlmacenado.Id;
            cfeInfo.Estado = CreateEstadoCfeAlmacenado(cfeAlmacenado.Estado);
            cfeInfo.FechaCreacion = cfeAlmacenado.FechaCreacion;
            cfeInfo.Numero = cfeAlmacenado.Numero.HasValue ? cfeAlmacenado.Numero.Value : 0;
            cfeInfo.Serie = cfeAlmacenado.Serie;
            cfeInfo.TipoCfe = (int)cfeAlmacenado.TipoCfe;
            cfeInfo.Titulo = cfeAlmacenado.Titulo;
            cfeInfo.UsuarioCreacion = cfeAlmacenado.UsuarioCreacion;
            cfeInfo.VersionModelo = cfeAlmacenado.VersionModelo;
            cfeInfo.Eliminado = cfeAlmacenado.Eliminado;
            cfeInfo.TieneSerieYNumero = (!string.IsNullOrEmpty(cfeAlmacenado.Serie));

            return cfeInfo;
        }

        /// <summary>
        /// Maps the four known draft states to Spanish display labels; any other enum value yields
        /// an empty string.
        /// </summary>
        private static string CreateEstadoCfeAlmacenado(EstadoCfeAlmacenado estadoCfeAlmacenado)
        {
            switch (estadoCfeAlmacenado)
            {
                case EstadoCfeAlmacenado.SinValidar:
                    return "Borrador sin validar";

                case EstadoCfeAlmacenado.Invalido:
                    return "Borrador con errores";

                case EstadoCfeAlmacenado.Valido:
                    return "Borrador validado"; 
                                   
                case EstadoCfeAlmacenado.Emitido:
                    return "Emitido";    
            }

            return string.Empty;
        }       

        /// <summary>
        /// Guarda el comprobante en la tabla de borradores / CFEAlmacenados.
        /// </summary>
        /// <param name="comprobante"></param>
        /// <param name="usuario"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        internal static CfeInfo SaveCFE(Comprobante comprobante, string usuario, string modelo)
        {
            try
            {
                var cfeAlmacenado = CargarCfeAlmacenado(comprobante, usuario);

                // The whole Comprobante is serialized to JSON with Newtonsoft and stored in Modelo
                // below, replacing whatever Modelo held before.
                var xml = JsonConvert.SerializeObject(comprobante);

                //si vienen los parámetros para asignar número, entonces vendrá el terminal pero no la serie. Prima el número por sobre la serie.
                var porEmitir = (string.IsNullOrEmpty(cfeAlmacenado.Serie) && !comprobante.TieneSerieYNumero && comprobante.AsignarSerieYNumero && !string.IsNullOrEmpty(comprobante.Terminal) && comprobante.Sucursal > 0);

                // The update timestamp and user are overwritten on every save, even for records
                // just created in CargarCfeAlmacenado.
                cfeAlmacenado.FechaUltimaActualizacion = DateTime.Now;
                cfeAlmacenado.Modelo = xml;
                cfeAlmacenado.Titulo = comprobante.Titulo;
                cfeAlmacenado.UsuarioUltimaActualizacion = usuario;

                // State only moves forward to Valido here. Otherwise it stays as loaded, and new
                // records start as SinValidar.
                if (comprobante.ListoParaEmitir)
                {
                    cfeAlmacenado.Estado = EstadoCfeAlmacenado.Valido;
                }
                
                // porEmitir is true only when the record has no serie, the comprobante has no
                // serie and number, it asks for assignment, and it carries a terminal and a
                // positive Sucursal. In that case the terminal-taking persistence overloads are
                // used.
                UpdateOrAddCfeAlmacenado(comprobante, cfeAlmacenado, porEmitir, modelo);
                
                var retorno = ArmarCfeInfo(cfeAlmacenado);

                // These values come from the comprobante because ArmarCfeInfo does not know them.
                // TieneSerieYNumero is overwritten with the comprobante flag, which
                // UpdateOrAddCfeAlmacenado sets to true after a porEmitir save.
                retorno.CodigoComercio = comprobante.CodigoComercio;
                retorno.NombreSucursal = comprobante.NombreSucursal;
                retorno.TieneSerieYNumero = comprobante.TieneSerieYNumero;

                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                throw new UCFEException(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                throw new UCFEException(ex.Message);
            }
        }

        private static void UpdateOrAddCfeAlmacenado(Comprobante comprobante, CfeAlmacenado cfeAlmacenado, bool porEmitir, string modelo)
        {
            // Collects the ids of all mandatory legends to persist alongside the record. The four
            // document-level groups are appended as they are, without removing duplicates.
            var listaLeyendasObligatorias = new List<int>();

            if (comprobante.LeyendasObligatoriasAdenda != null && comprobante.LeyendasObligatoriasAdenda.Count > 0) listaLeyendasObligatorias.AddRange(comprobante.LeyendasObligatoriasAdenda.Select(l => l.Id));
            if (comprobante.LeyendasObligatoriasEmisor != null && comprobante.LeyendasObligatoriasEmisor.Count > 0) listaLeyendasObligatorias.AddRange(comprobante.LeyendasObligatoriasEmisor.Select(l => l.Id));
            if (comprobante.LeyendasObligatoriasCfe != null && comprobante.LeyendasObligatoriasCfe.Count > 0) listaLeyendasObligatorias.AddRange(comprobante.LeyendasObligatoriasCfe.Select(l => l.Id));
            if (comprobante.LeyendasObligatoriasCliente != null && comprobante.LeyendasObligatoriasCliente.Count > 0) listaLeyendasObligatorias.AddRange(comprobante.LeyendasObligatoriasCliente.Select(l => l.Id));

            // Each product's legend ids are added through Except against the list built so far,
            // which skips ids already present and also repeats within that product. For example,
            // with the list holding [3,5] and a product with [5,7,7], only 7 is added. Null lines
            // or products are skipped by the null-conditional checks.
            if (comprobante.lineasDetalle.Count > 0)
            {
                foreach (var ld in comprobante.lineasDetalle)
                {
                    if (ld?.selectedProduct?.leyendasObligatorias != null && ld.selectedProduct.leyendasObligatorias.Count > 0) listaLeyendasObligatorias.AddRange(ld.selectedProduct.leyendasObligatorias.Select(l => l.Id).Except(listaLeyendasObligatorias));
                }
            }
            
            // A positive Id marks a record already persisted and loaded by CargarCfeAlmacenado, so
            // it is updated. Otherwise it is inserted. The modelo argument reaches only the Update
            // overloads.
            if (cfeAlmacenado.Id > 0)
            {
                if (porEmitir)
                {
                    cfeAlmacenado.Update(comprobante.Terminal, comprobante.CodigoComercio, modelo, listaLeyendasObligatorias);
                    // The flag is set after the update call returns, so the CfeInfo built by
                    // SaveCFE reports that serie and number were assigned.
                    comprobante.TieneSerieYNumero = true;
                }
                else
                {
                    cfeAlmacenado.Update(modelo, listaLeyendasObligatorias);
                }

            }
            else
            {
                if (porEmitir)
                {
                    cfeAlmacenado.Insert(comprobante.Terminal, comprobante.CodigoComercio, listaLeyendasObligatorias);
                    // As with the update path, the comprobante is marked as having serie and
                    // number once the terminal-based insert completes.
                    comprobante.TieneSerieYNumero = true;
                }
                else
                {
                    cfeAlmacenado.Insert(listaLeyendasObligatorias);
                }
            }
        }

        private static CfeAlmacenado CargarCfeAlmacenado(Comprobante comprobante, string usuario)
        {
            CfeAlmacenado cfeAlmacenado = null;

            // A positive Id loads the existing record. Otherwise a new unsaved record is built
            // with Id left at its default, which later routes it to Insert.
            if (comprobante.Id > 0)
            {
                cfeAlmacenado = CfeAlmacenado.Get(comprobante.Id, false);
            }
            else
            {
                // New records take the company from CfeBaseLocal rather than from the session.
                // They start as SinValidar, not deleted, with an empty Modelo that SaveCFE fills
                // in right after.
                cfeAlmacenado = new CfeAlmacenado
                                    {
                                        Eliminado = false,
                                        FechaCreacion = DateTime.Now,
                                        Estado = EstadoCfeAlmacenado.SinValidar,
                                        FechaUltimaActualizacion = DateTime.Now,
                                        IdEmpresa = comprobante.CfeBaseLocal.idEmpresa,
                                        Modelo = string.Empty,
                                        TipoCfe = (CfeTypes)comprobante.tipoCfe,
                                        Titulo = comprobante.Titulo,
                                        UsuarioCreacion = usuario,
                                        UsuarioUltimaActualizacion = usuario,
                                        VersionModelo = comprobante.VersionModelo
                                    };
            }

            return cfeAlmacenado;
        }

        /// <summary>
        /// Elimina el cfe dado para el id y el usuario creador indicados.
        /// </summary>
        /// <param name="cfeAlmacenado"></param>
        /// <param name="usuario"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        internal static bool DeleteCFE(CfeAlmacenado cfeAlmacenado, string usuario, string modelo)
        {
            try
            {
                // Deletion is delegated to the record with the acting user. Any exception is
                // logged and reported as false instead of being thrown, unlike the other
                // operations in this class.
                cfeAlmacenado.Eliminar(usuario);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return false;
            }
        }
    }
}
