// Stand-in for Windows.UI.Core: the UI thread, one thread with a SynchronizationContext, so awaits in UI
// code resume on it. An exception that escapes UI work is printed and the thread goes on.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.UI.Core
{
    public sealed class CoreDispatcher : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        public CoreDispatcher()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in queue.GetConsumingEnumerable())
                {
                    try { work(); }
                    catch (Exception e) { Console.WriteLine($"unhandled: {e.GetBaseException().Message}"); }
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool HasThreadAccess => Thread.CurrentThread == thread;

        /// <summary>Queues the work on the UI thread; the task ends when it has run, with its exception if any.</summary>
        public Task<T> RunAsync<T>(Func<T> work)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            queue.Add(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        public Task RunAsync(Action work) => RunAsync(() => { work(); return true; });

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
    }
}
