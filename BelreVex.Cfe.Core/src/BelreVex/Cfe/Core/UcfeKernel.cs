using System;
using System.Collections.Generic;
using BelreVex;
using Trx.Logging;
using Trx.Messaging;
using Trx.Utilities;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common.Utils;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace BelreVex.Cfe.Core
{
    /// <seealso cref="BelreVex.BelreVex" />
    [Serializable]
    public class UcfeKernel : global::BelreVex.BelreVex
    {
        public const string ObjectRegistrarKernelName = "KernelUcfe";

        /// <summary>
        /// The validator ip
        /// </summary>
        private volatile ValidadorIp _validadorIp;

        /// <summary>
        /// The lock object
        /// </summary>
        private readonly object _lockObj = new object();

        /// <summary>
        /// The default system pos erp processor
        /// </summary>
        private volatile PosErpProcessorPool _defaultSystemPosErpProcessor;

        /// <summary>
        /// The pool list
        /// </summary>
        private volatile Dictionary<string, PosErpProcessorPool> _poolList;

        /// <summary>
        /// The last added pool
        /// </summary>
        private PosErpProcessorPool _lastAddedPool;

        /// <summary>
        /// The message security schema
        /// </summary>
        private MessageSecuritySchema _messageSecuritySchema;

        /// <summary>
        /// Initializes a new instance of the <see cref="UcfeKernel"/> class.
        /// </summary>
        public UcfeKernel()
        {
            //Registra la instancia para ser accedida desde otras partes del procesamiento
            ObjectRegistrar.GetInstance()[ObjectRegistrarKernelName] = this;

            //Inicialización de los componentes de BRL y DAL de UCFE
            InitializationUtils.InitializeDalAndBrl();
        }

        /// <summary>
        /// Gets the last added processor pool.
        /// </summary>
        /// <value>
        /// The last added processor pool.
        /// </value>
        public PosErpProcessorPool LastAddedProcessorPool
        {
            get { return _lastAddedPool; }
        }

        /// <summary>
        /// Gets the processor pool list.
        /// </summary>
        /// <value>
        /// The processor pool list.
        /// </value>
        public Dictionary<string, PosErpProcessorPool> ProcessorPoolList
        {
            get
            {
                if (_poolList == null)
                {
                    lock (_lockObj)
                    {
                        if (_poolList == null)
                        {
                            _poolList = new Dictionary<string, PosErpProcessorPool>();
                        }
                    }
                }
                return _poolList;
            }
        }

        /// <summary>
        /// Gets the default system processor pool.
        /// </summary>
        /// <value>
        /// The default system processor pool.
        /// </value>
        public PosErpProcessorPool DefaultSystemProcessorPool
        {
            get
            {
                if (_defaultSystemPosErpProcessor == null)
                {
                    lock (_lockObj)
                    {
                        if (_defaultSystemPosErpProcessor == null)
                        {
                            _defaultSystemPosErpProcessor = new PosErpProcessorPool("SystemDefaultPool") { MessageSecuritySchema = _messageSecuritySchema };
                            _defaultSystemPosErpProcessor.Add(10);
                        }
                    }
                }
                return _defaultSystemPosErpProcessor;
            }
        }

        /// <summary>
        /// Loads the message security schema.
        /// </summary>
        /// <param name="xmlFileName">Name of the XML file.</param>
        public void LoadMessageSecuritySchema(string xmlFileName)
        {
            _messageSecuritySchema = MessageSecuritySchema.GetFromFormatterXmlConfigFile(xmlFileName);
        }

        /// <summary>
        /// Adds the processor pool.
        /// </summary>
        /// <param name="name">The name.</param>
        public void AddProcessorPool(string name)
        {
            lock (_lockObj)
            {
                if (_poolList == null)
                {
                    _poolList = new Dictionary<string, PosErpProcessorPool>();
                }
                _lastAddedPool = new PosErpProcessorPool(name) { MessageSecuritySchema = _messageSecuritySchema };
                _poolList.Add(name, _lastAddedPool);
            }
        }

        /// <summary>
        /// Adds the processor pool.
        /// </summary>
        /// <param name="pool">The pool.</param>
        public void AddProcessorPool(PosErpProcessorPool pool)
        {
            lock (_lockObj)
            {
                if (_poolList == null)
                    _poolList = new Dictionary<string, PosErpProcessorPool>();
                _lastAddedPool = pool;
                _poolList.Add(pool.Name, _lastAddedPool);
            }
        }

        /// <summary>
        /// Removes the processor pool.
        /// </summary>
        /// <param name="name">The name.</param>
        public void RemoveProcessorPool(string name)
        {
            if (_poolList == null)
            {
                return;
            }
            if (!_poolList.ContainsKey(name)) return;
            lock (_lockObj)
            {
                if (_poolList.ContainsKey(name))
                {
                    _poolList.Remove(name);
                }
            }
        }

        #region Control de intentos ips

        /// <summary>
        /// Registrars the falla de acceso ip.
        /// </summary>
        /// <param name="request">The request.</param>
        public void RegistrarFalloDeAccesoIp(RequestParameters request)
        {
            if (_validadorIp != null)
                _validadorIp.RegistrarFalloDeAccesoIp(request);
        }

        /// <summary>
        /// Estas the bloqueada ip.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <returns></returns>
        public bool EstaBloqueadaIp(string ip)
        {
            if (_validadorIp != null)
                return _validadorIp.EstaBloqueadaIp(ip);
            else
                return false;
        }

        /// <summary>
        /// Inicialices the bloqueo ip.
        /// </summary>
        /// <param name="cantidadIntentos">The cantidad intentos.</param>
        /// <param name="segundosBloqueo">The segundos bloqueo.</param>
        /// <param name="segundosPeriodo">The segundos periodo.</param>
        public void IniciarBloqueoIp(int cantidadIntentos, int segundosBloqueo, int segundosPeriodo)
        {
            _validadorIp = new ValidadorIp(cantidadIntentos, segundosBloqueo, segundosPeriodo);
        }

        /// <summary>
        /// Finalices the bloqueo ip.
        /// </summary>
        public void FinalizarBloqueoIp()
        {
            _validadorIp = null;
        }

        /// <summary>
        /// Desbloquears the ip.
        /// </summary>
        /// <param name="ip">The ip.</param>
        public void DesbloquearIp(string ip)
        {
            if (_validadorIp != null)
                _validadorIp.DesbloquearIp(ip);
        }

        /// <summary>
        /// Obteners the ip bloqueadas.
        /// </summary>
        /// <returns></returns>
        public List<RequestParameters> ObtenerIpBloqueadas()
        {
            if (_validadorIp != null)
                return _validadorIp.ObtenerIpBloqueadas();
            else
                return null;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Protecteds the start.
        /// </summary>
        protected override void ProtectedStart()
        {
            //Carga el resumen de la actividad del sistema del último estado del procesamiento
            try
            {
                var parametroNvDeSistema = ParametroNvDeSistema.Get(ContadorActividadDelSistema.CampoEnParametrosSistemaParaGuardarElContador);
                if (parametroNvDeSistema != null)
                {
                    ContadorActividadDelSistema.GetInstance().Actividad = JsonConvert.DeserializeObject<Dictionary<int, ContabilizacionActividadDelSistema>>(ZlibUtils.ZlibCodecDecompress(Convert.FromBase64String(parametroNvDeSistema.Valor)));
                }
            }
            catch
            {
            }

            base.ProtectedStart();
        }

        /// <summary>
        /// Protecteds the stop.
        /// </summary>
        protected override void ProtectedStop()
        {
            //Guarda el resumen de la actividad del sistema para el próximo inicio del procesamiento
            try
            {
                var watchActividadDelSistema = ContadorActividadDelSistema.GetInstance();
                var resumenActividadDelSistema = watchActividadDelSistema.GetResumen();
                var dataComprimida = Convert.ToBase64String(ZlibUtils.ZlibCodecCompress(JsonConvert.SerializeObject(watchActividadDelSistema.Actividad)));
                var parametroNvDeSistema = ParametroNvDeSistema.Get(ContadorActividadDelSistema.CampoEnParametrosSistemaParaGuardarElContador);
                if (parametroNvDeSistema == null)
                {
                    parametroNvDeSistema = new ParametroNvDeSistema() { Nombre = ContadorActividadDelSistema.CampoEnParametrosSistemaParaGuardarElContador, Valor = dataComprimida };
                    parametroNvDeSistema.Insert();
                }
                else
                {
                    parametroNvDeSistema.Valor = dataComprimida;
                    parametroNvDeSistema.Update();
                }
            }
            catch
            {
            }

            base.ProtectedStop();
        }
        #endregion
    }
}
