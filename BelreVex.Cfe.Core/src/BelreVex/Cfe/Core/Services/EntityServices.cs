/*
 * Provides create, read, update and audit operations for cajas and sucursales, handing each one to
 * the IDalServices instance fetched in the constructor. Each method opens its own transaction
 * descriptor in a using block. Methods that ask for the descriptor with no argument call Commit
 * before the block ends, while those passing false never commit. Inserts and updates write an
 * audit entry only after the data transaction has committed, in a separate call: caja entries go
 * to the caja log, sucursal entries to the user log through the security services. Reads can
 * decrypt the stored inbox web service key and vector before returning the entity.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;
using Trx.Logging;
using BelreVex.Cfe.Core.Services.Wcf;
using Reports;

namespace BelreVex.Cfe.Core.Services
{
    #region Services

    [ErrorHandlingBehavior(
        ExceptionToFaultConverter = typeof(CfeServiceFaultProvider),
        EnforceFaultContract = false
    )]
    public partial class EntityServices : BaseServices, IEntityServices
    {
        #region Singleton

        /// <summary>
        /// Set once in the constructor and shared by every data method below; each call passes it a
        /// fresh descriptor.
        /// </summary>
        private readonly IDalServices dalServices;
        private volatile UcfeKernel ucfeKernel;

        public EntityServices()
        {
            // The factory is asked once per EntityServices instance, so all operations of one
            // instance use the same data access object.
            dalServices = DalFactoryProvider.GetInstance().GetDalServices();
        }

        #endregion

        #region Logger

        private ILogger logger;
        private IGatewayProvider serviceContext;
        private const int SlowCalculationSeconds = 60;

        public string LoggerName { get; set; }

        public ILogger Logger
        {
            // The logger is created on first read and then cached, so changing LoggerName after
            // that has no effect unless Logger is set directly; a null LoggerName falls back to
            // "Indefinido".
            get => logger ?? (logger = LogManager.GetLogger(LoggerName?? "Indefinido"));
            set => logger = value;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Guards creation and replacement of serviceContext in LazyServiceContext.
        /// </summary>
        private readonly object syncLock = new object();
        private readonly ParametrosManager parametrosManager = ParametrosManager.GetInstance();

        /// <summary>
        /// Double-checked lazy creation: the outer null test skips the lock once a context exists,
        /// and the inner test stops two threads that both saw null from each building a
        /// SenderFactory. The first one built receives the Logger as it is at that moment.
        /// </summary>
        private IGatewayProvider LazyServiceContext
        {
            get
            {
                if (serviceContext == null)
                {
                    lock (syncLock)
                    {
                        if (serviceContext == null)
                        {
                            serviceContext = new SenderFactory(Logger);
                        }
                    }
                }
                return serviceContext;
            }
            set
            {
                // Assignment takes the same lock, so a replacement cannot interleave with the lazy
                // creation in the getter.
                lock (syncLock)
                {
                    serviceContext = value;
                }
            }
        }

        #endregion

        #region Caja

        public void InsertComplementoFiscal(ComplementoFiscal complemento)
        {
            // Opened with false and never committed, so the insert is kept only if the DAL
            // persists work on a descriptor of that kind.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.InsertComplementoFiscal(td, complemento);
            }
        }

        public void DeleteComplementoFiscal(long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteComplementoFiscal(td, idCfeEmitido);
            }
        }

        /// <summary>
        /// Both id and codigoTerminal go to the DAL unchanged; this method does not decide which
        /// one selects the row.
        /// </summary>
        public Caja GetCaja(int? id, string codigoTerminal, bool decryptClaveInboxWs)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var caja = dalServices.GetCaja(td, id, codigoTerminal);
                // Decryption runs only when asked for and a row was found; each plain property is
                // filled only if its encrypted value is non-empty, otherwise it keeps whatever the
                // DAL left there. The encrypted values stay on the entity alongside the plain
                // ones.
                if (decryptClaveInboxWs && caja != null)
                {
                    if (!(string.IsNullOrEmpty(caja.ClaveInboxWs)))
                        caja.PlainClaveInboxWs = CryptoHelper.DecryptBytes(caja.ClaveInboxWs);
                    if (!(string.IsNullOrEmpty(caja.VectorInicializacionInboxWs)))
                        caja.PlainVectorInicializacionInboxWs = CryptoHelper.DecryptBytes(caja.VectorInicializacionInboxWs);
                }
                return caja;
            }
        }

        public int InsertCaja(Caja entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                dalServices.InsertCaja(td, entity);
                // The caja is committed before the audit entry is written, so a failure while
                // logging leaves the new caja stored without a log row.
                td.Transaction.Commit();
            }

            var usuario = GetSessionUser();

            // With no session user, or one without a login, the entry is attributed to
            // Constantes.UsuarioIndefinido.
            var usuarioModifico = usuario?.Login ?? Constantes.UsuarioIndefinido;
            var comentario = "Se creó la caja " + entity.CodigoTerminal + ".";

            long idBitacora = InsertBitacoraCaja(new BitacoraCaja
            {
                Comentario = comentario,
                Usuario = usuarioModifico,
                FechaEntrada = DateTime.Now,
                IdCaja = entity.Id
            });

            // Returns the Id the entity holds after the DAL insert; the same value was used as
            // IdCaja for the log entry.
            return entity.Id;
        }

        public void UpdateCaja(Caja entity)
        {
            string mensaje = "";
            Caja cajaAntes;
            // The before snapshot is read inside the same transaction as the update, so it
            // reflects the row just before this change.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                //se almacenan los datos de la caja antes de modificarla para poder grabar la bitacora
                cajaAntes = dalServices.GetCaja(td, entity.Id, null);
                
                dalServices.UpdateCaja(td, entity);
                td.Transaction.Commit();
            }

            //Mensaje que indica que datos se modificaron
            mensaje = DescribeChanges(cajaAntes, entity);

            // DescribeChanges returning an empty string means no differences were found, and then
            // no log entry is written; for example, saving an unchanged caja leaves the caja log
            // untouched.
            if (mensaje != "")
            {
                //Genero bitacora de caja indicando que se modificaron datos en la caja
                var usuario = GetSessionUser();
                var usuarioModifico = usuario?.Login ?? Constantes.UsuarioIndefinido;
                var comentario = "Se modificaron datos de la caja " + entity.CodigoTerminal + ". " + mensaje;

                long idBitacora = InsertBitacoraCaja(new BitacoraCaja
                {
                    Comentario = comentario,
                    Usuario = usuarioModifico,
                    FechaEntrada = DateTime.Now,
                    IdCaja = entity.Id
                });
            }
        }

        /// <summary>
        /// Updates the caja and upserts the usage state of each issued CFE on one descriptor;
        /// Commit is reached only after every upsert has run. A null list updates just the caja.
        /// </summary>
        public void UpdateStatusReport(Caja entity, List<IssuedCfe> issuedCfes)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                dalServices.UpdateCaja(td, entity);
                if (issuedCfes != null)
                {
                    foreach (IssuedCfe cfe in issuedCfes)
                    {
                        dalServices.InsertOrUpdateEstadoCajaCfeUsado(td, entity.Id, cfe);
                    }
                }
                td.Transaction.Commit();
            }
            
        }

        /// <summary>
        /// Returns the first page together with the total row count for the filter; later pages
        /// come from GetCajasWithFilterPage, which does not recount.
        /// </summary>
        public List<Caja> GetCajasWithFilterFirst(CajasFilter filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCajasWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        public List<Caja> GetCajasWithFilterPage(CajasFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCajasWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// A null idEmpresa is passed straight to the DAL, which decides what it matches.
        /// </summary>
        public List<CajaResumido> GetCajasByEmpresa(int? idEmpresa)
        {         
             using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
             {
                 return dalServices.GetCajasByEmpresa(td, idEmpresa);
             }               
        }

        public List<CajaResumido> GetCajasBySucursal(int idSucursal)
        { 
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCajasBySucursal(td, idSucursal);
            }
        }

        public void MarcarParaEliminarUcfeClienteDeCaja(int idCaja)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.MarcarParaEliminarUcfeClienteDeCaja(td, idCaja);
            }
        }

        public List<BitacoraCaja> GetBitacoraParaCaja(int idCaja)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaCaja(td, idCaja);
            }
        }

        /// <summary>
        /// Commits its own transaction and returns the id the DAL produced; the insert and update
        /// methods above call it only after their data commit.
        /// </summary>
        public long InsertBitacoraCaja(BitacoraCaja entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                    long idBitacora = dalServices.InsertBitacoraCaja(td, entidad);
                td.Transaction.Commit();
                    return idBitacora;
                }
            }

        #endregion

        #region Sucursal

        /// <summary>
        /// Same decryption rules as GetCaja: only on request, only for a found row and only for
        /// non-empty encrypted fields.
        /// </summary>
        public Sucursal GetSucursal(int id, bool decryptClaveInboxWs)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var sucursal = dalServices.GetSucursal(td, id);
                if (decryptClaveInboxWs && sucursal != null)
                {
                    if (!(string.IsNullOrEmpty(sucursal.ClaveInboxWs)))
                        sucursal.PlainClaveInboxWs = CryptoHelper.DecryptBytes(sucursal.ClaveInboxWs);
                    if (!(string.IsNullOrEmpty(sucursal.VectorInicializacionInboxWs)))
                        sucursal.PlainVectorInicializacionInboxWs = CryptoHelper.DecryptBytes(sucursal.VectorInicializacionInboxWs);
                }
                return sucursal;
            }
        }

        /// <summary>
        /// Looks the sucursal up by commerce code instead of id and applies the same optional
        /// decryption.
        /// </summary>
        public Sucursal GetSucursalByCodigoComercio(string codigoComercio, bool decryptClaveInboxWs)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var sucursal = dalServices.GetSucursalByCodigoComercio(td, codigoComercio);
                if (decryptClaveInboxWs && sucursal != null)
                {
                    if (!(string.IsNullOrEmpty(sucursal.ClaveInboxWs)))
                        sucursal.PlainClaveInboxWs = CryptoHelper.DecryptBytes(sucursal.ClaveInboxWs);
                    if (!(string.IsNullOrEmpty(sucursal.VectorInicializacionInboxWs)))
                        sucursal.PlainVectorInicializacionInboxWs = CryptoHelper.DecryptBytes(sucursal.VectorInicializacionInboxWs);
                }
                return sucursal;
            }
        }

        /// <summary>
        /// Like InsertCaja, the sucursal is committed first and the audit entry is written
        /// afterwards, here as an Administrar entry in the user log.
        /// </summary>
        public int InsertSucursal(Sucursal entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                dalServices.InsertSucursal(td, entity);
                td.Transaction.Commit();
            }

            var usuario = GetSessionUser();

            var usuarioModifico = usuario?.Login ?? Constantes.UsuarioIndefinido;
            var comentario = "Se creó la Sucursal " + entity.Name + ".";

            var securityServices = global::BelreVex.Cfe.Common.Services.ServicesFactoryProvider.GetInstance().GetSecurityServices();
            var bitacora = new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario
            {
                // RutEmpresa and TipoUsuario are null when there is no session user, while Usuario
                // still falls back to Constantes.UsuarioIndefinido.
                TipoEntrada = global::BelreVex.Cfe.Common.Entities.BitacoraUsuarioTiposEntrada.Administrar,
                Comentario = comentario,
                Usuario = usuarioModifico,
                FechaEntrada = DateTime.Now,
                RutEmpresa = usuario?.RutEmpresa,
                TipoUsuario = usuario?.Tipo
            };
            var idBitacora = securityServices.InsertBitacoraUsuario(bitacora);
            return entity.Id;
        }

        public void UpdateSucursal(Sucursal entity)
        {
            Sucursal sucursalAntes;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                //se almacenan los datos de la sucursal antes de modificarla para poder grabar la bitacora
                sucursalAntes = GetSucursal(entity.Id, decryptClaveInboxWs: false);
                
                dalServices.UpdateSucursal(td, entity);
                td.Transaction.Commit();
            }

            //Mensaje que indica que datos se modificaron
            string mensaje = DescribeChanges(sucursalAntes, entity);

            // An empty description means nothing changed, so no user log entry is written.
            if (mensaje != "")
            {
                //Genero bitacora de usuario indicando que se modificaron datos en la sucursal
                var usuario = GetSessionUser();
                var usuarioModifico = usuario?.Login ?? Constantes.UsuarioIndefinido;
                var comentario = "Se modificaron datos de la sucursal " + entity.Name + ". " + mensaje;

                var securityServices = global::BelreVex.Cfe.Common.Services.ServicesFactoryProvider.GetInstance().GetSecurityServices();
                var bitacora = new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario
                {
                    TipoEntrada = global::BelreVex.Cfe.Common.Entities.BitacoraUsuarioTiposEntrada.Administrar,
                    Comentario = comentario,
                    Usuario = usuarioModifico,
                    FechaEntrada = DateTime.Now,
                    RutEmpresa = usuario?.RutEmpresa,
                    TipoUsuario = usuario?.Tipo
                };
                var idBitacora = securityServices.InsertBitacoraUsuario(bitacora);
            }
        }

        #endregion
    }
    #endregion
}
