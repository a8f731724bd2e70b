/*
 * Maps invoices already deserialized from six XML layouts into the common PreDokument model, with
 * one Convert overload per layout and no state shared between them. Every overload first rejects
 * input that lacks its header node by throwing a generic exception. It then fills the document
 * number, dates and totals, picks one party as Klient with its main address, and appends one
 * PrePozycja per invoice line, each wrapping a newly built PreTowar. All six mark the payment as
 * trade credit only when the issue date is strictly earlier than the due date. Depending on the
 * layout, amounts arrive as typed values or as strings converted through PobierzDecimal.
 */
using System;
using System.Linq;
using zenrilor.PreEncjeERP;
using NexoImporterFakturXML.XMLs.Platon;
using NexoImporterFakturXML.XMLs.PromonotesCrm;
using NexoImporterFakturXML.XMLs.Kamsoft;
using NexoImporterFakturXML.XMLs.Softwork;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        #region Platon

        /// <summary>
        /// Platon layout: the seller becomes Klient, and each line's prices, amounts, quantity and
        /// rate are read from its LineItem.
        /// </summary>
        public static PreDokument Convert(Platon.DocumentInvoice xml)
        {
            // A null document and a missing header both end in the same generic exception before
            // any field is read.
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }
            var dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.InvoiceHeader.InvoiceNumber;
            // Issue and delivery dates are unwrapped with .Value, so they must resolve to a date;
            // the due date is kept as returned and may be empty.
            dokument.DataUtworzenia = Funkcje.PobierzDate(xml.InvoiceHeader.InvoiceDate).Value;
            dokument.TerminPlatnosci = Funkcje.PobierzDate(xml.InvoiceHeader.InvoicePaymentDueDate);
            dokument.DataDostawy = Funkcje.PobierzDate(xml.InvoiceHeader.SalesDate).Value;
            if (xml.InvoiceSummary != null)
            {
                // The gross total is copied only when a summary section exists; otherwise
                // WartoscPoRabacieBrutto keeps its default.
                dokument.WartoscPoRabacieBrutto = xml.InvoiceSummary.TotalGrossAmountField.Value;
            }

            // When TerminPlatnosci has no value the lifted comparison is false, so RodzajPlatnosci
            // stays unset, exactly as it does for equal dates.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            var waluta = xml.InvoiceHeader.InvoiceCurrency;

            // Currency is compared case-insensitively through ToUpper but stored as given: "eur"
            // is kept as "eur", while "pln", "PLN" or a blank value leaves Waluta at its default.
            if (!string.IsNullOrWhiteSpace(waluta) && waluta.ToUpper() != "PLN")
                dokument.Waluta = waluta;

            // The seller's tax ID fills both NIP and Symbol, so the client symbol equals the NIP.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.InvoiceParties.Seller?.Name,
                NIP = xml.InvoiceParties.Seller?.TaxID,
                Symbol = xml.InvoiceParties.Seller?.TaxID,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.InvoiceParties.Seller?.Name,
                    Kod = xml.InvoiceParties.Seller?.PostalCode,
                    Miasto = xml.InvoiceParties.Seller?.CityName,
                    Ulica = xml.InvoiceParties.Seller?.StreetAndNumber,
                    Panstwo = xml.InvoiceParties.Seller?.Country
                }
            };

            foreach (var item in xml.InvoiceLines.Line)
            {
                // The EAN fills both Symbol and KodKreskowy, and the item description serves as
                // both name and description.
                PreTowar towar = new PreTowar()
                {
                    Symbol = item.LineItem?.EAN,
                    SymbolDostawcy = item.LineItem?.SupplierItemCode,
                    KodKreskowy = item.LineItem?.EAN,
                    Nazwa = item.LineItem.ItemDescription,
                    Opis = item.LineItem.ItemDescription,
                    JM = item.LineItem?.UnitOfMeasure?.Trim()
                };
                // The net unit price is handed to DodajCeneTowaru as text, registered as a
                // CenaNetto entry on the product card.
                towar.DodajCeneTowaru(item.LineItem.InvoiceUnitNetPrice.ToString(), ERodzajCenyTowaru.CenaNetto);

                var produkt = new PrePozycja();
                // The rate is applied only when its text is non-blank: the product receives the
                // string form and the position receives the typed TaxRateField.
                if (!string.IsNullOrWhiteSpace(item.LineItem?.TaxRate))
                {
                    towar.Vat = item.LineItem.TaxRate.ToString();
                    produkt.Vat = item.LineItem.TaxRateField;
                }

                produkt.JM = item.LineItem?.UnitOfMeasure?.Trim();
                produkt.Towar = towar;
                // The price before discount is always set, while the discounted price and the net
                // line value are copied only when their fields carry a value.
                produkt.CenaNettoPrzedRabatem = item.LineItem.InvoiceUnitNetPriceField.Value;
                if (item.LineItem.InvoiceUnitNetPriceADisField.HasValue)
                {
                    produkt.CenaNettoPoRabacie = item.LineItem.InvoiceUnitNetPriceADisField.Value;
                }

                if (item.LineItem.NetAmountField.HasValue)
                {
                    produkt.WartoscCalejPozycjiNettoZRabatem = item.LineItem.NetAmountField.Value;
                }

                if (item.LineItem.TaxAmountField.HasValue && item.LineItem.NetAmountField.HasValue)
                {
                    // The gross line value is derived only when both net and tax amounts exist, as
                    // their sum: net 100.00 with tax 23.00 gives 123.00.
                    produkt.WartoscCalejPozycjiBruttoZRabatem = item.LineItem.NetAmountField.Value + item.LineItem.TaxAmountField.Value;
                }

                produkt.Ilosc = item.LineItem.InvoiceQuantityField.Value;

                dokument.Produkty.Add(produkt);
            }

            return dokument;
        }

        #endregion

        #region Promonotes CRM

        /// <summary>
        /// Promonotes CRM layout: the buyer becomes Klient, lines come from a single variant list,
        /// and the delivery date copies the issue date.
        /// </summary>
        public static PreDokument Convert(PromonotesCrm.DocumentInvoice xml)
        {
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }
            var dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.InvoiceHeader.InvoiceNumber;
            dokument.DataUtworzenia = Funkcje.PobierzDate(xml.InvoiceHeader.InvoiceDate).Value;
            // The due date is taken from the Document node rather than from the invoice header.
            dokument.TerminPlatnosci = Funkcje.PobierzDate(xml.Document.DocumentPayTime);
            dokument.DataDostawy = dokument.DataUtworzenia;
            // Each summary total is copied only when strictly positive; a zero or negative value
            // leaves the document field at its default.
            if (xml.InvoiceSummary != null && xml.InvoiceSummary.TotalNetAmountField > 0)
            {
                dokument.WartoscPoRabacieNetto = xml.InvoiceSummary.TotalNetAmountField;
            }
            if (xml.InvoiceSummary != null && xml.InvoiceSummary.TotalGrossAmountField > 0)
            {
                dokument.WartoscPoRabacieBrutto = xml.InvoiceSummary.TotalGrossAmountField;
            }
            if (xml.InvoiceSummary != null && xml.InvoiceSummary.TotalPaymentField > 0)
            {
                dokument.WartoscWplacona = xml.InvoiceSummary.TotalPaymentField;
            }
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            var waluta = xml.InvoiceHeader.InvoiceCurrency;

            if (!string.IsNullOrWhiteSpace(waluta) && waluta.ToUpper() != "PLN")
                dokument.Waluta = waluta;

            // Here Symbol comes from the buyer's ILN, not from the tax ID as in the other layouts.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.InvoiceParties.Buyer?.Name,
                NIP = xml.InvoiceParties.Buyer?.TaxID,
                Symbol = xml.InvoiceParties.Buyer?.ILN,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.InvoiceParties.Buyer?.Name,
                    Kod = xml.InvoiceParties.Buyer?.PostalCode,
                    Miasto = xml.InvoiceParties.Buyer?.CityName,
                    Ulica = xml.InvoiceParties.Buyer?.StreetAndNumber,
                    Panstwo = xml.InvoiceParties.Buyer?.Country
                }
            };

            foreach (var item in xml.InvoiceLines.VariantList.Variant.LineItem)
            {
                PreTowar towar = new PreTowar()
                {
                    Symbol = item.EAN,
                    SymbolDostawcy = item.SupplierItemCode,
                    Nazwa = item.ItemDescription,
                    JM = item.UnitOfMeasure?.Trim()
                };

                var produkt = new PrePozycja();
                produkt.Towar = towar;

                // Every value is read from the first Calculations entry, and First throws when
                // that list is empty; the same Price fills both the before- and after-discount
                // price, so no discount is recorded.
                produkt.CenaNettoPrzedRabatem = item.Calculations.First().LineCalculations.Costs.CostsLine.Price.Value;
                produkt.CenaNettoPoRabacie = item.Calculations.First().LineCalculations.Costs.CostsLine.Price.Value;
                produkt.Ilosc = item.Calculations.First().LineCalculations.Costs.CostsLine.Quantity.Value;
                produkt.WartoscCalejPozycjiNettoZRabatem = item.Calculations.First().LineCalculations.Costs.CostsLine.Netto.Value;
                produkt.OpisPozycji = item.Calculations.First().LineCalculations.Description;
                dokument.Produkty.Add(produkt);
            }

            return dokument;
        }

        #endregion

        #region Kamsoft

        /// <summary>
        /// Kamsoft layout: header values come from Faktury.Faktura, the client is the first
        /// Kontrahent, and each line's item details are joined from Towary by Idtowaru.
        /// </summary>
        public static PreDokument Convert(Kamsoft.Kamsoft xml)
        {
            if (xml == null || xml?.Faktury?.Faktura == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();

            // These header fields are already typed, so they are copied without date parsing.
            dokument.NumerZewnetrzny = xml.Faktury.Faktura.Naglowek.Nrfaktury;
            dokument.TerminPlatnosci = xml.Faktury.Faktura.Naglowek.Terminplatnosci;
            dokument.DataUtworzenia = xml.Faktury.Faktura.Naglowek.Datawystawienia;
            dokument.DataDostawy = xml.Faktury.Faktura.Naglowek.Datasprzedazy;
            dokument.WartoscPoRabacieBrutto = xml.Faktury.Faktura.Naglowek.Wartoscbrutto;

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // FirstOrDefault returns null for an empty list, and the ?. chain then leaves the
            // client fields null instead of throwing; dashes are stripped from the NIP, so
            // "123-45-67" becomes "1234567". No country is set.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Nazwa,
                NIP = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Nip?.Replace("-", ""),
                Symbol = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Nip?.Replace("-", ""),
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Nazwa,
                    Kod = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Kodpocztowy,
                    Miasto = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Miejscowosc,
                    Ulica = xml.Kontrahenci.Kontrahent.FirstOrDefault()?.Ulica,
                }
            };

            foreach (var item in xml.Faktury.Faktura.Pozycje.Pozycja)
            {
                var towar = new PreTowar();
                // A linear search takes the first catalog entry with the same Idtowaru; a line
                // with no match aborts the whole conversion with "Brak informacji o towarach".
                var towarZXML = xml.Towary.Towar
                    .FirstOrDefault(x => x.Idtowaru == item.Idtowaru);

                if (towarZXML != null)
                {
                    // The barcode comes from the invoice line rather than the catalog entry, and
                    // the unit is lower-cased.
                    towar.KodKreskowy = item.Kodkreskowy;
                    towar.Symbol = item.Kodkreskowy;
                    towar.Nazwa = towarZXML.Nazwa;
                    towar.Opis = towarZXML.Nazwa;
                    towar.Vat = towarZXML.Stawkavat;
                    towar.JM = item.Jednostkamiary.ToLower();
                    // The unit net price is derived as the line net value divided by quantity, for
                    // example 30 over 3 gives 10; the same value feeds the catalog price and both
                    // position prices.
                    towar.CenaKartotekowaNetto = item.Wartoscnetto / item.Ilosc;
                }
                else
                {
                    throw new Exception("Brak informacji o towarach");
                }

                var produkt = new PrePozycja();
                produkt.Towar = towar;
                produkt.CenaNettoPrzedRabatem = item.Wartoscnetto / item.Ilosc;
                produkt.CenaNettoPoRabacie = item.Wartoscnetto / item.Ilosc;
                produkt.Ilosc = item.Ilosc;
                // The rate text is cleaned of "%" and spaces, so "23 %" becomes "23"; VatSymbol
                // keeps that text even when it is not an integer, while Vat is set only if
                // int.TryParse succeeds.
                produkt.VatSymbol = item.Stawkavat?.Replace("%", "").Replace(" ", "");
                if (int.TryParse(item.Stawkavat?.Replace("%", "").Replace(" ", ""), out int r))
                {
                    produkt.Vat = r;
                }
                dokument.Produkty.Add(produkt);
            }

            return dokument;
        }

        #endregion

        #region Softwork

        /// <summary>
        /// Softwork layout: the seller becomes Klient, one header date serves as issue and delivery
        /// date, and the due date is computed from a day count.
        /// </summary>
        public static PreDokument Convert(Softwork.Softwork xml)
        {
            if (xml == null || xml?.Invoice?.Header == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.Invoice.Header.Docnumber;
            dokument.DataUtworzenia = xml.Invoice.Header.Date;
            dokument.DataDostawy = xml.Invoice.Header.Date;
            // With Paymentdays 14 the due date lands 14 days after issue and the check below marks
            // trade credit; with 0 both dates are equal and no payment kind is set.
            dokument.TerminPlatnosci = xml.Invoice.Header.Date.AddDays(xml.Invoice.Header.Paymentdays);
            dokument.WartoscPoRabacieBrutto = xml.Invoice.Header.Valuetotal;

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The client is built without an address; AdresGlowny is attached further down only if
            // the seller address string parses into all three parts.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.Invoice.Header.Seller.Name,
                NIP = xml.Invoice.Header.Seller.Taxid?.Replace("-", ""),
                Symbol = xml.Invoice.Header.Seller.Taxid?.Replace("-", ""),
 
            };

            var kod = "";
            var miasto = "";
            var ulica = "";
            // The seller address is read as "<first> <second>, <third>": the text before the first
            // comma is split on single spaces and only its first two tokens are kept, the text
            // after the first comma becomes the third part. Example: "00-950 Warszawa, ul. Prosta 1"
            // gives "00-950", "Warszawa" and "ul. Prosta 1". Any further commas or spaces are dropped.
            var adres_firma_tab = xml.Invoice.Header.Seller.Address.Split(',');
            // Without a comma nothing is parsed and kod, miasto and ulica all stay empty.
            if (adres_firma_tab.Count() > 1)
            {
                ulica = adres_firma_tab[1].Trim();
                var podzielona_firma_adres = adres_firma_tab[0]
                        .Split(' ');

                // The part before the comma must contain a space; "Warszawa, Prosta 1" sets ulica
                // but leaves code and city empty.
                if (podzielona_firma_adres.Count() > 1)
                {
                    kod = podzielona_firma_adres[0].Trim();
                    miasto = podzielona_firma_adres[1].Trim();
                }
            }

            // All three parts must be non-blank, otherwise AdresGlowny is left as PreKlient
            // initializes it.
            if (!string.IsNullOrWhiteSpace(kod) && !string.IsNullOrWhiteSpace(miasto) && !string.IsNullOrWhiteSpace(ulica))
            {
                var adres = new PreAdres()
                {
                    Nazwa = xml.Invoice.Header.Seller.Name,
                    Kod = kod,
                    Miasto = miasto,
                    Ulica = ulica,
                };
                dokument.Klient.AdresGlowny = adres;
            }

            foreach (var item in xml.Invoice.Items.Item)
            {
                // Productid fills Symbol, the unit is lower-cased, and Pricenet serves as the
                // catalog price and as both position prices, so no discount is recorded.
                var towar = new PreTowar()
                {
                    Symbol = item.Productid,
                    Nazwa = item.Productname,
                    Opis = item.Productname,
                    JM = item.Unit.ToLower(),
                    Vat = item.Taxrate?.ToString(),
                    KodKreskowy = item.Ean,
                    CenaKartotekowaNetto = item.Pricenet
                };
                var produkt = new PrePozycja();
                produkt.Towar = towar;
                produkt.CenaNettoPrzedRabatem = item.Pricenet;
                produkt.CenaNettoPoRabacie = item.Pricenet;
                produkt.Ilosc = item.Quantity;
                // The rate is kept twice, as text in VatSymbol and as the typed value in Vat.
                produkt.VatSymbol = item.Taxrate?.ToString();
                produkt.Vat = item.Taxrate;
                dokument.Produkty.Add(produkt);
            }

            return dokument;
        }

        #endregion

        #region Comarch

        /// <summary>
        /// Comarch Optima layout with namespace: most values arrive as strings and pass through
        /// Funkcje.PobierzDate or PobierzDecimal, each guarded by a blank check except the issue
        /// date and quantity.
        /// </summary>
        public static PreDokument Convert(ComarchOptima xml)
        {
            if (xml == null || xml?.DOKUMENT == null || xml?.DOKUMENT?.NAGLOWEK == null)
            {
                throw new Exception("Błędny plik XML");
            }
            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.DOKUMENT.NAGLOWEK.NUMER_PELNY;
            // The ?. chain passes null to PobierzDate when the payment section or its entry is
            // missing.
            dokument.TerminPlatnosci = Funkcje.PobierzDate(xml.DOKUMENT.PLATNOSCI?.PLATNOSC?.TERMIN);
            dokument.DataUtworzenia = Funkcje.PobierzDate(xml.DOKUMENT.NAGLOWEK.DATA_WYSTAWIENIA).Value;
            dokument.DataDostawy = Funkcje.PobierzDate(xml.DOKUMENT.NAGLOWEK.DATA_OPERACJI);
            if (!string.IsNullOrWhiteSpace(xml.DOKUMENT.NAGLOWEK.KWOTY.RAZEM_BRUTTO))
            {
                dokument.WartoscPoRabacieBrutto = PobierzDecimal(xml.DOKUMENT.NAGLOWEK.KWOTY.RAZEM_BRUTTO);
            }
            // The else branch normalizes the due date: a missing due date, or one not later than
            // issue, is replaced by the issue date, and RodzajPlatnosci stays unset.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }
            else
            {
                dokument.TerminPlatnosci = dokument.DataUtworzenia;
            }
            // The party is chosen in the order seller, recipient, payer; the first non-null one
            // becomes Klient, and a document with none of them is rejected.
            if (xml.DOKUMENT?.NAGLOWEK?.SPRZEDAWCA != null)
            {
                dokument.Klient = new PreKlient()
                {
                    Nazwa = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NAZWA,
                    NIP = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NIP,
                    Symbol = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NIP,
                    AdresGlowny = new PreAdres()
                    {
                        Nazwa = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA?.NAZWA,
                        Kod = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES?.KOD_POCZTOWY,
                        Miasto = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES?.MIASTO,
                        Ulica = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES?.ULICA,
                        Panstwo = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES?.KRAJ,
                    }
                };
            }
            else if (xml.DOKUMENT?.NAGLOWEK?.ODBIORCA != null)
            {
                dokument.Klient = new PreKlient()
                {
                    Nazwa = xml.DOKUMENT.NAGLOWEK.ODBIORCA.NAZWA,
                    NIP = xml.DOKUMENT.NAGLOWEK.ODBIORCA.NIP,
                    Symbol = xml.DOKUMENT.NAGLOWEK.ODBIORCA.NIP,
                    AdresGlowny = new PreAdres()
                    {
                        Nazwa = xml.DOKUMENT.NAGLOWEK.ODBIORCA?.NAZWA,
                        Kod = xml.DOKUMENT.NAGLOWEK.ODBIORCA.ADRES?.KOD_POCZTOWY,
                        Miasto = xml.DOKUMENT.NAGLOWEK.ODBIORCA.ADRES?.MIASTO,
                        Ulica = xml.DOKUMENT.NAGLOWEK.ODBIORCA.ADRES?.ULICA,
                        Panstwo = xml.DOKUMENT.NAGLOWEK.ODBIORCA.ADRES?.KRAJ,
                    }
                };
            }
            else if (xml.DOKUMENT?.NAGLOWEK?.PLATNIK != null)
            {
                dokument.Klient = new PreKlient()
                {
                    Nazwa = xml.DOKUMENT.NAGLOWEK.PLATNIK.NAZWA,
                    NIP = xml.DOKUMENT.NAGLOWEK.PLATNIK.NIP,
                    Symbol = xml.DOKUMENT.NAGLOWEK.PLATNIK.NIP,
                    AdresGlowny = new PreAdres()
                    {
                        Nazwa = xml.DOKUMENT.NAGLOWEK.PLATNIK?.NAZWA,
                        Kod = xml.DOKUMENT.NAGLOWEK.PLATNIK.ADRES?.KOD_POCZTOWY,
                        Miasto = xml.DOKUMENT.NAGLOWEK.PLATNIK.ADRES?.MIASTO,
                        Ulica = xml.DOKUMENT.NAGLOWEK.PLATNIK.ADRES?.ULICA,
                        Panstwo = xml.DOKUMENT.NAGLOWEK.PLATNIK.ADRES?.KRAJ,
                    }
                };
            }
            else
            {
                throw new Exception("Plik nie posiada danych o kontrahencie");
            }
            foreach (POZYCJA item in xml.DOKUMENT.POZYCJE.POZYCJA)
            {
                var towar = new PreTowar()
                {
                    Symbol = item.TOWAR.KOD,
                    Nazwa = item.TOWAR.NAZWA,
                    Opis = item.TOWAR.OPIS
                };
                if (!string.IsNullOrWhiteSpace(item.JM))
                {
                    towar.JM = item.JM.Trim();
                }
                // The discounted PLN price text is passed unchanged to DodajCeneTowaru as the
                // product's net price entry.
                if (!string.IsNullOrWhiteSpace(item.CENY?.PO_RABACIE_PLN))
                {
                    towar.DodajCeneTowaru(item.CENY.PO_RABACIE_PLN, ERodzajCenyTowaru.CenaNetto);
                }
                if (!string.IsNullOrWhiteSpace(item.STAWKA_VAT?.STAWKA))
                {
                    towar.Vat = item.STAWKA_VAT.STAWKA;
                }
                if (!string.IsNullOrWhiteSpace(item.TOWAR?.EAN))
                {
                    towar.KodKreskowy = item.TOWAR.EAN;
                }
                var produkt = new PrePozycja();
                produkt.Towar = towar;
                // Both position prices come from the initial price in document currency, so before
                // and after discount are equal; when it is blank both keep their defaults.
                if (!string.IsNullOrWhiteSpace(item.CENY.POCZATKOWA_WAL_DOKUMENTU))
                {
                    produkt.CenaNettoPrzedRabatem = PobierzDecimal(item.CENY.POCZATKOWA_WAL_DOKUMENTU);
                    produkt.CenaNettoPoRabacie = produkt.CenaNettoPrzedRabatem;
                }
                if (!string.IsNullOrWhiteSpace(item.STAWKA_VAT?.STAWKA))
                {
                    // The rate text is parsed once more as a number for the position, while the
                    // product keeps the raw text.
                    produkt.Vat = PobierzDecimal(item.STAWKA_VAT.STAWKA);
                }
                // ILOSC has no blank check; any PobierzDecimal failure is rethrown with the "Błąd
                // podczas pobierania ilości: " prefix plus the original message, without attaching
                // the original exception.
                try
                {
                    produkt.Ilosc = PobierzDecimal(item.ILOSC);
                }
                catch (Exception ex)
                {
                    throw new Exception("Błąd podczas pobierania ilości: " + ex.Message);
                }
                // Net and gross line values are copied only when their text is non-blank.
                if (!string.IsNullOrWhiteSpace(item.WARTOSC_NETTO))
                {
                    produkt.WartoscCalejPozycjiNettoZRabatem = PobierzDecimal(item.WARTOSC_NETTO);
                }
                if (!string.IsNullOrWhiteSpace(item.WARTOSC_BRUTTO))
                {
                    produkt.WartoscCalejPozycjiBruttoZRabatem = PobierzDecimal(item.WARTOSC_BRUTTO);
                }
                dokument.Produkty.Add(produkt);
            }
            return dokument;
        }

        /// <summary>
        /// Comarch Optima layout without namespace: fields are already typed, only the seller is
        /// read as Klient, and apart from quantity nothing is parsed or guarded for blanks.
        /// </summary>
        public static PreDokument Convert(XMLs.ComarchOptimaBezNameSpace.ComarchOptimaBezNameSpace xml)
        {
            if (xml == null || xml?.DOKUMENT == null || xml?.DOKUMENT?.NAGLOWEK == null)
            {
                throw new Exception("Błędny plik XML");
            }
            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.DOKUMENT.NAGLOWEK.NUMER_PELNY;
            // The typed ?. chain yields null when the payment section is missing, and the else
            // branch below then sets the due date to the issue date.
            dokument.TerminPlatnosci = xml.DOKUMENT.PLATNOSCI?.PLATNOSC?.TERMIN;
            dokument.DataUtworzenia = xml.DOKUMENT.NAGLOWEK.DATA_WYSTAWIENIA;
            dokument.DataDostawy = xml.DOKUMENT.NAGLOWEK.DATA_OPERACJI;
            dokument.WartoscPoRabacieBrutto = xml.DOKUMENT.NAGLOWEK.KWOTY.RAZEM_BRUTTO;
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }
            else
            {
                dokument.TerminPlatnosci = dokument.DataUtworzenia;
            }
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NAZWA,
                NIP = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NIP,
                Symbol = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NIP,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.NAZWA,
                    Kod = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES.KOD_POCZTOWY,
                    Miasto = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES.MIASTO,
                    Ulica = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES.ULICA,
                    Panstwo = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES.KRAJ,
                }
            };
            foreach (var item in xml.DOKUMENT.POZYCJE.POZYCJA)
            {
                var towar = new PreTowar()
                {
                    Symbol = item.TOWAR.KOD,
                    Nazwa = item.TOWAR.NAZWA,
                    Opis = item.TOWAR.OPIS,
                    JM = item.JM.Trim()
                };
                // The discounted PLN price and the VAT rate are converted to text for the product,
                // while the position keeps the typed rate.
                towar.DodajCeneTowaru(item.CENY.PO_RABACIE_PLN.ToString(), ERodzajCenyTowaru.CenaNetto);
                towar.Vat = item.STAWKA_VAT.STAWKA.ToString();
                towar.KodKreskowy = item.TOWAR.EAN;
                var produkt = new PrePozycja();
                produkt.Towar = towar;
                // Unlike the namespaced variant, the after-discount price comes from its own
                // field, so a discount in document currency is preserved on the position.
                produkt.CenaNettoPrzedRabatem = item.CENY.POCZATKOWA_WAL_DOKUMENTU;
                produkt.CenaNettoPoRabacie = item.CENY.PO_RABACIE_WAL_DOKUMENTU;
                produkt.Vat = item.STAWKA_VAT.STAWKA;
                try
                {
                    // Quantity is the only line value still held as text here, parsed with the
                    // same error wrapping as the namespaced variant.
                    produkt.Ilosc = PobierzDecimal(item.ILOSC);
                }
                catch (Exception ex)
                {
                    throw new Exception("Błąd podczas pobierania ilości: " + ex.Message);
                }
                dokument.Produkty.Add(produkt);
            }
            return dokument;
        }
        #endregion
    }
}
