// Stand-in for Silverlight's UI-thread dispatcher: queued work runs once the input being handled has been handled.
using System.Collections.Generic;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher Main = new Dispatcher();
        internal static readonly Queue<Action> Queue = new Queue<Action>();

        public void BeginInvoke(Action a)
        {
            Queue.Enqueue(a);
        }
    }
}
