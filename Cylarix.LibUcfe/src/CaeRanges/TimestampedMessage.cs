/*
 * Pairs an ISO 8583 message with the local time it was wrapped, fixed at construction.
 */
using System;
using Trx.Messaging.Iso8583;

namespace CaeRanges {
  internal class TimestampedMessage {
    public TimestampedMessage(Iso8583Message mensaje) {
      Message = mensaje;
      CreatedAt = DateTime.Now;
    }

    public Iso8583Message Message { get; }
    public DateTime CreatedAt { get; }
  }
}
