/*
 * Checks that each further XML layout, read from a sample under "C7", converts into the expected
 * document with its dates, totals, parties and lines. The static using lets Wczytaj be called
 * without its class name. Most layouts give one document with Polish-named fields, whose dates are
 * DateTime values. EETurbo, Hasta, Agromix and Alice give an object whose Documents carry
 * English-named fields, with dates held as strings.
 */
using System;
using System.Linq;
using NexoImporterFakturXML.XMLs;
using Xunit;
using static NexoImporterFakturXML.Tests.KulturaTestow;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// Layouts converted in
    /// PreDokumentConverter.DokPozycjaBezKh.Azymut.PdmSuw.EETurbo.Hasta.Agromix.Alice.Isdoc.Wortmann.cs,
    /// each read as MainWindow reads it.
    /// </summary>
    public class FormatyC7Tests
    {
        [Fact]
        public void DokPozycjaBezKh_DajeDokumentZPozycja()
        {
            // This layout yields one document whose single line carries product and price data.
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.DokPozycjaBezKh.DOK>("C7/DokPozycjaBezKh.xml"));

            Assert.Equal("FV 12/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 5), doc.DataUtworzenia);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("K1", poz.Towar.Symbol);
            Assert.Equal("5900000000017", poz.Towar.KodKreskowy);
            Assert.Equal("Zeszyt A5", poz.Towar.Nazwa);
            Assert.Equal("szt.", poz.Towar.JM);
            Assert.Equal("23", poz.VatSymbol);
            Assert.Equal(2.50m, poz.CenaNettoPoRabacie);
            // The expected 3.08 matches 2.50 net at 23% (3.075) rounded to two places.
            Assert.Equal(3.08m, poz.CenaBruttoPoRabacie);
            Assert.Equal(10m, poz.Ilosc);
        }

        [Fact]
        public void Azymut_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Azymut.Faktura>("C7/Azymut.xml"));

            Assert.Equal("AZ/77/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 4, 10), doc.DataUtworzenia);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("A100", poz.Towar.Symbol);
            // The description keeps the semicolon inside one string.
            Assert.Equal("Pan Tadeusz;Znak", poz.Towar.Opis);
            Assert.Equal("5", poz.VatSymbol);
            Assert.Equal(39.90m, poz.CenaNettoPrzedRabatem);
            // 39.90 before and 28.50 after is the line's discount.
            Assert.Equal(28.50m, poz.CenaNettoPoRabacie);
            Assert.Equal(2m, poz.Ilosc);
            // 57 is 2 × 28.50, and 59.85 is 57 at 5% VAT.
            Assert.Equal(57m, poz.WartoscCalejPozycjiNettoZRabatem);
            Assert.Equal(59.85m, poz.WartoscCalejPozycjiBruttoZRabatem);
        }

        [Fact]
        public void PdmSuw_DajeDokumentNaKredytKupiecki()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.PdmSuw.DocumentElement>("C7/PdmSuw.xml"));

            Assert.Equal("PS/5/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 5, 2), doc.DataUtworzenia);
            // The due date is 14 days after issue, and that gap makes the document credit.
            Assert.Equal(new DateTime(2024, 5, 16), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            // 120 net is 10 × 12 after discount.
            Assert.Equal(120m, doc.WartoscPoRabacieNetto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("P-1", poz.Towar.Symbol);
            // The GTU code is kept on the product as text.
            Assert.Equal("GTU_10", poz.Towar.KodGTU);
            Assert.Equal("23", poz.Towar.Vat);
            Assert.Equal(15m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(12m, poz.CenaNettoPoRabacie);
            Assert.Equal(10m, poz.Ilosc);
        }

        /// <summary>
        /// A due date before the issue date is a slip in the file: it is pulled back to the issue
        /// date and the document is not on credit.
        /// </summary>
        [Fact]
        public void PdmSuw_TerminPrzedDataWystawienia_ZrownanyZData()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.PdmSuw.DocumentElement>("C7/PdmSuwTerminWsteczny.xml"));

            // The due date matches the issue date of this sample.
            Assert.Equal(new DateTime(2024, 5, 2), doc.TerminPlatnosci);
            // Only "not credit" is checked here; the exact payment type is left open.
            Assert.NotEqual("Kredyt kupiecki", doc.RodzajPlatnosci);
        }

        [Fact]
        public void ISDOC_CZ_DostawcaJestKlientem()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.ISDOC_CZ.Invoice>("C7/ISDOC_CZ.xml"));

            Assert.Equal("CZ-2024-0042", doc.NumerZewnetrzny);
            // Issued on the 12th, taxable supply (DUZP) on the 10th.
            Assert.Equal(new DateTime(2024, 9, 12), doc.DataUtworzenia);
            // The delivery date comes from the DUZP date, two days before issue.
            Assert.Equal(new DateTime(2024, 9, 10), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 9, 26), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            // 909.32 is 3 × 250.50 = 751.50 at 21% (909.315), rounded to two places.
            Assert.Equal(909.32m, doc.WartoscPoRabacieBrutto);
            // In ISDOC the supplier party becomes Klient, and its tax ID keeps the "CZ" prefix.
            Assert.Equal("Dodavatel s.r.o.", doc.Klient.Nazwa);
            Assert.Equal("CZ12345678", doc.Klient.NIP);
            Assert.Equal("Hlavní 12", doc.Klient.AdresGlowny.Ulica);
            Assert.Equal("CZ", doc.Klient.AdresGlowny.Panstwo);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("LOZ-6204", poz.Towar.Symbol);
            Assert.Equal("Ložisko", poz.Towar.Nazwa);
            Assert.Equal(250.50m, poz.CenaNettoPoRabacie);
            Assert.Equal(3m, poz.Ilosc);
            Assert.Equal(21m, poz.Vat);
        }

        /// <summary>The tax point date is optional in ISDOC.</summary>
        [Fact]
        public void ISDOC_CZ_BezDatyDUZP_DajeDokument()
        {
            // This sample has no DUZP date.
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.ISDOC_CZ.Invoice>("C7/ISDOC_CZBezDUZP.xml"));

            Assert.Equal(new DateTime(2024, 9, 13), doc.DataUtworzenia);
            // With no DUZP date, DataDostawy stays null rather than taking the issue date.
            Assert.Null(doc.DataDostawy);
            Assert.Equal(10m, Assert.Single(doc.Produkty).CenaNettoPoRabacie);
        }

        [Fact]
        public void WortmannInvoice_DajeDokumentWEuro()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.WortmannInvoice.INVOICES>("C7/Wortmann.xml"));

            Assert.Equal("90012345", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 15), doc.DataUtworzenia);
            // Here the delivery date is set equal to the issue date.
            Assert.Equal(doc.DataUtworzenia, doc.DataDostawy);
            Assert.Equal("EUR", doc.Waluta);
            Assert.Equal(900m, doc.WartoscPoRabacieNetto);
            // 900 net is 2 × 450, and 1107 is 900 × 1.23.
            Assert.Equal(1107m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("WORTMANN", doc.Klient.Symbol);
            // The phone number lands on the delivery address, not on Klient.
            Assert.Equal("600100200", doc.AdresDostawy.Telefon);
            var poz = Assert.Single(doc.Produkty);
            // The product name is expected to be the numeric string "1000123".
            Assert.Equal("1000123", poz.Towar.Nazwa);
            Assert.Equal("szt.", poz.Towar.JM);
            Assert.Equal(450m, poz.CenaNettoPoRabacie);
            Assert.Equal(2m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
        }

        [Fact]
        public void EETurbo_DajeDokumentZNabywca()
        {
            // Assert.Single checks that exactly one document comes out.
            var dok = Assert.Single(PreDokumentConverter.Convert(Wczytaj<XMLs.EETurbo.Invoice>("C7/EETurbo.xml")).Documents);

            Assert.Equal("EE/101/2024", dok.NumberExternal);
            // Dates are kept as "yyyy-MM-dd" strings on this result type.
            Assert.Equal("2024-06-03", dok.CreationDate);
            Assert.Equal("2024-06-17", dok.PaymentDueDate);
            Assert.Equal("Kredyt kupiecki", dok.PaymentTypeName);
            Assert.Equal("EUR", dok.Currency);
            Assert.Equal(200m, dok.Summary.Subtotal);
            // 246 is the 200 subtotal (2 × 100) at 23%.
            Assert.Equal(246m, dok.Summary.TotalWithTax);
            Assert.Equal("PL1234563218", dok.Seller.TaxID);
            Assert.Equal("Warsztat Nowak", dok.Buyer.CompanyName);
            Assert.Equal("5250001122", dok.Buyer.TaxID);
            var poz = Assert.Single(dok.Items);
            // SKU holds the product's name text.
            Assert.Equal("Turbosprężarka", poz.SKU);
            Assert.Equal(2m, poz.Quantity);
            Assert.Equal(100m, poz.UnitPrice);
            Assert.Equal("23", poz.TaxCode);
            Assert.Equal(246m, poz.AmountWithTax);
        }

        [Fact]
        public void Hasta_DajeDokumentNaKredytKupiecki()
        {
            var dok = Assert.Single(PreDokumentConverter.Convert(Wczytaj<XMLs.Hasta.FAKTURA>("C7/Hasta.xml")).Documents);

            Assert.Equal("H/33/2024", dok.NumberExternal);
            Assert.Equal("2024-07-01", dok.CreationDate);
            // The delivery date is a day before the creation date and is kept as read.
            Assert.Equal("2024-06-30", dok.DeliveryDate);
            Assert.Equal("Kredyt kupiecki", dok.PaymentTypeName);
            // 98.40 is the 80 line amount (4 × 20) at 23%.
            Assert.Equal(98.40m, dok.Summary.TotalWithTax);
            Assert.Equal("1112223344", dok.Seller.TaxID);
            Assert.Equal("5556667788", dok.Buyer.TaxID);
            // The street number is a separate field from the street.
            Assert.Equal("7", dok.Buyer.StreetNumber);
            var poz = Assert.Single(dok.Items);
            Assert.Equal("W-8", poz.SKU);
            Assert.Equal("25.94", poz.PKWiU);
            Assert.Equal(4m, poz.Quantity);
            Assert.Equal(20m, poz.UnitPrice);
            Assert.Equal("23", poz.TaxCode);
            Assert.Equal(80m, poz.Amount);
        }

        [Fact]
        public void Agromix_DajeDokumentBezNabywcy()
        {
            var dok = Assert.Single(PreDokumentConverter.Convert(Wczytaj<XMLs.Agromix.Dokument>("C7/Agromix.xml")).Documents);

            Assert.Equal("AGR/9/2024", dok.NumberExternal);
            Assert.Equal("2024-08-19", dok.PaymentDueDate);
            Assert.Equal(162m, dok.Summary.TotalWithTax);
            Assert.Equal("7778889900", dok.Seller.TaxID);
            // Buyer is still an object, or reading CompanyName would throw, but its name stays
            // null.
            Assert.Null(dok.Buyer.CompanyName);
            var poz = Assert.Single(dok.Items);
            Assert.Equal("NAS-1", poz.SKU);
            Assert.Equal(50m, poz.Quantity);
            Assert.Equal(3m, poz.UnitPrice);
            Assert.Equal("8", poz.TaxCode);
            Assert.Equal("kg", poz.UnitOfMeasure);
        }

        [Fact]
        public void Alice_KazdaFakturaToOsobnyDokument()
        {
            // Each invoice in the file becomes a separate entry in Documents, in file order.
            var dokumenty = PreDokumentConverter.Convert(Wczytaj<XMLs.Alice.DATA>("C7/Alice.xml")).Documents;

            Assert.Equal(new[] { "FA/1/2024", "FA/2/2024" }, dokumenty.Select(d => d.NumberExternal));
            var pierwszy = dokumenty[0];
            // The expected text comes from DateTime.ToString() in the current culture, so the
            // converter must format the due date the same way.
            Assert.Equal(new DateTime(2024, 3, 15).ToString(), pierwszy.PaymentDueDate);
            Assert.Equal("Kredyt kupiecki", pierwszy.PaymentTypeName);
            // 123 gross is 2 × 50 = 100 net at 23%.
            Assert.Equal(123m, pierwszy.Summary.TotalWithTax);
            Assert.Equal("1234567890", pierwszy.Buyer.TaxID);
            Assert.Equal("Opole", pierwszy.Buyer.City);
            var poz = Assert.Single(pierwszy.Items);
            Assert.Equal("szt", poz.UnitOfMeasure);
            Assert.Equal(2m, poz.Quantity);
            Assert.Equal(50m, poz.UnitPrice);
            var drugi = dokumenty[1];
            // An invoice without a due date leaves PaymentDueDate null.
            Assert.Null(drugi.PaymentDueDate);
            Assert.Equal("Beta", drugi.Buyer.CompanyName);
            Assert.Equal("8", Assert.Single(drugi.Items).TaxCode);
        }
    }
}
