/*
 * Process-wide map from request id to PendingRequest. A caller registers a request, and a request
 * leaves the map in one of two ways: another party completes it by id, which hands over the reply
 * bytes, or the waiter removes it after its timeout. Every access locks the dictionary.
 */
using System.Collections.Generic;

namespace Reports
{
  internal class PendingRequestRegistry
  {
    private static volatile PendingRequestRegistry _Instance = null;
    private readonly SortedDictionary<string, PendingRequest> requestList = new SortedDictionary<string, PendingRequest>();

    private PendingRequestRegistry()
    {
    }

    /// <summary>
    /// Double-checked locking on a volatile field, so at most one instance is ever created.
    /// </summary>
    public static PendingRequestRegistry GetInstance()
    {
      if (_Instance == null)
      {
        lock (typeof(PendingRequestRegistry))
        {
          if (_Instance == null)
            _Instance = new PendingRequestRegistry();
        }
      }

      return _Instance;
    }

    public void Register(PendingRequest req)
    {
      lock (requestList)
      {
        // A duplicate id throws BugException rather than replacing the existing entry.
        if (requestList.ContainsKey(req.RequestId))
          throw new Trx.Exceptions.BugException();
        requestList.Add(req.RequestId, req);
      }
    }

    /// <summary>
    /// Returns false for an unknown id, for example one removed after a timeout. The entry is
    /// removed and its response set under the same lock, so a request cannot be completed twice.
    /// </summary>
    public bool CompleteRequest(string requestId, byte[] buffer)
    {
      lock (requestList)
      {
        if (!requestList.ContainsKey(requestId))
          return false;
        PendingRequest st = requestList[requestId];
        bool removed = requestList.Remove(requestId);
        st.SetResponse(buffer);
      }

      return true;
    }

    public void RemoveRequest(string requestId)
    {
      lock (requestList)
      {
        // An unknown id is a no-op.
        if (requestList.ContainsKey(requestId))
          requestList.Remove(requestId);
      }
    }
  }
}
