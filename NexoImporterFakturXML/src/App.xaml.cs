/*
 * Opens the start window as a modal dialog when the application starts.
 */
using System.Linq;
using System.Windows;

namespace NexoImporterFakturXML
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The flag is true if any command-line argument lowercases to "dostosuj".
            StartWindow okno = new StartWindow(e.Args.Any(x => x.ToLower() == "dostosuj"));
            okno.ShowDialog();
        }
    }
}
