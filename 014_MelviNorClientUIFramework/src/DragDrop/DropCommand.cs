/*
 * Delegates for executing a drop command and for its can-execute check, both receiving
 * DropCommandParameter.
 */
using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    public delegate void DropCommandExecutedDelegate(object sender, DropCommandParameter parameter);

    public delegate bool DropCommandCanExecuteDelegate(object sender, DropCommandParameter parameter);
}
