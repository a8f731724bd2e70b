// Stand-in for the maker's online services (suggestion and bug-report windows, start-up log,
// public-IP query, licence server). It talks to no server: the licence server always refuses, so
// the program runs in demo mode, and reports are not sent anywhere.
using System;
using System.Windows;
using System.Windows.Controls;

namespace ApiNexoDodatki
{
    /// <summary>
    /// Data of the add-on that the online services are told about.
    /// </summary>
    public class DaneDodatku
    {
        public string Symbol { get; set; }
    }

    /// <summary>
    /// The online services. Without a server nothing is sent and no licence is valid.
    /// </summary>
    public class Api
    {
        /// <summary>
        /// Throws, as the public address cannot be asked for; callers fall back to a local address.
        /// </summary>
        public string GetPublicIP()
        {
            throw new InvalidOperationException("Usługa sprawdzania adresu IP jest niedostępna.");
        }

        /// <summary>
        /// Start-up log: nothing is sent.
        /// </summary>
        public void WyslijLog(string symbol, string nip, string wersja, string ip, string hostName, string podmiot) { }

        /// <summary>
        /// Licence server: refuses every add-on, NIP and key.
        /// </summary>
        public bool CzyWaznaLicencja(string symbol, string nip, string klucz)
        {
            return false;
        }
    }

    /// <summary>
    /// Window with a text box for a report; sending tells that the service is not available.
    /// </summary>
    public class OknoZgloszenia : Window
    {
        public OknoZgloszenia(string tytul, string tresc)
        {
            Title = tytul;
            Width = 500;
            Height = 350;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            TextBox pole = new TextBox { Text = tresc, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) };
            Button wyslij = new Button { Content = "Wyślij", Padding = new Thickness(8, 2, 8, 2), Margin = new Thickness(5), HorizontalAlignment = HorizontalAlignment.Right };
            wyslij.Click += (s, e) =>
            {
                MessageBox.Show("Zgłoszenie nie zostało wysłane: usługa zgłoszeń jest niedostępna.", tytul, MessageBoxButton.OK, MessageBoxImage.Warning);
                Close();
            };

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(wyslij, Dock.Bottom);
            panel.Children.Add(wyslij);
            panel.Children.Add(pole);
            Content = panel;
        }
    }

    public class ZglosSugestieWindow : OknoZgloszenia
    {
        public ZglosSugestieWindow(string nip, DaneDodatku dane, string tresc) : base("Wyślij sugestię", tresc) { }
    }

    public class ZglosBladWindow : OknoZgloszenia
    {
        public ZglosBladWindow(string nip, DaneDodatku dane, string tresc) : base("Zgłoś błąd", tresc) { }
    }
}
