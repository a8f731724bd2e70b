/*
 * Builds tables the way the application gets them from CSV and Excel sheets and checks what the
 * PreDokumentConverter sheet methods make of them. CSV files go through GenericParser with fixed
 * settings and come back as a PreDokument. Excel sheets are built in memory as all-text DataTables
 * and give documents with English field names. Polish-headed sheets must first be renamed by
 * Przetlumacz, because ConvertExcel is fed the English header names. The one test that changes
 * CultureInfo.CurrentCulture puts it back in a finally block.
 */
using erpLinker_EDI_XML;
using NexoImporterFakturXML.XMLs;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Xunit;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>CSV and Excel sheets: BRW, Excel (English and Polish headers), Eurocash.</summary>
    public class ArkuszeTests
    {
        /// <summary>The calls of MainWindow.GetDataTableFromCsv(path, ';', '"', "Windows-1250", false).</summary>
        private static DataTable CzytajCsv(string nazwa)
        {
            string path = KulturaTestow.Plik("Arkusze/" + nazwa);
            using (var adapter = new GenericParsing.GenericParserAdapter(path))
            {
                adapter.MaxBufferSize = 1980 * 100;
                adapter.MaxRows = 0;
                // The file is given again here together with the Windows-1250 code page, so Polish
                // letters such as the ą in the expected name 'Szafa; dąb' decode as the assertions
                // need.
                adapter.SetDataSource(path, Encoding.GetEncoding("Windows-1250"));
                // Semicolon columns with double-quote text qualifiers let a quoted value keep a
                // semicolon inside it, which the product name 'Szafa; dąb' relies on.
                adapter.ColumnDelimiter = ';';
                adapter.TextQualifier = '"';
                // With no header row every line stays a data row, including the document's heading
                // block, so the converters find their fields by row and column position.
                adapter.FirstRowHasHeader = false;
                return adapter.GetDataTable();
            }
        }

        /// <summary>A sheet as MainWindow.WorksheetToDataTable leaves it: header names, all cells text.</summary>
        private static DataTable Arkusz(string[] naglowki, params string[][] wiersze)
        {
            var dt = new DataTable();
            // Columns added without a type hold strings, so every cell is text and the converter
            // must parse numbers itself.
            foreach (var n in naglowki) dt.Columns.Add(n);
            foreach (var w in wiersze) dt.Rows.Add(w);
            return dt;
        }

        /// <summary>MainWindow.PrzetlumaczNaglowkiDT with the SlownikNazwKolumn entries used here.</summary>
        private static void Przetlumacz(DataTable dTable)
        {
            var slownik = new Dictionary<string, string> { ["DocumentType"] = "TypDokumentu", ["Buyer_CompanyName"] = "Kupujacy_Nazwa",
                ["Buyer_TaxID"] = "Kupujacy_NIP", ["SKU"] = "Symbol", ["Name"] = "Nazwa", ["Quantity"] = "Ilosc", ["UnitPrice"] = "CenaNetto",
                ["TaxRate"] = "StawkaVat", ["Summary_Subtotal"] = "WartoscNettoDokumentu", ["Summary_TotalWithTax"] = "WartoscBruttoDokumentu" };
            foreach (DataColumn kol in dTable.Columns)
            {
                // Headers are lowered, trimmed and stripped of Polish diacritics before matching,
                // e.g. 'WartośćNettoDokumentu' becomes 'wartoscnettodokumentu' and 'Kupujący_NIP'
                // becomes 'kupujacy_nip'.
                string nazwaKol = kol.ColumnName.ToLower().Trim().
                    Replace("ą", "a").Replace("ę", "e").Replace("ó", "o").Replace("ł", "l").
                    Replace("ś", "s").Replace("ż", "z").Replace("ź", "z").Replace("ć", "c");
                // The cleaned header is compared with each lowered Polish value; on a match the
                // column takes the English key (e.g. 'Buyer_TaxID'), and a header with no entry
                // keeps its name.
                var pole = slownik.Where(x => x.Value.ToLower() == nazwaKol).ToList();
                if (pole.Count > 0) kol.ColumnName = pole[0].Key;
            }
        }

        [Fact]
        public void Brw_CsvDajeKlientaIPozycje()
        {
            var dt = CzytajCsv("brw.csv");
            // Row 3, column 0 holding the seller label shows that the CSV was split on semicolons
            // with no header row taken off, before any conversion runs.
            Assert.Equal("sprzedawca", dt.Rows[3][0].ToString().ToLower());

            var dok = PreDokumentConverter.ConvertBrw(dt);

            Assert.Equal("FV/123/2024", dok.NumerZewnetrzny);
            Assert.Equal("5260001111", dok.Klient.NIP);
            Assert.Equal("Kredyt kupiecki", dok.RodzajPlatnosci);
            Assert.Equal(2, dok.Produkty.Count);
            var (p1, p2) = (dok.Produkty[0], dok.Produkty[1]);
            // The first line keeps its symbol, full name, unit and barcode as the file gives them.
            Assert.Equal(("SZ-100", "Szafa; dąb", "szt.", "5901234567890"), (p1.Towar.Symbol, p1.Towar.Nazwa, p1.Towar.JM, p1.Towar.KodKreskowy));
            Assert.Equal((2m, 450m, 23m), (p1.Ilosc, p1.CenaNettoPoRabacie, p1.Vat));
            // The -KPL02 suffix is cut from the symbol and the name.
            Assert.Equal(("AB12", "Komoda AB12"), (p2.Towar.Symbol, p2.Towar.Nazwa));
            // 1200.5 checks that a fractional net price survives parsing.
            Assert.Equal((1m, 1200.5m), (p2.Ilosc, p2.CenaNettoPoRabacie));
        }

        [Fact]
        public void Brw_OstatniaPozycjaWOstatnimWierszu()
        {
            var dt = CzytajCsv("brw.csv");
            dt.Rows.RemoveAt(dt.Rows.Count - 1); // no "Razem" row after the products

            var dok = PreDokumentConverter.ConvertBrw(dt);

            // Both products must still be read when the product block runs to the last row of the
            // table.
            Assert.Equal(new[] { "SZ-100", "AB12" }, dok.Produkty.Select(p => p.Towar.Symbol));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Excel_ArkuszDajeJedenDokument(bool polskieNaglowki)
        {
            // Both header sets name the same ten fields, so after Przetlumacz the Polish sheet
            // must convert exactly like the English one.
            string[] naglowki = polskieNaglowki
                ? new[] { "TypDokumentu", "Kupujący_Nazwa", "Kupujący_NIP", "Symbol", "Nazwa", "Ilość", "CenaNetto", "StawkaVat", "WartośćNettoDokumentu", "WartośćBruttoDokumentu" }
                : new[] { "DocumentType", "Buyer_CompanyName", "Buyer_TaxID", "SKU", "Name", "Quantity", "UnitPrice", "TaxRate", "Summary_Subtotal", "Summary_TotalWithTax" };
            // Document-level values sit only in the first row and the totals only in the second.
            // The test expects them merged into one document, with '450,00' and '1.5' both read as
            // numbers despite their different decimal separators.
            var dt = Arkusz(naglowki,
                new[] { "FZ", "Meble Kowalski", "7770002222", "SZ-100", "Szafa", "2", "450,00", "23", "", "" },
                new[] { "", "", "", "KOM-1", "Komoda", "1.5", "100", "8", "1050", "1269" });
            if (polskieNaglowki) Przetlumacz(dt);

            var doc = PreDokumentConverter.ConvertExcel(dt).Documents.Single();

            Assert.Equal(EDocumentType.PurchaseInvoice, doc.Type);
            Assert.Equal(("Meble Kowalski", "7770002222"), (doc.Buyer.CompanyName, doc.Buyer.TaxID));
            // The sheet has no seller or delivery columns, so the test expects these left null
            // rather than empty objects.
            Assert.Null(doc.Seller);
            Assert.Null(doc.DeliveryAddress);
            Assert.Equal((1050m, 1269m), (doc.Summary.Subtotal, doc.Summary.TotalWithTax));
            var poz = doc.Items;
            Assert.Equal(new[] { "SZ-100", "KOM-1" }, poz.Select(p => p.SKU));
            Assert.Equal(new decimal?[] { 2m, 1.5m }, poz.Select(p => p.Quantity));
            Assert.Equal(new decimal?[] { 450m, 100m }, poz.Select(p => p.UnitPrice));
            Assert.Equal(new[] { "23", "8" }, poz.Select(p => p.TaxCode));
        }

        [Fact]
        public void Excel_PustyWierszWSrodkuJestPomijany()
        {
            // The blank middle row must neither end the item list nor add an empty item.
            var dt = Arkusz(new[] { "SKU", "Quantity" }, new[] { "A", "1" }, new[] { "", "" }, new[] { "B", "3" });

            var poz = PreDokumentConverter.ConvertExcel(dt).Documents.Single().Items;

            Assert.Equal(new[] { "A", "B" }, poz.Select(p => p.SKU));
            Assert.Equal(new decimal?[] { 1m, 3m }, poz.Select(p => p.Quantity));
        }

        [Fact]
        public void Excel_CenaNieBedacaLiczba_NieDajeDokumentu()
        {
            var dt = Arkusz(new[] { "SKU", "Quantity", "UnitPrice" }, new[] { "A", "1", "10" }, new[] { "B", "2", "12,50 zł" });

            // Assert.Throws accepts only System.Exception itself, not a subclass. The 'zł' suffix
            // makes '12,50 zł' unreadable as a number, so the whole sheet is refused instead of
            // the line being skipped.
            var blad = Assert.Throws<System.Exception>(() => PreDokumentConverter.ConvertExcel(dt));

            // The message has to name the offending column so the user can find it in the sheet.
            Assert.Contains("UnitPrice", blad.Message);
        }

        /// <summary>The sheet's numbers read the same whatever the machine's decimal separator.</summary>
        [Theory]
        [InlineData("pl-PL")]
        [InlineData("en-US")]
        public void Eurocash_CsvDajeDokumentZPozycjami(string kultura)
        {
            var dt = CzytajCsv("eurocash.csv");
            Assert.Equal("FP", dt.Rows[3][0].ToString());

            var poprzednia = CultureInfo.CurrentCulture;
            // Under pl-PL the comma is the decimal separator and under en-US the dot, so the same
            // expected 12.5 and 4.2 prove that parsing does not follow the machine's culture.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(kultura);
            zenrilor.PreEncjeERP.PreDokument dok;
            try { dok = PreDokumentConverter.ConvertFromEurocash(dt); }
            finally { CultureInfo.CurrentCulture = poprzednia; }

            Assert.Equal((new System.DateTime(2024, 4, 2), "FV/EC/77", "przelew"), (dok.DataUtworzenia, dok.NumerZewnetrzny, dok.RodzajPlatnosci));
            Assert.Equal(("5260001111", "Eurocash S.A.", "Komorniki"), (dok.Klient.NIP, dok.Klient.Nazwa, dok.Klient.AdresGlowny.Miasto));
            Assert.Equal(new[] { "EC1", "EC2" }, dok.Produkty.Select(p => p.Towar.Symbol));
            Assert.Equal(new[] { 3m, 2.5m }, dok.Produkty.Select(p => p.Ilosc));
            Assert.Equal(new[] { 12.5m, 4.2m }, dok.Produkty.Select(p => p.CenaNettoPoRabacie));
        }
    }
}
