/*
 * Holds StatusMonitor.QueueItem entries in a linked list, optionally bounded by a semaphore that
 * counts free slots, where each entry can expire after its own timeout. Producers first wait on
 * the semaphore, then lock the list and pulse its monitor. Consumers lock the list and call
 * NextEntry, which drops expired entries from the head, releasing their slots, and waits on that
 * same monitor until an item arrives or the wait time runs out. The list object serves both as the
 * data and as the lock shared by all these methods.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using BelreVex.Cfe.Common.Cache;
namespace Reports {
internal class BoundedExpiringQueue
{
    private sealed class QueueEntry
    {
        /// <summary>
        /// expiresAt is fixed at construction, so a timeout of 500 ms enqueued at time T expires
        /// once the clock passes T+500 ms.
        /// </summary>
        readonly StatusMonitor.QueueItem item; readonly int timeoutMs; readonly DateTime enqueuedAt; readonly DateTime expiresAt; public QueueEntry(StatusMonitor.QueueItem queueItem, int timeout)
        {
            item = queueItem; timeoutMs = timeout; enqueuedAt = DateTime.UtcNow; expiresAt = enqueuedAt.AddMilliseconds(timeout);
        }

        public int TimeoutMs
        {
            get { return timeoutMs; }
        }

        public DateTime EnqueuedAt
        {
            get { return enqueuedAt; }
        }

        public StatusMonitor.QueueItem Item
        {
            get { return item; }
        }

        public bool IsExpired
        {
            // A timeout of -1 means the entry never expires.
            get { return timeoutMs != -1 && expiresAt < DateTime.UtcNow; }
        }
    }
    /// <summary>
    /// The semaphore stays null when no positive capacity is given, and every Enqueue then succeeds
    /// without blocking.
    /// </summary>
    readonly int capacity; readonly Semaphore semaphore; readonly LinkedList<QueueEntry> entries = new LinkedList<QueueEntry>(); public BoundedExpiringQueue()
    {
        capacity = -1;
    }

    public BoundedExpiringQueue(int maxItems)
    {
        // Zero is rejected, while a negative value leaves the queue unbounded with no semaphore.
        if (maxItems == 0)
            throw new ArgumentOutOfRangeException();
        capacity = maxItems;
        if (capacity > 0)
            semaphore = new Semaphore(capacity, capacity);
    }

    public int Capacity
    {
        get { return capacity; }
    }

    public void Enqueue(StatusMonitor.QueueItem item, int timeoutMs)
    {
        // Waits for a free slot before taking the lock, so a blocked producer does not hold the
        // lock that consumers need in order to free slots.
        if (semaphore != null)
            semaphore.WaitOne();
        lock (entries)
        {
            LinkedListNode<QueueEntry> node = entries.AddLast(new QueueEntry(item, timeoutMs));
            // Wakes any consumer waiting inside NextEntry.
            Monitor.PulseAll(entries);
        }
    }

    public void Enqueue(String key, StatusMonitor.QueueItem item, int timeoutMs)
    {
        Enqueue(item, timeoutMs);
    }

    public void EnqueueFirst(StatusMonitor.QueueItem item, int timeoutMs)
    {
        if (semaphore != null)
        {
            bool acquired = semaphore.WaitOne();
        }
        lock (entries)
        {
            // Places the entry at the head, so the next Take or Peek returns it ahead of older
            // entries, unless it has already expired.
            entries.AddFirst(new QueueEntry(item, timeoutMs));
            Monitor.PulseAll(entries);
        }
    }

    /// <summary>
    /// Callers must hold the lock on entries, because Monitor.Wait requires it. A waitMs of 0
    /// returns null at once on an empty list, and -1 waits without limit.
    /// </summary>
    QueueEntry NextEntry(int waitMs, bool remove)
    {
        DateTime start = DateTime.UtcNow;
        while (true)
        {
            if (entries.Count == 0)
            {
                if (waitMs == 0)
                    return null;
            }
            else
            {
                QueueEntry first = entries.First.Value;
                // Each expired head is removed and its slot released, then the loop checks the new
                // head.
                if (first.IsExpired)
                {
                    entries.RemoveFirst();
                    if (semaphore != null)
                        semaphore.Release();
                    continue;
                }
                else
                {
                    if (remove)
                    {
                        entries.RemoveFirst();
                        if (semaphore != null)
                            semaphore.Release();
                    }
                    return first;
                }
            }
            try
            {
                if (waitMs == -1)
                {
                    Monitor.Wait(entries);
                }
                else
                {
                    // The deadline is measured from the first call, so with waitMs 1000 and 300 ms
                    // already spent, the next wait lasts at most 700 ms.
                    TimeSpan elapsed = DateTime.UtcNow - start;
                    if (elapsed.TotalMilliseconds > waitMs)
                        return null;
                    if (!Monitor.Wait(entries, waitMs - (int) elapsed.TotalMilliseconds))
                        return null;
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }

    StatusMonitor.QueueItem NextItem(int waitMs, bool remove)
    {
        QueueEntry entry = NextEntry(waitMs, remove);
        return entry == null ? null : entry.Item;
    }

    public StatusMonitor.QueueItem Take(object owner, int waitMs)
    {
        LinkedList<QueueEntry> list = entries;
        lock(list) return NextItem(waitMs, true);
    }

    public StatusMonitor.QueueItem Take(object owner, int waitMs, out int ageMs, out int timeoutMs)
    {
        ageMs = 0;
        timeoutMs = 0;
        LinkedList<QueueEntry> list = entries;
        lock(list)
        {
            QueueEntry entry = NextEntry(waitMs, true);
            if (entry == null)
                return null;
            // ageMs is the time since the entry was enqueued.
            ageMs = (int) (DateTime.UtcNow - entry.EnqueuedAt).TotalMilliseconds;
            timeoutMs = entry.TimeoutMs;
            return entry.Item;
        }
    }

    public StatusMonitor.QueueItem Peek(object owner, int waitMs)
    {
        LinkedList<QueueEntry> list = entries;
        lock(list)
            return NextItem(waitMs, false);
    }

    public bool Contains(String rut, ComponenteEstadoSituacionEmpresa componente)
    {
        lock (entries)
        {
            // Linear scan of every entry, including expired ones not yet dropped.
            for (LinkedListNode<QueueEntry> node = entries.First; node != null; node = node.Next)
            {
                if (node.Value.Item.Empresa.Rut == rut && node.Value.Item.Componente == componente)
                    return true;
            }
            return false;
        }
    }
}
}
