/*
 * Connects to an LLRP RFID reader over the network, configures it, and leaves a reader operation
 * (ROSpec) running whose tag reports are fed into the shared GM state. Initialize runs the whole
 * setup in a fixed order: open, factory reset, capability and configuration queries, two vendor
 * custom messages, then a SET_READER_CONFIG and an ADD_ROSPEC parsed from the embedded XML
 * strings, then ENABLE_ROSPEC and START_ROSPEC for the same ROSpec ID. It closes the connection
 * and returns at the first step that fails. The two static handlers it attaches before opening
 * receive the reader-initiated messages: reader_OnRoAccessReportReceived turns every tag entry
 * into an EPCTag for GM, and reader_OnReaderEventNotification prints reader events. All counters
 * and saved transmitter values are static, so they persist across calls and are shared with the
 * handlers.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;
using Org.LLRP.LTK.LLRPV1.Impinj;
using TetrFramework;
using Newtonsoft.Json;
using System.Net.Http;
using System.IO.Compression;

namespace RFCommon
{
    public class CSL_API_CS203X_LLRP
    {
        /// <summary>
        /// Running total of tag entries handled by reader_OnRoAccessReportReceived. It is never
        /// reset, so it counts across every report and every Initialize call. It drives both
        /// GM.gm.LLRPcounter and the periodic buffer swap.
        /// </summary>
        private static int reportCount = 0;
        /// <summary>
        /// Running total of reader event notifications that carried data. It only numbers the
        /// printed event headers.
        /// </summary>
        private static int eventCount = 0;
        /// <summary>
        /// Index of the last entry in the reader's transmit power table, set during Initialize from
        /// the capabilities response.
        /// </summary>
        private static int txPwrIndx = 0;
        /// <summary>
        /// Channel index read from the first antenna configuration in the GET_READER_CONFIG
        /// response.
        /// </summary>
        private static int ChannelIndex = 0;
        /// <summary>
        /// Hop table ID read together with ChannelIndex from the same RFTransmitter parameter.
        /// </summary>
        private static int hopTableID = 0;
        /// <summary>
        /// CUSTOM_MESSAGE sent after the configuration queries, parsed with LLRPXmlParser. Data
        /// holds four 2-byte hex fields, one per port in order 1 to 4, so it must stay 16 hex
        /// digits long. For example, 01F4 for port 1 would mean 500 ms on that port.
        /// </summary>
        public static string setCustomDwellXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
                              "<CUSTOM_MESSAGE\r\n" +
                              "   xmlns=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:llrp=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\r\n" +
                              "  xsi:schemaLocation=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\" \r\n" +
                              " MessageID=\"0\">\r\n" +
                              "\t<!-- Vendor Identifier must be 51654-->\r\n" +
                              "\t<VendorIdentifier>51654</VendorIdentifier>\r\n" +
                              "\t<!-- Message type 100 is to set antenna dwell time-->\r\n" +
                              "\t<MessageSubtype>100</MessageSubtype>\r\n" +
                              "\t<!-- Format: dwell time for port 1 (Hex #, 2 bytes)|dwell time for port 2 (Hex #, 2 bytes)|dwell time for port 3 (Hex #, 2 bytes)|dwell time for port 4 (Hex #, 2 bytes)  -->\r\n" +
                              "\t<!-- Example to apply to individual port. Port 1 = 1000ms (Hex # is 03E8); Port 2 = 1000ms(Hex # is 03E8); Port 3 = 1000ms(Hex # is 03E8); Port 4 = 1000ms(Hex # is 03E8);-->\r\n" +
                              "\t<Data>03E803E803E803E8</Data>\r\n" +
                              "</CUSTOM_MESSAGE>\r\n";
        /// <summary>
        /// Second CUSTOM_MESSAGE, sent right after the dwell message. Data is two 1-byte hex
        /// fields: mode first, then algorithm. For example, "0100" would mean Target A with fixed
        /// Q.
        /// </summary>
        public static string setCustomInventoryModeXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
                              "<CUSTOM_MESSAGE\r\n" +
                              "   xmlns=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:llrp=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\r\n" +
                              "  xsi:schemaLocation=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\" \r\n" +
                              " MessageID=\"0\">\r\n" +
                              "\t<!-- Vendor Identifier must be 51654-->\r\n" +
                              "\t<VendorIdentifier>51654</VendorIdentifier>\r\n" +
                              "\t<!-- Message type 101 is to set inventory mode-->\r\n" +
                              "\t<MessageSubtype>101</MessageSubtype>\r\n" +
                              "\t<!-- Format: Mode: 0 = Toggle AB (default); 1 = Target A; 2 = Target B (Hex #, 1 bytes)| inventory algorithm: 0 = fixed Q; 1 = Dynamic Q (default) (Hex #, 1 bytes)  -->\r\n" +
                              "\t<!-- Example: Toggle AB and Dynamic Q-->\r\n" +
                              "\t<Data>0001</Data>\r\n" +
                              "</CUSTOM_MESSAGE>";

        /// <summary>
        /// Applied after both custom messages. ResetToFactoryDefault is false here, so it layers on
        /// top of the factory reset done earlier. It lists ports 1 to 4 with gain 0 and sets one
        /// AntennaConfiguration with AntennaID 0. Its ROReportSpec asks for a report on every tag
        /// with all standard optional fields off.
        /// </summary>
        public static string setReaderConfigXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
                              "<SET_READER_CONFIG\r\n" +
                              "   xmlns=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:llrp=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"  \r\n" +
                              "  xsi:schemaLocation=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\" \r\n" +
                              " MessageID=\"0\">\r\n" +
                              "    <ResetToFactoryDefault>false</ResetToFactoryDefault>\r\n" +
                              "\t<AntennaProperties>\r\n" +
                              "\t\t<AntennaID>1</AntennaID>\r\n" +
                              "\t\t<AntennaGain>0</AntennaGain>\r\n" +
                              "\t\t<AntennaConnected>0</AntennaConnected>\r\n" +
                              "\t</AntennaProperties>\r\n" +
                              "\t<AntennaProperties>\r\n" +
                              "\t\t<AntennaID>2</AntennaID>\r\n" +
                              "\t\t<AntennaGain>0</AntennaGain>\r\n" +
                              "\t\t<AntennaConnected>0</AntennaConnected>\r\n" +
                              "\t</AntennaProperties>\r\n" +
                              "\t<AntennaProperties>\r\n" +
                              "\t\t<AntennaID>3</AntennaID>\r\n" +
                              "\t\t<AntennaGain>0</AntennaGain>\r\n" +
                              "\t\t<AntennaConnected>0</AntennaConnected>\r\n" +
                              "\t</AntennaProperties>\r\n" +
                              "\t<AntennaProperties>\r\n" +
                              "\t\t<AntennaID>4</AntennaID>\r\n" +
                              "\t\t<AntennaGain>0</AntennaGain>\r\n" +
                              "\t\t<AntennaConnected>1</AntennaConnected>\r\n" +
                              "\t</AntennaProperties>\r\n" +
                              "    <AntennaConfiguration>\r\n" +
                              "        <AntennaID>0</AntennaID>\r\n" +
                              "        <!-- we will over-write the transmit power in our code -->\r\n" +
                              "        <RFTransmitter>\r\n" +
                              "            <HopTableID>0</HopTableID>\r\n" +
                              "            <ChannelIndex>0</ChannelIndex>\r\n" +
                              "            <TransmitPower>80</TransmitPower>\r\n" +
                              "        </RFTransmitter>\r\n" +
                              "        <C1G2InventoryCommand>\r\n" +
                              "            <TagInventoryStateAware>false</TagInventoryStateAware>\r\n" +
                              "            <C1G2RFControl>\r\n" +
                              "                <ModeIndex>1</ModeIndex>\r\n" +
                              "                <Tari>0</Tari>\r\n" +
                              "            </C1G2RFControl>\r\n" +
                              "            <C1G2SingulationControl>\r\n" +
                              "                <Session>0</Session>\r\n" +
                              "                <TagPopulation>32</TagPopulation>\r\n" +
                              "                <TagTransitTime>0</TagTransitTime>\r\n" +
                              "            </C1G2SingulationControl>\r\n" +
                              "        </C1G2InventoryCommand>\r\n" +
                              "    </AntennaConfiguration>\r\n" +
                              "    <ROReportSpec>\r\n" +
                              "        <ROReportTrigger>Upon_N_Tags_Or_End_Of_ROSpec</ROReportTrigger>\r\n" +
                              "        <N>1</N>\r\n" +
                              "        <TagReportContentSelector>\r\n" +
                              "            <EnableROSpecID>false</EnableROSpecID>\r\n" +
                              "            <EnableSpecIndex>false</EnableSpecIndex>\r\n" +
                              "            <EnableInventoryParameterSpecID>false</EnableInventoryParameterSpecID>\r\n" +
                              "            <EnableAntennaID>false</EnableAntennaID>\r\n" +
                              "            <EnableChannelIndex>false</EnableChannelIndex>\r\n" +
                              "            <EnablePeakRSSI>false</EnablePeakRSSI>\r\n" +
                              "            <EnableFirstSeenTimestamp>false</EnableFirstSeenTimestamp>\r\n" +
                              "            <EnableLastSeenTimestamp>false</EnableLastSeenTimestamp>\r\n" +
                              "            <EnableTagSeenCount>false</EnableTagSeenCount>\r\n" +
                              "            <EnableAccessSpecID>false</EnableAccessSpecID>\r\n" +
                              "            <C1G2EPCMemorySelector>\r\n" +
                              "                <EnableCRC>false</EnableCRC>\r\n" +
                              "                <EnablePCBits>false</EnablePCBits>\r\n" +
                              "            </C1G2EPCMemorySelector>\r\n" +
                              "        </TagReportContentSelector>\r\n" +
                              "    </ROReportSpec>\r\n" +
                              "</SET_READER_CONFIG>\r\n";


        /// <summary>
        /// ROSpec added in the disabled state, with Null start and stop triggers, so it only runs
        /// when START_ROSPEC is sent. Its ROSpecID 1111 must match the IDs hard-coded in the enable
        /// and start messages. The C1G2Filter uses a zero-length TagMask on the EPC bank, which in
        /// a Gen2 Select matches every tag. Initialize replaces the ROReportSpec in code after
        /// parsing, so any report spec added here would be overwritten.
        /// </summary>
        public static string addROSpecXML = "<?xml version=\"1.0\"?>\r\n" +
                              "<ADD_ROSPEC\r\n" +
                              "   xmlns=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:llrp=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0\"\r\n" +
                              "   xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"  \r\n" +
                              "  xsi:schemaLocation=\"http://www.llrp.org/ltk/schema/core/encoding/xml/1.0 http://www.llrp.org/ltk/schema/core/encoding/xml/1.0/llrp.xsd\" \r\n" +
                              " MessageID=\"0\">\r\n" +
                              " <ROSpec>\r\n" +
                              "     <ROSpecID>1111</ROSpecID>\r\n" +
                              "     <Priority>0</Priority>\r\n" +
                              "     <CurrentState>Disabled</CurrentState>\r\n" +
                              "     <ROBoundarySpec>\r\n" +
                              "         <ROSpecStartTrigger>\r\n" +
                              "             <ROSpecStartTriggerType>Null</ROSpecStartTriggerType>\r\n" +
                              "         </ROSpecStartTrigger>\r\n" +
                              "         <ROSpecStopTrigger>\r\n" +
                              "             <ROSpecStopTriggerType>Null</ROSpecStopTriggerType>\r\n" +
                              "             <DurationTriggerValue>0</DurationTriggerValue>\r\n" +
                              "         </ROSpecStopTrigger>\r\n" +
                              "     </ROBoundarySpec>\r\n" +
                              "     <AISpec>\r\n" +
                              "         <AntennaIDs>0</AntennaIDs>\r\n" +
                              "         <AISpecStopTrigger>\r\n" +
                              "             <AISpecStopTriggerType>Null</AISpecStopTriggerType>\r\n" +
                              "             <DurationTrigger>0</DurationTrigger>\r\n" +
                              "         </AISpecStopTrigger>\r\n" +
                              "         <InventoryParameterSpec>\r\n" +
                              "             <InventoryParameterSpecID>1234</InventoryParameterSpecID>\r\n" +
                              "             <ProtocolID>EPCGlobalClass1Gen2</ProtocolID>\r\n" +
                              "\t\t\t <AntennaConfiguration>\r\n" +
                              "\t\t\t\t <!-- support ID = 0 only -->\r\n" +
                              "\t\t\t\t <AntennaID>0</AntennaID>\r\n" +
                              "\t\t\t\t <C1G2InventoryCommand>\r\n" +
                              "\t\t\t\t\t <TagInventoryStateAware>false</TagInventoryStateAware>\r\n" +
                              "\t\t\t\t\t <C1G2Filter>\r\n" +
                              "\t\t\t\t\t\t <!-- must set Do_Not_Truncate-->\r\n" +
                              "\t\t\t\t\t\t <T>Do_Not_Truncate</T>\r\n" +
                              "\t\t\t\t\t\t <C1G2TagInventoryMask>\r\n" +
                              "\t\t\t\t\t\t\t <!-- EPC bank -->\r\n" +
                              "\t\t\t\t\t\t\t <MB>1</MB>\r\n" +
                              "\t\t\t\t\t\t\t <!-- set pointer to 32 to skip PC -->\r\n" +
                              "\t\t\t\t\t\t\t <Pointer>32</Pointer>\r\n" +
                              "\t\t\t\t\t\t\t <!-- set EPC prefix to filter -->\r\n" +
                              "\t\t\t\t\t\t\t <!--<TagMask Count=\"8\">AA</TagMask>-->\r\n" +
                              "\t\t\t\t\t\t\t <TagMask Count=\"0\"></TagMask>\r\n" +
                              "\t\t\t\t\t\t </C1G2TagInventoryMask>\r\n" +
                              "\t\t\t\t\t\t <C1G2TagInventoryStateUnawareFilterAction>\r\n" +
                              "\t\t\t\t\t\t\t <Action>Select_Unselect</Action>\r\n" +
                              "\t\t\t\t\t\t </C1G2TagInventoryStateUnawareFilterAction>\r\n" +
                              "\t\t\t\t\t </C1G2Filter>\r\n" +
                              "\t\t\t\t </C1G2InventoryCommand>\r\n" +
                              "\t\t\t </AntennaConfiguration>\r\n" +
                              "         </InventoryParameterSpec>\r\n" +
                              "     </AISpec>\r\n" +
                              " </ROSpec>\r\n" +
                              "</ADD_ROSPEC>\r\n";


        //***************************************************************************
        // The following method shows how to use the API to
        // open the reader, 
        // set its configuration, 
        // enable it, 
        // start it, 
        // it gets reports and events and prints them
        //***************************************************************************
        public static void Initialize(string addess)
        {
            // A null argument falls back to a built-in default address; any other string,
            // including an empty one, is passed to Open unchanged.
            string readerIPAddr = addess == null ? "203.0.113.10" : addess; ;
            Console.WriteLine("CS463 RFID Reader - " + readerIPAddr + "\n");
            // Status toasts go through the shared GM instance; Console output mirrors most of
            // them.
            RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = "Initializing\n", Color = TetrFramework.ColorEnum.Default });

            // The reader object is local to this method. The event handlers are attached before
            // Open so that no notification sent during connection is missed.
            LLRPClient reader = new LLRPClient();
            Console.WriteLine("Adding Event Handlers\n");
            // add the (reader initiated) event handler 
            reader.OnReaderEventNotification += new delegateReaderEventNotification(reader_OnReaderEventNotification);
            // add the event hander for RO reports (reader initiated returned with our RO_ACCESS)
            reader.OnRoAccessReportReceived += new delegateRoAccessReport(reader_OnRoAccessReportReceived);
            RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = "Connecting To Reader\n", Color = TetrFramework.ColorEnum.Default });
            Console.WriteLine("Connecting To Reader\n");

            // attempt to open a reader connection
            ENUM_ConnectionAttemptStatusType status;
            // Open takes a 5000 ms timeout. Both the return value and the reported status must
            // indicate success, otherwise the method returns without ever calling Close.
            if (!reader.Open(readerIPAddr, 5000, out status) ||
                status != ENUM_ConnectionAttemptStatusType.Success)
            {
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = "Failed to Connect to Reader ", Color = TetrFramework.ColorEnum.Danger });
                Console.WriteLine("Failed to Connect to Reader \n");
                return;
            }

            // Set the reader to factory default settings
            RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = "Factory Default the Reade ", Color = TetrFramework.ColorEnum.Default });
            Console.WriteLine("Factory Default the Reader\n");
            // Resets the reader to factory defaults first, so every later step starts from a known
            // configuration and not from whatever an earlier session left behind.
            MSG_SET_READER_CONFIG reset = new MSG_SET_READER_CONFIG();
            reset.ResetToFactoryDefault = true;
            reset.MSG_ID = 2;

            MSG_ERROR_MESSAGE err;
            // Every synchronous LLRP call below follows the same three-way check. A response means
            // the reader answered, and only M_Success lets setup continue. A null response with a
            // non-null error message means the reader rejected the message. A null response and no
            // error means the 12000 ms wait ran out.
            MSG_SET_READER_CONFIG_RESPONSE resetResponse = reader.SET_READER_CONFIG(reset, out err, 12000);

            if (resetResponse != null)
            {
                if (resetResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = resetResponse.LLRPStatus.StatusCode.ToString(), Color = TetrFramework.ColorEnum.Warning });
                    Console.WriteLine(resetResponse.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err != null)
            {   // Some error from reader
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = err.ToString(), Color = TetrFramework.ColorEnum.Danger });
                Console.WriteLine(err.ToString());
                reader.Close();
                return;
            }
            else
            {   // No response from reader
                Console.WriteLine("SET_READER_CONFIG Command Timed out\n");
                reader.Close();
                return;
            }

            // get reader capabilities to make sure what we want to do is
            // supported by the reader
            Console.WriteLine("Getting Reader Capabilities\n");
            // RequestedData.All returns general device, LLRP, regulatory and air-protocol
            // capabilities in one response, and the checks below read three of those sections.
            MSG_GET_READER_CAPABILITIES capMsg = new MSG_GET_READER_CAPABILITIES();
            capMsg.MSG_ID = 2;
            capMsg.RequestedData = ENUM_GetReaderCapabilitiesRequestedData.All;

            MSG_ERROR_MESSAGE err2;
            MSG_GET_READER_CAPABILITIES_RESPONSE rsp = reader.GET_READER_CAPABILITIES(capMsg, out err2, 8000);
            if (rsp != null)
            {   // Response
                if (rsp.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {   // Error with configuration
                    Console.WriteLine(rsp.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err2 != null)
            {   // Some error from reader
                Console.WriteLine(err2.ToString());
                reader.Close();
                return;
            }
            else
            {   // No response from reader
                Console.WriteLine("GET reader Capabilities Command Timed out\n");
                reader.Close();
                return;
            }

            // first, check the reader manufacturer
            PARAM_GeneralDeviceCapabilities gdc = rsp.GeneralDeviceCapabilities;
            // The short-circuit keeps a missing GeneralDeviceCapabilities from being dereferenced.
            // Any manufacturer code other than 51654 ends the setup; that value is the same one
            // sent as VendorIdentifier in both custom messages.
            if (gdc == null || gdc.DeviceManufacturerName != 51654) // if its not Impinj, close the connection and return
            {
                Console.WriteLine("Could not determine reader model number\n");
                reader.Close();
                return;
            }

            // second, check the reader allows us to look in more than one bank
            PARAM_C1G2LLRPCapabilities C1G2LLRPCap = (PARAM_C1G2LLRPCapabilities)rsp.AirProtocolLLRPCapabilities[0];
            if (C1G2LLRPCap == null || C1G2LLRPCap.MaxNumSelectFiltersPerQuery < 1)
            {
                Console.WriteLine("  reader supports " + C1G2LLRPCap.MaxNumSelectFiltersPerQuery.ToString() + " inventory filters \n");
                Console.WriteLine("Reader does not support enough inventory (select) filters--- closing\n");
                reader.Close();
                return;
            }

            // get the max tx power
            PARAM_UHFBandCapabilities uhfCaps = rsp.RegulatoryCapabilities.UHFBandCapabilities;
            // The last entry of the transmit power level table is taken as the maximum power, and
            // its index is kept in txPwrIndx.
            PARAM_TransmitPowerLevelTableEntry maxPower = uhfCaps.TransmitPowerLevelTableEntry[uhfCaps.TransmitPowerLevelTableEntry.Length - 1];
            txPwrIndx = maxPower.Index;
            // TransmitPowerValue is in hundredths of a dBm, so a table value of 3000 prints as 30
            // dBm.
            double dBm = maxPower.TransmitPowerValue / 100;


            Console.WriteLine("     Max Power " + dBm.ToString() + " dbm.");

            // get Reader Configuration for the ChanIndex and hopTableID
            Console.WriteLine("Getting Reader Configuration\n");
            // Reads the configuration the reader has after the factory reset, to capture its
            // channel and hop table settings.
            MSG_GET_READER_CONFIG gc_msg = new MSG_GET_READER_CONFIG();
            gc_msg.MSG_ID = 2;
            gc_msg.RequestedData = ENUM_GetReaderConfigRequestedData.All;

            MSG_ERROR_MESSAGE err5;
            MSG_GET_READER_CONFIG_RESPONSE gc_rsp = reader.GET_READER_CONFIG(gc_msg, out err5, 8000);
            if (gc_rsp != null)
            {   // Response
                if (gc_rsp.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {   // Error with configuration
                    Console.WriteLine(gc_rsp.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err5 != null)
            {   // Some error from reader
                Console.WriteLine(err5.ToString());
                reader.Close();
                return;
            }
            else
            {   // No response from reader
                Console.WriteLine("GET reader Config Command Timed out\n");
                reader.Close();
                return;
            }

            // Only the first AntennaConfiguration is read. An absent or empty array, or a missing
            // RFTransmitter, aborts setup, because the values saved below would otherwise stay at
            // whatever an earlier call left.
            if (gc_rsp.AntennaConfiguration != null &&
                gc_rsp.AntennaConfiguration.Length != 0 &&
                gc_rsp.AntennaConfiguration[0].RFTransmitter != null)
            {
                PARAM_RFTransmitter temp = gc_rsp.AntennaConfiguration[0].RFTransmitter;
                ChannelIndex = temp.ChannelIndex;
                hopTableID = temp.HopTableID;

                Console.WriteLine(" Saving ChanIndex " + ChannelIndex.ToString() +
                                    " hopTableId " + hopTableID.ToString());
            }
            else
            {
                Console.WriteLine("Could not get rf transmitter parameters\n");
                reader.Close();
                return;
            }


            Console.WriteLine("Adding Custom from XML file \n");
            Message msg4;
            ENUM_LLRP_MSG_TYPE type4;

            try
            {
                string xmlFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "setCustomDwell.xml");
                // The message is parsed from the embedded setCustomDwellXML string, not from a
                // file. Both a null message and a type other than CUSTOM_MESSAGE count as failure.
                // Parser exceptions are caught below and end setup the same way.
                LLRPXmlParser.ParseXMLToLLRPMessage(setCustomDwellXML, out msg4, out type4);
                if ((msg4 == null) || (type4 != ENUM_LLRP_MSG_TYPE.CUSTOM_MESSAGE))
                {
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = "Could not extract message from XML", Color = TetrFramework.ColorEnum.Danger });

                    Console.WriteLine("Could not extract message from XML");
                    reader.Close();
                    return;
                }
            }
            catch
            {
                Console.WriteLine("Unable to convert to valid XML");
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = "Unable to convert to valid XML", Color = TetrFramework.ColorEnum.Danger });

                reader.Close();
                return;
            }

            // The type check above ensures msg4 is a CUSTOM_MESSAGE before this cast.
            MSG_CUSTOM_MESSAGE custom_msg = (MSG_CUSTOM_MESSAGE)msg4;

            MSG_ERROR_MESSAGE err8;
            // Only the error output decides failure for custom messages; the returned response is
            // not inspected, and the wait is 2000 ms.
            reader.CUSTOM_MESSAGE(custom_msg, out err8, 2000);
            if (err8 != null)
            {
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { Message = err8.ToString(), Color = TetrFramework.ColorEnum.Danger });

                Console.WriteLine(err8.ToString());
                reader.Close();
                return;
            }
            Console.WriteLine("set CUSTOM_MESSAGE Command success\n");

            // change custom mode
            Console.WriteLine("Adding Custom from XML file \n");
            Message msg3;
            ENUM_LLRP_MSG_TYPE type3;

            try
            {
                // Same parse-and-check pattern as the dwell message, this time for the inventory
                // mode message. Failures here close the reader without a toast.
                LLRPXmlParser.ParseXMLToLLRPMessage(setCustomInventoryModeXML, out msg3, out type3);
                if ((msg3 == null) || (type3 != ENUM_LLRP_MSG_TYPE.CUSTOM_MESSAGE))
                {
                    Console.WriteLine("Could not extract message from XML");
                    reader.Close();
                    return;
                }
            }
            catch
            {
                Console.WriteLine("Unable to convert to valid XML");
                reader.Close();
                return;
            }
            MSG_CUSTOM_MESSAGE custom_msg_cust = (MSG_CUSTOM_MESSAGE)msg3;

            MSG_ERROR_MESSAGE err9;
            reader.CUSTOM_MESSAGE(custom_msg_cust, out err9, 2000);
            if (err9 != null)
            {
                Console.WriteLine(err9.ToString());
                reader.Close();
                return;
            }
            Console.WriteLine("set CUSTOM_MESSAGE Command success\n");


            Console.WriteLine("Adding SET_READER_CONFIG from XML file \n");
            Message msg2;
            ENUM_LLRP_MSG_TYPE type2;

            try
            {
                // Parsing must produce a SET_READER_CONFIG; any other message type from the string
                // is treated as a failure.
                LLRPXmlParser.ParseXMLToLLRPMessage(setReaderConfigXML, out msg2, out type2);
                if ((msg2 == null) || (type2 != ENUM_LLRP_MSG_TYPE.SET_READER_CONFIG))
                {
                    Console.WriteLine("Could not extract message from XML");
                    reader.Close();
                    return;
                }
            }
            catch
            {
                Console.WriteLine("Unable to convert to valid XML");
                reader.Close();
                return;
            }

            MSG_SET_READER_CONFIG set_reader_msg = (MSG_SET_READER_CONFIG)msg2;

            MSG_ERROR_MESSAGE err6;
            // Sent after the custom messages, so its settings are the last configuration applied
            // before the ROSpec is added.
            MSG_SET_READER_CONFIG_RESPONSE rsp6 = reader.SET_READER_CONFIG(set_reader_msg, out err6, 12000);
            if (rsp6 != null)
            {
                if (rsp6.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {
                    Console.WriteLine(rsp6.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err6 != null)
            {
                Console.WriteLine(err6.ToString());
                reader.Close();
                return;
            }
            else
            {
                Console.WriteLine("SET_READER_CONFIG Command Timed out\n");
                reader.Close();
                return;
            }

            // Add the ROSpec to the reader
            Console.WriteLine("Adding RoSpec from XML file \n");
            Message msg;
            ENUM_LLRP_MSG_TYPE type;

            try
            {
                // The ADD_ROSPEC string is parsed here, but its report settings are completed in
                // code before the message is sent.
                LLRPXmlParser.ParseXMLToLLRPMessage(addROSpecXML, out msg, out type);
                if ((msg == null) || (type != ENUM_LLRP_MSG_TYPE.ADD_ROSPEC))
                {
                    Console.WriteLine("Could not extract message from XML");
                    reader.Close();
                    return;
                }
            }
            catch
            {
                Console.WriteLine("Unable to convert to valid XML");
                reader.Close();
                return;
            }



            // The parsed ROSpec is modified before sending. The Impinj report selectors are built
            // as LTK objects and attached here, not written in the XML.
            MSG_ADD_ROSPEC add_rospec_msg = (MSG_ADD_ROSPEC)msg;
            // send TagReportContentSelector filed setting to reader that are not supported from xml

            PARAM_ROReportSpec roReportSpec = new PARAM_ROReportSpec();
            // Upon_N_Tags_Or_End_Of_ROSpec with N = 1 makes the reader send a report per tag, so
            // reader_OnRoAccessReportReceived normally sees one tag entry per report.
            roReportSpec.ROReportTrigger = ENUM_ROReportTriggerType.Upon_N_Tags_Or_End_Of_ROSpec;
            roReportSpec.N = 1;  // generate report after every tagread observation

            // Setup an empty TagReportContentSelector
            roReportSpec.TagReportContentSelector = new PARAM_TagReportContentSelector();

            // turn on impinj extensions -- the sample code assumes these two extensions
            PARAM_ImpinjTagReportContentSelector tagContentImpinj = new PARAM_ImpinjTagReportContentSelector();
            // Turning on phase angle and peak RSSI makes each TagReportData carry
            // PARAM_ImpinjRFPhaseAngle and PARAM_ImpinjPeakRSSI in its Custom list.
            // reader_OnRoAccessReportReceived reads exactly those two parameters.
            tagContentImpinj.ImpinjEnableRFPhaseAngle = new PARAM_ImpinjEnableRFPhaseAngle();
            tagContentImpinj.ImpinjEnableRFPhaseAngle.RFPhaseAngleMode = ENUM_ImpinjRFPhaseAngleMode.Enabled;
            tagContentImpinj.ImpinjEnablePeakRSSI = new PARAM_ImpinjEnablePeakRSSI();
            tagContentImpinj.ImpinjEnablePeakRSSI.PeakRSSIMode = ENUM_ImpinjPeakRSSIMode.Enabled;
            // The Impinj selector goes into the Custom list while the standard
            // TagReportContentSelector stays empty, so the EPC is the only standard field
            // reported.
            roReportSpec.Custom.Add(tagContentImpinj);
            // Assigning the new spec replaces any ROReportSpec that came from the XML.
            add_rospec_msg.ROSpec.ROReportSpec = roReportSpec;

            // send rospec to reader
            MSG_ERROR_MESSAGE err3;
            // If ADD_ROSPEC fails, the reader keeps the configuration already applied, but no
            // ROSpec exists and the method closes the connection.
            MSG_ADD_ROSPEC_RESPONSE rsp3 = reader.ADD_ROSPEC(add_rospec_msg, out err3, 12000);
            if (rsp3 != null)
            {   // Response
                if (rsp3.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {   // Error from Message
                    Console.WriteLine(rsp3.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err3 != null)
            {   // Error from reader
                Console.WriteLine(err3.ToString());
                reader.Close();
                return;
            }
            else
            {   // No response from reader
                Console.WriteLine("ADD_ROSPEC Command Timed out\n");
                reader.Close();
                return;
            }

            // enable ROSpec

            Console.WriteLine("Enabling RoSpec\n");
            MSG_ENABLE_ROSPEC enable_msg = new MSG_ENABLE_ROSPEC();
            // 1111 is the ROSpecID in addROSpecXML; enabling any other ID would refer to a spec
            // the reader does not have.
            enable_msg.ROSpecID = 1111;

            MSG_ERROR_MESSAGE err4;
            // Enabling moves the ROSpec out of the Disabled state it was added in. With a Null
            // start trigger, it still waits for START_ROSPEC.
            MSG_ENABLE_ROSPEC_RESPONSE rsp4 = reader.ENABLE_ROSPEC(enable_msg, out err4, 12000);
            if (rsp4 != null)
            {   // Response
                if (rsp4.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {   // Error from Message
                    Console.WriteLine(rsp4.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err4 != null)
            {   // Error from reader
                Console.WriteLine(err4.ToString());
                reader.Close();
                return;
            }
            else
            {   // No response from reader
                Console.WriteLine("ENABLE_ROSPEC Command Timed out\n");
                reader.Close();
                return;
            }

            // start ROSpec
            Console.WriteLine("Starting RoSpec\n");
            TetrFramework.RFAlert Alert = new TetrFramework.RFAlert();
            Alert.Message = "Started\n";
            Alert.Color = TetrFramework.ColorEnum.Success;
            // The "Started" toast is raised before START_ROSPEC is sent, so it appears even if the
            // start step then fails.
            RFCommon.GM.gm.OnToast(Alert);

            MSG_START_ROSPEC start_msg = new MSG_START_ROSPEC();
            // Must match the ROSpecID enabled above.
            start_msg.ROSpecID = 1111;

            MSG_ERROR_MESSAGE err10;
            // After a successful start, tag reports begin arriving through the event handlers
            // attached at the top of the method.
            MSG_START_ROSPEC_RESPONSE rsp5 = reader.START_ROSPEC(start_msg, out err10, 12000);
            if (rsp5 != null)
            {   // Response
                if (rsp5.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success)
                {   // Error from Message
                    Console.WriteLine(rsp5.LLRPStatus.StatusCode.ToString());
                    reader.Close();
                    return;
                }
            }
            else if (err10 != null)
            {   // Error from reader
                Console.WriteLine(err10.ToString());
                reader.Close();
                return;
            }
            else
            {   // No response from reader
                Console.WriteLine("START_ROSPEC Command Timed out\n");
                reader.Close();
                return;
            }
            Console.WriteLine("Press Enter to close\n");

            // On success the method does not return: the reader connection stays open and all
            // further work happens in the attached handlers.
            while (true)
            {
            }
        }

        /// <summary>
        /// Handles each RO_ACCESS_REPORT. Every TagReportData entry becomes one EPCTag in GM's
        /// fast-read buffer and one simulation queue entry. A report with a null TagReportData
        /// array is ignored.
        /// </summary>
        public static void reader_OnRoAccessReportReceived(MSG_RO_ACCESS_REPORT msg)
        {
            if (msg.TagReportData != null)
            {
                for (int rTag = 0; rTag < msg.TagReportData.Length; rTag++)
                {
                    // Counted before any processing, so entries are numbered from 1 and the modulo
                    // check below sees that number.
                    reportCount++;
                    string tagid = "";
                    // Phase angle and RSSI stay 0 when the report lacks the matching custom
                    // parameter.
                    ushort phaseAngle = 0;
                    int rssi = 0;

                    // Only the first EPC parameter is used. A 96-bit EPC comes as PARAM_EPC_96;
                    // any other type is cast to PARAM_EPCData, which throws InvalidCastException
                    // if it is neither. In both cases the EPC is added as a hex string.
                    if (((ParamArrayList)msg.TagReportData[rTag].EPCParameter)[0].GetType() == typeof(PARAM_EPC_96))
                    {
                        tagid += ((PARAM_EPC_96)((ParamArrayList)msg.TagReportData[rTag].EPCParameter)[0]).EPC.ToHexString();
                    }
                    else
                    {
                        tagid += ((PARAM_EPCData)((ParamArrayList)msg.TagReportData[rTag].EPCParameter)[0]).EPC.ToHexString();
                    }

                    // Scans all custom parameters. If one kind appears more than once, the last
                    // one found wins.
                    for (int i = 0; i < msg.TagReportData[rTag].Custom.Count; i++)
                    {
                        object par = msg.TagReportData[rTag].Custom[i];
                        if (par is PARAM_ImpinjRFPhaseAngle)
                        {
                            // The phase angle value is stored as a ushort, as delivered in the
                            // report.
                            phaseAngle = (ushort)((PARAM_ImpinjRFPhaseAngle)par).PhaseAngle;
                        }
                        else if (par is PARAM_ImpinjPeakRSSI)
                        {
                            // Integer division drops the fraction, so -6523 becomes -65.
                            // Convert.ToSByte then throws OverflowException for any result outside
                            // -128..127.
                            rssi = ((PARAM_ImpinjPeakRSSI)par).RSSI / 100; // dBm x 100 on the wire
                        }
                    }

                    // The tag goes into GM's fast-read buffer, a HashSet of ITag, so whether
                    // repeat reads of the same EPC collapse depends on how EPCTag defines
                    // equality.
                    RFCommon.GM.gm.AddFastReadEPCsBuffer(new EPCTag
                    {
                        tagid = tagid,
                        rssi = Convert.ToSByte(rssi),
                        phaseAngle = phaseAngle
                    });

                    // Raises a property-changed notification so observers of FastEPCObservableList
                    // refresh after each tag.
                    RFCommon.GM.gm.RaisePropertyChanged("FastEPCObservableList");
                    GM.gm.LLRPcounter = reportCount;
                    // Every tag ID is queued individually, in addition to the aggregated queue
                    // used below.
                    GM.gm.SimQueueEnque(tagid);

                    // Every LLRPListResetTimes-th tag entry swaps in a fresh buffer. For example,
                    // with a value of 100, entries 100, 200 and so on trigger the swap. A value of
                    // 0 would make the modulo throw DivideByZeroException.
                    if (reportCount % GM.gm.LLRPListResetTimes == 0)
                    {
                        // Only when the simulation argument is "CS203X" is the full buffer copied
                        // into __SimBuffer and queued as one batch before it is dropped.
                        if (GM.gm.__sim_Argument == "CS203X")
                        {
                            GM.gm.__SimBuffer = GM.gm.FastReadEPCsBuffer.ToObservableCollection();
                            GM.gm.SimQueueAggregatedEnque(GM.gm.FastReadEPCsBuffer);
                        }
                        // Assigning a new set clears the buffer for the next period; in other
                        // modes the old contents are discarded without being copied.
                        GM.gm.FastReadEPCsBuffer = new HashSet<ITag>();
                    }

                    Console.WriteLine(tagid);
                }
            }
        }

        /// <summary>
        /// Prints each reader event notification to the console with a sequence number and a UTC
        /// timestamp. It changes no shared state except eventCount.
        /// </summary>
        private static void reader_OnReaderEventNotification(MSG_READER_EVENT_NOTIFICATION msg)
        {

            // A notification without data is dropped without being counted.
            if (msg.ReaderEventNotificationData == null)
            {
                return;
            }
            eventCount++;
            // Assumes the first Timestamp entry is a PARAM_UTCTimestamp; any other type makes the
            // cast throw. Adding 500 before the integer division by 1000 rounds microseconds to
            // the nearest millisecond: 1500 becomes 2 and 1499 becomes 1.
            double utcMs = (((PARAM_UTCTimestamp)msg.ReaderEventNotificationData.Timestamp[0]).Microseconds + 500) / 1000;
            // The UTC timestamp counts from the Unix epoch, so the millisecond value is added to
            // 1970-01-01 UTC. The "O" format then prints it as a round-trip ISO 8601 string.
            DateTime timestampUTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(utcMs);
            Console.WriteLine("======Reader Event " + eventCount.ToString() + "======" + timestampUTC.ToString("O"));
            // Each event kind is checked on its own, so a notification carrying several events
            // prints all of them in this fixed order.
            if (msg.ReaderEventNotificationData.AISpecEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.AISpecEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.AntennaEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.AntennaEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.ConnectionAttemptEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.ConnectionAttemptEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.ConnectionCloseEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.ConnectionCloseEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.GPIEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.GPIEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.HoppingEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.HoppingEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.ReaderExceptionEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.ReaderExceptionEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.ReportBufferLevelWarningEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.ReportBufferLevelWarningEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.ReportBufferOverflowErrorEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.ReportBufferOverflowErrorEvent.ToString());
            }
            if (msg.ReaderEventNotificationData.ROSpecEvent != null)
            {
                Console.WriteLine(msg.ReaderEventNotificationData.ROSpecEvent.ToString());
            }
        }
    }
}
