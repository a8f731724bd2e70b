/*
 * Holds SferaTestowa, the shared setup for every test that talks to the ERP, and NexoHelperTests,
 * which checks NexoHelperCore's connection, login, contractor and product handling on a fresh
 * database. Uruchom opens the session, logs in, clears the worker and resets every import setting.
 * Each test class in the "Sfera" collection calls it from its constructor, so static state does
 * not carry over between tests. ZbierajLog must come after Uruchom, because Uruchom sets Worker to
 * null. The tests add contractors from both input shapes, PreKlient and AddressData, and products
 * from both, PreTowar and DocumentItem, then find them again under each recognition key.
 */
using erpLinker_EDI_XML;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Bank;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Slowniki;
using NexoHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// Connects to the ERP stand-in and sets the import settings the way the program does.
    /// NexoHelperCore keeps its connection, settings and worker in static members, so every test
    /// class using it is in the collection "Sfera", whose tests run one at a time.
    /// </summary>
    internal static class SferaTestowa
    {
        /// <summary>
        /// MainWindow's start (UruchomSfere, then ZalogujOperatoraSfery with the seeded operator),
        /// then NexoHelper.Ustawienia as PobierzUstawieniaImportu sets them from the window's
        /// starting choices. Each call gives a fresh database.
        /// </summary>
        internal static void Uruchom()
        {
            NexoHelperCore.UruchomSfere("localhost", "Nexo_Test", true, "sa", "");
            // The login uses the session opened by the call above; the seeded operator has an
            // empty password, and a wrong one is refused.
            NexoHelperCore.ZalogujOperatoraSfery("Szef", "");
            // Drops any worker an earlier test attached, so this test's imports do not report into
            // another test's list.
            NexoHelperCore.Worker = null;

            // Ustawienia is static and tests change it freely, so every field a test may touch is
            // set back here. The import tests rely on these values, such as NIP for contractors
            // and Symbol for products.
            Ustawienia.DomyslnyTypDokumentu = ETypDokumentu_HandloMag.Faktura_VAT_Zakupu;
            Ustawienia.RozpoznajTowaryWg = ERozpoznajTowaryWg.Symbol;
            Ustawienia.RodzajAsor = ERodzajAsor.Towar;
            Ustawienia.RozpoznajKontrahentaWg = ERozpoznajKontrahentaWg.NIP;
            Ustawienia.NadpisujTypDokumentu = false;
            Ustawienia.AktualizujKontrahentow = true;
            Ustawienia.UstawiajPodmiotOSymbolu = null;
            Ustawienia.OddzialSymbol = "CENTRALA";
            Ustawienia.MagazynSymbol = "MAG";
            // Off, so a warehouse named in a file must exist; tests that use a file naming another
            // warehouse turn it on.
            Ustawienia.MagazynNadpisuj = false;
            Ustawienia.DokumentLiczonyOdNetto = true;
            Ustawienia.IgnorujJm = false;
            Ustawienia.IgnorujFormePlatnosci = false;
            // These are the statuses ImportFakturTests replaces with deferred ones, to show that
            // its own settings are applied.
            Ustawienia.StatusDokumentuSp = EStatusDokumentuSp.W_Wydany;
            Ustawienia.StatusDokumentuZak = EStatusDokumentuZak.P_Przyjety;
            Ustawienia.StatusDokumentuZk = EStatusDokumentuZk.B_BezRezerwacji;
        }

        /// <summary>
        /// Fetches any manager or data object of the logged-in session; it is usable only after
        /// Uruchom.
        /// </summary>
        internal static T Menedzer<T>() => NexoHelperCore.sfera.PodajObiektTypu<T>();

        /// <summary>Sets a worker as MainWindow does and collects the log messages it is sent.</summary>
        internal static List<string> ZbierajLog()
        {
            var log = new List<string>();
            // WorkerReportsProgress must be on, because BackgroundWorker.ReportProgress throws
            // otherwise.
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            // Only WiadomoscLoga states with text are kept; other progress reports are ignored.
            worker.ProgressChanged += (s, e) => { if (e.UserState is WiadomoscLoga w && w.Wiadomosc != null) log.Add(w.Wiadomosc); };
            NexoHelperCore.Worker = worker;
            return log;
        }
    }

    /// <summary>
    /// NexoHelperCore on the ERP stand-in: connection, contractors and products.
    /// </summary>
    [Collection("Sfera")]
    public class NexoHelperTests
    {
        /// <summary>
        /// A fresh database with default settings for every test.
        /// </summary>
        public NexoHelperTests() => SferaTestowa.Uruchom();

        /// <summary>
        /// The tax ID carries a prefix, spaces and dashes, and is stored as the ten digits
        /// 5261040828.
        /// </summary>
        static PreKlient Alfa() => new PreKlient
        {
            Symbol = "ALFA",
            Nazwa = "Hurtownia Alfa",
            NazwaPelna = "Hurtownia Alfa Sp. z o.o.",
            NIP = "PL 526-104-08-28",
            Email = "biuro@alfa.pl",
            Telefon = "600-100-200",
            AdresGlowny = new PreAdres { Ulica = "Polna 5", Kod = "00-001", Miasto = "Warszawa", Panstwo = "Polska" }
        };

        /// <summary>
        /// The VAT text "8.00%" is stored as rate 8 for both sale and purchase, and the unit "kg"
        /// matches an existing unit.
        /// </summary>
        static PreTowar Mlotek() => new PreTowar
        {
            Symbol = "MLT-1",
            Nazwa = "Młotek",
            KodKreskowy = "5901234123457",
            JM = "kg",
            Vat = "8.00%",
            KodCN = "8205 20 00",
            PKWiU = "25.73.30.0",
            CenaKartotekowaNetto = 19.99m
        };

        [Fact]
        public void Polaczenie_maCentraleZMagazynemIWlasnaFirme()
        {
            Assert.Equal("Nexo_Test", NexoHelperCore.sfera.PodajPolaczenie().Database);
            // The fresh database has one headquarters with one warehouse, MAG, and no branches;
            // the lookup by symbol ignores case.
            var centrala = SferaTestowa.Menedzer<ICentrale>().Dane.Wszystkie().Single();
            Assert.Equal("CENTRALA", centrala.Symbol);
            Assert.Equal(new[] { "MAG" }, centrala.Magazyny.Select(m => m.Symbol));
            Assert.Empty(SferaTestowa.Menedzer<IOddzialy>().Dane.Wszystkie());
            Assert.Same(centrala, NexoHelperCore.ZnajdzJednostkeOrganizacyjna("centrala"));
            // The NIP given at the start must be the own company's.
            Assert.True(NexoHelperCore.czyNipPoprawny("521-300-00-19"));
            // A NIP that is not the own company's is refused.
            Assert.False(NexoHelperCore.czyNipPoprawny("526-104-08-28"));
        }

        [Fact]
        public void Polaczenie_nieZostawiaDanychPolaczeniaWPlikuTymczasowym()
        {
            // A fresh random name, so a temp file holding it could only come from this call.
            var baza = "Nexo_" + Guid.NewGuid().ToString("N");
            NexoHelperCore.UruchomSfere("localhost", baza, false, "sa", "tajne");

            Assert.Equal(baza, NexoHelperCore.sfera.PodajPolaczenie().Database);
            // The check fails if any temp file's whole content is the database name. Lengths are
            // compared first, so only files whose size equals the name's length are read.
            Assert.DoesNotContain(Directory.GetFiles(Path.GetTempPath()), f => new FileInfo(f).Length == baza.Length && File.ReadAllText(f) == baza);
        }

        [Fact]
        public void Logowanie_zlymHaslem_jestOdrzucone()
        {
            // A wrong password throws ArgumentException carrying the ERP's message.
            var e = Assert.Throws<ArgumentException>(() => NexoHelperCore.ZalogujOperatoraSfery("Szef", "tajne"));
            Assert.Equal("Nieprawidłowa nazwa lub hasło użytkownika.", e.Message);
        }

        /// <summary>
        /// Matching ignores case. A name matches either the short or the full name. A NIP matches
        /// with or without a prefix, dashes and spaces. An e-mail is trimmed. Dowolny finds the
        /// contractor by any of the keys.
        /// </summary>
        [Theory]
        [InlineData(ERozpoznajKontrahentaWg.Symbol, "alfa")]
        [InlineData(ERozpoznajKontrahentaWg.Nazwa, "HURTOWNIA ALFA")]
        [InlineData(ERozpoznajKontrahentaWg.Nazwa, "Hurtownia Alfa Sp. z o.o.")]
        [InlineData(ERozpoznajKontrahentaWg.NIP, "5261040828")]
        [InlineData(ERozpoznajKontrahentaWg.NIP, "526-104-08-28")]
        [InlineData(ERozpoznajKontrahentaWg.NIP, "pl 526 104 08 28")]
        [InlineData(ERozpoznajKontrahentaWg.EMail, " Biuro@Alfa.pl")]
        [InlineData(ERozpoznajKontrahentaWg.Dowolny, "ALFA")]
        [InlineData(ERozpoznajKontrahentaWg.Dowolny, "biuro@alfa.pl")]
        public void ZnajdzPodmiot_poKluczu(ERozpoznajKontrahentaWg klucz, string wartosc)
        {
            var alfa = NexoHelperCore.DodajPodmiot(Alfa());

            // Same instance: the lookup returns the very entity the add returned.
            Assert.Same(alfa, NexoHelperCore.ZnajdzPodmiot(wartosc, klucz));
        }

        [Theory]
        [InlineData(ERozpoznajKontrahentaWg.Symbol)]
        [InlineData(ERozpoznajKontrahentaWg.Nazwa)]
        [InlineData(ERozpoznajKontrahentaWg.NIP)]
        [InlineData(ERozpoznajKontrahentaWg.EMail)]
        [InlineData(ERozpoznajKontrahentaWg.Dowolny)]
        public void ZnajdzKontrahenta_zKlientaPlikuIZAdresu(ERozpoznajKontrahentaWg wg)
        {
            var alfa = NexoHelperCore.DodajPodmiot(Alfa());
            // Set after the add, so only the lookups use it.
            Ustawienia.RozpoznajKontrahentaWg = wg;

            // Both input shapes carry every key, so each recognition setting picks its own field
            // and still finds ALFA.
            Assert.Same(alfa, NexoHelperCore.ZnajdzKontrahenta(Alfa()));
            Assert.Same(alfa, NexoHelperCore.ZnajdzKontrahenta(new AddressData { Reference = "ALFA", CompanyName = "Hurtownia Alfa", TaxID = "526-104-08-28", Email = "biuro@alfa.pl" }));
        }

        [Fact]
        public void DodajIAktualizujPodmiot_zKlientaPliku()
        {
            var alfa = NexoHelperCore.DodajPodmiot(Alfa());
            var zmiana = Alfa();
            // The same e-mail with a trailing space, and a new phone number written with spaces.
            zmiana.Email = "biuro@alfa.pl ";
            zmiana.Telefon = "601 200 300";
            zmiana.AdresGlowny.Ulica = "Leśna 1";
            // AktualizujPodmiot returns the entity to use from then on; the asserts work on that
            // returned value.
            alfa = NexoHelperCore.AktualizujPodmiot(zmiana, alfa);

            // The symbol and names stay, and the tax ID is kept as digits only. The street comes
            // from the update, while the postcode, city and country remain.
            Assert.Equal(("ALFA", "Hurtownia Alfa", "Hurtownia Alfa Sp. z o.o.", "5261040828"), (alfa.Sygnatura.PelnaSygnatura, alfa.NazwaSkrocona, alfa.AdresPodstawowy.Nazwa, alfa.NIP));
            var adres = alfa.AdresPodstawowy.Szczegoly;
            Assert.Equal(("Leśna 1", "00-001", "Warszawa", "Polska"), (adres.Ulica, adres.KodPocztowy, adres.Miejscowosc, alfa.AdresPodstawowy.Panstwo.Nazwa));
            // The same e-mail is not added again; a second phone is added, not primary.
            Assert.Equal(new[] { "e-mail biuro@alfa.pl True", "telefon 600100200 True", "telefon 601200300 False" },
                alfa.Kontakty.Select(k => $"{k.Rodzaj.Nazwa} {k.Wartosc} {k.Podstawowy}"));
            // The own company plus ALFA: the update changed the record instead of adding another.
            Assert.Equal(2, SferaTestowa.Menedzer<IPodmioty>().Dane.Wszystkie().Count());
        }

        [Fact]
        public void DodajIAktualizujPodmiot_zAdresuEDocument()
        {
            // A local builder, so the add and the update get equal but separate objects.
            AddressData Delta() => new AddressData
            {
                Reference = "DELTA", CompanyName = "Delta SA", TaxID = "729-000-10-46", Street = "Długa", StreetNumber = "7",
                PostCode = "90-001", City = "Łódź", Country = "PL", Email = "faktury@delta.pl", Phone = "42 600 70 80",
                BankAccount_Number = "12 1140 2004 0000 3002 0135 5387", BankAccount_BIC = "BREXPLPW"
            };
            // Updating with the same data the subject was added with must not duplicate its
            // contacts, accounts or SWIFT codes.
            var delta = NexoHelperCore.AktualizujPodmiot(Delta(), NexoHelperCore.DodajPodmiot(Delta()));
            // With no company name the subject becomes a person, and the first and last name,
            // joined with a space, become the short name.
            var osoba = NexoHelperCore.DodajPodmiot(new AddressData { FirstName = "Jan", LastName = "Kowalski", City = "Kraków" });

            Assert.Equal(("DELTA", "Delta SA", "Delta SA", "7290001046"), (delta.Sygnatura.PelnaSygnatura, delta.NazwaSkrocona, delta.Firma.Nazwa, delta.NIP));
            var adres = delta.AdresPodstawowy.Szczegoly;
            // The street and house number stay separate, and the country code PL is stored as the
            // country Polska.
            Assert.Equal(("Długa", "7", "90-001", "Łódź", "Polska"), (adres.Ulica, adres.NrDomu, adres.KodPocztowy, adres.Miejscowosc, delta.AdresPodstawowy.Panstwo.Nazwa));
            // The phone is stored as digits only, and each contact appears once despite the second
            // pass.
            Assert.Equal(new[] { "e-mail faktury@delta.pl", "telefon 426007080" }, delta.Kontakty.Select(k => $"{k.Rodzaj.Nazwa} {k.Wartosc}"));
            var rachunek = delta.Rachunki.Single();
            // The account number loses its spaces. The BIC serves both as the account's name and
            // as its SWIFT code, and only one SWIFT record exists after both passes.
            Assert.Equal(("12114020040000300201355387", "BREXPLPW", "BREXPLPW"), (rachunek.Numer, rachunek.Nazwa, rachunek.KodSWIFT.Kod));
            Assert.Single(SferaTestowa.Menedzer<IKodySWIFT>().Dane.Wszystkie());
            Assert.Equal(("Jan Kowalski", "Jan", "Kowalski", "Kraków"), (osoba.NazwaSkrocona, osoba.Osoba.Imie, osoba.Osoba.Nazwisko, osoba.AdresPodstawowy.Szczegoly.Miejscowosc));
        }

        [Fact]
        public void KontrahentZUE_dostajeNipUE_aPolskiNip()
        {
            // Three tax IDs: plain digits with a foreign country given in English; a lower-case
            // prefixed ID with dashes and a Polish country name; and a PL-prefixed Polish ID.
            var zPliku = NexoHelperCore.DodajPodmiot(new PreKlient { Symbol = "BETA", Nazwa = "Beta GmbH", NIP = "123456789", AdresGlowny = new PreAdres { Panstwo = "Germany" } });
            var zAdresu = NexoHelperCore.DodajPodmiot(new AddressData { CompanyName = "Gamma GmbH", TaxID = "de 987-654-321", Country = "Niemcy" });
            var polski = NexoHelperCore.DodajPodmiot(new AddressData { CompanyName = "Delta SA", TaxID = "PL 729-000-10-46" });

            // The foreign contractor from the file gets the country prefix added to NIPUE, and its
            // registration country by its Polish name.
            Assert.Equal(("DE123456789", "Niemcy"), (zPliku.NIPUE, zPliku.PanstwoRejestracji.Nazwa));
            // The Polish tax ID loses its PL prefix and leaves NIPUE empty.
            Assert.Equal(("7290001046", ""), (polski.NIP, polski.NIPUE));
            // The prefixed foreign ID is upper-cased and stripped of dashes; it marks the subject
            // as an EU taxpayer and leaves NIP empty.
            Assert.Equal(("DE987654321", true, "Niemcy", ""), (zAdresu.NIPUE, zAdresu.PodatnikUE, zAdresu.PanstwoRejestracji.Nazwa, zAdresu.NIP));
            // A lookup by NIP also finds a foreign ID, ignoring case.
            Assert.Same(zAdresu, NexoHelperCore.ZnajdzPodmiot("de987654321", ERozpoznajKontrahentaWg.NIP));
        }

        /// <summary>
        /// Every key matches ignoring case; PW1 to PW8 each search one custom field, and PW_dowolne
        /// searches any of them.
        /// </summary>
        [Theory]
        [InlineData(ERozpoznajTowaryWg.Symbol, "mlt-1")]
        [InlineData(ERozpoznajTowaryWg.NazwaTowaru, "MŁOTEK")]
        [InlineData(ERozpoznajTowaryWg.KodKreskowy, "5901234123457")]
        [InlineData(ERozpoznajTowaryWg.SymbolUDostawcy, "dost-1")]
        [InlineData(ERozpoznajTowaryWg.Opis, "Młotek stalowy")]
        [InlineData(ERozpoznajTowaryWg.Uwagi, "UWAGI")]
        [InlineData(ERozpoznajTowaryWg.PW1, "p1")]
        [InlineData(ERozpoznajTowaryWg.PW2, "p2")]
        [InlineData(ERozpoznajTowaryWg.PW3, "p3")]
        [InlineData(ERozpoznajTowaryWg.PW4, "p4")]
        [InlineData(ERozpoznajTowaryWg.PW5, "p5")]
        [InlineData(ERozpoznajTowaryWg.PW6, "p6")]
        [InlineData(ERozpoznajTowaryWg.PW7, "p7")]
        [InlineData(ERozpoznajTowaryWg.PW8, "P8")]
        [InlineData(ERozpoznajTowaryWg.PW_dowolne, "P5")]
        public void ZnajdzTowar_poKluczu(ERozpoznajTowaryWg klucz, string wartosc)
        {
            // Added from the file's fields, then found by symbol so the fields the import leaves
            // empty can be filled.
            NexoHelperCore.DodajTowar(Mlotek());
            var mlotek = NexoHelperCore.ZnajdzTowar("MLT-1", ERozpoznajTowaryWg.Symbol);
            // Fields the import never fills; users fill them in the ERP.
            mlotek.Opis = "Młotek stalowy";
            mlotek.Uwagi = "uwagi";
            mlotek.DaneAsortymentuDlaPodmiotow.Add(new DaneAsortymentuDlaPodmiotu { Symbol = "DOST-1" });
            // Sets PoleWlasne1 to PoleWlasne8 by reflection to "p1" to "p8", one value per custom
            // field.
            for (int i = 1; i <= 8; i++)
                typeof(PolaWlasne).GetProperty("PoleWlasne" + i).SetValue(mlotek.PolaWlasne, "p" + i);

            Assert.Same(mlotek, NexoHelperCore.ZnajdzTowar(wartosc, klucz));
        }

        [Theory]
        [InlineData(ERozpoznajTowaryWg.Symbol, "MLT-1", null, null)]
        [InlineData(ERozpoznajTowaryWg.KodKreskowy, null, "5901234123457", null)]
        [InlineData(ERozpoznajTowaryWg.NazwaTowaru, null, null, "Młotek")]
        [InlineData(ERozpoznajTowaryWg.Dowolne, "X-9", null, "MŁOTEK")]
        public void ZnajdzTowar_zPozycjiPlikuIEDocument(ERozpoznajTowaryWg wg, string symbol, string ean, string nazwa)
        {
            NexoHelperCore.DodajTowar(Mlotek());
            Ustawienia.RozpoznajTowaryWg = wg;

            // The same search from a file line and from an EDocument item, each given only the
            // fields the setting needs. Under Dowolne, an unknown symbol does not stop a match by
            // name. ?. turns a miss into a null symbol for the assert.
            Assert.Equal("MLT-1", NexoHelperCore.ZnajdzTowar(new PreTowar { Symbol = symbol, KodKreskowy = ean, Nazwa = nazwa })?.Symbol);
            Assert.Equal("MLT-1", NexoHelperCore.ZnajdzTowar(new DocumentItem { SKU = symbol, EAN = ean, Name = nazwa })?.Symbol);
        }

        [Fact]
        public void DodajTowar_zPozycjiPliku()
        {
            // Usluga makes the new record a service.
            Ustawienia.RodzajAsor = ERodzajAsor.Usluga;
            NexoHelperCore.DodajTowar(Mlotek());

            var towar = NexoHelperCore.ZnajdzTowar(new PreTowar { Symbol = "MLT-1" });
            Assert.Same(SferaTestowa.Menedzer<IRodzajeAsortymentu>().DaneDomyslne.Usluga, towar.Rodzaj);
            // The VAT text "8.00%" gives rate 8 for both sale and purchase, and the barcode
            // becomes the basic unit's main code.
            Assert.Equal(("Młotek", "kg", "8", "8", "5901234123457"),
                (towar.Nazwa, towar.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Symbol, towar.StawkaVatSprzedaz.Symbol, towar.StawkaVatKupno.Symbol, towar.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod));
            // The file's net list price becomes the record price, and the CN and PKWiU codes are
            // copied as given.
            Assert.Equal((19.99m, "8205 20 00", "25.73.30.0"), (towar.CenaEwidencyjna, towar.KodCN, towar.PKWiU));
        }

        [Fact]
        public void DodajTowar_zPozycjiEDocument()
        {
            var pozycja = new DocumentItem { SKU = "USL-1", Name = "Montaż", Type = EDocumentItemType.Services, TaxRate = 23, EAN = "2000000000015", UnitPrice = 150m, CodeCN = "9999", PKWiU = "43.21", CodeGTU = "GTU 12" };
            // The item's type Services makes a service, although RodzajAsor is still Towar from
            // Uruchom.
            NexoHelperCore.DodajTowar(pozycja);
            // Set after the add, so the lookup goes by barcode.
            Ustawienia.RozpoznajTowaryWg = ERozpoznajTowaryWg.KodKreskowy;

            var towar = NexoHelperCore.ZnajdzTowar(pozycja);
            Assert.True(towar.Rodzaj.CzyUsluga());
            // No unit given: the default "szt".
            Assert.Equal(("Montaż", "szt", "23", 150m), (towar.Nazwa, towar.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Symbol, towar.StawkaVatSprzedaz.Symbol, towar.CenaEwidencyjna));
            // CN and PKWiU are copied as given, and the GTU text ends up as the JPK group number
            // 2048.
            Assert.Equal(("9999", "43.21", 2048), (towar.KodCN, towar.PKWiU, towar.GrupaAsortymentuJpkVat));
        }

        [Theory]
        [InlineData("kg", "kg", 2)]
        [InlineData("KILOGRAM", "kg", 2)]
        [InlineData("paleta", "paleta", 3)]
        public void JednostkaTowaru_znalezionaLubRazUtworzona(string jm, string symbol, int jednostek)
        {
            // One product from each input shape, both with the same unit text.
            NexoHelperCore.DodajTowar(new PreTowar { Symbol = "A", Nazwa = "A", JM = jm });
            NexoHelperCore.DodajTowar(new DocumentItem { SKU = "B", Name = "B", UnitOfMeasure = jm });

            Assert.Equal(new[] { symbol, symbol }, SferaTestowa.Menedzer<IAsortymenty>().Dane.Wszystkie().Select(a => a.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Symbol));
            // The fresh database has two units. "kg" and "KILOGRAM" both reuse the existing kg,
            // while an unknown unit is created once and shared by both products, making three.
            Assert.Equal(jednostek, SferaTestowa.Menedzer<IJednostkiMiar>().Dane.Wszystkie().Count());
        }

        [Fact]
        public void ZnajdzTowar_bezSymbolu_zglaszaPustePole()
        {
            // With Symbol recognition and no symbol given, the lookup throws SystemException
            // instead of returning null.
            var e = Assert.Throws<SystemException>(() => NexoHelperCore.ZnajdzTowar(new PreTowar { Nazwa = "Młotek" }));
            Assert.Equal("Nie można wyszukać towaru polu Symbol, ponieważ jest on pusty", e.Message);
        }
    }
}
