using ApiNexoDodatki;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// Program-wide data: version, links, the licence check and the maker's online services.
    /// </summary>
    public static class UstawieniaGlobalne
    {
        public static string Wersja = typeof(UstawieniaGlobalne).Assembly.GetName().Version.ToString();
        public static string LinkKup = "https://www.vendor.example";
        public static string LinkPobierz = "https://www.vendor.example";

        /// <summary>
        /// Licence key typed in StartWindow; the licence server checks it together with the NIP.
        /// </summary>
        public static string KluczLicencji = "";

        public static Api ApiZenrilor = new Api();

        public static DaneDodatku Pobierz_DaneDodatku()
        {
            return new DaneDodatku { Symbol = "Imp_XML_Nexo" };
        }

        /// <summary>
        /// False means demo mode: at most 5 documents with 3 positions each per import.
        /// </summary>
        public static bool CzyWaznaLicencja(string nip)
        {
            return ApiZenrilor.CzyWaznaLicencja(Pobierz_DaneDodatku().Symbol, nip, KluczLicencji);
        }
    }

    /// <summary>
    /// Connection and operator data given in StartWindow, read by MainWindow when it starts Sfera.
    /// </summary>
    public static class DanePolaczeniaZeStartu
    {
        public static string Serwer { get; set; }
        /// <summary>
        /// True: Windows login to the SQL server; false: SQL login with BazaUser and BazaPassword.
        /// </summary>
        public static bool Autentykacja { get; set; }
        public static string BazaUser { get; set; }
        public static string BazaPassword { get; set; }
        public static string LoginNexo { get; set; }
        public static string HasloNexo { get; set; }
    }
}
