/*
 * Base for client wrappers that open channels from one ChannelFactory<T> held for the object's
 * lifetime. Subclasses create a channel per call with CreateChannel, then end it with Close on
 * success or Abort on failure. Dispose closes the factory itself, so channels are expected to be
 * finished first. Both cleanup methods swallow every exception, so cleanup failures never reach
 * the caller.
 */
using System;
using System.ServiceModel;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public abstract class WcfBaseServices<T> : IDisposable
    {
        /// <summary>
        /// Owned by this instance and closed in Dispose.
        /// </summary>
        private readonly ChannelFactory<T> _channelFactory;

        protected WcfBaseServices(ChannelFactory<T> channelFactory)
        {
            _channelFactory = channelFactory;
        }

        protected T CreateChannel()
        {
            return _channelFactory.CreateChannel();
        }

        protected void Close(T channel)
        {
            // The `as` cast gives null when the channel is not an IClientChannel, and then this
            // step is skipped.
            var comunicationObject = channel as IClientChannel;

            if (comunicationObject != null)
            {
                try
                {
                    comunicationObject.Close();
                }
                catch
                {
                    // ignored
                }
            }

            // This runs even if Close threw, because that failure was already swallowed.
            var disposableObject = channel as IDisposable;

            if (disposableObject != null)
            {
                try
                {
                    disposableObject.Dispose();
                }
                catch
                {
                    // ignored
                }
            }
        }

        protected void Abort(T channel)
        {
            var comunicationObject = channel as IClientChannel;

            if (comunicationObject != null)
            {
                try
                {
                    // Mono's channel aborts the factory all channels share; there the Close that follows ends it.
                    if (System.Type.GetType("Mono.Runtime") == null) comunicationObject.Abort();
                }
                catch
                {
                    // ignored
                }
            }
        }

        public void Dispose()
        {
            // After this the factory cannot create channels, so CreateChannel should not be called
            // again.
            _channelFactory.Close();
        }
    }
}
