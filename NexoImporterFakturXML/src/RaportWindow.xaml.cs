using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// Logika interakcji dla klasy RaportWindow.xaml
    /// </summary>


    public partial class RaportWindow : Window
    {
        /// <summary>
        /// Shared static brushes are reused by every log entry, so one instance per colour serves
        /// all windows and all items.
        /// </summary>
        public static Brush KolorBledu = new SolidColorBrush(Color.FromArgb(255, 211, 5, 5));
        public static Brush KolorOstrzezenia = new SolidColorBrush(Color.FromArgb(255, 241, 147, 9));
        public static Brush KolorSukces = new SolidColorBrush(Color.FromArgb(255, 8, 139, 32));


        public List<WiadomoscLoga> Logi = new List<WiadomoscLoga>();

        public RaportWindow()
        {
            InitializeComponent();
            Logi = new List<WiadomoscLoga>();
        }

        /// <summary>
        /// Adds one entry both to the visible list and to the Logi collection; the two can drift
        /// apart because clearing the view leaves Logi untouched.
        /// </summary>
        public void DodajLog(WiadomoscLoga log)
        {
            // Above 3000 visible items the whole view is wiped, not trimmed, so the next entry
            // starts a fresh list while Logi keeps growing.
            if (listBoxLogi.Items.Count > 3000)
            {
                listBoxLogi.Items.Clear();
            }

            // Stwórz nowy ListBoxItem
            ListBoxItem newItem = new ListBoxItem
            {
                Content = DateTime.Now.ToString() + ": " + log.Wiadomosc,

            };

            // Kinds without a case here keep the default look; Bold changes only weight, never
            // colour.
            switch (log.RodzajInfo)
            {
                case ERodzajInfo.Blad: //Bład
                    newItem.Foreground = KolorBledu;
                    break;
                case ERodzajInfo.Ostrzezenie: //Ostrzeżenie
                    newItem.Foreground = KolorOstrzezenia;
                    break;
                case ERodzajInfo.Sukces: //Sukces
                    newItem.Foreground = KolorSukces;
                    break;
                case ERodzajInfo.Bold: //Wyróżnienie
                    newItem.FontWeight = FontWeights.Bold;
                    break;
            }

            // Dodaj element do listy
            listBoxLogi.Items.Add(newItem);
            Logi.Add(log);
        }
        /// <summary>
        /// After this Logi is null, so any later DodajLog call throws; the window must not be
        /// reused.
        /// </summary>
        public void Dispose()
        {
            listBoxLogi.Items.Clear();
            listBoxLogi.ItemsSource = null;
            Logi.Clear();
            Logi = null;
        }

        /// <summary>
        /// Czyści logi
        /// </summary>
        private void buttonWyczyscLogi_Click(object sender, RoutedEventArgs e)
        {
            // Wyczyść wszystkie elementy z listy System.Windows.Controls.ListBox
            listBoxLogi.Items.Clear();
        }

        /// <summary>
        /// Kopiuje zawartość okienka do schowka
        /// </summary>
        private void buttonKopiujLogi_Click(object sender, RoutedEventArgs e)
        {
            // Clipboard access can fail when another process holds it; the failure is swallowed
            // and nothing is copied.
            try
            {
                // Pobranie treści z listBox
                string[] listBoxTexts = listBoxLogi.Items.Cast<ListBoxItem>().Select(i => i.Content.ToString()).ToArray();

                // Skopiowanie treści do schowka
                Clipboard.SetText(string.Join(Environment.NewLine, listBoxTexts));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Okno nigdy się nie zamyka - jest tylko ukrywane
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the window instance and its log alive so it can be shown again with
            // Show.
            e.Cancel = true; // Cancel the closing event
            Hide(); // Hide the form
        }
    }
}
