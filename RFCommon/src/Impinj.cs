/*
 * Drives a tag reader through the LLRP toolkit. LLRP opens the connection, installs an inventory
 * ROSpec and prints each tag EPC from incoming reports until a console line is read, then removes
 * the ROSpecs. The static reader field is shared by every helper, so Delete_RoSpec, Add_RoSpec and
 * Enable_RoSpec work only after LLRP has opened it. The helpers run in the order delete, add,
 * enable: the delete clears the ROSpecs the reader already holds, and the enable names the ID the
 * add created. Each helper prints the response, the error message or a timeout notice.
 */
using System;




using System.Threading;

using System.Windows.Forms;

using Org.LLRP.LTK.LLRPV1;

using Org.LLRP.LTK.LLRPV1.DataType;

namespace RFCommon
{
    public class Impinj
    {
        private static Org.LLRP.LTK.LLRPV1.LLRPClient reader;

        public static void LLRP()
        {
            var endpoint = new Org.LLRP.LTK.LLRPV1.LLRPEndPoint();

            reader = new Org.LLRP.LTK.LLRPV1.LLRPClient();

            ENUM_ConnectionAttemptStatusType status;
            reader.Open("203.0.113.10", 2000, out status);
            // A failed open prints the status and returns before any handler or ROSpec is set up.
            if (status != ENUM_ConnectionAttemptStatusType.Success)
            {
                System.Console.WriteLine(status.ToString());
                return;
            }

            MSG_ERROR_MESSAGE err;
            MSG_GET_REPORT msg1 = new MSG_GET_REPORT();
            Org.LLRP.LTK.LLRPV1.MSG_RO_ACCESS_REPORT report1 = reader.GET_REPORT(msg1, out err, 1000);


            // The handler is subscribed before the ROSpec is enabled, so reports from the first
            // tag reads already reach OnReportEvent.
            reader.OnRoAccessReportReceived += new Org.LLRP.LTK.LLRPV1.delegateRoAccessReport(OnReportEvent);

            Delete_RoSpec();
            Add_RoSpec();
            Enable_RoSpec();

            // Blocks this thread while reports arrive through the event, and entering a line in
            // the console moves on to the cleanup below.
            Console.ReadLine();

            // Deleting all ROSpecs again ends the inventory, because the installed ROSpec has no
            // stop trigger of its own.
            Delete_RoSpec();
        }

        private static void Delete_RoSpec()
        {
            MSG_DELETE_ROSPEC delete_rospec = new MSG_DELETE_ROSPEC();
            delete_rospec.ROSpecID = 0; //all rospecs

            MSG_ERROR_MESSAGE err;
            // Waits up to 2000 ms. A non-null response means the reader answered, a non-null err
            // means it sent an error message, and both being null is reported as a timeout.
            MSG_DELETE_ROSPEC_RESPONSE rsp = reader.DELETE_ROSPEC(delete_rospec, out err, 2000);
            if (rsp != null)
            {
                System.Console.WriteLine(rsp.ToString());

            }
            else if (err != null)
            {
                System.Console.WriteLine(err.ToString());
            }
            else
            {
                System.Console.WriteLine("Timeout Error.");
            }
        }

