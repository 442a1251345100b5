using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Gplaque
{
    /// <summary>
    /// Rotation à appliquer à une trame
    /// </summary>
    public enum Turn
    {
        /// <summary> 0° </summary>
        None = 0,
        /// <summary> +90° </summary>
        Rotate90 = 1,
        /// <summary> -90° </summary>
        Rotate270 = 2,
        /// <summary> 180° </summary>
        Rotate180 = 3
    };
    /// <summary>
    /// TrameInfo : Trame sauvegardée
    /// </summary>
    [Serializable]
    public class TrameInfo : ISerializable
    {
        /// <summary> Date précise de la trame </summary>
        private int iTemps;
        /// <summary> Centre de pression </summary>
        private PointF ptCentre;
        /// <summary> Valeurs des capteurs </summary>
        private byte[,] byCapteurs;
        /// <summary> Instant </summary>
        public int Temps { get { return iTemps; } set { iTemps = value; }}
        /// <summary> Valeur d'un capteur </summary>
        public byte this[int i, int j]
        {
            get { return byCapteurs[i, j]; }
            set { byCapteurs[i, j] = value; }
        } 
        /// <summary> Centre de pression </summary>
        public PointF Centre { get { return ptCentre; } set { ptCentre = value; } }
        /// <summary> Valeurs des pressions des capteurs... Correspond au champ raw </summary>
        public byte[,] Capteurs { get { return byCapteurs; } set { byCapteurs = value; } }

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public TrameInfo()
        {
        }
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="_iTemps">Temps</param>
        /// <param name="_byCapteurs">Valeur des pressions des capteurs</param>
        /// <param name="_ptCentre">Centre de la trame</param>
        public TrameInfo(int _iTemps, byte[,] _byCapteurs,PointF _ptCentre)
        {
            iTemps = _iTemps;
            byCapteurs = _byCapteurs;
            ptCentre = _ptCentre;
        }
        /// <summary>
        /// Constructeur permettant la sérialisation
        /// </summary>
        public TrameInfo(SerializationInfo info, StreamingContext ctxt)
        {
            // The keys "T", "P" and "C" must match those written in GetObjectData, or
            // deserialization fails.
            iTemps = (int)info.GetValue("T", typeof(int));
            ptCentre = (PointF)info.GetValue("P", typeof(PointF));
            byCapteurs = (byte[,])info.GetValue("C", typeof(byte[,]));
        }
        /// <summary>
        /// Applique une rotation
        /// </summary>
        /// <param name="_rotate">Rotation à appliquer</param>
        public void Rotate(Turn _rotate)
        {
            // The row count is used for both dimensions, so the sensor grid must be square.
            int iNbLigne = byCapteurs.GetLength(0);
            byte[,] byTemp = new byte[iNbLigne, iNbLigne];
            switch (_rotate)
            {
                case Turn.Rotate90:
                    for (int i = 0; i < iNbLigne; i++)
                        for (int j = 0; j < iNbLigne; j++)
                            byTemp[i, j] = byCapteurs[iNbLigne - 1 - j, i];
                    // A new array replaces the field, so the array given to the constructor is
                    // left unchanged.
                    byCapteurs = byTemp;
                    break;
                case Turn.Rotate180 :
                    break;
            }
        }

        #region ISerializable Membres

        /// <summary>
        /// Méthode permettant la sérialisation
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("T", iTemps);
            info.AddValue("C", byCapteurs);
            info.AddValue("P", ptCentre);
        }
        #endregion
    }
    /// <summary>
    /// Ne laisse lire d'une séquence sauvegardée que les types qu'une séquence contient
    /// </summary>
    internal sealed class SequenceInfoBinder : SerializationBinder
    {
        private static readonly Type[] types = { typeof(SequenceInfo), typeof(List<TrameInfo>), typeof(TrameInfo), typeof(TrameInfo[]), typeof(PointF), typeof(Plaque) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(types, type) < 0)
                throw new SerializationException(typeName);
            return type;
        }
    }
    /// <summary>
    /// Informations sur la séquence enregistrée
    /// </summary>
    [Serializable]
    public class SequenceInfo : ISerializable
    {
        /// <summary> Plaque utilisée </summary>
        private Plaque plaque = Plaque.NonDefini;
        /// <summary> Liste des trames sauvegardées </summary>
        private List<TrameInfo> lTrameInfos = new List<TrameInfo>(); 
        /// <summary> Numéro de la trame </summary>
        private int iCurrentPosition;
        //------------------------------------------------------------------------------
        #region GetSet

        /// <summary>
        /// Retourne la trame courante
        /// </summary>
        public TrameInfo CurrentTrameInfo { get { return lTrameInfos[iCurrentPosition]; } }
        /// <summary>
        /// Retourne ou définit la position à l'intérieur du tableau des trames
        /// </summary>
        public int CurrentPosition {
            get { return iCurrentPosition; } 
            set
            {
                // Clamps to the range 0 to Count-1. On an empty list the position becomes 0, so
                // CurrentTrameInfo still throws there.
                if (value < lTrameInfos.Count) iCurrentPosition = value;
                else iCurrentPosition = lTrameInfos.Count - 1;
                if (iCurrentPosition < 0)  iCurrentPosition = 0;
            }
        }
        /// <summary>
        /// Retourne ou définit la plaque
        /// </summary>
        public Plaque Plaque { get { return plaque; } set { plaque = value; } }
        /// <summary>
        /// Retourne l'une des trames sauvegardées
        /// </summary>
        /// <param name="i">Index de la trame</param>
        public TrameInfo this[int i]
        {
            get { return lTrameInfos[i]; }
        }
        /// <summary>
        /// Retourne le nombre de trames
        /// </summary>
        public int TrameCount { get { return lTrameInfos.Count; }}

        #endregion
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public SequenceInfo()
        {
        }
        /// <summary>
        /// Constructeur permettant la sérialisation
        /// </summary>
        public SequenceInfo(SerializationInfo info, StreamingContext ctxt)
        {
            // The plate is read back as an int and cast, so the numeric values of Plaque must stay
            // stable across saved files.
            plaque = (Plaque)info.GetValue("P", typeof(int));
            lTrameInfos = (List<TrameInfo>)info.GetValue("T", typeof(List<TrameInfo>));

            // An empty list is saved as null, and it is restored as an empty list here so that
            // later Count and Add calls work.
            if (lTrameInfos == null) lTrameInfos = new List<TrameInfo>();
        }
        #region ISerializable Membres
        /// <summary>
        /// Méthode permettant la sérialisation
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("P", plaque);
            // A null is written instead of an empty list; the deserializing constructor turns it
            // back into an empty list.
            if (lTrameInfos.Count != 0) { info.AddValue("T", lTrameInfos); }
            else info.AddValue("T", null);
        }
        #endregion
        //-------------------------------------------------------------
        /// <summary>
        /// Rajoute une trame à la séquence
        /// </summary>
        /// <param name="_tr">Trame à ajouter</param>
        public void Add(TrameInfo _tr)
        {
            lTrameInfos.Add(_tr);
            // Adding a frame moves the current position onto it, so CurrentTrameInfo returns the
            // newest frame.
            iCurrentPosition = lTrameInfos.Count - 1;
        }
        /// <summary>
        /// Retourne une séquence de trame depuis un temps de début jusqu'au temps de fin
        /// </summary>
        /// <param name="_iDebutmms">Temps de début</param>
        /// <param name="_iFinmms">Temps de fin</param>
        /// <returns>SequenceInfo</returns>
        public SequenceInfo SequenceExtraitTemps(int _iDebutmms, int _iFinmms)
        {
            if (this == null) return null;
            if (TrameCount == 0) return null;
            SequenceInfo sIN = new SequenceInfo();
            sIN.Plaque = this.Plaque;
            int i = 0;
            // Cherche dans les trames celle dont la date est supérieure ou égale à la date de début
            do { 
                // The search starts at index 1, so the first frame's time is never compared. i
                // stops at the first later frame whose time is at or after the start.
                i++; 
            } while (i < TrameCount && this[i].Temps < _iDebutmms);
            // Si on a la derniere trame
            if (i == TrameCount)
            {
                // Si elle est comprise entre la date de début et la date de fin, la dernière trame sinon pas de trames
                if (this[TrameCount - 1].Temps >= _iDebutmms && this[TrameCount - 1].Temps <= _iFinmms)
                {
                    sIN.Add(this[TrameCount - 1]);
                    return sIN;
                }
                return null;
            }
            // sinon on recherche à partir de la trame precedente 
            i--;
            // Pas de trame si la fenêtre finit avant la première trame retenue
            if (this[i].Temps > _iFinmms) return null;
            do
            {
                // The result shares the same TrameInfo objects as this sequence; they are not
                // copied.
                sIN.Add(this[i]);
                i++;
            } while (i < TrameCount && this[i].Temps <= _iFinmms);
            return sIN;
        }
        /// <summary>
        /// Retourne la durée en millisecondes de la séquence
        /// </summary>
        public int Delay()
        {
            // Returns -1 when there are no frames and 0 for a single frame. It assumes times
            // increase, since it subtracts the first frame's time from the last frame's time.
            if (lTrameInfos.Count == 0) return -1;
            return lTrameInfos[lTrameInfos.Count-1].Temps - lTrameInfos[0].Temps;
        }
    }
}
