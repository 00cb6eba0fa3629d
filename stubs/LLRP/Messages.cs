// Stand-in for the LLRP Toolkit for .NET (namespaces Org.LLRP.LTK.LLRPV1 and .DataType): the
// LLRP messages, parameters, enumerations and data types the program reads and writes, as
// plain data holders.
using System.Collections.Generic;
using System.Text;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1.DataType
{
    public class UInt16Array
    {
        private readonly List<ushort> data = new List<ushort>();

        public void Add(ushort val)
        {
            data.Add(val);
        }
    }

    public class LLRPBitArray
    {
        /// <summary>
        /// Nothing in this stub adds to this list, so every instance is empty and ToHexString
        /// returns an empty string. The toolkit's LLRPBitArray holds the bits of a value, such as
        /// an EPC read from a report, and ToHexString gives those bits as hex.
        /// </summary>
        private readonly List<bool> bits = new List<bool>();

        /// <summary>The bits as hex digits, four bits a digit, most significant first.</summary>
        public string ToHexString()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < bits.Count; i += 4)
            {
                int nibble = 0;
                for (int j = 0; j < 4; j++)
                {
                    nibble = (nibble << 1) | (i + j < bits.Count && bits[i + j] ? 1 : 0);
                }
                sb.Append(nibble.ToString("X1"));
            }
            return sb.ToString();
        }
    }
}

namespace Org.LLRP.LTK.LLRPV1
{
    public interface IParameter
    {
    }

    public class ParamArrayList
    {
        private readonly List<IParameter> list = new List<IParameter>();

        public void Add(IParameter val)
        {
            list.Add(val);
        }

        public int Count => list.Count;

        public IParameter this[int index] => list[index];
    }

    public class UNION_SpecParameter : ParamArrayList
    {
    }

    public class UNION_AirProtocolLLRPCapabilities : ParamArrayList
    {
    }

    public class UNION_Timestamp : ParamArrayList
    {
    }

    public enum ENUM_LLRP_MSG_TYPE
    {
        SET_READER_CONFIG = 3,
        ADD_ROSPEC = 20,
        CUSTOM_MESSAGE = 1023,
    }

    public enum ENUM_StatusCode
    {
        M_Success = 0,
    }

    public enum ENUM_GetReaderCapabilitiesRequestedData
    {
        All = 0,
    }

    public enum ENUM_GetReaderConfigRequestedData
    {
        All = 0,
    }

    public enum ENUM_ROSpecState
    {
        Disabled = 0,
        Inactive = 1,
        Active = 2,
    }

    public enum ENUM_ROSpecStartTriggerType
    {
        Null = 0,
        Immediate = 1,
    }

    public enum ENUM_ROSpecStopTriggerType
    {
        Null = 0,
    }

    public enum ENUM_AISpecStopTriggerType
    {
        Null = 0,
    }

    public enum ENUM_AirProtocols
    {
        EPCGlobalClass1Gen2 = 1,
    }

    public enum ENUM_ROReportTriggerType
    {
        /// <summary>
        /// This stub gives the trigger the number 1. The LLRP standard and the toolkit's enum
        /// number it 2 and give 1 to Upon_N_Tags_Or_End_Of_AISpec. So converting this member to or
        /// from its number gives a different result here than in the toolkit.
        /// </summary>
        Upon_N_Tags_Or_End_Of_ROSpec = 1,
    }

    public abstract class Message
    {
        public uint MSG_ID { get; set; }
    }

