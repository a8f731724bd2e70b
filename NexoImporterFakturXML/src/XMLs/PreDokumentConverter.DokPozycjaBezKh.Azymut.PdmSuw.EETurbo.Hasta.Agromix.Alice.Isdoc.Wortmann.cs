/*
 * Converts supplier invoice XML models, already deserialized into typed objects, into the
 * importer's own document models. Some overloads build a PreDokument filled with PrePozycja lines,
 * each holding a PreTowar; the others build an ErpLinkerDocuments holding EDocument objects with
 * DocumentItem lines. Every overload first throws "Błędny plik XML" when its root or main
 * collection is missing. It then maps the header, dates, totals and parties, and finally walks the
 * lines, adding one item per source line. Several overloads set the payment type "Kredyt kupiecki"
 * when the due date is later than a reference date. The overloads share no state and rely only on
 * static parsing helpers.
 */
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.DokPozycjaBezKh.DOK xml)
        {
            // The guard covers only the root and the line list; fields inside each line are read
            // without further checks.
            if (xml == null || xml?.POZYCJA == null)
                throw new Exception("Błędny plik XML");

            PreDokument doc = new PreDokument();

            doc.NumerZewnetrzny = xml.Faktura;
            // .Value throws when PobierzDateStamp returns no value, so an unreadable date stops
            // the whole conversion instead of leaving the date empty.
            doc.DataUtworzenia = PobierzDateStamp(xml.Data).Value;
            foreach (var prod in xml.POZYCJA)
            {
                PreTowar towar = new PreTowar();
                towar.Symbol = prod.KOD;
                towar.KodKreskowy = prod.EAN;
                towar.Nazwa = prod.NAZWA;
                towar.Opis = prod.NAZWA;
                towar.JM = prod.JM;
                towar.PKWiU = prod.PKWIU;
                // The raw CENAN text is stored as a descriptive price on the product, while the
                // position below takes the typed CENANField value.
                towar.DodajCeneTowaru(prod.CENAN, ERodzajCenyTowaru.Opis);

                PrePozycja poz = new PrePozycja();
                // A blank VAT leaves both the product rate and the position's VAT symbol at their
                // defaults instead of writing an empty string.
                if (!string.IsNullOrWhiteSpace(prod.VAT))
                {
                    towar.Vat = prod.VAT;
                    poz.VatSymbol = prod.VAT;
                }

                poz.Towar = towar;

                // The format carries no discount, so the net and gross prices before and after
                // discount are the same values.
                poz.CenaNettoPrzedRabatem = prod.CENANField;
                poz.CenaNettoPoRabacie = prod.CENANField;
                poz.CenaBruttoPrzedRabatem = prod.CENABField;
                poz.CenaBruttoPoRabacie = prod.CENABField;
                poz.Ilosc = prod.ILField;

                doc.Produkty.Add(poz);
            }
            return doc;
        }
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Azymut.Faktura xml)
        {
            if (xml == null || xml?.Linie == null)
                throw new Exception("Błędny plik XML");

            PreDokument doc = new PreDokument();

            doc.NumerZewnetrzny = xml.NrAzymut;
            doc.DataUtworzenia = PobierzDateStamp(xml.Data_dok).Value;
            // Linie is checked by the guard, but each LiniaF entry is used directly.
            foreach (var prod in xml.Linie.LiniaF)
            {
                PreTowar towar = new PreTowar();
                towar.Symbol = prod.Indeks;
                towar.KodKreskowy = prod.Ean;
                towar.Nazwa = prod.Tytul;
                try
                {
                    // Joins title, author and publisher with ";" and then collapses ";;". C# turns
                    // null parts into empty text, so title "A", no author and publisher "W" give
                    // "A;;W", which becomes "A;W". With both author and publisher missing, "A;;"
                    // becomes "A;".
                    towar.Opis = (prod.Tytul + ";" + prod.Autor + ";" + prod.Wydawca)?.Replace(";;", ";");
                }
                catch (Exception)
                {
                }
                towar.Vat = prod.Vat;
                PrePozycja poz = new PrePozycja();
                poz.VatSymbol = prod.Vat;
                poz.Towar = towar;
                try
                {
                    // The retail price CenaDet is optional and becomes the price before discount.
                    // If either call inside this try throws, the exception is swallowed, so the
                    // line is still added but CenaNettoPrzedRabatem stays unset.
                    if (!string.IsNullOrEmpty(prod.CenaDet))
                    {
                        towar.DodajCeneTowaru(prod.CenaDet, ERodzajCenyTowaru.Opis);
                        poz.CenaNettoPrzedRabatem = PobierzDecimal(prod.CenaDet, null);
                    }
                }
                catch (Exception)
                {
                }
                // These conversions sit outside any try, so whatever PobierzDecimal does with bad
                // text reaches the caller.
                poz.CenaNettoPoRabacie = PobierzDecimal(prod.Cena, null);
                poz.Ilosc = PobierzDecimal(prod.IloscZreal, null);
                // The line totals come from the file as given and are not recomputed from price
                // times quantity.
                poz.WartoscCalejPozycjiNettoZRabatem = PobierzDecimal(prod.WartoscNetto, null);
                poz.WartoscCalejPozycjiBruttoZRabatem = PobierzDecimal(prod.WartoscBrutto, null);

                doc.Produkty.Add(poz);
            }
            return doc;
        }
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.PdmSuw.DocumentElement xml)
        {
            if (xml == null || xml?.Nag == null)
                throw new Exception("Błędny plik XML");

            PreDokument doc = new PreDokument();

            doc.NumerZewnetrzny = xml.Nag.Nr;
            // Both header dates use .Value, so a missing issue date or payment date makes the
            // conversion throw.
            doc.DataUtworzenia = Funkcje.PobierzDate(xml.Nag.Dat_w).Value;
            doc.TerminPlatnosci = Funkcje.PobierzDate(xml.Nag.Dat_pl).Value;
            // The header net total is taken only when the text is not blank; otherwise
            // WartoscPoRabacieNetto keeps its default.
            if (!string.IsNullOrWhiteSpace(xml.Nag.War_n))
            {
                doc.WartoscPoRabacieNetto = PobierzDecimal(xml.Nag.War_n, null);
            }
            // A due date later than the issue date marks the payment as merchant credit. Otherwise
            // the due date is raised to the issue date: issued on day 10 and due on day 5 ends up
            // due on day 10, so the due date is never earlier than the issue date.
            if (doc.DataUtworzenia < doc.TerminPlatnosci)
            {
                doc.RodzajPlatnosci = "Kredyt kupiecki";
            }
            else
                doc.TerminPlatnosci = doc.DataUtworzenia;

            foreach (var prod in xml.Poz)
            {
                PreTowar towar = new PreTowar();

                towar.Symbol = prod.Indeks;
                towar.Nazwa = prod.Nazwa;
                towar.Opis = prod.Nazwa;
                towar.KodCN = prod.Cn;
                towar.KodGTU = prod.Gtu;
                towar.Vat = prod.Vat;
                // The retail price text is kept as a descriptive price, and below it is also
                // parsed as the net price before discount, while Cena is the price after discount.
                towar.DodajCeneTowaru(prod.Cenadet, ERodzajCenyTowaru.Opis);

                PrePozycja poz = new PrePozycja();
                poz.Towar = towar;

                poz.CenaNettoPrzedRabatem = PobierzDecimal(prod.Cenadet, null);
                poz.CenaNettoPoRabacie = PobierzDecimal(prod.Cena, null);
                poz.Ilosc = PobierzDecimal(prod.Ilosc, null);

                doc.Produkty.Add(poz);
            }

            return doc;
        }
        /// <summary>
        /// Builds a container holding exactly one EDocument for the invoice.
        /// </summary>
        public static ErpLinkerDocuments Convert(NexoImporterFakturXML.XMLs.EETurbo.Invoice xml)
        {
            if (xml == null || xml?.Positions == null)
                throw new Exception("Błędny plik XML");

            ErpLinkerDocuments DocumentsX = new ErpLinkerDocuments();
            DocumentsX.Documents = new List<EDocument>();

            EDocument DocumentX = new EDocument();

            DocumentX.NumberExternal = xml.Number;
            // Dates are passed on as text; the comparison below goes through the EDocument's
            // ...Field members rather than these strings.
            DocumentX.CreationDate = xml.Selldate;
            DocumentX.PaymentDueDate = xml.Paymentto.Text;
            DocumentX.Summary.TotalWithTax = PobierzDecimal(xml.Pricegross.Text, null);
            DocumentX.Summary.Subtotal = PobierzDecimal(xml.Pricenet.Text, null);

            // The currency is copied only when it is not blank, so a missing value keeps the
            // EDocument default.
            if (!string.IsNullOrWhiteSpace(xml.Currency))
                DocumentX.Currency = xml.Currency;

            // DeliveryDate is never assigned in this converter, so the due date is compared with
            // the sale date kept as CreationDate.
            if (DocumentX.CreationDateField < DocumentX.PaymentDueDateField)
            {
                DocumentX.PaymentTypeName = "Kredyt kupiecki";
            }


            // Tax IDs drop hyphens and spaces, so "123-456 78 90" becomes "1234567890"; a null ID
            // stays null because of the ?. chain.
            DocumentX.Seller = new AddressData()
            {
                City = xml.Sellercity,
                CompanyName = xml.Sellername,
                Country = xml.Sellercountry,
                Email = xml.Selleremail,
                Phone = xml.Sellerphone,
                PostCode = xml.Sellerpostcode,
                Street = xml.Sellerstreet,
                TaxID = xml.Sellertaxno?.Replace("-", "")?.Replace(" ", ""),
            };

            DocumentX.Buyer = new AddressData()
            {
                City = xml.Buyercity,
                CompanyName = xml.Buyername,
                Country = xml.Buyercountry,
                Email = xml.Buyeremail,
                Phone = xml.Buyerphone,
                PostCode = xml.Buyerpostcode,
                Street = xml.Buyerstreet,
                TaxID = xml.Buyertaxno?.Replace("-", "")?.Replace(" ", ""),
            };

            DocumentX.Items = new List<DocumentItem>();
            foreach (NexoImporterFakturXML.XMLs.EETurbo.Position position in xml.Positions.Position)
            {
                // The source has one net unit price, so UnitPrice and UnitPriceAfterDiscount are
                // equal. SKU is filled from the position name, since the mapping uses no separate
                // code field.
                var itemX = new DocumentItem()
                {
                    Amount = PobierzDecimal(position.Totalpricenet.Text, null),
                    AmountWithTax = PobierzDecimal(position.Totalpricegross.Text, null),
                    Name = position.Name,
                    Quantity = PobierzDecimal(position.Quantity.Text, null),
                    SKU = position.Name,
                    TaxCode = position.Tax,
                    UnitOfMeasure = position.Quantityunit,
                    UnitPrice = PobierzDecimal(position.Pricenet.Text, null),
                    UnitPriceAfterDiscount = PobierzDecimal(position.Pricenet.Text, null),

                };

                DocumentX.Items.Add(itemX);
            }
            DocumentsX.Documents.Add(DocumentX);

            return DocumentsX;
        }
        public static ErpLinkerDocuments Convert(NexoImporterFakturXML.XMLs.Hasta.FAKTURA xml)
        {
            if (xml == null || xml?.POZYCJE == null)
                throw new Exception("Błędny plik XML");

            // As with the previous overload, the result is a container with a single EDocument.
            ErpLinkerDocuments DocumentsX = new ErpLinkerDocuments();
            DocumentsX.Documents = new List<EDocument>();

            EDocument DocumentX = new EDocument();

            DocumentX.NumberExternal = xml.FAKTURA_NR;
            DocumentX.CreationDate = xml.FAKTURA_DATAWYSTAWIENIA;
            DocumentX.DeliveryDate = xml.FAKTURA_DATASPRZEDAZY;
            DocumentX.PaymentDueDate = xml.FAKTURA_TERMINPLATNOSCI;
            DocumentX.Summary.TotalWithTax = PobierzDecimal(xml.FAKTURA_WARTOSCBRUTTO, null);
            DocumentX.Summary.Subtotal = PobierzDecimal(xml.FAKTURA_WARTOSCNETTO, null);

            // Here the reference date is the sale date held in DeliveryDate, not the issue date.
            if (DocumentX.DeliveryDateField < DocumentX.PaymentDueDateField)
            {
                DocumentX.PaymentTypeName = "Kredyt kupiecki";
            }

            // This format has a separate building number, which goes to StreetNumber instead of
            // being joined into Street.
            DocumentX.Seller = new AddressData()
            {
                City = xml.FAKTURA_SPRZEDAWCA_MIASTO,
                CompanyName = xml.FAKTURA_SPRZEDAWCA_NAZWA,
                PostCode = xml.FAKTURA_SPRZEDAWCA_KOD,
                Street = xml.FAKTURA_SPRZEDAWCA_ULICA,
                StreetNumber = xml.FAKTURA_SPRZEDAWCA_NRBUDYNKU,
                TaxID = xml.FAKTURA_SPRZEDAWCA_NIP?.Replace("-", "")?.Replace(" ", ""),
            };

            DocumentX.Buyer = new AddressData()
            {
                City = xml.FAKTURA_ODBIORCA_MIASTO,
                CompanyName = xml.FAKTURA_ODBIORCA_NAZWA,
                PostCode = xml.FAKTURA_ODBIORCA_KOD,
                Street = xml.FAKTURA_ODBIORCA_ULICA,
                StreetNumber = xml.FAKTURA_ODBIORCA_NRBUDYNKU,
                TaxID = xml.FAKTURA_ODBIORCA_NIP?.Replace("-", "")?.Replace(" ", ""),
            };

            DocumentX.Items = new List<DocumentItem>();
            foreach (NexoImporterFakturXML.XMLs.Hasta.POZYCJA position in xml.POZYCJE.POZYCJA)
            {
                // Net and gross line values are taken from the file; the unit price is repeated as
                // the price after discount.
                var itemX = new DocumentItem()
                {
                    Amount = PobierzDecimal(position.FAKTURAS_WARTOSCNETTO, null),
                    AmountWithTax = PobierzDecimal(position.FAKTURAS_WARTOSCBRUTTO, null),
                    Name = position.FAKTURAS_NAZWA,
                    Quantity = PobierzDecimal(position.FAKTURAS_ILOSC, null),
                    SKU = position.FAKTURAS_KOD,
                    TaxCode = position.FAKTURAS_VAT,
                    UnitOfMeasure = position.FAKTURAS_JM,
                    UnitPrice = PobierzDecimal(position.FAKTURAS_CENANETTO, null),
                    UnitPriceAfterDiscount = PobierzDecimal(position.FAKTURAS_CENANETTO, null),
                    EAN = position.FAKTURAS_EAN,
                    PKWiU = position.FAKTURAS_SWWPKWIU,
                };

                DocumentX.Items.Add(itemX);
            }
            DocumentsX.Documents.Add(DocumentX);

            return DocumentsX;
        }
        public static ErpLinkerDocuments Convert(NexoImporterFakturXML.XMLs.Agromix.Dokument xml)
        {
            if (xml == null || xml?.Pozycje == null)
                throw new Exception("Błędny plik XML");

            ErpLinkerDocuments DocumentsX = new ErpLinkerDocuments();
            DocumentsX.Documents = new List<EDocument>();

            EDocument DocumentX = new EDocument();

            DocumentX.NumberExternal = xml.NrDokumentu;
            DocumentX.CreationDate = xml.DataWystawienia;
            DocumentX.DeliveryDate = xml.DataSprzedazy;
            DocumentX.PaymentDueDate = xml.TerminPlatnosci;
            DocumentX.Summary.TotalWithTax = PobierzDecimal(xml.Brutto, null);
            DocumentX.Summary.Subtotal = PobierzDecimal(xml.Netto, null);

            if (DocumentX.DeliveryDateField < DocumentX.PaymentDueDateField)
            {
                DocumentX.PaymentTypeName = "Kredyt kupiecki";
            }

            // Parties carry only a name and a cleaned tax ID. The ?. chain lets a missing
            // Sprzedawca or Nabywca produce an AddressData with null fields instead of throwing.
            DocumentX.Seller = new AddressData()
            {
                CompanyName = xml.Sprzedawca?.Nazwa,
                TaxID = xml.Sprzedawca?.Nip?.Replace("-", "")?.Replace(" ", ""),
            };

            DocumentX.Buyer = new AddressData()
            {
                CompanyName = xml.Nabywca?.Nazwa,
                TaxID = xml.Nabywca?.Nip?.Replace("-", "")?.Replace(" ", ""),
            };

            DocumentX.Items = new List<DocumentItem>();
            foreach (NexoImporterFakturXML.XMLs.Agromix.Linia position in xml.Pozycje.Linia)
            {
                // No gross amount is mapped for Agromix lines, so AmountWithTax keeps its default.
                var itemX = new DocumentItem()
                {
                    Amount = PobierzDecimal(position.Netto, null),
                    Name = position.NazwaIndeksu,
                    Quantity = PobierzDecimal(position.Ilosc, null),
                    SKU = position.KodIndeksu,
                    TaxCode = position.VatProc,
                    UnitOfMeasure = position.JednostkaMiary,
                    UnitPrice = PobierzDecimal(position.Cena, null),
                    UnitPriceAfterDiscount = PobierzDecimal(position.Cena, null),
                };

                DocumentX.Items.Add(itemX);
            }
            DocumentsX.Documents.Add(DocumentX);

            return DocumentsX;
        }
        public static ErpLinkerDocuments Convert(NexoImporterFakturXML.XMLs.Alice.DATA xmlFull)
        {
            // The guard requires at least one invoice, and unlike the other EDocument converters,
            // every invoice in the file becomes its own EDocument in the same container.
            if (xmlFull?.Invoices?.Invoice?.FirstOrDefault() == null)
                throw new Exception("Błędny plik XML");

            ErpLinkerDocuments DocumentsX = new ErpLinkerDocuments();
            DocumentsX.Documents = new List<EDocument>();
            foreach (var xml in xmlFull.Invoices.Invoice)
            {
                {
                    EDocument DocumentX = new EDocument();

                    DocumentX.NumberExternal = xml.InvoiceName;
                    DocumentX.CreationDate = xml.CreateDate;
                    DocumentX.DeliveryDate = xml.SaleDate;
                    // The due date is computed as CreateDate plus PayDayTerm days, only when both
                    // parse; for example, a term of "14" gives the creation date moved 14 days
                    // forward. The result is formatted with DateTime.ToString in the current
                    // culture. If either value fails to parse, PaymentDueDate is left unset.
                    if (int.TryParse(xml.PayDayTerm, out int term))
                    {
                        if (DateTime.TryParse(xml.CreateDate, out DateTime date))
                        {
                            DocumentX.PaymentDueDate = date.AddDays(term).ToString();
                        }
                    }
                    DocumentX.Summary.TotalWithTax = PobierzDecimal(xml.TotalGrosValue, null);
                    DocumentX.Summary.Subtotal = PobierzDecimal(xml.TotalNetValue, null);

                    // The sale date is the reference, so a computed due date after the sale date
                    // marks merchant credit.
                    if (DocumentX.DeliveryDateField < DocumentX.PaymentDueDateField)
                    {
                        DocumentX.PaymentTypeName = "Kredyt kupiecki";
                    }

                    // Only the buyer is filled for this format, including its bank account; no
                    // seller address is set.
                    DocumentX.Buyer = new AddressData()
                    {
                        CompanyName = xml.Customer?.Name,
                        TaxID = xml.Customer?.TaxNumber?.Replace("-", "")?.Replace(" ", ""),
                        City = xml.Customer?.Address?.City,
                        Street = xml.Customer?.Address?.Street,
                        StreetNumber = xml.Customer?.Address?.Number,
                        BankAccount_Number = xml.Customer?.BankAccount
                    };

                    DocumentX.Items = new List<DocumentItem>();
                    foreach (NexoImporterFakturXML.XMLs.Alice.InvoiceItem position in xml.InvoiceItems.InvoiceItem)
                    {
                        var itemX = new DocumentItem()
                        {
                            Amount = PobierzDecimal(position.NetValue, null),
                            AmountWithTax = PobierzDecimal(position.GrosValue, null),
                            Name = position.Name,
                            Description = position.Name,
                            Quantity = PobierzDecimal(position.Quantity, null),
                            TaxCode = position.Tax,
                            UnitOfMeasure = position.UnitType?.Replace("pc.", "szt"),
                            UnitPrice = PobierzDecimal(position.NetPrice, null),
                            UnitPriceAfterDiscount = PobierzDecimal(position.NetPrice, null)
                        };

                        DocumentX.Items.Add(itemX);
                    }
                    DocumentsX.Documents.Add(DocumentX);
                }
            }

            return DocumentsX;
        }
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.ISDOC_CZ.Invoice xml)
        {
            // Like the other PreDokument converters, this one produces a single document from the
            // invoice.
            if (xml == null || xml?.InvoiceLines == null)
                throw new Exception("Błędny plik XML");

            PreDokument doc = new PreDokument();

            doc.NumerZewnetrzny = xml.ID;
            // The due date and the optional tax point date are assigned without .Value, so a
            // missing payment block or tax point date leaves them null, while the issue date
            // below still throws if it cannot be read.
            doc.TerminPlatnosci = Funkcje.PobierzDate(xml.PaymentMeans?.Payment?.FirstOrDefault()?.Details?.PaymentDueDate);
            doc.DataUtworzenia = Funkcje.PobierzDate(xml.IssueDate).Value;
            doc.DataDostawy = Funkcje.PobierzDate(xml.TaxPointDate);
            if (xml.LegalMonetaryTotal != null)
            {
                // The gross total is taken only when the monetary totals block exists.
                doc.WartoscPoRabacieBrutto = xml.LegalMonetaryTotal.TaxInclusiveAmountField;
            }
            // If TerminPlatnosci is null, this lifted comparison is false, so no payment type is
            // set.
            if (doc.DataUtworzenia < doc.TerminPlatnosci)
                doc.RodzajPlatnosci = "Kredyt kupiecki";
            // The supplier party becomes the client. Its tax CompanyID is used both as NIP and as
            // Symbol, and the street is the street name and building number joined by a space.
            // AccountingSupplierParty itself is dereferenced without ?., so only its inner parts
            // may be missing.
            doc.Klient = new PreKlient()
            {
                Nazwa = xml.AccountingSupplierParty.Party?.PartyName?.Name,
                NIP = xml.AccountingSupplierParty.Party?.PartyTaxScheme?.CompanyID,
                Symbol = xml.AccountingSupplierParty.Party?.PartyTaxScheme?.CompanyID,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.AccountingSupplierParty.Party?.PartyName?.Name,
                    Kod = xml.AccountingSupplierParty.Party?.PostalAddress?.PostalZone,
                    Miasto = xml.AccountingSupplierParty.Party?.PostalAddress?.CityName,
                    Ulica = xml.AccountingSupplierParty.Party?.PostalAddress?.StreetName + " " + xml.AccountingSupplierParty.Party?.PostalAddress?.BuildingNumber,
                    Panstwo = xml.AccountingSupplierParty.Party?.PostalAddress?.Country?.IdentificationCode
                }
            };

            foreach (var prod in xml.InvoiceLines.InvoiceLine)
            {
                PreTowar towar = new PreTowar();
                // The line ID is the fallback symbol; a non-blank catalogue item identifier below
                // overrides it.
                if (!string.IsNullOrWhiteSpace(prod.ID))
                {
                    towar.Symbol = prod.ID;
                }

                if (!string.IsNullOrWhiteSpace(prod.Item?.CatalogueItemIdentification?.ID))
                {
                    towar.Symbol = prod.Item?.CatalogueItemIdentification?.ID;
                }

                towar.Nazwa = prod.Item?.Description;
                towar.Opis = prod.Item?.Description;
                // The unit price text is stored as a descriptive price, and the VAT percent text
                // as the product rate.
                towar.DodajCeneTowaru(prod.UnitPrice, ERodzajCenyTowaru.Opis);
                towar.Vat = prod.ClassifiedTaxCategory?.Percent;

                PrePozycja poz = new PrePozycja();
                poz.Towar = towar;

                // There is no discount mapping, so both net prices take the same typed unit price.
                poz.CenaNettoPrzedRabatem = prod.UnitPriceField;
                poz.CenaNettoPoRabacie = prod.UnitPriceField;
                poz.Ilosc = prod.InvoicedQuantity.TextField;
                // Unlike the product's VAT text, the position VAT is parsed into a nullable
                // decimal. ClassifiedTaxCategory is dereferenced here without ?., so a line
                // without a tax category throws.
                poz.Vat = PobierzDecimalNullable(prod.ClassifiedTaxCategory.Percent);
                doc.Produkty.Add(poz);
            }

            return doc;
        }
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.WortmannInvoice.INVOICES xml)
        {
            if (xml == null || xml?.INVOICE == null || xml?.INVOICE?.HEADER == null)
                throw new Exception("Błędny plik XML");

            PreDokument doc = new PreDokument();

            doc.NumerZewnetrzny = xml.INVOICE.HEADER.DOCUMENT_ID;
            // DOCUMENT_DATE is read as fixed positions: four characters of year, two of month and
            // two of day, rebuilt as year-month-day with hyphens before parsing. Substring throws
            // when the text is shorter than eight characters, and .Value throws when the rebuilt
            // text does not parse.
            var rok = xml.INVOICE.HEADER.DOCUMENT_DATE.Substring(0, 4);
            var miesiac = xml.INVOICE.HEADER.DOCUMENT_DATE.Substring(4, 2);
            var dzien = xml.INVOICE.HEADER.DOCUMENT_DATE.Substring(6, 2);
            doc.DataUtworzenia = Funkcje.PobierzDate($"{rok}-{miesiac}-{dzien}").Value;

            // No separate delivery date is read, so delivery is assumed to be the issue date.
            doc.DataDostawy = doc.DataUtworzenia;
          
            if (xml.INVOICE.LINES.SUMMARY != null)
            {
                // Each total is kept only when it parses to more than zero; a null result compares
                // as false and is skipped, as is a zero or negative amount.
                decimal? kwotaNetto = Funkcje.PobierzDecimal(xml.INVOICE.LINES.SUMMARY.INVOICE_AMOUNT);
                if (kwotaNetto > 0m)
                {
                    doc.WartoscPoRabacieNetto = kwotaNetto.Value;
                }
                decimal? kwotaBrutto = Funkcje.PobierzDecimal(xml.INVOICE.LINES.SUMMARY.INVOICE_AMOUNT_INCL_VAT);
                if (kwotaBrutto > 0m)
                {
                    doc.WartoscPoRabacieBrutto = kwotaBrutto.Value;
                }
            }
            // TerminPlatnosci is not assigned by this converter, so this comparison uses whatever
            // value the new PreDokument holds.
            if (doc.DataUtworzenia < doc.TerminPlatnosci)
                doc.RodzajPlatnosci = "Kredyt kupiecki";
            var waluta = xml.INVOICE.HEADER.BUY.CURRENCY;
            // A non-blank currency other than PLN, compared after ToUpper, is stored; PLN or blank
            // leaves Waluta at its default.
            if (!string.IsNullOrWhiteSpace(waluta) && waluta.ToUpper() != "PLN")
                doc.Waluta = waluta;

            // The client is identified only by the sender ID from the envelope, used as its
            // symbol.
            doc.Klient = new PreKlient()
            {
                Symbol = xml.INVOICE.ENVELOPE.SENDER_ID
            };
            // The shipment address becomes the delivery address, with the contact person stored in
            // the Telefon field.
            doc.AdresDostawy = new PreAdres()
            {
                Nazwa = xml.INVOICE.HEADER?.SHIPMENT?.ADDRESS?.NAME1,
                Ulica = xml.INVOICE.HEADER?.SHIPMENT?.ADDRESS?.ADDRESS1,
                Telefon = xml.INVOICE.HEADER?.SHIPMENT?.ADDRESS?.CONTACT_PERSON,
                Kod = xml.INVOICE.HEADER?.SHIPMENT?.ADDRESS?.POSTCODE,
                Miasto = xml.INVOICE.HEADER?.SHIPMENT?.ADDRESS?.CITY
            };

            foreach (var prod in xml.INVOICE.LINES.LINE)
            {
                PreTowar towar = new PreTowar();

                // The item number serves as both symbol and name, because no description is
                // mapped.
                towar.Symbol = prod.ITEM_NO;
                towar.Nazwa = prod.ITEM_NO;
                // A unit of "Stück" in any letter case is mapped to "szt."; any other unit is
                // copied unchanged. UNIT is dereferenced directly, so a line without one throws.
                if (prod.UNIT.ToUpper() == "STÜCK")
                {
                    towar.JM = "szt.";
                }
                else
                {
                    towar.JM = prod.UNIT;
                }
                towar.DodajCeneTowaru(prod.ITEM_PRICE, ERodzajCenyTowaru.Opis);

                PrePozycja poz = new PrePozycja();
                // A blank VAT percent leaves both the product rate and the position VAT unset.
                if (!string.IsNullOrWhiteSpace(prod.VAT_PERCENT))
                {
                    towar.Vat = prod.VAT_PERCENT;
                    poz.Vat = Funkcje.PobierzDecimal(prod.VAT_PERCENT);
                }
                poz.Towar = towar;

                // A price that cannot be parsed fails the whole document with "Błąd odczytu ceny"
                // instead of adding a line without a price.
                var cena = Funkcje.PobierzDecimal(prod.ITEM_PRICE);
                if (!cena.HasValue)
                {
                    throw new Exception("Błąd odczytu ceny");
                }
                poz.CenaNettoPrzedRabatem = cena.Value;
                poz.CenaNettoPoRabacie = cena.Value;
                // The quantity has no explicit check, but .Value throws when it cannot be parsed,
                // so this also stops the conversion.
                poz.Ilosc = Funkcje.PobierzDecimal(prod.QUANTITY).Value;
                doc.Produkty.Add(poz);
            }

            return doc;
        }
    }
}
