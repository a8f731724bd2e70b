/*
 * Maps VAT transaction kinds to default transaction objects, and finds a country by its name or EU
 * code. GetTransakcjaHandlowa walks an if/else chain over ERodzajTransakcjiVAT and returns the
 * matching entry from transVatManager.DaneDomyslne. Several kinds share one entry: both Import and
 * ImportUslug give OdwrotneObciazenieSprzedaz, and both ZakupWewnatrz and ZakupWewnatrzSzComp give
 * WewnatrzwspolnotoweNabycieTowarow. GetPanstwo passes the input through PrzelumaczKraj, then
 * searches every country from managerPanstw. Both methods rely on these static managers and return
 * null when nothing matches.
 */
using zenrilor.PreEncjeERP;
using InsERT.Moria.ModelDanych;
using System.Linq;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Metoda pozwalająca na dodanie transakcji (na podstawie erodzajutransakcji)
        /// </summary>
        /// <param name="type">Rodzaj transakcji</param>
        /// <returns>Obiekt transakcji</returns>
        public static TransakcjaHandlowa GetTransakcjaHandlowa(ERodzajTransakcjiVAT type)
        {
            // na podstawie erodzajutransakcji dodajemy odpowiedni rodzaj transkacji
            if (type == ERodzajTransakcjiVAT.Sprzedaz)
                return transVatManager.DaneDomyslne.SprzedazKrajowa;
            else if (type == ERodzajTransakcjiVAT.ExportUslug)
                return transVatManager.DaneDomyslne.SwiadczenieUslugPozaTerytoriumKraju;
            else if (type == ERodzajTransakcjiVAT.ExportTowarow)
                return transVatManager.DaneDomyslne.EksportTowarow;

            // usługi
            else if (type == ERodzajTransakcjiVAT.Uslugi)
                return transVatManager.DaneDomyslne.SwiadczenieUslugPozaTerytoriumKraju;
            else if (type == ERodzajTransakcjiVAT.Import)
                return transVatManager.DaneDomyslne.OdwrotneObciazenieSprzedaz;
            else if (type == ERodzajTransakcjiVAT.ImportUslug)
                return transVatManager.DaneDomyslne.OdwrotneObciazenieSprzedaz;

            // Przypadek wewnątrzwspólnotwoy
            else if (type == ERodzajTransakcjiVAT.Wewnatrz)
                return transVatManager.DaneDomyslne.WewnatrzwspolnotowaDostawaTowarow;
            else if (type == ERodzajTransakcjiVAT.PosrednikWewnatrz)
                return transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscPonizejLimitu;
            else if (type == ERodzajTransakcjiVAT.PosrednikWewnatrzSz)
                return transVatManager.DaneDomyslne.WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscWProcedurzeUproszczonej;
            else if (type == ERodzajTransakcjiVAT.PosrednictwoTrojstrona)
                return transVatManager.DaneDomyslne.TransakcjaTrojstronnaDostawa;
            else if (type == ERodzajTransakcjiVAT.ImportZachet)
                return transVatManager.DaneDomyslne.ImportTowarow;
            else if (type == ERodzajTransakcjiVAT.ImportUslugiUsluga)
                return transVatManager.DaneDomyslne.ImportUslugPodatnikiemUslugobiorca;
            else if (type == ERodzajTransakcjiVAT.ImportZachetOut)
                return transVatManager.DaneDomyslne.ImportTowarow;

            // Zakupy
            else if (type == ERodzajTransakcjiVAT.Zakup)
                return transVatManager.DaneDomyslne.ZakupKrajowy;
            else if (type == ERodzajTransakcjiVAT.ZakupUslugi)
                return transVatManager.DaneDomyslne.OdwrotneObciazenieZakup;
            else if (type == ERodzajTransakcjiVAT.ZakupImport)
                return transVatManager.DaneDomyslne.OdwrotneObciazenieZakup;
            else if (type == ERodzajTransakcjiVAT.ZakupWewnatrz)
                return transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow;
            else if (type == ERodzajTransakcjiVAT.ZakupUslugiZagraniczne)
                return transVatManager.DaneDomyslne.ImportUslugPodatnikiemUslugobiorca;
            else if (type == ERodzajTransakcjiVAT.ZakupWewnatrzSzComp)
                return transVatManager.DaneDomyslne.WewnatrzwspolnotoweNabycieTowarow;                            
            else if (type == ERodzajTransakcjiVAT.A13TrojstronnaNabycie)
                return transVatManager.DaneDomyslne.TransakcjaTrojstronnaNabycie;

            // Any enum value without a branch above falls through to here, so callers get null
            // rather than an exception and must check the result before they use it.
            return null;
        }

        /// <summary>
        /// MEtoda, która ma za zadanie pobrać obiekt państwa na podstawie kodu ISO oraz nazwy kraju
        /// </summary>
        /// <param name="wartosc">Kod ISO państwa</param>
        /// <returns>Obiekt państwa</returns>
        public static Panstwo GetPanstwo(string wartosc)
        {
            // jeżeli nazwa nie jest pusta
            if (!string.IsNullOrWhiteSpace(wartosc))
            {
                // konwersja nazwy z tłumaczeń (mogą występować nazwy angielskie)
                var panstwoPl = wartosc.PrzelumaczKraj().ToLower();
                // Both sides are lowercased, so the match ignores case, and one input is tested
                // against both the country name and KodPanstwaUE. For example, if the translated
                // input becomes "de", it matches a country whose KodPanstwaUE is "DE" or whose
                // name lowercases to "de". Every call loads the full list from Wszystkie() and
                // filters it in memory. When several countries match, the first one in enumeration
                // order is returned. When none match, FirstOrDefault returns null.
                return managerPanstw.Dane.Wszystkie().Where(x => x.Nazwa.ToLower() == panstwoPl || x.KodPanstwaUE.ToLower() == panstwoPl).FirstOrDefault();
            }

            // Null, empty or whitespace-only input returns null at once, without translating it or
            // querying the country list.
            return null;
        }
    }
}
