/*
 * Checks that the sample XML files deserialize into PreDokument, ErpLinkerDocuments and EDocument
 * with the expected fields. It also tests the parsing helpers in Funkcje and the clean-up in
 * AddressData. No ERP connection is used and the class has no collection attribute, so xUnit may
 * run it alongside the others. Samples load through KulturaTestow, under the pl-PL culture.
 */
using erpLinker_EDI_XML;
using System;
using System.Linq;
using Xunit;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// The first layouts MainWindow tries: the document models read straight from XML.
    /// </summary>
    public class ModeleDokumentowTests
    {
        [Fact]
        public void PreDokument_zPlikuXml_maKlientaDatyIPozycje()
        {
            var dok = KulturaTestow.Wczytaj<PreDokument>("Modele/PreDokument.xml");

            Assert.Equal(ETypDokumentu_HandloMag.FakturaVATZakupu, dok.TypDokumentu);
            Assert.Equal(new DateTime(2024, 3, 1), dok.DataUtworzenia);
            Assert.Equal(new DateTime(2024, 3, 15), dok.TerminPlatnosci);
            Assert.Equal("FV 12/2024", dok.PodajNumer);
            Assert.Equal("Hurtownia Sp. z o.o.", dok.Klient.Nazwa);
            Assert.Equal("1234563218", dok.Klient.NipCzysty);
            Assert.Equal("Warszawa", dok.Klient.AdresGlowny.Miasto);
            Assert.Equal(2, dok.Produkty.Count);
            // Two lines whose quantity × net price after discount add up to 137.5.
            Assert.Equal(137.5m, dok.Produkty.Sum(p => p.Ilosc * p.CenaNettoPoRabacie));
            Assert.Equal(PreTowar.ERodzajTowaru.Usługa, dok.Produkty[1].Towar.Rodzaj);
            // A price the file does not give stays "not given" for the import.
            Assert.Equal(-1, dok.Produkty[0].CenaBruttoPoRabacie);
        }

        [Fact]
        public void ErpLinkerDocuments_zDwomaDokumentami_dajeKazdyZNabywcaIPozycjami()
        {
            var docs = KulturaTestow.Wczytaj<ErpLinkerDocuments>("Modele/ErpLinkerDocuments.xml").Documents;

            Assert.Equal(2, docs.Count);
            Assert.Equal(EDocumentType.Invoice, docs[0].Type);
            Assert.Equal("Sklep ABC", docs[0].Buyer.CompanyName);
            Assert.Equal(246m, docs[0].Summary.TotalWithTax);
            Assert.Equal(200m, docs[0].Items.Sum(i => i.Quantity * i.UnitPrice));
            Assert.Equal(EDocumentType.Quote, docs[1].Type);
            Assert.Null(docs[1].Buyer);
            // A line with no Type counts as ProductLine here; the second document's other line is
            // the shipping total.
            Assert.Equal(new[] { EDocumentItemType.ProductLine, EDocumentItemType.ShippingTotalCostLine }, docs[1].Items.Select(i => i.Type ?? EDocumentItemType.ProductLine));
        }

        [Fact]
        public void EDocument_pojedynczy_maSprzedawceDatyIPozycje()
        {
            var doc = KulturaTestow.Wczytaj<EDocument>("Modele/EDocument.xml");

            Assert.Equal(EDocumentType.Purchase, doc.Type);
            // Dates are read through the *Field properties; the delivery date stays null.
            Assert.Equal(new DateTime(2024, 5, 2), doc.CreationDateField);
            Assert.Equal(new DateTime(2024, 5, 16), doc.PaymentDueDateField);
            Assert.Null(doc.DeliveryDateField);
            Assert.Equal("Dostawca SA", doc.Seller.CompanyName);
            Assert.Equal(9m, doc.Items.Single().Quantity * doc.Items.Single().UnitPrice);
        }

        /// <summary>
        /// ISO dates, Polish dotted dates and dates with a time part are read; text that is not a
        /// date, and blank text, give null.
        /// </summary>
        [Theory]
        [InlineData("2024-03-01", "2024-03-01")]
        [InlineData("01.03.2024", "2024-03-01")]
        [InlineData("2024-03-01 10:30:00", "2024-03-01T10:30:00")]
        [InlineData("przelew", null)]
        [InlineData(" ", null)]
        public void PobierzDate_czytaZwykleUkladyANieDatyDajaNull(string tekst, string oczekiwana)
        {
            // The expected value is parsed with the invariant culture, so it does not depend on
            // the pl-PL culture set for the tests.
            Assert.Equal(oczekiwana == null ? (DateTime?)null : DateTime.Parse(oczekiwana, System.Globalization.CultureInfo.InvariantCulture), Funkcje.PobierzDate(tekst));
        }

        /// <summary>
        /// Attribute arguments cannot be decimal, so the expected value is a double cast back. "1
        /// 234,50" groups with a space and uses a decimal comma; "1,234.50" groups with a comma and
        /// uses a decimal dot.
        /// </summary>
        [Theory]
        [InlineData("1 234,50", 1234.50)]
        [InlineData("1,234.50", 1234.50)]
        [InlineData("12.5", 12.5)]
        [InlineData("abc", null)]
        public void PobierzDecimal_przyjmujePrzecinekKropkeISpacje(string tekst, double? oczekiwana)
        {
            Assert.Equal(oczekiwana.HasValue ? (decimal)oczekiwana.Value : (decimal?)null, Funkcje.PobierzDecimal(tekst));
        }

        [Fact]
        public void LiczProcent_zeroZadanDajeZeroAWynikMiesciSieW100()
        {
            // A zero second argument gives 0 rather than a division by zero; a first argument
            // above the second is capped at 100, and 1 of 2 gives 50.
            Assert.Equal(0, Funkcje.LiczProcent(3, 0));
            Assert.Equal(50, Funkcje.LiczProcent(1, 2));
            Assert.Equal(100, Funkcje.LiczProcent(5, 4));
        }

        [Fact]
        public void AddressData_ClearDataZostawiaPrefiksNipUEAPustePolaToNull()
        {
            // ClearData trims text, keeps the country prefix of an EU tax ID and turns
            // whitespace-only fields into null. An address whose only field is blank counts as
            // empty.
            var adres = new AddressData { TaxID = " DE123456789 ", City = "  " };
            adres.ClearData();
            Assert.Equal("DE123456789", adres.TaxID);
            Assert.Null(adres.City);
            Assert.False(adres.IsEmpty());
            Assert.True(new AddressData { City = " " }.IsEmpty());
        }
    }
}
