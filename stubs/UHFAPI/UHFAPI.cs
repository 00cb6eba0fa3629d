// Stand-in for the Chainway UHF reader SDK wrapper (class UHFAPI, imported by the program from
// RF_CORE_MANAGEMENT.R6_Main_System). No reader is attached over USB, so opening it and every
// reader call report failure.
namespace RF_CORE_MANAGEMENT.R6_Main_System
{
    public class UHFAPI
    {
        private static UHFAPI instance;

        private UHFAPI()
        {
        }

        public static UHFAPI getInstance()
        {
            if (instance == null)
            {
                instance = new UHFAPI();
            }
            return instance;
        }

        /// <summary>No USB reader is attached: returns false.</summary>
        public bool OpenUsb()
        {
            return false;
        }

        /// <summary>No reader to ask: returns false and leaves power as it was.</summary>
        public bool GetPower(ref byte power)
        {
            return false;
        }

        /// <summary>No reader to set: returns false.</summary>
        public bool SetPower(byte save, byte uPower)
        {
            return false;
        }
    }
}