    public class MSG_ERROR_MESSAGE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
    }

    public class PARAM_LLRPStatus : IParameter
    {
        public ENUM_StatusCode StatusCode { get; set; }
    }

    public class MSG_SET_READER_CONFIG : Message
    {
        public bool ResetToFactoryDefault { get; set; }
    }

    public class MSG_SET_READER_CONFIG_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
    }

    public class MSG_GET_READER_CAPABILITIES : Message
    {
        public ENUM_GetReaderCapabilitiesRequestedData RequestedData { get; set; }
    }

    public class MSG_GET_READER_CAPABILITIES_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
        public PARAM_GeneralDeviceCapabilities GeneralDeviceCapabilities { get; set; }
        public UNION_AirProtocolLLRPCapabilities AirProtocolLLRPCapabilities { get; set; } = new UNION_AirProtocolLLRPCapabilities();
        public PARAM_RegulatoryCapabilities RegulatoryCapabilities { get; set; }
    }

    public class PARAM_GeneralDeviceCapabilities : IParameter
    {
        public uint DeviceManufacturerName { get; set; }
    }

    public class PARAM_C1G2LLRPCapabilities : IParameter
    {
        public ushort MaxNumSelectFiltersPerQuery { get; set; }
    }

    public class PARAM_RegulatoryCapabilities : IParameter
    {
        public PARAM_UHFBandCapabilities UHFBandCapabilities { get; set; }
    }

    public class PARAM_UHFBandCapabilities : IParameter
    {
        public PARAM_TransmitPowerLevelTableEntry[] TransmitPowerLevelTableEntry { get; set; }
    }

    public class PARAM_TransmitPowerLevelTableEntry : IParameter
    {
        public ushort Index { get; set; }
        public short TransmitPowerValue { get; set; }
    }

    public class MSG_GET_READER_CONFIG : Message
    {
        public ENUM_GetReaderConfigRequestedData RequestedData { get; set; }
    }

    public class MSG_GET_READER_CONFIG_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
        public PARAM_AntennaConfiguration[] AntennaConfiguration { get; set; }
    }

    public class PARAM_AntennaConfiguration : IParameter
    {
        public PARAM_RFTransmitter RFTransmitter { get; set; }
    }

    public class PARAM_RFTransmitter : IParameter
    {
        public ushort HopTableID { get; set; }
        public ushort ChannelIndex { get; set; }
    }

    public class MSG_CUSTOM_MESSAGE : Message
    {
    }

    public class MSG_ADD_ROSPEC : Message
    {
        public PARAM_ROSpec ROSpec { get; set; }
    }

    public class MSG_ADD_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
    }

    public class MSG_ENABLE_ROSPEC : Message
    {
        public uint ROSpecID { get; set; }
    }

    public class MSG_ENABLE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
    }

    public class MSG_START_ROSPEC : Message
    {
        public uint ROSpecID { get; set; }
    }

    public class MSG_START_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
    }

    public class MSG_DELETE_ROSPEC : Message
    {
        public uint ROSpecID { get; set; }
    }

    public class MSG_DELETE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus { get; set; }
    }

    public class MSG_GET_REPORT : Message
    {
    }

    public class PARAM_ROSpec : IParameter
    {
        public uint ROSpecID { get; set; }
        public ENUM_ROSpecState CurrentState { get; set; }
        public PARAM_ROBoundarySpec ROBoundarySpec { get; set; }
        public UNION_SpecParameter SpecParameter { get; set; }
        public PARAM_ROReportSpec ROReportSpec { get; set; }
    }

    public class PARAM_ROBoundarySpec : IParameter
    {
        public PARAM_ROSpecStartTrigger ROSpecStartTrigger { get; set; }
        public PARAM_ROSpecStopTrigger ROSpecStopTrigger { get; set; }
    }

    public class PARAM_ROSpecStartTrigger : IParameter
    {
        public ENUM_ROSpecStartTriggerType ROSpecStartTriggerType { get; set; }
    }

    public class PARAM_ROSpecStopTrigger : IParameter
    {
        public ENUM_ROSpecStopTriggerType ROSpecStopTriggerType { get; set; }
    }

    public class PARAM_AISpec : IParameter
    {
        public UInt16Array AntennaIDs { get; set; }
        public PARAM_AISpecStopTrigger AISpecStopTrigger { get; set; }
        public PARAM_InventoryParameterSpec[] InventoryParameterSpec { get; set; }
    }

    public class PARAM_AISpecStopTrigger : IParameter
    {
        public ENUM_AISpecStopTriggerType AISpecStopTriggerType { get; set; }
    }

    public class PARAM_InventoryParameterSpec : IParameter
    {
        public ushort InventoryParameterSpecID { get; set; }
        public ENUM_AirProtocols ProtocolID { get; set; }
    }

    public class PARAM_ROReportSpec : IParameter
    {
        public ENUM_ROReportTriggerType ROReportTrigger { get; set; }
        public ushort N { get; set; }
        public PARAM_TagReportContentSelector TagReportContentSelector { get; set; }
        public ParamArrayList Custom { get; set; } = new ParamArrayList();
    }

    public class PARAM_TagReportContentSelector : IParameter
    {
    }

    public class MSG_RO_ACCESS_REPORT : Message
    {
        public PARAM_TagReportData[] TagReportData { get; set; }
    }

    public class PARAM_TagReportData : IParameter
    {
        public ParamArrayList EPCParameter { get; set; } = new ParamArrayList();
        public ParamArrayList Custom { get; set; } = new ParamArrayList();
    }

    public class PARAM_EPC_96 : IParameter
    {
        public LLRPBitArray EPC { get; set; }
    }

    public class PARAM_EPCData : IParameter
    {
        public LLRPBitArray EPC { get; set; }
    }

    public class MSG_READER_EVENT_NOTIFICATION : Message
    {
        public PARAM_ReaderEventNotificationData ReaderEventNotificationData { get; set; }
    }

    public class PARAM_ReaderEventNotificationData : IParameter
    {
        public UNION_Timestamp Timestamp { get; set; } = new UNION_Timestamp();
        public PARAM_HoppingEvent HoppingEvent { get; set; }
        public PARAM_GPIEvent GPIEvent { get; set; }
        public PARAM_ROSpecEvent ROSpecEvent { get; set; }
        public PARAM_ReportBufferLevelWarningEvent ReportBufferLevelWarningEvent { get; set; }
        public PARAM_ReportBufferOverflowErrorEvent ReportBufferOverflowErrorEvent { get; set; }
        public PARAM_ReaderExceptionEvent ReaderExceptionEvent { get; set; }
        public PARAM_AISpecEvent AISpecEvent { get; set; }
        public PARAM_AntennaEvent AntennaEvent { get; set; }
        public PARAM_ConnectionAttemptEvent ConnectionAttemptEvent { get; set; }
        public PARAM_ConnectionCloseEvent ConnectionCloseEvent { get; set; }
    }

    public class PARAM_UTCTimestamp : IParameter
    {
        public ulong Microseconds { get; set; }
    }

    public class PARAM_HoppingEvent : IParameter { }
    public class PARAM_GPIEvent : IParameter { }
    public class PARAM_ROSpecEvent : IParameter { }
    public class PARAM_ReportBufferLevelWarningEvent : IParameter { }
    public class PARAM_ReportBufferOverflowErrorEvent : IParameter { }
    public class PARAM_ReaderExceptionEvent : IParameter { }
    public class PARAM_AISpecEvent : IParameter { }
    public class PARAM_AntennaEvent : IParameter { }
    public class PARAM_ConnectionAttemptEvent : IParameter { }
    public class PARAM_ConnectionCloseEvent : IParameter { }
}
