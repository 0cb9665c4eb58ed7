/*
 * Base for one-argument commands: PostCommand stores the argument, queues the concrete type for
 * CommandExecutor and posts the executor, and when that runs this type, Execute hands the oldest
 * stored argument to ExecuteImpl.
 */
using System.Collections.Generic;

using Autodesk.Revit.UI;

using Braberex.Utilities;

namespace Braberex.Commands
{
    public abstract class ExecutableCommand<T>: IExternalCommand
    {
        /// <summary>
        /// Called without a prior PostCommand, Dequeue throws InvalidOperationException on the
        /// empty queue.
        /// </summary>
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
            => ExecuteImpl(data, ref message, elements, parameters.Dequeue());

        public abstract Result ExecuteImpl(ExternalCommandData data, ref string message, ElementSet elements, T parameter);

        public void PostCommand(T parameter)
        {
            var id = RevitCommandId.LookupCommandId(CommandExecutor.Id);
            if (id != null)
            {
                parameters.Enqueue(parameter);
                CommandExecutor.PendingCommands.Enqueue(GetType());
                ApiCache.UIApplication.PostCommand(id);
                ApiCache.UIApplication.ProcessEvents();
            }
        }

        /// <summary>
        /// Static in a generic class, so there is one queue per T, shared by every subclass that
        /// uses the same T.
        /// </summary>
        private static Queue<T> parameters = new Queue<T>();
    }
}
