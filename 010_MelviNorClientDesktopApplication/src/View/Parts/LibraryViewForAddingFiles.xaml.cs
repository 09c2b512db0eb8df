/*
 * Code-behind for a XAML-defined part; the constructor only loads the generated markup, and the
 * base type is declared elsewhere.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for LibraryViewForAddingFiles.xaml
    /// </summary>
    public partial class LibraryViewForAddingFiles
    {
        public LibraryViewForAddingFiles()
        {
            InitializeComponent();
        }
    }
}
