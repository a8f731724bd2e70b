/*
 * Creates one new assortment item in the nexo database from an incoming document line, then saves
 * it and logs it. DodajTowar resolves a VAT rate and picks the item kind and template. It fills in
 * the symbol, name, VAT rates, unit of measure, barcode, price and the PKWiU, CN and GTU fields.
 * All of this goes through static managers that the partial class shares. The two ZnajdzKodGTU
 * overloads convert between GTU text codes "01" to "13" and the integer flags stored on the item,
 * where code n maps to 2 to the power n-1. PobierzTypAsortymentu maps an item kind back to a
 * document line type.
 */
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using InsERT.Moria.ModelDanych;
using System;
using System.Linq;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Returns true on success and never returns false. A failed save of the new unit of
        /// measure or of the item throws an exception whose message holds the errors collected from
        /// nexo.
        /// </summary>
        public static bool DodajTowar(DocumentItem preTowar)
        {
            StawkaVat podstawowaStawkaVAT = null;

            // TaxCode takes priority over TaxRate, which is consulted only when TaxCode is blank.
            // The code is compared case-insensitively against each rate's Symbol and Nazwa, after
            // trimming both sides.
            if (!string.IsNullOrWhiteSpace(preTowar.TaxCode))
            {
                string podstStawkaVAT = preTowar.TaxCode.Trim();
                podstawowaStawkaVAT = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Symbol.ToLower().Trim() == podstStawkaVAT.ToLower() || x.Nazwa.ToLower().Trim() == podstStawkaVAT.ToLower());

                if (podstawowaStawkaVAT == null)
                {
                    // When there is no direct match, the code is normalised and looked up again.
                    // For example, "23.00%" loses the percent sign, becomes "23,00", loses ",00"
                    // and ends as "23". The longer zero suffixes are removed first so that a
                    // shorter pattern cannot cut them only partly.
                    podstStawkaVAT = podstStawkaVAT.Replace("%", "");
                    podstStawkaVAT = podstStawkaVAT.Replace(".", ",");
                    podstStawkaVAT = podstStawkaVAT.Replace(",000000", "");
                    podstStawkaVAT = podstStawkaVAT.Replace(",00000", "");
                    podstStawkaVAT = podstStawkaVAT.Replace(",0000", "");
                    podstStawkaVAT = podstStawkaVAT.Replace(",000", "");
                    podstStawkaVAT = podstStawkaVAT.Replace(",00", "");
                    podstStawkaVAT = podstStawkaVAT.Replace(",0", "");
                    podstStawkaVAT = podstStawkaVAT.Replace("00", "");
                    podstStawkaVAT = podstStawkaVAT.Replace("0,", "");
                    podstawowaStawkaVAT = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Symbol.ToLower().Trim() == podstStawkaVAT.ToLower() || x.Nazwa.ToLower().Trim() == podstStawkaVAT.ToLower());
                    if (podstawowaStawkaVAT == null)
                    {
                        decimal parsedStVat;
                        // As a last resort, the normalised text is parsed with the current culture
                        // and matched on the numeric Stawka value.
                        if (decimal.TryParse(podstStawkaVAT, out parsedStVat))
                        {
                            podstawowaStawkaVAT = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Stawka == parsedStVat);
                        }
                    }
                }
            }
            else
            {
                if (preTowar.TaxRate.HasValue)
                {
                    podstawowaStawkaVAT = managerVat.Dane.Wszystkie().FirstOrDefault(x => x.Stawka == preTowar.TaxRate.Value);
                }
            }

            //Dodaj brakujący vat
            if (podstawowaStawkaVAT == null)
            {
                // Any line whose rate could not be resolved falls back to the database's default
                // rate.
                podstawowaStawkaVAT = managerVat.Podstawowa;
            }

            // This writes the default back into the caller's DocumentItem, so the later lookups
            // and any created unit use "szt".
            if (string.IsNullOrWhiteSpace(preTowar.UnitOfMeasure))
                preTowar.UnitOfMeasure = "szt";

            // The new item is disposed on the success path and on both save-failure paths.
            var towar = managerAsortymentow.Utworz();

            // An explicit line type takes priority over the configured default kind. Both shipping
            // line types become a service. Any other type leaves the kind and template that Utworz
            // produced.
            if (preTowar.Type != null)
            {
                switch (preTowar.Type)
                {
                    case EDocumentItemType.ProductLine:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Towar;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Towar);
                        break;
                    case EDocumentItemType.ShippingPartialCostLine:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Usluga;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Usluga);
                        break;
                    case EDocumentItemType.ShippingTotalCostLine:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Usluga;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Usluga);
                        break;
                    case EDocumentItemType.ProductBundleComponent:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Komplet;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Komplet);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //W innym wypadku użyj standardowego
                switch (Ustawienia.RodzajAsor)
                {
                    case ERodzajAsor.Towar:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Towar;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Towar);
                        break;
                    case ERodzajAsor.Komplet:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Komplet;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Komplet);
                        break;
                    case ERodzajAsor.Usluga:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Usluga;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Usluga);
                        break;
                    case ERodzajAsor.Opakowanie:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Opakowanie;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Opakowanie);
                        break;
                    case ERodzajAsor.Oplata:
                        towar.Dane.Rodzaj = managerRodzajuAsortymentu.DaneDomyslne.Oplata;
                        towar.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Oplata);
                        break;
                }
            }



            #region InDataContext
            // Symbol and name are overwritten only when supplied, so blank values keep whatever
            // the template set.
            if (!string.IsNullOrWhiteSpace(preTowar.SKU))
            {
                towar.Dane.Symbol = preTowar.SKU;

            }

            if (!string.IsNullOrWhiteSpace(preTowar.Name))
            {
                towar.Dane.Nazwa = preTowar.Name;
            }

            if (podstawowaStawkaVAT != null)
            {
                towar.Dane.StawkaVatSprzedaz = podstawowaStawkaVAT;
                towar.Dane.StawkaVatKupno = podstawowaStawkaVAT;
            }

            // The unit is looked up first by symbol or name and then by alias, both
            // case-insensitively. Unlike the VAT lookup, the text is not trimmed.
            var jm = managerJM.Dane.Wszystkie().Where(x => x.Symbol.ToLower() == preTowar.UnitOfMeasure.ToLower() || x.Nazwa.ToLower() == preTowar.UnitOfMeasure.ToLower()).FirstOrDefault();
            if (jm == null)
            {
                jm = managerJM.Dane.Wszystkie().Where(x => x.Aliasy.Any(a => a.Alias.ToLower() == preTowar.UnitOfMeasure.ToLower())).FirstOrDefault();
            }

            if (jm != null)
            {
                // The base unit is switched only when it differs from the one the template already
                // set.
                if (towar.Dane.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Id != jm.Id)
                {
                    towar.JednostkiMiary.UstawPodstawowaJednostkeMiary(jm);
                }
            }
            else
            {
                // An unknown unit is created on the fly, with the input text as both symbol and
                // name and a precision of zero. If saving fails, the errors are printed, both
                // objects are disposed and the whole operation is aborted with an exception.
                using (var newJM = managerJM.Utworz())
                {
                    newJM.Dane.Symbol = preTowar.UnitOfMeasure;
                    newJM.Dane.Nazwa = preTowar.UnitOfMeasure;
                    newJM.Dane.Precyzja = 0;

                    if (newJM.Zapisz())
                    {
                        towar.JednostkiMiary.UstawPodstawowaJednostkeMiary(newJM.Dane);
                    }
                    else
                    {
                        Rozszerzenia.WypiszBledy(newJM);
                        newJM.Dispose();
                        towar.Dispose();
                        throw new Exception($"Nie udało się dodać jednostki miary \"{preTowar.UnitOfMeasure}\". Błąd z nexo: {Rozszerzenia.getBledy()}");
                    }
                }
            }

            // The barcode is attached after the base unit has been settled, so it goes onto the
            // final base unit. It is also made that unit's primary barcode.
            if (Funkcje.IsNotEmpty(preTowar.EAN))
            {
                var kod = new KodKreskowy();
                kod.Kod = preTowar.EAN;
                towar.Dane.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Add(kod);
                towar.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy = kod;
            }

            // CenaEwidencyjna is set only when a price is present; otherwise the template's value
            // is kept.
            if (preTowar.UnitPrice.HasValue)
                towar.Dane.CenaEwidencyjna = preTowar.UnitPrice.Value;


            // Each optional classification field sits in its own try block. If the model rejects a
            // value, only that field is skipped and the item is still saved.
            try
            {
                if (!string.IsNullOrWhiteSpace(preTowar.PKWiU))
                    towar.Dane.PKWiU = preTowar.PKWiU;
            }
            catch (Exception) { }
            try
            {
                if (!string.IsNullOrWhiteSpace(preTowar.CodeCN))
                    towar.Dane.KodCN = preTowar.CodeCN;
            }
            catch (Exception) { }
            try
            {
                // The text is converted to a flag, for example "GTU 05" becomes 16. Unrecognised
                // text yields null.
                if (!string.IsNullOrWhiteSpace(preTowar.CodeGTU))
                    towar.Dane.GrupaAsortymentuJpkVat = ZnajdzKodGTU(preTowar.CodeGTU);
            }
            catch (Exception) { }


            // On a failed save, errors are collected before the item is disposed, and the
            // exception message carries them.
            if (!towar.Zapisz())
            {
                Rozszerzenia.WypiszBledy(towar);
                
                towar.Dispose();
                towar = null;
                throw new Exception(Rozszerzenia.getBledy());
            }
            // Worker is optional. A progress value of -1 is used only to carry the log message
            // object.
            if(Worker != null)
            {
                Worker.ReportProgress(-1, new WiadomoscLoga($"Dodano asortyment: [{towar.Dane.Symbol}] {towar.Dane.Nazwa}", ERodzajInfo.Info));
            }
            #endregion 

            towar.Dispose();
            towar = null;

            return true;
        }

        /// <summary>
        /// Spaces are removed and the text is upper-cased before matching, so "gtu 5", "05" and "5"
        /// all give 16. "BRAK", "NULL", blank text and unmatched text all return null.
        /// </summary>
        private static int? ZnajdzKodGTU(string wartosc)
        {
            if (!string.IsNullOrWhiteSpace(wartosc))
            {
                wartosc = wartosc.Replace(" ", "").Trim().ToUpper();

                if (wartosc == "BRAK" || wartosc == "NULL")
                {
                    return null;
                }
                else if (wartosc == "1" || wartosc == "01" || wartosc == "GTU01" || wartosc == "GTU1")
                {
                    return 1;
                }
                else if (wartosc == "2" || wartosc == "02" || wartosc == "GTU02" || wartosc == "GTU2")
                {
                    return 2;
                }
                else if (wartosc == "3" || wartosc == "03" || wartosc == "GTU03" || wartosc == "GTU3")
                {
                    // From here on, each code returns the next power of two: 3 gives 4, 4 gives 8,
                    // and so on up to 13, which gives 4096.
                    return 4;
                }
                else if (wartosc == "4" || wartosc == "04" || wartosc == "GTU04" || wartosc == "GTU4")
                {
                    return 8;
                }
                else if (wartosc == "5" || wartosc == "05" || wartosc == "GTU05" || wartosc == "GTU5")
                {
                    return 16;
                }
                else if (wartosc == "6" || wartosc == "06" || wartosc == "GTU06" || wartosc == "GTU6")
                {
                    return 32;
                }
                else if (wartosc == "7" || wartosc == "07" || wartosc == "GTU07" || wartosc == "GTU7")
                {
                    return 64;
                }
                else if (wartosc == "8" || wartosc == "08" || wartosc == "GTU08" || wartosc == "GTU8")
                {
                    return 128;
                }
                else if (wartosc == "9" || wartosc == "09" || wartosc == "GTU09" || wartosc == "GTU9")
                {
                    return 256;
                }
                else if (wartosc == "10" || wartosc == "10" || wartosc == "GTU10" || wartosc == "GTU10")
                {
                    return 512;
                }
                else if (wartosc == "11" || wartosc == "11" || wartosc == "GTU11" || wartosc == "GTU11")
                {
                    return 1024;
                }
                else if (wartosc == "12" || wartosc == "12" || wartosc == "GTU12" || wartosc == "GTU12")
                {
                    return 2048;
                }
                else if (wartosc == "13" || wartosc == "13" || wartosc == "GTU13" || wartosc == "GTU13")
                {
                    return 4096;
                }
            }
            return null;
        }

        /// <summary>
        /// Reverses the string overload for single flags only. For example, 4 gives "03" and 4096
        /// gives "13", while a combined value such as 6 gives null.
        /// </summary>
        private static string ZnajdzKodGTU(int? wartosc)
        {
            if (wartosc == null)
            {
                return null;
            }
            else if (wartosc == 1)
            {
                return "01";
            }
            else if (wartosc == 2)
            {
                return "02";
            }
            else if (wartosc == 4)
            {
                return "03";
            }
            else if (wartosc == 8)
            {
                return "04";
            }
            else if (wartosc == 16)
            {
                return "05";
            }
            else if (wartosc == 32)
            {
                return "06";
            }
            else if (wartosc == 64)
            {
                return "07";
            }
            else if (wartosc == 128)
            {
                return "08";
            }
            else if (wartosc == 256)
            {
                return "09";
            }
            else if (wartosc == 512)
            {
                return "10";
            }
            else if (wartosc == 1024)
            {
                return "11";
            }
            else if (wartosc == 2048)
            {
                return "12";
            }
            else if (wartosc == 4096)
            {
                return "13";
            }
            return null;
        }

        /// <summary>
        /// A null kind and any non-service kind both give ProductLine. A service gives
        /// ShippingPartialCostLine, which DodajTowar maps back to a service kind.
        /// </summary>
        private static EDocumentItemType PobierzTypAsortymentu(RodzajAsortymentu rodzaj)
        {
            if (rodzaj != null)
            {
                if (rodzaj.CzyUsluga())
                    return EDocumentItemType.ShippingPartialCostLine;
                return EDocumentItemType.ProductLine;
            }
            return EDocumentItemType.ProductLine;
        }
    }
}
