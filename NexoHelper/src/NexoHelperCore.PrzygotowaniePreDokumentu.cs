/*
 * Fills an already created ERP document, passed in as `dynamic`, from an intermediate
 * `PreDokument` and returns the same object. The header is set first: place of entry, numbers, VAT
 * flags, transaction type, OSS data, subtitle, category, warehouse and currency. Positions are
 * added next, each with its unit, rounded quantity, VAT rate, prices, values and delivery code.
 * Then come the advance, the recalculation and the notes, and payments are built last from the
 * recalculated amount to pay. It relies on shared static state: `Worker` for logging, progress and
 * cancellation, the `manager*` lookups, `Ustawienia` and `sfera`. Optional header fields that fail
 * only log a warning, while missing dictionary entries and fatal errors throw an `Exception` with
 * a prefixed message.
 */
using System;
using System.Data;
using System.Linq;

using InsERT.Moria.ModelDanych;
using InsERT.Moria.Dokumenty.Logistyka;
using System.Security.Cryptography;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// When `demo` is true, only the first three products (indices 0, 1 and 2) are added and
        /// the rest are logged and skipped. `jednostkaOrganizacyjna` is optional and changes the
        /// document only when it is given. Any thrown exception aborts the whole preparation, so a
        /// caller gets either a fully filled document or an error.
        /// </summary>
        public static dynamic PrzygotujDokument(bool demo, dynamic dok, zenrilor.PreEncjeERP.PreDokument preDokument, Magazyn wybranyMagazyn, JednostkaOrganizacyjna jednostkaOrganizacyjna = null)
        {
            #region inicjalizacja dokumentu
            #region MiejsceWprowadzenia
            // With no unit passed, the document keeps whatever place of entry it already had.
            if (jednostkaOrganizacyjna != null)
            {
                dok.Dane.MiejsceWprowadzenia = jednostkaOrganizacyjna;
            }
            #endregion
            #region Numer
            // Only a positive number is applied; null or 0 leaves the document's own numbering in
            // place.
            if (preDokument.Numer != null && preDokument.Numer > 0)
            {
                try
                {
                    dok.Dane.NumerWewnetrzny.Numer = (int)preDokument.Numer;
                    // The value is read back after writing, because the ERP can keep a different
                    // number without failing. Throwing here sends that case into the same warning
                    // path as a refused write, and the document keeps its own number.
                    if (dok.Dane.NumerWewnetrzny.Numer != (int)preDokument.Numer) 
                    {
                        throw new Exception("Numer niemożliwy do nadania");
                    }
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Subiekt nie zezwolił na ustawienie numeru \"" + preDokument.Numer + "\": " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            #endregion
            #region NumerZewnetrzny
            // A null, empty or whitespace-only external number is skipped, so it never overwrites
            // an existing one.
            if (preDokument.NumerZewnetrzny != null && preDokument.NumerZewnetrzny.Trim() != string.Empty)
            {
                try
                {
                    dok.Dane.NumerZewnetrzny = preDokument.NumerZewnetrzny;
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas ustawiania numeru zewnętrznego: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            #endregion
            #region MetodaKasowa
            // Only an explicit true asks for the cash method. False or null leave the document's
            // default untouched.
            if (preDokument.MetodaKasowa!=null && (bool)preDokument.MetodaKasowa == true)
            {
                try
                {
                    // The document type is checked first, so a type that doesn't allow the cash
                    // method produces a warning instead of an exception.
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
            #endregion
            #region PodzielonaPlatnosc
            // Unlike the cash method, an explicit false is written here and clears the
            // split-payment requirement. Only null leaves the default as it is.
            if (preDokument.PodzielonaPlatnosc != null)
            {
                try
                {
                    if ((bool)preDokument.PodzielonaPlatnosc == true)
                    {
                        if (dok.Dane.DozwolonyDlaPlatnosciPodzielonej() == true)
                        {
                            dok.Dane.WymagaPodzielonejPlatnosci = true;
                        }
                        else
                        {
                            Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Dla tego typu dokumentu nie można ustawić podzielonej płatności", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                        }
                    }
                    else if ((bool)preDokument.PodzielonaPlatnosc == false)
                    {
                        dok.Dane.WymagaPodzielonejPlatnosci = false;
                    }
                }
                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas ustawiania podzielonej płatności: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
            }
            #endregion
            #region RodzajTransakcjiVAT
            // The enum value is mapped through `GetTransakcjaHandlowa`. A null result keeps the
            // current transaction. Unlike the header fields above, a failure here is rethrown and
            // ends the import.
            if (preDokument.RodzajTransakcjiVAT != null )
            {
                try
                {
                    var trans = GetTransakcjaHandlowa((zenrilor.PreEncjeERP.ERodzajTransakcjiVAT)preDokument.RodzajTransakcjiVAT);
                    if (trans != null)
                    {
                        dok.Dane.TransakcjaHandlowa = trans;
                    }
                }
                catch (Exception e) { throw new Exception("Błąd podczas próby ustawienia transakcji handlowej VAT: " + e.Message); }
            }
            #endregion
            #region Oss
            try
            {
                // Pobierz zmienne z obiektu PreDokument
                string panstwoRozpoczeciaWysylki = preDokument.PanstwoRozpoczeciaWysylki;
                string panstwoKonsumenta = preDokument.PanstwoKonsumenta;
                string informacjeDodatkowe = preDokument.InformacjeDodatkowe;

                // Jeśli nazwa kraju nie jest pusta, ustaw wartość w PanstwoRozpoczeciaWysylki
                if (!string.IsNullOrWhiteSpace(panstwoRozpoczeciaWysylki))
                {
                    var panstwoRozpoczecia = GetPanstwo(panstwoRozpoczeciaWysylki);
                    if (panstwoRozpoczecia == null)
                    {
                        throw new Exception($"Nie znaleziono w Subiekcie kraju rozpoczęcia o nazwie \"{panstwoRozpoczeciaWysylki}\"");
                    }
                    dok.Dane.InformacjaTransakcjiWSTO.PanstwoRozpoczeciaWysylki = panstwoRozpoczecia;
                }

                // Jeśli nazwa kraju nie jest pusta, ustaw wartość w PanstwoKonsumenta
                if (!string.IsNullOrWhiteSpace(panstwoKonsumenta))
                {
                    var panstwoZakonczenia = GetPanstwo(panstwoKonsumenta);
                    if (panstwoZakonczenia == null)
                    {
                        throw new Exception($"Nie znaleziono w Subiekcie kraju zakończenia dostawy o nazwie \"{panstwoKonsumenta}\"");
                    }
                    dok.Dane.InformacjaTransakcjiWSTO.PanstwoKonsumenta = panstwoZakonczenia;
                }

                // Jeśli informacje dodatkowe nie są puste, ustaw wartość w DodatkoweInformacje
                if (!string.IsNullOrWhiteSpace(informacjeDodatkowe))
                {
                    dok.Dane.InformacjaTransakcjiWSTO.DodatkoweInformacje = informacjeDodatkowe;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas próby ustawienia transakcji handlowej VAT OSS: " + e.Message);
            }
            #endregion
            #region Podtytul
            // A subtitle made only of whitespace is ignored.
            if (preDokument.Podtytul != null && preDokument.Podtytul.Trim() != String.Empty)
            {
                dok.Dane.Podtytul = preDokument.Podtytul;
            }
            #endregion
            // The category is matched by name without regard to case, and the first match wins. An
            // unknown name only logs a warning and the document stays without that category.
            if (!string.IsNullOrEmpty(preDokument.Kategoria))
            {
                var kategorie = managerKategoriDok.Dane.Wszystkie();
                var kategoria = kategorie.FirstOrDefault(x => x.Nazwa.ToLower() == preDokument.Kategoria.ToLower());
                if (kategoria != null)
                {
                    dok.Dane.KategoriaDokumentu = kategoria;
                }
                else
                {
                    Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Nie znaleziono w Subiekcie kategorii dokumentu \"" + preDokument.Kategoria + "\"", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                }
            }
            dok.Dane.Magazyn = wybranyMagazyn;
            #region Waluta
            // An empty currency, or "PLN" or "zł" in any case and with surrounding spaces, keeps
            // the document's default currency. Any other symbol must exist in the currency list,
            // otherwise the import fails.
            if (!string.IsNullOrWhiteSpace(preDokument.Waluta) && preDokument.Waluta.ToLower().Trim() != "pln" && preDokument.Waluta.ToLower().Trim() != "zł")
            {
                var waluty = managerWalut.Dane.Wszystkie();
                var waluta = waluty.Where(w => w.Symbol.ToLower().Trim() == preDokument.Waluta.ToLower().Trim()).FirstOrDefault();
                if (waluta != null)
                {
                    dok.Dane.Waluta = waluta;
                    try
                    {
                        if (preDokument.WalutaKurs != null)
                        {
                            // A rate of 0 or 1 counts as not given and leaves the ERP's own rate.
                            // For example, 4.3215 is written to both the document rate and the VAT
                            // rate, but only to the rate objects that exist.
                            if (preDokument.WalutaKurs != 0 && preDokument.WalutaKurs != 1)
                            {
                                // ustalamy kurs waluty dokumentu
                                if (dok.Dane.KursWalutyDokumentu != null)
                                {
                                    dok.Dane.KursWalutyDokumentu.Kurs = preDokument.WalutaKurs.Value;
                                }
                                // ustalamy kurs waluty VAT
                                if (dok.Dane.KursWalutyVat != null)
                                {
                                    dok.Dane.KursWalutyVat.Kurs = preDokument.WalutaKurs.Value;
                                }
                            }
                        }
                    }
                    catch (Exception e) { throw new Exception("Błąd podczas ustawiania kursu waluty: " + e.Message); }
                }
                else
                {
                    throw new Exception("Nie znaleziono waluty w Subiekcie o symbolu \"" + preDokument.Waluta + "\"");
                }
            }
            #endregion
            #endregion
            #region Pozycje
            // `pozycja` is reset for each product, so a product whose unit isn't found leaves it
            // null and skips all position settings below.
            InsERT.Moria.ModelDanych.PozycjaDokumentu pozycja;
            bool bladJm = false;
            for (int i = 0; i < preDokument.Produkty.Count; i++)
            {
                // Progress is reported as the 1-based position out of the total count, before any
                // work is done on that product.
                Worker?.ReportProgress(-1, new zenrilor.PreEncjeERP.WiadomoscLoga(i + 1, preDokument.Produkty.Count, "Nanoszenie pozycji"));
                if (Worker?.CancellationPending ?? false)
                {
                    throw new Exception("Zatrzymano przez użytkownika");
                }
                // Because the test is `i > 2`, ten products in demo mode give three added
                // positions and seven info messages.
                if (demo && i > 2)
                {
                    Worker?.ReportProgress(zenrilor.PreEncjeERP.Funkcje.LiczProcent(i, preDokument.Produkty.Count), new zenrilor.PreEncjeERP.WiadomoscLoga("Wersja testowa - pominięto dodawanie pozycji na dokument [" + preDokument.Produkty[i].Towar.Symbol + "]", zenrilor.PreEncjeERP.ERodzajInfo.Info));
                    continue;
                }
                Asortyment asortyment = null;
                try
                {
                    asortyment = ZnajdzTowar(preDokument.Produkty[i].Towar);
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas wyszukiwania asortymentu: " + e.Message);
                }
                if (asortyment != null)
                {
                    pozycja = null;
                    string jmPlik = zenrilor.PreEncjeERP.Funkcje.IsNotEmpty(preDokument.Produkty[i].JM) ? preDokument.Produkty[i].JM : preDokument.Produkty[i].Towar.JM;
                    if (Ustawienia.IgnorujJm)
                    {
                        jmPlik = null;
                    }
                    if (zenrilor.PreEncjeERP.Funkcje.IsNotEmpty(jmPlik))
                    {
                        // The unit is matched on its symbol first and then on its name, both
                        // without regard to case, against the trimmed file value.
                        var jednostkaMiaryAsortymentu = asortyment.JednostkiMiar.Where(j => j.JednostkaMiary.Symbol.ToLower() == jmPlik.Trim().ToLower()).FirstOrDefault();
                        if (jednostkaMiaryAsortymentu == null)
                        {
                            jednostkaMiaryAsortymentu = asortyment.JednostkiMiar.Where(j => j.JednostkaMiary.Nazwa.ToLower() == jmPlik.Trim().ToLower()).FirstOrDefault();
                        }
                        // A missing unit adds no position for this product and is logged as Info.
                        // The loop goes on so that the other products are checked too.
                        if (jednostkaMiaryAsortymentu == null)
                        {
                            bladJm = true;
                            Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Błąd podczas dodawania pozycji [" + asortyment.Symbol + "] na dokument: asortyment nie posiada jednostki miary \"" + jmPlik + "\". Należy ją zdefiniować w Subiekcie dla tego asortymentu.", zenrilor.PreEncjeERP.ERodzajInfo.Info));
                        }
                        else
                        {
                            // The quantity is rounded to the unit's precision, halves away from
                            // zero. With precision 2, 2.345 becomes 2.35; with precision 0, 0.5
                            // becomes 1.
                            var iloscZaokraglona = decimal.Round(preDokument.Produkty[i].Ilosc, jednostkaMiaryAsortymentu.Precyzja.Value, MidpointRounding.AwayFromZero);
                            pozycja = (InsERT.Moria.ModelDanych.PozycjaDokumentu)dok.Pozycje.Dodaj(asortyment, iloscZaokraglona, jednostkaMiaryAsortymentu);
                        }
                    }
                    else
                    {
                        // With no usable unit name, the product's base unit and its precision are
                        // used.
                        var iloscZaokraglona = decimal.Round(preDokument.Produkty[i].Ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu.Precyzja.Value, MidpointRounding.AwayFromZero);
                        pozycja = (InsERT.Moria.ModelDanych.PozycjaDokumentu)dok.Pozycje.Dodaj(asortyment, iloscZaokraglona, asortyment.PodstawowaJednostkaMiaryAsortymentu);
                    }
                    if (pozycja != null)
                    {
                        // The rounding is repeated with the unit actually on the position, and
                        // this value is used for all quantity and value writes below.
                        var iloscZaokraglona = decimal.Round(preDokument.Produkty[i].Ilosc, pozycja.JednostkaMiaryAs.Precyzja.Value, MidpointRounding.AwayFromZero);
                        // If the position took a different warehouse, it is moved to the chosen
                        // one and any error is ignored. The rounded quantity is then written again
                        // after the move.
                        if (pozycja.MagazynId != wybranyMagazyn.Id)
                        {
                            try
                            {
                                pozycja.Magazyn = wybranyMagazyn;
                            }
                            catch (Exception) { }
                            pozycja.Ilosc = iloscZaokraglona;
                        }
                        // ustawienie VAT
                        // jeżeli mamy nazwę/symbol stawki VAT, to ją próbujemy ustawić
                        StawkaVat stawka = null;
                        // A VAT rate is looked up by symbol or name first. Failing that, and only
                        // if no numeric `Vat` is given, the text is parsed: "23%" becomes 23,
                        // which is over 1, so it turns into 0.23. Among equal rates, the one with
                        // the highest Id wins.
                        if (!string.IsNullOrWhiteSpace(preDokument.Produkty[i].VatSymbol))
                        {
                            var stawkaStr = preDokument.Produkty[i].VatSymbol.ToLower();
                            stawka = managerVat.Dane.Wszystkie().Where(x => x.Symbol.ToLower() == stawkaStr || x.Nazwa.ToLower() == stawkaStr).FirstOrDefault();
                            // sprawdzamy czy nie ma stawki podanej jako 23% i próbujemy wyszukać 0.23
                            if (stawka == null && preDokument.Produkty[i].Vat == null)
                            {
                                // The dot is replaced with a comma before parsing, so "0.23" reads
                                // as a fraction only under a culture that uses a comma as its
                                // decimal separator.
                                if (decimal.TryParse(stawkaStr.Trim().Replace(".", ",").Replace("%", ""), out decimal taxCodeParsed))
                                {
                                    if (taxCodeParsed > 1)
                                    {
                                        taxCodeParsed = taxCodeParsed / 100;
                                    }
                                    stawka = managerVat.Dane.Wszystkie().Where(x => x.Stawka == taxCodeParsed).OrderByDescending(x => x.Id).FirstOrDefault();
                                }
                            }
                            // An unknown VAT text is fatal only when there is no numeric `Vat` to
                            // try next.
                            if (stawka == null && preDokument.Produkty[i].Vat == null)
                            {
                                throw new Exception("Nie znaleziono w Subiekcie stawki VAT \"" + preDokument.Produkty[i].VatSymbol + "\"");
                            }
                        }
                        // jeżeli nie znaleziono ani symbolu ani nazwy stawki VAT
                        if (stawka == null && preDokument.Produkty[i].Vat != null)
                        {
                            var stawka1 = (decimal)preDokument.Produkty[i].Vat;
                            var stawka2 = (decimal)preDokument.Produkty[i].Vat;
                            if (stawka1 < 1)
                            {
                                stawka1 *= 100;
                            }
                            if (stawka2 > 1)
                            {
                                stawka2 /= 100;
                            }
                            stawka = managerVat.Dane.Wszystkie().Where(x => x.Stawka == stawka1 || x.Stawka == stawka2).FirstOrDefault();
                            if (stawka == null && preDokument.Produkty[i].Vat != null)
                            {
                                throw new Exception("Nie znaleziono w Subiekcie stawki VAT \"" + stawka1 + "\"");
                            }
                        }
                        // If no rate was given at all, the position keeps the rate the ERP
                        // assigned when it was added.
                        if (stawka != null)
                        {
                            pozycja.StawkaVat = stawka;
                        }
                        // ceny
                        if (preDokument.Produkty[i].CenaNettoPrzedRabatem > -1)
                        {
                            pozycja.Cena.NettoPrzedRabatem = preDokument.Produkty[i].CenaNettoPrzedRabatem;
                        }
                        if (preDokument.Produkty[i].CenaBruttoPrzedRabatem > -1)
                        {
                            pozycja.Cena.BruttoPrzedRabatem = preDokument.Produkty[i].CenaBruttoPrzedRabatem;
                        }
                        // When the price before discount is still 0, the price after discount
                        // fills it as well. For example, a net after-discount price of 50 alone
                        // sets both prices to 50, so no discount appears.
                        if (preDokument.Produkty[i].CenaNettoPoRabacie > -1)
                        {
                            if (pozycja.Cena.NettoPrzedRabatem == 0)
                            {
                                pozycja.Cena.NettoPrzedRabatem = preDokument.Produkty[i].CenaNettoPoRabacie;
                            }
                            pozycja.Cena.NettoPoRabacie = preDokument.Produkty[i].CenaNettoPoRabacie;
                        }
                        // The same rule is applied to gross prices as to net prices.
                        if (preDokument.Produkty[i].CenaBruttoPoRabacie > -1)
                        {
                            if (pozycja.Cena.BruttoPrzedRabatem == 0)
                            {
                                pozycja.Cena.BruttoPrzedRabatem = preDokument.Produkty[i].CenaBruttoPoRabacie;
                            }
                            pozycja.Cena.BruttoPoRabacie = preDokument.Produkty[i].CenaBruttoPoRabacie;
                        }
                        // wartości
                        var wartNetto = preDokument.Produkty[i].WartoscCalejPozycjiNettoZRabatem;
                        if (wartNetto <= 0 && preDokument.Produkty[i].WartoscCalejPozycjiNetto > 0)
                        {
                            wartNetto = preDokument.Produkty[i].WartoscCalejPozycjiNetto;
                        }
                        // A net total of 0 is also written here, unlike the gross total, which
                        // must be positive.
                        if (wartNetto > -1)
                        {
                            // When no unit price is set, it is derived from the total, e.g. 100 /
                            // 3 = 33.333...; the total is then set separately, so it stays exact
                            // despite rounding. A zero quantity leaves the price unset.
                            if (pozycja.Cena.NettoPrzedRabatem <= 0 && iloscZaokraglona != 0)
                            {
                                pozycja.Cena.NettoPoRabacie = wartNetto / iloscZaokraglona;
                            }
                            pozycja.Wartosc.NettoPoRabacie = wartNetto;
                        }
                        // The gross total follows the same fallback as the net total, from the
                        // discounted total to the undiscounted one.
                        var wartBrutto = preDokument.Produkty[i].WartoscCalejPozycjiBruttoZRabatem;
                        if (wartBrutto <= 0 && preDokument.Produkty[i].WartoscCalejPozycjiBrutto > 0)
                        {
                            wartBrutto = preDokument.Produkty[i].WartoscCalejPozycjiBrutto;
                        }
                        if (wartBrutto > 0)
                        {
                            // The rounded quantity is set again before and after the gross
                            // before-discount value is written, so the final gross value is
                            // applied with the file's quantity.
                            if (pozycja.Ilosc != iloscZaokraglona)
                            {
                                pozycja.Ilosc = iloscZaokraglona;
                            }
                            // The gross value before discount is filled only while it is empty, so
                            // it can't overwrite an amount already set by the prices.
                            if (pozycja.Wartosc.BruttoPrzedRabatem <= 0)
                            {
                                pozycja.Wartosc.BruttoPrzedRabatem = wartBrutto;
                            }
                            if (pozycja.Ilosc != iloscZaokraglona)
                            {
                                pozycja.Ilosc = iloscZaokraglona;
                            }
                            pozycja.Wartosc.BruttoPoRabacie = wartBrutto;
                        }

                        // opis pozycji
                        if (!string.IsNullOrWhiteSpace(preDokument.Produkty[i].OpisPozycji))
                        {
                            // A description made only of whitespace leaves the position's
                            // description unchanged.
                            pozycja.Opis = preDokument.Produkty[i].OpisPozycji;
                        }
                        // A delivery code is used only for the outbound or inbound document types
                        // listed below. For any other type it is silently ignored.
                        if (!string.IsNullOrWhiteSpace(preDokument.Produkty[i].KodDostawy))
                        {
                            if (
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.WydanieMMwew || // "MM Wewnętrzne"
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.WydanieMMzewn || // "MM Przekazanie" (zewnętrzne)
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.WydanieMMPrzedwstepneWewn || // "Przesunięcie Międzymagazynowe Wewnętrzne"
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.WydanieMMPrzedwstepneZewn // "Przesunięcie Międzymagazynowe Zewnętrzne"
                            )
                            {
                                try
                                {
                                    // For outbound transfers, every breakdown entry is first set
                                    // to zero and then the whole quantity goes to the entry with a
                                    // matching code, so the stock comes from that one delivery. A
                                    // missing code, or any error, is logged as a warning and the
                                    // position stays as it is.
                                    using (var rozbicie = (IRozbiciePozycjiRozchodowe)pozycja.ObslugaRozbiciaPozycji.RozpocznijRozbicieRozchodowe())
                                    {
                                        var pozycjaZRoz = rozbicie.Pozycje.FirstOrDefault(p => p.KodDostawy == preDokument.Produkty[i].KodDostawy);
                                        if (pozycjaZRoz != null)
                                        {
                                            foreach (InsERT.Moria.Dokumenty.Logistyka.IPozycjaRozbiciaRozchodowa pozycjaRozbiciaRozchodowa in rozbicie.Pozycje)
                                            {
                                                pozycjaRozbiciaRozchodowa.Ilosc = 0;
                                            }
                                            pozycjaZRoz.Ilosc = iloscZaokraglona;
                                            rozbicie.ZakonczRozbicie();
                                        }
                                        else
                                        {
                                            throw new Exception("Nie znaleziono wolnej dyspozycji o kodzie dostawy \"" + preDokument.Produkty[i].KodDostawy + "\"");
                                        }
                                    }
                                }
                                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("[" + (pozycja.AsortymentWybrany?.Symbol) + "] błąd dodawania kodu dostawy: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
                            }
                            if (
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.PC ||
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.PR ||
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.PZ ||
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.KOR_PZ ||
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.PZMMwew ||
                                preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.PZMMzewn
                            )
                            {
                                try
                                {
                                    // For inbound types, the first breakdown entry receives the
                                    // quantity and the code from the file. `First()` throws when
                                    // the breakdown is empty, and that case ends up as a warning
                                    // too.
                                    using (var rozbicie = (IRozbiciePozycjiPrzyjeciowe)pozycja.ObslugaRozbiciaPozycji.RozpocznijRozbiciePrzyjeciowe())
                                    {
                                        var pozycjaZRoz = rozbicie.Pozycje.First();
                                        pozycjaZRoz.Ilosc = iloscZaokraglona;
                                        pozycjaZRoz.KodDostawy = preDokument.Produkty[i].KodDostawy;
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                catch (Exception e) { Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("[" + (pozycja.AsortymentWybrany?.Symbol) + "] błąd dodawania kodu dostawy: " + e.Message, zenrilor.PreEncjeERP.ERodzajInfo.Warning)); }
                            }
                        }
                    }
                }
                else
                {
                    // Any product not found in the database is fatal, unlike a missing unit, which
                    // is collected and reported after the loop.
                    throw new Exception("Błąd podczas nanoszenia pozycji [" + preDokument.Produkty[i].Towar.Symbol + "] na dokument: nie znaleziono w bazie towaru");
                }
            }
            // This runs only after every product was tried, so the log already names each product
            // whose unit was missing.
            if (bladJm)
            {
                throw new Exception("Towar(y) w nexo mają inne jednostki miar niż te w pliku. Należy je dodać do nexo lub ustawić ich mapowanie w importerze lub włączyć ich ignorowanie.");
            }
            #endregion
            #region Zaliczki i wpłaty

            // An advance is applied only for a Rachunek with a positive paid amount. The advance
            // value and the distribution function id are stored on the document first, and the
            // split over positions runs only if the factory can find that function.
            if (preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.Rachunek && preDokument.WartoscWplacona > 0)
            {
                //ustawiamy zaliczkę
                var fabrykaFunkcji = sfera.PodajObiektTypu<IFabrykaFunkcjiRozdzielajacychZaliczkeNaPozycje>();
                (dok as IDokumentSprzedazy).Dane.AspektZaliczki.Zaliczka = preDokument.WartoscWplacona;

                Guid idRozdzielarki = new Guid("FF809F2F-8136-44DC-A088-46C1FFBA114D");
                (dok as IDokumentSprzedazy).Dane.AspektZaliczki.FunkcjaRozdzielajacaZaliczke = idRozdzielarki;

                if (fabrykaFunkcji.SprobujZnalezc(idRozdzielarki, out IFunkcjaRozdzielajacaZaliczkeNaPozycje rozdzielarka))
                {
                    rozdzielarka.RozdzielZaliczke(dok.Dane);
                }
            }
            dok.Przelicz();

            #endregion
            // Notes are set after recalculation and only when they are not blank.
            if (!string.IsNullOrWhiteSpace(preDokument.Uwagi))
            {
                dok.Dane.Uwagi = preDokument.Uwagi;
            }
            #region Płatności
            // Payments are built only for document types that `CzyTypDokMaPlatnosci` accepts.
            // `.Value` throws if `TypDokumentu` is null, and a document whose payments are not
            // `IPlatnosciNaDokumencie` is skipped.
            if (CzyTypDokMaPlatnosci(preDokument.TypDokumentu.Value))
            {
                var platnosci = dok.Platnosci as IPlatnosciNaDokumencie;
                if (platnosci != null)
                {

                    // The amount to pay is converted with the document rate (or 1 when there is no
                    // rate object) and rounded to the currency's price precision. For example,
                    // 123.45 × 4.3215 = 533.489175 becomes 533.49.
                    decimal doZaplaty = (decimal)dok.Dane.KwotaDoZaplaty;
                    doZaplaty *= (decimal?)dok.Dane.KursWalutyDokumentu?.Kurs ?? 1;
                    doZaplaty = decimal.Round(doZaplaty, (int)dok.Dane.Waluta.PrecyzjaCeny, MidpointRounding.AwayFromZero);
                    // The payment's document amount is the unconverted amount to pay. For a Rachunek
                    // with an advance, the amount paid replaces both.
                    var kwotaDokumentu = dok.Dane.KwotaDoZaplaty;
                    if (preDokument.TypDokumentu == zenrilor.PreEncjeERP.ETypDokumentu_HandloMag.Rachunek && preDokument.WartoscWplacona > 0)
                    {
                        doZaplaty = (decimal)((InsERT.Moria.Dokumenty.Logistyka.IDokumentSprzedazy)dok).Dane.AspektZaliczki.Zaliczka;
                        kwotaDokumentu = doZaplaty;
                    }
                    // With `IgnorujFormePlatnosci` set, the file's payment data is not used and
                    // the ERP's default payments are added instead.
                    if (!Ustawienia.IgnorujFormePlatnosci)
                    {
                        #region Dodawanie płatności

                        
                        try
                        {
                            if (zenrilor.PreEncjeERP.Funkcje.IsNotEmpty(preDokument.RodzajPlatnosci))
                            {
                                // A payment form matches only if it is active and its name equals
                                // the file value, without regard to case.
                                FormaPlatnosci formaPlatnosci = managerFormyPlatnosci.Dane.Wszystkie().Where(x =>
                                    x.Nazwa.ToLower() == preDokument.RodzajPlatnosci.ToLower() && x.Aktywna == true
                                    ).FirstOrDefault();
                                // "kredyt kupiecki" or "przelew" with no active form of that name
                                // falls back to a deferred form. The default transfer form is
                                // tried first, then the first active deferred form whose name
                                // contains "przelew" or "odroczony"; if neither exists, the import
                                // fails.
                                if (formaPlatnosci == null && (preDokument.RodzajPlatnosci.ToLower() == "kredyt kupiecki" || preDokument.RodzajPlatnosci.ToLower() == "przelew"))
                                {
                                    // brak formy o podanej nazwie - szukamy formy odroczonej zastępczej
                                    DateTime termin = preDokument.TerminPlatnosci ?? preDokument.DataUtworzenia;
                                    FormaPlatnosci formaZastepcza = managerFormyPlatnosci.DaneDomyslne.Przelew;
                                    if (formaZastepcza == null)
                                    {
                                        formaZastepcza = managerFormyPlatnosci.Dane.Wszystkie().FirstOrDefault(x =>
                                            x.Aktywna && x.TypPlatnosci.Odroczony == true && (x.Nazwa.ToLower().Contains("przelew") || x.Nazwa.ToLower().Contains("odroczony")));
                                    }
                                    if (formaZastepcza == null)
                                    {
                                        throw new Exception("Nie istnieje forma płatności pozwalająca na przypisanie odroczonej płatności. Dodaj formę płatności typu odroczonego o nazwie zawierającej \"Przelew\" lub \"Odoczony\"");
                                    }
                                    var nowaPlatnosc = platnosci.DodajPlatnoscOdroczona(formaZastepcza, doZaplaty);
                                    // A deferred add returns a collection, and only its first
                                    // payment has its due date, rate and document amount changed.
                                    // The due date falls back to the creation date.
                                    nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).Termin = termin;
                                    if (dok.Dane.KursWalutyDokumentu != null)
                                    {
                                        try
                                        {
                                            nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KursWalutyDokumentu.Kurs = (decimal)dok.Dane.KursWalutyDokumentu.Kurs;
                                        }
                                        catch (Exception) { }
                                    }
                                    // The payment's document amount is set to the unconverted
                                    // amount to pay (or the advance), while the amount passed when
                                    // the payment was created is the converted one.
                                    nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KwotaDokumentu = kwotaDokumentu;
                                }
                                else if (formaPlatnosci != null)
                                {
                                    // Cash and cession forms create an immediate payment, and
                                    // every other form creates a deferred one.
                                    if (formaPlatnosci.TypPlatnosci.Gotowkowy || formaPlatnosci.TypPlatnosci.Cesyjny)
                                    {
                                        var nowaPlatnosc = platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci, doZaplaty);
                                        if (dok.Dane.KursWalutyDokumentu != null)
                                        {
                                            try
                                            {
                                                nowaPlatnosc.KursWalutyDokumentu.Kurs = (decimal)dok.Dane.KursWalutyDokumentu.Kurs;
                                            }
                                            catch (Exception) { }
                                        }
                                        nowaPlatnosc.KwotaDokumentu = kwotaDokumentu;
                                    }
                                    else
                                    {
                                        var nowaPlatnosc = platnosci.DodajPlatnoscOdroczona(formaPlatnosci, doZaplaty);
                                        // For a deferred named form, the due date, rate and
                                        // document amount are applied only when a due date is
                                        // given. Otherwise the payment stays as
                                        // `DodajPlatnoscOdroczona` created it.
                                        if (preDokument.TerminPlatnosci != null)
                                        {
                                            nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).Termin = (DateTime)preDokument.TerminPlatnosci;
                                            if (dok.Dane.KursWalutyDokumentu != null)
                                            {
                                                try
                                                {
                                                    nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KursWalutyDokumentu.Kurs = (decimal)dok.Dane.KursWalutyDokumentu.Kurs;
                                                }
                                                catch (Exception) { }
                                            }
                                            nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KwotaDokumentu = kwotaDokumentu;
                                        }
                                    }
                                }
                                else
                                {
                                    // An unknown form name that is not one of the fallback names
                                    // logs a warning and adds the default payments, so the
                                    // document still has payments.
                                    Worker?.ReportProgress(0, new zenrilor.PreEncjeERP.WiadomoscLoga("Nie znaleziono w nexo formy płatności o nazwie \"" + preDokument.RodzajPlatnosci + "\". Należy dodać go do słownika w Subiekcie", zenrilor.PreEncjeERP.ERodzajInfo.Warning));
                                    platnosci.DodajPlatnosciDomyslne();
                                }
                            }
                            else
                            {
                                // With no form name, a deferred payment on the default transfer
                                // form is added. Its date, rate and document amount are adjusted
                                // only when a due date exists.
                                if (preDokument.TerminPlatnosci != null)
                                {

                                    var nowaPlatnosc = platnosci.DodajPlatnoscOdroczona(managerFormyPlatnosci.DaneDomyslne.Przelew, doZaplaty);
                                    nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).Termin = (DateTime)preDokument.TerminPlatnosci;
                                    if (dok.Dane.KursWalutyDokumentu != null)
                                    {
                                        try
                                        {
                                            nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KursWalutyDokumentu.Kurs = (decimal)dok.Dane.KursWalutyDokumentu.Kurs;
                                        }
                                        catch (Exception) { }
                                    }
                                    nowaPlatnosc.ElementAt<PlatnoscDokumentu>(0).KwotaDokumentu = kwotaDokumentu;
                                }
                                else
                                {
                                    platnosci.DodajPlatnoscOdroczona(managerFormyPlatnosci.DaneDomyslne.Przelew, doZaplaty);
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            throw new Exception("Błąd podczas ustawiania formy płatności: " + e.Message);
                        }
                        #endregion
                    }
                    else
                    {
                        platnosci.DodajPlatnosciDomyslne();
                    }
                }
            }
            #endregion
            // The same object passed in as `dok` is returned, now filled. No save call is made in
            // this method.
            return dok;
        }
    }
}
