/*
 * Turns already-deserialized XML documents from several supplier formats into the importer's
 * intermediate objects. The InvoiceHydro, Diamond and Oracle report formats become zenrilor
 * PreDokument objects, each with a PreKlient and PrePozycja lines. The order, Symfonia and Kamsoft
 * formats become an ErpLinkerDocuments container of EDocument entries with DocumentItem lines.
 * Every Convert overload stands on its own and shares no state. Each rejects a missing root or key
 * section with a generic Exception, copies header fields, builds the counterparty address and
 * walks the line items. Most of them also set a trade-credit payment type when payment falls due
 * after the reference date.
 */
using erpLinker_EDI_XML;
using NexoImporterFakturXML.XMLs.Diamond;
using NexoImporterFakturXML.XMLs.DocumentOrder2;
using NexoImporterFakturXML.XMLs.InvoiceHydro;
using NexoImporterFakturXML.XMLs.KamsoftOsozEdi2012;
using NexoImporterFakturXML.XMLs.OracleReportInvoices;
using NexoImporterFakturXML.XMLs.SymfoniaEFaktura;
using System;
using System.Collections.Generic;
using System.Linq;
using Faktura = NexoImporterFakturXML.XMLs.Diamond.Faktura;
using PozycjaDokumentu = NexoImporterFakturXML.XMLs.SymfoniaEFaktura.PozycjaDokumentu;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        #region Invoicehydro

        /// <summary>
        /// Maps one InvoiceHydro invoice to one PreDokument, using the Seller section as the
        /// counterparty. Only Header is tested up front. PaymentTable, Payment, Items and
        /// Items.Item are read directly, so if one of them is absent the exception comes from that
        /// line, not from the message below.
        /// </summary>
        public static zenrilor.PreEncjeERP.PreDokument Convert(InvoiceHydro.Invoice xml)
        {
            // A null root or a null Header stops the conversion with a plain Exception carrying
            // the Polish message.
            if (xml == null || xml?.Header == null)
                throw new Exception("Błędny plik XML");

            // IssueDate is parsed twice and fills both DataUtworzenia and DataDostawy. The
            // creation date is unwrapped with .Value, while TerminPlatnosci takes whatever
            // PobierzDate returns.
            var dok = new zenrilor.PreEncjeERP.PreDokument()
            {
                NumerZewnetrzny = xml.Header.Document,
                TerminPlatnosci = zenrilor.PreEncjeERP.Funkcje.PobierzDate(xml.PaymentTable.Payment.DueDate),
                DataUtworzenia = zenrilor.PreEncjeERP.Funkcje.PobierzDate(xml.Header.IssueDate).Value,
                DataDostawy = zenrilor.PreEncjeERP.Funkcje.PobierzDate(xml.Header.IssueDate).Value,
            };

            // The gross total is optional: a blank or whitespace GrossValue leaves
            // WartoscPoRabacieBrutto at its default instead of being parsed.
            if (!string.IsNullOrWhiteSpace(xml.Header?.GrossValue))
                dok.WartoscPoRabacieBrutto = PobierzDecimal(xml.Header.GrossValue);

            // A due date later than the creation date marks the document as "Kredyt kupiecki". For
            // example, issued on the 10th and due on the 24th sets it, while equal dates leave
            // RodzajPlatnosci unset.
            if (dok.DataUtworzenia < dok.TerminPlatnosci)
                dok.RodzajPlatnosci = "Kredyt kupiecki";

            // The seller fields feed both the client and its main address. VatNumber fills both
            // NIP and Symbol, so the client symbol is the tax number.
            dok.Klient = new zenrilor.PreEncjeERP.PreKlient()
            {
                Nazwa = xml.Seller?.Name,
                NIP = xml.Seller?.VatNumber,
                Symbol = xml.Seller?.VatNumber,
                AdresGlowny = new zenrilor.PreEncjeERP.PreAdres()
                {
                    Nazwa = xml.Seller?.Name,
                    Kod = xml.Seller?.PostCode,
                    Miasto = xml.Seller?.City,
                    Ulica = xml.Seller?.Street,
                }
            };
            // Each Item becomes one PrePozycja with its own PreTowar. Numeric fields are parsed
            // only when non-blank, so a blank quantity or value keeps the PrePozycja default.
            foreach (var pozycja in xml.Items.Item)
            {
                var towar = new zenrilor.PreEncjeERP.PreTowar();
                // Symbol is set only for a non-blank ItemCode. Otherwise it keeps the PreTowar
                // default, and both name and description take ItemName.
                if (!string.IsNullOrWhiteSpace(pozycja.ItemCode))
                    towar.Symbol = pozycja.ItemCode;
                towar.Nazwa = pozycja.ItemName;
                towar.Opis = pozycja.ItemName;
                towar.JM = pozycja.Unit?.Trim();
                // The product price is registered from the raw NetPrice string as a net price,
                // separately from the decimal parsed for the line below.
                towar.DodajCeneTowaru(pozycja.NetPrice, zenrilor.PreEncjeERP.ERodzajCenyTowaru.Netto);
                towar.Vat = pozycja.VatRate;

                var prePozycja = new zenrilor.PreEncjeERP.PrePozycja()
                {
                    Towar = towar,
                };

                // The same NetPrice fills the price before and after discount, so the line carries
                // no discount. The line total comes separately from NetValue.
                if (!string.IsNullOrWhiteSpace(pozycja.NetPrice))
                    prePozycja.CenaNettoPrzedRabatem = PobierzDecimal(pozycja.NetPrice);

                if (!string.IsNullOrWhiteSpace(pozycja.NetPrice))
                    prePozycja.CenaNettoPoRabacie = PobierzDecimal(pozycja.NetPrice);

                if (!string.IsNullOrWhiteSpace(pozycja.Quantity))
                    prePozycja.Ilosc = PobierzDecimal(pozycja.Quantity);

                // VatRate is kept as a string on the product and parsed to a decimal for the line.
                if (!string.IsNullOrWhiteSpace(pozycja.VatRate))
                    prePozycja.Vat = PobierzDecimal(pozycja.VatRate);

                if (!string.IsNullOrWhiteSpace(pozycja.NetValue))
                    prePozycja.WartoscCalejPozycjiNettoZRabatem = PobierzDecimal(pozycja.NetValue);

                // Lines are appended in file order.
                dok.Produkty.Add(prePozycja);
            }

            return dok;
        }

        #endregion

        #region Diamond

        /// <summary>
        /// Follows the same steps as the InvoiceHydro conversion, but the counterparty is Podmiot1
        /// and no delivery date is set. Only Naglowek is tested. Fa, Platnosc, TerminyPlatnosci,
        /// Podmiot1 and FaWiersze are read directly.
        /// </summary>
        public static zenrilor.PreEncjeERP.PreDokument Convert(Diamond.Faktura xml)
        {
            if (xml == null || xml?.Naglowek == null)
                throw new Exception("Błędny plik XML");

            // The creation date comes from Naglowek and is unwrapped with .Value. The number and
            // due date come from Fa.
            var dok = new zenrilor.PreEncjeERP.PreDokument()
            {
                NumerZewnetrzny = xml.Fa.P_2,
                TerminPlatnosci = zenrilor.PreEncjeERP.Funkcje.PobierzDate(xml.Fa.Platnosc.TerminyPlatnosci.TerminPlatnosci),
                DataUtworzenia = zenrilor.PreEncjeERP.Funkcje.PobierzDate(xml.Naglowek.DataWytworzeniaFa).Value,
            };

            // A blank P_15 leaves WartoscPoRabacieBrutto at its default.
            if (!string.IsNullOrWhiteSpace(xml?.Fa.P_15))
                dok.WartoscPoRabacieBrutto = PobierzDecimal(xml.Fa.P_15);

            if (dok.DataUtworzenia < dok.TerminPlatnosci)
                dok.RodzajPlatnosci = "Kredyt kupiecki";

            // Street and house number are joined with a space and then trimmed. "Polna" with a
            // null NrDomu gives "Polna " and then "Polna", and two nulls give an empty string
            // rather than null.
            dok.Klient = new zenrilor.PreEncjeERP.PreKlient()
            {
                Nazwa = xml.Podmiot1.DaneIdentyfikacyjne?.PelnaNazwa,
                NIP = xml.Podmiot1.DaneIdentyfikacyjne?.NIP,
                Symbol = xml.Podmiot1.DaneIdentyfikacyjne?.NIP,
                AdresGlowny = new zenrilor.PreEncjeERP.PreAdres()
                {
                    Nazwa = xml.Podmiot1.DaneIdentyfikacyjne?.PelnaNazwa,
                    Kod = xml.Podmiot1?.Adres?.AdresPol?.KodPocztowy,
                    Miasto = xml.Podmiot1?.Adres?.AdresPol?.Miejscowosc,
                    Ulica = (xml.Podmiot1?.Adres?.AdresPol?.Ulica + " " + xml.Podmiot1?.Adres?.AdresPol?.NrDomu).Trim(),
                }
            };

            foreach (var pozycja in xml.Fa.FaWiersze.FaWiersz)
            {
                var towar = new zenrilor.PreEncjeERP.PreTowar();
                // DodatkoweInfo becomes the product symbol only when it is non-blank.
                if (!string.IsNullOrWhiteSpace(pozycja.DodatkoweInfo))
                    towar.Symbol = pozycja.DodatkoweInfo;
                towar.Nazwa = pozycja.P_7;
                towar.Opis = pozycja.P_7;
                towar.JM = pozycja.P_8A?.Trim();
                towar.DodajCeneTowaru(pozycja.P_9A, zenrilor.PreEncjeERP.ERodzajCenyTowaru.Netto);
                towar.Vat = pozycja.P_12;

                var prePozycja = new zenrilor.PreEncjeERP.PrePozycja()
                {
                    Towar = towar,
                };

                // P_9A fills both net prices, so as with InvoiceHydro no discount is derived. P_11
                // gives the line net total.
                if (!string.IsNullOrWhiteSpace(pozycja.P_9A))
                    prePozycja.CenaNettoPrzedRabatem = PobierzDecimal(pozycja.P_9A);

                if (!string.IsNullOrWhiteSpace(pozycja.P_9A))
                    prePozycja.CenaNettoPoRabacie = PobierzDecimal(pozycja.P_9A);

                if (!string.IsNullOrWhiteSpace(pozycja.P_8B))
                    prePozycja.Ilosc = PobierzDecimal(pozycja.P_8B);

                if (!string.IsNullOrWhiteSpace(pozycja.P_12))
                    prePozycja.Vat = PobierzDecimal(pozycja.P_12);

                if (!string.IsNullOrWhiteSpace(pozycja.P_11))
                    prePozycja.WartoscCalejPozycjiNettoZRabatem = PobierzDecimal(pozycja.P_11);

                dok.Produkty.Add(prePozycja);
            }

            return dok;
        }

        #endregion

        #region Order2

        /// <summary>
        /// Builds an ErpLinkerDocuments holding exactly one EDocument for the order. Only
        /// OrderLines is tested, while OrderHeader and OrderParties are read directly. Dates are
        /// copied unchanged and no payment type is set.
        /// </summary>
        public static ErpLinkerDocuments Convert(DocumentOrder2.DocumentOrder xml)
        {
            if (xml == null || xml?.OrderLines == null)
                throw new Exception("Błędny plik XML");

            var documents = new ErpLinkerDocuments();
            documents.Documents = new List<EDocument>();
            var doc = new erpLinker_EDI_XML.EDocument()
            {
                NumberExternal = xml.OrderHeader.OrderNumber,
                CreationDate = xml.OrderHeader.OrderDate,
                DeliveryDate = xml.OrderHeader.ExpectedDeliveryDate,
            };

            // Buyer TaxID has dashes and spaces removed, so "123-456-78 90" becomes "1234567890".
            doc.Buyer = new AddressData()
            {
                City = xml.OrderParties.Buyer.CityName,
                CompanyName = xml.OrderParties.Buyer.Name,
                Country = xml.OrderParties.Buyer.Country,
                PostCode = xml.OrderParties.Buyer.PostalCode,
                Street = xml.OrderParties.Buyer.StreetAndNumber,
                TaxID = xml.OrderParties.Buyer.TaxID?.Replace("-", "")?.Replace(" ", ""),
            };

            // The seller gets only a name and a TaxID. The TaxID is filled from the ILN field
            // after the same dash and space stripping.
            doc.Seller = new AddressData()
            {
                CompanyName = xml.OrderParties.Seller.Name,
                TaxID = xml.OrderParties.Seller.ILN?.Replace("-", "")?.Replace(" ", ""),
            };

            doc.Items = new List<DocumentItem>();
            foreach (var pozycja in xml.OrderLines.Line)
            {
                // Quantity goes through Funkcje.PobierzDecimal and is unwrapped with .Value.
                // Replace is case-sensitive and works on substrings, so only the exact spellings
                // PCE and pce become "szt." and, for example, "Pce" passes through unchanged.
                var pr = new DocumentItem()
                {
                    Description = pozycja.LineItem.ItemDescription,
                    Name = pozycja.LineItem.ItemDescription,
                    Quantity = zenrilor.PreEncjeERP.Funkcje.PobierzDecimal(pozycja.LineItem.OrderedQuantity).Value,
                    SKU = pozycja.LineItem.SupplierItemCode,
                    EAN = pozycja.LineItem.EAN,
                    UnitOfMeasure = pozycja.LineItem.UnitOfMeasure?.Replace("PCE", "szt.")?.Replace("pce", "szt."),
                };
                doc.Items.Add(pr);
            }

            // The single order document is added only after all of its lines are built.
            documents.Documents.Add(doc);
            return documents;
        }

        #endregion

        #region OracleReport/Invoices

        /// <summary>
        /// Converts an Oracle report into one PreDokument per INVOICE entry, in file order. Header
        /// and line amounts, dates and rates are read from typed ...Field properties, so nothing is
        /// parsed from strings here.
        /// </summary>
        public static List<zenrilor.PreEncjeERP.PreDokument> Convert(INVOICES xml)
        {
            if (xml == null || xml?.INVOICE == null)
                throw new Exception("Błędny plik XML");

            var list = new List<zenrilor.PreEncjeERP.PreDokument>();
            for (int i = 0; i < xml.INVOICE.Count; i++)
            {
                var invoice = xml.INVOICE[i];
                var dok = new zenrilor.PreEncjeERP.PreDokument()
                {
                    NumerZewnetrzny = invoice.HEADER.TRX_NUMBER,
                    TerminPlatnosci = invoice.HEADER.TERM_DUE_DATEField,
                    DataUtworzenia = invoice.HEADER.TRX_DATEField,
                    WartoscPoRabacieBrutto = invoice.HEADER.TOTAL_INVOICE_AMOUNTField,
                };

                if (dok.DataUtworzenia < dok.TerminPlatnosci)
                    dok.RodzajPlatnosci = "Kredyt kupiecki";

                var waluta = invoice.HEADER.INVOICE_CURRENCY_CODE;
                // Waluta is set only for a non-blank code other than PLN. The comparison uses
                // ToUpper, so "pln" also leaves Waluta at its default.
                if (!string.IsNullOrWhiteSpace(waluta) && waluta.ToUpper() != "PLN")
                    dok.Waluta = waluta;

                // The BILL_TO block becomes the client. Every "PL" is removed from TAX_REFERENCE
                // to give the NIP and symbol, so "PL1234567890" becomes "1234567890".
                dok.Klient = new zenrilor.PreEncjeERP.PreKlient()
                {
                    Nazwa = invoice.HEADER?.ADDRESS.BILL_TO?.BILL_TO_CUSTOMER_NAME,
                    NIP = invoice.HEADER?.ADDRESS.BILL_TO?.TAX_REFERENCE?.Replace("PL", ""),
                    Symbol = invoice.HEADER?.ADDRESS.BILL_TO?.TAX_REFERENCE?.Replace("PL", ""),
                    AdresGlowny = new zenrilor.PreEncjeERP.PreAdres()
                    {
                        Nazwa = invoice.HEADER?.ADDRESS.BILL_TO?.BILL_TO_CUSTOMER_NAME,
                        Kod = invoice.HEADER?.ADDRESS.BILL_TO?.BILL_TO_POSTAL_CODE,
                        Miasto = invoice.HEADER?.ADDRESS.BILL_TO?.BILL_TO_CITY,
                        Ulica = invoice.HEADER?.ADDRESS.BILL_TO?.BILL_TO_ADDRESS1,
                        Panstwo = invoice.HEADER?.ADDRESS.BILL_TO?.BILL_TO_COUNTRY_NAME,
                    }
                };

                // A delivery address is built only when a SHIP_TO block exists. Otherwise
                // AdresDostawy keeps its default.
                if (invoice.HEADER?.ADDRESS?.SHIP_TO != null)
                {
                    dok.AdresDostawy = new zenrilor.PreEncjeERP.PreAdres()
                    {
                        Nazwa = invoice.HEADER?.ADDRESS.SHIP_TO?.SHIP_TO_CUSTOMER_NAME,
                        Kod = invoice.HEADER?.ADDRESS.SHIP_TO?.SHIP_TO_POSTAL_CODE,
                        Miasto = invoice.HEADER?.ADDRESS.SHIP_TO?.SHIP_TO_CITY,
                        Ulica = invoice.HEADER?.ADDRESS.SHIP_TO?.SHIP_TO_ADDRESS1,
                        Panstwo = invoice.HEADER?.ADDRESS.SHIP_TO?.SHIP_TO_COUNTRY_NAME,
                    };
                }

                // Each INVOICE_LINE becomes one PrePozycja. The symbol and long description come
                // from the related ORDER_LINE, and the name comes from the line's own DESCRIPTION.
                foreach (var pozycja in invoice.DETAILS.INVOICE_LINES.INVOICE_LINE)
                {
                    var towar = new zenrilor.PreEncjeERP.PreTowar();
                    towar.Symbol = pozycja.ORDER_LINE?.ORDERED_ITEM;
                    towar.Nazwa = pozycja.DESCRIPTION;
                    towar.Opis = pozycja.ORDER_LINE?.ITEM_LONG_DESCRIPTION;
                    towar.JM = pozycja.UNIT_OF_MEASURE?.Trim();
                    towar.DodajCeneTowaru(pozycja.UNIT_SELLING_PRICE, zenrilor.PreEncjeERP.ERodzajCenyTowaru.Netto);

                    var prePozycja = new zenrilor.PreEncjeERP.PrePozycja();

                    // VAT is taken only when the TAX_LINE has a non-blank rate. The string rate
                    // goes to the product and the typed TAX_RATEField to the line, and without a
                    // rate both stay at their defaults.
                    if (!string.IsNullOrWhiteSpace(pozycja.TAX_LINE?.TAX_RATE))
                    {
                        towar.Vat = pozycja.TAX_LINE?.TAX_RATE;
                        prePozycja.Vat = pozycja.TAX_LINE?.TAX_RATEField;
                    }
                    prePozycja.Towar = towar;
                    // UNIT_SELLING_PRICE fills both the before- and after-discount price, so no
                    // discount is carried. EXTENDED_AMOUNT gives the line net total.
                    prePozycja.CenaNettoPrzedRabatem = pozycja.UNIT_SELLING_PRICEField;
                    prePozycja.CenaNettoPoRabacie = pozycja.UNIT_SELLING_PRICEField;
                    prePozycja.Ilosc = pozycja.QUANTITY_INVOICEDField;
                    prePozycja.WartoscCalejPozycjiNettoZRabatem = pozycja.EXTENDED_AMOUNTField;

                    dok.Produkty.Add(prePozycja);
                }
                // Document totals come from the header rather than being summed from the lines.
                // The gross value is the same TOTAL_INVOICE_AMOUNTField read in the initializer.
                dok.WartoscPoRabacieNetto = invoice.HEADER.TOTAL_ITEM_AMOUNTField;
                dok.WartoscPoRabacieBrutto = invoice.HEADER.TOTAL_INVOICE_AMOUNTField;
                list.Add(dok);
            }
            return list;
        }

        #endregion

        #region SymfoniaEFaktura

        /// <summary>
        /// Converts every DokumentHandlowy into an EDocument, with Wystawca as the seller and
        /// Odbiorca as the buyer, and returns them in file order.
        /// </summary>
        public static ErpLinkerDocuments Convert(FormatXML xml)
        {
            if (xml == null || xml?.DokumentHandlowy == null)
                throw new Exception("Błędny plik XML");

            var documents = new ErpLinkerDocuments();
            documents.Documents = new List<EDocument>();
            for (int numerDokumentu = 0; numerDokumentu < xml.DokumentHandlowy.Count; numerDokumentu++)
            {
                var xmlDok = xml.DokumentHandlowy[numerDokumentu];
                var doc = new erpLinker_EDI_XML.EDocument();
                // Typ is matched after ToUpper. PAR maps to SalePaidInAdvance, FVS and DEX map to
                // SaleInvoice, and FVZ maps to PurchaseInvoice. Any other code leaves doc.Type at
                // its default, and Typ is read directly.
                if (xmlDok.Typ.ToUpper() == "PAR")
                    doc.Type = erpLinker_EDI_XML.EDocumentType.SalePaidInAdvance;
                else if (xmlDok.Typ.ToUpper() == "FVS")
                    doc.Type = erpLinker_EDI_XML.EDocumentType.SaleInvoice;
                else if (xmlDok.Typ.ToUpper() == "FVZ")
                    doc.Type = erpLinker_EDI_XML.EDocumentType.PurchaseInvoice;
                else if (xmlDok.Typ.ToUpper() == "DEX")
                    doc.Type = erpLinker_EDI_XML.EDocumentType.SaleInvoice;

                doc.NumberExternal = xmlDok.NumerDokumentu;
                doc.CreationDate = xmlDok.DataWystawienia;
                doc.DeliveryDate = xmlDok.DataSprzedazy;
                doc.PaymentDueDate = xmlDok.DataPlatnosci;
                // Currency is copied only when the Waluta block exists and its code is non-blank.
                if (!string.IsNullOrWhiteSpace(xmlDok.Waluta?.Kod))
                    doc.Currency = xmlDok.Waluta.Kod;

                // Trade credit here is decided from DeliveryDateField against PaymentDueDateField,
                // not from the creation date. Delivery on the 1st with payment due on the 15th
                // sets PaymentTypeName.
                if (doc.DeliveryDateField < doc.PaymentDueDateField)
                    doc.PaymentTypeName = "Kredyt kupiecki";

                // StreetNumber joins the house and flat numbers with a space and trims the result:
                // "12" and "3" give "12 3", and "12" with null gives "12". With a null Wystawca,
                // StreetNumber becomes an empty string while the other fields are null.
                doc.Seller = new AddressData()
                {
                    City = xmlDok.Wystawca?.Miejscowosc,
                    CompanyName = xmlDok.Wystawca?.Nazwa,
                    Country = xmlDok.Wystawca?.Kraj,
                    Email = xmlDok.Wystawca?.Email,
                    Phone = xmlDok.Wystawca?.Telefon1,
                    PostCode = xmlDok.Wystawca?.KodPocztowy,
                    Street = xmlDok.Wystawca?.Ulica,
                    StreetNumber = (xmlDok.Wystawca?.NumerDomu + " " + xmlDok.Wystawca?.NumerLokalu)?.Trim(),
                    TaxID = xmlDok.Wystawca?.NIP?.Replace("-", "")?.Replace(" ", ""),
                };

                doc.Buyer = new AddressData()
                {
                    City = xmlDok.Odbiorca?.Miejscowosc,
                    CompanyName = xmlDok.Odbiorca?.Nazwa,
                    Country = xmlDok.Odbiorca?.Kraj,
                    Email = xmlDok.Odbiorca?.Email,
                    Phone = xmlDok.Odbiorca?.Telefon1,
                    PostCode = xmlDok.Odbiorca?.KodPocztowy,
                    Street = xmlDok.Odbiorca?.Ulica,
                    StreetNumber = (xmlDok.Odbiorca?.NumerDomu + " " + xmlDok.Odbiorca?.NumerLokalu)?.Trim(),
                    TaxID = xmlDok.Odbiorca?.NIP?.Replace("-", "")?.Replace(" ", ""),
                };

                doc.Items = new List<DocumentItem>();
                // Each PozycjaDokumentu becomes one DocumentItem, with Wartosc, WartoscVAT, Ilosc
                // and Cena read through .Value. AmountWithTax is net plus VAT, so 100.00 and 23.00
                // give 123.00. Cena fills both unit prices, so no discount is carried.
                foreach (var item in xmlDok.PozycjaDokumentu)
                {
                    var pr = new erpLinker_EDI_XML.DocumentItem()
                    {
                        Amount = item.WartoscField.Value,
                        AmountWithTax = (item.WartoscField.Value + item.WartoscVATField.Value),
                        Description = item.Towar?.Nazwa?.Opis,
                        EAN = item.Towar?.KodPaskowy,
                        Name = item.Towar?.Nazwa?.Opis,
                        Quantity = item.IloscField.Value,
                        SKU = item.Towar?.Kod,
                        TaxCode = item.Towar?.StawkaVAT,
                        PKWiU = item.Towar?.PKWiU,
                        CodeCN = item.Towar?.CN,
                        UnitOfMeasure = item.Towar?.JednostkaMiary?.Ewidencyjna,
                        UnitPrice = item.CenaField.Value,
                        UnitPriceAfterDiscount = item.CenaField.Value
                    };

                    doc.Items.Add(pr);
                }

                documents.Documents.Add(doc);
            }

            return documents;
        }

        #endregion

        #region KamsoftOSoZEDI2012

        /// <summary>
        /// Unwraps the Stylesheet root and converts its Dokumenty. xml.Dokumenty is read directly,
        /// before the null test in the next overload.
        /// </summary>
        public static ErpLinkerDocuments Convert(Stylesheet xml)
        {
            return Convert(xml.Dokumenty);
        }

        /// <summary>
        /// Converts each Faktura in a Kamsoft file. Counterparties and products are listed once in
        /// Kontrahenci and Towary and referenced from invoices by ID, so each invoice resolves them
        /// by lookup.
        /// </summary>
        public static ErpLinkerDocuments Convert(Dokumenty xml)
        {
            if (xml == null || xml?.Faktury == null)
                throw new Exception("Błędny plik XML");

            var documents = new ErpLinkerDocuments();
            documents.Documents = new List<EDocument>();
            for (int numerDokumentu = 0; numerDokumentu < xml.Faktury.Faktura.Count; numerDokumentu++)
            {
                var xmlDok = xml.Faktury.Faktura[numerDokumentu];

                var doc = new erpLinker_EDI_XML.EDocument();
                doc.NumberExternal = xmlDok.Naglowek.Nrfaktury;
                doc.CreationDate = xmlDok.Naglowek.Datawystawienia;
                doc.DeliveryDate = xmlDok.Naglowek.Datasprzedazy;
                doc.PaymentDueDate = xmlDok.Naglowek.Terminplatnosci;
                // The net and gross totals are written into doc.Summary only when the header
                // carries them.
                if (xmlDok.Naglowek.WartoscnettoField != null)
                    doc.Summary.Subtotal = xmlDok.Naglowek.WartoscnettoField.Value;
                if (xmlDok.Naglowek.WartoscbruttoField != null)
                    doc.Summary.TotalWithTax = xmlDok.Naglowek.WartoscbruttoField.Value;

                if (doc.DeliveryDateField < doc.PaymentDueDateField)
                    doc.PaymentTypeName = "Kredyt kupiecki";

                // The seller is the first Kontrahent whose IdkntField equals the header's seller
                // ID, read with .Value. With no match, Seller stays unset instead of failing.
                var sprzedawca = xml.Kontrahenci.Kontrahent.Where(x => x.IdkntField == xmlDok.Naglowek.IdkntsprzedawcyField.Value).FirstOrDefault();
                if (sprzedawca != null)
                    doc.Seller = new AddressData()
                    {
                        City = sprzedawca.Miejscowosc,
                        CompanyName = sprzedawca.Nazwa,
                        Country = sprzedawca.Kraj,
                        Email = sprzedawca.Email,
                        Phone = sprzedawca.Telefon,
                        PostCode = sprzedawca.Kodpocztowy,
                        Street = sprzedawca.Ulica,
                        StreetNumber = (sprzedawca.Nrdomu + " " + sprzedawca.Nrlokalu)?.Trim(),
                        TaxID = sprzedawca.Nip?.Replace("-", "")?.Replace(" ", ""),
                    };

                // The buyer is resolved the same way from the buyer ID, and an unmatched ID also
                // leaves Buyer unset.
                var nabywca = xml.Kontrahenci.Kontrahent.Where(x => x.IdkntField == xmlDok.Naglowek.IdkntnabywcyField.Value).FirstOrDefault();
                if (nabywca != null)
                    doc.Buyer = new AddressData()
                    {
                        City = nabywca.Miejscowosc,
                        CompanyName = nabywca.Nazwa,
                        Country = nabywca.Kraj,
                        Email = nabywca.Email,
                        Phone = nabywca.Telefon,
                        PostCode = nabywca.Kodpocztowy,
                        Street = nabywca.Ulica,
                        StreetNumber = (nabywca.Nrdomu + " " + nabywca.Nrlokalu)?.Trim(),
                        TaxID = nabywca.Nip?.Replace("-", "")?.Replace(" ", ""),
                    };

                doc.Items = new List<DocumentItem>();
                foreach (var item in xmlDok.Pozycje.Pozycja)
                {
                    // A line whose product ID is not in Towary aborts the whole conversion with an
                    // Exception naming that ID. Counterparty lookups, by contrast, only leave the
                    // field unset.
                    var towar = xml.Towary.Towar.Where(x => x.IdtowaruField == item.IdtowaruField.Value).FirstOrDefault();
                    if (towar == null)
                        throw new Exception("Nie znaleziono w pliku informacji o towarze z ID=" + item.Idtowaru);

                    // Amounts, quantity, rate and prices come from the line, and descriptive data
                    // comes from the matched Towar. Kodkreskowy starts as both EAN and SKU, and
                    // the next steps may replace the SKU, unit price and unit.
                    var pr = new erpLinker_EDI_XML.DocumentItem()
                    {
                        Amount = item.WartoscnettoField.Value,
                        AmountWithTax = item.WartoscbruttoField.Value,
                        Description = towar.Nazwa,
                        EAN = item.Kodkreskowy,
                        Name = towar.Nazwa,
                        Quantity = item.IloscField.Value,
                        SKU = item.Kodkreskowy,
                        TaxRate = item.StawkavatField.Value,
                        PKWiU = towar.Pkwiu,
                        CodeCN = towar.Kodcn,
                        UnitPrice = item.CenanettoField.Value,
                        UnitPriceAfterDiscount = item.CenanettoField.Value,
                        SerialNumber = item.Seria,
                        Producer = towar.Podmiotodpowiedzialnynazwa,
                    };
                    // Without a barcode, the product's Idtowaru becomes the SKU.
                    if (string.IsNullOrWhiteSpace(item.Kodkreskowy))
                        pr.SKU = towar.Idtowaru;

                    // A present CenanettobuField replaces UnitPrice while UnitPriceAfterDiscount
                    // keeps Cenanetto. Cenanettobu 12.00 with Cenanetto 10.80 gives UnitPrice
                    // 12.00 and UnitPriceAfterDiscount 10.80.
                    if (item.CenanettobuField != null)
                        pr.UnitPrice = item.CenanettobuField.Value;

                    // The line's Jednostkamiary is preferred, then the product's Opakowanie. If
                    // both are blank, UnitOfMeasure keeps its default.
                    if (!string.IsNullOrWhiteSpace(item.Jednostkamiary))
                    {
                        pr.UnitOfMeasure = item.Jednostkamiary;
                    }
                    else if (!string.IsNullOrWhiteSpace(towar.Opakowanie))
                    {
                        pr.UnitOfMeasure = towar.Opakowanie;
                    }

                    doc.Items.Add(pr);
                }

                documents.Documents.Add(doc);
            }

            return documents;
        }

        #endregion
    }
}
