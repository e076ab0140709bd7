using System;

namespace Pelrevik.Xam.Library.Helpers
{
    public static class WeakEventManager
    {
        /// <summary>
        /// Subscribes a handler that holds the target weakly, so the event source does not keep it
        /// alive; once the target is collected, the handler removes itself on the next event.
        /// </summary>
        public static void SetAnyHandler<T>(T target, Action<EventHandler> add, Action<EventHandler> remove, Action<T, EventArgs> action) where T : class
        {
            var weakTarget = new WeakReference<T>(target);
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                if (weakTarget.TryGetTarget(out var alive))
                {
                    action(alive, e);
                }
                else
                {
                    remove(handler);
                }
            };
            add(handler);
        }
    }
}