        private static void Add_RoSpec()
        {
            MSG_ERROR_MESSAGE err;

            MSG_ADD_ROSPEC add_rospec = new MSG_ADD_ROSPEC();
            add_rospec.ROSpec = new PARAM_ROSpec();
            // The ROSpec is added disabled and runs only after Enable_RoSpec sends ENABLE_ROSPEC
            // for the same ID, 123.
            add_rospec.ROSpec.CurrentState = ENUM_ROSpecState.Disabled;
            add_rospec.ROSpec.ROSpecID = 123;
            add_rospec.ROSpec.ROBoundarySpec = new PARAM_ROBoundarySpec();
            add_rospec.ROSpec.ROBoundarySpec.ROSpecStartTrigger = new PARAM_ROSpecStartTrigger();
            add_rospec.ROSpec.ROBoundarySpec.ROSpecStartTrigger.ROSpecStartTriggerType = ENUM_ROSpecStartTriggerType.Immediate; //ROSpec Always Active
            add_rospec.ROSpec.ROBoundarySpec.ROSpecStopTrigger = new PARAM_ROSpecStopTrigger();
            add_rospec.ROSpec.ROBoundarySpec.ROSpecStopTrigger.ROSpecStopTriggerType = ENUM_ROSpecStopTriggerType.Null; //No Stop Trigger
            // The spec holds a single AISpec whose inventory also has no stop trigger, so reading
            // goes on until the ROSpec is deleted.
            add_rospec.ROSpec.SpecParameter = new UNION_SpecParameter();
            PARAM_AISpec aispec = new PARAM_AISpec();
            aispec.AntennaIDs = new UInt16Array();
            aispec.AntennaIDs.Add(0);//Antenna 0 represents all Antennas
            aispec.AISpecStopTrigger = new PARAM_AISpecStopTrigger();
            aispec.AISpecStopTrigger.AISpecStopTriggerType = ENUM_AISpecStopTriggerType.Null; //No Stop Trigger
            aispec.InventoryParameterSpec = new PARAM_InventoryParameterSpec[1];
            aispec.InventoryParameterSpec[0] = new PARAM_InventoryParameterSpec();
            aispec.InventoryParameterSpec[0].InventoryParameterSpecID = 1234;
            aispec.InventoryParameterSpec[0].ProtocolID = ENUM_AirProtocols.EPCGlobalClass1Gen2; //Select a gen2 protocol
            add_rospec.ROSpec.SpecParameter.Add(aispec);
            add_rospec.ROSpec.ROReportSpec = new PARAM_ROReportSpec();
            // With N set to 1, a report is due as soon as one tag is seen rather than held until
            // the ROSpec ends.
            add_rospec.ROSpec.ROReportSpec.ROReportTrigger = ENUM_ROReportTriggerType.Upon_N_Tags_Or_End_Of_ROSpec;
            add_rospec.ROSpec.ROReportSpec.N = 1;
            add_rospec.ROSpec.ROReportSpec.TagReportContentSelector = new PARAM_TagReportContentSelector(); //Default Tag Report

            // Sent with the same 2000 ms wait and the same three-way outcome as the delete
            // request.
            MSG_ADD_ROSPEC_RESPONSE rsp = reader.ADD_ROSPEC(add_rospec, out err, 2000);
            if (rsp != null)
            {
                System.Console.WriteLine(rsp.ToString());

            }
            else if (err != null)
            {
                System.Console.WriteLine(err.ToString());
            }
            else
            {
                System.Console.WriteLine("Timeout Error.");
            }

        }


        private static void Enable_RoSpec()
        {
            MSG_ERROR_MESSAGE err;

            MSG_ENABLE_ROSPEC enable_rospec = new MSG_ENABLE_ROSPEC();

            // Must match the ROSpecID given in Add_RoSpec, or the reader has no such ROSpec to
            // enable.
            enable_rospec.ROSpecID = 123;
            MSG_ENABLE_ROSPEC_RESPONSE rsp = reader.ENABLE_ROSPEC(enable_rospec, out err, 2000);
            if (rsp != null)
            {
                System.Console.WriteLine(rsp.ToString());

            }
            else if (err != null)
            {
                System.Console.WriteLine(err.ToString());
            }
            else
            {
                System.Console.WriteLine("Timeout Error.");
            }

        }

        private static void OnReportEvent(Org.LLRP.LTK.LLRPV1.MSG_RO_ACCESS_REPORT msg)
        {
            // A report without tag data has nothing to print.
            if (msg.TagReportData == null) return;
            System.Console.WriteLine("tags = " + msg.TagReportData.Length);
            // Each entry is printed from its first EPC parameter only, and entries with no EPC
            // parameter are skipped.
            for (int i = 0; i < msg.TagReportData.Length; i++)
            {
                if (msg.TagReportData[i].EPCParameter.Count > 0)
                {
                    String epc;
                    // An exact type match selects the fixed 96-bit EPC form, and anything else is
                    // read as the variable-length EPCData form; both are printed as hex.
                    if (msg.TagReportData[i].EPCParameter[0].GetType() == typeof(PARAM_EPC_96))
                    {
                        epc = ((PARAM_EPC_96)msg.TagReportData[i].EPCParameter[0]).EPC.ToHexString();
                    }
                    else
                        epc = ((PARAM_EPCData)msg.TagReportData[i].EPCParameter[0]).EPC.ToHexString();

                    System.Console.WriteLine("epc = " + epc);
                }
            }
        }

    }
}
