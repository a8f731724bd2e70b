/*
 * Main window of a desktop importer that reads invoice and order files in many XML, CSV and
 * spreadsheet layouts and creates matching documents in the ERP through NexoHelperCore. The
 * constructor opens the ERP session, fills the branch and warehouse lists and restores saved
 * settings, and ContentRendered then ends the startup phase marked by LadowanieUI. WczytajPliki
 * turns the chosen files, or a whole folder, into plikiWczytane with one DgvRow per document. It
 * runs once on a preview worker and again inside the import worker, which passes each PreDokument
 * or EDocument to the ERP and records each row's status. A once-a-second timer can run the same
 * import on a folder; imported files may then be deleted and the report written to a log. Settings
 * go from the controls to NexoHelper.Ustawienia just before each import, and to the saved settings
 * on every change.
 */
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using NexoHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Xml.Serialization;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays true until the first render finishes. While it is true, the handlers that would
        /// save settings or ask questions do nothing, so filling the controls at startup does not
        /// overwrite the saved values.
        /// </summary>
        static bool LadowanieUI = true;
        /// <summary>
        /// Counts the documents started in the current import, so after the increment it is
        /// one-based. The progress handler and the completion handler show it against
        /// plikiWczytane.Count, and each run resets it to 0.
        /// </summary>
        int wczytywanyDokumentIdx = 0;
        /// <summary>
        /// Starts as the NIP given at launch. It is sent with the usage log, compared with the
        /// company's own NIP at startup, and used for the licence check before each import.
        /// </summary>
        private string nip = "demo";
        /// <summary>
        /// Two workers take part. The wczytywanie worker only reads files for the preview grid, and
        /// the import worker reads them again and writes to the ERP. The browse button refuses to
        /// start while either one is busy.
        /// </summary>
        private BackgroundWorker importWorker = new BackgroundWorker();
        private BackgroundWorker wczytywanieWorker = new BackgroundWorker();
        /// <summary>
        /// Holds the message of an exception that escapes the whole import loop. The import button
        /// resets it to empty before each run, and importCompleted shows it only after a manual
        /// import.
        /// </summary>
        private string bladWorkera = "";
        /// <summary>
        /// Replaced by a new list on every WczytajPliki call, which runs on a worker thread. The
        /// grid is bound to it again after each worker finishes.
        /// </summary>
        public List<DgvRow> plikiWczytane { get; set; }
        public RaportWindow raportWindow;
        private bool zatrzymano = false;
        /// <summary>
        /// Set again from the licence check before each import and reset to false when an import
        /// completes. Both the document limit in the loop and the item limit inside NexoHelperCore
        /// read it.
        /// </summary>
        private bool demo = false;
        public bool bladSubiekta = false;

        /// <summary>
        /// Ticks once a second. The countdown to the next automatic import is counted in these
        /// ticks, not by setting the interval to the full period.
        /// </summary>
        static System.Timers.Timer timerAutoOperacji = new System.Timers.Timer(1000);
        /// <summary>
        /// Seconds counted since the timer was last armed. It is reset to 0 when the timer is armed
        /// and each time it fires.
        /// </summary>
        static int timerAutoOperacji_Sekund = 0;
        /// <summary>
        /// The interval in seconds between automatic imports. The text-box handler keeps it at no
        /// less than 5.
        /// </summary>
        static int autoOperUstawionoSekund = 60;
        /// <summary>
        /// Copied from its checkbox only when the timer is armed, so a change to the checkbox takes
        /// effect the next time the timer is armed, which happens after each timer import.
        /// </summary>
        static bool autoOperUsuwajPliki = false;
        /// <summary>
        /// Kept after the dialog closes because WczytajPliki reads its FileNames again inside the
        /// import worker. In Reczny mode the dialog must have been shown at least once before an
        /// import.
        /// </summary>
        private Microsoft.Win32.OpenFileDialog openFiles;
        static int ileWyswietlonoRazyMsgBoxZTimera = 0;

        /// <summary>
        /// The folder read in Timer mode, also the parent of the logi folder. It is copied from the
        /// text box only when the timer is armed.
        /// </summary>
        static string autoOperFolder = "";
        /// <summary>
        /// Full paths of files whose document was imported without an exception in the current run.
        /// A file with several documents is added once for each one imported.
        /// </summary>
        List<string> PlikiDoUsuniecia = new List<string>();

        /// <summary>
        /// Chooses where WczytajPliki takes its file list from: the files picked in the dialog
        /// (Reczny) or every file in autoOperFolder (Timer).
        /// </summary>
        static ETrybImportu TrybImport = ETrybImportu.Reczny;
        /// <summary>
        /// The text shown in the first label by the import progress handler. It is written on
        /// worker threads and read on the UI thread.
        /// </summary>
        static string WczytywanyPlik = "";
        /// <summary>
        /// When true, reporting a bug is refused until the program is updated.
        /// </summary>
        bool czyJestNowszaWersja = false;

        /// <summary>
        /// Maps field keys to spreadsheet header names. PrzetlumaczNaglowkiDT renames a column to
        /// the key whose value equals its normalised header.
        /// </summary>
        Dictionary<string, string> slownikPolExcel = new Dictionary<string, string>();

        /// <summary>
        /// Order matters here. The Sfera session must be started and the operator logged in before
        /// branches and warehouses can be read. Branches must be loaded before warehouses, because
        /// the warehouse list depends on the selected branch. UI_Wczytaj runs after both lists are
        /// filled, so the saved branch and warehouse can be found in them.
        /// </summary>
        public MainWindow(bool demo, string nip, string podmiot = "", string wersja = "")
        {
            InitializeComponent();

            labelWersja.Text = "Wersja: " + UstawieniaGlobalne.Wersja;

            this.nip = nip;
            this.demo = demo;

            // Each of these combo boxes shows Nazwa and gives Typ as SelectedValue.
            // PobierzUstawieniaImportu casts SelectedValue to the matching enumeration, so the
            // lists must expose Typ values of those enumerations.
            typDokCombo.DisplayMemberPath = "Nazwa";
            typDokCombo.SelectedValuePath = "Typ";
            typDokCombo.ItemsSource = TypDokumentu.Lista();

            rozpoznajTwCombo.DisplayMemberPath = "Nazwa";
            rozpoznajTwCombo.SelectedValuePath = "Typ";
            rozpoznajTwCombo.ItemsSource = RozpoznajTowarWg.Lista();

            comboRodzajAsor.DisplayMemberPath = "Nazwa";
            comboRodzajAsor.SelectedValuePath = "Typ";
            comboRodzajAsor.ItemsSource = RodzajAsor.Lista();

            rozpoznajKhCombo.DisplayMemberPath = "Nazwa";
            rozpoznajKhCombo.SelectedValuePath = "Typ";
            rozpoznajKhCombo.ItemsSource = RozpoznajKontrahentaWg.Lista();

            comboBoxStatusDokSp.DisplayMemberPath = "Nazwa";
            // The status combo boxes have no SelectedValuePath. The selected StatusDokumentu
            // object itself is read, and the saved settings keep it by Nazwa.
            comboBoxStatusDokSp.ItemsSource = StatusDokumentu.ListaSp(true);

            comboBoxStatusDokZak.DisplayMemberPath = "Nazwa";
            comboBoxStatusDokZak.ItemsSource = StatusDokumentu.ListaZak(true);

            comboBoxStatusDokZk.DisplayMemberPath = "Nazwa";
            comboBoxStatusDokZk.ItemsSource = StatusDokumentu.ListaZk(true);

            #region Importujący worker
            // The handlers are attached once here, and the same worker objects are reused by every
            // run. RunWorkerAsync on a busy worker is prevented by the IsBusy checks in the button
            // handlers.
            importWorker.DoWork += new DoWorkEventHandler(importujWorker);
            importWorker.RunWorkerCompleted += new
                RunWorkerCompletedEventHandler(importCompleted);
            importWorker.ProgressChanged += new
                ProgressChangedEventHandler(importWorker_ProgressChanged);
            // ustawienia dla backgroudworkera umożliwiającego raportowanie postępu prac i umożliwiającego anulowanie pracy
            importWorker.WorkerReportsProgress = true;
            // CancelAsync requires WorkerSupportsCancellation; without it the stop button would
            // throw instead of asking the worker to stop.
            importWorker.WorkerSupportsCancellation = true;
            #endregion


            #region Wczytujący worker
            wczytywanieWorker.DoWork += new DoWorkEventHandler(WczytywanieWorker_DoWork);
            wczytywanieWorker.RunWorkerCompleted += new
                RunWorkerCompletedEventHandler(WczytywanieWorker_RunWorkerCompleted);
            wczytywanieWorker.ProgressChanged += new
                ProgressChangedEventHandler(WczytywanieWorker_ProgressChanged);
            // ustawienia dla backgroudworkera umożliwiającego raportowanie postępu prac i umożliwiającego anulowanie pracy
            wczytywanieWorker.WorkerReportsProgress = true;
            wczytywanieWorker.WorkerSupportsCancellation = true;
            #endregion

            // Elapsed is raised on a thread-pool thread, so the handler sends all of its UI work
            // through the Dispatcher.
            timerAutoOperacji.Elapsed += timerAutoOperacji_Elapsed;

            // uruchamia moduł Subiekta
            try
            {
                // Each startup step wraps its error in a new exception with a readable prefix. Any
                // failure here means the window is never created.
                NexoHelperCore.UruchomSfere(DanePolaczeniaZeStartu.Serwer, podmiot, DanePolaczeniaZeStartu.Autentykacja, DanePolaczeniaZeStartu.BazaUser, DanePolaczeniaZeStartu.BazaPassword);
            }
            catch (Exception ex) { throw new Exception("Błąd podczas uruchamiania Sfery Subiekta nexo PRO:\n\n" + ex.Message); }

            // Login needs the session opened just above. A failure here also stops the
            // constructor, so the window is never shown without a logged-in operator.
            try
            {
                NexoHelperCore.ZalogujOperatoraSfery(DanePolaczeniaZeStartu.LoginNexo, DanePolaczeniaZeStartu.HasloNexo);
            }
            catch (Exception ex) { throw new Exception("Błąd podczas logowania operatora nexo:\n\n" + ex.Message); }

            try
            {
                // This method and the next one show their own message box and swallow their
                // errors. The wrappers around them only catch what escapes before those inner
                // catch blocks.
                wczytajOddzialyDoCombo();
            }
            catch (Exception ex) { throw new Exception("Błąd podczas wczytywania oddziałów:\n" + ex.Message); }

            try
            {
                wczytajMagazynyDoCombo();
            }
            catch (Exception ex) { throw new Exception("Błąd podczas wczytywania magazynów:\n" + ex.Message); }

            // The company name and version passed at launch are appended to the window title.
            Title += " (" + podmiot + ", " + wersja + ")";

            // Restoring selections fires SelectionChanged, but UI_Zapisz ignores it because
            // LadowanieUI is still true.
            UI_Wczytaj();

            // The column dictionary is loaded once per window, so header mapping for spreadsheets
            // uses the names as they were at startup.
            slownikPolExcel = new SlownikNazwKolumn().Pobierz();

            // WyslijLog contains no await, so its network calls run synchronously here, before the
            // constructor returns. Its own catch blocks keep any failure away from the
            // constructor.
            WyslijLog();
        }

        /// <summary>
        /// Runs once, after the window is first shown. It either warns about demo limits or ends
        /// the process when the NIP does not match the selected company. Only after that are
        /// setting changes saved.
        /// </summary>
        private void kreatorWindow_ContentRendered(object sender, EventArgs e)
        {
            if (demo)
            {
                MessageBox.Show("Program działa w wersji testowej.\n" +
                                    "\n" +
                                    "To znaczy, że można importować do 5 dokumentów i do 3 pozycji na dokument.\n" +
                                    "\n" +
                                    "Jeśli chcesz skorzystać z pełnej funkcjonalności musisz zakupić licencję.", "Wersja demo", MessageBoxButton.OK, MessageBoxImage.Warning);
                kupLabel.Visibility = Visibility.Visible;
            }
            else
            {
                kupLabel.Visibility = Visibility.Collapsed;
                // The NIP check is skipped in demo mode, so a demo start works with any company
                // database.
                if (!czyNipPoprawny(nip))
                {
                    MessageBox.Show("Podany NIP nie odpowiada numerowi NIP wybranego podmiotu w Subiekcie nexo. Sprawdź poprawność numeru NIP. \n\n" +
                                    "Aby skorzystaj z wersji demonstracyjnej wpisz \"demo\" w pola NIP i Klucz.",
                                    "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                    // Exits the whole process rather than closing the window, so Closing does not
                    // run and settings are not saved.
                    Environment.Exit(0);
                }
            }

            // From here on, handlers that save settings or show confirmations react to control
            // changes.
            LadowanieUI = false;
        }

        /// <summary>
        /// Both lookups are best effort. If the public IP cannot be fetched, the first IPv4 address
        /// of the local host is used, and if that is missing the text "nie pobrano" stays. Any
        /// error while sending is ignored so startup is never blocked.
        /// </summary>
        private async void WyslijLog()
        { 
            string ip = "nie pobrano";

            try
            {
                // The public address service is tried first. Any exception moves on to the local
                // addresses below.
                ip = UstawieniaGlobalne.ApiZenrilor.GetPublicIP();
            }
            catch
            {
                var ipAddress = Dns.GetHostEntry(Dns.GetHostName())
                        .AddressList
                        .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                        .FirstOrDefault();

                if (ipAddress != null)
                    ip = ipAddress.ToString();
            }

            try
            {
                var hostName = Dns.GetHostEntry(Dns.GetHostName());
                // The database name of the open session serves as the company label in the log.
                string podmiot = NexoHelperCore.sfera.PodajPolaczenie().Database;
                try
                {
                    // The formatted NIP of the company open in the ERP. A failure to read it is
                    // ignored and the bare database name is sent.
                    var mojNIP = NexoHelperCore.sfera.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>().ZnajdzMojaFirme().Dane.NIPSformatowany;
                    // The company's own NIP is appended to the database name only when it differs
                    // from the NIP given at start.
                    if(mojNIP != nip)
                    {
                        podmiot += "(" + mojNIP + ")";
                    }
                }
                catch { }

                // Sent once per window. Together with the add-on symbol and version it carries the
                // NIP, address, host name and company label built above.
                UstawieniaGlobalne.ApiZenrilor.WyslijLog(UstawieniaGlobalne.Pobierz_DaneDodatku().Symbol, nip, UstawieniaGlobalne.Wersja, ip, hostName.HostName, podmiot);
            }
            catch { }

        }

        /// <summary>
        /// Po zamknięciu okna wyłącza Subiekta i zamyka całą aplikację
        /// </summary>
        private void kreatorWindow_Closing(object sender, CancelEventArgs e)
        {
            // Settings are saved before the session ends. UI_Zapisz still checks LadowanieUI, so
            // closing before the first render saves nothing.
            UI_Zapisz();
            NexoHelperCore.ZakonczSfere();
            // Shutdown ends the application even when other windows, such as the report window,
            // are still open.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Wczytuje oddziały z bazy danych do comboBoxa
        /// </summary>
        private void wczytajOddzialyDoCombo()
        {
            try
            {
                // Head offices are added before branches, so with the default selection of index 0
                // a head office is chosen when one exists.
                var oddziały = NexoHelperCore.sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IOddzialy>();

                // Only symbols are stored as items. wczytajMagazynyDoCombo looks the unit up again
                // by that symbol when it loads warehouses.
                foreach (var centrala in NexoHelperCore.sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.ICentrale>().Dane.Wszystkie())
                    comboBoxOddzial.Items.Add(centrala.Symbol);

                foreach (var oddzial in oddziały.Dane.Wszystkie())
                    comboBoxOddzial.Items.Add(oddzial.Symbol);

                // The first entry is selected so that wczytajMagazynyDoCombo, which reads
                // SelectedItem, always has a branch to look up when the list is not empty.
                if (comboBoxOddzial.Items.Count > 0)
                    comboBoxOddzial.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // The error is shown and swallowed, so the constructor's wrapper around this call
                // never sees it and startup goes on with an empty list.
                MessageBox.Show("Błąd podczas ładowania Oddziałów:\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Wczytuje magazyny z bazy danych do comboBoxa
        /// </summary>
        private void wczytajMagazynyDoCombo()
        {
            try
            {
                var centrale = NexoHelperCore.sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.ICentrale>();
                var oddzialy = NexoHelperCore.sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IOddzialy>();

                // With no selected branch, ToString on the null SelectedItem throws, and the catch
                // below turns that into a message box.
                string oddzialWCombo = comboBoxOddzial.SelectedItem.ToString();

                // The list is cleared first so that switching branches never keeps warehouses from
                // the previous one.
                magazynyCombo.Items.Clear();

                // The selected symbol is looked up among head offices first and then among
                // branches, ignoring case. Both lists are shown in one combo box.
                InsERT.Moria.ModelDanych.JednostkaOrganizacyjna jo = centrale.Dane.Wszystkie().Where(o => o.Symbol.ToLower() == oddzialWCombo.ToLower()).FirstOrDefault();
                if (jo != null)
                {
                    foreach (var magazyn in jo.Magazyny)
                    {
                        magazynyCombo.Items.Add(magazyn.Symbol);
                    }
                    if (magazynyCombo.Items.Count > 0)
                        magazynyCombo.SelectedIndex = 0;
                }
                else
                {
                    // When the symbol is in neither list, jo is null and the loop below throws,
                    // which ends in the same message box as any other loading error.
                    jo = oddzialy.Dane.Wszystkie().Where(o => o.Symbol.ToLower() == oddzialWCombo.ToLower()).FirstOrDefault();
                    foreach (var magazyn in jo.Magazyny)
                    {
                        magazynyCombo.Items.Add(magazyn.Symbol);
                    }
                    // The first warehouse is selected by default. UI_Wczytaj restores the saved
                    // one afterwards when it is found.
                    if (magazynyCombo.Items.Count > 0)
                        magazynyCombo.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd podczas ładowania Magazynów:\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Obsługa kliknięcia w przycisk z napisem "Przeglądaj..."
        /// </summary>
        private void przegladajButton_Click(object sender, RoutedEventArgs e)
        {
            // A new selection is ignored while the previous files are still being read or imported.
            if (!wczytywanieWorker.IsBusy && !importWorker.IsBusy)
            {
                openFiles = new Microsoft.Win32.OpenFileDialog();
                // FilterIndex is one-based, so the first, combined filter is shown first.
                openFiles.Filter = "Wszystkie dostępne |*.xml;*.xls;*.csv;*.*; | Pliki XML (*.xml)|*.xml | Skoroszyt Excel 97-2003 (*.xls)|*.xls | Pliki CSV (*.csv)|*.csv";
                openFiles.FilterIndex = 1;
                openFiles.RestoreDirectory = true;
                // With several files chosen, all of them are read in one run, and each becomes one
                // or more rows in the grid.
                openFiles.Multiselect = true;

                var result = openFiles.ShowDialog();

                if (result == true)
                {
                    // The previous list is cleared at once, so the grid does not show stale rows
                    // while the new files are read.
                    if (plikiWczytane != null)
                        plikiWczytane.Clear();

                    // Only the folder of the first chosen file is shown. All chosen files are read
                    // from openFiles.FileNames.
                    sciezkaTextBox.Text = System.IO.Path.GetDirectoryName(openFiles.FileNames[0]);

                    // Controls are disabled before the reading worker starts and enabled again in
                    // its completion handler.
                    StanUI(false);
                    wczytywanieWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Also called from the timer with a null sender. A null sender switches the import into
        /// Timer mode, which reads the whole folder, shows no message boxes and turns the timer off
        /// until the import finishes.
        /// </summary>
        private void importButton_Click(object sender, RoutedEventArgs e)
        {
            if (!importWorker.IsBusy)
            {
                try
                {
                    // The previous report window is disposed and a new one is created, so each
                    // run's report starts empty.
                    if(raportWindow != null)
                        raportWindow.Dispose();

                    raportWindow = new RaportWindow();
                    raportWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    raportWindow.Owner = this;

                    // The list is replaced for each run, so PlikiDoUsuniecia holds only files from
                    // this import.
                    PlikiDoUsuniecia?.Clear();

                    PlikiDoUsuniecia = new List<string>();

                    if (sender == null)
                        TrybImport = ETrybImportu.Timer;
                    else
                        TrybImport = ETrybImportu.Reczny;

                    if (TrybImport == ETrybImportu.Timer)
                        timerAutoOperacji.Enabled = false;

                    // In Timer mode the import starts even when nothing has been loaded yet,
                    // because the files are listed from the folder inside the worker.
                    if (plikiWczytane != null && plikiWczytane.Count > 0 || TrybImport == ETrybImportu.Timer)
                    {
                        opisPracLabel1.Text = "Rozpoczęto wczytywanie...";

                        // Settings are copied from the controls into NexoHelper.Ustawienia on the
                        // UI thread, before the worker starts. The worker reads only that copy.
                        PobierzUstawieniaImportu();

                        // The settings are also saved each time an import starts, whatever changed
                        // since the last save.
                        UI_Zapisz();

                        // The licence is checked again before every import. Demo mode is set by
                        // the result, not by the startup flag.
                        if (UstawieniaGlobalne.CzyWaznaLicencja(nip))
                        {
                            demo = false;
                            kupLabel.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            demo = true;
                            kupLabel.Visibility = Visibility.Visible;
                            // The demo warning is shown only for a manual import, so a timer run
                            // cannot be blocked by a dialog.
                            if(sender != null)
                                MessageBox.Show("Nie ma poprawnego klucza licencji lub licencja wygasła.\n\n" +
                                            "To znaczy, że można importować do 3 plików i do 3 pozycji towarowych z każego. \n" +
                                            "Jeśli chcesz skorzystać z pełnej funkcjonalności musisz zakupić licencję.", "Wersja demo", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        // Controls stay disabled until importCompleted, whether the run ends
                        // normally, with an error or after a stop request.
                        StanUI(false);

                        // Cleared so that an error from an earlier run is not shown again after
                        // this one.
                        bladWorkera = "";

                        // The worker is handed to NexoHelperCore so that the import code can
                        // report its own progress through the same worker.
                        NexoHelperCore.Worker = importWorker;

                        // Prosi BackgroundWorkera o rozpoczęcie pracy
                        importWorker.RunWorkerAsync();
                    }
                }
                catch (Exception ex)
                {
                    // A failure before the worker starts enables the controls again. In Timer mode
                    // it shows nothing and the timer stays off, because only importCompleted arms
                    // it again.
                    StanUI(true);
                    if (sender != null)
                        MessageBox.Show(ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // The document type index is saved even when the import did not start.
                try
                {
                    // This runs even when the import was skipped because nothing was loaded.
                    NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexTypDok = typDokCombo.SelectedIndex;
                    NexoImporterFakturXML.Properties.Settings.Default.Save();
                }
                catch { }
            }
        }

        /// <summary>
        /// Dodawanie faktur
        /// </summary>
        private void importujWorker(object sender, DoWorkEventArgs e)
        {
            try
            {

                // Files are read again inside the worker, so a timer run sees the folder as it is
                // now and a manual run gets fresh objects.
                WczytajPliki();
                // Both bars are set to 100 after reading, to show that file checking has finished
                // before import progress starts.
                importWorker.ReportProgress(100, new ReportProgresDoubleInfo("Wczytano pliki", "", 100, 100));

                // Reset for each run, because the counter is the first number in the "X z N"
                // labels.
                wczytywanyDokumentIdx = 0;
                // Cancellation is checked both in the loop condition and after each document, so a
                // stop request always lets the current document finish first.
                for (int i = 0; i < plikiWczytane.Count && !importWorker.CancellationPending; i++)
                {
                    wczytywanyDokumentIdx++;
                    // In demo mode only the first five documents (indexes 0 to 4) are imported.
                    // From the sixth on, rows are only marked "Demo". Per-document item limits are
                    // applied inside ImportujFakture and ImportujDokument through the demo flag.
                    if (demo && i > 4)
                    {
                        plikiWczytane[i].Status = "Demo";
                    }
                    else
                    {
                        importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga("Rozpoczęto import z pliku: " + plikiWczytane[i].NazwaPliku, ERodzajInfo.Rozpoczecie));

                        // WczytajPliki already gave unrecognised files this status. They are
                        // logged as errors and not tried again.
                        if (plikiWczytane[i].Status == "Nieobsługiwany")
                        {
                            importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga("Plik: " + plikiWczytane[i].NazwaPliku + " nie jest obsługiwany", ERodzajInfo.Blad));
                        }
                        else
                        {
                            WczytywanyPlik = "Import " + plikiWczytane[i].NumerDokumentu + " z pliku: " + plikiWczytane[i].NazwaPliku;
                            importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga(i + 1, plikiWczytane.Count, "Import " + plikiWczytane[i].NumerDokumentu + " z pliku: " + plikiWczytane[i].NazwaPliku));

                            try
                            {
                                // For a recognised row exactly one of PreDokument and EDocument is
                                // set, as WczytajPliki fills them. A row with neither adds nothing
                                // here.
                                if (plikiWczytane[i].PreDokument != null)
                                {
                                    // The default type fills a missing type. It replaces a type
                                    // given in the file only when "Wymuszaj typ dokumentu" is
                                    // checked.
                                    if (plikiWczytane[i].PreDokument.TypDokumentu == null || NexoHelper.Ustawienia.NadpisujTypDokumentu)
                                        plikiWczytane[i].PreDokument.TypDokumentu = NexoHelper.Ustawienia.DomyslnyTypDokumentu;

                                    // Units are renamed through the conversion dictionary before
                                    // the import, so that Subiekt matching sees its own unit
                                    // names.
                                    if (!NexoHelper.Ustawienia.IgnorujJm)
                                        ZmapujJednostkiMiary(plikiWczytane[i].PreDokument);

                                    // ImportujFakture returns the number the ERP gave the
                                    // document. It appears only in the success message next to the
                                    // number from the file.
                                    string numerFakturyWSubiekcie = NexoHelperCore.ImportujFakture(plikiWczytane[i].PreDokument, demo);
                                    // A file is queued for deletion only after its document was
                                    // imported without an exception. A failed document keeps its
                                    // file in the folder, even when another one from it was
                                    // imported (UsunPliki checks every row).
                                    PlikiDoUsuniecia.Add(plikiWczytane[i].FullSciezka);

                                    importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga("Dodano dokument " + numerFakturyWSubiekcie + " (" + plikiWczytane[i].PreDokument.PodajNumer + ")", ERodzajInfo.Sukces));
                                    plikiWczytane[i].Status = "Zapisano";
                                }
                                else if (plikiWczytane[i].EDocument != null)
                                {
                                    // EDocument uses its own type enumeration, so the default type
                                    // is converted before it is assigned.
                                    if (plikiWczytane[i].EDocument.Type == null || NexoHelper.Ustawienia.NadpisujTypDokumentu)
                                        plikiWczytane[i].EDocument.Type = KonwertujTypPreDokumentNaEDocument(NexoHelper.Ustawienia.DomyslnyTypDokumentu);

                                    if (!NexoHelper.Ustawienia.IgnorujJm)
                                        ZmapujJednostkiMiary(plikiWczytane[i].EDocument);

                                    // The EDocument path goes through ImportujDokument, which
                                    // fills the document with PrzygotujDokument. Demo limits apply
                                    // there in the same way.
                                    string numerFakturyWSubiekcie = NexoHelperCore.ImportujDokument(plikiWczytane[i].EDocument, demo);
                                    PlikiDoUsuniecia.Add(plikiWczytane[i].FullSciezka);

                                    importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga("Dodano dokument " + numerFakturyWSubiekcie + " (" + NexoHelperCore.PodajNumerEDocument(plikiWczytane[i].EDocument) + ")", ERodzajInfo.Sukces));
                                    plikiWczytane[i].Status = "Zapisano";
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception from one document is logged and marks only that row
                                // as "Błąd". The loop then goes on with the next document.
                                importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga("Błąd podczas dodawania dokumentu (" + plikiWczytane[i].NumerDokumentu + ") do Subiekta: " + ex.Message, ERodzajInfo.Blad));
                                plikiWczytane[i].Status = "Błąd";
                            }
                        }
                    }

                    if (importWorker.CancellationPending)
                    {
                        importWorker.ReportProgress(Funkcje.LiczProcent(i, plikiWczytane.Count), new WiadomoscLoga("Zatrzymano przez użytkownika", ERodzajInfo.Informacja));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions outside the per-document catch end up here, such as a failure to
                // list the timer folder. Rows processed so far keep their status.
                bladWorkera = ex.Message;
            }
        }

        /// <summary>
        /// Two kinds of messages arrive here. ReportProgresDoubleInfo comes from file reading and
        /// uses values outside 0 to 100 to mean "leave this bar unchanged". WiadomoscLoga comes
        /// from the import and updates the labels and the report window.
        /// </summary>
        private void importWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, because BackgroundWorker raises ProgressChanged through the
            // context it was started from. This makes it safe to touch controls here.
            if (e.UserState is ReportProgresDoubleInfo)
            {
                ReportProgresDoubleInfo infos = e.UserState as ReportProgresDoubleInfo;

                if (infos.Percentage1 >= 0 && infos.Percentage1 <= 100)
                    progressBar1.Value = infos.Percentage1;
                if (infos.Percentage2 >= 0 && infos.Percentage2 <= 100)
                    progressBar2.Value = infos.Percentage2;

                if (infos.Desc1 != null)
                    opisPracLabel1.Text = infos.Desc1;
                if (infos.Desc2 != null)
                    opisPracLabel2.Text = infos.Desc2;
            }
            else
            {
                // ustawia wartość ProgressBara aktualną wartością z SendReport;
                if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
                    progressBar1.Value = e.ProgressPercentage;

                // The first label is always set to the current file, whatever message arrived.
                opisPracLabel1.Text = WczytywanyPlik;
                if (e.UserState != null)
                {
                    var info = e.UserState as WiadomoscLoga;
                    if (info != null)
                    {
                        if (!string.IsNullOrEmpty(info.OpisPrac))
                        {
                            opisPracLabel2.Text = info.OpisPrac + " (" + info.WykonanaOperacja.ToString() + "/" + info.SumaOperacji.ToString() + ")";
                            // The second label and bar show the position within the current
                            // document, for example the item counter sent by PrzygotujDokument.
                            progressBarDwa.Value = Funkcje.LiczProcent(info.WykonanaOperacja, info.SumaOperacji);
                        }
                        // Only messages with text go to the report. Messages that carry only
                        // progress update the second bar.
                        if (!string.IsNullOrEmpty(info.Wiadomosc))
                            raportWindow.DodajLog(info);
                    }
                }
            }
            // The overall bar is refreshed after every message. With 3 of 8 documents started, the
            // label reads "Wczytywanie 3 z 8".
            labelTotal.Text = "Wczytywanie " + wczytywanyDokumentIdx.ToString() + " z " + plikiWczytane.Count.ToString();
            progressBarTotal.Value = Funkcje.LiczProcent(wczytywanyDokumentIdx, plikiWczytane.Count);
        }

        /// <summary>
        /// ktory zostanie uruchomiony po zakończeniu pracy backgroundworkera
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void importCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // ItemsSource is first set to null so that the grid reads the same list object
                // again, because only the rows' Status values have changed.
                dataGridView1.ItemsSource = null;
                dataGridView1.ItemsSource = plikiWczytane;

                // ustawia wszystkie elementy interfejsu na aktywne
                StanUI(true);
                opisPracLabel1.Text = "Zakończono";
                opisPracLabel2.Text = "";
                // wczytywanyDokumentIdx counts documents started, including those marked "Demo",
                // so it equals the number of rows unless the run was stopped early.
                labelTotal.Text = "Wczytano " + wczytywanyDokumentIdx.ToString() + " z " + plikiWczytane.Count.ToString();
                progressBar1.Value = 100;

                // Demo is reset after every run. The next import decides it again from the licence
                // check.
                demo = false;
                // In manual mode the report window is shown and any error from the whole run
                // appears in a message box. Timer mode shows nothing and writes the report to a
                // file instead.
                if (TrybImport == ETrybImportu.Reczny)
                {
                    raportWindow.Show();
                    if (bladWorkera != "")
                    {
                        MessageBox.Show(bladWorkera, "Błąd podczas importu", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                }
                else if (TrybImport == ETrybImportu.Timer)
                {
                    // The order matters, because UsunPliki adds its results to the report that
                    // ZapiszLogi then writes.
                    UsunPliki();
                    ZapiszLogi();
                    // Passing a null sender means that when the folder or interval is missing, the
                    // timer stays off without showing a message box.
                    checkBoxAutoOperacje_Checked(null, null);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The conversion dictionary is reloaded for every document, so edits made in the
        /// conversion form take effect on the next document. When the dictionary is empty, nothing
        /// is changed. Any error leaves the units as they were read.
        /// </summary>
        private void ZmapujJednostkiMiary(PreDokument preDok)
        {
            try
            {
                // Wczytaj fills the static Pozycje that ZaktualizujJm reads, so it must run before
                // the loop.
                SlownikKonwersjiJednostekMiar.Wczytaj();

                if (SlownikKonwersjiJednostekMiar.Pozycje.Count > 0)
                {
                    for (int i = 0; i < preDok.Produkty.Count; i++)
                    {
                        // Both the line unit and the unit on the item's goods record are
                        // converted, so that both match the names in Subiekt.
                        if (Funkcje.IsNotEmpty(preDok.Produkty[i].JM))
                            preDok.Produkty[i].JM = ZaktualizujJm(preDok.Produkty[i].JM);

                        // Towar must not be null for any product. A null would throw, and the
                        // outer catch would then stop mapping the remaining products while keeping
                        // those already changed.
                        if (Funkcje.IsNotEmpty(preDok.Produkty[i].Towar.JM))
                            preDok.Produkty[i].Towar.JM = ZaktualizujJm(preDok.Produkty[i].Towar.JM);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The EDocument counterpart of the overload above. It converts each item's UnitOfMeasure
        /// through the same dictionary, reloaded on each call.
        /// </summary>
        private void ZmapujJednostkiMiary(EDocument eDok)
        {
            try
            {
                SlownikKonwersjiJednostekMiar.Wczytaj();

                if (SlownikKonwersjiJednostekMiar.Pozycje.Count > 0)
                {
                    for (int i = 0; i < eDok.Items.Count; i++)
                    {
                        if (Funkcje.IsNotEmpty(eDok.Items[i].UnitOfMeasure))
                            eDok.Items[i].UnitOfMeasure = ZaktualizujJm(eDok.Items[i].UnitOfMeasure);

                        if (Funkcje.IsNotEmpty(eDok.Items[i].UnitOfMeasure))
                            eDok.Items[i].UnitOfMeasure = ZaktualizujJm(eDok.Items[i].UnitOfMeasure);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Matching ignores case. Only the unit from the file is trimmed. For example, " SZT"
        /// matches an entry "szt" and returns its JmNexo value. A unit with no entry is returned
        /// unchanged.
        /// </summary>
        private string ZaktualizujJm(string jmPlik)
        {
            // With several entries for the same file unit, the first one in the dictionary wins.
            var pozJM = SlownikKonwersjiJednostekMiar.Pozycje.Where(x => x.JmPlik.ToLower() == jmPlik.ToLower().Trim()).FirstOrDefault();
            if(pozJM != null)
            {
                return pozJM.JmNexo;
            }
            else return jmPlik;
        }

        /// <summary>
        /// Główny wątek przetwarzający wczytywanie faktur
        /// </summary>
        private void WczytywanieWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and only reads files into plikiWczytane. Nothing is written
            // to the ERP here.
            WczytajPliki();
        }

        /// <summary>
        /// Every file produces one row per document found in it. The PreDokument formats are tried
        /// first, then the EDocument formats. A file that matches neither gives a single row with
        /// status "Nieobsługiwany", which the import later skips with an error message.
        /// </summary>
        private void WczytajPliki()
        {
            // A new list is assigned rather than the old one cleared, so the grid keeps showing
            // the old list until it is bound again on completion.
            plikiWczytane = new List<DgvRow>();
            List<string> pliki = new List<string>();

            // In Reczny mode openFiles must already have been shown. In Timer mode every file in
            // the folder is tried, whatever its extension, and subfolders are not read.
            if (TrybImport == ETrybImportu.Reczny)
                pliki = openFiles.FileNames.ToList();
            else
                pliki = Directory.GetFiles(autoOperFolder).ToList();

            for (int i = 0; i < pliki.Count; i++)
            {
                WczytywanyPlik = Path.GetFileName(pliki[i]);
                // i + 1 is passed so that the first file counts as 1 of N.
                ReportProgres(WczytywanyPlik, i + 1, pliki.Count);
                try
                {
                    // PobierzXML throws when no schema fits, and that exception is what moves the
                    // file on to PobierzXML2.
                    var wcztaneDokumenty = PobierzXML(pliki[i]);

                    for (int w = 0; w < wcztaneDokumenty.Count; w++)
                    {
                        // Every document from a file keeps the file's full path, so UsunPliki can
                        // tell whether all documents of that file were saved.
                        plikiWczytane.Add(new DgvRow()
                        {
                            NazwaPliku = Path.GetFileName(pliki[i]),
                            PreDokument = wcztaneDokumenty[w],
                            EDocument = null,
                            NumerDokumentu = Funkcje.PobierzNumerDokumentu(wcztaneDokumenty[w].NumerPelny, wcztaneDokumenty[w].NumerZewnetrzny),
                            Status = "Wczytano",
                            FullSciezka = pliki[i]
                        });
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // Reached only after every PreDokument format failed. A failure here as
                        // well gives the unsupported row below.
                        var wcztaneDokumenty = PobierzXML2(pliki[i]);

                        for (int w = 0; w < wcztaneDokumenty.Count; w++)
                        {
                            plikiWczytane.Add(new DgvRow()
                            {
                                NazwaPliku = Path.GetFileName(pliki[i]),
                                EDocument = wcztaneDokumenty[w],
                                PreDokument = null,
                                NumerDokumentu = Funkcje.PobierzNumerDokumentu(wcztaneDokumenty[w].NumberFull, wcztaneDokumenty[w].NumberExternal),
                                Status = "Wczytano",
                                FullSciezka = pliki[i]
                            });
                        }
                    }
                    catch (Exception)
                    {
                        // This row has neither PreDokument nor EDocument and no document number.
                        // The import loop recognises it by its status.
                        plikiWczytane.Add(new DgvRow()
                        {
                            NazwaPliku = Path.GetFileName(pliki[i]),
                            Status = "Nieobsługiwany",
                            FullSciezka = pliki[i]
                        });
                    }
                }
            }
        }

        private void WczytajPlikiFolder(string folder)
        {
            plikiWczytane = new List<DgvRow>();

            var pliki = Directory.GetFiles(folder);
            for (int i = 0; i < pliki.Length; i++)
            {
                WczytywanyPlik = pliki[i];
            }
        }

        private void WczytywanieWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Handles the bars in the same way as the first branch of the import handler.
            // WiadomoscLoga messages are not expected from this worker and are ignored.
            if (e.UserState is ReportProgresDoubleInfo)
            {
                ReportProgresDoubleInfo infos = e.UserState as ReportProgresDoubleInfo;

                if (infos.Percentage1 >= 0 && infos.Percentage1 <= 100)
                    progressBar1.Value = infos.Percentage1;
                if (infos.Percentage2 >= 0 && infos.Percentage2 <= 100)
                    progressBar2.Value = infos.Percentage2;

                if (infos.Desc1 != null)
                    opisPracLabel1.Text = infos.Desc1;
                if (infos.Desc2 != null)
                    opisPracLabel2.Text = infos.Desc2;
            }
        }

        private void WczytywanieWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            StanUI(true);
            // The count is of grid rows, that is documents, including the single rows for
            // unrecognised files.
            labelTotal.Text = "Wczytano " + plikiWczytane.Count.ToString() + " dokumentów";
            opisPracLabel1.Text = "";
            opisPracLabel2.Text = "";

            dataGridView1.ItemsSource = null;
            dataGridView1.ItemsSource = plikiWczytane;
        }

        /// <summary>
        /// Sends to whichever worker is running, so the same reading code reports through the
        /// preview worker or through the import worker. The shown name is taken from
        /// WczytywanyPlik, which WczytajPliki sets just before the call.
        /// </summary>
        private void ReportProgres(string plik, int index, int total)
        {
            if (wczytywanieWorker.IsBusy)
                wczytywanieWorker.ReportProgress(0, new ReportProgresDoubleInfo("Sprawdzanie plików (" + WczytywanyPlik + ")", index, total));
            if (importWorker.IsBusy)
                importWorker.ReportProgress(0, new ReportProgresDoubleInfo("Sprawdzanie plików (" + WczytywanyPlik + ")", index, total));
        }

        private void ReportProgresChecking(int index, int total)
        {
            // -1 leaves the first bar unchanged, so only the second bar moves while formats are
            // checked one by one.
            if (wczytywanieWorker.IsBusy)
                wczytywanieWorker.ReportProgress(0, new ReportProgresDoubleInfo(null, null, -1, Funkcje.LiczProcent(index, total)));
            if (importWorker.IsBusy)
                importWorker.ReportProgress(0, new ReportProgresDoubleInfo(null, null, -1, Funkcje.LiczProcent(index, total)));
        }

        /// <summary>
        /// Tries each known format in turn, and the first one that deserializes without an
        /// exception wins. This makes the order significant: a loose schema placed earlier can take
        /// files meant for a later, stricter one.
        /// </summary>
        private List<PreDokument> PobierzXML(string sciezka)
        {
            // sprawdzeniaDoKonca is only the denominator for the checking progress bar; it does
            // not limit the number of attempts. For example, the 5th attempt shows 5 of 50, which
            // is 10%.
            int sprawdzeniaDoKonca = 50;
            int ktoreSprawdzenie = 1;

            List<PreDokument> rzeczyWczytane = new List<PreDokument>();
            // Each block below runs only while no earlier format has worked. The first success
            // sets this flag, and every later block is then skipped.
            bool udalosiePobrac = false;

            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    // Each attempt opens a new stream, because a failed Deserialize leaves the
                    // previous stream partly read.
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        // XmlSerializer throws when the root element or its namespace does not
                        // match the type, and that is how a file in another format is rejected
                        // here.
                        var PobraneXML = (PreDokument)(new XmlSerializer(typeof(PreDokument)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        // The converter turns the format's own object into a PreDokument. If the
                        // converter throws, the format also counts as not matching, and the next
                        // one is tried.
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.PreDokumentStr.PreDokument)
                                                                                    new XmlSerializer(typeof(XMLs.PreDokumentStr.PreDokument)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        // The first attempt for this schema uses a raw FileStream, so the XML
                        // reader picks the encoding from the declaration and the byte-order mark.
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.ComarchXL)
                                                                                    new XmlSerializer(typeof(XMLs.ComarchXL)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #region UTF-8
            // The ComarchXL schema is tried again through StreamReader: first UTF-8 with
            // byte-order-mark detection, then the system ANSI code page. This lets files whose
            // encoding is not declared correctly still be read.
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    // The third argument turns on byte-order-mark detection, so a mark in the file
                    // takes priority over the encoding given here.
                    using (StreamReader fs = new StreamReader(sciezka, Encoding.UTF8, true))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.ComarchXL)
                                                                                    new XmlSerializer(typeof(XMLs.ComarchXL)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (StreamReader fs = new StreamReader(sciezka, Encoding.Default, true))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.ComarchXL)
                                                                                    new XmlSerializer(typeof(XMLs.ComarchXL)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.ComarchOptima)
                                                                                    new XmlSerializer(typeof(XMLs.ComarchOptima)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        // The same layout is tried with a namespace and then without one, because
                        // XmlSerializer matches the root element's namespace exactly.
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.ComarchOptimaBezNameSpace.ComarchOptimaBezNameSpace)
                                                                                    new XmlSerializer(typeof(XMLs.ComarchOptimaBezNameSpace.ComarchOptimaBezNameSpace)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.InterCars)
                                                                                    new XmlSerializer(typeof(XMLs.InterCars)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.GreenMail24)
                                                                                    new XmlSerializer(typeof(XMLs.GreenMail24)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Latex.Invoice)
                                                                                    new XmlSerializer(typeof(XMLs.Latex.Invoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Wapro.Wapro)
                                                                                    new XmlSerializer(typeof(XMLs.Wapro.Wapro)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Firmatec.Firmatec)
                                                                                    new XmlSerializer(typeof(XMLs.Firmatec.Firmatec)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Sage.SageSymfonia)
                                                                                    new XmlSerializer(typeof(XMLs.Sage.SageSymfonia)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Document)
                                                                                    new XmlSerializer(typeof(XMLs.Document)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Kamsoft.Kamsoft)
                                                                                    new XmlSerializer(typeof(XMLs.Kamsoft.Kamsoft)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Softwork.Softwork)
                                                                                    new XmlSerializer(typeof(XMLs.Softwork.Softwork)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        // Several formats below share root names such as Invoice or Faktura in
                        // different namespaces. Each one is tried only when all earlier types
                        // failed.
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Invoice2.Invoice)
                                                                                    new XmlSerializer(typeof(XMLs.Invoice2.Invoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Mistral.Faktura)
                                                                                    new XmlSerializer(typeof(XMLs.Mistral.Faktura)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Inv.Inv)
                                                                                    new XmlSerializer(typeof(XMLs.Inv.Inv)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Also.Invoice)
                                                                                    new XmlSerializer(typeof(XMLs.Also.Invoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Faktura.Faktura)
                                                                                    new XmlSerializer(typeof(XMLs.Faktura.Faktura)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.DocumentOrder.Document)
                                                                                    new XmlSerializer(typeof(XMLs.DocumentOrder.Document)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }

                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.InvoiceHydro.Invoice)
                                                                                    new XmlSerializer(typeof(XMLs.InvoiceHydro.Invoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Diamond.Faktura)
                                                                                    new XmlSerializer(typeof(XMLs.Diamond.Faktura)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Carrefour.DocumentOrder)
                                                                                    new XmlSerializer(typeof(XMLs.Carrefour.DocumentOrder)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Makro.TAS)
                                                                                    new XmlSerializer(typeof(XMLs.Makro.TAS)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.AB.Root)
                                                                                    new XmlSerializer(typeof(XMLs.AB.Root)).Deserialize(fs));
                        // This format can hold several documents in one file, so all converted
                        // documents are added.
                        rzeczyWczytane.AddRange(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.DokPozycjaBezKh.DOK)
                                                                                    new XmlSerializer(typeof(XMLs.DokPozycjaBezKh.DOK)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Azymut.Faktura)
                                                                                    new XmlSerializer(typeof(XMLs.Azymut.Faktura)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.PdmSuw.DocumentElement)
                                                                                    new XmlSerializer(typeof(XMLs.PdmSuw.DocumentElement)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.ISDOC_CZ.Invoice)
                                                                                    new XmlSerializer(typeof(XMLs.ISDOC_CZ.Invoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.WortmannInvoice.INVOICES)
                                                                                    new XmlSerializer(typeof(XMLs.WortmannInvoice.INVOICES)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Delha.DOKUMENT)
                                                                                    new XmlSerializer(typeof(XMLs.Delha.DOKUMENT)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Ceneo.List)
                                                                                    new XmlSerializer(typeof(XMLs.Ceneo.List)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.CeneoOffers.Offers)
                                                                                    new XmlSerializer(typeof(XMLs.CeneoOffers.Offers)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.MarkoBabyProducts.PRODUCTS)
                                                                                    new XmlSerializer(typeof(XMLs.MarkoBabyProducts.PRODUCTS)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.OasisInvoice.OasisInvoice)
                                                                                    new XmlSerializer(typeof(XMLs.OasisInvoice.OasisInvoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Bagpol.Root)
                                                                                    new XmlSerializer(typeof(XMLs.Bagpol.Root)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.TelForceOne.WYMIANA_DANYCH)
                                                                                    new XmlSerializer(typeof(XMLs.TelForceOne.WYMIANA_DANYCH)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.OracleReportInvoices.INVOICES)
                                                                                    new XmlSerializer(typeof(XMLs.OracleReportInvoices.INVOICES)).Deserialize(fs));
                        // This format also gives a list, which is added in full.
                        rzeczyWczytane.AddRange(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.XmlOne)
                                                                                    new XmlSerializer(typeof(XMLs.XmlOne)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Platon.DocumentInvoice)
                                                                                    new XmlSerializer(typeof(XMLs.Platon.DocumentInvoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.PromonotesCrm.DocumentInvoice)
                                                                                    new XmlSerializer(typeof(XMLs.PromonotesCrm.DocumentInvoice)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Liber.Import)
                                                                                    new XmlSerializer(typeof(XMLs.Liber.Import)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }

            // A CSV is treated as this layout only when the first cell of the fourth row reads
            // "sprzedawca", ignoring case. A file with fewer than four rows throws on Rows[3], and
            // the exception is swallowed, so the file counts as unrecognised.
            if (!udalosiePobrac)
            {
                // The counter advances even for files with another extension, so the second bar
                // keeps moving for every file.
                ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                if (sciezka.ToLower().EndsWith(".csv"))
                {
                    try
                    {
                        // Read with semicolons, the double quote as text qualifier, the
                        // Windows-1250 code page and no header row. Row indexes therefore count
                        // from the file's first line, and Rows[3] is its fourth line.
                        var DataTa1 = GetDataTableFromCsv(sciezka, ';', '"', "Windows-1250", false);
                        if (DataTa1.Rows[3][0].ToString().ToLower() == "sprzedawca") //BRW CSV
                        {
                            var PobraneXML1 = XMLs.PreDokumentConverter.ConvertBrw(DataTa1);
                            rzeczyWczytane.Add(PobraneXML1);
                            udalosiePobrac = true;
                        }
                        else if (DataTa1.Rows[3][0].ToString() == "FP") //Eurocash: item rows from the fourth row
                        {
                            // The second layout needs exactly "FP" in that cell, with case kept,
                            // unlike the first check, which ignores case.
                            rzeczyWczytane.Add(XMLs.PreDokumentConverter.ConvertFromEurocash(DataTa1));
                            udalosiePobrac = true;
                        }
                    }
                    catch (Exception) { }
                }
            }
            // Here .xls files are read as tab-separated text with the same fourth-row marker, not
            // through Excel.
            if (!udalosiePobrac)
            {
                ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                if (sciezka.ToLower().EndsWith(".xls"))
                {
                    try
                    {
                        // The same check as for CSV, with tabs as separators. An .xls file that is
                        // a real binary workbook fails here and goes on to PobierzXML2, which
                        // reads it through OLE DB.
                        var DataTab = GetDataTableFromCsv(sciezka, '\t', '"', "Windows-1250", false);
                        if (DataTab.Rows[3][0].ToString().ToLower() == "sprzedawca") //BRW
                        {
                            var PobraneXML2 = XMLs.PreDokumentConverter.ConvertBrw(DataTab);
                            rzeczyWczytane.Add(PobraneXML2);
                            udalosiePobrac = true;
                        }
                    }
                    catch (Exception) { }
                }
            }

            // WczytajPliki catches this exception, and that moves the file on to PobierzXML2.
            if (!udalosiePobrac)
                throw new Exception("Błąd podczas wczytywania pliku " + Path.GetFileName(sciezka) + ": nierozpoznany schemat pliku");

            return rzeczyWczytane;
        }

        /// <summary>
        /// Works like PobierzXML, but produces EDocument objects. Formats that return a document
        /// collection replace the whole result list instead of adding to it.
        /// </summary>
        private List<EDocument> PobierzXML2(string sciezka)
        {
            // As in PobierzXML, this value only scales the progress bar. For example, the 13th
            // attempt shows 100%.
            int sprawdzeniaDoKonca = 13;
            int ktoreSprawdzenie = 1;

            List<EDocument> rzeczyWczytane = new List<EDocument>();
            bool udalosiePobrac = false;

            #region xml erpLinker
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        // This root holds a collection, so the result list is replaced by its
                        // Documents rather than added to.
                        var PobraneXML = ((ErpLinkerDocuments)
                                                                                    new System.Xml.Serialization.XmlSerializer(typeof(ErpLinkerDocuments)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = ((EDocument)
                                                                                    new System.Xml.Serialization.XmlSerializer(typeof(EDocument)).Deserialize(fs));
                        rzeczyWczytane.Add(PobraneXML);
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region excel
            // Only the first document built from the sheet is used. An empty result makes First()
            // throw, which is caught, so the next format is tried.
            if (!udalosiePobrac)
            {
                ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                // Only .xls files are opened this way, and any failure is caught so that the XML
                // formats after it are still tried.
                if (sciezka.ToLower().EndsWith(".xls"))
                {
                    try
                    {
                        var DataTa1 = GetDataTableFromXls(sciezka);
                        // Headers are renamed to dictionary keys before conversion, so
                        // ConvertExcel can find its columns by key whatever language or spelling
                        // the sheet used.
                        PrzetlumaczNaglowkiDT(DataTa1);
                        var PobraneXML = XMLs.PreDokumentConverter.ConvertExcel(DataTa1).Documents.First();
                        if (PobraneXML != null)
                        {
                            rzeczyWczytane.Add(PobraneXML);
                            udalosiePobrac = true;
                        }
                    }
                    catch (Exception) { }
                }
            }
            #endregion
            #region xml proman
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    // This format is read with the system ANSI code page.
                    using (StreamReader fs = new StreamReader(sciezka, Encoding.Default))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Proman.DocumentInvoice)
                                                                                    new XmlSerializer(typeof(XMLs.Proman.DocumentInvoice)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                // .xlsx files are read with the OfficeOpenXml package instead of OLE DB, with the
                // same header translation.
                if (sciezka.ToLower().EndsWith(".xlsx"))
                {
                    try
                    {
                        var DataTa1 = GetDataTableFromXlsx(sciezka);
                        PrzetlumaczNaglowkiDT(DataTa1);
                        var PobraneXML1 = XMLs.PreDokumentConverter.ConvertExcel(DataTa1).Documents.First();
                        if (PobraneXML1 != null)
                        {
                            rzeczyWczytane.Add(PobraneXML1);
                            udalosiePobrac = true;
                        }
                    }
                    catch (Exception) { }
                }
            }
            #endregion
            #region xml symfonia faktura
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.DocumentOrder2.DocumentOrder)
                                                                                    new XmlSerializer(typeof(XMLs.DocumentOrder2.DocumentOrder)).Deserialize(fs)).Documents;
                        // Like the other formats that return Documents, a successful read replaces
                        // the list, so an empty collection still counts as recognised and gives no
                        // rows.
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.SymfoniaEFaktura.FormatXML)
                                                                                    new XmlSerializer(typeof(XMLs.SymfoniaEFaktura.FormatXML)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region xml kamsoft osoz
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.KamsoftOsozEdi2012.Stylesheet)
                                                                                    new XmlSerializer(typeof(XMLs.KamsoftOsozEdi2012.Stylesheet)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.KamsoftOsozEdi2012.Dokumenty)
                                                                                    new XmlSerializer(typeof(XMLs.KamsoftOsozEdi2012.Dokumenty)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region xml netkom
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Netkom.Invoices)
                                                                                    new XmlSerializer(typeof(XMLs.Netkom.Invoices)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region xml eet turbo jk
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.EETurbo.Invoice)
                                                                                    new XmlSerializer(typeof(XMLs.EETurbo.Invoice)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region xml hasta
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Hasta.FAKTURA)
                                                                                    new XmlSerializer(typeof(XMLs.Hasta.FAKTURA)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region xml agromix
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Agromix.Dokument)
                                                                                    new XmlSerializer(typeof(XMLs.Agromix.Dokument)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region xml flowise alice
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Alice.DATA)
                                                                                    new XmlSerializer(typeof(XMLs.Alice.DATA)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion
            #region baselinker
            if (!udalosiePobrac)
            {
                try
                {
                    ReportProgresChecking(ktoreSprawdzenie++, sprawdzeniaDoKonca);
                    using (FileStream fs = new FileStream(sciezka, FileMode.Open))
                    {
                        var PobraneXML = XMLs.PreDokumentConverter.Convert((XMLs.Baselinker.Invoices)
                                                                                    new XmlSerializer(typeof(XMLs.Baselinker.Invoices)).Deserialize(fs)).Documents;
                        rzeczyWczytane = PobraneXML;
                        udalosiePobrac = true;
                    }
                }
                catch (Exception) { }
            }
            #endregion

            // WczytajPliki catches this and records the file as unsupported.
            if (!udalosiePobrac)
                throw new Exception("Błąd podczas wczytywania pliku " + Path.GetFileName(sciezka) + ": nierozpoznany schemat pliku");

            return rzeczyWczytane;
        }

        /// <summary>
        /// Maps the default document type onto the EDocument enumeration. Several types share one
        /// target: FakturaVAT and Paragon both become Faktura, ParagonInformacyjny and Rachunek
        /// both become Paragon, and both proforma kinds become Proforma. Faktura becomes
        /// FakturaZakupu. Any type not listed falls back to ParagonFiskalny.
        /// </summary>
        private erpLinker_EDI_XML.EDocumentType KonwertujTypPreDokumentNaEDocument(ETypDokumentu_HandloMag typ)
        {
            switch (typ)
            {
                case ETypDokumentu_HandloMag.Faktura:
                    return erpLinker_EDI_XML.EDocumentType.FakturaZakupu;
                case ETypDokumentu_HandloMag.FakturaVAT:
                    return erpLinker_EDI_XML.EDocumentType.Faktura;
                case ETypDokumentu_HandloMag.Paragon:
                    return erpLinker_EDI_XML.EDocumentType.Faktura;
                case ETypDokumentu_HandloMag.ParagonFiskalny:
                    return erpLinker_EDI_XML.EDocumentType.ParagonFiskalny;
                case ETypDokumentu_HandloMag.ParagonInformacyjny:
                    return erpLinker_EDI_XML.EDocumentType.Paragon;
                case ETypDokumentu_HandloMag.Rachunek:
                    return erpLinker_EDI_XML.EDocumentType.Paragon;
                case ETypDokumentu_HandloMag.Proforma:
                    return erpLinker_EDI_XML.EDocumentType.Proforma;
                case ETypDokumentu_HandloMag.ProformaBezWplywu:
                    return erpLinker_EDI_XML.EDocumentType.Proforma;
                case ETypDokumentu_HandloMag.ZamowienieOdbiorcy:
                    return erpLinker_EDI_XML.EDocumentType.ZamowienieOdbiorcy;
                case ETypDokumentu_HandloMag.FakturaImportuWalutowego:
                    return erpLinker_EDI_XML.EDocumentType.FakturaImportuWalutowego;
                case ETypDokumentu_HandloMag.ZamowienieOdDostawcy:
                    return erpLinker_EDI_XML.EDocumentType.ZamowienieOdDostawcy;
                default:
                    return erpLinker_EDI_XML.EDocumentType.ParagonFiskalny;
            }
        }

        private bool czyNipPoprawny(string nip)
        {
            // Forwards to the NexoHelperCore check, which compares the NIP with the company open
            // in the ERP.
            if (NexoHelperCore.czyNipPoprawny(nip))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Włącza lub wyłącza elementy interfejsu - zależnie od aktualnego statusu pracy backgroundworkera
        /// </summary>
        /// <param name="stan">wartość "true" uaktywnia interface, wartość "false" dezaktywuje interface</param>
        private void StanUI(bool stan)
        {
            importButton.IsEnabled = stan;
            przegladajButton.IsEnabled = stan;
            pokazButton.IsEnabled = stan;
            checkBoxNadpisujTypDokumentu.IsEnabled = stan;
            checkBoxKhAktualizuj.IsEnabled = stan;
            checkBoxKhUstawiaj.IsEnabled = stan;
            textBoxKhSymbol.IsEnabled = stan;
            buttonSprawdzPodmiot.IsEnabled = stan;
            // przycisk "przerwij" będzie odwrotnie - gdy trwa praca jest wyróżniony
            checkBoxNadpisujTypDokumentu.IsEnabled = stan;
            // The stop button is shown in bold while work is going on and in normal weight when
            // idle. Its IsEnabled state is not changed.
            zatrzymajButton.FontWeight = stan ? FontWeights.Normal : FontWeights.Bold;

            // The grid is disabled too, so rows cannot be changed while a worker reads or updates
            // plikiWczytane.
            dataGridView1.IsEnabled = stan;

            typDokCombo.IsEnabled = stan;
            rozpoznajTwCombo.IsEnabled = stan;
            comboRodzajAsor.IsEnabled = stan;
            rozpoznajKhCombo.IsEnabled = stan;
            magazynyCombo.IsEnabled = stan;
            comboBoxOddzial.IsEnabled = stan;
            radioBoxOdNetto.IsEnabled = stan;
            radioBoxOdBrutto.IsEnabled = stan;
            checkBoxNadpisujMagazyn.IsEnabled = stan;
            skutekMagCombo.IsEnabled = stan;
            buttonZamianaJednostek.IsEnabled = stan;
            checkBoxIgnorujJm.IsEnabled = stan;
            checkBoxDokIgnorujFormyPlatnosci.IsEnabled = stan;
        }

        private void pokazButton_Click(object sender, RoutedEventArgs e)
        {
            if (raportWindow != null)
                raportWindow.Show();
        }

        /// <summary>
        /// Cancellation is only a request. The worker checks it between documents, so the document
        /// being imported is finished first.
        /// </summary>
        private void zatrzymajButton_Click(object sender, RoutedEventArgs e)
        {
            // zatrzymano is set, but the worker itself decides through CancellationPending.
            zatrzymano = true;
            importWorker.CancelAsync();
            // Controls are enabled at once, before the worker actually stops. The import and
            // browse buttons still refuse a new run while IsBusy is true.
            StanUI(true);
        }

        private void Strona_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example");
        }

        private void Email_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:info@vendor.example?subject=W sprawie programu Subiekt Nexo Import Faktur XML");
        }

        private void Kup_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // e.Handled stops the Hyperlink from also trying to navigate by itself.
            System.Diagnostics.Process.Start(UstawieniaGlobalne.LinkKup);
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(UstawieniaGlobalne.LinkPobierz);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The dialog receives the NIP and the add-on data, so a suggestion is tied to this
                // licence.
                ApiNexoDodatki.ZglosSugestieWindow win = new ApiNexoDodatki.ZglosSugestieWindow(nip, UstawieniaGlobalne.Pobierz_DaneDodatku(), "");
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Bug reports are blocked while a newer version is known, and the user is sent to
            // update first.
            if (czyJestNowszaWersja)
            {
                MessageBox.Show("Przed zgłoszeniem błędu zaktualizuj program do najnowszej wersji", "Zaktualizuj program", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                ApiNexoDodatki.ZglosBladWindow win = new ApiNexoDodatki.ZglosBladWindow(nip, UstawieniaGlobalne.Pobierz_DaneDodatku(), "");
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void comboBoxOddzial_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every branch change reloads the warehouses, and that also resets the warehouse
            // selection to the first entry.
            wczytajMagazynyDoCombo();
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shared by several combo boxes. During startup the call does nothing, because
            // UI_Zapisz checks LadowanieUI.
            UI_Zapisz();
        }

        private void radioBox_Checked(object sender, RoutedEventArgs e)
        {
            UI_Zapisz();
        }


        /// <summary>
        /// Zapisuje ustawienia kontrolek w programie
        /// </summary>
        private void UI_Zapisz()
        {
            if (!LadowanieUI)
            {
                try
                {
                    NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexRozpTw = rozpoznajTwCombo.SelectedIndex;
                    NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexRozpKh = rozpoznajKhCombo.SelectedIndex;
                    NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexTypDok = typDokCombo.SelectedIndex;
                    NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexSkutekMag = skutekMagCombo.SelectedIndex;
                    // The (bool) casts throw if a checkbox were left in its null state. The outer
                    // catch would then skip every remaining field and the Save call.
                    NexoImporterFakturXML.Properties.Settings.Default.UI_DokWymusTyp = (bool)checkBoxNadpisujTypDokumentu.IsChecked;
                    NexoImporterFakturXML.Properties.Settings.Default.UI_KhAktualizuj = (bool)checkBoxKhAktualizuj.IsChecked;
                    NexoImporterFakturXML.Properties.Settings.Default.UI_KhUstaw = (bool)checkBoxKhUstawiaj.IsChecked;
                    NexoImporterFakturXML.Properties.Settings.Default.UI_KhSymbol = textBoxKhSymbol.Text;
                    // Warehouse and branch are kept as symbols rather than indexes, so they
                    // survive changes in the order of the list.
                    if (magazynyCombo.SelectedItem != null)
                        NexoImporterFakturXML.Properties.Settings.Default.wybranyMag = magazynyCombo.SelectedItem.ToString();
                    NexoImporterFakturXML.Properties.Settings.Default.UI_MagWymus = (bool)checkBoxNadpisujMagazyn.IsChecked;
                    if (comboBoxOddzial.SelectedItem != null)
                        NexoImporterFakturXML.Properties.Settings.Default.wybranyOddzial = comboBoxOddzial.SelectedItem.ToString();
                    NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexRodzajAsor = comboRodzajAsor.SelectedIndex;
                    NexoImporterFakturXML.Properties.Settings.Default.liczOdNetto = (radioBoxOdNetto.IsChecked == true) ? true : false;
                    NexoImporterFakturXML.Properties.Settings.Default.ignorujJm = (bool)checkBoxIgnorujJm.IsChecked;
                    NexoImporterFakturXML.Properties.Settings.Default.UI_DokIgnorujFormePlatnosci = (bool)checkBoxDokIgnorujFormyPlatnosci.IsChecked;

                    //auto
                    NexoImporterFakturXML.Properties.Settings.Default.UI_AutoOperFolder = textBoxAutoOperFolder.Text;
                    try
                    {
                        int sekund = 0;
                        // A non-numeric interval leaves the stored value unchanged.
                        if (Int32.TryParse(textBoxPowtarzajAutoCo.Text, out sekund))
                            NexoImporterFakturXML.Properties.Settings.Default.UI_AutoOperInterwal = sekund;
                    }
                    catch (Exception) { }

                    NexoImporterFakturXML.Properties.Settings.Default.UI_AutoOperUsuwajPliki = (bool)checkBoxAutoOperUsuwajPliki.IsChecked;

                    //status
                    try
                    {
                        // Each status is saved inside its own try, so a failure with one list does
                        // not stop the other two.
                        StatusDokumentu comboStatD = comboBoxStatusDokSp.SelectedItem as StatusDokumentu;
                        if (comboStatD != null)
                            NexoImporterFakturXML.Properties.Settings.Default.UI_StatusSp = comboStatD.Nazwa;
                    }
                    catch (Exception) { }
                    try
                    {
                        StatusDokumentu comboStatD = comboBoxStatusDokZak.SelectedItem as StatusDokumentu;
                        if (comboStatD != null)
                            NexoImporterFakturXML.Properties.Settings.Default.UI_StatusZak = comboStatD.Nazwa;
                    }
                    catch (Exception) { }
                    try
                    {
                        StatusDokumentu comboStatD = comboBoxStatusDokZk.SelectedItem as StatusDokumentu;
                        if (comboStatD != null)
                            NexoImporterFakturXML.Properties.Settings.Default.UI_StatusZk = comboStatD.Nazwa;
                    }
                    catch (Exception) { }
                    // One Save writes all the values above together, so the saved settings are
                    // never left with only some of them updated.
                    NexoImporterFakturXML.Properties.Settings.Default.Save();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Wczytuje ustawienia kontrolek w programie
        /// </summary>
        private void UI_Wczytaj()
        {
            try
            {
                // Settings left by a previous version of the program are carried over once, before
                // they are read.
                if (NexoImporterFakturXML.Properties.Settings.Default.wymagaUpgrade)
                {
                    NexoImporterFakturXML.Properties.Settings.Default.Upgrade();
                    NexoImporterFakturXML.Properties.Settings.Default.wymagaUpgrade = false;
                    NexoImporterFakturXML.Properties.Settings.Default.Save();
                }
                // Indexes are restored as plain numbers. If a list changes its order, a saved
                // index selects a different entry.
                rozpoznajTwCombo.SelectedIndex = NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexRozpTw;
                rozpoznajKhCombo.SelectedIndex = NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexRozpKh;
                typDokCombo.SelectedIndex = NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexTypDok;
                comboRodzajAsor.SelectedIndex = NexoImporterFakturXML.Properties.Settings.Default.wybranyIndexRodzajAsor;
                checkBoxNadpisujTypDokumentu.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_DokWymusTyp;
                checkBoxKhAktualizuj.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_KhAktualizuj;
                checkBoxKhAktualizuj.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_KhAktualizuj;
                checkBoxKhUstawiaj.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_KhUstaw;
                textBoxKhSymbol.Text = NexoImporterFakturXML.Properties.Settings.Default.UI_KhSymbol;
                // A stored false selects the gross option, so exactly one of the two radio buttons
                // is always checked after loading.
                if (NexoImporterFakturXML.Properties.Settings.Default.liczOdNetto == true)
                    radioBoxOdNetto.IsChecked = true;
                else radioBoxOdBrutto.IsChecked = true;

                #region Oddział
                // Selecting the branch reloads the warehouse list through SelectionChanged, so the
                // warehouse is restored only after the branch.
                if (Funkcje.IsNotEmpty(NexoImporterFakturXML.Properties.Settings.Default.wybranyOddzial))
                {
                    // IndexOf compares the stored symbol with the items exactly, including case. A
                    // symbol that is gone leaves the first entry selected at load.
                    int index = comboBoxOddzial.Items.IndexOf(NexoImporterFakturXML.Properties.Settings.Default.wybranyOddzial);
                    if (index >= 0)
                        comboBoxOddzial.SelectedIndex = index;
                }
                #endregion
                #region Magazyn
                if (Funkcje.IsNotEmpty(NexoImporterFakturXML.Properties.Settings.Default.wybranyMag))
                {
                    // Looked up in the warehouse list of the branch just restored. A warehouse
                    // from another branch is not found, so the first one stays selected.
                    int index = magazynyCombo.Items.IndexOf(NexoImporterFakturXML.Properties.Settings.Default.wybranyMag);
                    if (index >= 0)
                        magazynyCombo.SelectedIndex = index;
                }
                checkBoxNadpisujMagazyn.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_MagWymus;
                #endregion
                checkBoxIgnorujJm.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.ignorujJm;
                checkBoxDokIgnorujFormyPlatnosci.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_DokIgnorujFormePlatnosci;


                //auto
                textBoxAutoOperFolder.Text = NexoImporterFakturXML.Properties.Settings.Default.UI_AutoOperFolder;
                // The saved interval is written into the text box, which runs the interval handler
                // and raises a value below 5 to 5.
                textBoxPowtarzajAutoCo.Text = NexoImporterFakturXML.Properties.Settings.Default.UI_AutoOperInterwal.ToString();
                checkBoxAutoOperUsuwajPliki.IsChecked = NexoImporterFakturXML.Properties.Settings.Default.UI_AutoOperUsuwajPliki;

                //status
                try
                {
                    // Statuses are stored by name and matched by name on load. A name that is no
                    // longer in the list leaves the combo box unchanged.
                    StatusDokumentu comboStatD = StatusDokumentu.ListaSp(true).FirstOrDefault(x => x.Nazwa == NexoImporterFakturXML.Properties.Settings.Default.UI_StatusSp);
                    if (comboStatD != null)
                        comboBoxStatusDokSp.SelectedItem = comboStatD;
                }
                catch (Exception) { }
                try
                {
                    StatusDokumentu comboStatD = StatusDokumentu.ListaZak(true).FirstOrDefault(x => x.Nazwa == NexoImporterFakturXML.Properties.Settings.Default.UI_StatusZak);
                    if (comboStatD != null)
                        comboBoxStatusDokZak.SelectedItem = comboStatD;
                }
                catch (Exception) { }
                try
                {
                    StatusDokumentu comboStatD = StatusDokumentu.ListaZk(true).FirstOrDefault(x => x.Nazwa == NexoImporterFakturXML.Properties.Settings.Default.UI_StatusZk);
                    if (comboStatD != null)
                        comboBoxStatusDokZk.SelectedItem = comboStatD;
                }
                catch (Exception) { }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Pobiera z kontrolek ustawienia importu i zapisuje je w NexoHelperze
        /// </summary>
        private void PobierzUstawieniaImportu()
        {
            // SelectedValue is the Typ of the chosen entry. With nothing selected it is null, the
            // cast to the enumeration throws, and importButton_Click catches it and shows the
            // message.
            NexoHelper.Ustawienia.DomyslnyTypDokumentu = (ETypDokumentu_HandloMag)typDokCombo.SelectedValue;
            NexoHelper.Ustawienia.RozpoznajTowaryWg = (ERozpoznajTowaryWg)rozpoznajTwCombo.SelectedValue;
            NexoHelper.Ustawienia.RodzajAsor = (ERodzajAsor)comboRodzajAsor.SelectedValue;
            NexoHelper.Ustawienia.RozpoznajKontrahentaWg = (ERozpoznajKontrahentaWg)rozpoznajKhCombo.SelectedValue;

            NexoHelper.Ustawienia.NadpisujTypDokumentu = (bool)checkBoxNadpisujTypDokumentu.IsChecked;
            NexoHelper.Ustawienia.AktualizujKontrahentow = (bool)checkBoxKhAktualizuj.IsChecked;
            // A fixed contractor symbol is passed on only when the option is checked and the text
            // is not blank. Otherwise it is null.
            if (!string.IsNullOrWhiteSpace(textBoxKhSymbol.Text) && checkBoxKhUstawiaj.IsChecked == true)
                NexoHelper.Ustawienia.UstawiajPodmiotOSymbolu = textBoxKhSymbol.Text;
            else NexoHelper.Ustawienia.UstawiajPodmiotOSymbolu = null;
            // The text of the selection is the symbol shown, and NexoHelperCore looks the branch
            // and warehouse up by these symbols.
            NexoHelper.Ustawienia.OddzialSymbol = comboBoxOddzial.Text;
            NexoHelper.Ustawienia.MagazynSymbol = magazynyCombo.Text;
            NexoHelper.Ustawienia.MagazynNadpisuj = (bool)checkBoxNadpisujMagazyn.IsChecked;

            // The netto option is read as a bool. Any other state, including the brutto option,
            // gives false.
            NexoHelper.Ustawienia.DokumentLiczonyOdNetto = radioBoxOdNetto.IsChecked == true ? true : false;
            NexoHelper.Ustawienia.IgnorujJm = (bool)checkBoxIgnorujJm.IsChecked;
            NexoHelper.Ustawienia.IgnorujFormePlatnosci = (bool)checkBoxDokIgnorujFormyPlatnosci.IsChecked;

            try
            {
                // Each family of documents has its own status. A combo box with nothing selected
                // leaves the previous value in Ustawienia.
                StatusDokumentu comboStatD = comboBoxStatusDokSp.SelectedItem as StatusDokumentu;
                if (comboStatD != null)
                    NexoHelper.Ustawienia.StatusDokumentuSp = comboStatD.StatusSp;
            }
            catch (Exception) { }
            try
            {
                StatusDokumentu comboStatD = comboBoxStatusDokZak.SelectedItem as StatusDokumentu;
                if (comboStatD != null)
                    NexoHelper.Ustawienia.StatusDokumentuZak = comboStatD.StatusZak;
            }
            catch (Exception) { }
            try
            {
                StatusDokumentu comboStatD = comboBoxStatusDokZk.SelectedItem as StatusDokumentu;
                if (comboStatD != null)
                    NexoHelper.Ustawienia.StatusDokumentuZk = comboStatD.StatusZk;
            }
            catch (Exception) { }
        }

        private void buttonExpTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // GetDocuments reads documents from the ERP. The export writes one file that holds
                // all of them and then one file per document.
                var docs = NexoHelperCore.GetDocuments();
                using (FileStream fs = new FileStream("D:\\111expXML\\edoks.xml", FileMode.Create))
                {
                    new System.Xml.Serialization.XmlSerializer(typeof(ErpLinkerDocuments)).Serialize(fs, docs);
                }
                foreach (var doc in docs.Documents)
                {
                    var docs2 = new ErpLinkerDocuments();
                    docs2.Documents.Add(doc);
                    // / and \ in the full number are replaced with underscores, because they would
                    // otherwise be read as folder separators in the file name.
                    using (FileStream fs = new FileStream("D:\\111expXML\\" + doc.NumberFull.Replace("/", "_").Replace("\\", "_") + ".xml", FileMode.Create))
                    {
                        new System.Xml.Serialization.XmlSerializer(typeof(ErpLinkerDocuments)).Serialize(fs, docs2);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation on every user change. Answering No unchecks the box again, which
        /// runs the Unchecked handler and saves false.
        /// </summary>
        private void checkBoxIgnorujJm_Checked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
            {
                if (MessageBox.Show("UWAGA! Ignorowanie jednostek miar może wpłynąć na nieprawidłowe stany magazynowe towarów.\n\n" +
                                    "Czy na pewno chcesz ignorować jednostki miar podczas importu dokumentów?",
                                    "Czy na pewno chcesz ignorować jednostki miar?",
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // Setting IsChecked to the value it already has raises no Checked event, so
                    // UI_Zapisz is called directly here.
                    checkBoxIgnorujJm.IsChecked = true;
                    UI_Zapisz();
                }
                else
                {
                    checkBoxIgnorujJm.IsChecked = false;
                }
            }
        }

        private void checkBoxIgnorujJm_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unlike the Checked handler, there is no LadowanieUI test here, because UI_Zapisz
            // makes that test itself.
            UI_Zapisz();
        }

        /// <summary>
        /// Rejects any typed text that contains a non-digit, so the interval box accepts only
        /// digits. Text pasted into the box is not filtered here.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            // The pattern matches any run of characters other than 0 to 9, so typed "7" passes
            // while "a" or "-" is blocked.
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Arms the folder timer only when a folder is set and the interval box is not empty. If
        /// the timer is already running, it is not reset, so the countdown keeps going. With a null
        /// sender a missing setting unchecks the box without a message.
        /// </summary>
        private void checkBoxAutoOperacje_Checked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
            {
                // TryParse only confirms that the text is a whole number. Convert then reads the
                // same text into the interval.
                if (!string.IsNullOrWhiteSpace(textBoxAutoOperFolder.Text) && Int32.TryParse(textBoxPowtarzajAutoCo.Text, out _))
                {
                    autoOperFolder = textBoxAutoOperFolder.Text;
                    autoOperUstawionoSekund = Convert.ToInt32(textBoxPowtarzajAutoCo.Text);
                    autoOperUsuwajPliki = checkBoxAutoOperUsuwajPliki.IsChecked.Value;
                    // Browsing is disabled while automatic import is on, because Timer mode reads
                    // the folder instead of chosen files.
                    przegladajButton.IsEnabled = false;
                    UI_Zapisz();
                    if (!timerAutoOperacji.Enabled)
                    {
                        TrybImport = ETrybImportu.Timer;
                        timerAutoOperacji.Enabled = true;
                        // The countdown starts at zero only when the timer was off, and the first
                        // import follows autoOperUstawionoSekund ticks later.
                        timerAutoOperacji_Sekund = 0;
                        timerAutoOperacji.AutoReset = true;

                    }
                }
                else
                {
                    if(sender != null)
                        MessageBox.Show("Przed uruchomieniem timera należy wybrać folder z którego mają być importowane pliki oraz wprowadzić poprawną wartość dla timera",
                                    "Wybierz folder", MessageBoxButton.OK, MessageBoxImage.Warning);
                    // Unchecking runs the Unchecked handler, which switches back to manual mode
                    // and stops the timer.
                    checkBoxAutoOperacje.IsChecked = false;
                }
            }
        }

        private void checkBoxAutoOperacje_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
            {
                // Browsing is allowed again, and manual imports read the files picked in the
                // dialog.
                przegladajButton.IsEnabled = true;
                timerAutoOperacji.Enabled = false;
                TrybImport = ETrybImportu.Reczny;
            }
        }

        /// <summary>
        /// When the interval changes while automatic import is on, the timer is stopped and started
        /// again, so the countdown restarts at zero with the new value. Values below 5 are raised
        /// to 5 seconds.
        /// </summary>
        private void textBoxPowtarzajAutoCo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the box while automatic import is on unchecks it without a message, because
            // the nested call cannot parse an empty interval.
            if (checkBoxAutoOperacje.IsChecked == true)
            {
                timerAutoOperacji.Enabled = false;
                checkBoxAutoOperacje_Checked(null, null);
            }
            if (textBoxPowtarzajAutoCo.Text.Length > 0)
            {
                // Setting Text to "5" runs this handler again, so with automatic import on, the
                // timer is restarted once more with the corrected value. For example, typing "3"
                // ends with an interval of 5.
                if (!Int32.TryParse(textBoxPowtarzajAutoCo.Text, out int sekund) || sekund < 5)
                    textBoxPowtarzajAutoCo.Text = "5";
                autoOperUstawionoSekund = Convert.ToInt32(textBoxPowtarzajAutoCo.Text);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread once a second. The counter counts up to the set interval;
        /// at that point the timer is turned off and the import is started on the UI thread through
        /// the Dispatcher. The import turns the timer back on when it completes.
        /// </summary>
        private void timerAutoOperacji_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The tick count goes up before the comparison, so with an interval of 5 the
                // import starts on the fifth tick.
                timerAutoOperacji_Sekund++;
                // <= rather than == means that after the interval is shortened, the import starts
                // on the next tick even when the count is already past the new value.
                if (autoOperUstawionoSekund <= timerAutoOperacji_Sekund)
                {
                    timerAutoOperacji_Sekund = 0;
                    // The timer is turned off before the import is queued, so no second import can
                    // start while this one runs.
                    timerAutoOperacji.Enabled = false;
                    // A null sender puts importButton_Click into Timer mode, so no message boxes
                    // can block an unattended run.
                    this.Dispatcher.BeginInvoke(new Action(() => { importButton_Click(null, null);
                        opisPracLabel2.Text = "Uruchomiono timer...";
                    }));
                }

                // Shows the time remaining. For example, with the interval at 75 s and 0 s
                // elapsed, the label reads "0d 00g 01m 15s".
                TimeSpan pozostalo = TimeSpan.FromSeconds(autoOperUstawionoSekund - timerAutoOperacji_Sekund);
                // Just after firing, the count is back to 0, so the label shows the full interval
                // again. For example, with an interval of 75 it reads "0d 00g 01m 15s".
                string czas = string.Format("{0:D1}d {1:D2}g {2:D2}m {3:D2}s", pozostalo.Days, pozostalo.Hours, pozostalo.Minutes, pozostalo.Seconds);

                // The label is a UI element, so it is updated through the Dispatcher from this
                // thread-pool thread.
                this.Dispatcher.BeginInvoke(new Action(() => { labelPozostaloMinut.Content = czas; }));
            }
            catch (Exception) { }
        }

        private void przegladajFolderTimerButton_Click(object sender, RoutedEventArgs e)
        {
            // The folder dialog comes from Windows Forms and is disposed when the using block
            // ends.
            using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Rows loaded earlier are cleared because they belong to a different source
                    // than the folder being chosen.
                    if (plikiWczytane != null)
                        plikiWczytane.Clear();
                    // The folder is only shown here; it is copied to autoOperFolder when automatic
                    // import is armed.
                    textBoxAutoOperFolder.Text = fbd.SelectedPath;
                }
            }
        }

        /// <summary>
        /// The log is written to a "logi" subfolder of the import folder, and only when the report
        /// has entries. Month and day in the file name are not zero-padded. Any write error is
        /// ignored.
        /// </summary>
        private void ZapiszLogi()
        {
            try
            {
                // ?. with > 0 is false for a null list, so nothing is written then.
                if (raportWindow.Logi?.Count > 0)
                {
                    opisPracLabel2.Text = "Trwa zapisywanie logów...";
                    string folder = autoOperFolder + "\\logi\\";
                    Directory.CreateDirectory(folder);
                    var czas = DateTime.Now;
                    // For a run at 09:07:03 on day 5 of month 3, the file name ends in
                    // _3_5_090703.txt.
                    string nazwaPliku = czas.Year.ToString() + "_" + czas.Month.ToString() + "_" + czas.Day.ToString() + "_" + czas.ToString("HHmmss") + ".txt";
                    StringBuilder sb = new StringBuilder();
                    foreach (WiadomoscLoga log in raportWindow.Logi)
                    {
                        sb.AppendLine(log.Czas.ToString("yyyy-MM-dd HH:mm:ss") + " " + log.RodzajInfo.ToString() + ": " + log.Wiadomosc);
                    }
                    // AppendAllText adds to a file that already exists, so two writes in the same
                    // second go into one file.
                    File.AppendAllText(folder + nazwaPliku, sb.ToString());
                    sb.Clear();
                }
            }
            catch(Exception) { }
            // The label is cleared even when nothing was written or the write failed.
            opisPracLabel2.Text = "";
        }

        /// <summary>
        /// Deletes only files all of whose documents were imported, and only when the option is
        /// on. Each deletion and each failure is added to the report log, which ZapiszLogi writes
        /// afterwards.
        /// </summary>
        private void UsunPliki()
        {
            if (autoOperUsuwajPliki)
            {
                opisPracLabel2.Text = "Trwa usuwanie plików...";
                for (int i = 0; i < PlikiDoUsuniecia.Count; i++)
                {
                    // A file is kept when any of its rows is not "Zapisano", for example when one
                    // of its documents failed or was marked "Demo".
                    if (plikiWczytane.Any(p => p.FullSciezka == PlikiDoUsuniecia[i] && p.Status != "Zapisano"))
                        continue;
                    try
                    {
                        File.Delete(PlikiDoUsuniecia[i]);
                        // Both outcomes are added straight to the Logi list rather than through
                        // the worker, because this runs on the UI thread after the import.
                        raportWindow.Logi.Add(new WiadomoscLoga("Usunięto plik: " + PlikiDoUsuniecia[i], ERodzajInfo.Sukces));
                    }
                    catch (Exception)
                    {
                        raportWindow.Logi.Add(new WiadomoscLoga("Błąd usuwania pliku: " + PlikiDoUsuniecia[i], ERodzajInfo.Blad));
                    }
                }
                opisPracLabel2.Text = "";
            }
        }

        /// <summary>
        /// The whole file is loaded into memory, because MaxRows = 0 means no row limit. The buffer
        /// size is 1980 * 100 = 198000 characters.
        /// </summary>
        public DataTable GetDataTableFromCsv(string path, char column, char text, string kodowanie = "utf-8", bool firstRowHeader = true)
        {
            using (var adapter = new GenericParsing.GenericParserAdapter(path))
            {
                adapter.MaxBufferSize = 1980 * 100;
                adapter.MaxRows = 0;
                // Encoding.GetEncoding throws for an unknown name. The callers here always pass
                // Windows-1250.
                Encoding enc = Encoding.GetEncoding(kodowanie);
                adapter.SetDataSource(path, enc);
                adapter.ColumnDelimiter = column;
                adapter.TextQualifier = text;
                // With firstRowHeader false the first line is data, so row 0 is the file's first
                // line and column names are generated.
                adapter.FirstRowHasHeader = firstRowHeader;

                return adapter.GetDataTable();
            }
        }

        /// <summary>
        /// Reads the first sheet listed by the OLE DB schema. HDR=YES takes the first row as column
        /// names, and IMEX=1 reads columns of mixed type as text. The Jet 4.0 provider needs a
        /// 32-bit process.
        /// </summary>
        public DataTable GetDataTableFromXls(string path)
        {
            //Tylko 32-bitowe
            var builder = new System.Data.OleDb.OleDbConnectionStringBuilder();
            builder.Provider = "Microsoft.Jet.OleDb.4.0";
            builder.DataSource = path;
            builder["Extended Properties"] = "Excel 8.0;HDR=YES;IMEX=1";
            using System.Data.OleDb.OleDbConnection excel = new System.Data.OleDb.OleDbConnection(builder.ConnectionString);
            // Opening throws when the file is not a workbook the provider can read, and the
            // callers catch that.
            excel.Open();
            string sheetName = excel.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null).Rows[0]["TABLE_NAME"].ToString();
            // A "]" in the sheet name is doubled so that the bracketed name stays valid in the
            // query.
            System.Data.OleDb.OleDbDataAdapter sheet1 = new System.Data.OleDb.OleDbDataAdapter("select * from [" + sheetName.Replace("]", "]]") + "]", excel);
            DataSet workbook = new DataSet();
            // The table is named with the brackets included and is looked up below under the same
            // name.
            sheet1.Fill(workbook, "[" + sheetName + "]");
            // The connection is closed explicitly, and the using declaration disposes it again
            // when the method returns.
            excel.Close();

            DataTable data = workbook.Tables["[" + sheetName + "]"];
            return data;
        }

        public DataTable GetDataTableFromXlsx(string path)
        {
            var existingFile = new FileInfo(path);
            DataTable dTable = null;
            using (OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage(existingFile))
            {
                // Reads the first worksheet; sheet indexes in EPPlus start at 1 here.
                dTable = WorksheetToDataTable(package.Workbook.Worksheets[1]);
            }
            return dTable;
        }

        /// <summary>
        /// The first row becomes the column names and every cell is stored as text. An empty cell
        /// becomes "" and an empty header becomes a column named "".
        /// </summary>
        private DataTable WorksheetToDataTable(OfficeOpenXml.ExcelWorksheet oSheet)
        {
            // Dimension is the used range of the sheet. An empty sheet has no Dimension and this
            // line throws, which the callers catch.
            int totalRows = oSheet.Dimension.End.Row;
            int totalCols = oSheet.Dimension.End.Column;

            int repeats = 1;
            DataTable dt = new DataTable(oSheet.Name);
            DataRow dr = null;
            for (int i = 1; i <= totalRows; i++)
            {
                // Row 1 builds the columns. Every later row adds one DataRow, and cell j goes into
                // column j - 1.
                if (i > 1) dr = dt.Rows.Add();
                for (int j = 1; j <= totalCols; j++)
                {
                    if (i == 1)
                    {
                        if (oSheet.Cells[i, j].Value != null)
                        {
                            string header = oSheet.Cells[i, j].Value.ToString();
                            // Repeated headers get a numeric suffix. For example, three columns
                            // named "Cena" become "Cena", "Cena_2" and "Cena_3". The repeat
                            // counter is shared by all columns.
                            while (dt.Columns.Contains(header)) { header = header.Replace("_" + repeats, "") + "_" + ++repeats; }
                            dt.Columns.Add(header);
                        }
                        else dt.Columns.Add("");
                    }
                    else
                    {
                        if (oSheet.Cells[i, j].Value != null)
                            dr[j - 1] = oSheet.Cells[i, j].Value.ToString();
                        else dr[j - 1] = "";
                    }
                }
                // Reading stops after row 120001, so at most 120000 data rows are loaded.
                if (i > 120000)
                    break;
            }

            return dt;
        }

        /// <summary>
        /// Renames columns to the dictionary keys. A header is lower-cased, trimmed and stripped of
        /// Polish diacritics, for example "Ilość" becomes "ilosc", and then compared with the
        /// dictionary values. A header with no match keeps its name, because First() throws and
        /// that column is skipped.
        /// </summary>
        private void PrzetlumaczNaglowkiDT(DataTable dTable)
        {
            try
            {
                for (int i = 0; i < dTable.Columns.Count; i++)
                {
                    try
                    {
                        string nazwaKol = dTable.Columns[i].ColumnName.ToLower().Trim().
                            Replace("ą", "a").Replace("ę", "e").Replace("ó", "o").Replace("ł", "l").
                            Replace("ś", "s").Replace("ż", "z").Replace("ź", "z").Replace("ć", "c");

                        // When several keys have the same value, the first key in the dictionary
                        // wins.
                        var poleExcel = slownikPolExcel.Where(x => x.Value.ToLower() == nazwaKol).First();
                        // Renaming to a key already used by another column throws, and the inner
                        // catch then leaves that column with its name.
                        dTable.Columns[i].ColumnName = poleExcel.Key;
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }

        private void checkBoxAutoOperUsuwajPliki_Checked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
                UI_Zapisz();
        }

        private void checkBoxAutoOperUsuwajPliki_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
                UI_Zapisz();
        }

        private void checkBoxChanged_Checked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
                UI_Zapisz();
        }

        private void checkBoxKhUstawiaj_Checked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
            {
                UI_Zapisz();
                // The symbol box and its check button are enabled only while the option is on.
                textBoxKhSymbol.IsEnabled = true;
                buttonSprawdzPodmiot.IsEnabled = true;
            }
        }

        private void checkBoxKhUstawiaj_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!LadowanieUI)
            {
                UI_Zapisz();
                textBoxKhSymbol.IsEnabled = false;
                buttonSprawdzPodmiot.IsEnabled = false;
            }
        }

        /// <summary>
        /// Green text means a contractor was found by symbol or NIP, and the value is then saved.
        /// Red text means no contractor was found.
        /// </summary>
        private void buttonSprawdzPodmiot_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(textBoxKhSymbol.Text))
            {
                try
                {
                    // Automatycznie lets ZnajdzPodmiot match the text as either a symbol or a NIP.
                    var podmiot = NexoHelper.NexoHelperCore.ZnajdzPodmiot(textBoxKhSymbol.Text, NexoHelper.ERozpoznajKontrahentaWg.Automatycznie);
                    if (podmiot != null)
                    {
                        // Only a found contractor causes a save. An unknown one is shown in red,
                        // but its text stays in the box.
                        UI_Zapisz();
                        this.textBoxKhSymbol.Foreground = System.Windows.Media.Brushes.DarkGreen;
                    }
                    else
                    {
                        this.textBoxKhSymbol.Foreground = System.Windows.Media.Brushes.DarkRed;
                    }
                }
                catch (Exception ex)
                {
                    if(sender != null)
                        MessageBox.Show(ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                if(sender != null)
                    MessageBox.Show("Nie wpisano żadnej wartości do wyszukania podmiotu", "Wpisz symbol lub numer NIP podmiotu", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void buttonZamianaJednostek_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                using (var form = new FormKonwersjaJednostek())
                {
                    // The form is modal. Nothing is reloaded here, because the unit mapping reads
                    // the dictionary itself for each document during import.
                    form.ShowDialog();
                    form.Close();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
