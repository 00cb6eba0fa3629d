// Stand-in for the Impinj extension of the LLRP Toolkit (namespace Org.LLRP.LTK.LLRPV1.Impinj):
// the report-content selector the program sends and the two custom report parameters it reads.
namespace Org.LLRP.LTK.LLRPV1.Impinj
{
    public enum ENUM_ImpinjRFPhaseAngleMode
    {
        Disabled = 0,
        Enabled = 1,
    }

    public enum ENUM_ImpinjPeakRSSIMode
    {
        Disabled = 0,
        Enabled = 1,
    }

    public class PARAM_ImpinjEnableRFPhaseAngle : IParameter
    {
        public ENUM_ImpinjRFPhaseAngleMode RFPhaseAngleMode { get; set; }
    }

    public class PARAM_ImpinjEnablePeakRSSI : IParameter
    {
        public ENUM_ImpinjPeakRSSIMode PeakRSSIMode { get; set; }
    }

    public class PARAM_ImpinjTagReportContentSelector : IParameter
    {
        public PARAM_ImpinjEnableRFPhaseAngle ImpinjEnableRFPhaseAngle { get; set; }
        public PARAM_ImpinjEnablePeakRSSI ImpinjEnablePeakRSSI { get; set; }
    }

    public class PARAM_ImpinjRFPhaseAngle : IParameter
    {
        public ushort PhaseAngle { get; set; }
    }

    public class PARAM_ImpinjPeakRSSI : IParameter
    {
        public short RSSI { get; set; }
    }
}
