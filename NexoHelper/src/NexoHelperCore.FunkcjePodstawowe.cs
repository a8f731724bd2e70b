/*
 * Looks up active contractors and organisational units and creates new documents in the
 * InsERT.Moria data model, using the static managers and the sfera object that this partial class
 * shares. Those fields are dereferenced without checks, so they must be set before any method here
 * runs. ZnajdzPodmiot is the main matching routine; its Dowolny mode calls the same method again
 * with each specific key in turn. The NIP helpers normalise a tax number by stripping separators
 * and letters so that differently formatted numbers compare equal. GetDocuments samples recent
 * documents and converts each one with GetDocument.
 */
using System;
using System.Linq;
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {

        #region erpLinker core functions


        /// <summary>
        /// Returns the active contractor matching wartosc by the chosen key, or null when nothing
        /// matches. For Symbol, Nazwa, NIP and EMail an empty or null value throws SystemException,
        /// while Dowolny returns null instead.
        /// </summary>
        public static InsERT.Moria.ModelDanych.Podmiot ZnajdzPodmiot(string wartosc, ERozpoznajKontrahentaWg klucz)
        {
            switch (klucz)
            {
                case ERozpoznajKontrahentaWg.Symbol:
                    // Compares the full signature case-insensitively through ToLower and takes the
                    // first active match.
                    if (!string.IsNullOrEmpty(wartosc))
                        return managerPodmiotow.Dane.Wszystkie().Where(x => x.Sygnatura.PelnaSygnatura.ToLower() == wartosc.ToLower() && x.Aktywny).FirstOrDefault();
                    else
                        throw new SystemException("Puste pole symbol kontrahenta");
                case ERozpoznajKontrahentaWg.Nazwa:
                    if (!string.IsNullOrEmpty(wartosc))
                    {
                        var podmioty = managerPodmiotow.Dane.WyszukajWgNazwy(wartosc).Where(x => x.Aktywny);
                        // Only a single active match is returned. More than one throws with the
                        // count in the message. Zero matches reach break and then the final return
                        // null.
                        if (podmioty != null && podmioty.Count() == 1)
                            return podmioty.First();
                        else if (podmioty.Count() > 1)
                            throw new SystemException("Istnieje " + podmioty.Count().ToString() + " podmiotów o takiej samej nazwie (" + wartosc + ").\n");
                    }
                    else
                        throw new SystemException("Puste pole Nazwa Kontrahenta");
                    break;
                case ERozpoznajKontrahentaWg.NIP:
                    if (!string.IsNullOrEmpty(wartosc))
                    {
                        // Three attempts, each tried only if the one before found nothing. The
                        // first removes dashes and spaces, so "PL 123-456" becomes "PL123456". The
                        // second also uppercases and removes every "PL", giving "123456". The
                        // third scans all contractors for an exact case-insensitive NIPUE equal to
                        // the raw value.
                        var podmioty = managerPodmiotow.Dane.WyszukajWgNIP(wartosc.Trim().Replace("-", "").Replace(" ", "")).Where(x => x.Aktywny);
                        if (podmioty.Count() == 0)
                        {
                            podmioty = managerPodmiotow.Dane.WyszukajWgNIP(wartosc.Trim().ToUpper().Replace("-", "").Replace(" ", "").Replace("PL", "")).Where(x => x.Aktywny);
                        }
                        if (podmioty.Count() == 0)
                        {
                            podmioty = managerPodmiotow.Dane.Wszystkie().Where(x => x.Aktywny && x.NIPUE.ToUpper() == wartosc.ToUpper());
                        }
                        // As with names, two or more matches throw instead of picking one.
                        if (podmioty.Count() == 1)
                            return podmioty.First();
                        else if (podmioty.Count() > 1)
                            throw new SystemException("Istnieje " + podmioty.Count().ToString() + " podmiotów o takim samym nr NIP (" + wartosc + ").\n");
                    }
                    else
                        throw new SystemException("Puste pole NIP");
                    break;
                case ERozpoznajKontrahentaWg.EMail:
                    // Matches a contact whose kind is named "e-mail" against the trimmed,
                    // lowercased value, and returns the first active contractor that has it.
                    if (!string.IsNullOrEmpty(wartosc))
                        return managerPodmiotow.Dane.Wszystkie().Where(p => p.Kontakty.Any(c => c.Rodzaj.Nazwa == "e-mail" && c.Wartosc.ToLower().Trim() == wartosc.ToLower().Trim()) && p.Aktywny).FirstOrDefault();
                    else
                        throw new SystemException("Puste pole E-mail");
                // Tries Symbol, then NIP, then EMail, then Nazwa, and the first non-null result
                // wins. An exception from the NIP or Nazwa step for duplicate matches propagates,
                // so the later keys are not tried.
                case ERozpoznajKontrahentaWg.Dowolny:
                    InsERT.Moria.ModelDanych.Podmiot podmiot = null;
                    if (!string.IsNullOrEmpty(wartosc))
                    {
                        podmiot = ZnajdzPodmiot(wartosc, ERozpoznajKontrahentaWg.Symbol);
                        if (podmiot == null)
                            podmiot = ZnajdzPodmiot(wartosc, ERozpoznajKontrahentaWg.NIP);
                        if (podmiot == null)
                            podmiot = ZnajdzPodmiot(wartosc, ERozpoznajKontrahentaWg.EMail);
                        if (podmiot == null)
                            podmiot = ZnajdzPodmiot(wartosc, ERozpoznajKontrahentaWg.Nazwa);
                    }
                    return podmiot;
                // Unknown key values give null.
                default:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Each case reads the default configuration object from IKonfiguracje and passes it to the
        /// Utworz method of the manager for that document family. The result is returned as object,
        /// so the caller must cast it to the right document type. Types not listed give null.
        /// </summary>
        private static object UtworzDokument(ETypDokumentu_HandloMag rodzaj)
        {
            switch (rodzaj)
            {
                case ETypDokumentu_HandloMag.FakturaVATZakupu:
                    return zakDokManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.FakturaZakupuVAT);
                case ETypDokumentu_HandloMag.FakturaMarza:
                    return zkManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.ZamowienieOdKlienta);
                case ETypDokumentu_HandloMag.FakturaProForma:
                    return zkManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.FakturaProForma);
                case ETypDokumentu_HandloMag.FakturaVAT:
                    return spDokManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.FakturaVAT);
                case ETypDokumentu_HandloMag.ParagonImienny:
                    return spDokManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.ParagonImienny);
                case ETypDokumentu_HandloMag.ParagonVAT:
                    return spDokManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.Paragon);
                case ETypDokumentu_HandloMag.PrzyjeciaZewnetrzne:
                    return pzManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.PrzyjecieZewnetrzne);
                case ETypDokumentu_HandloMag.PrzyjeciaZewnetrzneZVAT:
                    return pzManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.PrzyjecieZewnetrzneZVAT);
                case ETypDokumentu_HandloMag.WydaniaZewnetrzneZVAT:
                    return wzManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.WydanieZewnetrzneZVAT);
                case ETypDokumentu_HandloMag.WydanieZewnetrzne:
                    return wzManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.WydanieZewnetrzne);
                case ETypDokumentu_HandloMag.PrzychodWewnetrzny:
                    return pwManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.PrzychodWewnetrzny);
                case ETypDokumentu_HandloMag.RozchodWewnetrzny:
                    return rwManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.RozchodWewnetrzny);
                case ETypDokumentu_HandloMag.ZamowienieDoDostawcy:
                    return zdManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.ZamowienieDoDostawcy);
                case ETypDokumentu_HandloMag.ParagonVATZaliczkowy:
                    return spDokManager.Utworz(sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.FakturaVATZaliczkowa);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Searches head offices first, then branches, comparing symbols case-insensitively. When
        /// both share a symbol, the head office wins. Returns null if neither matches.
        /// </summary>
        public static InsERT.Moria.ModelDanych.JednostkaOrganizacyjna ZnajdzJednostkeOrganizacyjna(string symbol)
        {
            InsERT.Moria.ModelDanych.Centrala centrala = centraleManager.Dane.Wszystkie().Where(c => c.Symbol.ToLower() == symbol.ToLower()).FirstOrDefault();
            if (centrala != null)
                return centrala;
            InsERT.Moria.ModelDanych.Oddzial oddzial = oddzialyManager.Dane.Wszystkie().Where(x => x.Symbol.ToLower() == symbol.ToLower()).FirstOrDefault();
            if (oddzial != null)
                return oddzial;
            return null;
        }

        /// <summary>
        /// Strips spaces and dashes from nip, then checks whether the own company's formatted NIP
        /// or its NIPUE, stripped the same way, contains it as a substring. For example, "123-456"
        /// matches "PL1234567890". An input that is empty after stripping returns true whenever
        /// either of those fields is filled. A null nip throws on Replace.
        /// </summary>
        public static bool czyNipPoprawny(string nip)
        {
            var pMan = sfera.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>();
            nip = nip.Replace(" ", "").Replace("-", "");
            var m = pMan.ZnajdzMojaFirme();
            if (!string.IsNullOrWhiteSpace(m.Dane.NIPSformatowany) && m.Dane.NIPSformatowany.Replace(" ", "").Replace("-", "").Contains(nip))
                return true;
            if (!string.IsNullOrWhiteSpace(m.Dane.NIPUE) && m.Dane.NIPUE.Replace(" ", "").Replace("-", "").Contains(nip))
                return true;
            return false;
        }

        private static bool CzyTypDokWychodzacy(EDocumentType eDocumentType)
        {
            // Returns false for wz, pz and rw. Returns true for zd, zk and pw, and for every other
            // type through the final else.
            if (eDocumentType == EDocumentType.CDN_XLwz)
                return false;
            else if (eDocumentType == EDocumentType.CDN_XLzd)
                return true;
            else if (eDocumentType == EDocumentType.CDN_XLpz)
                return false;
            else if (eDocumentType == EDocumentType.CDN_XLzk)
                return true;
            else if (eDocumentType == EDocumentType.CDN_XLrw)
                return false;
            else if (eDocumentType == EDocumentType.CDN_XLpw)
                return true;
            else
                return true;
        }

        /// <summary>
        /// Czyta numer nip ignorujac kraj
        /// </summary>
        /// <param name="nip">Nip czytany do porównania</param>
        private static string NIP_SameCyfry(string nip)
        {
            // Null or whitespace input returns null.
            if (!string.IsNullOrWhiteSpace(nip))
            {
                // Trimming, removing dashes and spaces, then deleting every ASCII letter turns "PL
                // 123-456-78-90" into "1234567890". Other characters, such as dots, are kept.
                string nipTmp = nip.Trim().Replace("-", "").Replace(" ", "");
                Regex reg = new Regex("[a-zA-Z]");
                return reg.Replace(nipTmp, "");
            }
            return null;
        }


        /// <summary>
        /// Builds a result from at most nine documents: the three highest Id values from sales
        /// documents, then from purchase documents, then from zk documents. Each is converted by
        /// GetDocument and appended in that order, so the list is grouped by family, newest first
        /// within each group.
        /// </summary>
        public static ErpLinkerDocuments GetDocuments()
        {
            ErpLinkerDocuments res = new ErpLinkerDocuments();
            var ds = spDokManager.Dane.Wszystkie().OrderByDescending(x => x.Id).Take(3).ToList();
            var dz = zakDokManager.Dane.Wszystkie().OrderByDescending(x => x.Id).Take(3).ToList();
            var zk = zkManager.Dane.Wszystkie().OrderByDescending(x => x.Id).Take(3).ToList();
            foreach (var dok in ds)
                res.Documents.Add(GetDocument(dok));
            foreach (var dok in dz)
                res.Documents.Add(GetDocument(dok));
            foreach (var dok in zk)
                res.Documents.Add(GetDocument(dok));
            return res;
        }
        #endregion
    }
}
