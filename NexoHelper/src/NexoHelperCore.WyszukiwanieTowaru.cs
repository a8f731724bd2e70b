/*
 * Finds one stock item (Asortyment) by a single chosen attribute. The attribute can be the symbol,
 * barcode, name, supplier symbol, description, remarks, one of eight custom fields, or any custom
 * field. The value is compared case-insensitively against that attribute on every item from the
 * shared managerAsortymentow source, and items in the recycle bin are skipped. One match returns
 * the item and no match returns null. Several matches throw, except in the symbol search, which
 * takes the first. An empty input value either throws or returns null, depending on the
 * zwrocWyjatekGdyPuste flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zenrilor.PreEncjeERP;
using InsERT.Moria.ModelDanych;


namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        #region wyszukiwane towary
        /// <summary>
        /// Funkcja, która przyjmuje wartość (np. symbol towaru) i enuma wskazującego po jakiej wartości szukać
        /// czy po symbolu, czy po PW1 czy po EAN.
        /// Jeżeli nie znaleziono towaru, zwracane jest null.
        /// </summary>
        public static InsERT.Moria.ModelDanych.Asortyment ZnajdzTowar(string wartosc, ERozpoznajTowaryWg klucz, bool zwrocWyjatekGdyPuste = true)
        {
            // Stays null unless a branch accepts a match, so any path that neither throws nor
            // finds an item ends by returning null.
            Asortyment towar = null;

            // Every case follows the same pattern: check that the value is not empty, filter all
            // items by the chosen attribute and by not being in the recycle bin, then decide by
            // match count. An empty value throws only when zwrocWyjatekGdyPuste is true; otherwise
            // the case reaches break with towar still null.
            switch (klucz)
            {
                // Symbol search, the only case that does not count its matches.
                case ERozpoznajTowaryWg.Symbol:
                    if (wartosc.IsNotEmpty())
                    {
                        // Both sides are lowered before comparing, so the value "ABC" finds an
                        // item whose symbol is "abc". FirstOrDefault takes the first match without
                        // counting, so duplicate symbols never raise an error here, and no match
                        // gives null.
                        towar = managerAsortymentow.Dane.Wszystkie().Where(x => x.Symbol.ToLower() == wartosc.ToLower() && x.IsInRecycleBin == false).FirstOrDefault();
                    }
                    else
                    {
                        if (zwrocWyjatekGdyPuste)
                        {
                            // With zwrocWyjatekGdyPuste at its default of true, an empty symbol is
                            // treated as a caller error rather than a not-found result.
                            throw new System.SystemException("Puste pole symbol");
                        }
                    }
                    break;

                // Barcode search looks both at the base unit and at every unit of measure of the
                // item.
                case ERozpoznajTowaryWg.KodKreskowy:
                    if (wartosc.IsNotEmpty())
                    {
                        // An item matches if the value equals the main barcode of its base unit,
                        // the main barcode of any of its units, or any additional barcode of any
                        // unit. The filter runs once per item, so an item that matches in several
                        // of these places is still listed once.
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => (a.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod.ToLower() == wartosc.ToLower()
                                || a.JednostkiMiar.Any(j => j.PodstawowyKodKreskowy.Kod.ToLower() == wartosc.ToLower())
                                || a.JednostkiMiar.Any(j => j.KodyKreskowe.Any(k => k.Kod.ToLower() == wartosc.ToLower())))
                                && a.IsInRecycleBin == false).ToList();

                        // The results are put in a list so the count can be checked. If two items
                        // share the barcode, the method throws "Istnieje 2 towarów o takim kodzie
                        // kreskowym (...)" and returns nothing. Zero matches leave towar null.
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów o takim kodzie kreskowym (" + wartosc + ").\n");
                    }
                    else
                    {

                        // Same empty-input rule as in the symbol case: throw when the flag is
                        // true, otherwise fall through and return null.
                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Kodu Kreskowego");
                        }
                    }
                    break;
                // Name search requires the whole name to match, ignoring case; a partial name
                // finds nothing.
                case ERozpoznajTowaryWg.NazwaTowaru:
                    if (wartosc.IsNotEmpty())
                    {
                        // Only items whose full Nazwa equals the value after lowering both sides
                        // are kept.
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.Nazwa.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();

                        // Two items with the same name make the lookup ambiguous, so the method
                        // throws instead of choosing one.
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów o takiej nazwie (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Nazwa; ");
                        }
                    }
                    break;

                // Supplier-symbol search compares against the symbol stored in each of the item's
                // per-party data entries; the error text names a supplier or producer.
                case ERozpoznajTowaryWg.SymbolUDostawcy:
                    if (wartosc.IsNotEmpty())
                    {
                        // Any() means one matching entry among the item's parties is enough. An
                        // item carrying the same symbol for two parties is still one entry in the
                        // list.
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.DaneAsortymentuDlaPodmiotow.Any(d => d.Symbol.ToLower() == wartosc.ToLower())
                            && a.IsInRecycleBin == false)
                            .ToList();

                        // Several different items with this supplier symbol cause an error;
                        // exactly one is returned.
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów o takiem symbolu u dostawcy lub producenta (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Symbolu dostawcy");
                        }
                    }
                    break;

                // Description search matches only when the whole Opis text equals the value,
                // ignoring case.
                case ERozpoznajTowaryWg.Opis:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.Opis.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();

                        // The duplicate rule is the same as in the name search: more than one
                        // match throws with the count in the message.
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z takim opisem (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Opis towaru");
                        }
                    }
                    break;

                // Remarks search compares the whole Uwagi text, ignoring case.
                case ERozpoznajTowaryWg.Uwagi:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.Uwagi.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();

                        // One match is returned, several throw, none leaves null.
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z takimi uwagami (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Uwagi towaru");
                        }
                    }
                    break;

                // The PW1 to PW8 cases are identical except for which custom field of PolaWlasne
                // is compared and the field number in their messages.
                case ERozpoznajTowaryWg.PW1:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne1.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();

                        // For example, if two items both have PoleWlasne1 set to "x", the method
                        // throws "Istnieje 2 towarów z taką wartością w Polu własnym nr 1 (x)".
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 1 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 1");
                        }
                    }
                    break;
                // Same search against the second custom field.
                case ERozpoznajTowaryWg.PW2:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne2.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();

                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 2 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 2");
                        }
                    }
                    break;

                // Same search against the third custom field.
                case ERozpoznajTowaryWg.PW3:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne3.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();

                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 3 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 3");
                        }
                    }
                    break;
                // Same search against the fourth custom field.
                case ERozpoznajTowaryWg.PW4:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne4.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 4 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 4");
                        }
                    }
                    break;

                // Same search against the fifth custom field.
                case ERozpoznajTowaryWg.PW5:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne5.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 5 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 5");
                        }
                    }
                    break;
                // Same search against the sixth custom field.
                case ERozpoznajTowaryWg.PW6:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne6.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 6 (" + wartosc + ").\n");
                    }
                    else
                    {
                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 6");
                        }
                    }
                    break;

                // Same search against the seventh custom field.
                case ERozpoznajTowaryWg.PW7:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne7.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 7 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 7");
                        }
                    }
                    break;
                // Same search against the eighth custom field.
                case ERozpoznajTowaryWg.PW8:
                    if (wartosc.IsNotEmpty())
                    {
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            a => a.PolaWlasne.PoleWlasne8.ToLower() == wartosc.ToLower()
                            && a.IsInRecycleBin == false)
                            .ToList();
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym nr 8 (" + wartosc + ").\n");
                    }
                    else
                    {

                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne 8");
                        }
                    }
                    break;
                // Searches all eight custom fields at once and succeeds when exactly one item has
                // the value in any of them.
                case ERozpoznajTowaryWg.PW_dowolne:
                    if (wartosc.IsNotEmpty())
                    {
                        // The value is lowered once here so the comparisons below use it directly.
                        // As a result, the error message further down shows the lowered value, not
                        // the caller's original spelling.
                        wartosc = wartosc.ToLower();
                        // An item matches if any one of its eight custom fields equals the value.
                        // One item matching in two fields is still counted once, but two items
                        // that each match in a different field count as two and cause an error.
                        List<Asortyment> towary = managerAsortymentow.Dane.Wszystkie().Where(
                            e => (e.PolaWlasne.PoleWlasne1.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne2.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne3.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne4.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne5.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne6.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne7.ToLower() == wartosc
                                || e.PolaWlasne.PoleWlasne8.ToLower() == wartosc)
                            && e.IsInRecycleBin == false)
                            .ToList();
                        // The count rule is the same as in the single-field cases.
                        if (towary.Count == 1)
                            towar = towary.First();
                        else
                            if (towary.Count > 1)
                            throw new System.SystemException("Istnieje " + towary.Count + " towarów z taką wartością w Polu własnym (" + wartosc + ").\n");
                    }
                    else
                    {

                        // An empty value for the any-field search follows the same flag rule as
                        // the other cases.
                        if (zwrocWyjatekGdyPuste)
                        {
                            throw new System.SystemException("Puste pole Pole własne");
                        }
                    }
                    break;

                // Reached for any ERozpoznajTowaryWg value that has no case here.
                default:
                    // Unlike the other errors, this throws a plain Exception rather than
                    // SystemException, which matters to callers that catch by exception type.
                    throw new System.Exception("Nie znaleziono klucza według, którego ma być wyszukiwany towar; ");
            }

            // Reached only when no exception was thrown; holds the single match, or null for no
            // match or for an empty value with the flag set to false.
            return towar;
        }
        #endregion
    }
}
