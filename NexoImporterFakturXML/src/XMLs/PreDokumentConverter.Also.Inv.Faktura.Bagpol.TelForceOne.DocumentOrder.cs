/*
 * Builds an importer-side PreDokument from each of six deserialized supplier XML models (Also,
 * Inv, Faktura, Bagpol, TelForceOne, DocumentOrder), with one Convert overload per model. Each
 * overload follows the same path. It rejects a missing root or header with an exception, then
 * copies the number, dates and totals. Next it decides whether the document is on trade credit and
 * builds the PreKlient from the issuing or buying party. Last, it turns every line into a PreTowar
 * wrapped in a PrePozycja appended to dokument.Produkty. Text values are parsed through the
 * class's PobierzDecimal and PobierzDateStamp helpers, and the overloads share no state.
 */
using zenrilor.PreEncjeERP;
using NexoImporterFakturXML.XMLs.Also;
using NexoImporterFakturXML.XMLs.DocumentOrder;
using NexoImporterFakturXML.XMLs.Faktura;
using System;
using System.Linq;
using InvHead = NexoImporterFakturXML.XMLs.Inv.InvHead;
using Inv = NexoImporterFakturXML.XMLs.Inv.Inv;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        /// <summary>
        /// Converts the Also invoice model. Most fields are found by scanning typed lists
        /// (references, date stamps, amounts, product numbers) for the first entry with a given
        /// Type string, so entries with other types are ignored and a missing type yields null
        /// through the ?. chains.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Also.Invoice xml)
        {
            if (xml == null || xml?.Header == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();
            // Takes the text of the first document reference whose number is typed "Invoice" as
            // the external number. It is null when no such reference exists.
            dokument.NumerZewnetrzny = xml.Header.DocumentReference.FirstOrDefault((x) =>
            {
                return x.DocumentNumber.Type == "Invoice";
            })?.DocumentNumber?.Text;

            // The invoice date comes from the first reference whose date stamp is typed "Invoice".
            // Its text is parsed into a nullable date, so a missing or unparsable stamp leaves
            // both dates below at their defaults.
            var invDateField = PobierzDateStamp(xml.Header.DocumentReference.FirstOrDefault((x) =>
            {
                return x.DateStamp.Type == "Invoice";
            })?.DateStamp?.Text);

            if (invDateField.HasValue)
            {
                dokument.DataUtworzenia = invDateField.Value;
                dokument.DataDostawy = invDateField.Value;
            }

            // The due date is looked up in the header's own DateStamp list rather than in the
            // references, using Type "Due".
            dokument.TerminPlatnosci = PobierzDateStamp(xml.Header.DateStamp.FirstOrDefault((x) =>
            {
                return x.Type == "Due";
            })?.Text);

            // The gross total is the "SumGros" amount inside the calculation sum whose VAT label
            // equals "total" in any letter case. The ToLower call makes "Total" and "TOTAL" match
            // too.
            string totalGrossAmount = xml.CalculationSum?.FirstOrDefault((x) =>
            {
                return x.VAT.ToLower() == "total";
            })?.MonetaryAmount?.FirstOrDefault((x) =>
            {
                return x.Type == "SumGros";
            })?.Text;
            dokument.WartoscPoRabacieBrutto = PobierzDecimal(totalGrossAmount);

            // If the due date is later than the issue date (for example, issued on day 1 and due
            // on day 30), the payment is marked as merchant credit. Otherwise, including when no
            // due date was parsed and the lifted comparison is false, the due date is set to the
            // issue date.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }
            else
            {
                dokument.TerminPlatnosci = dokument.DataUtworzenia;
            }

            // Only the partner typed "InvoicingParty" becomes the client. Without it the method
            // stops with an exception rather than producing a document with no contractor.
            var invoicingParty = xml.Header.PartnerDescription.FirstOrDefault((x) =>
            {
                return x.Type == "InvoicingParty";
            });

            if (invoicingParty == null)
            {
                throw new Exception("Plik nie zawiera danych o kontrahencie");
            }

            // The VAT registration number is used both as NIP and as the client symbol, and the
            // partner name is reused as the address name.
            dokument.Klient = new PreKlient()
            {
                Nazwa = invoicingParty.PartnerName1,
                NIP = invoicingParty.VATRegNumber,
                Symbol = invoicingParty.VATRegNumber,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = invoicingParty.PartnerName1,
                    Kod = invoicingParty.PartnerPostalCode,
                    Miasto = invoicingParty.PartnerCity,
                    Ulica = invoicingParty.PartnerAddress
                }
            };

            foreach (var lineItem in xml.LineItem)
            {
                var towar = new PreTowar();
                // The manufacturer product number becomes the symbol. The distributor description
                // fills both name and description and falls back to the manufacturer number when
                // blank.
                towar.Symbol = lineItem.ProductNumber.FirstOrDefault((x) => x.Type == "Manufacturer")?.Text;
                towar.Nazwa = lineItem.ProductDescription.FirstOrDefault((x) => x.Type == "Distributor")?.Text;
                towar.Opis = lineItem.ProductDescription.FirstOrDefault((x) => x.Type == "Distributor")?.Text;

                if (string.IsNullOrWhiteSpace(towar.Nazwa))
                {
                    towar.Nazwa = lineItem.ProductNumber.FirstOrDefault((x) => x.Type == "Manufacturer")?.Text;
                }

                // The barcode is set only from a non-blank "EAN" product number, so lines without
                // one leave KodKreskowy untouched.
                var ean = lineItem.ProductNumber.FirstOrDefault((x) => x.Type == "EAN")?.Text;

                if (!string.IsNullOrWhiteSpace(ean))
                {
                    towar.KodKreskowy = ean;
                }

                // The unit "pce" is mapped to "szt." in any letter case, for example "PCE" →
                // "szt.". Other non-blank units are copied as they are.
                var jm = lineItem.Unit;

                if (!string.IsNullOrWhiteSpace(jm))
                {
                    if (jm.ToLower() == "pce")
                    {
                        jm = "szt.";
                    }

                    towar.JM = jm;
                }

                if (!string.IsNullOrWhiteSpace(lineItem.CountryOfOrigin))
                {
                    towar.KodCN = lineItem.CountryOfOrigin;
                }

                // The item keeps the raw VAT text, while the position below gets a parsed decimal.
                towar.Vat = lineItem.VAT;

                // "NetCustomer" is the unit net price and "SumNetPosition" is the net value of the
                // whole line.
                var cenaNetto = lineItem.MonetaryAmount.FirstOrDefault((x) =>
                {
                    return x.Type == "NetCustomer";
                })?.Text;

                var wartoscNetto = lineItem.MonetaryAmount.FirstOrDefault((x) =>
                {
                    return x.Type == "SumNetPosition";
                })?.Text;

                var pozycja = new PrePozycja();

                // The same unit price is stored as the card price and as the price both before and
                // after discount, so no discount is recorded for Also lines. Any parse failure is
                // rethrown with a prefixed message so the import reports which field failed.
                try
                {
                    var cenNetto = PobierzDecimal(cenaNetto);
                    towar.CenaKartotekowaNetto = cenNetto;
                    pozycja.CenaNettoPrzedRabatem = cenNetto;
                    pozycja.CenaNettoPoRabacie = cenNetto;
                    pozycja.WartoscCalejPozycjiNetto = PobierzDecimal(wartoscNetto);
                }
                catch (Exception e)
                {
                    throw new Exception($"Błąd podczas pobierania ceny pozycji: {e.Message}");
                }

                pozycja.Towar = towar;

                // A VAT rate that cannot be parsed is swallowed. Position.Vat then keeps its
                // default and the line is still imported.
                try
                {
                    pozycja.Vat = PobierzDecimal(lineItem.VAT);
                }
                catch (Exception)
                {

                }

                // Quantity is the "Invoiced" quantity. A parse failure aborts the whole conversion
                // with a prefixed message.
                try
                {
                    pozycja.Ilosc = PobierzDecimal(lineItem.Quantity.FirstOrDefault((x) =>
                    {
                        return x.Type == "Invoiced";
                    })?.Text);
                }
                catch (Exception e)
                {
                    throw new Exception($"Błąd podczas pobierania ilości: {e.Message}");
                }

                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }



        /// <summary>
        /// Converts the Inv model, whose fields are already typed, so most values are copied
        /// directly without parsing.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Inv.Inv xml)
        {
            if (xml == null || xml?.InvHead == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.InvHead.InvNr;
            // The due date is taken as read. Unlike the Also overload, there is no else branch
            // below, so a due date not after the issue date is kept unchanged instead of being
            // reset.
            dokument.TerminPlatnosci = xml.InvHead.InvPayDateField;

            // The issue date is copied only when present. Otherwise DataUtworzenia keeps its
            // default, which affects the credit comparison below.
            if (xml.InvHead.InvDateField != null)
            {
                dokument.DataUtworzenia = xml.InvHead.InvDateField.Value;
            }

            dokument.DataDostawy = xml.InvHead.InvSellDateField;

            if (xml.InvSummation?.NetField != null)
            {
                dokument.WartoscPoRabacieNetto = xml.InvSummation.NetField.Value;
            }

            if (xml.InvSummation?.GrossField != null)
            {
                dokument.WartoscPoRabacieBrutto = xml.InvSummation.GrossField.Value;
            }

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The seller section is the client. Every access is null-conditional, so a missing
            // seller yields a client with null name, tax number and address fields instead of an
            // exception.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.InvPiece?.SellerPiece?.Name,
                NazwaPelna = xml.InvPiece?.SellerPiece?.Name,
                NIP = xml.InvPiece?.SellerPiece?.TaxNr,
                Symbol = xml.InvPiece?.SellerPiece?.TaxNr,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.InvPiece?.SellerPiece?.Name,
                    Kod = xml.InvPiece?.SellerPiece?.ZIP,
                    Miasto = xml.InvPiece?.SellerPiece?.Town,
                    Ulica = xml.InvPiece?.SellerPiece?.Address,
                    Panstwo = xml.InvPiece?.SellerPiece?.Country
                }
            };

            // Each element's EAN serves as both symbol and barcode, and its name fills both name
            // and description.
            foreach (var invElement in xml.InvElements.Element)
            {
                var towar = new PreTowar();
                towar.Symbol = invElement.EAN;
                towar.Nazwa = invElement.UName;
                towar.Opis = invElement.UName;
                // The unit is trimmed before the "pce" → "szt." mapping, so " PCE " also becomes
                // "szt.".
                towar.JM = invElement.Measure?.Trim();

                if (towar.JM?.ToLower() == "pce")
                {
                    towar.JM = "szt.";
                }

                // The raw net price text is registered on the item as its retail (Detaliczna)
                // price.
                towar.DodajCeneTowaru(invElement.NetPrice, ERodzajCenyTowaru.Detaliczna);

                var pozycja = new PrePozycja();

                // VAT is copied to both the item and the position's VAT symbol only when
                // non-blank.
                if (!string.IsNullOrWhiteSpace(invElement.VAT))
                {
                    towar.Vat = invElement.VAT;
                    pozycja.VatSymbol = invElement.VAT;
                }

                towar.KodKreskowy = invElement.EAN;

                pozycja.Towar = towar;

                // The net price fills both the before-discount and after-discount prices, and the
                // net value fills both line totals, so Inv lines carry no discount.
                pozycja.CenaNettoPrzedRabatem = invElement.NetPriceField.Value;
                pozycja.CenaNettoPoRabacie = invElement.NetPriceField.Value;
                pozycja.Ilosc = invElement.NumberUnitsField.Value;
                pozycja.WartoscCalejPozycjiNetto = invElement.NetValueField.Value;
                pozycja.WartoscCalejPozycjiNettoZRabatem = invElement.NetValueField.Value;


                dokument.Produkty.Add(pozycja);
            }

            return dokument;
        }


        /// <summary>
        /// Converts the Faktura model. Header dates and the gross total are copied only when
        /// present, and, as in the Inv overload, the due date is not reset when it is not later
        /// than the issue date.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.Faktura.Faktura xml)
        {
            if (xml == null || xml?.Naglowek == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.Naglowek.Numer;
            dokument.TerminPlatnosci = xml.Platnosci?.Platnosc.TerminField;

            if (xml.Naglowek.Data_wField != null)
            {
                dokument.DataUtworzenia = xml.Naglowek.Data_wField.Value;
            }

            if (xml.Naglowek.Data_sField != null)
            {
                dokument.DataDostawy = xml.Naglowek.Data_sField.Value;
            }

            if (xml.Naglowek?.BruttoField != null)
            {
                dokument.WartoscPoRabacieBrutto = xml.Naglowek.BruttoField.Value;
            }

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // The seller's NIP doubles as the client symbol.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.Naglowek.Sprzedawca?.Firma,
                NazwaPelna = xml.Naglowek.Sprzedawca?.Firma,
                NIP = xml.Naglowek.Sprzedawca?.NIP,
                Symbol = xml.Naglowek.Sprzedawca?.NIP,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = xml.Naglowek.Sprzedawca?.Firma,
                    Kod = xml.Naglowek.Sprzedawca?.Miejscowość.Length > 6 ? xml.Naglowek.Sprzedawca?.Miejscowość.Substring(0, 6) : "",
                    Miasto = xml.Naglowek.Sprzedawca?.Miejscowość.Length > 7 ? xml.Naglowek.Sprzedawca?.Miejscowość.Substring(7) : "",
                    Ulica = xml.Naglowek.Sprzedawca?.Adres
                }
            };

            foreach (var pozycja in xml.Pozycje.Pozycja)
            {
                var towar = new PreTowar();
                // The supplier's own item code is the symbol, and PKWiU is carried over to the
                // item.
                towar.Symbol = pozycja.Kod;
                towar.KodKreskowy = pozycja.EAN;
                towar.Nazwa = pozycja.Nazwa;
                towar.Opis = pozycja.Nazwa;
                towar.JM = pozycja.Jm;
                towar.PKWiU = pozycja.PKWiU;
                // The unit price text is registered as the item's retail price.
                towar.DodajCeneTowaru(pozycja.Cena_jedn, ERodzajCenyTowaru.Detaliczna);

                var pr = new PrePozycja();

                if (!string.IsNullOrWhiteSpace(pozycja.St_VAT))
                {
                    towar.Vat = pozycja.St_VAT;
                    pr.VatSymbol = pozycja.St_VAT;
                }

                towar.KodKreskowy = pozycja.EAN;

                pr.Towar = towar;

                // The unit price fills both discount-related prices and the line value fills both
                // totals, so no discount is represented.
                pr.CenaNettoPrzedRabatem = pozycja.Cena_jednField.Value;
                pr.CenaNettoPoRabacie = pozycja.Cena_jednField.Value;
                pr.Ilosc = pozycja.IloscField.Value;
                pr.WartoscCalejPozycjiNetto = pozycja.WartoscField.Value;
                pr.WartoscCalejPozycjiNettoZRabatem = pozycja.WartoscField.Value;


                dokument.Produkty.Add(pr);
            }

            return dokument;
        }

        /// <summary>
        /// Converts the Bagpol model. The root, DOKUMENT and NAGLOWEK must all be present, and the
        /// rest of the header and seller sections are accessed without null checks.
        /// </summary>
        public static PreDokument Convert(Bagpol.Root xml)
        {
            if (xml == null || xml?.DOKUMENT == null || xml?.DOKUMENT?.NAGLOWEK == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.DOKUMENT.NAGLOWEK.NUMER_PELNY;
            // The due date is read through null-conditional access, so a document without payments
            // gets a null due date. The credit check below then resets it to the issue date.
            dokument.TerminPlatnosci = xml.DOKUMENT.PLATNOSCI?.PLATNOSC?.TERMINField;
            dokument.DataUtworzenia = xml.DOKUMENT.NAGLOWEK.DATA_WYSTAWIENIAField.Value;
            dokument.DataDostawy = xml.DOKUMENT.NAGLOWEK.DATA_OPERACJIField;
            dokument.WartoscPoRabacieBrutto = xml.DOKUMENT.NAGLOWEK.KWOTY.RAZEM_BRUTTOField;

            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }
            else
            {
                dokument.TerminPlatnosci = dokument.DataUtworzenia;
            }

            // The seller's name, tax number and full address, including country, form the client,
            // with NIP doubling as the symbol.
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
                    Panstwo = xml.DOKUMENT.NAGLOWEK.SPRZEDAWCA.ADRES.KRAJ
                }
            };

            foreach (var pozycja in xml.DOKUMENT.POZYCJE.POZYCJA)
            {
                var towar = new PreTowar();
                towar.Symbol = pozycja.TOWAR.KOD;
                towar.Nazwa = pozycja.TOWAR.NAZWA;
                towar.Opis = pozycja.TOWAR.OPIS;
                // Unit, prices, VAT and quantity all sit under the line's STAWKA_VAT section, and
                // the unit is trimmed.
                towar.JM = pozycja.TOWAR.STAWKA_VAT?.JM?.Trim();
                // The item's retail price is the after-discount PLN amount converted to text. The
                // position prices below use the document-currency amounts instead.
                towar.DodajCeneTowaru(pozycja.TOWAR.STAWKA_VAT?.CENY?.PO_RABACIE_PLN.ToString(), ERodzajCenyTowaru.Detaliczna);
                towar.Vat = pozycja.TOWAR.STAWKA_VAT?.STAWKA;
                towar.KodKreskowy = pozycja.TOWAR.EAN;

                var pr = new PrePozycja();

                pr.Towar = towar;

                // The position keeps separate initial and after-discount prices in the document
                // currency, so Bagpol lines can carry a real discount.
                pr.CenaNettoPrzedRabatem = pozycja.TOWAR.STAWKA_VAT.CENY.POCZATKOWA_WAL_DOKUMENTUield;
                pr.CenaNettoPoRabacie = pozycja.TOWAR.STAWKA_VAT.CENY.PO_RABACIE_WAL_DOKUMENTUField;
                pr.Vat = pozycja.TOWAR.STAWKA_VAT.STAWKAField;

                try
                {
                    // Quantity is text and goes through PobierzDecimal. A failure aborts the
                    // conversion with a prefixed message.
                    pr.Ilosc = PobierzDecimal(pozycja.TOWAR.STAWKA_VAT.ILOSC);
                }
                catch (Exception e)
                {
                    throw new Exception($"Błąd podczas pobierania ilości: {e.Message}");
                }

                dokument.Produkty.Add(pr);
            }

            return dokument;
        }

        /// <summary>
        /// Converts the TelForceOne model. A single header date serves as both issue date and
        /// delivery date.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.TelForceOne.WYMIANA_DANYCH xml)
        {
            if (xml == null || xml?.NAGLOWEK == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.NAGLOWEK.NUMER_DOKUMENTU;
            dokument.TerminPlatnosci = xml.NAGLOWEK.PLATNOSC_TERMINField;
            dokument.DataUtworzenia = xml.NAGLOWEK.DATAField.Value;
            dokument.DataDostawy = xml.NAGLOWEK.DATAField.Value;
            dokument.WartoscPoRabacieBrutto = xml.NAGLOWEK.WARTOSCField;

            // As in the Also and Bagpol overloads, a due date not later than the issue date (or
            // missing) is replaced by the issue date.
            if (dokument.DataUtworzenia < dokument.TerminPlatnosci)
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }
            else
            {
                dokument.TerminPlatnosci = dokument.DataUtworzenia;
            }

            // The sender becomes the client with only name, NIP and symbol, and no address is
            // built.
            dokument.Klient = new PreKlient()
            {
                Nazwa = xml.NAGLOWEK.NADAWCA?.NAZWA,
                NIP = xml.NAGLOWEK.NADAWCA?.NIP,
                Symbol = xml.NAGLOWEK.NADAWCA?.NIP
            };

            foreach (var pozycja in xml.POZYCJE.POZYCJA)
            {
                var towar = new PreTowar();
                towar.Symbol = pozycja.SYMBOL;
                towar.Nazwa = pozycja.NAZWA_TOWARU;
                towar.JM = pozycja.J_EW?.Trim();
                // The after-discount price text becomes the item's retail price. The position
                // keeps both the list price and the after-discount price, so a discount can show.
                towar.DodajCeneTowaru(pozycja.CENA_PO_UPUSCIE, ERodzajCenyTowaru.Detaliczna);
                towar.Vat = pozycja.STAWKA_VAT;
                towar.KodKreskowy = pozycja.KOD_KRESKOWY;

                var pr = new PrePozycja();

                pr.Towar = towar;

                pr.CenaNettoPrzedRabatem = pozycja.CENAField;
                pr.CenaNettoPoRabacie = pozycja.CENA_PO_UPUSCIEField;
                pr.Vat = pozycja.STAWKA_VATField;
                pr.Ilosc = pozycja.ILOSCField;

                dokument.Produkty.Add(pr);
            }

            return dokument;
        }

        /// <summary>
        /// Converts the DocumentOrder model. Unlike the invoice formats, it takes the buying party
        /// as the client and derives credit from a payment method code rather than from dates.
        /// </summary>
        public static PreDokument Convert(NexoImporterFakturXML.XMLs.DocumentOrder.Document xml)
        {
            if (xml == null || xml?.Order == null || xml?.Order?.OrderHeader == null)
            {
                throw new Exception("Błędny plik XML");
            }

            var dokument = new PreDokument();
            dokument.NumerZewnetrzny = xml.Order.OrderHeader.OrderNumber;
            dokument.DataUtworzenia = xml.Order.OrderHeader.OrderIssueDateField.Value;
            // The requested delivery date becomes the delivery date, and no due date is set at
            // all.
            dokument.DataDostawy = xml.Order.OrderHeader.RequestedDeliveryByDateField;

            if (xml.Order.OrderSummary != null)
            {
                dokument.WartoscPoRabacieNetto = xml.Order.OrderSummary.TotalNetAmountField;
            }

            // Payment method code "T", in any letter case, marks merchant credit. Any other or
            // missing code leaves RodzajPlatnosci unset.
            if (xml.Order.OrderHeader?.PaymentMethod?.Code?.ToUpper() == "T")
            {
                dokument.RodzajPlatnosci = "Kredyt kupiecki";
            }

            // Only this overload sets the document currency.
            dokument.Waluta = xml.Order.OrderHeader.OrderCurrencyCoded;

            // The client name is the buyer's name. If that is blank, the contact person is used
            // instead, and if both are blank it stays an empty string.
            var nazwaKlienta = "";

            if (string.IsNullOrWhiteSpace(xml.Order.OrderParty.BuyerParty?.Name))
            {
                if (!string.IsNullOrWhiteSpace(xml.Order.OrderParty.BuyerParty?.Contact?.Person))
                {
                    nazwaKlienta = xml.Order.OrderParty.BuyerParty?.Contact?.Person;
                }
            }
            else
            {
                nazwaKlienta = xml.Order.OrderParty.BuyerParty?.Name;
            }

            // The chosen name doubles as the client symbol because this format supplies no tax
            // number.
            dokument.Klient = new PreKlient()
            {
                Nazwa = nazwaKlienta,
                Symbol = nazwaKlienta,
                AdresGlowny = new PreAdres()
                {
                    Nazwa = nazwaKlienta,
                    Kod = xml.Order.OrderParty.BuyerParty?.PostalCode,
                    Miasto = xml.Order.OrderParty.BuyerParty?.City,
                    Ulica = xml.Order.OrderParty.BuyerParty?.Street,
                    Panstwo = xml.Order.OrderParty.BuyerParty?.Country
                }
            };

            // Email and phone are assigned only when non-blank, so empty values do not overwrite
            // whatever the new PreKlient holds.
            if (!string.IsNullOrWhiteSpace(xml.Order.OrderParty.BuyerParty?.Contact?.Mail))
            {
                dokument.Klient.Email = xml.Order.OrderParty.BuyerParty?.Contact?.Mail;
            }

            if (!string.IsNullOrWhiteSpace(xml.Order.OrderParty.BuyerParty?.Contact?.Tel))
            {
                dokument.Klient.Telefon = xml.Order.OrderParty.BuyerParty?.Contact?.Tel;
            }

            foreach (var item in xml.Order.OrderDetail.Item)
            {
                var towar = new PreTowar();
                // The seller's item ID is the symbol, falling back to the EAN when the ID is
                // blank.
                towar.Symbol = string.IsNullOrWhiteSpace(item.SellerItemID) ? item.EAN : item.SellerItemID;
                towar.Nazwa = item.Name;
                towar.Opis = item.Description;
                towar.JM = item.UnitOfMeasure;
                // The discounted unit price text becomes the item's retail price.
                towar.DodajCeneTowaru(item.UnitDiscountedPriceValue, ERodzajCenyTowaru.Detaliczna);
                towar.KodKreskowy = item.EAN;

                // The position keeps the list and discounted unit prices separately, along with
                // the quantity. Line totals and VAT are not set for orders.
                dokument.Produkty.Add(new PrePozycja()
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = item.UnitPriceValueField,
                    CenaNettoPoRabacie = item.UnitDiscountedPriceValueField,
                    Ilosc = item.QuantityValueField
                });
            }

            return dokument;
        }
    }
}
