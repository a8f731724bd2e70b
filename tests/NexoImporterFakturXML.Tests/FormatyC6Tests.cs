/*
 * Checks that each supplier XML layout, once read from a sample under "C6", is turned by
 * PreDokumentConverter.Convert into the expected document with its header, party and line values.
 * KulturaTestow.Wczytaj reads the sample as the layout's root type, and that object goes straight
 * into Convert. The Convert overload picked by that type decides the result's shape. Netkom gives
 * an object whose Documents carry English-named fields. AB gives an indexable list of documents,
 * and every other layout gives one document with Polish-named fields. Prices held on a product are
 * read through Cena.
 */
using NexoImporterFakturXML.XMLs;
using System;
using System.Linq;
using Xunit;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// Layouts converted in PreDokumentConverter.Netkom.Liber.Delha.Ceneo.MarkoBaby.Oasis.Carrefour.Makro.AB.cs,
    /// read and converted as MainWindow does.
    /// </summary>
    public class FormatyC6Tests
    {
        /// <summary>
        /// Single throws unless the product holds exactly one price of the given kind, so every
        /// call also asserts that only that kind was filled once. The price itself is nullable,
        /// which is why callers take .Value.
        /// </summary>
        private static decimal? Cena(PreTowar towar, ERodzajCenyTowaru rodzaj) => towar.Ceny.Single(c => c.Rodzaj == rodzaj).Cena;

        [Fact]
        public void Netkom_dwieFaktury_dajeKazdaZNabywcaIPozycjami()
        {
            // One Netkom file holds two invoices, and each becomes its own entry in Documents,
            // kept in file order.
            var docs = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Netkom.Invoices>("C6/Netkom.xml")).Documents;

            Assert.Equal(new[] { "FV 1/03/2024", "FV 2/03/2024" }, docs.Select(d => d.NumberExternal));
            Assert.Equal(new DateTime(2024, 3, 1), docs[0].CreationDateField);
            Assert.Equal(new DateTime(2024, 3, 15), docs[0].PaymentDueDateField);
            // Only the first invoice gets the credit payment name; the second stays null, as
            // asserted below.
            Assert.Equal("Kredyt kupiecki", docs[0].PaymentTypeName);
            Assert.Equal("5210001122", docs[0].Seller.TaxID);
            Assert.Equal("Sklep Ala", docs[0].Buyer.CompanyName);
            Assert.Equal("1112223344", docs[0].Buyer.TaxID);
            var poz = docs[0].Items.Single();
            // The line values trace one rule: 2 × 9 (price after discount) = 18 net, and 18 × 1.23
            // = 22.14 gross at the "23" tax code.
            Assert.Equal(("NK-1", 2m, 10m, 9m, 18m, 22.14m, "23"), (poz.SKU, poz.Quantity.Value, poz.UnitPrice.Value, poz.UnitPriceAfterDiscount.Value, poz.Amount.Value, poz.AmountWithTax.Value, poz.TaxCode));
            Assert.Null(docs[1].PaymentTypeName);
            Assert.Equal("EUR", docs[1].Currency);
            Assert.Equal("Firma Beta", docs[1].Buyer.CompanyName);
            // The second invoice also has exactly one line, so Single doubles as a count check.
            Assert.Equal(184.5m, docs[1].Items.Single().AmountWithTax);
        }

        /// <summary>
        /// A file without invoices is rejected, so MainWindow shows it as "Nieobsługiwany" instead
        /// of giving no row at all.
        /// </summary>
        [Fact]
        public void Netkom_bezFaktur_BlednyPlik()
        {
            // Assert.Throws requires the exact type Exception, not a subclass, so the converter
            // must throw a plain Exception with this message.
            var ex = Assert.Throws<Exception>(() => PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Netkom.Invoices>("C6/NetkomBezFaktur.xml")));
            Assert.Equal("Błędny plik XML", ex.Message);
        }

        [Fact]
        public void Liber_terminWDniach_dajeTerminKlientaIPozycje()
        {
            // The Liber layout converts to a single document rather than a list.
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Liber.Import>("C6/Liber.xml"));

            Assert.Equal("L/5/2024", dok.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 4, 2), dok.DataUtworzenia);
            // The due date is 14 days after the creation date, which is how a term given in days
            // shows up.
            Assert.Equal(new DateTime(2024, 4, 16), dok.TerminPlatnosci);
            Assert.Equal("Kredyt kupiecki", dok.RodzajPlatnosci);
            // 126 is 3 × 40 net after discount, plus 5% VAT: 120 × 1.05.
            Assert.Equal(126m, dok.WartoscPoRabacieBrutto);
            Assert.Equal(("Wydawnictwo Liber", "5261020300"), (dok.Klient.Nazwa, dok.Klient.NIP));
            var poz = dok.Produkty.Single();
            // The purchase price on the product is 50, the price before discount, not the 40 paid
            // per unit.
            Assert.Equal(("5901234123457", "5", 50m), (poz.Towar.KodKreskowy, poz.Towar.Vat, Cena(poz.Towar, ERodzajCenyTowaru.Zakupu).Value));
            // 50 before and 40 after is a 20% discount; the line VAT is the numeric form of the
            // product's "5".
            Assert.Equal((3m, 50m, 40m, 5m), (poz.Ilosc, poz.CenaNettoPrzedRabatem, poz.CenaNettoPoRabacie, poz.Vat.Value));
        }

        [Fact]
        public void Delha_rabatWProcentach_dajeCenePrzedRabatem()
        {
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Delha.DOKUMENT>("C6/Delha.xml"));

            Assert.Equal("WZ/77/2024", dok.NumerZewnetrzny);
            Assert.Equal(new DateTime(2024, 5, 6), dok.DataUtworzenia);
            // 160 is the net total after discount, 2 × 80.
            Assert.Equal(160m, dok.WartoscPoRabacieNetto);
            Assert.Equal("Kredyt kupiecki", dok.RodzajPlatnosci);
            Assert.Equal("7770001122", dok.Klient.NIP);
            var poz = dok.Produkty.Single();
            // The 13-digit value lands in Symbol, and the sale price on the product is the price
            // before discount.
            Assert.Equal(("5900000000017", "23", 100m), (poz.Towar.Symbol, poz.Towar.Vat, Cena(poz.Towar, ERodzajCenyTowaru.Sprzedazy).Value));
            // 80 after a 20% discount was 100 before it.
            Assert.Equal((2m, 100m, 80m, 23m), (poz.Ilosc, poz.CenaNettoPrzedRabatem, poz.CenaNettoPoRabacie, poz.Vat.Value));
        }

        [Fact]
        public void Delha_rabatJedenProcentIBrakCenyNetto_dajaPozycje()
        {
            // DelhaRabaty holds two lines, and the asserts compare them in file order.
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Delha.DOKUMENT>("C6/DelhaRabaty.xml"));

            // 99 after a 1% discount was 100 before it; a line without a net price leaves both
            // prices not given (-1).
            Assert.Equal(new[] { 100m, -1m }, dok.Produkty.Select(p => p.CenaNettoPrzedRabatem));
            // -1 stands for "not given" here, not a real negative price.
            Assert.Equal(new[] { 99m, -1m }, dok.Produkty.Select(p => p.CenaNettoPoRabacie));
            Assert.Equal(new[] { 2m, 3m }, dok.Produkty.Select(p => p.Ilosc));
        }

        [Fact]
        public void Ceneo_listaProduktow_dajeProduktyZCenamiIStanem()
        {
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Ceneo.List>("C6/Ceneo.xml"));

            // Both products of the Ceneo list come back, in file order.
            Assert.Equal(new[] { "C-10", "C-11" }, dok.Produkty.Select(p => p.Towar.Symbol));
            var kubek = dok.Produkty[0];
            Assert.Equal(("szt.", "23", "5901111111112", 12.5m), (kubek.Towar.JM, kubek.Towar.Vat, kubek.Towar.KodKreskowy, Cena(kubek.Towar, ERodzajCenyTowaru.Sprzedazy).Value));
            // Quantity 7 comes from the stock figure, and the line VAT is the rate as a number.
            Assert.Equal((7m, 23m), (kubek.Ilosc, kubek.Vat.Value));
            // The VAT code wins over the rate for the product; the attribute name must match exactly.
            var kawa = dok.Produkty[1];
            // The second product has no barcode, so KodKreskowy stays null rather than empty.
            Assert.Equal(("kg", "A", null, 60m), (kawa.Towar.JM, kawa.Towar.Vat, kawa.Towar.KodKreskowy, Cena(kawa.Towar, ERodzajCenyTowaru.Sprzedazy).Value));
            // The line VAT still comes from the rate (8) while the product carries "A".
            Assert.Equal((2.5m, 8m), (kawa.Ilosc, kawa.Vat.Value));
        }

        [Fact]
        public void CeneoOffers_oferta_dajeProduktZCenaDetalicznaIStanem()
        {
            // A single offer gives one line, and its price is stored as the retail kind, not sale
            // or purchase.
            var poz = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.CeneoOffers.Offers>("C6/CeneoOffers.xml")).Produkty.Single();

            Assert.Equal(("PL-20", "Plecak", "5902222222223", 99.99m), (poz.Towar.Symbol, poz.Towar.Nazwa, poz.Towar.KodKreskowy, Cena(poz.Towar, ERodzajCenyTowaru.Detaliczna).Value));
            Assert.Equal(4m, poz.Ilosc);
        }

        [Fact]
        public void MarkoBaby_produkt_dajeCeneVatIStan()
        {
            var poz = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.MarkoBabyProducts.PRODUCTS>("C6/MarkoBaby.xml")).Produkty.Single();

            // PKWiU is kept as the text "14.19", not parsed as a number.
            Assert.Equal(("MB-1", "Body niemowlece", "5903333333334", "14.19"), (poz.Towar.Symbol, poz.Towar.Nazwa, poz.Towar.KodKreskowy, poz.Towar.PKWiU));
            // VAT is stored twice: as the text "8" on the product and as 8 on the line.
            Assert.Equal((24.9m, "8", 8m, 15m), (Cena(poz.Towar, ERodzajCenyTowaru.Sprzedazy).Value, poz.Towar.Vat, poz.Vat.Value, poz.Ilosc));
        }

        [Fact]
        public void OasisInvoice_faktura_dajeDatyWaluteKlientaIPozycje()
        {
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.OasisInvoice.OasisInvoice>("C6/Oasis.xml"));

            Assert.Equal("OAS-901", dok.NumerZewnetrzny);
            // The delivery date may come before the creation date, here by one day, and is kept as
            // read.
            Assert.Equal((new DateTime(2024, 6, 10), new DateTime(2024, 7, 10), new DateTime(2024, 6, 9)), (dok.DataUtworzenia, dok.TerminPlatnosci.Value, dok.DataDostawy.Value));
            // 246 gross is 2 × 100 net after discount at 23%: 200 × 1.23.
            Assert.Equal(("Kredyt kupiecki", "EUR", 246m), (dok.RodzajPlatnosci, dok.Waluta, dok.WartoscPoRabacieBrutto));
            Assert.Equal(("Oasis Ltd", "9876543210"), (dok.Klient.Nazwa, dok.Klient.NIP));
            var poz = dok.Produkty.Single();
            Assert.Equal(("OA-5", "42021299", "23", 120m), (poz.Towar.Symbol, poz.Towar.KodCN, poz.Towar.Vat, Cena(poz.Towar, ERodzajCenyTowaru.Zakupu).Value));
            // 120 before and 100 after discount; the purchase price on the product is the 120.
            Assert.Equal((2m, 120m, 100m, 23m), (poz.Ilosc, poz.CenaNettoPrzedRabatem, poz.CenaNettoPoRabacie, poz.Vat.Value));
        }

        [Fact]
        public void Carrefour_zamowienie_dajeNabywceAdresDostawyIPozycje()
        {
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Carrefour.DocumentOrder>("C6/Carrefour.xml"));

            Assert.Equal("ZAM/123", dok.NumerZewnetrzny);
            // The order date becomes DataUtworzenia, and the delivery date is kept separately.
            Assert.Equal((new DateTime(2024, 7, 1), new DateTime(2024, 7, 5)), (dok.DataUtworzenia, dok.DataDostawy.Value));
            // 76.8 net is 24 × 3.2; with no discount the prices before and after match.
            Assert.Equal(76.8m, dok.WartoscPoRabacieNetto);
            // The buyer and the delivery address are filled from different parties, so their names
            // differ.
            Assert.Equal(("Carrefour Polska", "Hipermarket Warszawa"), (dok.Klient.Nazwa, dok.AdresDostawy.Nazwa));
            var poz = dok.Produkty.Single();
            Assert.Equal(("S-1", "B-77", "5904444444445", 3.2m), (poz.Towar.Symbol, poz.Towar.SymbolDostawcy, poz.Towar.KodKreskowy, Cena(poz.Towar, ERodzajCenyTowaru.Zakupu).Value));
            Assert.Equal((24m, 3.2m, 3.2m), (poz.Ilosc, poz.CenaNettoPrzedRabatem, poz.CenaNettoPoRabacie));
        }

        [Fact]
        public void Makro_paragon_dajeCentraleIVatWedlugKoduDruku()
        {
            var dok = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.Makro.TAS>("C6/Makro.xml"));

            // 36.9 gross is 1 × 30 net at 23%.
            Assert.Equal(("MK/2024/555", "Gotowka", 36.9m), (dok.NumerZewnetrzny, dok.RodzajPlatnosci, dok.WartoscPoRabacieBrutto));
            Assert.Equal(new DateTime(2024, 8, 1), dok.DataUtworzenia);
            // The buyer's main address gets its postcode and city from the file.
            Assert.Equal(("Makro Cash and Carry", "5211111111", "02-255", "Warszawa"), (dok.Klient.Nazwa, dok.Klient.NIP, dok.Klient.AdresGlowny.Kod, dok.Klient.AdresGlowny.Miasto));
            var poz = dok.Produkty.Single();
            Assert.Equal(("M-9", "5905555555556", "10.83", 30m), (poz.Towar.Symbol, poz.Towar.KodKreskowy, poz.Towar.PKWiU, Cena(poz.Towar, ERodzajCenyTowaru.Zakupu).Value));
            // The product VAT and the line's VatSymbol both read "23", taken from the print code.
            Assert.Equal(("23", "23"), (poz.Towar.Vat, poz.VatSymbol));
            Assert.Equal((1m, 30m, 30m), (poz.Ilosc, poz.CenaNettoPrzedRabatem, poz.CenaNettoPoRabacie));
        }

        [Fact]
        public void AB_dwieFaktury_dajeKazdyDokument()
        {
            // AB returns a list, so documents are indexed directly without a Documents property.
            var dokumenty = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.AB.Root>("C6/AB.xml"));

            Assert.Equal(new[] { "AB/1", "AB/2" }, dokumenty.Select(d => d.NumerZewnetrzny));
            var dok = dokumenty[0];
            Assert.Equal((new DateTime(2024, 9, 2), new DateTime(2024, 10, 2), "Kredyt kupiecki"), (dok.DataUtworzenia, dok.TerminPlatnosci.Value, dok.RodzajPlatnosci));
            // The first invoice has no currency and stays null; the second has "EUR".
            Assert.Null(dok.Waluta);
            // 200 net is 4 × 50, and 246 gross is 200 × 1.23.
            Assert.Equal((200m, 246m), (dok.WartoscPoRabacieNetto, dok.WartoscPoRabacieBrutto));
            Assert.Equal(("AB S.A.", "8951733776", "Magnice"), (dok.Klient.Nazwa, dok.Klient.NIP, dok.Klient.AdresGlowny.Miasto));
            Assert.Equal("Magazyn Wroclaw", dok.AdresDostawy.Nazwa);
            var poz = dok.Produkty.Single();
            // WartoscCalejPozycjiBruttoZRabatem holds the whole line's gross value, 246, not a
            // unit price.
            Assert.Equal(("AB-100", 4m, 50m, 23m, 246m), (poz.Towar.Symbol, poz.Ilosc, poz.CenaNettoPoRabacie, poz.Vat.Value, poz.WartoscCalejPozycjiBruttoZRabatem));
            Assert.Equal((new DateTime(2024, 9, 3), "EUR"), (dokumenty[1].DataUtworzenia, dokumenty[1].Waluta));
            Assert.Null(dokumenty[1].RodzajPlatnosci);
        }

        [Fact]
        public void AB_vatNieBedacyLiczba_zostajeNaTowarzeBezVatPozycji()
        {
            // The second AB invoice is read from the same sample used by the test above.
            var poz = PreDokumentConverter.Convert(KulturaTestow.Wczytaj<XMLs.AB.Root>("C6/AB.xml"))[1].Produkty.Single();

            Assert.Equal("zw", poz.Towar.Vat);
            // A VAT that is not a number ("zw") is kept as text on the product, while the line VAT
            // is left null instead of failing the conversion.
            Assert.Null(poz.Vat);
            Assert.Equal((1m, 10m), (poz.Ilosc, poz.CenaNettoPoRabacie));
        }
    }
}
