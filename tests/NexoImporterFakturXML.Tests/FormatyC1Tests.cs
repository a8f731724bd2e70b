/*
 * Deserializes one sample XML file per layout into that layout's class and checks the PreDokument
 * that PreDokumentConverter.Convert builds from it: numbers, dates, payment form, totals, client
 * and positions. Files are loaded through the statically imported Wczytaj and Plik helpers. The
 * exception is the Proman layout, which the test deserializes itself and whose conversion returns
 * a list of English-named documents instead. The last test expects a file with no header to be
 * refused with a fixed message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using NexoImporterFakturXML.XMLs;
using zenrilor.PreEncjeERP;
using Xunit;
using static NexoImporterFakturXML.Tests.KulturaTestow;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// Layouts converted in PreDokumentConverter.cs, each read as MainWindow reads it.
    /// </summary>
    public class FormatyC1Tests
    {
        /// <summary>
        /// A payment due date later than the creation date (15 March against 1 March) must give the
        /// 'Kredyt kupiecki' payment form. The second line, the transport, must come through as a
        /// service rather than a product.
        /// </summary>
        [Fact]
        public void XmlOne_TerminPozniejszyToKredytKupiecki_TransportJestUsluga()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XmlOne>("C1/XmlOne.xml"));

            Assert.Equal("FV/1/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 15), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal("PLN", doc.Waluta);
            Assert.Equal(258.30m, doc.WartoscPoRabacieBrutto);
            Assert.Equal(2, doc.Produkty.Count);
            var papier = doc.Produkty[0];
            Assert.Equal("PAP-A4", papier.Towar.Symbol);
            Assert.Equal("ryza", papier.JM);
            Assert.Equal(2m, papier.Ilosc);
            Assert.Equal(100m, papier.CenaNettoPrzedRabatem);
            Assert.Equal(100m, papier.CenaNettoPoRabacie);
            Assert.Equal(23m, papier.Vat);
            Assert.Equal(PreTowar.ERodzajTowaru.Towar, papier.Towar.Rodzaj);
            Assert.Equal(PreTowar.ERodzajTowaru.Usługa, doc.Produkty[1].Towar.Rodzaj);
        }

        [Fact]
        public void InterCars_CenadetWygrywa_PierwszyKodKreskowy()
        {
            // The gross total checks out against the one line: 2 × 55 = 110 net, and 110 × 1.23 =
            // 135.30.
            var doc = PreDokumentConverter.Convert(Wczytaj<InterCars>("C1/InterCars.xml"));

            Assert.Equal("IC/77/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 1), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 3, 31), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(135.30m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("Inter Cars SA", doc.Klient.Nazwa);
            Assert.Equal("1180002593", doc.Klient.Symbol);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("OC 90", poz.Towar.Symbol);
            Assert.Equal("KN-OC90", poz.Towar.SymbolDostawcy);
            Assert.Equal("szt.", poz.Towar.JM);
            // Both prices from the file are kept in Ceny in file order. The one listed second (58)
            // becomes the net price before discount, while 55 is the price after discount.
            Assert.Equal(new decimal?[] { 60m, 58m }, poz.Towar.Ceny.Select(c => c.Cena));
            Assert.Equal(58m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(55m, poz.CenaNettoPoRabacie);
            Assert.Equal(2m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
            Assert.Equal("4011446002331", poz.Towar.KodKreskowy);
            Assert.Equal("GTU_07", poz.Towar.KodGTU);
        }

        [Fact]
        public void GreenMail24_VatWyliczonyZWartosci()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<GreenMail24>("C1/GreenMail24.xml"));

            Assert.Equal("GM/12/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 4, 2), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 4, 1), doc.DataDostawy);
            Assert.Null(doc.TerminPlatnosci);
            Assert.Null(doc.RodzajPlatnosci);
            Assert.Equal(24.60m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("5252445767", doc.Klient.NIP);
            Assert.Equal("Warszawa", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("KOP-C5", poz.Towar.Symbol);
            Assert.Equal("Koperta C5", poz.Towar.Nazwa);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(0.40m, poz.CenaNettoPoRabacie);
            Assert.Equal(50m, poz.Ilosc);
            // Here Vat holds the fraction 0.23, not 23 as in the other layouts, and the product
            // keeps the text '0,23'.
            Assert.Equal(0.23m, poz.Vat);
            Assert.Equal("0,23", poz.Towar.Vat);
        }

        [Fact]
        public void ComarchXL_KodDostawcyZastepujeIndeks()
        {
            // The product symbol must come from the supplier's code, not from the document's own
            // index. The total fits that line: 100 × 1.25 = 125 net, and 125 × 1.23 = 153.75
            // gross.
            var doc = PreDokumentConverter.Convert(Wczytaj<ComarchXL>("C1/ComarchXL.xml"));

            Assert.Equal("FS-15/24/XL", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 5, 10), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 5, 9), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 5, 24), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(153.75m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("7791011327", doc.Klient.Symbol);
            Assert.Equal("Poznań", doc.Klient.AdresGlowny.Miasto);
            Assert.Equal("PL", doc.Klient.AdresGlowny.Panstwo);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("ALFA-100", poz.Towar.Symbol);
            Assert.Equal("Śruba M6", poz.Towar.Nazwa);
            Assert.Equal("szt", poz.Towar.JM);
            Assert.Equal(1.25m, poz.CenaNettoPrzedRabatem);
            Assert.Equal(1.25m, poz.CenaNettoPoRabacie);
            Assert.Equal(100m, poz.Ilosc);
            Assert.Equal(23m, poz.Vat);
        }

        [Fact]
        public void Latex_TerminZFormyPlatnosci_SumyPoPozycjach()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.Latex.Invoice>("C1/Latex.xml"));

            Assert.Equal("LX/2024/0042", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 6, 3), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 6, 3), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 6, 17), doc.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", doc.RodzajPlatnosci);
            Assert.Equal(54m, doc.WartoscPoRabacieBrutto);
            Assert.Equal(50m, doc.WartoscPoRabacieNetto);
            Assert.Equal("Latex Polska", doc.Klient.Nazwa);
            // A client without a tax number must stay null rather than become an empty string.
            Assert.Null(doc.Klient.NIP);
            Assert.Equal("30-002", doc.Klient.AdresGlowny.Kod);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("RK-M", poz.Towar.Symbol);
            Assert.Equal("op", poz.Towar.JM);
            Assert.Equal(12.5m, poz.CenaNettoPoRabacie);
            Assert.Equal(4m, poz.Ilosc);
            Assert.Equal("8%", poz.Towar.Vat);
            Assert.Equal(8m, poz.Vat);
        }

        [Fact]
        public void PreDokumentStr_TekstNaTypy()
        {
            var doc = PreDokumentConverter.Convert(Wczytaj<XMLs.PreDokumentStr.PreDokument>("C1/PreDokumentStr.xml"));

            Assert.Equal(17, doc.Numer);
            Assert.Equal("ZAM/17/2024", doc.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 7, 1), doc.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 6, 30), doc.DataDostawy);
            Assert.Equal(new DateTime(2024, 7, 15), doc.TerminPlatnosci);
            // PZ shares the value 9 with PrzyjeciaZewnetrzne and the other aliases, so this passes
            // for any of those names.
            Assert.Equal(ETypDokumentu_HandloMag.PZ, doc.TypDokumentu);
            Assert.True(doc.MetodaKasowa);
            Assert.True(doc.LiczonyOdNetto);
            Assert.Equal(61.50m, doc.WartoscPoRabacieBrutto);
            Assert.Equal("BETA", doc.Klient.Symbol);
            Assert.Equal("Gdańsk", doc.Klient.AdresGlowny.Miasto);
            var poz = Assert.Single(doc.Produkty);
            Assert.Equal("CUK-1", poz.Towar.Symbol);
            Assert.Equal(PreTowar.ERodzajTowaru.Usługa, poz.Towar.Rodzaj);
            Assert.Equal("kg", poz.JM);
            Assert.Equal(5m, poz.Ilosc);
            Assert.Equal(10m, poz.CenaNettoPoRabacie);
            Assert.Equal(23m, poz.Vat);
        }

        [Fact]
        public void Proman_CzytanyJakoGartetix_DajeEDocument()
        {
            // MainWindow reads this layout through the ANSI code page.
            XMLs.Proman.DocumentInvoice xml;
            // The same encoding is used here as when the application reads this layout, so the
            // result matches what the user gets.
            using (StreamReader fs = new StreamReader(Plik("C1/Proman.xml"), Encoding.Default))
                xml = (XMLs.Proman.DocumentInvoice)new XmlSerializer(typeof(XMLs.Proman.DocumentInvoice)).Deserialize(fs);

            var doc = Assert.Single(PreDokumentConverter.Convert(xml).Documents);

            Assert.Equal("PR/301/2024", doc.NumberExternal);
            // This converter's output keeps dates as yyyy-MM-dd text instead of DateTime.
            Assert.Equal("2024-08-05", doc.CreationDate);
            Assert.Equal("2024-08-02", doc.DeliveryDate);
            Assert.Equal("2024-08-05", doc.PaymentDueDate);
            Assert.Equal("Kredyt kupiecki", doc.PaymentTypeName);
            // 3 × 4.20 = 12.60 net, and 12.60 × 1.23 = 15.498, which rounds to the expected 15.50.
            Assert.Equal(15.50m, doc.Summary.TotalWithTax);
            Assert.Equal(12.60m, doc.Summary.Subtotal);
            Assert.Equal("5261025995", doc.Seller.TaxID);
            Assert.Equal("Klient Gamma", doc.Buyer.CompanyName);
            // The buyer's tax number keeps its country prefix; only the seller's is given without
            // one.
            Assert.Equal("PL8130000000", doc.Buyer.TaxID);
            var poz = Assert.Single(doc.Items);
            Assert.Equal("PR-7", poz.SKU);
            Assert.Equal("szt", poz.UnitOfMeasure);
            Assert.Equal(3m, poz.Quantity);
            Assert.Equal(4.20m, poz.UnitPrice);
            Assert.Equal(12.60m, poz.Amount);
            Assert.Equal("23", poz.TaxCode);
            Assert.Equal("22.21.30", poz.PKWiU);
        }

        [Fact]
        public void BrakNaglowka_BlednyPlik()
        {
            // A file lacking its header must throw a plain Exception whose message is exactly this
            // text, which the user sees.
            var ex = Assert.Throws<Exception>(() => PreDokumentConverter.Convert(Wczytaj<InterCars>("C1/InterCarsBezNag.xml")));
            Assert.Equal("Błędny plik XML", ex.Message);
        }
    }
}
