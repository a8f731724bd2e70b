/*
 * Tests importing EDocument files into a fresh ERP database through
 * NexoHelperCore.ImportujDokument, and exporting them back through GetDocuments. The constructor
 * starts a new session and attaches a log collector. Every test therefore begins with an empty
 * database and can expect exactly one stored document. Plik loads the shared sample and sets its
 * type. Dokumenty gathers the documents of eight managers, so a test need not know which manager
 * the import used. The cases cover ten document types, a quote without a buyer, a spreadsheet, a
 * duplicate, an unsupported type, the demo limit and an export round trip.
 */
using erpLinker_EDI_XML;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using NexoHelper;
using NexoImporterFakturXML.XMLs;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// EDocument files written into the ERP stand-in by ImportujDokument, and read back by the
    /// export (GetDocuments).
    /// </summary>
    [Collection("Sfera")]
    public class ImportDokumentowTests
    {
        /// <summary>
        /// Messages the worker reports during an import, collected by the handler that
        /// SferaTestowa.ZbierajLog attaches; the demo test searches it.
        /// </summary>
        readonly List<string> log;

        public ImportDokumentowTests()
        {
            // Uruchom sets NexoHelperCore.Worker to null, so ZbierajLog must come after it; in the
            // other order the collector would be replaced and the list would stay empty.
            SferaTestowa.Uruchom();
            log = SferaTestowa.ZbierajLog();
        }

        /// <summary>
        /// Reads the sample from disk on every call, so changes a test makes to one returned object
        /// never reach the next load; only Type differs between calls.
        /// </summary>
        static EDocument Plik(EDocumentType? typ)
        {
            var doc = KulturaTestow.Wczytaj<EDocument>("Import/EDocument.xml");
            doc.Type = typ;
            return doc;
        }

        /// <summary>
        /// Flattens the documents of eight managers, covering every class the theory below expects,
        /// including the internal PW and RW documents.
        /// </summary>
        static IEnumerable<Dokument> Dokumenty() => new IEnumerable<Dokument>[]
        {
            SferaTestowa.Menedzer<IDokumentySprzedazy>().Dane.Wszystkie(), SferaTestowa.Menedzer<IDokumentyZakupu>().Dane.Wszystkie(),
            SferaTestowa.Menedzer<IZamowieniaOdKlientow>().Dane.Wszystkie(), SferaTestowa.Menedzer<IPrzyjeciaZewnetrzne>().Dane.Wszystkie(),
            SferaTestowa.Menedzer<IWydaniaZewnetrzne>().Dane.Wszystkie(), SferaTestowa.Menedzer<IZamowieniaDoDostawcow>().Dane.Wszystkie(),
            SferaTestowa.Menedzer<IPrzychodyWewnetrzne>().Dane.Wszystkie(), SferaTestowa.Menedzer<IRozchodyWewnetrzne>().Dane.Wszystkie()
        }.SelectMany(d => d);

        /// <summary>
        /// Each row gives the file type, the expected ERP class, the number the import returns, the
        /// contractor, the payment form and the delivery method; a null form or method means the
        /// document carries none.
        /// </summary>
        [Theory]
        [InlineData(EDocumentType.Purchase, typeof(DokumentDZ), "FZ 1", "Hurtownia Alfa", "Przelew", null)]
        [InlineData(EDocumentType.Receipt, typeof(DokumentPZ), "PZ 1", "Hurtownia Alfa", "Przelew", null)]
        [InlineData(EDocumentType.Order, typeof(DokumentZD), "ZD 1", "Hurtownia Alfa", "Przelew", null)]
        [InlineData(EDocumentType.Invoice, typeof(DokumentDS), "FS 1", "Sklep Beta", "Przelew", "Kurier")]
        [InlineData(EDocumentType.SalesOrder, typeof(DokumentZK), "ZK 1", "Sklep Beta", "Przelew", "Kurier")]
        [InlineData(EDocumentType.Quote, typeof(DokumentDS), "PAI 1", "Sklep Beta", "Przelew", null)]
        [InlineData(EDocumentType.CustomerOrder, typeof(DokumentZK), "PRO 1", "Sklep Beta", "Przelew", "Kurier")]
        [InlineData(EDocumentType.Release, typeof(DokumentWZ), "WZ 1", "Sklep Beta", "Przelew", "Kurier")]
        [InlineData(EDocumentType.PosReceipt, typeof(DokumentPW), "PW 1", "Sklep Beta", "Przelew", "Kurier")]
        [InlineData(EDocumentType.PosRelease, typeof(DokumentRW), "RW 1", "Sklep Beta", null, null)]
        public void ImportujDokument_kazdyTyp(EDocumentType typ, Type rodzaj, string numer, string kontrahent, string forma, string sposobDostawy)
        {
            // The returned value is the ERP's own full number, the first of its series in the
            // fresh database; the file's number is kept separately as NumerZewnetrzny.
            Assert.Equal(numer, NexoHelperCore.ImportujDokument(Plik(typ), false));

            // Single holds only because the constructor gives each test an empty database.
            var dok = Dokumenty().Single();
            Assert.IsType(rodzaj, dok);
            Assert.Equal((kontrahent, "FV/E/5", "MAG"), (dok.Podmiot.NazwaSkrocona, dok.NumerZewnetrzny, dok.Magazyn.Symbol));
            // The carrier's cost comes in as a gross service line.
            Assert.Equal(new[] { "MLT-1 2 szt 23", "GW-8 1,5 kg 8", "Kurier 1 szt 23" }, dok.Pozycje.Select(p => $"{p.AsortymentWybrany.Symbol} {p.Ilosc} {p.JednostkaMiaryAs.JednostkaMiary.Symbol} {p.StawkaVat.Symbol}"));
            // Only the carrier line is checked to be a service; the product lines are checked by
            // symbol, quantity, unit and rate above.
            Assert.True(dok.Pozycje.Last().RodzajAsortymentu.CzyUsluga());
            // Worked totals: net 21.00 (MLT-1) + 30.00 (GW-8) + 20.00 (carrier) = 71.00; VAT 4.83
            // at 23% + 2.40 at 8% + 4.60 at 23% = 11.83; gross 82.83. The line values are those
            // the export test reads back.
            Assert.Equal((71.00m, 11.83m, 82.83m), (dok.Wartosc.NettoPoRabacie, dok.Wartosc.VatPoRabacie, dok.Wartosc.BruttoPoRabacie));
            Assert.Equal((forma, sposobDostawy), (dok.FormaPlatnosci?.Nazwa, dok.SposobDostawy?.Nazwa));
            // The delivery name is filled with the contractor's name only when a delivery method
            // is set.
            Assert.Equal(sposobDostawy == null ? null : "Sklep Beta", dok.DostawaNazwa);
        }

        [Fact]
        public void Oferta_bezNabywcy_jestParagonemBezPodmiotu()
        {
            var doc = Plik(EDocumentType.Quote);
            // With no buyer, the quote is stored as a receipt numbered PA rather than the PAI of
            // the theory above, and it has no subject.
            doc.Buyer = null;

            Assert.Equal("PA 1", NexoHelperCore.ImportujDokument(doc, false));
            Assert.Null(Dokumenty().Single().Podmiot);
            // The duplicate check compares documents without a buyer too.
            doc = Plik(EDocumentType.Quote);
            doc.Buyer = null;
            var e = Assert.Throws<Exception>(() => NexoHelperCore.ImportujDokument(doc, false));
            Assert.Equal("Istnieje już dokument od tego kontrahenta z tym numerem i na tym samym magazynie: PA 1", e.Message);
        }

        [Fact]
        public void ArkuszExcel_jestFakturaSprzedazyZPozycjamiISumami()
        {
            // Builds a sheet in the column layout ConvertExcel reads; the numbers are text in
            // pl-PL form, so the comma in "12,50" is the decimal separator.
            var dt = new DataTable();
            foreach (var kolumna in new[] { "DocumentType", "NumberFull", "Buyer_CompanyName", "Buyer_TaxID", "SKU", "Name", "Quantity", "UnitPrice", "TaxRate" })
                dt.Columns.Add(kolumna);
            dt.Rows.Add("FS", "XLS/1", "Sklep Beta", "7770002222", "MLT-1", "Młotek", "4", "12,50", "23");
            // A row with blank header cells continues the document above it, which is why
            // ConvertExcel yields a single document with two lines.
            dt.Rows.Add("", "", "", "", "GW-8", "Gwoździe", "2", "5", "8");

            var numer = NexoHelperCore.ImportujDokument(PreDokumentConverter.ConvertExcel(dt).Documents.Single(), false);

            var dok = Dokumenty().Single();
            Assert.Equal(("FS 1", "Sklep Beta", "XLS/1"), (numer, dok.Podmiot.NazwaSkrocona, dok.NumerZewnetrzny));
            // Net 4 × 12.50 = 50.00 plus 2 × 5 = 10.00 gives 60.00; gross 50.00 × 1.23 = 61.50
            // plus 10.00 × 1.08 = 10.80 gives 72.30.
            Assert.Equal((60.00m, 72.30m), (dok.Wartosc.NettoPoRabacie, dok.Wartosc.BruttoPoRabacie));
        }

        [Fact]
        public void TenSamDokument_drugiRaz_jestOdrzucony()
        {
            var numer = NexoHelperCore.ImportujDokument(Plik(EDocumentType.Invoice), false);

            // The same file has the same contractor, number and warehouse, so it is refused, and
            // the message names the document already stored.
            var e = Assert.Throws<Exception>(() => NexoHelperCore.ImportujDokument(Plik(EDocumentType.Invoice), false));
            Assert.Equal("Istnieje już dokument od tego kontrahenta z tym numerem i na tym samym magazynie: " + numer, e.Message);
            Assert.Single(Dokumenty());
        }

        [Fact]
        public void NieobslugiwanyTyp_jestOdrzucony()
        {
            // ZTM has no mapping, so the import stops before anything is written.
            var e = Assert.Throws<Exception>(() => NexoHelperCore.ImportujDokument(Plik(EDocumentType.ZTM), false));
            Assert.Equal("Nieobsługiwany typ dokumentu", e.Message);
            Assert.Empty(Dokumenty());
        }

        [Fact]
        public void Demo_dodajeNajwyzejTrzyTowaryINanosiTrzyPozycje()
        {
            var doc = Plik(EDocumentType.Invoice);
            // The extra item is appended after the sample's product lines, so it still counts
            // among the first three products created.
            doc.Items.Add(new DocumentItem { SKU = "PIL-3", Name = "Piła", Quantity = 1, UnitPrice = 30 });

            // The second argument turns on demo mode, which limits how many product records the
            // import creates.
            NexoHelperCore.ImportujDokument(doc, true);

            // Items 0-2 and the shipping line as the fifth: the fourth and fifth are skipped.
            Assert.Equal(new[] { "MLT-1", "GW-8", "PIL-3" }, SferaTestowa.Menedzer<IAsortymenty>().Dane.Wszystkie().Select(a => a.Symbol));
            Assert.Equal(3, Dokumenty().Single().Pozycje.Count);
            Assert.Contains("Wersja testowa - pominięto dodawanie [Kurier]", log);
        }

        [Fact]
        public void Eksport_zapisujeDokumentZTymSamymNumeremStronamiPozycjamiISumami()
        {
            NexoHelperCore.ImportujDokument(Plik(EDocumentType.Invoice), false);

            // Serialises what GetDocuments returns and reads it back, so the asserts see only what
            // survives the XML round trip.
            var zapis = new StringWriter();
            new XmlSerializer(typeof(ErpLinkerDocuments)).Serialize(zapis, NexoHelperCore.GetDocuments());
            var doc = ((ErpLinkerDocuments)new XmlSerializer(typeof(ErpLinkerDocuments)).Deserialize(new StringReader(zapis.ToString()))).Documents.Single();

            Assert.Equal((EDocumentType.Invoice, "FS 1", "FV/E/5"), (doc.Type, doc.NumberFull, doc.NumberExternal));
            // The seller is the own company; the buyer is the file's contractor with its tax ID.
            Assert.Equal(("Sklep Beta", "7770002222", "Moja Firma"), (doc.Buyer.CompanyName, doc.Buyer.TaxID, doc.Seller.CompanyName));
            // Quantities print with 0.## under pl-PL, giving "1,5". Amounts print with the scale
            // each decimal carries, hence "21,00", "30,0" and "20". Each gross is net times its
            // rate: 21.00 × 1.23 = 25.83, 30.0 × 1.08 = 32.40, 20 × 1.23 = 24.60.
            Assert.Equal(new[] { "MLT-1 2 21,00 25,83", "GW-8 1,5 30,0 32,40", "Kurier 1 20 24,60" }, doc.Items.Select(i => $"{i.SKU} {i.Quantity:0.##} {i.Amount} {i.AmountWithTax}"));
            Assert.Equal((71.00m, 11.83m, 82.83m), (doc.Summary.Subtotal, doc.Summary.Tax, doc.Summary.TotalWithTax));
        }
    }
}
