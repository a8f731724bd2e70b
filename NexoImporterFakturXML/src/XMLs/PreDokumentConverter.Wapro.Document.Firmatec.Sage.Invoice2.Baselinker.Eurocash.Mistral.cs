/*
 * Turns supplier invoices, already deserialized from several XML layouts, plus one spreadsheet
 * table, into the importer's document model. Each PreDokument overload copies the document number
 * and dates. It builds the client from the issuing party, then maps every invoice line to a
 * PreTowar product wrapped in a PrePozycja position appended to Produkty. Most XML overloads set
 * the payment type to "Kredyt kupiecki" when the issue date precedes the due date. The Baselinker
 * overload instead yields ErpLinkerDocuments with one EDocument per invoice. The overloads share
 * no state; number parsing goes through PobierzDecimal and Funkcje.PobierzDate.
 */
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using NexoImporterFakturXML.XMLs.Baselinker;
using NexoImporterFakturXML.XMLs.Firmatec;
using NexoImporterFakturXML.XMLs.Invoice2;
using NexoImporterFakturXML.XMLs.Mistral;
using NexoImporterFakturXML.XMLs.Sage;
using NexoImporterFakturXML.XMLs.Wapro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        /// <summary>
        /// The seller on the invoice becomes the document's client, and line prices are read as net
        /// values. Only the root and header are checked; InvoiceSummary, InvoiceParties and
        /// InvoiceLines are read directly afterwards.
        /// </summary>
        public static PreDokument Convert(Wapro.Wapro xml)
        {
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.InvoiceHeader.Number;
            dokument.TerminPlatnosci = xml.InvoiceHeader.PaymentDueDate;
            dokument.DataUtworzenia = xml.InvoiceHeader.InvoiceDate;
            dokument.DataDostawy = xml.InvoiceHeader.SalesDate;
            // The gross total comes straight from the invoice summary, not from summing the lines.
            dokument.WartoscPoRabacieBrutto = xml.InvoiceSummary.TotalGrossAmount;

            // A due date later than the issue date marks the document as merchant credit. For
            // example, issued on the 1st and due on the 15th gives "Kredyt kupiecki". A same-day
            // due date leaves RodzajPlatnosci untouched.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The tax ID fills both NIP and Symbol, so the client's symbol is its NIP.
            dokument.Klient = new PreKlient
            {
                Nazwa = xml.InvoiceParties.Seller?.Company?.Name,
                NIP = xml.InvoiceParties.Seller?.Company?.TaxID,
                Symbol = xml.InvoiceParties.Seller?.Company?.TaxID,
                AdresGlowny = new PreAdres
                {
                    Nazwa = xml.InvoiceParties.Seller?.Company?.Name,
                    Kod = xml.InvoiceParties.Seller?.Company?.PostalCode,
                    Miasto = xml.InvoiceParties.Seller?.Company?.CityName,
                    Ulica = xml.InvoiceParties.Seller?.Company?.Address1,
                    Panstwo = xml.InvoiceParties.Seller?.Company?.Country
                }
            };

            // Each line yields one product and one position, in file order. The EAN serves as both
            // the product symbol and its barcode.
            foreach (var line in xml.InvoiceLines.Line)
            {
                PreTowar towar = new PreTowar
                {
                    Symbol = line.Detail?.EAN,
                    SymbolDostawcy = line.Detail?.SupplierItemCode,
                    Nazwa = line.Detail.Description,
                    Opis = line.Detail.Description,
                    JM = line.Detail?.UnitOfMeasure.Trim()
                };
                // The discounted unit price is handed over as text made by decimal.ToString under
                // the current culture.
                towar.DodajCeneTowaru(line.Detail.UnitPriceAfterDiscount.ToString(), ERodzajCenyTowaru.Netto);
                towar.Vat = line.Detail?.TaxRate.ToString();
                towar.KodKreskowy = line.Detail?.EAN;

                // Both the pre-discount and post-discount unit prices are kept, so the discount is
                // their difference.
                PrePozycja pozycja = new PrePozycja
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = line.Detail.UnitPrice,
                    CenaNettoPoRabacie = line.Detail.UnitPriceAfterDiscount,
                    Ilosc = line.Detail.Quantity,
                    Vat = line.Detail.TaxRate
                };
                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Unlike the other XML overloads, this one reads a payment method from the file, and it
        /// uses the issue date for the delivery date too. Gross line prices are converted to net
        /// below.
        /// </summary>
        public static PreDokument Convert(Document xml)
        {
            if (xml == null || xml?.DocumentType == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.DocumentType.DocumentNumber;
            dokument.RodzajPlatnosci = xml.DocumentType.PaymentMethod;
            dokument.TerminPlatnosci = xml.DocumentType.DateTermPayment;
            dokument.DataUtworzenia = xml.DocumentType.DateOfIssue;
            dokument.DataDostawy = xml.DocumentType.DateOfIssue;

            // This check runs after the file's payment method is copied, so a later due date
            // replaces that method with "Kredyt kupiecki".
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            dokument.Klient = new PreKlient
            {
                Nazwa = xml.DocumentType.DataOfTradesman?.TradesmanName,
                NIP = xml.DocumentType.DataOfTradesman?.TradesmanNIP,
                Symbol = xml.DocumentType.DataOfTradesman?.TradesmanNIP
            };

            // The address is one free-text string, split on the first comma into "postcode city"
            // and street. For example, "00-001 Warszawa, ul. Prosta 1" gives Kod "00-001", Miasto
            // "Warszawa" and Ulica " ul. Prosta 1", keeping the leading space. A city containing a
            // space keeps only its first word.
            var adres = new PreAdres();
            adres.Nazwa = xml.DocumentType.DataOfTradesman?.TradesmanName;
            // The address is attached to the client only when the tradesman has an address string.
            // Otherwise AdresGlowny is not set by this method.
            if (xml.DocumentType.DataOfTradesman?.TradesmanAdress != null)
            {
                string[] adresLine1 = xml.DocumentType.DataOfTradesman?.TradesmanAdress.Split(',');
                if (adresLine1.Length > 0)
                {
                    string[] kodMiast = adresLine1[0].Split(' ');
                    if (kodMiast.Length > 0)
                    {
                        adres.Kod = kodMiast[0];
                    }

                    if (kodMiast.Length > 1)
                    {
                        adres.Miasto = kodMiast[1];
                    }
                }

                // Text after a second comma is dropped. Only the segment between the first and
                // second comma becomes the street.
                if (adresLine1.Length > 1)
                {
                    adres.Ulica = adresLine1[1];
                }

                dokument.Klient.AdresGlowny = adres;
            }

            // Products carry no EAN or barcode here; the product symbol comes from ProductSymbol.
            foreach (var product in xml.Products.Product)
            {
                PreTowar towar = new PreTowar
                {
                    Symbol = product.ProductSymbol,
                    Nazwa = product.ProductName,
                    Opis = product.ProductName,
                    JM = product.ProductUnit.Trim()
                };
                // The VAT rate text is turned into a number by PobierzDecimal, because it is
                // needed for arithmetic on the next line.
                decimal vat = PobierzDecimal(product.ProductVatRate, null);
                // Net is backed out of gross by dividing by (1 + rate/100). For example, gross 123
                // at 23 gives 123 / 1.23 = 100. A rate of 0 divides by 1, so net equals gross. The
                // decimal division is not rounded here.
                decimal netto = product.ProductGrossPrice / (vat / 100 + 1);

                // The same computed net price goes into the product and into both position prices,
                // so no discount is recorded for this format.
                towar.DodajCeneTowaru(netto.ToString(), ERodzajCenyTowaru.Netto);
                towar.Vat = product.ProductVatRate.ToString();

                PrePozycja pozycja = new PrePozycja
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = netto,
                    CenaNettoPoRabacie = netto,
                    Ilosc = product.ProductQuantity,
                    Vat = vat
                };
                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Maps field for field the same way as the Wapro overload: seller as client, EAN as symbol
        /// and barcode, and the discounted unit price as the net price.
        /// </summary>
        public static PreDokument Convert(Firmatec.Firmatec xml)
        {
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.InvoiceHeader.Number;
            dokument.TerminPlatnosci = xml.InvoiceHeader.PaymentDueDate;
            dokument.DataUtworzenia = xml.InvoiceHeader.InvoiceDate;
            dokument.DataDostawy = xml.InvoiceHeader.SalesDate;
            dokument.WartoscPoRabacieBrutto = xml.InvoiceSummary.TotalGrossAmount;

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            dokument.Klient = new PreKlient
            {
                Nazwa = xml.InvoiceParties.Seller?.Company?.Name,
                NIP = xml.InvoiceParties.Seller?.Company?.TaxID,
                Symbol = xml.InvoiceParties.Seller?.Company?.TaxID,
                AdresGlowny = new PreAdres
                {
                    Nazwa = xml.InvoiceParties.Seller?.Company?.Name,
                    Kod = xml.InvoiceParties.Seller?.Company?.PostalCode,
                    Miasto = xml.InvoiceParties.Seller?.Company?.CityName,
                    Ulica = xml.InvoiceParties.Seller?.Company?.Address1,
                    Panstwo = xml.InvoiceParties.Seller?.Company?.Country
                }
            };

            foreach (var line in xml.InvoiceLines.Line)
            {
                PreTowar towar = new PreTowar
                {
                    Symbol = line.Detail?.EAN,
                    SymbolDostawcy = line.Detail?.SupplierItemCode,
                    Nazwa = line.Detail.Description,
                    Opis = line.Detail.Description,
                    JM = line.Detail?.UnitOfMeasure.Trim()
                };
                towar.DodajCeneTowaru(line.Detail.UnitPriceAfterDiscount.ToString(), ERodzajCenyTowaru.Netto);
                towar.Vat = line.Detail?.TaxRate.ToString();
                towar.KodKreskowy = line.Detail?.EAN;

                PrePozycja pozycja = new PrePozycja
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = line.Detail.UnitPrice,
                    CenaNettoPoRabacie = line.Detail.UnitPriceAfterDiscount,
                    Ilosc = line.Detail.Quantity,
                    Vat = line.Detail.TaxRate
                };
                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }

        /// <summary>
        /// The issuer (Wystawca) becomes the client. Each PozycjaDokumentu entry becomes a position
        /// priced at its single Cena.
        /// </summary>
        public static PreDokument Convert(SageSymfonia xml)
        {
            if (xml == null || xml?.DokumentHandlowy == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.DokumentHandlowy.NumerDokumentu;
            dokument.TerminPlatnosci = xml.DokumentHandlowy.DataPlatnosci;
            dokument.DataUtworzenia = xml.DokumentHandlowy.DataWystawienia;
            dokument.DataDostawy = xml.DokumentHandlowy.DataSprzedazy;
            // The gross total is rebuilt as net plus VAT from the footer, since it is not read as
            // one value. For example, 100 + 23 gives 123.
            dokument.WartoscPoRabacieBrutto = xml.DokumentHandlowy.Stopka.KwotaVAT.Netto + xml.DokumentHandlowy.Stopka.KwotaVAT.VAT;

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }
           
                // The street joins Ulica, NumerDomu and NumerLokalu with single spaces; C#
                // concatenation turns null parts into empty strings.
                dokument.Klient = new PreKlient
                {
                    Nazwa = xml.DokumentHandlowy.Wystawca?.Nazwa,
                    NIP = xml.DokumentHandlowy.Wystawca?.NIP,
                    Symbol = xml.DokumentHandlowy.Wystawca?.NIP,
                    AdresGlowny = new PreAdres
                    {
                        Nazwa = xml.DokumentHandlowy.Wystawca?.Nazwa,
                        Kod = xml.DokumentHandlowy.Wystawca?.KodPocztowy,
                        Miasto = xml.DokumentHandlowy.Wystawca?.Miejscowosc,
                        Ulica = xml.DokumentHandlowy.Wystawca?.Ulica + " " + xml.DokumentHandlowy.Wystawca?.NumerDomu + " " + xml.DokumentHandlowy.Wystawca?.NumerLokalu,
                        Panstwo = xml.DokumentHandlowy.Wystawca?.Kraj
                    }
                };
            // Trim drops the spaces left by empty outer parts. For example, "Polna", "5" and an
            // empty flat number give "Polna 5 " and then "Polna 5". An empty middle part still
            // leaves a double space inside.
            dokument.Klient.AdresGlowny.Ulica = dokument.Klient.AdresGlowny.Ulica.Trim();
            foreach (var line in xml.DokumentHandlowy.PozycjaDokumentu)
            {
                PreTowar towar = new PreTowar
                {
                    Symbol = line.Towar?.Kod,
                    Nazwa = line.Towar?.Nazwa?.Opis,
                    Opis = line.Towar?.Nazwa?.Opis,
                    JM = line.Towar.JednostkaMiary?.Ewidencyjna
                };
                // Cena is used as the net price both before and after discount, so no discount is
                // recorded.
                towar.DodajCeneTowaru(line.Cena.ToString(), ERodzajCenyTowaru.Netto);
                // The product keeps the VAT rate as text, while the position gets the numeric form
                // parsed by PobierzDecimal.
                towar.Vat = line.StawkaVAT;
                towar.KodKreskowy = line.Towar?.KodPaskowy;

                PrePozycja pozycja = new PrePozycja
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = line.Cena,
                    CenaNettoPoRabacie = line.Cena,
                    Ilosc = line.Ilosc,
                    Vat = PobierzDecimal(line.StawkaVAT, null)
                };
                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }

        /// <summary>
        /// Dates arrive as text and are parsed with Funkcje.PobierzDate. The issue date's .Value
        /// requires that parse to yield a date, because a null Nullable throws
        /// InvalidOperationException there. The due date may stay null.
        /// </summary>
        public static PreDokument Convert(Invoice2.Invoice xml)
        {
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.InvoiceHeader.InvoiceNumber;
            dokument.TerminPlatnosci = Funkcje.PobierzDate(xml.InvoiceHeader.InvoiceDueDate);
            dokument.DataUtworzenia = Funkcje.PobierzDate(xml.InvoiceHeader.Date).Value;
            dokument.DataDostawy = Funkcje.PobierzDate(xml.InvoiceHeader.Date).Value;
            if (xml.InvoiceSummary != null)
            {
                dokument.WartoscPoRabacieBrutto = xml.InvoiceSummary.GrossValue;
            }

            // When PobierzDate gives no due date, the lifted comparison with null is false and the
            // payment type is left unset.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            dokument.Klient = new PreKlient
            {
                Nazwa = xml.InvoiceParty.SellerParty?.Name,
                NIP = xml.InvoiceParty.SellerParty?.TaxID,
                Symbol = xml.InvoiceParty.SellerParty?.TaxID,
                AdresGlowny = new PreAdres
                {
                    Nazwa = xml.InvoiceParty.SellerParty?.Name,
                    Kod = xml.InvoiceParty.SellerParty?.PostalCode,
                    Miasto = xml.InvoiceParty.SellerParty?.City,
                    Ulica = xml.InvoiceParty.SellerParty?.Street,
                    Panstwo = xml.InvoiceParty.SellerParty?.Country
                }
            };

            // Products take EAN as both symbol and barcode, and the unit price value as the net
            // price.
            foreach (var line in xml.InvoiceDetail.Item)
            {
                PreTowar towar = new PreTowar
                {
                    Symbol = line?.EAN,
                    Nazwa = line?.Name,
                    Opis = line?.Name,
                    JM = line?.UnitOfMeasure.Trim()
                };
                towar.DodajCeneTowaru(line.UnitPriceValue.ToString(), ERodzajCenyTowaru.Netto);
                towar.Vat = line.TaxPercent;
                towar.KodKreskowy = line?.EAN;

                // This format fills VatSymbol rather than a numeric Vat. It supplies the whole
                // line's net value after discount instead of a discounted unit price.
                PrePozycja pozycja = new PrePozycja
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = line.UnitPriceValue,
                    Ilosc = line.QuantityValue,
                    WartoscCalejPozycjiNettoZRabatem = line.MonetaryNetValue,
                    VatSymbol = line?.TaxPercent
                };
                dokument.Produkty.Add(pozycja);
            }

            // The summary totals are applied after all lines are added, and only when a summary
            // exists. Otherwise the net total is not set by this method.
            if (xml.InvoiceSummary != null)
            {
                dokument.WartoscPoRabacieNetto = xml.InvoiceSummary.NetValue;
                dokument.WartoscPoRabacieBrutto = xml.InvoiceSummary.GrossValue;
            }

            return dokument;
        }

        /// <summary>
        /// Each Baselinker invoice becomes one EDocument of type Invoice, collected in input order.
        /// The invoice's buyer is recorded as Buyer, not as a client built from a seller.
        /// </summary>
        public static ErpLinkerDocuments Convert(Invoices xml)
        {
            if (xml == null || xml?.Invoice == null)
            {
                throw new Exception("Błędny plik XML");
            }

            ErpLinkerDocuments erpLinkerDocuments = new ErpLinkerDocuments();
            erpLinkerDocuments.Documents = new List<EDocument>();

            for (int i = 0; i < xml.Invoice.Count; i++)
            {
                var line = xml.Invoice[i];

                EDocument document = new EDocument();
                document.Type = EDocumentType.Invoice;
                document.NumberExternal = line.Invoice_number;
                document.CreationDate = line.Date_invoice;
                document.DeliveryDate = line.Date_sell;
                // The payment due date is taken from the sale date, the same value as the delivery
                // date.
                document.PaymentDueDate = line.Date_sell;


                // The currency is assigned only when non-blank, so an empty or whitespace value
                // keeps EDocument's own default.
                if (!string.IsNullOrWhiteSpace(line.Currency))
                {
                    document.Currency = line.Currency;
                }

                if (document.DeliveryDateField < document.PaymentDueDateField)
                {
                    document.PaymentTypeName = "Kredyt kupiecki";
                }


                document.Buyer = new AddressData
                {
                    City = line.Client_information?.Invoice_city,
                    CompanyName = line.Client_information?.Invoice_fullname,
                    Country = line.Client_information?.Invoice_country,
                    PostCode = line.Client_information?.Invoice_postcode,
                    Street = line.Client_information?.Invoice_address,
                    TaxID = line.Client_information?.Invoice_nip?.Replace("-", "")?.Replace(" ", "")
                };

                document.Items = new List<DocumentItem>();
                foreach (var product in line.Items.Item)
                {
                    DocumentItem item = new DocumentItem
                    {
                        AmountWithTax = product.Item_price_bruttoField * product.Item_quantityField,
                        Description = product.Item_name,
                        Name = product.Item_name,
                        Quantity = product.Item_quantityField,
                        SKU = product.Item_sku,
                        TaxCode = product.Item_tax_rate,
                        UnitPriceAfterDiscount = product.Item_price_bruttoField,
                    };
                    document.Items.Add(item);
                }

                // This assignment comes after the date comparison above, so the invoice's own
                // payment name replaces any "Kredyt kupiecki" set there.
                document.PaymentTypeName = line.Payment;
                // The document totals come from the invoice's gross and net totals, not from
                // summing the items.
                document.Summary.TotalWithTax = line.Total_price_bruttoField;
                document.Summary.Subtotal = line.Total_price_nettoField;

                erpLinkerDocuments.Documents.Add(document);
            }

            return erpLinkerDocuments;
        }

        /// <summary>
        /// Reads an Eurocash sheet by fixed cell positions. Row 0 holds the date (column 1), number
        /// (column 3) and payment type (column 4). Row 2 holds NIP, name, street, postcode and city
        /// in columns 1 to 5. Product rows start at row 3. The table needs at least three rows, and
        /// row 1 is not read.
        /// </summary>
        public static PreDokument ConvertFromEurocash(DataTable dTable)
        {
            var dokument = new PreDokument();
            // The date is parsed with the current culture. A cell that fails to parse leaves
            // DataUtworzenia at its default.
            if (DateTime.TryParse(dTable.Rows[0][1].ToString(), out DateTime date))
            {
                dokument.DataUtworzenia = date;
            }
            dokument.NumerZewnetrzny = dTable.Rows[0][3].ToString();
            dokument.RodzajPlatnosci = dTable.Rows[0][4].ToString();
            dokument.Klient = new PreKlient
            {
                NIP = dTable.Rows[2][1].ToString()?.Replace("-", "").Replace(" ", ""),
                Symbol = dTable.Rows[2][1].ToString()?.Replace("-", "").Replace(" ", ""),
                Nazwa = dTable.Rows[2][2].ToString(),
                AdresGlowny = new PreAdres
                {
                    Nazwa = dTable.Rows[2][2].ToString(),
                    Ulica = dTable.Rows[2][3].ToString(),
                    Kod = dTable.Rows[2][4].ToString(),
                    Miasto = dTable.Rows[2][5].ToString()
                }
            };
            // Produkty is replaced with a fresh list before the product rows are read.
            dokument.Produkty = new List<PrePozycja>();
            for (int i = 3; i < dTable.Rows.Count; i++)
            {
                // Product rows must have "FP" in column 0. The first row without it ends the loop,
                // and any rows after it are ignored even if they are marked "FP".
                if (dTable.Rows[i][0].ToString() != "FP")
                {
                    break;
                }
                // Column 6 gives the VAT text, column 7 the PKWiU code and column 9 the barcode.
                // Columns 4 and 5, quantity and price, are parsed below.
                var pozycja = new PrePozycja()
                {
                    Towar = new PreTowar
                    {
                        Symbol = dTable.Rows[i][1].ToString(),
                        Nazwa = dTable.Rows[i][2].ToString(),
                        JM = dTable.Rows[i][3].ToString(),
                        PKWiU = dTable.Rows[i][7].ToString(),
                        KodKreskowy = dTable.Rows[i][9].ToString(),
                        Vat = dTable.Rows[i][6].ToString()
                    }
                };
                // Dots are turned into commas before parsing, so "2.5" is read as 2,5. The parse
                // follows the sheet's Polish comma decimal, whatever the current culture. A value
                // that fails to parse leaves the quantity at its default.
                if (decimal.TryParse(dTable.Rows[i][4].ToString()?.Replace(".", ","), NumberStyles.Number, CultureInfo.GetCultureInfo("pl-PL"), out decimal ilosc))
                {
                    pozycja.Ilosc = ilosc;
                }
                // The sheet's price becomes only the after-discount net price; the pre-discount
                // price is not set from this source.
                if (decimal.TryParse(dTable.Rows[i][5].ToString()?.Replace(".", ","), NumberStyles.Number, CultureInfo.GetCultureInfo("pl-PL"), out decimal cenaNetto))
                {
                    pozycja.CenaNettoPoRabacie = cenaNetto;
                }

                dokument.Produkty.Add(pozycja);
            }
            return dokument;
        }

        /// <summary>
        /// The seller (Sprzedawca) becomes the client. Both net and gross totals come from the
        /// Razem section. Unlike the other overloads, the line's net price is set directly on the
        /// product as CenaKartotekowaNetto.
        /// </summary>
        public static PreDokument Convert(Mistral.Faktura xml)
        {
            if (xml == null || xml?.Naglowek == null)
            {
                throw new Exception("Błędny plik XML");
            }

            PreDokument dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.Naglowek.Numer;
            dokument.TerminPlatnosci = xml.Naglowek.Termin_platnosciField;
            dokument.DataUtworzenia = xml.Naglowek.DataField.Value;
            dokument.DataDostawy = xml.Naglowek.DataField.Value;
            dokument.WartoscPoRabacieNetto = xml.Razem.Wartosc_nettoField;
            dokument.WartoscPoRabacieBrutto = xml.Razem.Wartosc_bruttoField;

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            dokument.Klient = new PreKlient
            {
                Nazwa = xml.Naglowek.Sprzedawca.Nazwa,
                NIP = xml.Naglowek.Sprzedawca.NIP,
                Symbol = xml.Naglowek.Sprzedawca.NIP,
                AdresGlowny = new PreAdres
                {
                    Nazwa = xml.Naglowek.Sprzedawca.Nazwa,
                    Kod = xml.Naglowek.Sprzedawca.Kod,
                    Miasto = xml.Naglowek.Sprzedawca.Miejscowosc,
                    Ulica = xml.Naglowek.Sprzedawca.Adres
                }
            };

            foreach (var line in xml.Pozycje.Pozycja)
            {
                // The name and its continuation are joined with no separator. For example, "Mleko
                // " and "3,2%" give "Mleko 3,2%".
                PreTowar towar = new PreTowar
                {
                    Symbol = line.Indeks,
                    Nazwa = line.Nazwa + line.NazwaCD,
                    Opis = line.Nazwa + line.NazwaCD,
                    JM = line.Jednostka,
                    CenaKartotekowaNetto = line.Cena_nettoField,
                    Vat = line.KodVat.Trim(),
                    KodKreskowy = line.EAN

                };

                // The position keeps both pre-discount and discounted net prices. The VAT code is
                // trimmed and stored as VatSymbol, not as a numeric rate.
                PrePozycja pozycja = new PrePozycja
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = line.Cena_netto_przed_rabatemField,
                    CenaNettoPoRabacie = line.Cena_nettoField,
                    Ilosc = line.IloscField,
                    VatSymbol = line.KodVat.Trim()
                };
                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }

    }
}
