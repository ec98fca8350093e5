/*
 * Base class for a single-consumer message queue. Send enqueues under a lock, and one background
 * thread started by Start takes messages in order and hands each to Dispatch. Dispatch routes by
 * runtime type to the Send* method a subclass overrides. A message is removed only after its send
 * reports success; failures are retried every second, so a message that keeps failing holds back
 * everything behind it. Stop waits a bounded time for the backlog to drain, then asks the worker
 * to quit.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using log4net;

namespace Common.StatisticsMessaging
{
    public abstract class StatisticsMessagingQueue : IStatisticsMessagingQueue
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared by Send, the worker and Stop, and also the monitor object for every Wait and
        /// PulseAll.
        /// </summary>
        private readonly Queue<IStatisticsMessage> messages = new Queue<IStatisticsMessage>();
        /// <summary>
        /// Written and read only under the messages lock.
        /// </summary>
        private bool shouldQuit;

        public virtual string Name => "BaseQueue";

        public string Source { get; set; }

        public string Url { get; set; }

        public virtual void Start()
        {
            new Thread(() =>
            {
                log.Info(Name + " messaging queue is started.");
                IStatisticsMessage message = null;
                while (true)
                {
                    lock (messages)
                    {
                        // While the queue is empty, the worker exits if quit was requested and
                        // otherwise waits for a pulse from Send or Stop.
                        while (messages.Count == 0)
                        {
                            if (shouldQuit)
                            {
                                log.Info(Name + " messaging queue has stopped.");
                                return;
                            }

                            Monitor.Wait(messages);
                        }

                        // Peek rather than Dequeue keeps the message queued while it is sent
                        // outside the lock, so Send is never blocked by network I/O and Stop still
                        // sees a non-empty queue.
                        message = messages.Peek();
                    }

                    // Retries the same message once a second until it succeeds; a quit request is
                    // honoured between attempts and leaves the message in the queue.
                    while (!Dispatch(message))
                    {
                        Thread.Sleep(1000);
                        lock (messages)
                        {
                            if (shouldQuit)
                            {
                                log.Info(Name + " messaging queue has stopped.");
                                return;
                            }
                        }
                    }

                    lock (messages)
                    {
                        messages.Dequeue();
                        // Pulses when the backlog becomes empty, so a Stop waiting on the monitor
                        // can return early.
                        if (messages.Count == 0)
                            Monitor.PulseAll(messages);
                    }
                }
            })
            {IsBackground = true}.Start();
        }

        /// <summary>
        /// Waits once, for up to timeout ms and only if messages are pending, then sets the quit
        /// flag and wakes the worker; it does not join the thread.
        /// </summary>
        public virtual void Stop(int timeout)
        {
            log.Info(Name + " messaging queue awaiting for completion");
            lock (messages)
            {
                if (messages.Count > 0)
                {
                    Monitor.Wait(messages, timeout);
                }
            }

            log.Info(Name + " messaging queue is stopping");
            lock (messages)
            {
                shouldQuit = true;
                Monitor.PulseAll(messages);
            }
        }

        public virtual void Send(IStatisticsMessage message)
        {
            lock (messages)
            {
                messages.Enqueue(message);
                if (messages.Count == 1)
                {
                    // wake up any blocked dispatch thread
                    Monitor.PulseAll(messages);
                }
            }
        }

        /// <summary>
        /// Returns true for messages of any other type, and the worker then drops them.
        /// </summary>
        public bool Dispatch(IStatisticsMessage message)
        {
            switch (message)
            {
                case ActionMessage m:
                    return SendAction(m);
                case InstallAppMessage m:
                    return SendInstallApp(m);
                case ExceptionMessage m:
                    return SendException(m);
                case FileMessage m:
                    return SendFile(m);
                case SysInfoMessage m:
                    return SendSysInfo(m);
                case ActivityMessage m:
                    return SendActivity(m);
            }

            return true;
        }

        /// <summary>
        /// Default for message kinds a subclass does not handle; the exception is thrown on the
        /// worker thread.
        /// </summary>
        public virtual bool SendAction(ActionMessage message)
        {
            throw new System.NotSupportedException();
        }

        public virtual bool SendInstallApp(InstallAppMessage message)
        {
            throw new System.NotSupportedException();
        }

        public virtual bool SendException(ExceptionMessage message)
        {
            throw new System.NotSupportedException();
        }

        public virtual bool SendActivity(ActivityMessage message)
        {
            throw new System.NotSupportedException();
        }

        public virtual bool SendSysInfo(SysInfoMessage message)
        {
            throw new System.NotSupportedException();
        }

        public virtual bool SendFile(FileMessage message)
        {
            throw new System.NotSupportedException();
        }
    }
}
