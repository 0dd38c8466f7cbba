/*
 * Runs a callback repeatedly at a fixed interval through Device.StartTimer until Stop is called.
 * Each Start captures the current cancellation source, so Stop ends every loop started before it,
 * while a later Start uses a fresh source.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace DalmeTro
{
    public class MyTimer
    {
        private readonly TimeSpan timespan;
        private readonly Action callback;

        private CancellationTokenSource cancellation;

        public MyTimer(TimeSpan timespan, Action callback)
        {
            this.timespan = timespan;
            this.callback = callback;
            this.cancellation = new CancellationTokenSource();
        }

        public void Start()
        {
            CancellationTokenSource cts = this.cancellation; // safe copy
            Device.StartTimer(this.timespan, () => {
                if (cts.IsCancellationRequested) return false;
                this.callback.Invoke();
                return true;
            });
        }

        public void Stop()
        {
            // Swaps in a new source atomically, then cancels the old one; each running loop sees
            // this on its next tick and returns false, which stops further repeats.
            Interlocked.Exchange(ref this.cancellation, new CancellationTokenSource()).Cancel();
        }
    }
}
