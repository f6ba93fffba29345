/*
 * Runs queued delegates on a growable set of worker threads that all poll one shared queue.
 * QueueWork enqueues an entry, then wakes the first worker not flagged busy, starts a new worker
 * if none is free and the count is below MaxThreads, or else logs a throttled warning. Each worker
 * drains the queue, sleeps a second and repeats, and an interrupt cuts that sleep short. A
 * watchdog thread started by the constructor trims idle workers toward MinThreads once per second.
 * Shutdown stops the watchdog first, then joins every worker and discards entries not yet taken.
 */
using System;
using System.Collections.Generic;
using Trx.Logging;
using System.Threading;
using System.Linq;

namespace BelreVex.Cfe.Common.CustomThreadPool
{
    public class CustomThreadPool
    {
        /// <summary>
        /// Shared with every worker by reference; locking this same object on both sides keeps
        /// Enqueue and Dequeue from running at once.
        /// </summary>
        private Queue<STQueueEntry> m_queue;
        private List<SimpleThread> m_threads;
        Thread m_watchDogThread;
        private ILogger m_logger;
        private int m_MinThreads = 1;
        private int m_MaxThreads = 24;
        private int m_IdleTimeThreshold = 10; //in seconds
        private const int c_TIMEIGNORE = 60; //in seconds
        private string m_nombre;
        /// <summary>
        /// Defaults to DateTime.MinValue, so the first full-pool warning is logged at once; later
        /// ones wait more than c_TIMEIGNORE seconds.
        /// </summary>
        DateTime m_UltimaAlerta;

        private bool m_ContinueWatchdog = true;

        internal class STQueueEntry
        {
            public Object parameter;
            public WorkDelegate work;
        }

        public CustomThreadPool(string nombre = null, ILogger logger = null)
        {
            m_watchDogThread = new Thread(new ThreadStart(WatchDog));
            m_watchDogThread.Start();
            m_queue = new Queue<STQueueEntry>();
            m_threads = new List<SimpleThread>();
            m_logger = logger;
            m_nombre = nombre;
        }

        /// <summary>
        /// Only a floor for trimming: the pool starts with no workers and never creates any to
        /// reach this number.
        /// </summary>
        public int MinThreads
        {
            get { return m_MinThreads; }
            set { m_MinThreads = value; }
        }

        public int MaxThreads
        {
            get { return m_MaxThreads; }
            set { m_MaxThreads = value; }
        }

        /// <summary>
        /// Seconds since a worker's last job started, or since it was created, before the watchdog
        /// may stop it.
        /// </summary>
        public int IdleTimeThreshold
        {
            get { return m_IdleTimeThreshold; }
            set { m_IdleTimeThreshold = value; }
        }

        public int QueueLength
        {
            get { return m_queue.Count(); }
        }

        ~CustomThreadPool()
        {
            m_ContinueWatchdog = false;
            if (m_watchDogThread != null)
            {

                if (m_watchDogThread.ThreadState == ThreadState.WaitSleepJoin)
                    m_watchDogThread.Interrupt();
                m_watchDogThread.Join();

            }

            foreach (SimpleThread th in m_threads)
            {
                th.StopMyself();
            }

            m_threads.Clear();
            m_queue.Clear();

        }

        public void QueueWork(object WorkObject, WorkDelegate Delegate)
        {
            STQueueEntry qentry = new STQueueEntry();
            qentry.parameter = WorkObject;
            qentry.work = Delegate;

            lock (m_queue)
            {
                m_queue.Enqueue(qentry);
            }

            bool AnyAvailable = false;

            lock (m_threads)
            {
                foreach (SimpleThread sthread in m_threads)
                {
                    // thStopped reads the worker's busy flag, so this picks a worker that is
                    // sleeping or between jobs; WakeMeUp sets the flag, so later calls skip that
                    // worker until it next goes to sleep.
                    if (!sthread.thStopped)
                    {
                        sthread.WakeMeUp();
                        AnyAvailable = true;
                        break;
                    }
                }
            }

            if (!AnyAvailable)
            {
                // Example: with MaxThreads 24 and 24 busy workers, no thread is added and the
                // entry waits in the queue for a worker to drain it.
                if (m_threads.Count < m_MaxThreads)
                {
                    //existing threads are busy, create new
                    SimpleThread simpleth = new SimpleThread(ref m_queue);
                    lock (m_threads)
                    {
                        m_threads.Add(simpleth);
                    }
                }
                else
                {
                    if (m_logger != null && (DateTime.Now.Subtract(m_UltimaAlerta).TotalSeconds > c_TIMEIGNORE))
                    {
                        m_logger.Warn("No hay threads disponibles, se encolò un elemento - Nombre Pool: " + m_nombre);
                        m_UltimaAlerta = DateTime.Now;
                    }
                }
            }

        }

