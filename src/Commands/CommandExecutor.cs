/*
 * Runs another command by proxy: callers enqueue its type in PendingCommands and post this class's
 * Id, and Execute dequeues the oldest type, instantiates it and passes Revit's arguments through.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class CommandExecutor : IExternalCommand
    {
        public static Queue<Type> PendingCommands { get; set; } = new Queue<Type>();
        public const string Id = "92cc84cd-963f-4d33-8cdc-e01321c0b528";

        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            if (PendingCommands.Count == 0)
            {
                return Result.Failed;
            }
            // The type must have a public parameterless constructor; a type that is not an
            // IExternalCommand fails with its queue entry already consumed.
            var command = Activator.CreateInstance(PendingCommands.Dequeue()) as IExternalCommand;
            if (command == null)
            {
                return Result.Failed;
            }
            return command.Execute(data, ref message, elements);
        }
    }
}
