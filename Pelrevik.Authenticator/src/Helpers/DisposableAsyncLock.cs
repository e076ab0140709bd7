using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelrevik.Authenticator.Helpers
{
    public static class DisposableAsyncLock
    {
        static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Runs the action alone; when another holds the lock past the timeout, the action is skipped.
        /// </summary>
        public static async Task ExecuteActionWithLockAsync(Func<Task> action, int millisecondsTimeout)
        {
            if (!await _semaphore.WaitAsync(millisecondsTimeout))
            {
                return;
            }

            try
            {
                await action();
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }
}