        public void Shutdown()
        {
            // The watchdog is joined before the workers are stopped, so it cannot remove or stop a
            // worker while this loop does; entries still queued are dropped by the final Clear.
            m_ContinueWatchdog = false;
            if (m_watchDogThread != null)
            {
                if (m_watchDogThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    m_watchDogThread.Interrupt();
                m_watchDogThread.Join();

            }
            m_watchDogThread = null;

            foreach (SimpleThread th in m_threads)
            {
                th.StopMyself();
            }

            m_threads.Clear();
            m_queue.Clear();

        }

        private void WatchDog()
        {


            while (m_ContinueWatchdog)
            {
                try
                {

                    if (m_threads.Count > m_MinThreads)
                    {
                        foreach (SimpleThread th in m_threads)
                        {
                            DateTime today = DateTime.Now;

                            // Example: with threshold 10, a worker whose last job started 11
                            // seconds ago is stopped only once that job has returned and the
                            // worker is waiting again.
                            if (today.Subtract(th.thLastWorked).TotalSeconds > m_IdleTimeThreshold && !th.thStopped)
                            {
                                lock (m_threads)
                                {
                                    bool result = m_threads.Remove(th);
                                }
                                th.StopMyself();
                                // Leaving right after Remove avoids enumerating the modified list,
                                // so at most one worker stops per pass; five idle workers with
                                // MinThreads 1 take at least four passes.
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }

                // Shutdown interrupts this sleep; the exception is caught and the loop condition
                // is rechecked, ending the thread.
                try
                {
                    Thread.Sleep(1000);
                }
                catch
                {
                }
            }

        }

    }

    /// <summary>
    /// Owns one thread that polls the shared queue; the pool tracks it through its busy flag and
    /// last-job time.
    /// </summary>
    class SimpleThread
    {

        Queue<CustomThreadPool.STQueueEntry> m_Queue;
        Thread m_Thread = null;
        private bool m_ContinueThread = true;
        /// <summary>
        /// True while the thread runs jobs or after WakeMeUp; cleared just before each one-second
        /// sleep.
        /// </summary>
        private bool m_GoToWork = false;
        private DateTime m_LastWorked = DateTime.Now;

        public SimpleThread(ref Queue<CustomThreadPool.STQueueEntry> Queue)
        {
            m_Queue = Queue;
            m_Thread = new Thread(new ThreadStart(ThreadWork));
            m_Thread.Start();
        }

        public bool thStopped
        {
            get { return m_GoToWork; }
        }

        public DateTime thLastWorked
        {
            get { return m_LastWorked; }
        }

        ~SimpleThread()
        {
            if (m_Thread != null)
            {
                m_GoToWork = false;
                m_ContinueThread = false;
                if (m_Thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    m_Thread.Interrupt();
                m_Thread.Join();
            }
        }

        public void WakeMeUp()
        {
            if (m_Thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                m_Thread.Interrupt();

            this.m_GoToWork = true;
        }

        /// <summary>
        /// Can be called once only: it sets m_Thread to null, and the finalizer then skips its own
        /// join.
        /// </summary>
        public void StopMyself()
        {
            this.m_ContinueThread = false;
            if (m_Thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                m_Thread.Interrupt();

            // Blocks the caller until the current job finishes, which makes Shutdown wait on
            // long jobs.
            m_Thread.Join();
            m_Thread = null;
        }

        private void ThreadWork()
        {
            while (m_ContinueThread)
            {
                try
                {
                    // A job's exception is swallowed by the outer catch, which also abandons this
                    // drain until after the next sleep.
                    while (m_Queue.Count > 0)
                    {
                        CustomThreadPool.STQueueEntry thEntry = null;
                        lock (m_Queue)
                        {
                            thEntry = m_Queue.Dequeue();
                        }
                        if (thEntry != null)
                        {
                            // Stamped when a job starts, not when it ends, so the watchdog's idle
                            // age includes the job's run time.
                            this.m_LastWorked = DateTime.Now;
                            this.m_GoToWork = true;
                            thEntry.work(thEntry.parameter);

                        }
                    }
                }
                catch
                {
                }

                try
                {
                    m_GoToWork = false;
                    // WakeMeUp and StopMyself interrupt this sleep; the caught exception sends the
                    // loop straight back to check m_ContinueThread and the queue.
                    Thread.Sleep(1000);
                }
                catch
                {
                }
            }
        }
    }
}
