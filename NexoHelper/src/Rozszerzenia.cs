/*
 * Collects the validation errors of a business object, and of the other participants in its unit
 * of work, into one static text that getBledy returns. Only the first overload clears that text;
 * the second only appends to it.
 */
using zenrilor.PreEncjeERP;
using InsERT.Mox.BusinessObjects;
using InsERT.Mox.Validation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NexoHelper
{
    public static class Rozszerzenia
    {
        /// <summary>
        /// This field is shared by every call in the process. Each entry is appended directly after
        /// the previous one, with no separator.
        /// </summary>
        public static string bledy;
        internal static bool WypiszBledy(this InsERT.Mox.ObiektyBiznesowe.IObiektBiznesowy obiektBiznesowy)
        {
            bledy = "";

            ((IBusinessObject)obiektBiznesowy).WypiszBledy();

            // The reference comparison leaves out the object itself, whose errors were already
            // appended just above, so they are not listed twice.
            IEnumerable<IBusinessObject> uczestnicy = ((IBusinessObject)obiektBiznesowy).UnitOfWork.Participants.OfType<IBusinessObject>().Where(bo => bo != obiektBiznesowy);

            foreach (IBusinessObject uczestnik in uczestnicy)
                uczestnik.WypiszBledy();

            return true;
        }

        /// <summary>
        /// This overload returns true whatever it finds. A null object adds nothing.
        /// </summary>
        internal static bool WypiszBledy(this IBusinessObject obiektBiznesowy)
        {
            if (obiektBiznesowy != null)
            {

                foreach (ITypedDataErrorInfo encjaZBledami in obiektBiznesowy.InvalidData)
                {
                    foreach (IDataError blad in encjaZBledami.Errors)
                    {
                        bledy += blad.ToString();
                        bledy += " na encjach:" + encjaZBledami.GetType().Name;

                    }

                    foreach (IGrouping<IDataError, string> blad in encjaZBledami.MemberErrors)
                    {
                        bledy += blad.Key.ToString();
                        bledy += "\nNa polach: ";
                        // Each field name is prefixed with the entity's type name, so fields Nazwa
                        // and NIP on a Kontrahent entity give "Kontrahent: Nazwa, Kontrahent:
                        // NIP".
                        bledy += string.Join(", ", blad.Select(b => encjaZBledami.GetType().Name + ": " + b));
                    }
                }
            }


            return true;
        }

        internal static String getBledy()
        {
            return bledy;
        }
    }
}
