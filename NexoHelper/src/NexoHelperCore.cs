/*
 * Manages one process-wide connection handle held in static members. UruchomSfere first closes any
 * previous handle, builds connection data, round-trips it through a temporary startup file and
 * connects with UI access turned off. ZalogujOperatoraSfery must run after that: it checks the
 * credentials, logs the operator in and fills the partial class's manager fields from the handle.
 * ZakonczSfere closes the connection and disposes and clears the handle, after which login calls
 * throw until a new connection is made.
 */
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Sfera;
using InsERT.Moria.Slowniki;
using InsERT.Moria.Waluty;
using InsERT.Mox.Product;
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Concurrent;
using Convert = System.Convert;
using String = System.String;
using System.Runtime.CompilerServices;
using InsERT.Moria.Kasa;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Set only by UruchomSfere and reset to null by ZakonczSfere; a null value means no
        /// connection and makes ZalogujOperatoraSfery throw.
        /// </summary>
        public static Uchwyt sfera { get; private set; }

        public static BackgroundWorker Worker { get; set; } = null;

        /// <summary>
        /// Defaults give authentication true, user "sa" and an empty password. If connecting
        /// throws, sfera stays null, because ZakonczSfere has already cleared it.
        /// </summary>
        public static void UruchomSfere (string serwer, string baza, bool autentykacja = true, string user = "sa", string pass = "")
        {
            // Zakaczamy poprzednią sferę jeżeli takowa jest uruchomiona
            ZakonczSfere();

            // Ścieżka do pliku przechowywanego tymczasowo
            string bufor = Path.GetTempFileName();

            if (!File.Exists(bufor))
            {
                File.Create(bufor).Dispose();
            }

            // Zapisujemy do tymczasowego pliku parametry połączenia
            var cfg = DanePolaczenia.Jawne(serwer, baza, autentykacja, user, pass);
            // Connection data goes through a temp file of its own, deleted as soon as it is read
            // back, so the password is not left on disk.
            try
            {
                // cfg is replaced by the data read back, so the connection uses the values exactly
                // as parsed from the file.
                cfg.ZapiszDoTestowegoPlikuStartowego(bufor);

                // Wczytujemy informacje o połączeniu z pliku tymczasowego
                cfg = DanePolaczenia.WczytajZTestowegoPlikuStartowego(bufor);
            }
            finally
            {
                // Runs even when writing or reading the file throws.
                File.Delete(bufor);
            }

            // Próba połączenia do Sfery
            var menedzerPolaczen = new MenedzerPolaczen
            {
                DostepDoUI = false,

            };
            sfera = menedzerPolaczen.Polacz(cfg,ProductId.Subiekt);
        }

        public static void ZalogujOperatoraSfery(string login, string loginPass)
        {
            if (sfera != null)
            {
                // The credentials are checked first with the password as given; a mismatch throws
                // before any login or manager lookup takes place.
                if (!sfera.SprawdzHaslo(login, loginPass))
                {
                    throw new ArgumentException("Nieprawidłowa nazwa lub hasło użytkownika.");
                }

                // An empty password is passed to the login as null, while the check above still
                // used the empty string.
                if (loginPass == "")
                    loginPass = null;
                sfera.ZalogujOperatora(login, loginPass);

                //Inicialziacja Managerów
                managerPodmiotow = sfera.PodajObiektTypu<IPodmioty>();
                managerAsortymentow = sfera.PodajObiektTypu<IAsortymenty>();
                managerVat = sfera.PodajObiektTypu<IStawkiVat>();
                managerPanstw = sfera.PodajObiektTypu<IPanstwa>();
                managerJM = sfera.PodajObiektTypu<IJednostkiMiar>();
                managerRodzajuAsortymentu = sfera.PodajObiektTypu<IRodzajeAsortymentu>();
                szablony = sfera.PodajObiektTypu<ISzablonyAsortymentu>();
                managerFormyPlatnosci = sfera.PodajObiektTypu<IFormyPlatnosci>();
                spDokManager = sfera.PodajObiektTypu<IDokumentySprzedazy>();
                zakDokManager = sfera.PodajObiektTypu<IDokumentyZakupu>();
                pzManager = sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>();
                wzManager = sfera.PodajObiektTypu<IWydaniaZewnetrzne>();
                zdManager = sfera.PodajObiektTypu<IZamowieniaDoDostawcow>();
                zkManager = sfera.PodajObiektTypu<IZamowieniaOdKlientow>();
                rwManager = sfera.PodajObiektTypu<IRozchodyWewnetrzne>();
                pwManager = sfera.PodajObiektTypu<IPrzychodyWewnetrzne>();
                sposobyDostawManager = sfera.PodajObiektTypu<ISposobyDostaw>();
                centraleManager = sfera.PodajObiektTypu<ICentrale>();
                oddzialyManager = sfera.PodajObiektTypu<IOddzialy>();
                magazynyManager = sfera.PodajObiektTypu<IMagazyny>();
                // Unlike the other assignments, this keeps the DaneDomyslne property of the
                // looked-up object rather than the object itself.
                statusyDD = sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                managerWalut = sfera.PodajObiektTypu<IWaluty>();
                transVatManager = sfera.PodajObiektTypu<ITransakcjeHandlowe>();
                managerKategoriDok = sfera.PodajObiektTypu<IKategorieDokumentow>();
                return;
            }
            else
                throw brakSfery;
        }
        /// <summary>
        /// Does nothing when no handle exists, so UruchomSfere can call it before every new
        /// connection.
        /// </summary>
        public static void ZakonczSfere ()
        {
            if (sfera != null)
            {
                try
                {
                    if (sfera != null)
                    {
                        sfera.PodajPolaczenie().Close();
                    }
                }
                catch
                {
                    // Any failure while closing is ignored; the handle is still disposed below.
                }
                finally
                {
                    // Disposal and clearing happen whether Close succeeded or threw, so a later
                    // UruchomSfere always starts from a null handle.
                    sfera.Dispose();
                    sfera = null;
                }
            }
        }
    }
}
