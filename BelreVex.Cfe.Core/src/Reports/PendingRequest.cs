/*
 * Represents a request that is waiting for a reply. It holds an id, the outgoing bytes and a
 * timeout in milliseconds. One thread blocks in WaitForResponse until another thread calls
 * SetResponse; both use mSyncLock as the monitor.
 */
namespace Reports
{
  internal class PendingRequest
  {
    private readonly string mRequestId;
    private readonly byte[] mRequestBuffer;
    private readonly int mSyncTimeout;
    private byte[] mOperationResponse = null;
    private readonly object mSyncLock = new object();

    public PendingRequest(string requestId, byte[] buffer, int syncTimeout)
    {
      this.mRequestId = requestId;
      this.mRequestBuffer = buffer;
      this.mSyncTimeout = syncTimeout;
    }

    public string RequestId
    {
      get
      {
        return mRequestId;
      }
    }

    public byte[] RequestData
    {
      get
      {
        return mRequestBuffer;
      }
    }

    public byte[] ResponseData
    {
      get
      {
        return mOperationResponse;
      }
    }

    /// <summary>
    /// The check is made both before and inside the lock, so a response that was set before waiting
    /// began is not missed. The method waits at most one timeout period. A null buffer passed to
    /// SetResponse still counts as no response, so the result is false.
    /// </summary>
    public bool WaitForResponse()
    {
      if (ResponseData != null) return true;
      lock (mSyncLock)
      {
        if (ResponseData != null) return true;
        System.Threading.Monitor.Wait(mSyncLock, mSyncTimeout);
      }

      return (ResponseData != null);
    }

    public void SetResponse(byte[] buffer)
    {
      lock (mSyncLock)
      {
        mOperationResponse = buffer;
        // PulseAll wakes every thread waiting on this request, not just one.
        System.Threading.Monitor.PulseAll(mSyncLock);
      }
    }
  }
}
