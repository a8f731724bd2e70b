/*
 * Tests ImportujFakture, the import of PreDokument files, against a fresh ERP database. The
 * constructor starts the session, resets the static settings and attaches a log collector.
 * Importuj then reads a sample, lets a test change it, settles its document type the way the
 * import worker does, and imports it. Tests change the static Ustawienia before calling Importuj;
 * the next test's constructor sets them back. The cases cover eleven document types with their
 * stored statuses, duplicates, missing products, gross pricing, line values, foreign services, an
 * advance payment, currency, the warehouse override, the demo limit, contractor updates and
 * payment form.
 */
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Slowniki;
using NexoHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// The program's main job on the ERP stand-in: a PreDokument file (MainWindow's first layout)
    /// is written into the ERP by ImportujFakture, with its log going through the worker.
    /// </summary>
    [Collection("Sfera")]
    public class ImportFakturTests
    {
        /// <summary>
        /// Log messages the worker reports; one test compares the whole list, so the import must
        /// report nothing else in that case.
        /// </summary>
        readonly List<string> log;

        public ImportFakturTests()
        {
            // Uruchom sets Worker to null, so ZbierajLog has to follow it or the collector would
            // be dropped.
            SferaTestowa.Uruchom();
            log = SferaTestowa.ZbierajLog();
        }

        /// <summary>Reads the file (changed by zmien, if given) and imports it as MainWindow's import worker does.</summary>
        static string Importuj(string plik, bool demo = false, Action<PreDokument> zmien = null)
        {
            var dok = KulturaTestow.Wczytaj<PreDokument>("Import/" + plik);
            // The change runs before the type is settled, so a test can clear TypDokumentu and get
            // the default type.
            zmien?.Invoke(dok);
            // The file's type is kept unless it has none or NadpisujTypDokumentu is on. The theory
            // below sets only DomyslnyTypDokumentu and expects that type back, so PreDokument.xml
            // carries no type of its own.
            if (dok.TypDokumentu == null || Ustawienia.NadpisujTypDokumentu)
                dok.TypDokumentu = Ustawienia.DomyslnyTypDokumentu;
            return NexoHelperCore.ImportujFakture(dok, demo);
        }

        /// <summary>
        /// Six managers are enough for every class the theory below expects.
        /// </summary>
        static IEnumerable<Dokument> Dokumenty() => new IEnumerable<Dokument>[]
        {
            SferaTestowa.Menedzer<IDokumentySprzedazy>().Dane.Wszystkie(), SferaTestowa.Menedzer<IDokumentyZakupu>().Dane.Wszystkie(),
            SferaTestowa.Menedzer<IZamowieniaOdKlientow>().Dane.Wszystkie(), SferaTestowa.Menedzer<IPrzyjeciaZewnetrzne>().Dane.Wszystkie(),
            SferaTestowa.Menedzer<IWydaniaZewnetrzne>().Dane.Wszystkie(), SferaTestowa.Menedzer<IZamowieniaDoDostawcow>().Dane.Wszystkie()
        }.SelectMany(d => d);

        /// <summary>
        /// Looks a document up by the number the import returned; Single fails if none, or more
        /// than one, match.
        /// </summary>
        static Dokument Zapisany(string numer) => Dokumenty().Single(d => d.NumerWewnetrzny.PelnaSygnatura == numer);

        /// <summary>
        /// Each row gives the target type, the expected ERP class, the returned number, whether the
        /// contractor is the seller, and the name of the default status the document should carry,
        /// or null where it carries none.
        /// </summary>
        [Theory]
        [InlineData(ETypDokumentu_HandloMag.Faktura_VAT_Zakupu, typeof(DokumentDZ), "FZ 1", true, nameof(IStatusyDokumentowDaneDomyslne.Zakup_OdlozoneOdebranie))]
        [InlineData(ETypDokumentu_HandloMag.Przyjecie_Zewnetrzne, typeof(DokumentPZ), "PZ 1", true, nameof(IStatusyDokumentowDaneDomyslne.Przychod_Odlozony))]
        [InlineData(ETypDokumentu_HandloMag.Zwrot_Od_Klienta, typeof(DokumentPZ), "PZV 1", true, nameof(IStatusyDokumentowDaneDomyslne.Przychod_Odlozony))]
        [InlineData(ETypDokumentu_HandloMag.Zamowienie_Do_Dostawcy, typeof(DokumentZD), "ZD 1", false, null)]
        [InlineData(ETypDokumentu_HandloMag.Faktura_VAT_Sprzedazy, typeof(DokumentDS), "FS 1", false, nameof(IStatusyDokumentowDaneDomyslne.Sprzedaz_OdlozoneWykonanie))]
        [InlineData(ETypDokumentu_HandloMag.Paragon, typeof(DokumentDS), "PA 1", false, nameof(IStatusyDokumentowDaneDomyslne.Sprzedaz_OdlozoneWykonanie))]
        [InlineData(ETypDokumentu_HandloMag.Rezerwacja, typeof(DokumentDS), "FZAL 1", false, null)]
        [InlineData(ETypDokumentu_HandloMag.Zamowienie_Od_Klienta, typeof(DokumentZK), "ZK 1", false, nameof(IStatusyDokumentowDaneDomyslne.ZamowienieOdKlienta_RezerwacjaStanu))]
        [InlineData(ETypDokumentu_HandloMag.Oferta_Sprzedazy, typeof(DokumentZK), "PRO 1", false, nameof(IStatusyDokumentowDaneDomyslne.ZamowienieOdKlienta_RezerwacjaStanu))]
        [InlineData(ETypDokumentu_HandloMag.Wydanie_Zewnetrzne, typeof(DokumentWZ), "WZ 1", false, nameof(IStatusyDokumentowDaneDomyslne.Rozchod_Odlozony))]
        [InlineData(ETypDokumentu_HandloMag.Zwrot_Do_Dostawcy, typeof(DokumentWZ), "WZV 1", false, nameof(IStatusyDokumentowDaneDomyslne.Rozchod_Odlozony))]
        public void ImportujFakture_kazdyTyp(ETypDokumentu_HandloMag typ, Type rodzaj, string numer, bool kontrahentSprzedawca, string status)
        {
            // These statuses differ from the ones Uruchom sets. A deferred or reserving status on
            // the stored document therefore shows that the settings were applied rather than the
            // defaults.
            Ustawienia.DomyslnyTypDokumentu = typ;
            Ustawienia.StatusDokumentuZak = EStatusDokumentuZak.O_Odlozony;
            Ustawienia.StatusDokumentuSp = EStatusDokumentuSp.O_Odlozony;
            Ustawienia.StatusDokumentuZk = EStatusDokumentuZk.S_RezerwacjaStanu;

            Assert.Equal(numer, Importuj("PreDokument.xml"));

            var dok = Zapisany(numer);
            Assert.IsType(rodzaj, dok);
            // The contractor, the file's own number and the warehouse from the settings are the
            // same for every type.
            Assert.Equal(("Hurtownia Alfa", "FV/7/2024", "MAG"), (dok.Podmiot.NazwaSkrocona, dok.NumerZewnetrzny, dok.Magazyn.Symbol));
            // The contractor sells on purchase and receipt documents; otherwise the own company does.
            Assert.Equal(kontrahentSprzedawca ? "Hurtownia Alfa" : "Moja Firma", dok.PodmiotSprzedawca().NazwaSkrocona);
            Assert.Equal(new[] { "MLT-1 2 szt 23", "GW-8 1,5 kg 8" }, dok.Pozycje.Select(p => $"{p.AsortymentWybrany.Symbol} {p.Ilosc} {p.JednostkaMiaryAs.JednostkaMiary.Symbol} {p.StawkaVat.Symbol}"));
            // A net of 51.00 at 23% and 8% with 7.23 VAT splits only as 21.00 + 30.00: 4.83 + 2.40
            // = 7.23, and gross is 58.23.
            Assert.Equal((51.00m, 7.23m, 58.23m), (dok.Wartosc.NettoPoRabacie, dok.Wartosc.VatPoRabacie, dok.Wartosc.BruttoPoRabacie));
            var statusy = SferaTestowa.Menedzer<IStatusyDokumentow>().DaneDomyslne;
            // Looks the expected default status up by property name and compares by reference, so
            // the document must hold that very object; null rows expect no status at all.
            Assert.Same(status == null ? null : typeof(IStatusyDokumentowDaneDomyslne).GetProperty(status).GetValue(statusy), dok.StatusDokumentu);
        }

        [Fact]
        public void TenSamDokument_drugiRaz_jestOdrzucony()
        {
            var numer = Importuj("PreDokument.xml");

            var e = Assert.Throws<Exception>(() => Importuj("PreDokument.xml"));
            Assert.Equal("Istnieje już dokument od tego kontrahenta z tym numerem i na tym samym magazynie: " + numer, e.Message);
            // Single shows the refused second attempt left nothing behind.
            Assert.Single(Dokumenty());
        }

        [Fact]
        public void NieznanyTowar_przyNieDodawaj_odrzucaDokumentIWymieniaBraki()
        {
            // Brak stops the import from creating products. Every unknown product is logged, then
            // the whole document is refused.
            Ustawienia.RodzajAsor = ERodzajAsor.Brak;

            var e = Assert.Throws<Exception>(() => Importuj("PreDokument.xml"));
            Assert.Equal("Nie można dodać dokumentu ze względu na brakujące kartoteki w Subiekcie", e.Message);
            // The log holds exactly these two lines, one per product, in file order.
            Assert.Equal(new[] { "Nie znaleziono w Subiekcie towaru: [MLT-1] Młotek", "Nie znaleziono w Subiekcie towaru: [GW-8] Gwoździe" }, log);
            // Nothing is created at all: neither product records nor a document.
            Assert.Empty(SferaTestowa.Menedzer<IAsortymenty>().Dane.Wszystkie());
            Assert.Empty(Dokumenty());
        }

        [Fact]
        public void CenyBrutto_dajaSumyZPliku()
        {
            // Prices are read as gross. The gross total must equal the file's, while the net total
            // is whatever those gross prices give, here 51.01.
            Ustawienia.DokumentLiczonyOdNetto = false;
            // Read separately only to get the file's gross total for comparison.
            var plik = KulturaTestow.Wczytaj<PreDokument>("Import/PreDokumentBruttoEUR.xml");

            var dok = Zapisany(Importuj("PreDokumentBruttoEUR.xml"));
            Assert.Equal(plik.WartoscPoRabacieBrutto, dok.Wartosc.BruttoPoRabacie);
            Assert.Equal(51.01m, dok.Wartosc.NettoPoRabacie);
        }

        [Fact]
        public void WartoscPozycji_bezCenyIWartosciPoRabacie_zWartosciPrzedRabatem()
        {
            // -1 marks the pre-discount price as not given, so the line value falls back to
            // WartoscCalejPozycjiNetto, which is 45. The total becomes 21.00 from the first line
            // plus 45 = 66.00.
            var dok = Zapisany(Importuj("PreDokument.xml", zmien: d => { d.Produkty[1].CenaNettoPrzedRabatem = -1; d.Produkty[1].WartoscCalejPozycjiNetto = 45; }));

            Assert.Equal((45m, 66.00m), (dok.Pozycje[1].Wartosc.NettoPoRabacie, dok.Wartosc.NettoPoRabacie));
        }

        [Fact]
        public void ZakupUslugZagranicznych_jestImportemUslug()
        {
            // A purchase of foreign services is stored with the ERP's default transaction for
            // imported services where the buyer pays the tax.
            var dok = Zapisany(Importuj("PreDokument.xml", zmien: d => d.RodzajTransakcjiVAT = ERodzajTransakcjiVAT.ZakupUslugiZagraniczne));

            Assert.Same(SferaTestowa.Menedzer<ITransakcjeHandlowe>().DaneDomyslne.ImportUslugPodatnikiemUslugobiorca, dok.TransakcjaHandlowa);
        }

        [Fact]
        public void Rachunek_zZaliczka_maPlatnoscNaKwoteWplacona()
        {
            // Rachunek comes from the settings because the sample has no type of its own.
            Ustawienia.DomyslnyTypDokumentu = ETypDokumentu_HandloMag.Rachunek;

            // The amount paid becomes a cash payment form and a single payment of 20.
            var dok = Zapisany(Importuj("PreDokument.xml", zmien: d => d.WartoscWplacona = 20));
            Assert.Equal(("Gotówka", 20m), (dok.FormaPlatnosci.Nazwa, dok.Platnosci.Single().KwotaDokumentu));
        }

        [Fact]
        public void WalutaObca_zachowujeKursZPliku()
        {
            var dok = Zapisany(Importuj("PreDokumentBruttoEUR.xml"));

            // The file's exchange rate is used both for the document and for VAT.
            Assert.Equal(("EUR", 4.3215m, 4.3215m), (dok.Waluta.Symbol, dok.KursWalutyDokumentu.Kurs, dok.KursWalutyVat.Kurs));
        }

        /// <summary>
        /// The four-line sample names warehouse HURT, which the fresh database lacks. Without the
        /// override the import fails and stores nothing; with it, the settings' MAG is used.
        /// </summary>
        [Theory]
        [InlineData(false, "Nie znaleziono magazynu \"HURT\"")]
        [InlineData(true, null)]
        public void MagazynZPliku_nieznany_jestOdrzucony(bool nadpisujMagazyn, string blad)
        {
            Ustawienia.MagazynNadpisuj = nadpisujMagazyn;

            // Record.Exception gives null when the import succeeds, which matches the null
            // expected in the second row.
            var e = Record.Exception(() => Importuj("PreDokumentCzteryPozycje.xml"));
            Assert.Equal(blad, e?.Message);
            Assert.Equal(nadpisujMagazyn ? new[] { "MAG" } : new string[0], Dokumenty().Select(d => d.Magazyn.Symbol));
        }

        [Fact]
        public void Demo_dodajeTrzyTowaryINanosiTrzyPozycje()
        {
            // The four-line sample names a warehouse the database lacks, so the override is needed
            // for the demo import to reach its lines.
            Ustawienia.MagazynNadpisuj = true;

            var dok = Zapisany(Importuj("PreDokumentCzteryPozycje.xml", demo: true));
            // Only three products are created and the document gets the same three lines.
            Assert.Equal(new[] { "A1", "A2", "A3" }, SferaTestowa.Menedzer<IAsortymenty>().Dane.Wszystkie().Select(a => a.Symbol));
            Assert.Equal(new[] { "A1", "A2", "A3" }, dok.Pozycje.Select(p => p.AsortymentWybrany.Symbol));
            Assert.Contains("Wersja testowa - pominięto dodawanie [A4]", log);
        }

        /// <summary>
        /// Rows: with no fixed subject and updating on, the file's name is used; with updating off,
        /// the old name stays; with a fixed subject symbol, the own company goes on the document
        /// instead.
        /// </summary>
        [Theory]
        [InlineData(null, true, "Hurtownia Alfa")]
        [InlineData(null, false, "Alfa stara")]
        [InlineData("MOJA FIRMA", true, "Moja Firma")]
        public void Kontrahent_staly_aktualizowanyLubNie(string symbolStaly, bool aktualizuj, string nazwa)
        {
            // An existing contractor with an old name; it is matched to the file's contractor
            // through NIP, the recognition key Uruchom sets.
            NexoHelperCore.DodajPodmiot(new PreKlient { Symbol = "ALFA", Nazwa = "Alfa stara", NIP = "5261040828" });
            Ustawienia.UstawiajPodmiotOSymbolu = symbolStaly;
            Ustawienia.AktualizujKontrahentow = aktualizuj;

            Assert.Equal(nazwa, Zapisany(Importuj("PreDokument.xml")).Podmiot.NazwaSkrocona);
            // Two subjects, the own company and this contractor, show that the file's contractor
            // was matched rather than added again.
            Assert.Equal(2, SferaTestowa.Menedzer<InsERT.Moria.Klienci.IPodmioty>().Dane.Wszystkie().Count());
        }

        [Theory]
        [InlineData(false, "Gotówka")]
        [InlineData(true, "Przelew")]
        public void FormaPlatnosci_zPlikuLubDomyslna(bool ignoruj, string forma)
        {
            // The sample gives cash; when the file's form is ignored, the document gets a bank
            // transfer instead.
            Ustawienia.IgnorujFormePlatnosci = ignoruj;

            Assert.Equal(forma, Zapisany(Importuj("PreDokument.xml")).FormaPlatnosci.Nazwa);
        }
    }
}
