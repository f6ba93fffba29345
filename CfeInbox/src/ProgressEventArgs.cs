/*
 * Event data carrying a progress message and a numeric code, both set at construction.
 */
using System;

namespace CfeInbox
{
  internal class ProgressEventArgs : EventArgs
  {
    public string Message;
    public int Code;

    public ProgressEventArgs(string message, int code)
    {
      this.Message = message;
      this.Code = code;
    }
  }
}
