/*
 * Fills a freshly created ERP document from a parsed EDocument in a fixed order: header fields
 * first, then one position per item, then a recalculation, and last the payments and the delivery
 * data. Header options that the ERP may refuse are set inside try blocks that only log a warning
 * through Worker. Lookups that would leave the document wrong throw instead, and that ends the
 * whole document. Items whose unit cannot be matched are skipped and flagged, so every such item
 * is logged before the one summary exception is thrown. Payments come after Przelicz because they
 * are built from the recalculated amount due.
 */
using System;
using System.Linq;
using erpLinker_EDI_XML;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Fills an ERP document created by ImportujDokument from an EDocument and returns the same
        /// object. It follows the PreDokument overload: optional header fields only log a warning
        /// when the ERP refuses them, while an unknown OSS country, currency, VAT rate or product, a
        /// missing unit of measure and payment setup errors throw and stop the whole document.
        /// </summary>
        public static dynamic PrzygotujDokument(bool demo, dynamic dok, EDocument eDocument, Magazyn wybranyMagazyn, JednostkaOrganizacyjna jednostkaOrganizacyjna, AddressData kontrahentData)
        {
            #region inicjalizacja dokumentu
            // The organisational unit is optional. When it is null, MiejsceWprowadzenia keeps
            // whatever the ERP gave the new document.
            if (jednostkaOrganizacyjna != null)
            {
                dok.Dane.MiejsceWprowadzenia = jednostkaOrganizacyjna;
            }
            // Only positive numbers are applied; otherwise the ERP numbers the document itself.
            if (eDocument.Number != null && eDocument.Number > 0)
            {
                try
                {
                    dok.Dane.NumerWewnetrzny.Numer = (int)eDocument.Number;
                    // The number is read back after it is assigned, because the setter can return
                    // without error while the document keeps a different number. The thrown
                    // exception turns that mismatch into the same warning as a refused setter, so
                    // both cases only log and let the ERP's numbering stand.
                    if (dok.Dane.NumerWewnetrzny.Numer != (int)eDocument.Number)
                    {
                        throw new Exception("Numer niemożliwy do nadania");
                    }
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Subiekt nie zezwolił na ustawienie numeru \"" + eDocument.Number + "\": " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            // The same number as the duplicate check compares, for the types whose case above does
            // not set it.
            if (!string.IsNullOrWhiteSpace(PodajNumerEDocument(eDocument)))
            {
                try
                {
                    // PodajNumerEDocument is called a second time here rather than stored, so both
                    // calls must give the same text for the check above to hold. A refused
                    // external number is only logged.
                    dok.Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas ustawiania numeru zewnętrznego: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            // CashMethod is nullable, and both null and false leave the ERP's own setting. This
            // block can only switch cash accounting on, never off.
            if (eDocument.CashMethod == true)
            {
                try
                {
                    // The ERP is asked first whether cash accounting is allowed for this document
                    // kind. A refusal is logged as a warning instead of being assigned and
                    // failing.
                    if (dok.Dane.MozliwaMetodaKasowaVAT() == true)
                    {
                        dok.Dane.MetodaKasowa = true;
                    }
                    else
                    {
                        Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Dla tego typu dokumentu nie można ustawić metody kasowej", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                    }
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas ustawiania metody kasowej: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            if (eDocument.SplitPayment != null)
            {
                try
                {
                    // Unlike CashMethod, an explicit false is applied too. Only true is checked
                    // against the ERP, so a false value always goes to the else branch and clears
                    // the requirement.
                    if (eDocument.SplitPayment == true && dok.Dane.DozwolonyDlaPlatnosciPodzielonej() != true)
                    {
                        Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Dla tego typu dokumentu nie można ustawić podzielonej płatności", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                    }
                    else
                    {
                        dok.Dane.WymagaPodzielonejPlatnosci = (bool)eDocument.SplitPayment;
                    }
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas ustawiania podzielonej płatności: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            if (eDocument.VatTransactionType != null)
            {
                try
                {
                    // A null result leaves the ERP's transaction type in place. Any exception,
                    // unlike with the header fields above, is rethrown with a prefix and stops the
                    // whole document.
                    var trans = GetTransakcjaHandlowa(eDocument.VatTransactionType.Value);
                    if (trans != null)
                    {
                        dok.Dane.TransakcjaHandlowa = trans;
                    }
                }
                catch (Exception e) { throw new Exception("Błąd podczas próby ustawienia transakcji handlowej VAT: " + e.Message); }
            }
            #region Oss
            if (!string.IsNullOrWhiteSpace(eDocument.VAT_OSS_ShippingStartCountry))
            {
                // The ?? throw form assigns only a country that was found. A name the ERP does not
                // know aborts the document, so it is never saved with half of the OSS data.
                dok.Dane.InformacjaTransakcjiWSTO.PanstwoRozpoczeciaWysylki = GetPanstwo(eDocument.VAT_OSS_ShippingStartCountry)
                    ?? throw new Exception($"Błąd podczas próby ustawienia transakcji handlowej VAT OSS: Nie znaleziono w Subiekcie kraju rozpoczęcia o nazwie \"{eDocument.VAT_OSS_ShippingStartCountry}\"");
            }
            if (!string.IsNullOrWhiteSpace(eDocument.VAT_OSS_ShippingDeliveryCountry))
            {
                dok.Dane.InformacjaTransakcjiWSTO.PanstwoKonsumenta = GetPanstwo(eDocument.VAT_OSS_ShippingDeliveryCountry)
                    ?? throw new Exception($"Błąd podczas próby ustawienia transakcji handlowej VAT OSS: Nie znaleziono w Subiekcie kraju zakończenia dostawy o nazwie \"{eDocument.VAT_OSS_ShippingDeliveryCountry}\"");
            }
            if (!string.IsNullOrWhiteSpace(eDocument.VAT_OSS_AdditionalInformation))
            {
                dok.Dane.InformacjaTransakcjiWSTO.DodatkoweInformacje = eDocument.VAT_OSS_AdditionalInformation;
            }
            #endregion
            if (!string.IsNullOrWhiteSpace(eDocument.Subtitle))
            {
                dok.Dane.Podtytul = eDocument.Subtitle;
            }
            if (!string.IsNullOrEmpty(eDocument.Category))
            {
                // Category names are compared ignoring case, and when two names differ only by
                // case the first one returned wins. An unknown category only logs a warning and
                // the document keeps its default category.
                var kategoria = managerKategoriDok.Dane.Wszystkie().FirstOrDefault(x => x.Nazwa.ToLower() == eDocument.Category.ToLower());
                if (kategoria != null)
                {
                    dok.Dane.KategoriaDokumentu = kategoria;
                }
                else
                {
                    Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Nie znaleziono w Subiekcie kategorii dokumentu \"" + eDocument.Category + "\"", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                }
            }
            // The warehouse is set before any item is added. Positions that still come out with
            // another warehouse are moved in the item loop.
            dok.Dane.Magazyn = wybranyMagazyn;
            #region Waluta
            // The currency text is trimmed and compared ignoring case. A blank value, "PLN" or
            // "zł" leaves Waluta as the ERP set it, so for those no rate is applied either.
            if (!string.IsNullOrWhiteSpace(eDocument.Currency) && eDocument.Currency.ToLower().Trim() != "pln" && eDocument.Currency.ToLower().Trim() != "zł")
            {
                var waluta = managerWalut.Dane.Wszystkie().Where(w => w.Symbol.ToLower().Trim() == eDocument.Currency.ToLower().Trim()).FirstOrDefault();
                if (waluta == null)
                {
                    throw new Exception("Nie znaleziono waluty w Subiekcie o symbolu \"" + eDocument.Currency + "\"");
                }
                dok.Dane.Waluta = waluta;
                // A rate of 0 or 1 is treated as not given, and the ERP's own rate is kept.
                if (eDocument.CurrencyExchangeRate != null && eDocument.CurrencyExchangeRate != 0 && eDocument.CurrencyExchangeRate != 1)
                {
                    // Either rate object may be missing, and each one is set only when it exists.
                    // The same rate from the file is used for the document amounts and for VAT.
                    if (dok.Dane.KursWalutyDokumentu != null)
                    {
                        dok.Dane.KursWalutyDokumentu.Kurs = eDocument.CurrencyExchangeRate.Value;
                    }
                    if (dok.Dane.KursWalutyVat != null)
                    {
                        dok.Dane.KursWalutyVat.Kurs = eDocument.CurrencyExchangeRate.Value;
                    }
                }
            }
            #endregion
            #endregion
            #region Pozycje
            // bladJm collects unit failures across the whole loop instead of throwing at the first
            // one. The log then lists every item whose unit is missing before the single exception
            // after the loop.
            bool bladJm = false;
            for (int i = 0; i < eDocument.Items.Count; i++)
            {
                DocumentItem item = eDocument.Items[i];
                // A progress value of -1 leaves the main bar unchanged, because the handler
                // accepts only 0 to 100, while the counter message updates the item count.
                Worker?.ReportProgress(-1, new zenrilor.PreEncjeERP.WiadomoscLoga(i + 1, eDocument.Items.Count, "Nanoszenie pozycji"));
                // Cancellation is checked before each item. The exception reaches the import loop,
                // which logs the document as an error and stops there.
                if (Worker?.CancellationPending ?? false)
                {
                    throw new Exception("Zatrzymano przez użytkownika");
                }
                // In demo mode only the first three items, with indexes 0 to 2, are added.
                if (demo && i > 2)
                {
                    Worker?.ReportProgress(zenrilor.PreEncjeERP.Funkcje.LiczProcent(i, eDocument.Items.Count), new zenrilor.PreEncjeERP.WiadomoscLoga("Wersja testowa - pominięto dodawanie pozycji na dokument [" + item.SKU + "]", zenrilor.PreEncjeERP.ERodzajInfo.Info));
                    continue;
                }
                // A product that cannot be found throws at once. It is not collected like a
                // missing unit, because a position cannot be added without it.
                Asortyment asortyment = ZnajdzTowar(item);
                if (asortyment == null)
                {
                    throw new Exception("Błąd podczas nanoszenia pozycji [" + item.SKU + "] na dokument: nie znaleziono w bazie towaru");
                }
                // The unit is matched by symbol, then by name; IgnorujJm falls back to the base unit.
                var jednostka = asortyment.PodstawowaJednostkaMiaryAsortymentu;
                if (!Ustawienia.IgnorujJm && zenrilor.PreEncjeERP.Funkcje.IsNotEmpty(item.UnitOfMeasure))
                {
                    string jmPlik = item.UnitOfMeasure.Trim().ToLower();
                    // Symbols are tried across all of the product's units before any name, so a
                    // symbol match always beats a name match. Only the unit from the file is
                    // trimmed; the stored symbols and names are compared as they are.
                    jednostka = asortyment.JednostkiMiar.FirstOrDefault(j => j.JednostkaMiary.Symbol.ToLower() == jmPlik)
                        ?? asortyment.JednostkiMiar.FirstOrDefault(j => j.JednostkaMiary.Nazwa.ToLower() == jmPlik);
                    if (jednostka == null)
                    {
                        bladJm = true;
                        Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas dodawania pozycji [" + asortyment.Symbol + "] na dokument: asortyment nie posiada jednostki miary \"" + item.UnitOfMeasure + "\". Należy ją zdefiniować w Subiekcie dla tego asortymentu.", zenrilor.PreEncjeERP.ERodzajInfo.Info));
                        continue;
                    }
                }
                // A missing quantity becomes 1, and the quantity is rounded half away from zero to
                // the unit's precision. For example, 2.345 with precision 2 gives 2.35, and 2.5
                // with precision 0 gives 3.
                var ilosc = decimal.Round(item.Quantity ?? 1, jednostka.Precyzja.Value, MidpointRounding.AwayFromZero);
                var pozycja = (InsERT.Moria.ModelDanych.PozycjaDokumentu)dok.Pozycje.Dodaj(asortyment, ilosc, jednostka);
                // If the ERP placed the new position in another warehouse, it is moved to the
                // selected one. A refused move is ignored, and the quantity is written again
                // afterwards whether or not the move succeeded.
                if (pozycja.MagazynId != wybranyMagazyn.Id)
                {
                    try
                    {
                        pozycja.Magazyn = wybranyMagazyn;
                    }
                    catch (Exception) { }
                    pozycja.Ilosc = ilosc;
                }
                // The VAT rate is taken by symbol or name, else by the numeric rate given as a
                // fraction or a percentage; with no numeric rate, a code such as "23.00" or "23%"
                // is parsed into one, as in the PreDokument overload.
                StawkaVat stawka = null;
                var stawkaLiczba = item.TaxRate;
                if (!string.IsNullOrWhiteSpace(item.TaxCode))
                {
                    var stawkaStr = item.TaxCode.Trim().ToLower();
                    stawka = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Symbol.ToLower() == stawkaStr || x.Nazwa.ToLower() == stawkaStr);
                    // The text is parsed only when neither a symbol nor a name matched and TaxRate
                    // is empty. decimal.TryParse uses the current culture, so the comma put in
                    // place of the dot is read as the decimal separator where the culture uses
                    // one.
                    if (stawka == null && stawkaLiczba == null && decimal.TryParse(stawkaStr.Replace(".", ",").Replace("%", ""), out decimal taxCodeParsed))
                    {
                        stawkaLiczba = taxCodeParsed;
                    }
                }
                if (stawka == null && stawkaLiczba != null)
                {
                    // Both scalings are compared with each rate's Stawka. For example, 0.23 gives
                    // stawka1 = 23 and stawka2 = 0.23, and 23 gives the same pair; a value of
                    // exactly 1 stays 1 in both.
                    var stawka1 = stawkaLiczba.Value < 1 ? stawkaLiczba.Value * 100 : stawkaLiczba.Value;
                    var stawka2 = stawkaLiczba.Value > 1 ? stawkaLiczba.Value / 100 : stawkaLiczba.Value;
                    stawka = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Stawka == stawka1 || x.Stawka == stawka2);
                }
                // The error is thrown only when a rate was given but not matched. An item with
                // neither TaxCode nor TaxRate keeps the rate the ERP assigned. The message prefers
                // TaxCode, and when that is null, TaxRate must be set for the condition to hold.
                if (stawka == null && (item.TaxRate != null || !string.IsNullOrWhiteSpace(item.TaxCode)))
                {
                    throw new Exception("Nie znaleziono w Subiekcie stawki VAT \"" + (item.TaxCode ?? item.TaxRate.ToString()) + "\"");
                }
                if (stawka != null)
                {
                    pozycja.StawkaVat = stawka;
                }
                // ceny: a price with no discount given is also the price after discount, and with no
                // price before the discount, the price after it is copied there too
                if (item.UnitPrice.HasValue)
                {
                    pozycja.Cena.NettoPrzedRabatem = item.UnitPrice.Value;
                    pozycja.Cena.NettoPoRabacie = item.UnitPrice.Value;
                }
                if (item.UnitPriceWithTax.HasValue)
                {
                    pozycja.Cena.BruttoPrzedRabatem = item.UnitPriceWithTax.Value;
                    pozycja.Cena.BruttoPoRabacie = item.UnitPriceWithTax.Value;
                }
                if (item.UnitPriceAfterDiscount.HasValue)
                {
                    // A zero price before discount, whether it was never set or came from a zero
                    // UnitPrice, is replaced by the price after discount. For example, a line with
                    // only UnitPriceAfterDiscount = 80 ends with 80 both before and after
                    // discount.
                    if (pozycja.Cena.NettoPrzedRabatem == 0)
                    {
                        pozycja.Cena.NettoPrzedRabatem = item.UnitPriceAfterDiscount.Value;
                    }
                    pozycja.Cena.NettoPoRabacie = item.UnitPriceAfterDiscount.Value;
                }
                if (item.UnitPriceWithTaxAfterDiscount.HasValue)
                {
                    if (pozycja.Cena.BruttoPrzedRabatem == 0)
                    {
                        pozycja.Cena.BruttoPrzedRabatem = item.UnitPriceWithTaxAfterDiscount.Value;
                    }
                    pozycja.Cena.BruttoPoRabacie = item.UnitPriceWithTaxAfterDiscount.Value;
                }
                // wartości: a line with a total but no unit price (e.g. the shipping cost line)
                // takes its value from the total
                if (item.Amount > 0 && pozycja.Cena.NettoPrzedRabatem <= 0)
                {
                    pozycja.Wartosc.NettoPoRabacie = item.Amount.Value;
                }
                // Gross totals are written both before and after discount, while the net total
                // above is written only after discount.
                if (item.AmountWithTax > 0 && pozycja.Cena.BruttoPrzedRabatem <= 0)
                {
                    pozycja.Wartosc.BruttoPrzedRabatem = item.AmountWithTax.Value;
                    pozycja.Wartosc.BruttoPoRabacie = item.AmountWithTax.Value;
                }
                if (!string.IsNullOrWhiteSpace(item.Description))
                {
                    pozycja.Opis = item.Description;
                }
            }
            // Thrown only after every item has been tried, so the log already names each product
            // with an unknown unit.
            if (bladJm)
            {
                throw new Exception("Towar(y) w nexo mają inne jednostki miar niż te w pliku. Należy je dodać do nexo lub ustawić ich mapowanie w importerze lub włączyć ich ignorowanie.");
            }
            #endregion
            // Przelicz recomputes the totals from the positions. The payment section reads
            // KwotaDoZaplaty, so it must come after this call.
            dok.Przelicz();
            if (!string.IsNullOrWhiteSpace(eDocument.Description))
            {
                dok.Dane.Uwagi = eDocument.Description;
            }
            #region Płatności
            // The as cast gives null when Platnosci does not implement IPlatnosciNaDokumencie, and
            // then no payment is added at all.
            var platnosci = dok.Platnosci as IPlatnosciNaDokumencie;
            if (CzyTypDokMaPlatnosci(eDocument.Type.Value) && platnosci != null)
            {
                decimal doZaplaty = (decimal)dok.Dane.KwotaDoZaplaty;
                // The amount due is multiplied by the document rate when there is one, otherwise
                // by 1, and then rounded to the currency's price precision. For example, 100.005
                // due at rate 4.3 gives 430.0215, and with precision 2 that is 430.02.
                doZaplaty *= (decimal?)dok.Dane.KursWalutyDokumentu?.Kurs ?? 1;
                doZaplaty = decimal.Round(doZaplaty, (int)dok.Dane.Waluta.PrecyzjaCeny, MidpointRounding.AwayFromZero);
                try
                {
                    FormaPlatnosci forma = null;
                    if (!Ustawienia.IgnorujFormePlatnosci && zenrilor.PreEncjeERP.Funkcje.IsNotEmpty(eDocument.PaymentTypeName))
                    {
                        // Only an active form with the same name, ignoring case, is accepted. An
                        // unknown name is logged, and the code then goes on as if no form had been
                        // given.
                        forma = managerFormyPlatnosci.Dane.Wszystkie().FirstOrDefault(x => x.Nazwa.ToLower() == eDocument.PaymentTypeName.Trim().ToLower() && x.Aktywna == true);
                        if (forma == null)
                        {
                            Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Nie znaleziono w nexo formy płatności o nazwie \"" + eDocument.PaymentTypeName + "\". Należy dodać go do słownika w Subiekcie", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                        }
                    }
                    // Cash and assignment forms are paid at once, the others are deferred to the
                    // due date; without a form the ERP's default payments are added.
                    if (forma != null && (forma.TypPlatnosci.Gotowkowy || forma.TypPlatnosci.Cesyjny))
                    {
                        // The payment is created with the converted amount, but its KwotaDokumentu
                        // is set to the amount due in the document currency, as it was before
                        // conversion.
                        platnosci.DodajPlatnoscNatychmiastowa(forma, doZaplaty).KwotaDokumentu = dok.Dane.KwotaDoZaplaty;
                    }
                    else if (forma != null || (!Ustawienia.IgnorujFormePlatnosci && eDocument.PaymentDueDateField != null))
                    {
                        // With no matched form but a due date in the file, the ERP's default
                        // transfer form is used for the deferred payment.
                        var nowaPlatnosc = platnosci.DodajPlatnoscOdroczona(forma ?? managerFormyPlatnosci.DaneDomyslne.Przelew, doZaplaty);
                        if (eDocument.PaymentDueDateField != null)
                        {
                            // ElementAt(0) takes the first payment returned by
                            // DodajPlatnoscOdroczona. The due date and the document amount are set
                            // on that payment only.
                            nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).Termin = eDocument.PaymentDueDateField.Value;
                        }
                        nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KwotaDokumentu = dok.Dane.KwotaDoZaplaty;
                    }
                    else
                    {
                        platnosci.DodajPlatnosciDomyslne();
                    }
                }
                catch (Exception e)
                {
                    // The inner exception is wrapped, so any failure while adding payments stops
                    // the whole document.
                    throw new Exception("Błąd podczas ustawiania formy płatności: " + e.Message);
                }
            }
            #endregion
            #region Sposób dostawy
            // The carrier is matched by name among the ERP's delivery methods; an unknown one is only
            // logged. The delivery name comes from the delivery address, else from the contractor.
            if (CzyTypDokMaSposobDostawy(eDocument.Type.Value))
            {
                if (!string.IsNullOrWhiteSpace(eDocument.Shipping?.Carrier))
                {
                    var sposob = sposobyDostawManager.Dane.Wszystkie().FirstOrDefault(x => x.Nazwa.ToLower() == eDocument.Shipping.Carrier.Trim().ToLower());
                    if (sposob != null)
                    {
                        dok.Dane.SposobDostawy = sposob;
                    }
                    else
                    {
                        Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Nie znaleziono w Subiekcie sposobu dostawy \"" + eDocument.Shipping.Carrier + "\"", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                    }
                }
                // The delivery name is set only when it is not blank; otherwise DostawaNazwa keeps
                // the value the ERP gave.
                string dostawaNazwa = PobierzDostawaNazwa(eDocument.DeliveryAddress, kontrahentData);
                if (!string.IsNullOrWhiteSpace(dostawaNazwa))
                {
                    dok.Dane.DostawaNazwa = dostawaNazwa;
                }
            }
            #endregion
            // The same object that was passed in is returned, now filled; nothing is saved here.
            return dok;
        }
    }
}
