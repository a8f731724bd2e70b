using System;
using System.Windows;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// The program's start: asks for the SQL server and database, the SQL login, the nexo operator,
    /// the NIP and the licence key, then opens MainWindow. Errors from starting Sfera or logging in
    /// are shown, then the program ends.
    /// </summary>
    public partial class StartWindow : Window
    {
        /// <param name="dostosuj">Customisation mode asked for on the command line; nothing in the
        /// program acts on it.</param>
        public StartWindow(bool dostosuj)
        {
            InitializeComponent();
        }

        /// <summary>
        /// A refused licence (the key is checked with the NIP) opens MainWindow in demo mode.
        /// </summary>
        private void buttonUruchom_Click(object sender, RoutedEventArgs e)
        {
            DanePolaczeniaZeStartu.Serwer = textBoxSerwer.Text;
            DanePolaczeniaZeStartu.Autentykacja = checkBoxAutentykacja.IsChecked == true;
            DanePolaczeniaZeStartu.BazaUser = textBoxBazaUser.Text;
            DanePolaczeniaZeStartu.BazaPassword = passwordBoxBaza.Password;
            DanePolaczeniaZeStartu.LoginNexo = textBoxOperator.Text;
            DanePolaczeniaZeStartu.HasloNexo = passwordBoxOperator.Password;
            UstawieniaGlobalne.KluczLicencji = textBoxKlucz.Text;

            try
            {
                bool demo = !UstawieniaGlobalne.CzyWaznaLicencja(textBoxNip.Text);
                MainWindow okno = new MainWindow(demo, textBoxNip.Text, textBoxBaza.Text, UstawieniaGlobalne.Wersja);
                okno.Show();
                Close();
            }
            catch (Exception ex)
            {
                // A MainWindow that failed half-way has already joined the shared auto-import
                // timer, so the program ends rather than trying again in the same process.
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
            }
        }
    }
}
