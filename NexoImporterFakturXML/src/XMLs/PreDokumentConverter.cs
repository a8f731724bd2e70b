/*
 * Converts invoice data from several supplier XML models into the ERP import model: PreDokument in
 * most cases, and an ErpLinkerDocuments wrapper for the Gartetix DocumentInvoice. Each Convert
 * overload stands alone and shares no state with the others. Each one checks that the root object
 * exists, copies the header fields, and switches the payment type to "Kredyt kupiecki" when the
 * due date falls after the relevant document date. It then maps the supplier or recipient to the
 * client and builds one PreTowar and PrePozycja pair per invoice line. Text values are parsed with
 * the Funkcje helpers and with this class's PobierzDecimal and WyliczStawkeVat.
 */
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using NexoImporterFakturXML.XMLs.Latex;
using NexoImporterFakturXML.XMLs.Gartetix;
using System;
using System.Collections.Generic;
using System.Linq;
using static NexoImporterFakturXML.XMLs.Gartetix.DocumentInvoice;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        /// <summary>
        /// Maps the XmlOne model, whose invoice fields are already typed. It sets the payment type
        /// from the file, and the credit rule below may overwrite it. This overload never sets a
        /// client, so the returned document has no supplier data.
        /// </summary>
        public static PreDokument Convert(XmlOne xml)
        {
            // A null root or a missing Invoice element throws a plain Exception with a Polish
            // message. Callers only see that the file is wrong, not which part was missing.
            if (xml == null || xml?.Invoice == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var result = new PreDokument();

            result.NumerZewnetrzny = xml.Invoice.InvoiceNumber;
            result.RodzajPlatnosci = xml.Invoice.PaymentType;
            result.TerminPlatnosci = xml.Invoice.DueDate;
            result.DataUtworzenia = xml.Invoice.CreatedDate;
            // There is no separate delivery date in this model, so the creation date is reused for
            // delivery.
            result.DataDostawy = xml.Invoice.CreatedDate;
            result.WartoscPoRabacieBrutto = xml.Invoice.Total;
            result.Waluta = xml.Invoice.Currency?.Trim();

            // This check runs after RodzajPlatnosci was copied from the file, so a future due date
            // replaces the file's payment type. For example, a document created on day 1 and due
            // on day 14 gets "Kredyt kupiecki".
            if (result.DataUtworzenia < result.TerminPlatnosci)
            {
                result.RodzajPlatnosci = "Kredyt kupiecki";
            }
            // Items must be non-null. An empty list produces a document with no positions.
            foreach (var item in xml.Invoice.Items)
            {
                var towar = new PreTowar();
                towar.Symbol = item.Code;
                towar.Nazwa = item.Name;
                towar.JM = item.QuantityUnit;
                // The discounted price is the only price kept. It is stored on the item as text
                // and, below, as both the before-discount and after-discount position price, so no
                // discount shows up.
                towar.DodajCeneTowaru(item.PriceAfterDiscount.ToString(), ERodzajCenyTowaru.Netto);
                towar.Vat = item.Vat.ToString();
                // Lines whose lower-cased name contains "transportu" become services rather than
                // goods. The name must be non-null here, or ToLower throws.
                if (towar.Nazwa.ToLower().Contains("transportu"))
                {
                    towar.Rodzaj = PreTowar.ERodzajTowaru.Usługa;
                }

                var pozycja = new PrePozycja();
                pozycja.Towar = towar;
                pozycja.CenaNettoPrzedRabatem = item.PriceAfterDiscount;
                pozycja.CenaNettoPoRabacie = item.PriceAfterDiscount;
                pozycja.Vat = item.Vat;
                pozycja.Ilosc = item.Amount;
                pozycja.JM = item.QuantityUnit;
                result.Produkty.Add(pozycja);
            }
            return result;
        }

        /// <summary>
        /// Maps the InterCars model, whose header and line values arrive as strings. They are
        /// parsed with Funkcje, which returns nullable values. The supplier's name and NIP become
        /// the client.
        /// </summary>
        public static PreDokument Convert(InterCars xml)
        {
            if (xml == null || xml?.Nag == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var result = new PreDokument();

            result.NumerZewnetrzny = xml.Nag.Numer;
            result.TerminPlatnosci = Funkcje.PobierzDate(xml.Nag.Dat_pl);
            // The creation date and the gross total use .Value, so an empty or unparsable Dat_w or
            // War_b throws. The due date and the delivery date may stay null.
            result.DataUtworzenia = Funkcje.PobierzDate(xml.Nag.Dat_w).Value;
            result.DataDostawy = Funkcje.PobierzDate(xml.Nag.Dat_w);
            result.WartoscPoRabacieBrutto = Funkcje.PobierzDecimal(xml.Nag.War_b).Value;
            result.Waluta = xml.Nag.Wal_kod;

            // The due date is nullable, so this lifted comparison is false when Dat_pl did not
            // parse, and the payment type is left unset.
            if (result.DataUtworzenia < result.TerminPlatnosci)
            {
                result.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The NIP doubles as the client symbol, so the same supplier is matched by tax number
            // across imports.
            result.Klient = new PreKlient
            {
                Nazwa = xml.Nag.Sprzedawca_naz,
                NIP = xml.Nag.Sprzedawca_nip,
                Symbol = xml.Nag.Sprzedawca_nip
            };

            foreach (var item in xml.Poz)
            {
                var towar = new PreTowar();
                towar.Symbol = item.Indeks;
                towar.SymbolDostawcy = item.Tow_kod;
                towar.Nazwa = item.Nazwa;
                towar.Opis = item.Opis;
                // Every line is given the unit "szt." because this model carries no unit of
                // measure.
                towar.JM = "szt.";
                // Cendet and Cenadet are each added as a net price when present, so an item can
                // receive two net prices. Cenadet is added second.
                if (!string.IsNullOrWhiteSpace(item.Cendet))
                {
                    towar.DodajCeneTowaru(item.Cendet, ERodzajCenyTowaru.Netto);
                }

                if (!string.IsNullOrWhiteSpace(item.Cenadet))
                {
                    towar.DodajCeneTowaru(item.Cenadet, ERodzajCenyTowaru.Netto);
                }
                towar.Vat = item.Vat.ToString();
                // Same transport rule as in the XmlOne overload. A null name throws here.
                if (towar.Nazwa.ToLower().Contains("transportu"))
                {
                    towar.Rodzaj = PreTowar.ERodzajTowaru.Usługa;
                }

                towar.KodCN = item.Cn;
                towar.KodGTU = item.Gtu;
                // Any exception while reading barcodes is swallowed, so a bad barcode field never
                // stops the import of the line.
                try
                {

                    if (!string.IsNullOrWhiteSpace(item.Kod_kre))
                    {
                        // The barcode field can hold a comma-separated list, and only the first
                        // non-blank entry is kept, trimmed. For example, " ,A , B" gives "A".
                        var kodyKreskowe = item.Kod_kre.Split(',');
                        foreach (var kodKreskowy in kodyKreskowe)
                        {
                            if (!string.IsNullOrWhiteSpace(kodKreskowy))
                            {
                                towar.KodKreskowy = kodKreskowy.Trim();
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                var pozycja = new PrePozycja();
                pozycja.Towar = towar;
                // When both detail prices are present, Cenadet is assigned last and wins as the
                // before-discount price. When neither is present, the position keeps its default.
                if (!string.IsNullOrWhiteSpace(item.Cendet))
                {
                    pozycja.CenaNettoPrzedRabatem = Funkcje.PobierzDecimal(item.Cendet).Value;
                }

                if (!string.IsNullOrWhiteSpace(item.Cenadet))
                {
                    pozycja.CenaNettoPrzedRabatem = Funkcje.PobierzDecimal(item.Cenadet).Value;
                }

                // These values use .Value, so an empty or unparsable price, VAT or quantity throws
                // and aborts the whole conversion.
                pozycja.CenaNettoPoRabacie = Funkcje.PobierzDecimal(item.Cena).Value;
                pozycja.Vat = Funkcje.PobierzDecimal(item.Vat).Value;
                pozycja.Ilosc = Funkcje.PobierzDecimal(item.Ilosc).Value;

                result.Produkty.Add(pozycja);
            }
            return result;
        }

        /// <summary>
        /// Maps the GreenMail24 model, which has typed values. Id is used only as the validity
        /// marker, and the seller, with its address, becomes the client.
        /// </summary>
        public static PreDokument Convert(GreenMail24 xml)
        {
            if (xml == null || xml?.Id == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var result = new PreDokument();

            result.NumerZewnetrzny = xml.NumerDokumentu;
            result.TerminPlatnosci = xml.DataPłatności;
            result.DataUtworzenia = xml.DataWystawienia;
            result.DataDostawy = xml.DataSprzedaży;
            // Only the gross total is taken. No currency or payment type is read from this model,
            // so the payment type is set only by the credit rule.
            result.WartoscPoRabacieBrutto = xml.KwotaRazem.Brutto;
            if (result.DataUtworzenia < result.TerminPlatnosci)
            {
                result.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The seller's NIP is used both as NIP and as the symbol, and the seller name is
            // repeated as the address name.
            result.Klient = new PreKlient
            {
                Nazwa = xml.Sprzedawca.Nazwa,
                NIP = xml.Sprzedawca.Nip,
                Symbol = xml.Sprzedawca.Nip,
                AdresGlowny = new PreAdres
                {
                    Nazwa = xml.Sprzedawca.Nazwa,
                    Kod = xml.Sprzedawca.KodPocztowy,
                    Miasto = xml.Sprzedawca.Miejscowość,
                    Ulica = xml.Sprzedawca.Adres
                }
            };

            // Pozycje and its PozycjeDokumentu list must both be non-null.
            foreach (var item in xml.Pozycje.PozycjeDokumentu)
            {
                var towar = new PreTowar();
                towar.Symbol = item.Materiał;
                towar.Nazwa = item.NazwaMateriału;
                towar.Opis = item.NazwaMateriału;
                // JednostkaSprzedaży is trimmed without a null check, so every line must carry a
                // unit.
                towar.JM = item.JednostkaSprzedaży.Trim();
                towar.DodajCeneTowaru(item.CenaNetto.ToString(), ERodzajCenyTowaru.Netto);
                // The VAT rate is derived from each line's net and gross values. For example, net
                // 100 and gross 123 give 0.23. The same value goes to both the item and the position
                // so they stay consistent.
                decimal vat = WyliczStawkeVat(item.WartośćNetto.ToString(), item.WartośćBrutto);
                towar.Vat = vat.ToString();
                towar.KodKreskowy = item.EAN;

                var pozycja = new PrePozycja();
                pozycja.Towar = towar;
                // CenaNetto fills both the before-discount and after-discount prices. No VAT is
                // read from the file; the rate is computed, as explained above.
                pozycja.CenaNettoPrzedRabatem = item.CenaNetto;
                pozycja.CenaNettoPoRabacie = item.CenaNetto;
                pozycja.Ilosc = item.Ilość;
                pozycja.Vat = vat;
                result.Produkty.Add(pozycja);
            }
            return result;
        }
        /// <summary>
        /// Maps the ComarchXL model, which has string-typed values and optional summary and seller
        /// parts. Those parts are read through null-conditional access, while InvoiceParties,
        /// InvoiceLines and each LineItem are dereferenced directly.
        /// </summary>
        public static PreDokument Convert(ComarchXL xml)
        {
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var result = new PreDokument();

            result.NumerZewnetrzny = xml.InvoiceHeader.InvoiceNumber;
            result.TerminPlatnosci = Funkcje.PobierzDate(xml.InvoiceHeader.InvoicePaymentDueDate);
            // The invoice date and the sales date both use .Value and must parse. The due date may
            // stay null, which leaves the credit rule false.
            result.DataUtworzenia = Funkcje.PobierzDate(xml.InvoiceHeader.InvoiceDate).Value;
            result.DataDostawy = Funkcje.PobierzDate(xml.InvoiceHeader.SalesDate).Value;
            // The gross total is parsed only when present, so a missing summary leaves the
            // document's default total.
            if(!string.IsNullOrWhiteSpace(xml.InvoiceSummary?.TotalGrossAmount))
            {
                result.WartoscPoRabacieBrutto = PobierzDecimal(xml.InvoiceSummary.TotalGrossAmount);
            }


            if (result.DataUtworzenia < result.TerminPlatnosci)
            {
                result.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // If Seller is null, the client and its address are still created, but every field is
            // null.
            result.Klient = new PreKlient
            {
                Nazwa = xml.InvoiceParties.Seller?.Name,
                NIP = xml.InvoiceParties.Seller?.TaxID,
                Symbol = xml.InvoiceParties.Seller?.TaxID,
                AdresGlowny = new PreAdres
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
                var towar = new PreTowar();
                // The symbol defaults to Index, and a non-blank SupplierItemCode then overrides
                // it. For example, Index "X1" with SupplierItemCode "S9" gives the symbol "S9",
                // while a blank SupplierItemCode keeps "X1".
                if(!string.IsNullOrWhiteSpace(item.LineItem?.Index))
                {
                    towar.Symbol = item.LineItem.Index;
                }
                if (!string.IsNullOrWhiteSpace(item.LineItem?.SupplierItemCode))
                {
                    towar.Symbol = item.LineItem?.SupplierItemCode;
                }

                towar.SymbolDostawcy = item.LineItem?.SupplierItemCode;
                towar.Nazwa = item.LineItem.ItemDescription;
                towar.Opis = item.LineItem.ItemDescription;
                towar.JM = item.LineItem?.UnitOfMeasure?.Trim();
                // The price is passed to the item as raw text. The position fields below are
                // parsed only when the text is non-blank, so a blank value leaves that field at
                // its default instead of failing.
                towar.DodajCeneTowaru(item.LineItem.InvoiceUnitNetPrice.ToString(), ERodzajCenyTowaru.Netto);
                towar.Vat = item.LineItem?.TaxRate.ToString();
                towar.KodKreskowy = item.LineItem?.EAN;

                var pozycja = new PrePozycja();
                pozycja.Towar = towar;
                // The unit net price fills both the before-discount and after-discount prices, so
                // the position shows no discount.
                if (!string.IsNullOrWhiteSpace(item.LineItem.InvoiceUnitNetPrice))
                {
                    pozycja.CenaNettoPrzedRabatem = PobierzDecimal(item.LineItem.InvoiceUnitNetPrice);
                }

                if (!string.IsNullOrWhiteSpace(item.LineItem.InvoiceUnitNetPrice))
                {
                    pozycja.CenaNettoPoRabacie = PobierzDecimal(item.LineItem.InvoiceUnitNetPrice);
                }   
                
                if (!string.IsNullOrWhiteSpace(item.LineItem.InvoiceQuantity))
                {
                    pozycja.Ilosc = PobierzDecimal(item.LineItem.InvoiceQuantity);
                }
                   
                if (!string.IsNullOrWhiteSpace(item.LineItem.TaxRate))
                {
                    pozycja.Vat = PobierzDecimal(item.LineItem.TaxRate);
                }
                result.Produkty.Add(pozycja);
            }
            return result;
        }

        /// <summary>
        /// Maps the Latex invoice. A document is valid only if it has an invoice identifier, and
        /// the client is taken from the recipient address, not a seller.
        /// </summary>
        public static PreDokument Convert(Latex.Invoice xml)
        {
            if (xml == null || xml.EntityIdentification?.InvoiceIdentifier == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var result = new PreDokument();

            result.NumerZewnetrzny = xml.EntityIdentification?.InvoiceIdentifier;
            // The due date is read out of the payment-method text. The text is lower-cased, and
            // "przelew" and all spaces are removed; whatever remains is parsed as a date. For
            // example, "Przelew <date>" leaves just the date text, while a payment method with no
            // date gives null.
            result.TerminPlatnosci = Funkcje.PobierzDate(xml.PaytmentDetails.PaymentMethod?.ToLower()?.Replace("przelew", "")?.Replace(" ", ""));
            // The creation date must parse, or .Value throws. The delivery date is then copied
            // from it.
            result.DataUtworzenia = Funkcje.PobierzDate(xml.EntityIdentification.Dates.CreateDate).Value;
            result.DataDostawy = result.DataUtworzenia;
            if (!string.IsNullOrWhiteSpace(xml.InvoiceSummary?.TotalPrice))
            {
                result.WartoscPoRabacieBrutto = PobierzDecimal(xml.InvoiceSummary.TotalPrice);
            }


            // The credit rule runs before the totals are finalised, and it depends only on the two
            // dates.
            if (result.DataUtworzenia < result.TerminPlatnosci)
            {
                result.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // No NIP or symbol is set for this client, only the name and address taken from the
            // recipient.
            result.Klient = new PreKlient
            {
                Nazwa = xml.Recipient.RecipientAddress.Name,
                AdresGlowny = new PreAdres
                {
                    Nazwa = xml.Recipient.RecipientAddress.Name,
                    Kod = xml.Recipient.RecipientAddress.ZipCode,
                    Miasto = xml.Recipient.RecipientAddress.City,
                    Ulica = xml.Recipient.RecipientAddress.Address,
                }
            };

            foreach (var item in xml.InvoiceItems.InvoiceItem)
            {
                var towar = new PreTowar();
                // The symbol is set only for a non-blank identifier. Otherwise it keeps the
                // PreTowar default.
                if (!string.IsNullOrWhiteSpace(item.InvoicePosition.ItemIdentifier))
                {
                    towar.Symbol = item.InvoicePosition.ItemIdentifier;
                }
                towar.Nazwa = item.InvoicePosition.ItemName;
                towar.JM = item.InvoicePosition.ItemMeasure?.Trim();
                towar.DodajCeneTowaru(item.InvoicePosition.ItemPriceExTax.ToString(), ERodzajCenyTowaru.Netto);
                // The tax value goes onto the item as text exactly as given, and it is parsed
                // separately into the position's decimal VAT.
                towar.Vat = item.InvoicePosition.ItemTax;
                var pozycja = new PrePozycja();
                pozycja.Towar = towar;
                pozycja.CenaNettoPrzedRabatem = PobierzDecimal(item.InvoicePosition.ItemPriceExTax);
                pozycja.CenaNettoPoRabacie = PobierzDecimal(item.InvoicePosition.ItemPriceExTax);
                pozycja.Ilosc = PobierzDecimal(item.InvoicePosition.ItemQuantity);
                pozycja.Vat = PobierzDecimal(item.InvoicePosition.ItemTax);
                result.Produkty.Add(pozycja);
            }
            // Both totals are written again after the item loop. The gross total set earlier is
            // overwritten here, and PobierzDecimal runs even when TotalPrice is empty, which the
            // earlier guard skipped. A missing summary element leaves both totals at 0.
            result.WartoscPoRabacieNetto = PobierzDecimal(xml.InvoiceSummary?.TotalPriceExTax);
            result.WartoscPoRabacieBrutto = PobierzDecimal(xml.InvoiceSummary?.TotalPrice);
            return result;
        }

        /// <summary>
        /// Builds an ErpLinkerDocuments holding exactly one EDocument, not a PreDokument. Header
        /// dates are copied as given, and the seller and buyer become address records with their
        /// tax IDs normalised.
        /// </summary>
        public static ErpLinkerDocuments Convert(NexoImporterFakturXML.XMLs.Gartetix.DocumentInvoice xml)
        {
            if (xml == null || xml?.InvoiceHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            // The Documents list is created here, and the single converted document is added after
            // its items are filled.
            var documents = new ErpLinkerDocuments();
            documents.Documents = new List<EDocument>();

            var result = new EDocument();

            result.NumberExternal = xml.InvoiceHeader.InvoiceNumber;
            result.CreationDate = xml.InvoiceHeader.InvoiceDate;
            result.DeliveryDate = xml.InvoiceHeader.SalesDate;
            result.PaymentDueDate = xml.InvoiceHeader.InvoicePaymentDueDate;
            // Each summary amount is parsed only when present, so a missing summary leaves
            // Summary's values unchanged.
            if (!string.IsNullOrWhiteSpace(xml.InvoiceSummary?.TotalGrossAmount))
            {
                result.Summary.TotalWithTax = PobierzDecimal(xml.InvoiceSummary.TotalGrossAmount);
            }
            if (!string.IsNullOrWhiteSpace(xml.InvoiceSummary?.TotalNetAmount))
            {
                result.Summary.Subtotal = PobierzDecimal(xml.InvoiceSummary.TotalNetAmount);
            }

            // Unlike the other overloads, credit is decided by comparing the delivery date, not
            // the creation date, with the payment due date. The comparison uses the *Field
            // members.
            if (result.DeliveryDateField < result.PaymentDueDateField)
            {
                result.PaymentTypeName = "Kredyt kupiecki";
            }

            result.Seller = new AddressData
            {
                CompanyName = xml.InvoiceParties.Seller?.Name,
                TaxID = xml.InvoiceParties.Seller?.TaxID?.Replace("-", "")?.Replace(" ", ""),

            };

            result.Buyer = new AddressData
            {
                CompanyName = xml.InvoiceParties.Buyer?.Name,
                TaxID = xml.InvoiceParties.Buyer?.TaxID?.Replace("-", "")?.Replace(" ", ""),

            };

            result.Items = new List<DocumentItem>();
            // Each line becomes one DocumentItem. LineItem is dereferenced without a null check
            // for the name, quantity and price fields.
            foreach (var item in xml.InvoiceLines.Line)
            {
                // NetAmount becomes the line Amount. The unit net price fills both UnitPrice and
                // UnitPriceAfterDiscount, and any "PCE" in the trimmed unit is replaced with
                // "szt", so " PCE " becomes "szt".
                var pozycja = new DocumentItem
                {
                    SKU = item.LineItem?.SupplierItemCode,
                    Name = item.LineItem.ItemDescription,
                    Quantity = PobierzDecimal(item.LineItem.InvoiceQuantity),
                    Amount = PobierzDecimal(item.LineItem.NetAmount),
                    TaxCode = item.LineItem?.TaxRate,
                    UnitOfMeasure = item.LineItem?.UnitOfMeasure?.Trim().Replace("PCE", "szt"),
                    UnitPrice = PobierzDecimal(item.LineItem.InvoiceUnitNetPrice),
                    UnitPriceAfterDiscount = PobierzDecimal(item.LineItem.InvoiceUnitNetPrice),
                    PKWiU = item.LineItem?.TaxReference?.ReferenceNumber,
                };
                result.Items.Add(pozycja);
            }
            documents.Documents.Add(result);
            return documents;
        }
        /// <summary>
        /// Converts a string-only mirror of PreDokument into the typed model, field by field. Dates
        /// and numbers are parsed with Funkcje, and enum names are parsed with Enum.TryParse. Only
        /// Produkty is required; the client and its address are optional.
        /// </summary>
        public static PreDokument Convert(PreDokumentStr.PreDokument xml)
        {
            if (xml == null || xml?.Produkty == null)
            {
                throw new Exception("Błędny plik XML");
            }

            // Most amounts use PobierzDecimal_NotNull, while the transport prices and the dates
            // other than the creation date use the nullable helpers. The creation date must parse,
            // because .Value throws on null.
            var result = new PreDokument()
            {
                DataDostawy = Funkcje.PobierzDate(xml.DataDostawy),
                DataOtrzymania = Funkcje.PobierzDate(xml.DataOtrzymania),
                DataUtworzenia = Funkcje.PobierzDate(xml.DataUtworzenia).Value,
                InformacjeDodatkowe = xml.InformacjeDodatkowe,
                Kategoria = xml.Kategoria,
                LiczonyOdNetto = xml.LiczonyOdNetto ?? true, //domyślnie true
                Magazyn = xml.Magazyn,
                MagazynDo = xml.MagazynDo,
                MetodaKasowa = xml.MetodaKasowa,
                Numer = Funkcje.PobierzInt(xml.Numer),
                NumerPelny = xml.NumerPelny,
                NumerZewnetrzny = xml.NumerZewnetrzny,
                NumerZewnetrzny2 = xml.NumerZewnetrzny2,
                PanstwoKonsumenta = xml.PanstwoKonsumenta,
                PanstwoRozpoczeciaWysylki = xml.PanstwoRozpoczeciaWysylki,
                Podtytul = xml.Podtytul,
                PodzielonaPlatnosc = xml.PodzielonaPlatnosc,
                RodzajPlatnosci = xml.RodzajPlatnosci,
                StatusDokumentuWERP = xml.StatusDokumentuWERP,
                TerminPlatnosci = Funkcje.PobierzDate(xml.TerminPlatnosci),
                TerminRealizacji = Funkcje.PobierzDate(xml.TerminRealizacji),
                UslugaTransportu = xml.UslugaTransportu,
                UslugaTransportuStawkaVat = xml.UslugaTransportuStawkaVat,
                UslugaTransportuUwagi = xml.UslugaTransportuUwagi,
                UslugaTransportuCenaNetto = Funkcje.PobierzDecimal(xml.UslugaTransportuCenaNetto),
                UslugaTransportuCenaBrutto = Funkcje.PobierzDecimal(xml.UslugaTransportuCenaBrutto),
                Uwagi = xml.Uwagi,
                Waluta = xml.Waluta,
                WartoscBrutto = Funkcje.PobierzDecimal_NotNull(xml.WartoscBrutto),
                WartoscNetto = Funkcje.PobierzDecimal_NotNull(xml.WartoscNetto),
                WartoscPoRabacieBrutto = Funkcje.PobierzDecimal_NotNull(xml.WartoscPoRabacieBrutto),
                WartoscPoRabacieNetto = Funkcje.PobierzDecimal_NotNull(xml.WartoscPoRabacieNetto),
                WartoscWplacona = Funkcje.PobierzDecimal_NotNull(xml.WartoscWplacona)
            };

            ETypDokumentu_HandloMag typ = ETypDokumentu_HandloMag.WZ_;
            // The document type is assigned only when the text names a member of the enum. A
            // failed parse leaves the PreDokument default, whatever the local's starting value
            // was.
            if (Enum.TryParse(xml.TypDokumentu, out typ))
            {
                result.TypDokumentu = typ;
            }

            ERodzajTransakcjiVAT trans = ERodzajTransakcjiVAT.Krajowa;
            // The VAT transaction kind follows the same rule: an unknown or missing name leaves
            // the default.
            if (Enum.TryParse(xml.RodzajTransakcjiVAT, out trans))
            {
                result.RodzajTransakcjiVAT = trans;
            }

            //klient
            if (xml.Klient != null)
            {
                // The client is built only when Klient is present, and its main address only when
                // AdresGlowny is present. Otherwise these stay at the PreDokument defaults.
                result.Klient = new PreKlient()
                {
                    Nazwa = xml.Klient.Nazwa,
                    NIP = xml.Klient.NIP,
                    Symbol = xml.Klient.Symbol,
                    Email = xml.Klient.Email,
                    NazwaPelna = xml.Klient.NazwaPelna,
                    NIPUE = xml.Klient.NIPUE,
                    NrRachunku = xml.Klient.NrRachunku,
                    OsobaImie = xml.Klient.OsobaImie,
                    OsobaNazwisko = xml.Klient.OsobaNazwisko,
                    Telefon = xml.Klient.Telefon,
                    REGON = xml.Klient.REGON
                };
                if (xml.Klient.AdresGlowny != null)
                {
                    result.Klient.AdresGlowny = new PreAdres()
                    {
                        Kod = xml.Klient.AdresGlowny.Kod,
                        Miasto = xml.Klient.AdresGlowny.Miasto,
                        Nazwa = xml.Klient.AdresGlowny.Nazwa,
                        Panstwo = xml.Klient.AdresGlowny.Panstwo,
                        Ulica = xml.Klient.AdresGlowny.Ulica,
                        Powiat = xml.Klient.AdresGlowny.Powiat,
                        Telefon = xml.Klient.AdresGlowny.Telefon,
                        Wojewodztwo = xml.Klient.AdresGlowny.Wojewodztwo,
                    };
                }
            }

            //towary
            foreach (var item in xml.Produkty.PrePozycja)
            {
                // Every item needs a non-null Towar. Its measurements and prices go through
                // PobierzDecimal_NotNull, and VAT is copied as text.
                var towar = new PreTowar()
                {
                    AdresWWW = item.Towar.AdresWWW,
                    CenaBrutto = Funkcje.PobierzDecimal_NotNull(item.Towar.CenaBrutto),
                    CenaNetto = Funkcje.PobierzDecimal_NotNull(item.Towar.CenaNetto),
                    CenaKartotekowaNetto = Funkcje.PobierzDecimal_NotNull(item.Towar.CenaKartotekowaNetto),
                    Dlugosc = Funkcje.PobierzDecimal_NotNull(item.Towar.Dlugosc),
                    JM = item.Towar.JM,
                    KodCN = item.Towar.KodCN,
                    KodGTU = item.Towar.KodGTU,
                    KodKreskowy = item.Towar.KodKreskowy,
                    Nazwa = item.Towar.Nazwa,
                    NazwaDostawcy = item.Towar.NazwaDostawcy,
                    NazwaProducenta = item.Towar.NazwaProducenta,
                    Opis = item.Towar.Opis,
                    OpisPelny = item.Towar.OpisPelny,
                    PKWiU = item.Towar.PKWiU,
                    PoleIdentyfikacyjne = item.Towar.PoleIdentyfikacyjne,
                    PoleWlasne = item.Towar.PoleWlasne,
                    Symbol = item.Towar.Symbol,
                    SymbolDostawcy = item.Towar.SymbolDostawcy,
                    Uwagi = item.Towar.Uwagi,
                    SymbolProducenta = item.Towar.SymbolProducenta,
                    Vat = item.Towar.Vat,
                    Szerokosc = Funkcje.PobierzDecimal_NotNull(item.Towar.Szerokosc),
                    Waga = Funkcje.PobierzDecimal_NotNull(item.Towar.Waga),
                    Wysokosc = Funkcje.PobierzDecimal_NotNull(item.Towar.Wysokosc),
                    SymboleSkladnikow = item.Towar.SymboleSkladnikow,
                };
                PreTowar.ERodzajTowaru rodzaj = PreTowar.ERodzajTowaru.Towar;
                // The item kind is set only when the text parses to an ERodzajTowaru member.
                // Otherwise the item keeps its own default kind.
                if (Enum.TryParse(item.Towar.Rodzaj, out rodzaj))
                {
                    towar.Rodzaj = rodzaj;
                }

                // Position VAT uses the nullable PobierzDecimal, unlike the other position
                // amounts, so a missing rate stays distinguishable from zero.
                var pozycja = new PrePozycja()
                {
                    CenaBruttoPoRabacie = Funkcje.PobierzDecimal_NotNull(item.CenaBruttoPoRabacie),
                    CenaBruttoPrzedRabatem = Funkcje.PobierzDecimal_NotNull(item.CenaBruttoPrzedRabatem),
                    CenaNettoPoRabacie = Funkcje.PobierzDecimal_NotNull(item.CenaNettoPoRabacie),
                    CenaNettoPrzedRabatem = Funkcje.PobierzDecimal_NotNull(item.CenaNettoPrzedRabatem),
                    Ilosc = Funkcje.PobierzDecimal_NotNull(item.Ilosc),
                    JM = item.JM,
                    KodDostawy = item.KodDostawy,
                    OpisPozycji = item.OpisPozycji,
                    Vat = Funkcje.PobierzDecimal(item.Vat),
                    VatSymbol = item.VatSymbol,
                    WartoscCalejPozycjiBrutto = Funkcje.PobierzDecimal_NotNull(item.WartoscCalejPozycjiBrutto),
                    WartoscCalejPozycjiBruttoZRabatem = Funkcje.PobierzDecimal_NotNull(item.WartoscCalejPozycjiBruttoZRabatem),
                    WartoscCalejPozycjiNetto = Funkcje.PobierzDecimal_NotNull(item.WartoscCalejPozycjiNetto),
                    WartoscCalejPozycjiNettoZRabatem = Funkcje.PobierzDecimal_NotNull(item.WartoscCalejPozycjiNettoZRabatem),
                    Towar = towar
                };
                result.Produkty.Add(pozycja);
            }
            return result;
        }
    }
}
