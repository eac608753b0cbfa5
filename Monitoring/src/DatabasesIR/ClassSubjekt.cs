/*
 * Holds the fields of one subject record, read from an XML node, as strings addressed by a fixed
 * list of 34 field names. The constructor copies each tag it finds into ValueClass under the tag's
 * own name. Both indexers resolve a name to its position in Names with a case-insensitive linear
 * search. A tag or key that is not in the list is therefore dropped on write and returns null on
 * read.
 */
using System;
using System.Xml;
using Common;


namespace Monitoring.DatabasesIR
{
    class ClassSubjekt
    {
        /// <summary>
        /// The indexers look entries up by the member's name, not its numeric value, so each member
        /// needs a matching entry in NamesArray, while the order of the two lists could differ.
        /// </summary>
        public enum PolozkaEnum
        {

            ROWID,
            UNIKATNIIDENTIFIKATOR,
            ID,
            SPISZNACKA,
            DRUHSTAVRIZENI,
            CAS,
            IC,
            DIC,
            DRUHROLEVRIZENI,
            IDOSOBY,
            DRUHOSOBY,
            DRUHSPRAVCE,
            OSOBA,
            NAZEVOSOBY,
            DRUHPRAVNIFORMA,
            JMENO,
            TITULPRED,
            TITULZA,
            IDADRESY,
            DRUHADRESY,
            DATUMPOBYTOD,
            DATUMPOBYTDO,
            ADRESA,
            MESTO,
            ULICE,
            CISLOPOPISNE,
            PSC,
            OKRES,
            ZEME,
            TELEFON,
            FAX,
            CASZAPISU,
            TEMPID,
            STATE
        };

        /// <summary>
        /// A name's position here is its storage slot in ValueClass; for example "mesto" resolves
        /// to 23.
        /// </summary>
        static string[] NamesArray =
        {
            "ROWID",
            "UNIKATNIIDENTIFIKATOR",
            "ID",
            "SPISZNACKA",
            "DRUHSTAVRIZENI",
            "CAS",
            "IC",
            "DIC",
            "DRUHROLEVRIZENI",
            "IDOSOBY",
            "DRUHOSOBY",
            "DRUHSPRAVCE",
            "OSOBA",
            "NAZEVOSOBY",
            "DRUHPRAVNIFORMA",
            "JMENO",
            "TITULPRED",
            "TITULZA",
            "IDADRESY",
            "DRUHADRESY",
            "DATUMPOBYTOD",
            "DATUMPOBYTDO",
            "ADRESA",
            "MESTO",
            "ULICE",
            "CISLOPOPISNE",
            "PSC",
            "OKRES",
            "ZEME",
            "TELEFON",
            "FAX",
            "CASZAPISU",
            "TEMPID",
            "STATE"
        };

        public static string[] Names
        {
            // Returns the shared static array itself, so a change made through it affects every
            // lookup in every instance.
            get { return NamesArray; }
        }

        /// <summary>
        /// Each subject has its own value store.
        /// </summary>
        public ValueClass Value = new ValueClass();

        public class ValueClass
        {
            string[] MyNames = null, MyValues = null;

            public ValueClass()
            {
                MyNames = new string[Names.Length];
                MyValues = new string[Names.Length];

                int Index = -1;
                foreach (var N in Names) { Index++; MyNames[Index] = N.ToString().ToLower(); }
            }

            /// <summary>
            /// Returns the first position whose name equals Name ignoring case, or -1; a null Name
            /// never matches.
            /// </summary>
            public Int32 getIndex(String Name)
            {
                int Index = -1;
                bool Find = false;
                foreach (var N in Names)
                {
                    Index++;
                    if (string.Equals(N, Name, StringComparison.OrdinalIgnoreCase)) { Find = true; break; }
                }
                if (Find) return Index; else return -1;
            }

            public string this[PolozkaEnum Item]
            {
                get
                {
                    int Index = getIndex(Item.ToString());
                    // getIndex never goes past Names.Length, which equals MyValues.Length, so this
                    // check in effect only rejects -1.
                    if (Index >= 0 && Index < MyValues.Length) return MyValues[Index];
                    return null;
                }
                set
                {
                    int Index = getIndex(Item.ToString());
                    if (Index >= 0 && Index < MyValues.Length) MyValues[Index] = value;
                }
            }

            public string this[String Item]
            {
                get
                {
                    // A null key throws here because of the ToString call.
                    int Index = getIndex(Item.ToString());
                    if (Index >= 0 && Index < MyValues.Length)
                    {
                        return MyValues[Index];
                    }
                    return null;
                }
                set
                {
                    int Index = getIndex(Item.ToString());
                    if (Index >= 0 && Index < MyValues.Length) MyValues[Index] = value;
                }
            }
        }


        /// <summary>
        /// Konstruktor, do ktereho se preda jeden radek vetve Zaznamy
        /// </summary>
        public ClassSubjekt(XmlNode XmlNode)
        {
            Common.XmlReader Reader = new Common.XmlReader(XmlNode);
            foreach (string Path in Reader.Paths)
            {
                // Each path stores the value looked up by its final tag name; tags outside Names
                // are dropped by the setter, and if a tag name repeats, the last write wins.
                Value[Reader.FinalTagName(Path)] = Reader.GetValueByName(Reader.FinalTagName(Path));
            }
        }

    }
}
