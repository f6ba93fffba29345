/*
 * Web API endpoints for reading and editing branch records (Sucursal), their logos and their print
 * header data. Most endpoints read the logged-in Usuario from the session for the log line and
 * check company access through Autorizador before using a record. GetSucursal masks secrets on the
 * way out: certificate passwords become the claveInternalRep marker, and the inbox key and IV are
 * sent as 16-byte Base64. PutSucursal reverses this by encrypting new values and restoring the
 * stored password when the marker comes back. Logos are kept in a printing service keyed by
 * company Rut and branch commerce code, and uploads wait in the session under LogoImportado until
 * a save that sets CambioLogo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using RenlaNor.Client.Common;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class SucursalController : ApiController
    {
        /// <summary>
        /// Marker that GetSucursal sends instead of a stored certificate password. When PutSucursal
        /// receives it unchanged, it copies the stored encrypted value back instead of encrypting
        /// the marker.
        /// </summary>
        private String claveInternalRep = "0c8e4b0ef74f592017ee9a36637436c3";

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.SucursalesModificar)]
        public String CodigoComercioDisponible(String codigoComercio)
        {
            // The session user serves only the audit log line here.
            Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"Buscar codigo Comercio {codigoComercio} Usuario: {p.Login}");
            // Returns "ok" when no branch has this commerce code, otherwise the message key
            // DGICodigoComercioExists, so the client can check a code before saving.
            Sucursal sucursal = Sucursal.Get(codigoComercio);
            if (sucursal == null)
                return "ok";
            else
                return "DGICodigoComercioExists";
        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.SucursalesModificar)]
        public HttpResponseMessage PutSucursal(SucursalVM sucursalVM)
        {
            Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"Modificar Sucursal: {sucursalVM.Sucursal.CodigoComercio} Usuario: {p.Login}");
            // Access is checked against the company in the submitted data.
            Autorizador.autorizarEmpresa(sucursalVM.Sucursal.IdEmpresa);
            Sucursal sucursalEntity = Sucursal.Get(sucursalVM.Sucursal.Id);
            // Access is checked again against the company of the stored record, so changing
            // IdEmpresa in the body alone does not reach another company's branch.
            Autorizador.autorizarEmpresa(sucursalEntity.IdEmpresa);
            // Three cases: null leaves the field null, the marker means the password was not
            // touched and the stored encrypted value is copied back, and any other text is a new
            // password and gets encrypted. For example, editing only the address sends the marker
            // and keeps the old key.
            if (sucursalVM.Sucursal.ClaveCertificado != null && sucursalVM.Sucursal.ClaveCertificado != claveInternalRep)
                sucursalVM.Sucursal.ClaveCertificado = Password.Encrypt(sucursalVM.Sucursal.ClaveCertificado);
            else if (sucursalVM.Sucursal.ClaveCertificado != null)
                sucursalVM.Sucursal.ClaveCertificado = sucursalEntity.ClaveCertificado;

            // Same three-way rule for the alternative certificate password.
            if (sucursalVM.Sucursal.ClaveCertificadoAlternativo != null && sucursalVM.Sucursal.ClaveCertificadoAlternativo != claveInternalRep)
                sucursalVM.Sucursal.ClaveCertificadoAlternativo = Password.Encrypt(sucursalVM.Sucursal.ClaveCertificadoAlternativo);
            else if(sucursalVM.Sucursal.ClaveCertificadoAlternativo != null)
                sucursalVM.Sucursal.ClaveCertificadoAlternativo = sucursalEntity.ClaveCertificadoAlternativo;
            try
            {
                // The key and IV arrive as Base64, the form GetSucursal sends them in, and are
                // decoded to bytes before encryption. An empty key clears both fields. Invalid
                // Base64, or a null IV with a non-empty key, throws and returns 400 before any
                // logo or database change.
                if (!string.IsNullOrEmpty(sucursalVM.Sucursal.ClaveInboxWs))
                {
                    sucursalVM.Sucursal.ClaveInboxWs = Password.Encrypt(Convert.FromBase64String(sucursalVM.Sucursal.ClaveInboxWs));
                    sucursalVM.Sucursal.VectorInicializacionInboxWs = Password.Encrypt(Convert.FromBase64String(sucursalVM.Sucursal.VectorInicializacionInboxWs));

                }
                else
                {
                    sucursalVM.Sucursal.ClaveInboxWs = null;
                    sucursalVM.Sucursal.VectorInicializacionInboxWs = null;
                }
            }
            catch (Exception ex)
            {
                var msg = "Error al encriptar los datos de WsInbox";
                Logger.Instance.Log(LogType.Error, msg, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msg);
            }
            try
            {
                // Logos are stored under the commerce code. After a code change, an upload deletes
                // the old entry and saves the session image under the new code, and a removal
                // deletes the old entry. Otherwise the existing logo is moved to the new code.
                // Without a code change, only an upload or a removal calls the service. CambioLogo
                // is tested before EliminoLogo, so when both are set only the upload runs.
                if (sucursalVM.CambioCodigoComercio)
                {
                    if (sucursalVM.CambioLogo)
                    {
                        preservarElLogoActual(sucursalVM.Sucursal.IdEmpresa, sucursalEntity.CodigoComercio);
                        obtenerLogoDeSession(sucursalVM.Sucursal.IdEmpresa, sucursalVM.Sucursal.CodigoComercio);
                    }
                    else if (sucursalVM.EliminoLogo)
                    {
                        preservarElLogoActual(sucursalVM.Sucursal.IdEmpresa, sucursalEntity.CodigoComercio);
                    }
                    else
                    {
                        cloneLogo(sucursalVM.Sucursal.IdEmpresa, sucursalEntity.CodigoComercio, sucursalVM.Sucursal.CodigoComercio);
                    }
                }
                else
                {
                    if (sucursalVM.CambioLogo)
                    {
                        obtenerLogoDeSession(sucursalVM.Sucursal.IdEmpresa, sucursalVM.Sucursal.CodigoComercio);
                    }
                    else if (sucursalVM.EliminoLogo)
                    {
                        // Removes the logo stored under the unchanged code.
                        preservarElLogoActual(sucursalVM.Sucursal.IdEmpresa, sucursalVM.Sucursal.CodigoComercio);
                    }
                }

            }
            catch (Exception ex)
            {
                // This returns before Update, so the record keeps its old values even if some logo
                // calls already ran.
                var msg = "Error al mover imagenes de sucursal";
                Logger.Instance.Log(LogType.Error, msg, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msg);
            }
            try
            {
                // Only a change from disabled to enabled is signalled. It writes true to a
                // memory-mapped entry named from the request's scheme, host and any non-default
                // port, followed by \sucursal.
                if (sucursalEntity.Deshabilitada == true && sucursalVM.Sucursal.Deshabilitada == false)
                {
                    Logger.Instance.Log(LogType.Info, "Sucursal Rehabilitada.");
                    string authority = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);
                    Logger.Instance.Log(LogType.Debug, $"Authority: {authority}" );
                    BelreVex.Cfe.Common.MemoryMappedFileManager.writeBooleanValue(true, $"{authority}\\sucursal");
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged, and the save still proceeds.
                string msg = "Error al tratar el caso del wsInbox";
                Logger.Instance.Log(LogType.Error, msg, ex);
            }

            try
            {
                // Persists the submitted entity, with its passwords and inbox values already
                // converted above.
                sucursalVM.Sucursal.Update();
                return Request.CreateResponse(HttpStatusCode.OK, "ok");
            }
            catch (Exception ex)
            {
                string msg = "Error al Modificar la Sucursal";
                Logger.Instance.Log(LogType.Error, msg, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msg);
            }
        }
        
        /// <summary>
        /// Reads the logo under ccActual, deletes that entry and saves the same text under ccNuevo.
        /// When no logo exists under ccActual, nothing changes. Any failure is logged and rethrown
        /// with a fixed message, which PutSucursal turns into a 400.
        /// </summary>
        private void cloneLogo(int idEmpresa, string ccActual, string ccNuevo)
        {
            try
            {
                Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"Clonar el Logo a {ccNuevo} Usuario: {p.Login}");
                Empresa empresa = Empresa.Get(idEmpresa);
                PrintingServiceClient renlaNorClient = new PrintingServiceClient(empresa.Id);
                string logo = renlaNorClient.ObtenerLogoSucursal(empresa.Rut, ccActual);
                if (logo != null)
                {
                    renlaNorClient.EliminarLogoSucursal(empresa.Rut, ccActual);
                    renlaNorClient.GuardarLogoSucursal(logo, empresa.Rut, ccNuevo);
                }
            }
            catch (Exception ex)
            {
                var msg = "Error al clonar el logo sucursal";
                Logger.Instance.Log(LogType.Error, msg, ex);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Saves the image text held in session LogoImportado under the given code and then clears
        /// that slot, so each upload is used once. An empty slot throws, so a logo change needs an
        /// earlier upload in the same session. Errors are logged and rethrown with a fixed message.
        /// </summary>
        private void obtenerLogoDeSession(int idEmpresa, string codigoComercio)
        {
            try
            {
                Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"Obtener Logo En session {codigoComercio} Usuario: {p.Login}");
                Empresa empresa = Empresa.Get(idEmpresa);
                if (HttpContext.Current.Session["LogoImportado"] != null)
                    {
                    PrintingServiceClient renlaNorClient = new PrintingServiceClient(empresa.Id);
                    renlaNorClient.GuardarLogoSucursal((string)HttpContext.Current.Session["LogoImportado"], empresa.Rut, codigoComercio);
                    HttpContext.Current.Session["LogoImportado"] = null;
                }
                else
                {
                    throw new Exception("No existe archivo de logo en la session");
                }
            }
            catch (Exception ex)
            {
                var msg = "Error al Obtener el logo guardado en la session";
                Logger.Instance.Log(LogType.Error, msg, ex);
                throw new Exception(msg);
            }
        }

                

        /// <summary>
        /// Only deletes the logo stored under codigoComercio. Callers use it both for a removal and
        /// to clear the old code after a code change.
        /// </summary>
        private void preservarElLogoActual(int idEmpresa, string codigoComercio)
        {
            try
            {
                Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"Preservar Logo Actual: {codigoComercio} Usuario: {p.Login}");
                Empresa empresa = Empresa.Get(idEmpresa);
                PrintingServiceClient renlaNorClient = new PrintingServiceClient(empresa.Id);
                renlaNorClient.EliminarLogoSucursal(empresa.Rut, codigoComercio);
            }
            catch (Exception ex)
            {
                var msg = "Error al Preservar el logo actual";
                Logger.Instance.Log(LogType.Error, msg, ex);
                throw new Exception(msg);
            }
        }


                /// <summary>
                /// Loads the branch through GetSucursal, which also logs and checks access, and
                /// checks access again for its company. It then fetches the logo text for the
                /// branch's Rut and code.
                /// </summary>
                [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public string ObtenerLogo(int id)
        {
            Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"Usuario: {p.Login} obtiene logo de la sucursal {id}");
            Sucursal sucursal = (Sucursal)GetSucursal(id);
            Empresa empresa = Empresa.Get(sucursal.IdEmpresa);
            Autorizador.autorizarEmpresa(empresa.Id);
            PrintingServiceClient renlaNorClient = new PrintingServiceClient(empresa.Id);
            string logo = renlaNorClient.ObtenerLogoSucursal(empresa.Rut, sucursal.CodigoComercio);
            // No logo gives an empty string. A stored text "abc" becomes
            // "data:image/png;base64,abc".
            return logo == null ? "" : $"data:image/png;base64,{logo}";
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SucursalesConsultar)]
        public object GetSucursal(int id)
        {
            Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSucursal {id} Usuario: {p.Login}");
            // Id 0 stands for a new branch. An unsaved Sucursal with CodigoCasaDgi 1 is returned,
            // with no lookup and no access check.
            if (id == 0) return new Sucursal() {CodigoCasaDgi = 1 };
            Sucursal sucursal = Sucursal.Get(id, true);
            Autorizador.autorizarEmpresa(sucursal.IdEmpresa);
            Empresa empresa = Empresa.Get(sucursal.IdEmpresa);
            sucursal.NombreFantasiaEmpresa = empresa.NombreFantasia;
            //no devolver la clave
            if (sucursal.ClaveCertificado != null) sucursal.ClaveCertificado = claveInternalRep;
            // Same masking for the alternative password, which PutSucursal recognizes when it
            // comes back.
            if (sucursal.ClaveCertificadoAlternativo != null) sucursal.ClaveCertificadoAlternativo = claveInternalRep;
            // The decrypted key and IV are forced to exactly 16 bytes: longer arrays are cut and
            // shorter ones are padded with zeros. A 20-byte value keeps its first 16 bytes and
            // becomes a 24-character Base64 string, the form PutSucursal decodes.
            if (sucursal.ClaveInboxWs != null)
            {                
                byte[] clave = sucursal.PlainClaveInboxWs;
                byte[] vector= sucursal.PlainVectorInicializacionInboxWs;

                Array.Resize<byte>(ref clave, 16);
                Array.Resize<byte>(ref vector, 16);
                sucursal.ClaveInboxWs = Convert.ToBase64String(clave);
                sucursal.VectorInicializacionInboxWs = Convert.ToBase64String(vector);
            }
            return sucursal;
        }

        /// <summary>
        /// Returns the first page of a filtered list together with the total match count that
        /// GetWithFilterFirst reports through its out parameter. habilitada is inverted into
        /// Deshabilitada, and a null habilitada stays null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SucursalesConsultar)]
        public ListaVM<Sucursal> GetSucursalesInicial(int tam, int? idEmpresa, string CodigoComercio, string Nombre, string Direccion, bool? habilitada)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSucursalesInicial Empresa: {idEmpresa} Codigo Comercio: {CodigoComercio} Nombre Sucursal: {Nombre} Direccion {Direccion} Habilitada: {habilitada} Usuario: {user.Login}");
            Autorizador.autorizarEmpresa(idEmpresa);
            SucursalesFilter sf = new SucursalesFilter
            {
                IdEmpresa = idEmpresa,
                CodigoComercio = CodigoComercio,
                Name = Nombre,
                Direccion = Direccion,
                Deshabilitada = (habilitada == null) ? null : !habilitada
            };

            var lista = new ListaVM<Sucursal>();
            int total;
            lista.rows = Sucursal.GetWithFilterFirst(sf, tam, out total);
            // A null result becomes an empty list, so rows is never null in the response.
            if (lista.rows == null)
                lista.rows = new List<Sucursal>();
            lista.total = total;
            return lista;
        }

        /// <summary>
        /// Returns later pages through GetWithFilterPage. total is not filled here; only
        /// GetSucursalesInicial computes it.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.SucursalesConsultar)]
        public ListaVM<Sucursal> GetSucursales(int tam, int page, int? idEmpresa, string CodigoComercio, string Nombre, string Direccion, bool? habilitada)
        {
            Usuario user = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSucursales Empresa: {idEmpresa} Codigo Comercio: {CodigoComercio} Nombre Sucursal: {Nombre} Direccion {Direccion} Habilitada: {habilitada} pagina: {page} Usuario: {user.Login}" );
            Autorizador.autorizarEmpresa(idEmpresa);
            SucursalesFilter sf = new SucursalesFilter
            {
                IdEmpresa = idEmpresa,
                CodigoComercio = CodigoComercio,
                Name = Nombre,
                Direccion = Direccion,
                Deshabilitada = (habilitada == null) ? null : !habilitada
            };

            var lista = new ListaVM<Sucursal>();
            lista.rows = Sucursal.GetWithFilterPage(sf, tam, page);
            if (lista.rows == null)
                lista.rows = new List<Sucursal>();
            return lista;
        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        public List<SucursalResumido> GetSucursalesForDropDownListByEmpresa(int? IdEmpresa)
        {
            Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"GetSucursalesForDropDownListByEmpresa empresa: {IdEmpresa} Usuario: {p.Login}");
            // A missing company gives an empty list instead of an error.
            if (!IdEmpresa.HasValue)
            {
                return new List<SucursalResumido>();
            }
            else
            {

                Autorizador.autorizarEmpresa(IdEmpresa);
                int idEmpresa = (int)IdEmpresa;
                // Fetches the branches of the company for this login and sorts them by Name. A
                // null result is returned as null.
                List<SucursalResumido> sucursales = Sucursal.GetByEmpresa(idEmpresa, p.Login);
                if (sucursales != null) sucursales = sucursales.OrderBy(n => n.Name).ToList();
                return sucursales;
            }
        }

        //este metodo se creo para usar con los combo de ng-combogrid, para obtener las sucursales de la empresa a la que pertenece la sucursal pasada como valor actual
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        public List<SucursalResumido> GetEmpresaDeSucursalId_GetSucursalesForDropDownListByEmpresa(int? idSucursal)
        {
            // Looks up the branch's company, checks access to it and returns that company's list
            // through the method above, which logs and checks access again.
            if (!idSucursal.HasValue)
            {
                return new List<SucursalResumido>();
            }
            else
            {
                int sucursalId = (int)idSucursal;
                Sucursal sucursalActualdelCombo = Sucursal.Get(sucursalId);
                Autorizador.autorizarEmpresa(sucursalActualdelCombo.IdEmpresa);
                return GetSucursalesForDropDownListByEmpresa(sucursalActualdelCombo.IdEmpresa);
            }
        }
        
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Authorize]
        public OpcionesRepresentacionImpresa ObtenerFormatoRepresentacionImpresa(int id)
        {
            Usuario p = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"ObtenerFormatoRepresentacionImpresa de la sucursal {id}  Usuario: {p.Login}");
            Sucursal sucursal = Sucursal.Get(id);
            Autorizador.autorizarEmpresa(sucursal.IdEmpresa);
            // The branch's own print options win, and the company's options are used only when the
            // branch has none.
            if (sucursal.OpcionesRepImpresa != null)
            {
                return sucursal.OpcionesRepImpresa;
            }
            else
            {
                return Empresa.Get(sucursal.IdEmpresa).OpcionesRepImpresa;
            }
        }


        /// <summary>
        /// Header data shared by GetSucursalYLogo and SaveConfiguracionCabezal: branch contact
        /// fields, the company's RazonSocial and NombreComercial, and logo flags. GuardarEnEmpresa
        /// sends a logo change to the company instead of the branch.
        /// </summary>
        public class CabezalVM
        {
            public int IdSucursal { get; set; }
            public string RazonSocial { get; set; }
            public string NombreComercial { get; set; }
            public string DomicilioFiscal { get; set; }
            public string Ciudad { get; set; }
            public string Telefono { get; set; }
            public string Correo { get; set; }

            /// <summary>
            /// Holds the data URI from ObtenerLogo on reads. On save, the image is taken from the
            /// session, not from this property.
            /// </summary>
            public string Logo { get; set; }
            public bool CambioLogo { get; set; }
            public bool EliminoLogo { get; set; }
            public bool GuardarEnEmpresa { get; set; }
        }

        /// <summary>
        /// Request body for PutSucursal: the branch plus the three flags that choose which logo
        /// steps run there.
        /// </summary>
        public class SucursalVM
        {
            public Sucursal Sucursal { get; set; }
            public bool CambioLogo { get; set; }
            public bool EliminoLogo { get; set; }
            public bool CambioCodigoComercio { get; set; }
            /// <summary>
            /// Lets the request body be bound into an empty instance.
            /// </summary>
            public SucursalVM()
            { }         
            /// <summary>
            /// Starts with all flags false, so no logo step would run.
            /// </summary>
            public SucursalVM (Sucursal s)
            {
                Sucursal = s;
                CambioLogo = false;
                EliminoLogo = false;
                CambioCodigoComercio = false;
            }
        }

        /// <summary>
        /// Fills the header from the branch and leaves RazonSocial and NombreComercial null. The
        /// company access check happens inside ObtenerLogo, which runs after Sucursal.Get.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new Features[] { Features.SucursalesConsultar, Features.ConfigCabezalConsultar, Features.ConfigCabezalModificar })]
        public CabezalVM GetSucursalYLogo(int id)
        {
            CabezalVM cabezal = new CabezalVM();
            Sucursal sucursal = Sucursal.Get(id);
            cabezal.Ciudad = sucursal.Ciudad;
            cabezal.Correo = sucursal.Email;
            cabezal.DomicilioFiscal = sucursal.Direccion;
            cabezal.IdSucursal = sucursal.Id;
            cabezal.Logo = ObtenerLogo(id);
            cabezal.Telefono = sucursal.Telefono1;

            return cabezal;
        }

        /// <summary>
        /// Saves the branch contact fields, applies any logo change to the company or the branch,
        /// then overwrites the company's RazonSocial and NombreFantasia with the submitted values,
        /// nulls included.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        [AuthorizeApi(feature = Features.ConfigCabezalModificar)]
        public void SaveConfiguracionCabezal(CabezalVM cabezal)
        {
            Sucursal sucursal = Sucursal.Get(cabezal.IdSucursal);
            Autorizador.autorizarEmpresa(sucursal.IdEmpresa);
            sucursal.Ciudad = cabezal.Ciudad;
            sucursal.Direccion = cabezal.DomicilioFiscal;
            sucursal.Telefono1 = cabezal.Telefono;
            sucursal.Email = cabezal.Correo;
            
            if (cabezal.GuardarEnEmpresa)
            {
                // Passes the uploaded image to the company logo calls under
                // fromSucursalConfigurarLogo and clears that key afterwards. This method does not
                // clear LogoImportado itself.
                HttpContext.Current.Session["fromSucursalConfigurarLogo"] = HttpContext.Current.Session["LogoImportado"];
                if (cabezal.CambioLogo)
                {
                    // The string results of the company logo calls are not used.
                    string altaLogoSucursal = EmpresaController.ImportLogo(sucursal.IdEmpresa);
                }
                else if (cabezal.EliminoLogo)
                {
                    string eliminarLogoSucursal = EmpresaController.EliminarLogo(sucursal.IdEmpresa);
                }
                HttpContext.Current.Session["fromSucursalConfigurarLogo"] = null;
            }
            else
            {
                // Branch-level logo: an upload is taken from the session, or the logo stored under
                // the branch code is deleted, as in PutSucursal without a code change.
                if (cabezal.CambioLogo)
                {
                    obtenerLogoDeSession(sucursal.IdEmpresa, sucursal.CodigoComercio);
                }
                else if (cabezal.EliminoLogo)
                {
                    preservarElLogoActual(sucursal.IdEmpresa, sucursal.CodigoComercio);
                }
            }

            // The branch is saved before the company, so an error in empresa.Update leaves the
            // branch changes already stored.
            sucursal.Update();

            //actualizar rtos de empresa que se hubieren modificado
            Empresa empresa = Empresa.Get(sucursal.IdEmpresa);
            empresa.RazonSocial = cabezal.RazonSocial;
            empresa.NombreFantasia = cabezal.NombreComercial;
            empresa.Update();
        }
    }
}
