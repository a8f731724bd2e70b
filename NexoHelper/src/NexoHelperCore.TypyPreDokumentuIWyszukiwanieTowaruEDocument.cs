/*
 * Helpers on the shared NexoHelperCore class that check incoming document data against the ERP.
 * One helper looks up an existing document by external number for a given party and warehouse.
 * Three helpers say, for each ETypDokumentu_HandloMag value, whether a party, payments or a
 * delivery method apply. The last helper finds the product for an EDI DocumentItem. The document
 * lookup reads the static managers zakDokManager, zkManager, pzManager and zdManager, and the
 * product search is driven by the Ustawienia.RozpoznajTowaryWg setting and delegates each attempt
 * to a string-based ZnajdzTowar overload.
 */
using erpLinker_EDI_XML;
using InsERT.Moria.ModelDanych;
using System;
using System.Linq;
using zenrilor.PreEncjeERP;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Returns the full internal signature (NumerWewnetrzny.PelnaSygnatura) of the first stored
        /// document with the same party, warehouse and external number, or null if none is found,
        /// an input is missing, or the type has no case below.
        /// </summary>
        public static String SprawdzCzyIstniejeDokument(zenrilor.PreEncjeERP.PreDokument preDokument, Podmiot podmiot,
            Magazyn magazyn)
        {
            // The ?. chain turns a null PodajNumer into null instead of throwing. Trimming and
            // lowercasing here, together with ToLower().Trim() on the stored value, makes the
            // match ignore case and outer spaces: " FV/12 " becomes "fv/12" and matches a stored
            // "Fv/12".
            var numerDok = preDokument.PodajNumer?.Trim()?.ToLower();

            // A blank number, a null party or a null warehouse skips every query and falls through
            // to return null.
            if (!string.IsNullOrWhiteSpace(numerDok) && podmiot != null && magazyn != null)
                switch (preDokument.TypDokumentu)
                {
                    // WZ documents are searched in zakDokManager. Each case filters on Podmiot.Id,
                    // MagazynId and the normalised NumerZewnetrzny.
                    case ETypDokumentu_HandloMag.WZ:
                        var dokz = zakDokManager.Dane.Wszystkie().Where(x =>
                                x.Podmiot.Id == podmiot.Id &&
                                x.MagazynId == magazyn.Id && x.NumerZewnetrzny.ToLower().Trim() == numerDok)
                            .FirstOrDefault();
                        if (dokz != null)
                            return dokz.NumerWewnetrzny.PelnaSygnatura;

                        break;
                    // RO is searched in zkManager, the same collection and filter as the ZK case
                    // below.
                    case ETypDokumentu_HandloMag.RO:
                        var dokzk = zkManager.Dane.Wszystkie().Where(x =>
                                x.Podmiot.Id == podmiot.Id &&
                                x.MagazynId == magazyn.Id && x.NumerZewnetrzny.ToLower().Trim() == numerDok)
                            .FirstOrDefault();
                        if (dokzk != null)
                            return dokzk.NumerWewnetrzny.PelnaSygnatura;

                        break;
                    case ETypDokumentu_HandloMag.ZK:
                        var dokZK = zkManager.Dane.Wszystkie().Where(x =>
                                x.Podmiot.Id == podmiot.Id &&
                                x.MagazynId == magazyn.Id && x.NumerZewnetrzny.ToLower().Trim() == numerDok)
                            .FirstOrDefault();
                        if (dokZK != null)
                            return dokZK.NumerWewnetrzny.PelnaSygnatura;

                        break;
                        
                    // ZS and the following ZP case both query pzManager with the same filter, so
                    // they return the same result for the same inputs.
                    case ETypDokumentu_HandloMag.ZS:
                        var dokpz = pzManager.Dane.Wszystkie().Where(x =>
                                x.Podmiot.Id == podmiot.Id &&
                                x.MagazynId == magazyn.Id && x.NumerZewnetrzny.ToLower().Trim() == numerDok)
                            .FirstOrDefault();
                        if (dokpz != null)
                            return dokpz.NumerWewnetrzny.PelnaSygnatura;

                        break;
                    case ETypDokumentu_HandloMag.ZP:
                        var dokzp = pzManager.Dane.Wszystkie().Where(x =>
                                x.Podmiot.Id == podmiot.Id && x.MagazynId == magazyn.Id &&
                                x.NumerZewnetrzny.ToLower().Trim() == numerDok)
                            .FirstOrDefault();

                        if (dokzp != null)
                            return dokzp.NumerWewnetrzny.PelnaSygnatura;

                        break;
                    // ZD documents are searched in zdManager. Types with no case, such as FZ or
                    // PZ, leave the switch without a query.
                    case ETypDokumentu_HandloMag.ZD:
                        var dokzd = zdManager.Dane.Wszystkie().Where(x =>
                                x.Podmiot.Id == podmiot.Id && x.MagazynId == magazyn.Id &&
                                x.NumerZewnetrzny.ToLower().Trim() == numerDok)
                            .FirstOrDefault();

                        if (dokzd != null)
                            return dokzd.NumerWewnetrzny.PelnaSygnatura;

                        break;
                }

            // null means no matching document was found or no check was made. A caller cannot tell
            // these cases apart from the return value.
            return null;
        }

        /// <summary>
        /// Maps a document type to whether it needs a party (Podmiot). Fourteen types return true:
        /// ZK, FZ, ZF, ZM, WZ, ZN, RK, ZS, ZP, ZW, DM, DP, ZD and RO. PA, RH, KZ and PZ return
        /// false explicitly, and any other value reaches the final return false.
        /// </summary>
        public static bool CzyWymagaPodmiotu(ETypDokumentu_HandloMag type)
        {
            if (type == ETypDokumentu_HandloMag.ZK)
                return true;
            if (type == ETypDokumentu_HandloMag.FZ)
                return true;
            if (type == ETypDokumentu_HandloMag.ZF)
                return true;
            if (type == ETypDokumentu_HandloMag.ZM)
                return true;
            if (type == ETypDokumentu_HandloMag.WZ)
                return true;
            if (type == ETypDokumentu_HandloMag.ZN)
                return true;
            if (type == ETypDokumentu_HandloMag.PA)
                return false;
            if (type == ETypDokumentu_HandloMag.RH)
                return false;
            if (type == ETypDokumentu_HandloMag.RK)
                return true;
            if (type == ETypDokumentu_HandloMag.KZ)
                return false;
            if (type == ETypDokumentu_HandloMag.ZS)
                return true;
            if (type == ETypDokumentu_HandloMag.ZP)
                return true;
            if (type == ETypDokumentu_HandloMag.ZW)
                return true;
            if (type == ETypDokumentu_HandloMag.PZ)
                return false;
            if (type == ETypDokumentu_HandloMag.DM)
                return true;
            if (type == ETypDokumentu_HandloMag.DP)
                return true;
            if (type == ETypDokumentu_HandloMag.ZD)
                return true;
            if (type == ETypDokumentu_HandloMag.RO)
                return true;
            // Reached only by types not tested above. A newly added enum value therefore counts as
            // not needing a party until it is listed.
            return false;
        }

        /// <summary>
        /// Only PZ, KZ and PA are treated as having no payments. Every other value returns true,
        /// including types that this file does not list anywhere.
        /// </summary>
        public static bool CzyTypDokMaPlatnosci(ETypDokumentu_HandloMag type)
        {
            if (type == ETypDokumentu_HandloMag.PZ)
                return false;
            if (type == ETypDokumentu_HandloMag.KZ)
                return false;
            if (type == ETypDokumentu_HandloMag.PA)
                return false;
            return true;
        }

        /// <summary>
        /// Returns true only for FZ, ZF, ZM, ZK, RO, DM and DP. Every other type, including WZ and
        /// ZD, returns false.
        /// </summary>
        public static bool CzyTypDokMaSposobDostawy(ETypDokumentu_HandloMag type)
        {
            if (type == ETypDokumentu_HandloMag.FZ)
                return true;
            if (type == ETypDokumentu_HandloMag.ZF)
                return true;
            if (type == ETypDokumentu_HandloMag.ZM)
                return true;
            if (type == ETypDokumentu_HandloMag.ZK)
                return true;
            if (type == ETypDokumentu_HandloMag.RO)
                return true;
            if (type == ETypDokumentu_HandloMag.DM)
                return true;
            if (type == ETypDokumentu_HandloMag.DP)
                return true;
            return false;
        }

        /// <summary>
        /// Looks up the product for one document line using the field chosen by
        /// Ustawienia.RozpoznajTowaryWg. Each attempt calls the string-based ZnajdzTowar overload
        /// with a search key, a mode and true. Single-field modes throw SystemException when their
        /// input is empty. The Dowolne mode tries several fields in turn and may return null
        /// without throwing.
        /// </summary>
        public static Asortyment ZnajdzTowar(DocumentItem preTowar)
        {
            Asortyment towar = null;

            // The setting is read on every call, so changing it affects the next line that is
            // searched.
            switch (Ustawienia.RozpoznajTowaryWg)
            {
                // Symbol and SymbolUDostawcy both take their key from SKU, but pass a different
                // mode to the overload.
                case ERozpoznajTowaryWg.Symbol:
                    if (preTowar.SKU.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU, ERozpoznajTowaryWg.Symbol, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Symbol, ponieważ jest on pusty");

                    break;
                case ERozpoznajTowaryWg.KodKreskowy:
                    if (preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.EAN, ERozpoznajTowaryWg.KodKreskowy, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Kod kreskowy, ponieważ jest on pusty");

                    break;
                case ERozpoznajTowaryWg.NazwaTowaru:
                    if (preTowar.Name.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.Name, ERozpoznajTowaryWg.NazwaTowaru, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Nazwa, ponieważ jest ona pusta");

                    break;
                case ERozpoznajTowaryWg.SymbolUDostawcy:
                    if (preTowar.SKU.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU, ERozpoznajTowaryWg.SymbolUDostawcy, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Symbol u Dostawcy, ponieważ jest on pusty");

                    break;
                // Opis and the Uwagi case below prefer Description and fall back to SKU. With
                // Description empty and SKU "A-100", the search runs on "A-100" in Opis mode.
                case ERozpoznajTowaryWg.Opis:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.Description.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.Description.IsNotEmpty() ? preTowar.Description : preTowar.SKU,
                            ERozpoznajTowaryWg.Opis, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Opis, ponieważ jest on pusty");

                    break;
                case ERozpoznajTowaryWg.Uwagi:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.Description.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.Description.IsNotEmpty() ? preTowar.Description : preTowar.SKU,
                            ERozpoznajTowaryWg.Uwagi, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Uwagi, ponieważ jest ono puste");

                    break;
                // PW1 to PW8 take SKU if it is not empty, otherwise EAN, and differ only in the
                // mode passed on. The exception is thrown only when both fields are empty.
                case ERozpoznajTowaryWg.PW1:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW1, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 1, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW2:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW2, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 2, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW3:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW3, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 3, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW4:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW4, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 4, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW5:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW5, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 5, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW6:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW6, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 6, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW7:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW7, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 7, ponieważ jest ono puste");

                    break;
                case ERozpoznajTowaryWg.PW8:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar(preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN,
                            ERozpoznajTowaryWg.PW8, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne 8, ponieważ jest ono puste");

                    break;
                // Unlike PW1 to PW8, the chosen key is lowercased before the search. For example,
                // SKU "AB-7" is searched as "ab-7".
                case ERozpoznajTowaryWg.PW_dowolne:
                    if (preTowar.SKU.IsNotEmpty() || preTowar.EAN.IsNotEmpty())
                        towar = ZnajdzTowar((preTowar.SKU.IsNotEmpty() ? preTowar.SKU : preTowar.EAN).ToLower(),
                            ERozpoznajTowaryWg.PW_dowolne, true);
                    else
                        throw new SystemException(
                            "Nie można wyszukać towaru polu Pole własne, ponieważ jest ono puste");

                    break;
                // Tries each field in order SKU, EAN, Name, Description, and within a field tries
                // specific modes before PW_dowolne. Each break leaves the whole switch at the
                // first hit. For example, with SKU empty and EAN found by KodKreskowy, Name and
                // Description are never tried.
                case ERozpoznajTowaryWg.Dowolne:
                    if (preTowar.SKU.IsNotEmpty())
                    {
                        // In this mode the PW_dowolne attempts receive the value as given, not
                        // lowercased as in the PW_dowolne case above.
                        towar = ZnajdzTowar(preTowar.SKU, ERozpoznajTowaryWg.Symbol, true);
                        if (towar != null)
                            break;
                        towar = ZnajdzTowar(preTowar.SKU, ERozpoznajTowaryWg.PW_dowolne, true);
                        if (towar != null)
                            break;
                    }

                    // An empty field is skipped, not rejected. If every field is empty or nothing
                    // matches, towar stays null, or holds the result of the last attempt made.
                    if (preTowar.EAN.IsNotEmpty())
                    {
                        towar = ZnajdzTowar(preTowar.EAN, ERozpoznajTowaryWg.KodKreskowy, true);
                        if (towar != null)
                            break;
                        towar = ZnajdzTowar(preTowar.EAN, ERozpoznajTowaryWg.PW_dowolne, true);
                        if (towar != null)
                            break;
                    }

                    if (preTowar.Name.IsNotEmpty())
                    {
                        towar = ZnajdzTowar(preTowar.Name, ERozpoznajTowaryWg.NazwaTowaru, true);
                        if (towar != null)
                            break;
                        towar = ZnajdzTowar(preTowar.Name, ERozpoznajTowaryWg.PW_dowolne, true);
                        if (towar != null)
                            break;
                    }

                    // Description is tried in three modes: Opis, then Uwagi, then PW_dowolne. The
                    // PW_dowolne result is kept whether or not it found anything.
                    if (preTowar.Description.IsNotEmpty())
                    {
                        towar = ZnajdzTowar(preTowar.Description, ERozpoznajTowaryWg.Opis, true);
                        if (towar != null)
                            break;
                        towar = ZnajdzTowar(preTowar.Description, ERozpoznajTowaryWg.Uwagi, true);
                        if (towar != null)
                            break;
                        towar = ZnajdzTowar(preTowar.Description, ERozpoznajTowaryWg.PW_dowolne, true);
                    }

                    break;
                // Any setting value without a case here is rejected with a plain Exception rather
                // than SystemException.
                default:
                    throw new Exception("Nie znaleziono klucza według, którego ma być wyszukiwany towar; ");
            }

            // A null result can come only from the overload or from the Dowolne path. Every
            // empty-input case in the single-field modes has already thrown.
            return towar;
        }
    }
}
