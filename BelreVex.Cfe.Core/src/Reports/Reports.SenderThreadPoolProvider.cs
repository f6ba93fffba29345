/*
 * Lazily creates one shared CustomThreadPool for the DGI sender, with its own logger. Its minimum
 * and maximum thread counts come from the MinThreadsDgiSender and MaxThreadsDgiSender settings.
 */
using Trx.Logging;

namespace Reports
{
    internal static class SenderThreadPoolProvider
    {
        private static BelreVex.Cfe.Common.CustomThreadPool.CustomThreadPool _senderThreadPool;

        public static BelreVex.Cfe.Common.CustomThreadPool.CustomThreadPool SenderThreadPool
        {
            get
            {
                if (_senderThreadPool == null)
                {
                    _senderThreadPool = new BelreVex.Cfe.Common.CustomThreadPool.CustomThreadPool(
                        "THREAD_POOL_ENVIADOR_DGI",
                        LogManager.GetLogger("Trx.BelreVex.Trabajo.CustomThreadPool"));
                    // The settings are read only when the pool is first created, so later changes
                    // to them are not applied to this instance.
                    _senderThreadPool.MinThreads =
                        BelreVex.Cfe.Common.UcfeInfo.Settings.MinThreadsDgiSender;
                    _senderThreadPool.MaxThreads =
                        BelreVex.Cfe.Common.UcfeInfo.Settings.MaxThreadsDgiSender;
                }

                return _senderThreadPool;
            }
        }
    }
}
