// Stand-in for the LLRP Toolkit for .NET (namespace Org.LLRP.LTK.LLRPV1): the client, the XML
// parser and the messages the program uses. No LLRP reader is reachable from here: Open fails,
// a request gets no reply (null response, null error) and no report or event ever arrives, so
// the callers' "failed to connect" / "timed out" paths run.
using System;
using System.Xml.Linq;

namespace Org.LLRP.LTK.LLRPV1
{
    public delegate void delegateRoAccessReport(MSG_RO_ACCESS_REPORT msg);

    public delegate void delegateReaderEventNotification(MSG_READER_EVENT_NOTIFICATION msg);

    public enum ENUM_ConnectionAttemptStatusType
    {
        Success = 0,
        Failed_Reason_Other_Than_A_Connection_Already_Exists = 3,
    }

    public class LLRPEndPoint
    {
    }

    /// <summary>A client for one reader. No reader answers, so nothing is ever opened.</summary>
    public class LLRPClient
    {
        public event delegateRoAccessReport OnRoAccessReportReceived;
        public event delegateReaderEventNotification OnReaderEventNotification;

        /// <summary>No reader answers at the address: returns false and a failed status.</summary>
        public bool Open(string llrpReaderIP, int timeout, out ENUM_ConnectionAttemptStatusType status)
        {
            status = ENUM_ConnectionAttemptStatusType.Failed_Reason_Other_Than_A_Connection_Already_Exists;
            return false;
        }

        public void Close()
        {
        }

        // With no connection no reply comes back: each request returns null and a null error,
        // which the callers treat as a timeout.
        private static T NoReply<T>(out MSG_ERROR_MESSAGE msg_err) where T : class
        {
            msg_err = null;
            return null;
        }

        public MSG_SET_READER_CONFIG_RESPONSE SET_READER_CONFIG(MSG_SET_READER_CONFIG msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_SET_READER_CONFIG_RESPONSE>(out msg_err);

        public MSG_GET_READER_CAPABILITIES_RESPONSE GET_READER_CAPABILITIES(MSG_GET_READER_CAPABILITIES msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_GET_READER_CAPABILITIES_RESPONSE>(out msg_err);

        public MSG_GET_READER_CONFIG_RESPONSE GET_READER_CONFIG(MSG_GET_READER_CONFIG msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_GET_READER_CONFIG_RESPONSE>(out msg_err);

        public MSG_CUSTOM_MESSAGE CUSTOM_MESSAGE(MSG_CUSTOM_MESSAGE msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_CUSTOM_MESSAGE>(out msg_err);

        public MSG_ADD_ROSPEC_RESPONSE ADD_ROSPEC(MSG_ADD_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_ADD_ROSPEC_RESPONSE>(out msg_err);

        public MSG_ENABLE_ROSPEC_RESPONSE ENABLE_ROSPEC(MSG_ENABLE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_ENABLE_ROSPEC_RESPONSE>(out msg_err);

        public MSG_START_ROSPEC_RESPONSE START_ROSPEC(MSG_START_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_START_ROSPEC_RESPONSE>(out msg_err);

        public MSG_DELETE_ROSPEC_RESPONSE DELETE_ROSPEC(MSG_DELETE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_DELETE_ROSPEC_RESPONSE>(out msg_err);

        public MSG_RO_ACCESS_REPORT GET_REPORT(MSG_GET_REPORT msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
            => NoReply<MSG_RO_ACCESS_REPORT>(out msg_err);
    }

    /// <summary>
    /// Reads an LLRP message written as XML. The root element names the message type and
    /// MessageID gives MSG_ID; of the body it takes ResetToFactoryDefault (SET_READER_CONFIG)
    /// and the ROSpec's ROSpecID and CurrentState (ADD_ROSPEC). Malformed XML or a message
    /// type it does not know throws.
    /// </summary>
    public static class LLRPXmlParser
    {
        public static void ParseXMLToLLRPMessage(string xmlstr, out Message msg, out ENUM_LLRP_MSG_TYPE type)
        {
            XElement root = XDocument.Parse(xmlstr).Root;
            XNamespace ns = root.Name.Namespace;
            type = (ENUM_LLRP_MSG_TYPE)Enum.Parse(typeof(ENUM_LLRP_MSG_TYPE), root.Name.LocalName);

            switch (type)
            {
                case ENUM_LLRP_MSG_TYPE.SET_READER_CONFIG:
                    var config = new MSG_SET_READER_CONFIG();
                    string reset = (string)root.Element(ns + "ResetToFactoryDefault");
                    if (reset != null)
                    {
                        config.ResetToFactoryDefault = reset.Trim() == "1" || bool.Parse(reset.Trim());
                    }
                    msg = config;
                    break;
                case ENUM_LLRP_MSG_TYPE.ADD_ROSPEC:
                    var add = new MSG_ADD_ROSPEC();
                    XElement spec = root.Element(ns + "ROSpec");
                    if (spec != null)
                    {
                        add.ROSpec = new PARAM_ROSpec();
                        add.ROSpec.ROSpecID = uint.Parse(((string)spec.Element(ns + "ROSpecID")).Trim());
                        string state = (string)spec.Element(ns + "CurrentState");
                        if (state != null)
                        {
                            add.ROSpec.CurrentState = (ENUM_ROSpecState)Enum.Parse(typeof(ENUM_ROSpecState), state.Trim());
                        }
                    }
                    msg = add;
                    break;
                case ENUM_LLRP_MSG_TYPE.CUSTOM_MESSAGE:
                    msg = new MSG_CUSTOM_MESSAGE();
                    break;
                default:
                    throw new NotSupportedException(root.Name.LocalName);
            }

            string id = (string)root.Attribute("MessageID");
            if (id != null)
            {
                msg.MSG_ID = uint.Parse(id.Trim());
            }
        }
    }
}
