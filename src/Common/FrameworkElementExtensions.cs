/*
 * Turns the element's next LayoutUpdated event into a task, so a caller can await the layout pass
 * that follows a change.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace SmartAccessKey.Common
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Completes at the element's next LayoutUpdated.
        /// </summary>
        public static Task WaitForLayoutUpdateAsync(this FrameworkElement element)
        {
            var layoutUpdated = new TaskCompletionSource<bool>();
            // Declared as null first so that the lambda can name itself and unsubscribe on the
            // first event, leaving later layout passes untouched.
            EventHandler<object> handler = null;
            handler = (sender, e) =>
            {
                element.LayoutUpdated -= handler;
                layoutUpdated.TrySetResult(true);
            };
            element.LayoutUpdated += handler;
            return layoutUpdated.Task;
        }
    }
}
