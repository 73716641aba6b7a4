/*
 * Plain record for one constellation's names, area, sky bounds and flags, with no logic of its
 * own.
 */
namespace DarkSkies
{
    public class ConstellationInfo
    {
        public string Constellation;
        public string Abbrev;
        public string Meaning;
        public string Pronunciation;
        public float Area;
        /// <summary>
        /// Bounds appear twice, as plain floats and as the RA/Dec parts below; nothing here keeps
        /// the two in step.
        /// </summary>
        public float RALow;
        public float RAHigh;
        public float RAMid;
        public float DecLow;
        public float DecHigh;
        public float DecMid;
        public RA RA_Low;
        public RA RA_High;
        public Dec Dec_Low;
        public Dec Dec_High;
        public RA RA_Mid;
        public Dec Dec_Mid;

        public bool IsNorthern;
        public bool IsSouthern;
        
        public bool Located;
        public bool TrialOnly;
    }
}
