/*
 * Pins down how PreDokumentConverter.Convert maps the C4C5 layouts, each read with the statically
 * imported Wczytaj into its generated type. The invoice layouts return one import document with
 * Polish-named fields, and OracleReport returns a list of them. DocumentOrder2, SymfoniaEFaktura
 * and KamsoftOsozEdi2012 return an object whose Documents list holds erpLinker_EDI_XML documents
 * with English names, yyyy-MM-dd string dates and an EDocumentType. Expected values are fixed by
 * the files under C4C5, so editing a file means editing its test; the tests share no state.
 */
using System;
using System.Linq;
using erpLinker_EDI_XML;
using NexoImporterFakturXML.XMLs;
using Xunit;
using static NexoImporterFakturXML.Tests.KulturaTestow;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// Layouts converted in PreDokumentConverter.Also.Inv.Faktura.Bagpol.TelForceOne.DocumentOrder.cs
    /// and PreDokumentConverter.InvoiceHydro.Diamond.DocumentOrder2.OracleReport.SymfoniaEFaktura.KamsoftOsoz.cs,
    /// each read as MainWindow reads it.
    /// </summary>
    public class FormatyC4C5Tests
    {
        /// <summary>
        /// Checks the Also invoice, including barcode and line net value.
        /// </summary>
        [Fact]
        public void Also_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Also.Invoice>("C4C5/Also.xml"));

            Assert.Equal("ALS/100/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataUtworzenia);
            // The delivery date is asserted as a fixed date that equals the issue date.
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 31), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(62.73m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Also Polska", doc.Klient.Nazwa);
            Assert.Equal("5250000001", doc.Klient.NIP);
            Assert.Equal("Warszawa", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("MX-1", poz.Towar.Symbol);
            Assert.Equal("Mysz optyczna", poz.Towar.Nazwa);
            Assert.Equal("5901234123457", poz.Towar.KodKreskowy);
            Assert.Equal("szt.", poz.Towar.JM);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(25.50m, poz.CenaNettoPoRabacie);
            // WartoscCalejPozycjiNetto is checked here, not the ZRabatem field: 2 × 25.50 = 51
            // net, and 51 × 1.23 = 62.73 gross.
            Assert.Equal(51m, poz.WartoscCalejPozycjiNetto);
            Assert.Equal(2m, poz.Ilosc);
        }

        /// <summary>
        /// Checks Inv, whose client name goes to NazwaPelna.
        /// </summary>
        [Fact]
        public void Inv_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Inv.Inv>("C4C5/Inv.xml"));

            Assert.Equal("INV/7/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 4), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 2), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 18), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(100m, doc.WartoscPoRabacieNetto);
            Assert.Equal(123m, doc.WartoscPoRabacieBrutto);
            // The client's name is expected in NazwaPelna, and its Symbol is a 10-digit number.
            Assert.Equal("Hurtownia Inv", doc.Klient.NazwaPelna);
            Assert.Equal("1130000002", doc.Klient.Symbol);
            // The country is a two-letter code here, whereas ComarchOptima_DajeDokumentZPozycja
            // expects "Polska".
            Assert.Equal("PL", doc.Klient.AdresGlowny.Panstwo);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("5900000000024", poz.Towar.Symbol);
            Assert.Equal("Kabel USB", poz.Towar.Nazwa);
            Assert.Equal("szt.", poz.Towar.JM);
            Assert.Equal("23", poz.VatSymbol);
            Assert.Equal(10m, poz.CenaNettoPoRabacie);
            Assert.Equal(10m, poz.Ilosc);
            // 10 × 10 = 100 net, matching WartoscPoRabacieNetto, and 100 × 1.23 = 123 gross.
            Assert.Equal(100m, poz.WartoscCalejPozycjiNettoZRabatem);
        }

        /// <summary>
        /// Checks the Faktura layout, including its PKWiU classification.
        /// </summary>
        [Fact]
        public void Faktura_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Faktura.Faktura>("C4C5/Faktura.xml"));

            Assert.Equal("F/3/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 5), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 4), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 19), doc.TerminPlatnosci);
            Assert.Equal(246m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Papiernik Sp. z o.o.", doc.Klient.Nazwa);
            Assert.Equal("60-001", doc.Klient.AdresGlowny.Kod);
            Assert.Equal("Poznań", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("PAP-1", poz.Towar.Symbol);
            // The PKWiU value is passed through as a string with its dots.
            Assert.Equal("17.12.14", poz.Towar.PKWiU);
            Assert.Equal("ryza", poz.Towar.JM);
            Assert.Equal("23", poz.VatSymbol);
            Assert.Equal(20m, poz.CenaNettoPoRabacie);
            Assert.Equal(10m, poz.Ilosc);
            // 10 × 20 = 200 net, and 200 × 1.23 = 246, the document gross.
            Assert.Equal(200m, poz.WartoscCalejPozycjiNettoZRabatem);
        }

        /// <summary>
        /// The client is the seller, postal code included (the buyer's code in the file differs).
        /// </summary>
        [Fact]
        public void Bagpol_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Bagpol.Root>("C4C5/Bagpol.xml"));

            // The external number keeps its inner space, "FS 10/2024".
            Assert.Equal("FS 10/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 6), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 5), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 4, 5), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(430.50m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Bagpol", doc.Klient.Nazwa);
            Assert.Equal("5830000004", doc.Klient.NIP);
            Assert.Equal("80-001", doc.Klient.AdresGlowny.Kod);
            Assert.Equal("Gdańsk", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("T-1", poz.Towar.Symbol);
            // The product description is expected in Towar.Opis, not Nazwa.
            Assert.Equal("Torba papierowa", poz.Towar.Opis);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(3.50m, poz.CenaNettoPrzedRabatem);
            // The discount lowers the unit price from 3.50 to 3 over 100 units.
            Assert.Equal(3m, poz.CenaNettoPoRabacie);
            Assert.Equal(100m, poz.Ilosc);
        }

        /// <summary>
        /// Checks TelForceOne with a discounted position and a barcode.
        /// </summary>
        [Fact]
        public void TelForceOne_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.TelForceOne.WYMIANA_DANYCH>("C4C5/TelForceOne.xml"));

            Assert.Equal("TF/1/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 7), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 7), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 21), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(49.20m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("TelForceOne S.A.", doc.Klient.Nazwa);
            Assert.Equal("9510000005", doc.Klient.NIP);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("ETUI-1", poz.Towar.Symbol);
            Assert.Equal("5900000000055", poz.Towar.KodKreskowy);
            Assert.Equal("szt.", poz.Towar.JM);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(25m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(20m, poz.CenaNettoPoRabacie);
            // 2 × 20 = 40 net after the discount from 25, and 40 × 1.23 = 49.20 gross.
            Assert.Equal(2m, poz.Ilosc);
        }

        /// <summary>
        /// A due date before the issue date is a slip in the file: it is pulled back to the issue
        /// date and the document is not on credit.
        /// </summary>
        [Fact]
        public void TelForceOne_TerminPrzedDataWystawienia_ZrownanyZData()
        {
            // This reads its own file, and only the due date and payment type are checked.
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.TelForceOne.WYMIANA_DANYCH>("C4C5/TelForceOneTerminWsteczny.xml"));

            Assert.Equal(new DateTime(2024, 3, 7), doc.TerminPlatnosci);
            // A null payment type is what marks the document as not on credit, as in
            // Firmatec_DajeDokumentBezKredytu.
            Assert.Null(doc.RodzajPlatnosci);
        }

        /// <summary>
        /// The buyer has no name, so the contact person names it; the item has no seller ID, so
        /// its EAN is the symbol.
        /// </summary>
        [Fact]
        public void DocumentOrder_DajeZamowienieOdKupujacego()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.DocumentOrder.Document>("C4C5/DocumentOrder.xml"));

            Assert.Equal("ZAM/9/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 8), doc.DataUtworzenia);
            // DataDostawy is a week after DataUtworzenia, so the two dates are mapped separately.
            Assert.Equal(new DateTime(2024, 3, 15), doc.DataDostawy);
            // The currency is expected upper case, "EUR".
            Assert.Equal("EUR", doc.Waluta);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(43.20m, doc.WartoscPoRabacieNetto);
            Assert.Equal("Jan Kowalski", doc.Klient.Nazwa);
            // The contact person's email and phone are carried onto the client along with the
            // name.
            Assert.Equal("jan@example.com", doc.Klient.Email);
            Assert.Equal("600100200", doc.Klient.Telefon);
            Assert.Equal("Łódź", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("5900000000062", poz.Towar.Symbol);
            Assert.Equal("Kubek 300 ml", poz.Towar.Opis);
            Assert.Equal(8m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(7.20m, poz.CenaNettoPoRabacie);
            // 6 × 7.20 = 43.20 net, equal to WartoscPoRabacieNetto, and 7.20 is 10% below the 8
            // before discount.
            Assert.Equal(6m, poz.Ilosc);
        }

        /// <summary>
        /// Checks InvoiceHydro totals and client address.
        /// </summary>
        [Fact]
        public void InvoiceHydro_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.InvoiceHydro.Invoice>("C4C5/InvoiceHydro.xml"));

            Assert.Equal("HY/11/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 11), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 11), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 4, 10), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(1230m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Hydro Sp. z o.o.", doc.Klient.Nazwa);
            Assert.Equal("6340000006", doc.Klient.NIP);
            Assert.Equal("Katowice", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("ZAW-1", poz.Towar.Symbol);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(250m, poz.CenaNettoPoRabacie);
            Assert.Equal(4m, poz.Ilosc);
            // 4 × 250 = 1000 net, and 1000 × 1.23 = 1230, the document gross.
            Assert.Equal(1000m, poz.WartoscCalejPozycjiNettoZRabatem);
        }

        /// <summary>
        /// Checks Diamond with a full client address; no delivery date is asserted for this layout.
        /// </summary>
        [Fact]
        public void Diamond_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Diamond.Faktura>("C4C5/Diamond.xml"));

            Assert.Equal("DM/12/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 12), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 26), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(184.50m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Diamond Sp. z o.o.", doc.Klient.Nazwa);
            Assert.Equal("8990000007", doc.Klient.NIP);
            Assert.Equal("Jasna 7", doc.Klient.AdresGlowny.Ulica);
            Assert.Equal("Wrocław", doc.Klient.AdresGlowny.Miasto);
            Assert.Equal("50-001", doc.Klient.AdresGlowny.Kod);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("WD-8", poz.Towar.Symbol);
            Assert.Equal("Wiertło", poz.Towar.Nazwa);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(50m, poz.CenaNettoPoRabacie);
            Assert.Equal(3m, poz.Ilosc);
            // 3 × 50 = 150 net, and 150 × 1.23 = 184.50, the document gross.
            Assert.Equal(150m, poz.WartoscCalejPozycjiNettoZRabatem);
        }

        /// <summary>
        /// Checks that DocumentOrder2 yields one order in the EDI model with both parties.
        /// </summary>
        [Fact]
        public void DocumentOrder2_DajeZamowienie()
        {
            // Assert.Single requires exactly one document in the Documents list.
            var doc = Assert.Single(PreDokumentConverter.Convert(Wczytaj<XMLs.DocumentOrder2.DocumentOrder>("C4C5/DocumentOrder2.xml")).Documents);

            Assert.Equal("ZO/13/2024", doc.NumberExternal);
            Assert.Equal("2024-03-13", doc.CreationDate);
            Assert.Equal("2024-03-20", doc.DeliveryDate);
            Assert.Equal("Market Sp. j.", doc.Buyer.CompanyName);
            Assert.Equal("5250000008", doc.Buyer.TaxID);
            Assert.Equal("Lublin", doc.Buyer.City);
            // Both parties are filled: the buyer with tax ID and city, the seller by name.
            Assert.Equal("Dostawca", doc.Seller.CompanyName);
            var poz = Assert.Single(doc.Items);
            Assert.Equal("SOK-1", poz.SKU);
            Assert.Equal("Sok jabłkowy", poz.Name);
            Assert.Equal(12m, poz.Quantity);
            Assert.Equal("szt.", poz.UnitOfMeasure);
        }

        /// <summary>
        /// Checks that OracleReport yields one import document for each invoice, in file order.
        /// </summary>
        [Fact]
        public void OracleReportInvoices_DajeKazdaFakture()
        {
            // Convert returns the document list itself, so it is indexed directly, and the
            // NumerZewnetrzny assert fixes both count and order.
            var docs = PreDokumentConverter.Convert(Wczytaj<XMLs.OracleReportInvoices.INVOICES>("C4C5/OracleReport.xml"));

            Assert.Equal(new[] { "OR-1", "OR-2" }, docs.Select(d => d.NumerZewnetrzny));
            var a = docs[0];
            Assert.Equal(new DateTime(2024, 3, 14), a.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 4, 13), a.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", a.RodzajPlatnosci);
            Assert.Equal("EUR", a.Waluta);
            Assert.Equal(200m, a.WartoscPoRabacieNetto);
            Assert.Equal(246m, a.WartoscPoRabacieBrutto);
            Assert.Equal("Klient A", a.Klient.Nazwa);
            Assert.Equal("1230000009", a.Klient.NIP);
            // The first invoice has a delivery address named "Magazyn A", while the second expects
            // AdresDostawy to be null.
            Assert.Equal("Magazyn A", a.AdresDostawy.Nazwa);
            var poz = Assert.Single(a.Produkty);
            Assert.Equal("FLT-4", poz.Towar.Symbol);
            Assert.Equal("EA", poz.Towar.JM);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(50m, poz.CenaNettoPoRabacie);
            Assert.Equal(4m, poz.Ilosc);
            // 4 × 50 = 200 net, and 200 × 1.23 = 246, the document gross.
            Assert.Equal(200m, poz.WartoscCalejPozycjiNettoZRabatem);

            var b = docs[1];
            Assert.Equal(new DateTime(2024, 3, 15), b.DataUtworzenia);
            // Currency is null for the second invoice, while the first has "EUR".
            Assert.Null(b.Waluta);
            Assert.Null(b.AdresDostawy);
            Assert.Equal(10.80m, b.WartoscPoRabacieBrutto);
            Assert.Equal("3210000000", b.Klient.NIP);
            poz = Assert.Single(b.Produkty);
            Assert.Equal("Uszczelka", poz.Towar.Nazwa);
            // A gross of 10.80 at 8% is 10 net, spread over 5 units.
            Assert.Equal(8m, poz.Vat);
            Assert.Equal(5m, poz.Ilosc);
        }

        /// <summary>
        /// Checks that every document in a SymfoniaEFaktura file is converted with its own type.
        /// </summary>
        [Fact]
        public void SymfoniaEFaktura_DajeKazdyDokument()
        {
            var docs = PreDokumentConverter.Convert(Wczytaj<XMLs.SymfoniaEFaktura.FormatXML>("C4C5/SymfoniaEFaktura.xml")).Documents;

            // The count is checked first so the indexing below cannot go out of range.
            Assert.Equal(2, docs.Count);
            var a = docs[0];
            // Type tells the sale invoice from the purchase invoice in the same file.
            Assert.Equal(EDocumentType.SaleInvoice, a.Type);
            Assert.Equal("FVS 1/2024", a.NumberExternal);
            Assert.Equal("2024-03-18", a.CreationDate);
            Assert.Equal("2024-04-01", a.PaymentDueDate);
            Assert.Equal("Kredyt kupiecki", a.PaymentTypeName);
            Assert.Equal("PLN", a.Currency);
            Assert.Equal("1112223344", a.Seller.TaxID);
            // StreetNumber is expected verbatim, inner space included.
            Assert.Equal("1 2", a.Seller.StreetNumber);
            Assert.Equal("Odbiorca A", a.Buyer.CompanyName);
            var poz = Assert.Single(a.Items);
            Assert.Equal("KLW-1", poz.SKU);
            Assert.Equal("Klawiatura", poz.Name);
            Assert.Equal("23", poz.TaxCode);
            Assert.Equal(2m, poz.Quantity);
            Assert.Equal(100m, poz.UnitPrice);
            Assert.Equal(200m, poz.Amount);
            // 2 × 100 = 200 net, and 200 × 1.23 = 246 with tax.
            Assert.Equal(246m, poz.AmountWithTax);

            var b = docs[1];
            Assert.Equal(EDocumentType.PurchaseInvoice, b.Type);
            Assert.Equal("FZ 7/2024", b.NumberExternal);
            // The purchase invoice has no payment type and expects null.
            Assert.Null(b.PaymentTypeName);
            Assert.Equal("Dostawca B", b.Seller.CompanyName);
            Assert.Equal(369m, Assert.Single(b.Items).AmountWithTax);
        }

        /// <summary>
        /// Parties and products are looked up by ID: a blank barcode takes the product ID as SKU and
        /// its package as unit; an unknown buyer ID leaves the buyer unset.
        /// </summary>
        [Fact]
        public void KamsoftOsozEdi2012Dokumenty_DajeKazdaFakture()
        {
            var docs = PreDokumentConverter.Convert(Wczytaj<XMLs.KamsoftOsozEdi2012.Dokumenty>("C4C5/KamsoftDokumenty.xml")).Documents;

            Assert.Equal(new[] { "KS/1/2024", "KS/2/2024" }, docs.Select(d => d.NumberExternal));
            var a = docs[0];
            Assert.Equal("2024-03-20", a.CreationDate);
            Assert.Equal("Kredyt kupiecki", a.PaymentTypeName);
            Assert.Equal(30m, a.Summary.Subtotal);
            // 3 × 10 = 30 net, and 30 × 1.08 = 32.40 with tax, which matches the single line's
            // AmountWithTax.
            Assert.Equal(32.40m, a.Summary.TotalWithTax);
            Assert.Equal("Hurtownia Farmaceutyczna", a.Seller.CompanyName);
            Assert.Equal("6760000011", a.Seller.TaxID);
            Assert.Equal("Apteka Pod Lipą", a.Buyer.CompanyName);
            var poz = Assert.Single(a.Items);
            // "501" is the product ID used as the SKU because this item's barcode is blank, and
            // "op." is its package unit.
            Assert.Equal("501", poz.SKU);
            Assert.Equal("Witamina C", poz.Name);
            Assert.Equal("op.", poz.UnitOfMeasure);
            Assert.Equal(3m, poz.Quantity);
            Assert.Equal(12m, poz.UnitPrice);
            // UnitPrice is the 12 before discount, and UnitPriceAfterDiscount is the 10 paid.
            Assert.Equal(10m, poz.UnitPriceAfterDiscount);
            Assert.Equal(8m, poz.TaxRate);
            Assert.Equal(32.40m, poz.AmountWithTax);

            var b = docs[1];
            // Both invoices resolve the same seller by ID.
            Assert.Equal("Hurtownia Farmaceutyczna", b.Seller.CompanyName);
            // Buyer is null, not an empty party, because its ID is not found.
            Assert.Null(b.Buyer);
            poz = Assert.Single(b.Items);
            // This item has a barcode, so the barcode becomes its SKU.
            Assert.Equal("5900000000093", poz.SKU);
            Assert.Equal("szt.", poz.UnitOfMeasure);
            Assert.Equal(10m, poz.UnitPrice);
        }

        [Fact]
        public void KamsoftOsozEdi2012Stylesheet_DajeFaktureZeSrodka()
        {
            // Reads the same layout family through its Stylesheet root type, and Assert.Single
            // requires exactly one document.
            var doc = Assert.Single(PreDokumentConverter.Convert(Wczytaj<XMLs.KamsoftOsozEdi2012.Stylesheet>("C4C5/KamsoftStylesheet.xml")).Documents);

            Assert.Equal("KS/3/2024", doc.NumberExternal);
            Assert.Equal("Hurtownia Leków", doc.Seller.CompanyName);
            var poz = Assert.Single(doc.Items);
            Assert.Equal("Syrop", poz.Name);
            Assert.Equal(2m, poz.Quantity);
            Assert.Equal(15m, poz.UnitPrice);
            // 2 × 15 = 30, the line amount.
            Assert.Equal(30m, poz.Amount);
        }
    }
}
