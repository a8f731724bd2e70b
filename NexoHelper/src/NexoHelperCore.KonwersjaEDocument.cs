/*
 * Converts an InsERT nexo document object of type DokumentDS, DokumentDZ or DokumentZK into an
 * EDocument, and maps VAT transaction types in both directions between the Sfera
 * TransakcjaHandlowa records and EDocumentVatTransactionType. GetDocument picks a branch by the
 * object's exact runtime type. That branch fills the header, the parties, the payment data and the
 * totals, and collects the line items. A shared loop then turns every line into a DocumentItem.
 * Both mapping methods compare against the default records held by transVatManager.DaneDomyslne,
 * and GetDocument uses the record-to-enum direction to set VatTransactionType.
 */
using erpLinker_EDI_XML;
using InsERT.Moria.ModelDanych;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Build EDocument based on the provided value.
        /// </summary>
        /// <param name="dok">Document</param>
        public static EDocument GetDocument(object dok)
        {
            /// Define document
            EDocument doc = null;
            // Every branch below replaces this list with the document's own lines, and the loop
            // after the branches reads it.
            List<PozycjaDokumentu> products = new List<PozycjaDokumentu>();

            // The test uses GetType() equality, so only an object of exactly this class matches
            // and a derived type is not matched. A null dok throws a NullReferenceException here.
            // If dok matches none of the three types, doc stays null and the later doc.Items
            // assignment throws a NullReferenceException.
            if (dok.GetType() == typeof(DokumentDS))
            {
                DokumentDS order = dok as DokumentDS;
                // CreationDate comes from DataWprowadzenia, and DeliveryDate from the nullable
                // DataMagazynowa, which gives a null string when that date is missing. The number
                // fields copy the internal number and the full signature without null checks.
                doc = new EDocument()
                {
                    CreationDate = order.DataWprowadzenia.ToString(),
                    Currency = order.Waluta?.Symbol,
                    DeliveryDate = order.DataMagazynowa?.ToString(),
                    Description = order.Uwagi,
                    Number = order.NumerWewnetrzny.Numer,
                    NumberExternal = order.NumerZewnetrzny,
                    NumberFull = order.NumerWewnetrzny.PelnaSygnatura,
                };
                // Invoice is only the starting type: the branch changes it to UniversalDocumnet
                // further down when no buyer could be converted.
                doc.Type = EDocumentType.Invoice;
                doc.CashMethod = order.MetodaKasowa;
                doc.SplitPayment = order.WymagaPodzielonejPlatnosci;
                doc.VatTransactionType = GetTransakcjaHandlowa(order.TransakcjaHandlowa);

                // OSS
                if (order.TransakcjaHandlowaId == transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscWProcedurzeUproszczonej.Id)
                {
                    // The OSS fields are filled only when the document's transaction Id equals the
                    // Id of the default simplified-procedure distance-sale record. Each country
                    // name and the extra information stay null when InformacjaTransakcjiWSTO or
                    // the nested country is missing.
                    doc.VAT_OSS = true;
                    doc.VAT_OSS_ShippingStartCountry = order.InformacjaTransakcjiWSTO?.PanstwoRozpoczeciaWysylki?.Nazwa;
                    doc.VAT_OSS_ShippingDeliveryCountry = order.InformacjaTransakcjiWSTO?.PanstwoKonsumenta?.Nazwa;
                    doc.VAT_OSS_AdditionalInformation = order.InformacjaTransakcjiWSTO?.DodatkoweInformacje;
                }

                // Additional
                doc.Subtitle = order.Podtytul;
                doc.Category = order.KategoriaDokumentu?.Nazwa;
                doc.Warehouse = order.Magazyn?.Symbol;
                doc.Description = order.Uwagi;
                doc.Currency = order.Waluta?.Symbol;
                // Only this branch sets CurrencyExchangeRate. It stays null when the document has
                // no exchange-rate record.
                doc.CurrencyExchangeRate = order?.KursWalutyDokumentu?.Kurs;

                // Parties
                try
                {
                    // Each party is converted inside its own try block, so a failing conversion
                    // leaves only that party null and never stops the build. Because Buyer can end
                    // up null this way, the check below depends on this order.
                    doc.Buyer = KonwertujAdresNaEDocument(order.Podmiot);
                }
                catch (Exception) { } // Ignored

                try
                {
                    doc.Seller = KonwertujAdresNaEDocument(order.PodmiotSprzedawca());
                }
                catch (Exception) { } // Ignored

                try
                {
                    doc.Payer = KonwertujAdresNaEDocument(order.Platnik?.PodmiotDlaKtoregoHistoria);
                }
                catch (Exception) { } // Ignored

                // Switch to universal document when there is no buyer
                if (doc.Buyer == null)
                {
                    // This runs after the buyer conversion, whether Buyer is null because Podmiot
                    // was missing or because its conversion threw.
                    doc.Type = EDocumentType.UniversalDocumnet;
                }

                // JPK
                var grupyAsortymentuJpkVat = order.GrupyAsortymentuJpkVat;
                // These JPK values are read into locals and not written to doc anywhere in this
                // method.
                var typJpk = order.PobierzTypDokumentuJpkVat();
                var proceduryJpk = order.ProceduryJpkVat;
                var typDokumentuJpk = order.TypDokumentuJpkVat;

                // Payment
                if (order.FormaPlatnosci?.TerminPlatnosci.HasValue == true)
                    doc.PaymentDueDate = order.DataSprzedazy.AddDays(order.FormaPlatnosci.TerminPlatnosci.Value).ToString();

                // The due date above is set only when the payment form has a term. It is
                // DataSprzedazy plus that many days, so a term of 14 gives a date 14 days after
                // the sale date. Otherwise PaymentDueDate stays unset.
                doc.PaymentTypeName = order.FormaPlatnosci?.Nazwa;

                // Summary
                doc.Summary.Subtotal = order.Wartosc.NettoPoRabacie;
                // All three totals use the after-discount values of the document's Wartosc,
                // matching the per-line Amount and AmountWithTax in the item loop.
                doc.Summary.Tax = order.Wartosc.VatPoRabacie;
                doc.Summary.TotalWithTax = order.Wartosc.BruttoPoRabacie;

                // ToList copies the current lines into a separate list, which the shared loop then
                // iterates.
                products = order.Pozycje.ToList();

            }

            // This is an independent if rather than an else-if, so it is tested even after the
            // first branch matched. Because each test requires an exact type, at most one branch
            // runs.
            if (dok.GetType() == typeof(DokumentDZ))
            {
                DokumentDZ order = dok as DokumentDZ;

                // Unlike the other branches, CreationDate here comes from DataWydaniaWystawienia.
                doc = new EDocument()
                {
                    CreationDate = order.DataWydaniaWystawienia.ToString(),
                    Currency = order.Waluta?.Symbol,
                    DeliveryDate = order.DataMagazynowa?.ToString(),
                    Description = order.Uwagi,
                    Number = order.NumerWewnetrzny.Numer,
                    NumberExternal = order.NumerZewnetrzny,
                    NumberFull = order.NumerWewnetrzny.PelnaSygnatura,
                };
                // This branch sets no OSS fields and no exchange rate, and it keeps
                // PurchaseInvoice even when Buyer ends up null.
                doc.Type = EDocumentType.PurchaseInvoice;
                doc.CashMethod = order.MetodaKasowa;
                doc.SplitPayment = order.WymagaPodzielonejPlatnosci;
                doc.VatTransactionType = GetTransakcjaHandlowa(order.TransakcjaHandlowa);

                // Additional
                doc.Subtitle = order.Podtytul;
                doc.Category = order.KategoriaDokumentu?.Nazwa;
                doc.Warehouse = order.Magazyn?.Symbol;
                doc.Description = order.Uwagi;

                // Parties
                try
                {
                    doc.Buyer = KonwertujAdresNaEDocument(order.Podmiot);
                }
                catch (Exception) { } // Ignored

                try
                {
                    doc.Seller = KonwertujAdresNaEDocument(order.PodmiotSprzedawca());
                }
                catch (Exception) { } // Ignored

                try
                {
                    // Platnik is null-propagated, so a missing payer passes null into the
                    // conversion. What that call then does is decided inside
                    // KonwertujAdresNaEDocument, and any exception it throws is swallowed like the
                    // others.
                    doc.Payer = KonwertujAdresNaEDocument(order.Platnik?.PodmiotDlaKtoregoHistoria);
                }
                catch (Exception) { } // Ignored

                // JPK
                var grupyAsortymentuJpkVat = order.GrupyAsortymentuJpkVat;
                var typJpk = order.PobierzTypDokumentuJpkVat();
                var proceduryJpk = order.ProceduryJpkVat;
                var typDokumentuJpk = order.TypDokumentuJpkVat;

                // Payment
                if (order.FormaPlatnosci?.TerminPlatnosci.HasValue == true)
                    doc.PaymentDueDate = order.DataSprzedazy.AddDays(order.FormaPlatnosci.TerminPlatnosci.Value).ToString();

                doc.PaymentTypeName = order.FormaPlatnosci?.Nazwa;

                // Summary
                doc.Summary.Subtotal = order.Wartosc.NettoPoRabacie;
                doc.Summary.Tax = order.Wartosc.VatPoRabacie;
                doc.Summary.TotalWithTax = order.Wartosc.BruttoPoRabacie;

                products = order.Pozycje.ToList();
            }

            if (dok.GetType() == typeof(DokumentZK))
            {
                DokumentZK order = dok as DokumentZK;

                // DeliveryDate is taken from TerminRealizacji without a null check, unlike the
                // DataMagazynowa used in the other branches.
                doc = new EDocument()
                {
                    CreationDate = order.DataWprowadzenia.ToString(),
                    Currency = order.Waluta?.Symbol,
                    DeliveryDate = order.TerminRealizacji.ToString(),
                    Description = order.Uwagi,
                    Number = order.NumerWewnetrzny.Numer,
                    NumberExternal = order.NumerZewnetrzny,
                    NumberFull = order.NumerWewnetrzny.PelnaSygnatura,
                };
                // This branch never sets CashMethod and does not switch to UniversalDocumnet when
                // Buyer is null.
                doc.Type = EDocumentType.Order;
                doc.SplitPayment = order.WymagaPodzielonejPlatnosci;

                doc.VatTransactionType = GetTransakcjaHandlowa(order.TransakcjaHandlowa);

                // Additional
                doc.Description = order.Uwagi;

                // OSS
                if (order.TransakcjaHandlowaId == transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscWProcedurzeUproszczonej.Id)
                {
                    doc.VAT_OSS = true;
                    doc.VAT_OSS_ShippingStartCountry = order.InformacjaTransakcjiWSTO?.PanstwoRozpoczeciaWysylki?.Nazwa;
                    doc.VAT_OSS_ShippingDeliveryCountry = order.InformacjaTransakcjiWSTO?.PanstwoKonsumenta?.Nazwa;
                    doc.VAT_OSS_AdditionalInformation = order.InformacjaTransakcjiWSTO?.DodatkoweInformacje;
                }

                // Additional
                doc.Subtitle = order.Podtytul;
                doc.Category = order.KategoriaDokumentu?.Nazwa;
                doc.Warehouse = order.Magazyn?.Symbol;

                // Parties
                try
                {
                    doc.Buyer = KonwertujAdresNaEDocument(order.Podmiot);
                }
                catch (Exception) { } // Ignored

                try
                {
                    doc.Seller = KonwertujAdresNaEDocument(order.PodmiotSprzedawca());
                }
                catch (Exception) { } // Ignored

                try
                {
                    doc.Payer = KonwertujAdresNaEDocument(order.Platnik?.PodmiotDlaKtoregoHistoria);
                }
                catch (Exception) { } // Ignored

                // JPK
                var grupyAsortymentuJpkVat = order.GrupyAsortymentuJpkVat;
                var typJpk = order.PobierzTypDokumentuJpkVat();
                var proceduryJpk = order.ProceduryJpkVat;
                var typDokumentuJpk = order.TypDokumentuJpkVat;

                // Payment
                if (order.FormaPlatnosci?.TerminPlatnosci.HasValue == true)
                    doc.PaymentDueDate = order.DataWprowadzenia.AddDays(order.FormaPlatnosci.TerminPlatnosci.Value).ToString();

                // Unlike the other two branches, the due date above counts its days from
                // DataWprowadzenia, not from DataSprzedazy.
                doc.PaymentTypeName = order.FormaPlatnosci?.Nazwa;

                // Summary
                doc.Summary.Subtotal = order.Wartosc.NettoPoRabacie;
                doc.Summary.Tax = order.Wartosc.VatPoRabacie;
                doc.Summary.TotalWithTax = order.Wartosc.BruttoPoRabacie;

                products = order.Pozycje.ToList();
            }

            // Proceed with EDocument data
            doc.Items = new List<DocumentItem>();

            // Proceed with items
            foreach (var product in products)
            {
                // Each line needs its stock unit for the EAN, the unit symbol, the dimensions and
                // the weight. JednostkaMiary is read without a null check, while a missing primary
                // barcode only makes EAN null.
                var jednostkaMagazynowa = product.JednostkaMagazynowa();
                // The producer may be null; Producer then becomes null through the
                // null-conditional chain.
                var producent = product.AsortymentWybrany.Asortyment.Producent();

                // Prices are copied as four variants, net and gross, each before and after
                // discount, while Amount and AmountWithTax are the after-discount line totals.
                // CodeGTU comes from the JPK VAT group of the base product, not of the selected
                // variant.
                DocumentItem docItem = new DocumentItem()
                {
                    Type = PobierzTypAsortymentu(product.RodzajAsortymentu),
                    SKU = product.AsortymentWybrany.Symbol,
                    Name = product.AsortymentWybrany.Nazwa,
                    Description = product.Opis,
                    EAN = jednostkaMagazynowa.PodstawowyKodKreskowy?.Kod,
                    UnitOfMeasure = jednostkaMagazynowa.JednostkaMiary.Symbol,
                    Amount = product.Wartosc.NettoPoRabacie,
                    AmountWithTax = product.Wartosc.BruttoPoRabacie,
                    Quantity = product.Ilosc,
                    UnitPrice = product.Cena.NettoPrzedRabatem,
                    UnitPriceAfterDiscount = product.Cena.NettoPoRabacie,
                    UnitPriceWithTax = product.Cena.BruttoPrzedRabatem,
                    UnitPriceWithTaxAfterDiscount = product.Cena.BruttoPoRabacie,
                    CodeCN = product.AsortymentWybrany.KodCN,
                    PKWiU = product.AsortymentWybrany.PKWiU,
                    CodeGTU = ZnajdzKodGTU(product.AsortymentWybrany.Asortyment.GrupaAsortymentuJpkVat),
                    TaxCode = product.StawkaVat.Symbol,
                    TaxRate = product.StawkaVat.Stawka,
                    Producer = producent?.Podmiot?.Sygnatura?.PelnaSygnatura,
                    Height = jednostkaMagazynowa.RozmiarWysokosc,
                    Width = jednostkaMagazynowa.RozmiarSzerokosc,
                    Depth = jednostkaMagazynowa.RozmiarDlugosc,
                    Weight = jednostkaMagazynowa.Masa

                };

                // Items are appended in the order the source lines were enumerated.
                doc.Items.Add(docItem);
            }

            // The returned document is always the one built by the branch that matched; no state
            // is kept between calls apart from the shared transVatManager data.
            return doc;
        }

        /// <summary>
        /// Get source VAT transaction type based on EDO Model.
        /// </summary>
        /// <param name="type">EDocumentVatTransactionType</param>
        /// <returns>Sfera TransakcjaHandlowa database transaction type</returns>
        public static TransakcjaHandlowa GetTransakcjaHandlowa(EDocumentVatTransactionType type)
        {
            // The checks run top to bottom, and each returns a default record from
            // transVatManager.DaneDomyslne. Several enum values share one record, for example
            // EU_Service and Export both give SwiadczenieUslugPozaTerytoriumKraju.
            if(type == EDocumentVatTransactionType.Domestic) { return transVatManager.DaneDomyslne.SprzedazKrajowa; }
            if(type == EDocumentVatTransactionType.EU_Export) { return transVatManager.DaneDomyslne.EksportTowarow; }
            if(type == EDocumentVatTransactionType.EU_Service) { return transVatManager.DaneDomyslne.SwiadczenieUslugPozaTerytoriumKraju; }
            if(type == EDocumentVatTransactionType.Export) { return transVatManager.DaneDomyslne.SwiadczenieUslugPozaTerytoriumKraju; }
            if(type == EDocumentVatTransactionType.InternalDomesticBuyer) { return transVatManager.DaneDomyslne.OdwrotneObciazenieSprzedaz; }
            if(type == EDocumentVatTransactionType.InternalDomesticSeller) { return transVatManager.DaneDomyslne.OdwrotneObciazenieSprzedaz; }
            if (type == EDocumentVatTransactionType.SaleTransactionDelivery) { return transVatManager.DaneDomyslne.WewnatrzwspolnotowaDostawaTowarow; }
            if(type == EDocumentVatTransactionType.B2COSSWithoutMOSS) { return transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscPonizejLimitu; }
            if(type == EDocumentVatTransactionType.B2COSSWithMOSS) { return transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscWProcedurzeUproszczonej; }
            if(type == EDocumentVatTransactionType.TrilateralSeller) { return transVatManager.DaneDomyslne.TransakcjaTrojstronnaDostawa; }
            if(type == EDocumentVatTransactionType.PurchaseImport) { return transVatManager.DaneDomyslne.ImportTowarow; }
            if(type == EDocumentVatTransactionType.PurchaseImportServiceReceiverTaxpayer) { return transVatManager.DaneDomyslne.ImportUslugPodatnikiemUslugobiorca; }
            // A purchase return of an import gives the same record as a plain import, so the
            // reverse mapping below cannot tell the two apart.
            if(type == EDocumentVatTransactionType.PurchaseReturnImport) { return transVatManager.DaneDomyslne.ImportTowarow; }
            if(type == EDocumentVatTransactionType.PurchaseDomestic) { return transVatManager.DaneDomyslne.ZakupKrajowy; }
            if(type == EDocumentVatTransactionType.PurchaseReturnInternalProcedure) { return transVatManager.DaneDomyslne.OdwrotneObciazenieZakup; }
            if(type == EDocumentVatTransactionType.PurchaseReturnReverseCharge) { return transVatManager.DaneDomyslne.OdwrotneObciazenieZakup; }
            if(type == EDocumentVatTransactionType.PurchaseInternal) { return transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow; }
            if(type == EDocumentVatTransactionType.PurchaseReturnInternal) { return transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow; }
            if(type == EDocumentVatTransactionType.PurchaseReturnInternalIVREK) { return transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow; }
            if(type == EDocumentVatTransactionType.PurchaseTrilateralReceiver) { return transVatManager.DaneDomyslne.TransakcjaTrojstronnaNabycie; }

            // Any enum value without a check above, including values added to the enum later,
            // gives null.
            return null;
        }

        /// <summary>
        /// Reverse mapping, used by GetDocument for VatTransactionType. It compares Ids rather than
        /// object references, so a record loaded in another context still matches its default by
        /// Id.
        /// </summary>
        public static EDocumentVatTransactionType? GetTransakcjaHandlowa(TransakcjaHandlowa type)
        {
            // A null argument returns null before any Id is read, so a document without a
            // transaction type gives a null VatTransactionType.
            if(type == null) { return null; }
            // The first Id match returns, so where two checks test the same record the earlier one
            // decides. For example, a record with the OdwrotneObciazenieSprzedaz Id returns
            // InternalDomesticBuyer, and one with the WewnatrzwspolnotoweNabycieTowarow Id returns
            // PurchaseInternal.
            if(type.Id == transVatManager.DaneDomyslne.SprzedazKrajowa.Id) { return EDocumentVatTransactionType.Domestic; }
            if(type.Id == transVatManager.DaneDomyslne.SwiadczenieUslugPozaTerytoriumKraju.Id) { return EDocumentVatTransactionType.EU_Service; }
            if(type.Id == transVatManager.DaneDomyslne.EksportTowarow.Id) { return EDocumentVatTransactionType.EU_Export; }
            if(type.Id == transVatManager.DaneDomyslne.SwiadczenieUslugPozaTerytoriumKraju.Id) { return EDocumentVatTransactionType.Export; }
            if(type.Id == transVatManager.DaneDomyslne.OdwrotneObciazenieSprzedaz.Id) { return EDocumentVatTransactionType.InternalDomesticBuyer; }
            if(type.Id == transVatManager.DaneDomyslne.OdwrotneObciazenieSprzedaz.Id) { return EDocumentVatTransactionType.InternalDomesticSeller; }
            if(type.Id == transVatManager.DaneDomyslne.WewnatrzwspolnotowaDostawaTowarow.Id) { return EDocumentVatTransactionType.SaleTransactionDelivery; }
            if(type.Id == transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscPonizejLimitu.Id) { return EDocumentVatTransactionType.B2COSSWithoutMOSS; }
            if(type.Id == transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscWProcedurzeUproszczonej.Id) { return EDocumentVatTransactionType.B2COSSWithMOSS; }
            if(type.Id == transVatManager.DaneDomyslne.TransakcjaTrojstronnaDostawa.Id) { return EDocumentVatTransactionType.TrilateralSeller; }
            if(type.Id == transVatManager.DaneDomyslne.ImportTowarow.Id) { return EDocumentVatTransactionType.PurchaseImport; }
            if(type.Id == transVatManager.DaneDomyslne.ImportUslugPodatnikiemUslugobiorca.Id) { return EDocumentVatTransactionType.PurchaseImportServiceReceiverTaxpayer; }
            if(type.Id == transVatManager.DaneDomyslne.ImportTowarow.Id) { return EDocumentVatTransactionType.PurchaseReturnImport; }
            if(type.Id == transVatManager.DaneDomyslne.ZakupKrajowy.Id) { return EDocumentVatTransactionType.PurchaseDomestic; }
            if(type.Id == transVatManager.DaneDomyslne.OdwrotneObciazenieZakup.Id) { return EDocumentVatTransactionType.PurchaseReturnInternalProcedure; }
            if(type.Id == transVatManager.DaneDomyslne.OdwrotneObciazenieZakup.Id) { return EDocumentVatTransactionType.PurchaseReturnReverseCharge; }
            if(type.Id == transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow.Id) { return EDocumentVatTransactionType.PurchaseInternal; }
            if(type.Id == transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow.Id) { return EDocumentVatTransactionType.PurchaseReturnInternal; }
            if(type.Id == transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow.Id) { return EDocumentVatTransactionType.PurchaseReturnInternalIVREK; }
            if(type.Id == transVatManager.DaneDomyslne.TransakcjaTrojstronnaNabycie.Id) { return EDocumentVatTransactionType.PurchaseTrilateralReceiver; }

            // A record whose Id matches none of the defaults, such as a user-defined transaction
            // type, gives null.
            return null;
        }

    }
}
