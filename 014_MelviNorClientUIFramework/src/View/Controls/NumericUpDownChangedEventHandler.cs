/*
 * Handler signature taking sender and NumericUpDownChangedRoutedEventArgs, returning nothing.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public delegate void NumericUpDownChangedRoutedEventHandler(
      object sender,
      NumericUpDownChangedRoutedEventArgs args);
}
