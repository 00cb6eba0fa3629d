/*
 * Describes one antenna on a reader: its number on that reader, an active flag, a name, and the
 * zone it belongs to, looked up by ID.
 */
using System.Linq;

namespace RFCommon
{
    /// <summary>
    /// Ռելեի ալեհավաքի հասկացությունը
    /// </summary>
    public class AGAntenna
    {
        public byte IDOnReader { get; set; }

        public int IDZone { get; set; }

        public Zone Zone
        {
            get
            {
                // Searches the global zone list on every read and returns null when no zone has
                // IDZone.
                return GM.gm.__ZONES.Where(z => z.ID == IDZone).FirstOrDefault();
            }
        }

        public bool IsActive { get; set; }

        /// <summary>
        /// Անվանում
        /// </summary>
        public string AntennaName { get; set; }
    }
}
