/*
 * Turns a Pruefungsimulation into a serializable form: Id and Datum are copied, and the Klasse
 * string is split into EmitKlasse entries by GetKlassen. Both constructors create the Klassen and
 * Antworten lists, which GetKlassen relies on when it adds entries. Nothing shown here fills
 * Antworten, so after conversion it is an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ClientDataAcess;

namespace ServiceModel.Hilfsklassen
{
    [DataContract]
    public class EmitPruefungsimulation
    {
        #region Felder
        private int _ID;
        private DateTime? _Datum;
        private List<EmitKlasse> _Klassen;
        private List<EmitAntwort> _Antworten;
        #endregion

        #region Konstruktoren
        public EmitPruefungsimulation()
        {
            Klassen = new List<EmitKlasse>();
            Antworten = new List<EmitAntwort>();
        }

        /// <summary>
        /// The Pruefungsimulation passed in must not be null, and the lists must exist before
        /// GetKlassen runs because it appends to Klassen.
        /// </summary>
        public EmitPruefungsimulation(Pruefungsimulation Pruefungsimulation)
        {
            ID = Pruefungsimulation.Id;
            Klassen = new List<EmitKlasse>();
            Antworten = new List<EmitAntwort>();
            Datum = Pruefungsimulation.Datum;
            GetKlassen(Pruefungsimulation.Klasse, Pruefungsimulation.Bestanden);
        }
        #endregion

        #region Properties
        [DataMember]
        public int ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        [DataMember]
        public DateTime? Datum
        {
            get { return this._Datum; }
            set { this._Datum = value; }
        }

        [DataMember]
        public List<EmitKlasse> Klassen
        {
            get { return this._Klassen; }
            set { this._Klassen = value; }
        }

        [DataMember]
        public List<EmitAntwort> Antworten
        {
            get { return this._Antworten; }
            set { this._Antworten = value; }
        }

        /// <summary>
        /// Appends entries without clearing Klassen, so calling it twice duplicates them; klassen
        /// must not be null or Contains throws.
        /// </summary>
        public void GetKlassen(string klassen, bool? bestanden)
        {
            // A comma marks the multi-class form: "B,true_A,False" splits on '_' into "B,true" and
            // "A,False", giving {B,1} and {A,0}. The flag is compared case-insensitively with
            // "true".
            if (klassen.Contains(","))
            {
                string[] tmp = klassen.Split('_');
                foreach (var item in tmp)
                {
                    // Empty segments, such as the one after a trailing '_', are skipped, but every
                    // non-empty segment must contain a comma or indexing [1] throws.
                    if (!String.IsNullOrEmpty(item))
                    {
                        EmitKlasse tmpk = new EmitKlasse();
                        tmpk.Klasse = item.Split(',')[0];
                        tmpk.Bestanden = (item.Split(',')[1].ToLower().Equals("true")) ? 1 : 0;
                        Klassen.Add(tmpk);
                    }
                }
            }
            else
            {
                // Without a comma the whole string is one class, and the bestanden argument
                // decides the flag: null and false both give 0.
                EmitKlasse tmpk = new EmitKlasse { Klasse = klassen, Bestanden = (bestanden == true) ? 1 : 0 };
                Klassen.Add(tmpk);
            }
        }
        #endregion
    }
}
