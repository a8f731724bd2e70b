/*
 * Pins down, one test per XML layout, how PreDokumentConverter.Convert maps a file read through
 * the statically imported Wczytaj into an import document: external number, dates, payment,
 * client, and each position's prices, quantity and VAT. Each test reads a file from the C2C3
 * folder into that layout's own generated type, converts it, and compares fields with fixed
 * values, so the expected numbers belong to those files and must change with them. Most layouts
 * yield one document with Polish-named fields, while Baselinker yields a Documents list whose
 * dates stay strings. The tests share no state and may run in any order.
 */
using System;
using System.Linq;
using NexoImporterFakturXML.XMLs;
using Xunit;
using static NexoImporterFakturXML.Tests.KulturaTestow;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// Layouts converted in PreDokumentConverter.Platon.PromonotesCrm.Kamsoft.Softwork.ComarchOptima.cs
    /// and PreDokumentConverter.Wapro.Document.Firmatec.Sage.Invoice2.Baselinker.Eurocash.Mistral.cs,
    /// each read as MainWindow reads it.
    /// </summary>
    public class FormatyC2C3Tests
    {
        /// <summary>
        /// Checks that Platon keeps the currency and the delivery date it reads, and tells the
        /// pre-discount price apart from the price paid.
        /// </summary>
        [Fact]
        public void Platon_DajeDokumentWWalucie()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Platon.DocumentInvoice>("C2C3/Platon.xml"));

            Assert.Equal("PL/7/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataUtworzenia);
            // The delivery date is two days before the issue date, so a converter that copied the
            // issue date into DataDostawy would fail here.
            Assert.Equal(new DateTime(2024, 2, 28), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 15), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            // The currency is expected in lower case, exactly "eur"; upper-casing it would break
            // this assert.
            Assert.Equal("eur", doc.Waluta);
            Assert.Equal(221.40m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("1234563218", doc.Klient.Symbol);
            Assert.Equal("Rynek 1", doc.Klient.AdresGlowny.Ulica);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("5900000000017", poz.Towar.Symbol);
            Assert.Equal("PL-1", poz.Towar.SymbolDostawcy);
            Assert.Equal("ryz", poz.JM);
            // The single catalogue price is the pre-discount 100, not the 90 paid on the line.
            Assert.Equal(100m, poz.Towar.Ceny.Single().Cena);
            Assert.Equal(100m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(90m, poz.CenaNettoPoRabacie);
            Assert.Equal(2m, poz.Ilosc);
            // Towar.Vat holds the rate as the string "23" while the position's Vat is the number
            // 23; both are checked because they are filled separately.
            Assert.Equal("23", poz.Towar.Vat);
            Assert.Equal(23m, poz.Vat);
            // 2 × 90 = 180 net and 180 × 1.23 = 221.40 gross, which is also the document gross
            // since there is only one position.
            Assert.Equal(180m, poz.WartoscCalejPozycjiNettoZRabatem);
            Assert.Equal(221.40m, poz.WartoscCalejPozycjiBruttoZRabatem);
        }

        /// <summary>
        /// Checks that the buyer becomes the client and that an amount already paid is carried
        /// over.
        /// </summary>
        [Fact]
        public void PromonotesCrm_NabywcaJestKlientem()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.PromonotesCrm.DocumentInvoice>("C2C3/PromonotesCrm.xml"));

            Assert.Equal("PR/3/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 4, 2), doc.DataUtworzenia);
            // Compared with DataUtworzenia rather than a fixed date, so it passes as long as both
            // dates match.
            Assert.Equal(doc.DataUtworzenia, doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 4, 16), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            // A null Waluta is expected here, unlike Platon's "eur".
            Assert.Null(doc.Waluta);
            Assert.Equal(100m, doc.WartoscPoRabacieNetto);
            Assert.Equal(123m, doc.WartoscPoRabacieBrutto);
            // The amount paid, 50 of the 123 gross, is mapped on its own, apart from the totals.
            Assert.Equal(50m, doc.WartoscWplacona);
            Assert.Equal("Hurtownia Beta", doc.Klient.Nazwa);
            // Symbol and NIP come from different values, a 13-digit code and a 10-digit number, so
            // they must not be filled from the same field.
            Assert.Equal("5901111111113", doc.Klient.Symbol);
            Assert.Equal("5252525252", doc.Klient.NIP);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Kalendarz", poz.Towar.Nazwa);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(12.50m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(12.50m, poz.CenaNettoPoRabacie);
            Assert.Equal(8m, poz.Ilosc);
            // 8 × 12.50 = 100 net, equal to WartoscPoRabacieNetto; with no discount both unit
            // prices are 12.50.
            Assert.Equal(100m, poz.WartoscCalejPozycjiNettoZRabatem);
            Assert.Equal("nadruk logo", poz.OpisPozycji);
        }

        /// <summary>
        /// Checks the Kamsoft unit price against the totals: 4 × 25 = 100 net and 100 × 1.23 = 123
        /// gross, the asserted document gross.
        /// </summary>
        [Fact]
        public void Kamsoft_CenaZWartosciPrzezIlosc()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Kamsoft.Kamsoft>("C2C3/Kamsoft.xml"));

            Assert.Equal("KS/11/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 5, 6), doc.DataUtworzenia);
            // A delivery date one day before the issue date is kept as it is.
            Assert.Equal(new DateTime(2024, 5, 5), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 5, 20), doc.TerminPlatnosci);
            Assert.Equal(123m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Apteka Centralna", doc.Klient.Nazwa);
            Assert.Equal("1234563218", doc.Klient.NIP);
            Assert.Equal("00-950", doc.Klient.AdresGlowny.Kod);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Witamina C", poz.Towar.Nazwa);
            Assert.Equal("5909990000011", poz.Towar.Symbol);
            Assert.Equal("op", poz.Towar.JM);
            // CenaKartotekowaNetto is expected to be the same 25 as the after-discount price.
            Assert.Equal(25m, poz.Towar.CenaKartotekowaNetto);
            Assert.Equal(25m, poz.CenaNettoPoRabacie);
            Assert.Equal(4m, poz.Ilosc);
            Assert.Equal("23", poz.VatSymbol);
            Assert.Equal(23m, poz.Vat);
        }

        /// <summary>
        /// A rate written with a percent sign and a space is a harmless slip: it is read as the
        /// plain rate. A rate that is not a whole number stays a symbol only.
        /// </summary>
        [Theory]
        [InlineData("23 %", "23", 23)]
        [InlineData("zw", "zw", null)]
        public void Kamsoft_StawkaVatZZnakiem(string stawka, string symbol, int? vat)
        {
            // Each case reloads the file and changes only the first position's rate on the
            // deserialized object, so everything else matches Kamsoft_CenaZWartosciPrzezIlosc; the
            // [0] index needs a position to exist, and Assert.Single below confirms there is
            // exactly one.
            var xml = Wczytaj<XMLs.Kamsoft.Kamsoft>("C2C3/Kamsoft.xml");
            xml.Faktury.Faktura.Pozycje.Pozycja[0].Stawkavat = stawka;

            var poz = Assert.Single(PreDokumentConverter.Convert(xml).Produkty);

            Assert.Equal(symbol, poz.VatSymbol);
            // The expected rate is an int? because attribute arguments cannot be decimal;
            // Assert.Equal compares it as decimal? with Vat, and the "zw" case expects null.
            Assert.Equal(vat, poz.Vat);
        }

        /// <summary>
        /// Checks how the Softwork due date is derived, along with the split address fields.
        /// </summary>
        [Fact]
        public void Softwork_TerminZDniPlatnosci()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Softwork.Softwork>("C2C3/Softwork.xml"));

            Assert.Equal("SW/2/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataUtworzenia);
            // 15 March is 14 days after the 1 March issue date, which is how the test name ties
            // the due date to days of payment.
            Assert.Equal(new DateTime(2024, 3, 15), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(123m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("1234563218", doc.Klient.NIP);
            // Postal code, city and street are checked one by one, so each must land in its own
            // address field.
            Assert.Equal("00-950", doc.Klient.AdresGlowny.Kod);
            Assert.Equal("Warszawa", doc.Klient.AdresGlowny.Miasto);
            Assert.Equal("ul. Prosta 1", doc.Klient.AdresGlowny.Ulica);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("SW-9", poz.Towar.Symbol);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(100m, poz.CenaNettoPoRabacie);
            Assert.Equal(1m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal("23", poz.VatSymbol);
        }

        /// <summary>
        /// Checks the namespaced Optima layout, including separate symbol and barcode fields.
        /// </summary>
        [Fact]
        public void ComarchOptima_DajeDokumentZPozycja()
        {
            // ComarchOptima resolves through the NexoImporterFakturXML.XMLs using, unlike the
            // other types here, which are qualified by their layout namespace.
            var doc = PreDokumentConverter.Convert(Wczytaj<ComarchOptima>("C2C3/ComarchOptima.xml"));

            Assert.Equal("FA/5/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataUtworzenia);
            // 29 February exists only in leap years; 2024 is one, so this DateTime is valid.
            Assert.Equal(new DateTime(2024, 2, 29), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 31), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(110.70m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Optima Sp. z o.o.", doc.Klient.Nazwa);
            Assert.Equal("Polska", doc.Klient.AdresGlowny.Panstwo);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("T-1", poz.Towar.Symbol);
            Assert.Equal("5900000000048", poz.Towar.KodKreskowy);
            Assert.Equal("szt.", poz.Towar.JM);
            // The catalogue price follows the line's net value of 90 rather than the unit price of
            // 100.
            Assert.Equal(90m, poz.Towar.Ceny.Single().Cena);
            Assert.Equal(100m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(100m, poz.CenaNettoPoRabacie);
            Assert.Equal(1m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal(90m, poz.WartoscCalejPozycjiNettoZRabatem);
            // 90 × 1.23 = 110.70, equal to the document gross because there is one position.
            Assert.Equal(110.70m, poz.WartoscCalejPozycjiBruttoZRabatem);
        }

        /// <summary>
        /// Checks the same vendor read through a separate type without the XML namespace, using its
        /// own file and numbers.
        /// </summary>
        [Fact]
        public void ComarchOptimaBezNameSpace_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.ComarchOptimaBezNameSpace.ComarchOptimaBezNameSpace>("C2C3/ComarchOptimaBezNameSpace.xml"));

            Assert.Equal("FA/6/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 4), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 2), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 18), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(221.40m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("1234563218", doc.Klient.NIP);
            // Polish letters in the city and the product name check that the text passes through
            // reading and conversion unchanged.
            Assert.Equal("Kraków", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Bęben", poz.Towar.Nazwa);
            Assert.Equal("szt.", poz.Towar.JM);
            Assert.Equal("23", poz.Towar.Vat);
            // Here the catalogue price is the after-discount 90, unlike Platon, where it is the
            // pre-discount price.
            Assert.Equal(90m, poz.Towar.Ceny.Single().Cena);
            Assert.Equal(100m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(90m, poz.CenaNettoPoRabacie);
            Assert.Equal(2m, poz.Ilosc);
            // 2 × 90 = 180 net and 180 × 1.23 = 221.40 gross, the document total.
            Assert.Equal(23m, poz.Vat);
        }

        /// <summary>
        /// Checks Wapro, whose item code goes to the supplier symbol.
        /// </summary>
        [Fact]
        public void Wapro_DajeDokumentZPozycja()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Wapro.Wapro>("C2C3/Wapro.xml"));

            Assert.Equal("WA/8/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 6, 3), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 6, 1), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 6, 17), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(49.20m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Wapro Dostawca", doc.Klient.Nazwa);
            Assert.Equal("Krótka 8", doc.Klient.AdresGlowny.Ulica);
            var poz = Assert.Single(doc.Produkty);
            // The item code lands in SymbolDostawcy, not Symbol.
            Assert.Equal("W-3", poz.Towar.SymbolDostawcy);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(8m, poz.Towar.Ceny.Single().Cena);
            Assert.Equal(10m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(8m, poz.CenaNettoPoRabacie);
            Assert.Equal(5m, poz.Ilosc);
            // 5 × 8 = 40 net after the discount from 10, and 40 × 1.23 = 49.20 gross.
            Assert.Equal(23m, poz.Vat);
        }

        /// <summary>
        /// Checks a Firmatec document that has no credit payment type and an 8% rate.
        /// </summary>
        [Fact]
        public void Firmatec_DajeDokumentBezKredytu()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Firmatec.Firmatec>("C2C3/Firmatec.xml"));

            Assert.Equal("FT/1/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 6, 10), doc.DataUtworzenia);
            // No payment type is set, so the document is not marked as on credit.
            Assert.Null(doc.RodzajPlatnosci);
            Assert.Equal(48.60m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("8880001112", doc.Klient.NIP);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Śruba M6", poz.Towar.Nazwa);
            Assert.Equal(0.50m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(0.45m, poz.CenaNettoPoRabacie);
            Assert.Equal(100m, poz.Ilosc);
            // 100 × 0.45 = 45 net, and at 8% VAT that is 48.60 gross, the asserted document gross.
            Assert.Equal(8m, poz.Vat);
        }

        /// <summary>
        /// Checks the Document layout, where the test name says the net price comes from the gross.
        /// </summary>
        [Fact]
        public void Document_CenaNettoZBrutto()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<Document>("C2C3/Document.xml"));

            Assert.Equal("D/4/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 7, 1), doc.DataUtworzenia);
            Assert.Equal(doc.DataUtworzenia, doc.DataDostawy);
            // The lower-case "gotówka" is expected here instead of the "Kredyt kupiecki" that the
            // credit layouts get.
            Assert.Equal("gotówka", doc.RodzajPlatnosci);
            Assert.Equal("9990001112", doc.Klient.Symbol);
            Assert.Equal("00-001", doc.Klient.AdresGlowny.Kod);
            Assert.Equal("Warszawa", doc.Klient.AdresGlowny.Miasto);
            // The leading space is part of the expected street, so trimming Ulica would break this
            // assert.
            Assert.Equal(" ul. Polna 5", doc.Klient.AdresGlowny.Ulica);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("D-1", poz.Towar.Symbol);
            Assert.Equal("kg", poz.Towar.JM);
            Assert.Equal(100m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(100m, poz.CenaNettoPoRabacie);
            Assert.Equal(3m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
        }

        /// <summary>
        /// Checks Sage, where the test name says the gross comes from the net and the VAT.
        /// </summary>
        [Fact]
        public void Sage_BruttoZNettoIVat()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Sage.SageSymfonia>("C2C3/Sage.xml"));

            Assert.Equal("SG/9/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 8, 1), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 7, 31), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 8, 15), doc.TerminPlatnosci);
            Assert.Equal(123m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Sage Dostawca", doc.Klient.Nazwa);
            Assert.Equal("Polna 5", doc.Klient.AdresGlowny.Ulica);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Klej", poz.Towar.Nazwa);
            Assert.Equal("op", poz.Towar.JM);
            Assert.Equal("5900000000086", poz.Towar.KodKreskowy);
            // 2 × 50 = 100 net and 100 × 1.23 = 123, equal to the document gross.
            Assert.Equal(50m, poz.CenaNettoPoRabacie);
            Assert.Equal(2m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
        }

        /// <summary>
        /// Checks that Invoice2 document totals are taken as read.
        /// </summary>
        [Fact]
        public void Invoice2_SumyZPliku()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Invoice2.Invoice>("C2C3/Invoice2.xml"));

            Assert.Equal("I2/5/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 9, 2), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 9, 30), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            // 2 × 50 = 100 net and 123 gross at 23%, both asserted as document totals.
            Assert.Equal(100m, doc.WartoscPoRabacieNetto);
            Assert.Equal(123m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Lublin", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Farba", poz.Towar.Nazwa);
            Assert.Equal("l", poz.Towar.JM);
            Assert.Equal(50m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(2m, poz.Ilosc);
            Assert.Equal(100m, poz.WartoscCalejPozycjiNettoZRabatem);
            // Only the VAT symbol is checked for this layout, not the numeric Vat.
            Assert.Equal("23", poz.VatSymbol);
        }

        /// <summary>
        /// Checks that Baselinker yields one document for each invoice in the file.
        /// </summary>
        [Fact]
        public void Baselinker_KazdaFakturaToOsobnyDokument()
        {
            // Convert returns a container here; its Documents list holds one entry per invoice,
            // and the assert on NumberExternal checks both the count and the file order.
            var dokumenty = PreDokumentConverter.Convert(Wczytaj<XMLs.Baselinker.Invoices>("C2C3/Baselinker.xml")).Documents;

            Assert.Equal(new[] { "BL/1/2024", "BL/2/2024" }, dokumenty.Select(d => d.NumberExternal));
            var pierwszy = dokumenty[0];
            // Dates are compared as yyyy-MM-dd strings, not as DateTime.
            Assert.Equal("2024-10-01", pierwszy.CreationDate);
            Assert.Equal("2024-10-02", pierwszy.DeliveryDate);
            Assert.Equal("2024-10-02", pierwszy.PaymentDueDate);
            Assert.Equal("PLN", pierwszy.Currency);
            Assert.Equal("Przelew", pierwszy.PaymentTypeName);
            Assert.Equal(123m, pierwszy.Summary.TotalWithTax);
            Assert.Equal(100m, pierwszy.Summary.Subtotal);
            Assert.Equal("Anna Kowalska", pierwszy.Buyer.CompanyName);
            Assert.Equal("1234563218", pierwszy.Buyer.TaxID);
            var poz = Assert.Single(pierwszy.Items);
            Assert.Equal("KB-1", poz.SKU);
            Assert.Equal(2m, poz.Quantity);
            // UnitPriceAfterDiscount includes VAT: 2 × 61.50 = 123, equal to AmountWithTax and
            // TotalWithTax, while Subtotal is the 100 net.
            Assert.Equal(61.50m, poz.UnitPriceAfterDiscount);
            Assert.Equal(123m, poz.AmountWithTax);
            Assert.Equal("23", poz.TaxCode);
            var drugi = dokumenty[1];
            Assert.Equal("Pobranie", drugi.PaymentTypeName);
            // The second buyer has no company name, and null is expected rather than an empty
            // string.
            Assert.Null(drugi.Buyer.CompanyName);
            // The second invoice carries its own rate code, "5", so codes are not shared across
            // documents.
            Assert.Equal("5", Assert.Single(drugi.Items).TaxCode);
        }

        /// <summary>
        /// Checks Mistral, where the test name ties the product name to two fields of the file.
        /// </summary>
        [Fact]
        public void Mistral_NazwaZDwochPol()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Mistral.Faktura>("C2C3/Mistral.xml"));

            Assert.Equal("MI/3/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 11, 4), doc.DataUtworzenia);
            Assert.Equal(doc.DataUtworzenia, doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 11, 18), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(54m, doc.WartoscPoRabacieNetto);
            Assert.Equal(66.42m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Szczecin", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("Kabel HDMI 2m", poz.Towar.Nazwa);
            Assert.Equal("M-7", poz.Towar.Symbol);
            Assert.Equal(18m, poz.Towar.CenaKartotekowaNetto);
            Assert.Equal(20m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(18m, poz.CenaNettoPoRabacie);
            // 3 × 18 = 54 net after the discount from 20, and 54 × 1.23 = 66.42 gross.
            Assert.Equal(3m, poz.Ilosc);
            Assert.Equal("23", poz.VatSymbol);
        }
    }
}
