/*
 * Deserialises sample CSL reader replies with XmlDeserializeFromString<CSL> and checks what each
 * kind of reply fills in: the tag list, the login acknowledgement, the network configuration and
 * model, and the error element. Elements a reply does not contain stay null, as the checks on
 * Error and TagList show.
 */
using RFCommon;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // A CSL fixed reader's XML reply, read the way CSL_SendRequest reads it (XmlDeserializeFromString<CSL>).
    public class CslReplyTests
    {
        [Fact]
        public void TagListReplyGivesOneEntryPerRead()
        {
            var reply = @"<CSL><Command>getCaptureTagsRaw</Command><TagList>
                <tagEPC tag_id=""E2003412B802011526314717"" rssi=""-61"" capturepoint_id=""2"" capturepoint_name=""Gate"" time=""1700000000"" freq=""915"" />
                <tagEPC tag_id=""E2003412B802011526314718"" rssi=""-70"" capturepoint_id=""1"" /></TagList></CSL>".XmlDeserializeFromString<CSL>();

            Assert.Equal(2, reply.TagList.Length);
            var first = reply.TagList[0];
            // rssi is read as an sbyte and time as an unsigned integer, so -61 and 1700000000 fit
            // their types, while capturepoint_id stays a string.
            Assert.Equal(("E2003412B802011526314717", (sbyte)-61, "2", 1700000000u), (first.tagid, first.rssi, first.capturepoint_id, first.time));
            Assert.Null(reply.Error);
        }

        [Fact]
        public void LoginAndNetworkRepliesCarrySessionMacAndModel()
        {
            var login = "<CSL><Ack>OK: session_id=5A7F</Ack></CSL>".XmlDeserializeFromString<CSL>();
            var network = @"<CSL><NetworkConfig MAC=""00:12:AB:34:CD:56"" ip=""10.0.0.5"" mask=""255.255.255.0"" dhcpmode=""1"" /><Model>CS463</Model></CSL>"
                .XmlDeserializeFromString<CSL>();

            // The session id is what remains of Ack once the OK: session_id= prefix is removed,
            // here 5A7F.
            Assert.Equal("5A7F", login.Ack.Replace("OK: session_id=", ""));
            Assert.Null(login.TagList);
            // dhcpmode is read as a byte, so the attribute value 1 compares with (byte)1.
            Assert.Equal(("00:12:AB:34:CD:56", "10.0.0.5", (byte)1), (network.NetworkConfig.MAC, network.NetworkConfig.ip, network.NetworkConfig.dhcpmode));
            Assert.Equal("CS463", (string)network.Model);
        }

        [Fact]
        public void ErrorReplyGivesCodeAndMessage()
        {
            var error = @"<CSL><Error code=""-3"" msg=""session expired"" /></CSL>".XmlDeserializeFromString<CSL>();

            Assert.Equal((-3, "session expired"), (error.Error.code, error.Error.msg));
        }
    }
}
