/*
 * Looks up an existing nexo product for an imported PreTowar record, and creates a new product
 * from such a record. ZnajdzTowar picks which PreTowar field to search with, based on
 * Ustawienia.RozpoznajTowaryWg. It hands that value and a search key to the three-argument
 * ZnajdzTowar overload. DodajTowar resolves a VAT rate and a unit of measure through the static
 * managers, fills a new product from the configured kind's template, copies the record's fields
 * into it and saves it. The managers start out null and are used here without checks, so they must
 * be assigned before DodajTowar runs.
 */
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Klienci;
using InsERT.Moria.Kasa;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Slowniki;
using InsERT.Moria.Waluty;
using System;
using System.Linq;
using zenrilor.PreEncjeERP;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// A single static exception object whose message says the sphere is not running. Every
        /// throw of it reuses this same instance.
        /// </summary>
        private static Exception brakSfery = new Exception("Nie można wykonać operacji, ponieważ sfera nie jest uruchomiona.");

        #region Definicje menagerów
        /// <summary>
        /// Every manager used by DodajTowar (managerVat, managerJM, managerAsortymentow,
        /// managerRodzajuAsortymentu, szablony) is dereferenced without a null check, so these
        /// fields must already be assigned.
        /// </summary>
        private static IPodmioty managerPodmiotow = null;
        private static IAsortymenty managerAsortymentow = null;
        private static IStawkiVat managerVat = null;
        private static IPanstwa managerPanstw = null;
        private static IJednostkiMiar managerJM = null;
        private static IRodzajeAsortymentu managerRodzajuAsortymentu = null;
        private static ISzablonyAsortymentu szablony = null;
        private static IFormyPlatnosci managerFormyPlatnosci = null;
        private static IWaluty managerWalut = null;
        private static IDokumentySprzedazy spDokManager = null;
        private static IDokumentyZakupu zakDokManager = null;
        private static IPrzyjeciaZewnetrzne pzManager = null;
        private static IWydaniaZewnetrzne wzManager = null;
        private static IZamowieniaDoDostawcow zdManager = null;
        private static IZamowieniaOdKlientow zkManager = null;
        private static IRozchodyWewnetrzne rwManager = null;
        private static IPrzychodyWewnetrzne pwManager = null;
        private static ISposobyDostaw sposobyDostawManager;
        private static ICentrale centraleManager;
        private static IOddzialy oddzialyManager;
        private static IMagazyny magazynyManager;
        private static InsERT.Moria.ModelDanych.IStatusyDokumentowDaneDomyslne statusyDD;
        private static ITransakcjeHandlowe transVatManager;
        private static IKategorieDokumentow managerKategoriDok = null;
        #endregion

        #region Fukcje pomocnicze
        #region Znajdź Informacje
        /// <summary>
        /// Reads the field named by Ustawienia.RozpoznajTowaryWg and searches with it through the
        /// overload, always passing true. In each single-key case an empty field throws
        /// SystemException, and a value that matches nothing returns the overload's result, which
        /// may be null. Dowolne instead tries many keys and never throws for empty fields.
        /// </summary>
        public static Asortyment ZnajdzTowar(PreTowar preTowar)
        {
            Asortyment asortyment = null;
            switch (Ustawienia.RozpoznajTowaryWg)
            {
                case ERozpoznajTowaryWg.Symbol:
                    if (preTowar.Symbol.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.Symbol, ERozpoznajTowaryWg.Symbol, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Symbol, ponieważ jest on pusty");
                    break;
                case ERozpoznajTowaryWg.KodKreskowy:
                    if (preTowar.KodKreskowy.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.KodKreskowy, ERozpoznajTowaryWg.KodKreskowy, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Kod kreskowy, ponieważ jest on pusty");
                    break;
                case ERozpoznajTowaryWg.NazwaTowaru:
                    if (preTowar.Nazwa.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.Nazwa, ERozpoznajTowaryWg.NazwaTowaru, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Nazwa, ponieważ jest ona pusta");
                    break;
                case ERozpoznajTowaryWg.SymbolUDostawcy:
                    // The dedicated field wins and Symbol is only the fallback. For example, with
                    // SymbolDostawcy empty and Symbol "A1", "A1" is searched under the
                    // SymbolUDostawcy key. The check passes if either field is filled. Opis, Uwagi
                    // and the PW cases follow the same pattern.
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.SymbolDostawcy.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.SymbolDostawcy.IsNotEmpty() ? preTowar.SymbolDostawcy : preTowar.Symbol, ERozpoznajTowaryWg.SymbolUDostawcy, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Symbol u Dostawcy, ponieważ jest on pusty");
                    break;
                case ERozpoznajTowaryWg.Opis:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.Opis.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.Opis.IsNotEmpty() ? preTowar.Opis : preTowar.Symbol, ERozpoznajTowaryWg.Opis, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Opis, ponieważ jest on pusty");
                    break;
                case ERozpoznajTowaryWg.Uwagi:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.Uwagi.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.Uwagi.IsNotEmpty() ? preTowar.Uwagi : preTowar.Symbol, ERozpoznajTowaryWg.Uwagi, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Uwagi, ponieważ jest ono puste");
                    break;
                // PW1 through PW8 all read the same PoleWlasne field. Only the key passed to the
                // overload differs.
                case ERozpoznajTowaryWg.PW1:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW1, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 1, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW2:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW2, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 2, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW3:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW3, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 3, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW4:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW4, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 4, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW5:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW5, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 5, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW6:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW6, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 6, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW7:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW7, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 7, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW8:
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol, ERozpoznajTowaryWg.PW8, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne 8, ponieważ jest ono puste");
                    break;
                case ERozpoznajTowaryWg.PW_dowolne:
                    // Only this case lowercases the value before searching.
                    if (preTowar.Symbol.IsNotEmpty() || preTowar.PoleWlasne.IsNotEmpty())
                        asortyment = ZnajdzTowar((preTowar.PoleWlasne.IsNotEmpty() ? preTowar.PoleWlasne : preTowar.Symbol).ToLower(), ERozpoznajTowaryWg.PW_dowolne, true);
                    else
                        throw new SystemException(
                            $"Nie można wyszukać towaru polu Pole własne, ponieważ jest ono puste");
                    break;
                // Tries searches in a fixed order and returns the first non-null result. The order
                // is: Symbol, then barcode, supplier symbol, name, own field, Symbol against own
                // fields, description and remarks, then Opis, then Uwagi. Empty fields are skipped
                // instead of throwing, so an all-empty record returns null.
                case ERozpoznajTowaryWg.Dowolne:
                    if (preTowar.Symbol.IsNotEmpty())
                    {
                        asortyment = ZnajdzTowar(preTowar.Symbol, ERozpoznajTowaryWg.Symbol, true);
                        if (asortyment != null) return asortyment;
                        // Still uses the Symbol key. When SymbolDostawcy is empty, this repeats
                        // the search just above with the same value.
                        asortyment = ZnajdzTowar(preTowar.SymbolDostawcy.IsNotEmpty() ? preTowar.SymbolDostawcy : preTowar.Symbol, ERozpoznajTowaryWg.Symbol, true);
                        if (asortyment != null) return asortyment;

                    }

                    if (preTowar.KodKreskowy.IsNotEmpty())
                    {
                        asortyment = ZnajdzTowar(preTowar.KodKreskowy, ERozpoznajTowaryWg.KodKreskowy, true);
                        if (asortyment != null) return asortyment;
                    }

                    if (preTowar.SymbolDostawcy.IsNotEmpty())
                    {
                        asortyment = ZnajdzTowar(preTowar.SymbolDostawcy, ERozpoznajTowaryWg.SymbolUDostawcy, true);
                        if (asortyment != null) return asortyment;
                    }

                    if (preTowar.Nazwa.IsNotEmpty())
                    {
                        asortyment = ZnajdzTowar(preTowar.Nazwa, ERozpoznajTowaryWg.NazwaTowaru, true);
                        if (asortyment != null) return asortyment;
                    }

                    if (preTowar.PoleWlasne.IsNotEmpty())
                    {
                        // Unlike the PW_dowolne case, the value is passed here without
                        // lowercasing.
                        asortyment = ZnajdzTowar(preTowar.PoleWlasne, ERozpoznajTowaryWg.PW_dowolne, true);
                        if (asortyment != null) return asortyment;
                    }

                    if (preTowar.Symbol.IsNotEmpty())
                    {
                        // Symbol is searched again under other keys, in case the importer put the
                        // identifier into Symbol.
                        asortyment = ZnajdzTowar(preTowar.Symbol, ERozpoznajTowaryWg.PW_dowolne, true);
                        if (asortyment != null) return asortyment;

                        asortyment = ZnajdzTowar(preTowar.Symbol, ERozpoznajTowaryWg.Opis, true);
                        if (asortyment != null) return asortyment;

                        asortyment = ZnajdzTowar(preTowar.Symbol, ERozpoznajTowaryWg.Uwagi, true);
                        if (asortyment != null) return asortyment;
                    }

                    if (preTowar.Opis.IsNotEmpty())
                    {
                        asortyment = ZnajdzTowar(preTowar.Opis, ERozpoznajTowaryWg.Opis, true);
                        if (asortyment != null) return asortyment;
                    }

                    if (preTowar.Uwagi.IsNotEmpty())
                    {
                        asortyment = ZnajdzTowar(preTowar.Uwagi, ERozpoznajTowaryWg.Uwagi, true);
                        // The last attempt returns its result directly, null included.
                        return asortyment;
                    }

                    return asortyment;
                default:
                    // A setting value not handled above throws a plain Exception.
                    throw new Exception("Nie znaleziono klucza według, którego ma być wyszukiwany towar; ");
            }

            // Reached only by the single-key cases after their break. Dowolne returns from inside
            // its own case.
            return asortyment;
        }
        #endregion Znajdź Informacje

        /// <summary>
        /// Creates and saves a new product from the record. Every failure throws, so the method
        /// returns true or throws and never returns false. On each throwing path after creation the
        /// new product is disposed before the throw. Note that preTowar.JM, and on a missing rate
        /// preTowar.Vat, may be rewritten in the caller's object.
        /// </summary>
        public static bool DodajTowar(PreTowar preTowar)
        {
            StawkaVat vat;
            // A blank Vat uses managerVat.Podstawowa. Otherwise the text is normalised and matched
            // by symbol, name or numeric rate.
            if (!string.IsNullOrWhiteSpace(preTowar.Vat))
            {
                var podstStawkaVAT = preTowar.Vat;
                // Strips "%", turns dots into commas and drops trailing zero decimals, longest run
                // first. For example, "23.00%" becomes "23,00", and removing ",00" leaves "23".
                podstStawkaVAT = podstStawkaVAT.Replace("%", "");
                podstStawkaVAT = podstStawkaVAT.Replace(".", ",");
                podstStawkaVAT = podstStawkaVAT.Replace(",000000", "");
                podstStawkaVAT = podstStawkaVAT.Replace(",00000", "");
                podstStawkaVAT = podstStawkaVAT.Replace(",0000", "");
                podstStawkaVAT = podstStawkaVAT.Replace(",000", "");
                podstStawkaVAT = podstStawkaVAT.Replace(",00", "");
                podstStawkaVAT = podstStawkaVAT.Replace(",0", "");
                // These two replacements act anywhere in the string, not only at the end. "0,"
                // turns "0,23" into "23", and "0.08" ends up as "08" after the ",0" step.
                podstStawkaVAT = podstStawkaVAT.Replace("00", "");
                podstStawkaVAT = podstStawkaVAT.Replace("0,", "");
                // The first rate whose symbol or name equals the normalised text, ignoring case.
                vat = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Symbol.ToLower() == podstStawkaVAT.ToLower() || x.Nazwa.ToLower() == podstStawkaVAT.ToLower());
                if (vat == null)
                {
                    try
                    {
                        // decimal.Parse uses the current culture's number format. stawka1 is
                        // scaled to a percent when below 1, and stawka2 to a fraction when above
                        // 1. For "23" this gives 23 and 0.23, so either stored form matches. A
                        // parse failure is swallowed and leaves vat null, which leads to the throw
                        // further down.
                        decimal stawka1 = decimal.Parse(podstStawkaVAT), stawka2 = stawka1;

                        if (stawka1 < 1) stawka1 = stawka1 * 100;
                        if (stawka2 > 1) stawka2 = stawka2 / 100;

                        // Whichever of the two forms the database uses for Stawka is accepted.
                        vat = managerVat.Dane.Wszystkie().Where(x => x.Stawka == stawka1 || x.Stawka == stawka2).FirstOrDefault();
                    }
                    catch (Exception) { }
                }
            }
            else
                vat = managerVat.Podstawowa;


            // A blank unit defaults to "szt", and the default is written back into the caller's
            // preTowar.
            if (string.IsNullOrWhiteSpace(preTowar.JM))
                preTowar.JM = "szt";

            // Matches by symbol or name, ignoring case. It falls back to any alias of a unit. A
            // null jm here leads to a new unit being created below.
            var jm = managerJM.Dane.Wszystkie().Where(x => x.Symbol.ToLower() == preTowar.JM.ToLower() || x.Nazwa.ToLower() == preTowar.JM.ToLower()).FirstOrDefault();
            if (jm == null)
                jm = managerJM.Dane.Wszystkie().Where(x => x.Aliasy.Any(a => a.Alias.ToLower() == preTowar.JM.ToLower())).FirstOrDefault();



            // The kind is set before the template fill. If RodzajAsor is none of the five handled
            // values, neither a kind nor a template is applied.
            IAsortyment asorty = managerAsortymentow.Utworz();
            switch (Ustawienia.RodzajAsor)
            {
                case ERodzajAsor.Towar:
                    asorty.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Towar;
                    asorty.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Towar);
                    break;
                case ERodzajAsor.Komplet:
                    asorty.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Komplet;
                    asorty.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Komplet);
                    break;
                case ERodzajAsor.Usluga:
                    asorty.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Usluga;
                    asorty.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Usluga);
                    break;
                case ERodzajAsor.Opakowanie:
                    asorty.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Opakowanie;
                    asorty.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Opakowanie);
                    break;
                case ERodzajAsor.Oplata:
                    asorty.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Oplata;
                    asorty.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Oplata);
                    break;
            }
            // Symbol and name are only overwritten when non-blank. Otherwise the template's values
            // remain.
            if (!string.IsNullOrWhiteSpace(preTowar.Symbol))
            {
                asorty.Dane.Symbol = preTowar.Symbol;
            }
            if (!string.IsNullOrWhiteSpace(preTowar.Nazwa))
            {
                asorty.Dane.Nazwa = preTowar.Nazwa;
            }

            // Setting KodCN can throw. The failure is reported to Worker as a warning and the
            // product is still saved without it. With no Worker the error is dropped.
            try
            {
                if (!string.IsNullOrWhiteSpace(preTowar.KodCN))
                {
                    asorty.Dane.KodCN = preTowar.KodCN;
                }
            }
            catch (Exception e)
            {
                Worker?.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas ustawiania kodu CN dla pozycji [{asorty.Dane.Symbol}]: {e.Message}", ERodzajInfo.Ostrzezenie));
            }

            // The same rate is used for both sales and purchases.
            if (vat != null)
            {
                asorty.Dane.StawkaVatSprzedaz = vat;
                asorty.Dane.StawkaVatKupno = vat;
            }
            else
            {
                // A null rate is replaced with "" so the message reads cleanly. Throwing here
                // happens before Zapisz, so the product is released and not saved.
                if (preTowar.Vat == null) preTowar.Vat = "";
                asorty.Dispose();
                throw new Exception($"Stawka VAT: {preTowar.Vat} nie istnieje w bazie nexo. Dodaj stawkę.");
            }

            // The base unit is switched only when its Id differs from the template's current base
            // unit.
            if (jm != null)
            {
                if (asorty.Dane.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Id != jm.Id)
                    asorty.JednostkiMiary.UstawPodstawowaJednostkeMiary(jm);
            }
            else
            {
                // An unknown unit is created with its symbol and name both set to the given text
                // and a precision of 0. The using block disposes it whether or not it is saved.
                using (var jnowa = managerJM.Utworz())
                {
                    jnowa.Dane.Symbol = preTowar.JM;
                    jnowa.Dane.Nazwa = preTowar.JM;
                    jnowa.Dane.Precyzja = 0;
                    if (jnowa.Zapisz())
                        asorty.JednostkiMiary.UstawPodstawowaJednostkeMiary(jnowa.Dane);
                    else
                    {
                        // On failure the unit's errors are written out and the unsaved product is
                        // disposed. The exception message then takes its text from
                        // Rozszerzenia.getBledy().
                        jnowa.WypiszBledy();
                        asorty.Dispose();
                        throw new Exception($"Nie udało się dodać jednostki miary \"{preTowar.JM}\". Błąd z nexo: {Rozszerzenia.getBledy()}");
                    }
                }
            }

            // The barcode is added to the base unit's list and also made that unit's primary
            // barcode.
            if (preTowar.KodKreskowy.IsNotEmpty())
            {
                var kodKreskowy = new KodKreskowy
                {
                    Kod = preTowar.KodKreskowy
                };
                asorty.Dane.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Add(kodKreskowy);
                asorty.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy = kodKreskowy;
            }

            // The list price is always copied, even when it is zero.
            asorty.Dane.CenaEwidencyjna = preTowar.CenaKartotekowaNetto;
            // A failure setting PKWiU is swallowed silently, unlike KodCN, which logs a warning.
            try
            {
                if (!string.IsNullOrWhiteSpace(preTowar.PKWiU))
                {
                    asorty.Dane.PKWiU = preTowar.PKWiU;
                }
            }
            catch (Exception e)
            { }

            // If saving fails, the errors are written out, the product is disposed and an
            // exception carries Rozszerzenia.getBledy() to the caller.
            if (!asorty.Zapisz())
            {
                asorty.WypiszBledy();

                asorty.Dispose();
                asorty = null;
                throw new Exception(Rozszerzenia.getBledy());
            }
            // The success message reads asorty.Dane, so it must come before the Dispose below.
            Worker?.ReportProgress(-1, new WiadomoscLoga($"Dodano asortyment: [{asorty.Dane.Symbol}] {asorty.Dane.Nazwa}", ERodzajInfo.Sukces));

            // The product object is released after a successful save. The saved record is not
            // returned, only true.
            asorty.Dispose();
            asorty = null;

            return true;
        }
        #endregion Fukcje pomocnicze
    }
}
