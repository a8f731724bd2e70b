/*
 * Turns supplier, marketplace and retailer XML models into import objects. Each overload handles
 * one source format. Most overloads build a PreDokument: a header (number, dates, payment type,
 * currency, client and addresses), then one PreTowar plus PrePozycja per source line, appended to
 * Produkty. The Netkom overload builds the erpLinker EDocument structure, and the AB overload
 * returns a list of PreDokument. Overloads share no state and each reads only its argument, except
 * that the Delha overload rescales a discount field on the input object. Numbers and dates are
 * parsed through PobierzDecimal, PobierzDateStamp and Funkcje.PobierzDate.
 */
using zenrilor.PreEncjeERP;
using NexoImporterFakturXML.XMLs.AB;
using NexoImporterFakturXML.XMLs.Ceneo;
using NexoImporterFakturXML.XMLs.CeneoOffers;
using NexoImporterFakturXML.XMLs.Liber;
using NexoImporterFakturXML.XMLs.MarkoBabyProducts;
using NexoImporterFakturXML.XMLs.Netkom;
using System;
using System.Linq;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        /// <summary>
        /// Builds one EDocument per Invoice element, keeping their order. Dates are passed on as
        /// their raw text.
        /// </summary>
        public static erpLinker_EDI_XML.ErpLinkerDocuments Convert(Netkom.Invoices xml)
        {
            // A null root or a null Invoice list throws a generic Exception. An empty list returns
            // an empty Documents collection.
            if (xml == null || xml?.Invoice == null)
            {
                throw new Exception("Błędny plik XML");
            }
            erpLinker_EDI_XML.ErpLinkerDocuments documents = new erpLinker_EDI_XML.ErpLinkerDocuments();
            documents.Documents = new System.Collections.Generic.List<erpLinker_EDI_XML.EDocument>();

            for (int i = 0; i < xml.Invoice.Count; i++)
            {
                Netkom.Invoice fInvoice = xml.Invoice[i];
                erpLinker_EDI_XML.EDocument document = new erpLinker_EDI_XML.EDocument();

                document.NumberExternal = fInvoice.Number;
                document.CreationDate = fInvoice.Selldate;
                // Deliverydate is read with ?., so a missing element leaves the delivery date
                // null. Paymentto is dereferenced directly and must be present.
                document.DeliveryDate = fInvoice.Deliverydate?.Text;
                document.PaymentDueDate = fInvoice.Paymentto.Text;
                // A blank currency is not copied, so the EDocument keeps its own default currency.
                if (string.IsNullOrWhiteSpace(fInvoice.Currency) == false)
                {
                    document.Currency = fInvoice.Currency;
                }

                // Trade credit is set only when both date fields have values and delivery is
                // strictly earlier than the due date. For example, delivery on day 1 with payment
                // due on day 15 qualifies; equal dates do not.
                if (document.DeliveryDateField.HasValue && document.PaymentDueDateField.HasValue && document.DeliveryDateField.Value < document.PaymentDueDateField.Value)
                {
                    document.PaymentTypeName = "Kredyt kupiecki";
                }

                // Seller and buyer are built the same way. Tax numbers lose hyphens and spaces, so
                // "123-456-78 90" becomes "1234567890", and a null tax number stays null.
                document.Seller = new erpLinker_EDI_XML.AddressData()
                {
                    City = fInvoice.Sellercity,
                    CompanyName = fInvoice.Sellername,
                    Country = fInvoice.Sellercountry,
                    Email = fInvoice.Selleremail,
                    Phone = fInvoice.Sellerphone,
                    PostCode = fInvoice.Sellerpostcode,
                    Street = fInvoice.Sellerstreet,
                    TaxID = fInvoice.Sellertaxno?.Replace("-", "")?.Replace(" ", "")
                };

                document.Buyer = new erpLinker_EDI_XML.AddressData()
                {
                    City = fInvoice.Buyercity,
                    CompanyName = fInvoice.Buyername,
                    Country = fInvoice.Buyercountry,
                    Email = fInvoice.Buyeremail,
                    Phone = fInvoice.Buyerphone,
                    PostCode = fInvoice.Buyerpostcode,
                    Street = fInvoice.Buyerstreet,
                    TaxID = fInvoice.Buyertaxno?.Replace("-", "")?.Replace(" ", "")
                };


                document.Items = new System.Collections.Generic.List<erpLinker_EDI_XML.DocumentItem>();

                // Each position's numeric values are wrapped in Text elements and parsed with
                // PobierzDecimal. Amount takes the net total after discount and AmountWithTax the
                // gross total after discount.
                foreach (var item in fInvoice.Positions.Position)
                {
                    erpLinker_EDI_XML.DocumentItem documentItem = new erpLinker_EDI_XML.DocumentItem()
                    {
                        Amount = PobierzDecimal(item.Totalpricenetwithdiscount.Text),
                        AmountWithTax = PobierzDecimal(item.Totalpricegrosswithdiscount.Text),
                        Description = item.Description,
                        Name = item.Name,
                        Quantity = PobierzDecimal(item.Quantity.Text),
                        SKU = item.Productid.Text,
                        TaxCode = item.Tax,
                        UnitOfMeasure = item.Quantityunit,
                        UnitPrice = PobierzDecimal(item.Pricenet.Text),
                        UnitPriceAfterDiscount = PobierzDecimal(item.Pricenetwithdiscount.Text),
                    };
                    document.Items.Add(documentItem);
                }

                documents.Documents.Add(document);
            }

            return documents;
        }

        /// <summary>
        /// Produces a single PreDokument from one Dokument element. A null root or a null Dokument
        /// throws.
        /// </summary>
        public static PreDokument Convert(Import xml)
        {
            if (xml == null || xml?.Dokument == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.Dokument.NrDok;
            // The .Value dereference means the document date must parse, or the conversion fails
            // here.
            dokument.DataUtworzenia = Funkcje.PobierzDate(xml.Dokument.DataDok).Value;
            // The delivery date is copied from the document date; this format gives no separate
            // value for it.
            dokument.DataDostawy = dokument.DataUtworzenia;
            if (xml.Dokument.Platnosc.TerminField.HasValue)
            {
                // The due date is the issue date plus Termin days: day 1 plus 14 gives day 15,
                // which sets trade credit. A term of 0 gives the same date, so the payment type
                // stays unset.
                dokument.TerminPlatnosci = dokument.DataUtworzenia.AddDays(xml.Dokument.Platnosc.TerminField.Value);

                if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
                {
                    dokument.RodzajPlatnosci = "Kredyt kupiecki";
                }
            }

            if (xml.Dokument.Platnosc.KwotaField.HasValue)
            {
                dokument.WartoscPoRabacieBrutto = xml.Dokument.Platnosc.KwotaField.Value;
            }

            // The tax number is cleaned of hyphens and spaces and used as both NIP and Symbol, so
            // the client symbol equals the tax number.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.Dokument.Kontrahent?.Nazwa,
                NIP = xml.Dokument.Kontrahent?.Nip?.Replace("-", "")?.Replace(" ", ""),
                Symbol = xml.Dokument.Kontrahent?.Nip?.Replace("-", "")?.Replace(" ", "")
            };

            foreach (Pozycja pozycja in xml.Dokument.Pozycja)
            {
                PreTowar towar = new PreTowar();
                // The EAN serves as both the product symbol and its barcode, and the name serves
                // as both name and description.
                towar.Symbol = pozycja.Towar.Ean;
                towar.KodKreskowy = pozycja.Towar.Ean;
                towar.Nazwa = pozycja.Towar.Nazwa;
                towar.Opis = pozycja.Towar.Nazwa;
                towar.JM = pozycja.Towar.Jm;
                towar.PKWiU = pozycja.Towar.Pkwiu;
                // The raw CenaSpNetto text is recorded as the purchase price. Its parsed field is
                // read again below as the price before discount.
                towar.DodajCeneTowaru(pozycja.Towar.CenaSpNetto, ERodzajCenyTowaru.Zakupu);

                PrePozycja prePozycja = new PrePozycja();
                // VAT is set only when the text is non-blank; otherwise the line's Vat keeps its
                // default.
                if (string.IsNullOrWhiteSpace(pozycja.Vat) == false)
                {
                    towar.Vat = pozycja.Vat;
                    prePozycja.Vat = pozycja.VatField;
                }
                prePozycja.Towar = towar;
                // CenaSpNettoField, CenaNettoField and IloscField are all dereferenced with
                // .Value, so each must hold a parsed number.
                prePozycja.CenaNettoPrzedRabatem = pozycja.Towar.CenaSpNettoField.Value;
                prePozycja.CenaNettoPoRabacie = pozycja.CenaNettoField.Value;
                prePozycja.Ilosc = pozycja.IloscField.Value;

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Requires NAGLOWEK and POZYCJE and produces one PreDokument. The payment type is always
        /// trade credit, and the client carries only the supplier tax number, copied unchanged.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Delha.DOKUMENT xml)
        {
            if (xml == null || xml?.NAGLOWEK == null || xml?.POZYCJE == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.NAGLOWEK.NR_DOKUMENTU;
            // DATA_DOKUMENTUField must have a value, or the .Value access throws.
            dokument.DataUtworzenia = xml.NAGLOWEK.DATA_DOKUMENTUField.Value;
            if (xml.NAGLOWEK.WART_NETField.HasValue)
            {
                dokument.WartoscPoRabacieNetto = xml.NAGLOWEK.WART_NETField.Value;
            }

            dokument.RodzajPlatnosci = "Kredyt kupiecki";

            dokument.Klient = new PreKlient()
            {
                NIP = xml.NAGLOWEK.NIP_DOSTAWCY
            };

            foreach (var pozycja in xml.POZYCJE.POZYCJA)
            {
                PreTowar towar = new PreTowar();
                towar.Symbol = pozycja.KOD_KRESKOWY;
                towar.Nazwa = pozycja.NAZWA;
                // CENA_NET is converted with ToString and stored as the product's sale price.
                towar.DodajCeneTowaru(pozycja.CENA_NET.ToString(), ERodzajCenyTowaru.Sprzedazy);
                towar.Vat = pozycja.PROC_VAT;
                towar.KodKreskowy = pozycja.KOD_KRESKOWY;

                PrePozycja prePozycja = new PrePozycja();
                prePozycja.Towar = towar;
                if (pozycja.CENA_NETTField.HasValue)
                {
                    prePozycja.CenaNettoPoRabacie = pozycja.CENA_NETTField.Value;
                }
                prePozycja.Vat = pozycja.PROC_VATField;
                // Reconstructs the pre-discount price from the discounted one. With CENA_NETT 80
                // and PROC_RABAT 20: 20 becomes 0.20, and 80 / (1 − 0.20) = 100. A discount of
                // exactly 1 counts as 1 %. A zero or missing discount leaves the pre-discount
                // price unset.
                if (pozycja.CENA_NETTField.HasValue && pozycja.PROC_RABATField.HasValue && pozycja.PROC_RABATField > 0m)
                {
                    // A discount of 1 or above is read as a percentage and scaled to a fraction,
                    // e.g. 20 becomes 0.20. A value below 1 is taken as already fractional. The
                    // field on the source object is overwritten.
                    if (pozycja.PROC_RABATField.Value >= 1)
                    {
                        pozycja.PROC_RABATField = pozycja.PROC_RABATField.Value / 100;
                    }
                    prePozycja.CenaNettoPrzedRabatem = pozycja.CENA_NETTField.Value / (1 - pozycja.PROC_RABATField.Value);
                }
                // A quantity parse failure is rethrown as a new Exception whose message carries a
                // prefix plus the original text. The original exception is not attached as the
                // inner exception.
                try
                {
                    prePozycja.Ilosc = PobierzDecimal(pozycja.ILOSC);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("Błąd podczas pobierania ilości: " + ex.Message);
                }
                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Turns a product list into a PreDokument with no header data, one line per product, using
        /// stock as the quantity. Only a null root is rejected.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Ceneo.List xml)
        {
            if (xml == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            foreach (var pozycja in xml.Product)
            {
                PreTowar towar = new PreTowar();
                towar.Symbol = pozycja.IndexCatalogue;
                towar.Nazwa = pozycja.Name;
                towar.Opis = pozycja.Description;
                // Only the first unit is read. "sztuka" is matched case-insensitively and replaced
                // with "szt.", and a product with no units gets a null unit.
                string jm = pozycja.Units.Unit.FirstOrDefault()?.Text;
                if (jm?.ToLower() == "sztuka")
                {
                    jm = "szt.";
                }
                towar.JM = jm;
                if (pozycja.BasePriceNet != null)
                {
                    towar.DodajCeneTowaru(pozycja.BasePriceNet, ERodzajCenyTowaru.Sprzedazy);
                }

                PrePozycja prePozycja = new PrePozycja();
                // VatCode is preferred over VatRate for the product's VAT text. In both branches,
                // the line's numeric VAT comes from VatRateField.
                if (string.IsNullOrWhiteSpace(pozycja.VatCode) == false)
                {
                    towar.Vat = pozycja.VatCode;
                    prePozycja.Vat = pozycja.VatRateField;
                }
                else if (string.IsNullOrWhiteSpace(pozycja.VatRate) == false)
                {
                    towar.Vat = pozycja.VatRate;
                    prePozycja.Vat = pozycja.VatRateField;
                }
                // The barcode comes only from an attribute named exactly "Kod EAN"
                // (case-sensitive) with a non-blank value.
                var ean = pozycja.Attributes.Attribute.FirstOrDefault(x => x.Name == "Kod EAN");
                if (ean != null && string.IsNullOrWhiteSpace(ean.Value) == false)
                {
                    towar.KodKreskowy = ean.Value;
                }

                prePozycja.Towar = towar;
                // AvailabilityCountField must be parsed, or the .Value access throws.
                prePozycja.Ilosc = pozycja.AvailabilityCountField.Value;

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Turns an offer feed into a PreDokument with no header data. The quantity comes from each
        /// offer's stock, and the price is recorded as retail.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.CeneoOffers.Offers xml)
        {
            if (xml == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            foreach (var pozycja in xml.O)
            {
                PreTowar towar = new PreTowar();
                // The symbol comes from the first attribute whose name equals "kod" ignoring case.
                // If there is none, the symbol is null.
                towar.Symbol = pozycja.Attrs.A.Where(x => x.Name.ToLower() == "kod").FirstOrDefault()?.Text;
                towar.Nazwa = pozycja.Name;
                towar.Opis = pozycja.Desc;
                // The raw Price text is stored only when PriceField parsed, so unparsable prices
                // are skipped rather than stored.
                if (pozycja.PriceField.HasValue)
                {
                    towar.DodajCeneTowaru(pozycja.Price, ERodzajCenyTowaru.Detaliczna);
                }

                PrePozycja prePozycja = new PrePozycja();

                // The EAN attribute name is matched case-sensitively, and a blank value leaves the
                // barcode unset.
                var ean = pozycja.Attrs.A.FirstOrDefault(x => x.Name == "EAN")?.Text;
                if (string.IsNullOrWhiteSpace(ean) == false)
                {
                    towar.KodKreskowy = ean;
                }

                prePozycja.Towar = towar;
                // StockField.Value must be present for every offer.
                prePozycja.Ilosc = pozycja.StockField.Value;

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Turns a product catalogue into a PreDokument. Each product becomes a line keyed by its
        /// ID, and the price is recorded as a sale price.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.MarkoBabyProducts.PRODUCTS xml)
        {
            if (xml == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            foreach (var pozycja in xml.PRODUCT)
            {
                PreTowar towar = new PreTowar();
                towar.Symbol = pozycja.ID;
                towar.Nazwa = pozycja.NAME;
                towar.Opis = pozycja.DESCRIPTION;
                if (pozycja.PRICE != null)
                {
                    towar.DodajCeneTowaru(pozycja.PRICE, ERodzajCenyTowaru.Sprzedazy);
                }

                PrePozycja prePozycja = new PrePozycja();
                if (string.IsNullOrWhiteSpace(pozycja.VAT) == false)
                {
                    towar.Vat = pozycja.VAT;
                    prePozycja.Vat = pozycja.VATField;
                }
                // The barcode is copied as-is, even when blank. PKWiU, by contrast, is copied only
                // when non-blank.
                towar.KodKreskowy = pozycja.EAN;
                if (string.IsNullOrWhiteSpace(pozycja.PKWIU) == false)
                {
                    towar.PKWiU = pozycja.PKWIU;
                }

                prePozycja.Towar = towar;
                // STOCKField is assigned directly, without a .Value dereference.
                prePozycja.Ilosc = pozycja.STOCKField;

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Converts one invoice with a Header into a PreDokument. The issue date is required; the
        /// due date and despatch date may be null.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.OasisInvoice.OasisInvoice xml)
        {
            if (xml == null || xml?.Header == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.Header.InvoiceNumber;
            dokument.TerminPlatnosci = PobierzDateStamp(xml.Header.PaymentDueDate);
            dokument.DataUtworzenia = PobierzDateStamp(xml.Header.DateOfIssue).Value;
            dokument.DataDostawy = PobierzDateStamp(xml.Header.DateOfDespatch);
            if (xml.Header.InvoiceGrossAmountField.HasValue)
            {
                dokument.WartoscPoRabacieBrutto = xml.Header.InvoiceGrossAmountField.Value;
            }
            // TerminPlatnosci is nullable here. When it is null, the lifted comparison yields
            // false, so no payment type is set.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            var currency = xml.Header.CurrencyCode;
            // Currency is stored only when it is non-blank and not PLN (compared
            // case-insensitively), so PLN invoices keep the default currency.
            if (string.IsNullOrWhiteSpace(currency) == false && currency.ToUpper() != "PLN")
            {
                dokument.Waluta = currency;
            }

            // Every "PL" is removed from the VAT number: "PL1234567890" becomes "1234567890". The
            // result is used as both NIP and Symbol.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.InvoiceFrom?.LegalEntityName,
                NIP = xml.InvoiceFrom?.VatRegistrationNumber?.Replace("PL", ""),
                Symbol = xml.InvoiceFrom?.VatRegistrationNumber?.Replace("PL", ""),
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.InvoiceFrom?.LegalEntityName
                }
            };

            foreach (var pozycja in xml.Line)
            {
                PreTowar towar = new PreTowar();
                towar.Symbol = pozycja.PartNumberOrdered;
                towar.KodCN = pozycja.CommodityCode;
                towar.Nazwa = pozycja.PartDescription;
                towar.Opis = pozycja.PartDescription;
                towar.DodajCeneTowaru(pozycja.UnitPrice, ERodzajCenyTowaru.Zakupu);

                PrePozycja prePozycja = new PrePozycja();
                if (pozycja.VATRateField.HasValue)
                {
                    // The product VAT text is the formatted nullable rate, and the line receives
                    // the numeric rate.
                    towar.Vat = pozycja.VATRateField.ToString();
                    prePozycja.Vat = pozycja.VATRateField;
                }
                prePozycja.Towar = towar;
                // The unit price is the price before discount and the invoice price is the price
                // after discount. All three fields used here must have values.
                prePozycja.CenaNettoPrzedRabatem = pozycja.UnitPriceField.Value;
                prePozycja.CenaNettoPoRabacie = pozycja.InvoicePriceField.Value;
                prePozycja.Ilosc = pozycja.QuantitySentField.Value;

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Converts a purchase order into a PreDokument, with the buyer as the client. The net
        /// total is set only when OrderSummary exists.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Carrefour.DocumentOrder xml)
        {
            if (xml == null || xml?.OrderHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();

            dokument.NumerZewnetrzny = xml.OrderHeader.OrderNumber;
            dokument.DataUtworzenia = xml.OrderHeader.OrderDateField;
            dokument.DataDostawy = xml.OrderHeader.ExpectedDeliveryDateField;
            if (xml.OrderSummary != null)
            {
                dokument.WartoscPoRabacieNetto = xml.OrderSummary.TotalNetAmountField;
            }

            var buyer = xml.OrderParties.Buyer?.Name;
            dokument.Klient = new PreKlient()
            {
                Nazwa = buyer
            };
            // A delivery address, holding only a name, is created only when the delivery point has
            // a non-blank name.
            if (string.IsNullOrWhiteSpace(xml.OrderParties.DeliveryPoint?.Name) == false)
            {
                dokument.AdresDostawy = new PreAdres()
                {
                    Nazwa = xml.OrderParties.DeliveryPoint?.Name
                };
            }

            foreach (var line in xml.OrderLines.Line)
            {
                PreTowar towar = new PreTowar();
                // Each item code and the EAN are assigned only when non-blank, so blank codes
                // leave the product's defaults in place.
                if (string.IsNullOrWhiteSpace(line.LineItem.SupplierItemCode) == false)
                {
                    towar.Symbol = line.LineItem.SupplierItemCode;
                }
                if (string.IsNullOrWhiteSpace(line.LineItem.BuyerItemCode) == false)
                {
                    towar.SymbolDostawcy = line.LineItem.BuyerItemCode;
                }
                if (string.IsNullOrWhiteSpace(line.LineItem.EAN) == false)
                {
                    towar.KodKreskowy = line.LineItem.EAN;
                }
                towar.Nazwa = line.LineItem.ItemDescription;
                towar.Opis = line.LineItem.ItemDescription;
                towar.JM = line.LineItem.UnitOfMeasure;
                towar.DodajCeneTowaru(line.LineItem.OrderedUnitNetPrice, ERodzajCenyTowaru.Zakupu);

                PrePozycja prePozycja = new PrePozycja();
                prePozycja.Towar = towar;
                // The ordered unit net price fills both the before-discount and after-discount
                // prices, so no discount is recorded.
                prePozycja.CenaNettoPrzedRabatem = line.LineItem.OrderedUnitNetPriceField;
                prePozycja.CenaNettoPoRabacie = line.LineItem.OrderedUnitNetPriceField;
                prePozycja.Ilosc = line.LineItem.OrderedQuantityField;

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }


        /// <summary>
        /// Converts one Makro transaction into a PreDokument. The payment description, if present,
        /// becomes the payment type, and the client is built from head-office data.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Makro.TAS xml)
        {
            if (xml == null || xml?.NEW_TA == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.NEW_TA.INVOICE_ID.SzInvoiceID;
            dokument.RodzajPlatnosci = xml.NEW_TA.MEDIA?.PAYMENT?.SzPayDesc;
            // The header date must parse, or the .Value access throws.
            dokument.DataUtworzenia = PobierzDateStamp(xml.NEW_TA.HEADER.SzDate).Value;
            if (xml.NEW_TA.TOTAL != null)
            {
                dokument.WartoscPoRabacieBrutto = xml.NEW_TA.TOTAL.DTotalSaleField;
            }
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The head-office tax number is used unchanged as both NIP and Symbol, and the address
            // fields come from the same head-office node.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficePartyAddressDescription,
                NIP = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficeCompanyTaxNmbr,
                Symbol = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficeCompanyTaxNmbr,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficePartyAddressDescription,
                    Kod = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficePartyAddressPostalLocationZipCode,
                    Miasto = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficePartyAddressCityName,
                    Ulica = xml.NEW_TA.EXT_STORE?.HEADOFFICE?.SzHeadOfficePartyAddressStreetName,
                }
            };

            foreach (var item in xml.NEW_TA.ART_SALE)
            {
                PreTowar towar = new PreTowar();
                if (string.IsNullOrWhiteSpace(item.ARTICLE?.SzItemID) == false)
                {
                    towar.Symbol = item.ARTICLE?.SzItemID;
                }
                towar.Nazwa = item.ARTICLE?.SzDescription;
                towar.Opis = item.ARTICLE?.SzDescription;
                towar.DodajCeneTowaru(item.DFinalMUPrice, ERodzajCenyTowaru.Zakupu);

                // Each article's VAT is looked up in the transaction-level VAT table by print
                // code, taking the first match. Without a match, the product VAT and the line
                // VatSymbol both stay unset.
                var vat = xml.NEW_TA.VAT.Where(x => x.SzVatPrintCode == item.ARTICLE?.SzVatPrintCode).FirstOrDefault();
                if (vat != null)
                {
                    towar.Vat = vat.DVatValue;
                }
                towar.KodKreskowy = item.EanSingle;
                towar.KodCN = item.CnCode;
                towar.PKWiU = item.ARTICLE?.SzDesc1;

                PrePozycja prePozycja = new PrePozycja();
                prePozycja.Towar = towar;
                // The final price fills both discount prices, so no discount is recorded.
                prePozycja.CenaNettoPrzedRabatem = item.DFinalMUPriceField;
                prePozycja.CenaNettoPoRabacie = item.DFinalMUPriceField;
                prePozycja.Ilosc = item.DQuantityEntryField;
                if (vat != null)
                {
                    prePozycja.VatSymbol = vat.DVatValue;
                }

                dokument.Produkty.Add(prePozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Returns one PreDokument per invoice, in order. Null Invoices throw, and an empty invoice
        /// list yields an empty result.
        /// </summary>
        public static System.Collections.Generic.List<PreDokument> Convert(NexoImporterFakturXML.XMLs.AB.Root xml)
        {
            if (xml == null || xml?.Invoices == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokumenty = new System.Collections.Generic.List<PreDokument>();

            for (int i = 0; i < xml.Invoices.Invoice.Count; i++)
            {
                AB.Invoice invoice = xml.Invoices.Invoice[i];
                PreDokument dokument = new PreDokument();

                dokument.NumerZewnetrzny = invoice.Nbr;
                // Both the invoice date and the pay date must parse. Trade credit is set when the
                // pay date is later than the invoice date.
                dokument.DataUtworzenia = Funkcje.PobierzDate(invoice.Inv_date).Value;
                dokument.TerminPlatnosci = Funkcje.PobierzDate(invoice.Pay_date).Value;
                if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
                {
                    dokument.RodzajPlatnosci = "Kredyt kupiecki";
                }

                var currency = invoice.Currency;
                if (string.IsNullOrWhiteSpace(currency) == false && currency.ToUpper() != "PLN")
                {
                    dokument.Waluta = currency;
                }

                // The seller becomes the client. "PL" and hyphens are stripped, so
                // "PL123-456-78-90" becomes "1234567890". A null Vat_code short-circuits the whole
                // chain to null.
                dokument.Klient = new PreKlient()
                {
                    Nazwa = invoice.Seller.Name,
                    NIP = invoice.Seller.Vat_code?.Replace("PL", "").Replace("-", ""),
                    Symbol = invoice.Seller.Vat_code?.Replace("PL", "").Replace("-", ""),
                    AdresGlowny = new PreAdres()
                    {
                        Nazwa = invoice.Seller.Name,
                        Kod = invoice.Seller.Zip,
                        Miasto = invoice.Seller.City,
                        Ulica = invoice.Seller.Addr_line1,
                        Panstwo = invoice.Seller.Country
                    },
                };
                // A delivery address is created only when a shipping address exists and has a
                // non-blank name.
                if (invoice.Shipping_address != null)
                {
                    if (string.IsNullOrWhiteSpace(invoice.Shipping_address?.Name) == false)
                    {
                        dokument.AdresDostawy = new PreAdres()
                        {
                            Nazwa = invoice.Shipping_address?.Name,
                            Kod = invoice.Shipping_address?.Zip,
                            Miasto = invoice.Shipping_address?.City,
                            Ulica = invoice.Shipping_address?.Addr_line1,
                            Panstwo = invoice.Shipping_address?.Country
                        };
                    }
                }

                foreach (var item in invoice.Contents.Line)
                {
                    PreTowar towar = new PreTowar();
                    towar.Symbol = item.Vendor_pn;
                    towar.Nazwa = item.Product_name;
                    towar.Opis = item.Product_name;
                    towar.DodajCeneTowaru(item.Price_netto, ERodzajCenyTowaru.Zakupu);

                    PrePozycja prePozycja = new PrePozycja();
                    if (string.IsNullOrWhiteSpace(item.Vat) == false)
                    {
                        towar.Vat = item.Vat;
                        // Non-numeric VAT text is still kept on the product. The parse error is
                        // swallowed, leaving the line's numeric Vat at its default.
                        try
                        {
                            prePozycja.Vat = PobierzDecimal(item.Vat);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    prePozycja.Towar = towar;
                    // One unit net price fills both discount prices. The line totals come from the
                    // invoice when present, rather than being computed.
                    prePozycja.CenaNettoPrzedRabatem = PobierzDecimal(item.Price_netto);
                    prePozycja.CenaNettoPoRabacie = prePozycja.CenaNettoPrzedRabatem;
                    prePozycja.Ilosc = PobierzDecimal(item.Qty);
                    if (string.IsNullOrWhiteSpace(item.Price_netto_total) == false)
                    {
                        prePozycja.WartoscCalejPozycjiNettoZRabatem = PobierzDecimal(item.Price_netto_total);
                    }
                    if (string.IsNullOrWhiteSpace(item.Price_brutto_total) == false)
                    {
                        prePozycja.WartoscCalejPozycjiBruttoZRabatem = PobierzDecimal(item.Price_brutto_total);
                    }

                    dokument.Produkty.Add(prePozycja);
                }

                // The document totals are assigned after the lines and only when non-blank, so
                // blank totals leave the defaults.
                if (string.IsNullOrWhiteSpace(invoice.Total_netto) == false)
                {
                    dokument.WartoscPoRabacieNetto = PobierzDecimal(invoice.Total_netto);
                }
                if (string.IsNullOrWhiteSpace(invoice.Total_brutto) == false)
                {
                    dokument.WartoscPoRabacieBrutto = PobierzDecimal(invoice.Total_brutto);
                }

                dokumenty.Add(dokument);
            }

            return dokumenty;
        }
    }
}
