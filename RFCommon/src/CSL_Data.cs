/*
 * Maps the XML messages of a tag reader onto plain classes for XmlSerializer. A <CSL> root holds
 * optional child elements and lists, and each becomes a nested object; most leaf values travel as
 * XML attributes on those child elements. Data flows one way, from the root's properties down to
 * small value holders. The only behavior is an implicit string conversion on CSLModel and a few
 * computed display members on CSLTagEPC, which is why a WPF icon library is referenced here.
 * Property names double as XML names, and each value's numeric type sets the range it accepts; a
 * value outside that range makes the whole message fail to deserialize.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using MaterialDesignThemes.Wpf;

namespace RFCommon
{
    /// <summary>
    /// Root of every message: the element name is the class name "CSL" with no namespace. Each
    /// child object stays null when its element is absent, so callers must null-check before use.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class CSL
    {
        /// <summary>
        /// Backs the lower-case &lt;result&gt; element. The XML name comes from the property, not
        /// from this field, so renaming a private field alone does not change the wire format.
        /// </summary>
        private CSLResult resultField;

        /// <summary>
        /// Null unless the message carries a &lt;NetworkConfig&gt; element; no initializer creates
        /// one, so callers must test for null before reading addresses from it.
        /// </summary>
        private CSLNetworkConfig networkConfigField;

        /// <summary>
        /// Holds the unwrapped entries. CSLTag and CSLTagEPC have different shapes, so code that
        /// reads tag data has to check this array and tagListField, depending on which form the
        /// message used.
        /// </summary>
        private CSLTag[] tagField;

        private CSLTagEPC[] tagListField;

        /// <summary>
        /// A byte only accepts 0 to 255, so a negative or larger value in the message makes
        /// deserialization throw instead of clamping.
        /// </summary>
        private byte temperatureField;

        /// <summary>
        /// Stored as ulong, so a negative value in the message fails to parse.
        /// </summary>
        private ulong timeField;

        /// <summary>
        /// Plain text of a &lt;mode&gt; element. No set of allowed values is enforced, so any
        /// string is accepted as it stands.
        /// </summary>
        private string modeField;

        /// <summary>
        /// Holds the &lt;Model&gt; reply. It converts implicitly to its text, and that conversion
        /// yields null when the element was absent.
        /// </summary>
        private CSLModel modelField;

        /// <summary>
        /// Holds the &lt;ReaderVersion&gt; element, whose values are all attributes kept as
        /// unparsed strings.
        /// </summary>
        private CSLReaderVersion readerVersionField;

        /// <summary>
        /// Filled from &lt;Timezone&gt;; the zone name stays text and no conversion to a .NET time
        /// zone happens here.
        /// </summary>
        private CSLTimezone timezoneField;

        private CSLLogout logoutField;

        /// <summary>
        /// Filled from &lt;UserStatus&gt;, whose session_id is an attribute and separate from the
        /// root's own session_id element.
        /// </summary>
        private CSLUserStatus userStatusField;

        private CSLAccessMode accessModeField;

        private CSLOperationProfile operationProfileField;

        /// <summary>
        /// Filled from the &lt;ActiveEventList&gt; wrapper. An empty wrapper gives a zero-length
        /// array, which callers can tell apart from the null of a missing wrapper.
        /// </summary>
        private CSLEvent[] activeEventListField;

        /// <summary>
        /// Local and UTC times arrive as two separate elements, and nothing here checks that they
        /// describe the same moment.
        /// </summary>
        private CSLCurrentLocalTime currentLocalTimeField;

        private CSLCurrentUTCTime currentUTCTimeField;

        private CSLEventMode eventModeField;

        /// <summary>
        /// Holds the &lt;ProfileList&gt; wrapper object rather than the profiles themselves; the
        /// profiles are one level further down.
        /// </summary>
        private CSLProfileList profileListField;

        private CSLCapturepoint[] capturePointListField;

        /// <summary>
        /// Each run of text between child elements becomes its own entry, so text that a child
        /// element splits in two yields two strings.
        /// </summary>
        private string[] textField;

        private CSLAccess accessField;

        private CSLReader readerField;

        private CSLAccount[] accountField;

        /// <summary>
        /// Text of a &lt;Command&gt; element. It is kept as a string, so no list of known commands
        /// is checked.
        /// </summary>
        private string commandField;

        private CSLError errorField;

        /// <summary>
        /// The element is &lt;result&gt; in lower case because the property name is. A
        /// &lt;Result&gt; element does not match and is skipped as unknown, which leaves this null.
        /// </summary>
        public CSLResult result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        /// <summary>
        /// Matches &lt;NetworkConfig&gt;. Its values arrive as attributes on that element, not as
        /// child elements.
        /// </summary>
        public CSLNetworkConfig NetworkConfig
        {
            get
            {
                return this.networkConfigField;
            }
            set
            {
                this.networkConfigField = value;
            }
        }

        /// <summary>
        /// Without a wrapper element, each repeated &lt;tag&gt; directly under the root becomes one
        /// array entry. The array is null when no &lt;tag&gt; appears.
        /// </summary>
        [XmlElementAttribute("tag")]
        public CSLTag[] tag
        {
            get
            {
                return this.tagField;
            }
            set
            {
                this.tagField = value;
            }
        }

        /// <summary>
        /// Unlike tag, these entries sit inside a &lt;TagList&gt; wrapper as &lt;tagEPC&gt;
        /// children. An empty &lt;TagList/&gt; gives an empty array; a missing one leaves it null.
        /// </summary>
        [XmlArrayItemAttribute("tagEPC", IsNullable = false)]
        public CSLTagEPC[] TagList
        {
            get
            {
                return this.tagListField;
            }
            set
            {
                this.tagListField = value;
            }
        }

        /// <summary>
        /// When the &lt;temperature&gt; element is missing, the value stays 0. An empty
        /// &lt;temperature/&gt; also fails to parse, because an empty string is not a number.
        /// </summary>
        public byte temperature
        {
            get
            {
                return this.temperatureField;
            }
            set
            {
                this.temperatureField = value;
            }
        }

        /// <summary>
        /// Read from a &lt;time&gt; child of the root. This is separate from the time attribute of
        /// CSLTagEPC, which is a uint, and of CSLLogout, which is a long, so the three accept
        /// different ranges.
        /// </summary>
        public ulong time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
            }
        }

        public string mode
        {
            get
            {
                return this.modeField;
            }
            set
            {
                this.modeField = value;
            }
        }

        /// <summary>
        /// Matches &lt;Model&gt;. Because of CSLModel's implicit conversion, this property can be
        /// assigned straight to a string variable.
        /// </summary>
        public CSLModel Model
        {
            get
            {
                return this.modelField;
            }
            set
            {
                this.modelField = value;
            }
        }

        /// <summary>
        /// Matches &lt;ReaderVersion&gt;. When the element is absent this is null, not an object
        /// whose versions are null.
        /// </summary>
        public CSLReaderVersion ReaderVersion
        {
            get
            {
                return this.readerVersionField;
            }
            set
            {
                this.readerVersionField = value;
            }
        }

        public CSLTimezone Timezone
        {
            get
            {
                return this.timezoneField;
            }
            set
            {
                this.timezoneField = value;
            }
        }

        /// <summary>
        /// Matches &lt;Logout&gt;, whose time and unit are attributes that only make sense read
        /// together.
        /// </summary>
        public CSLLogout Logout
        {
            get
            {
                return this.logoutField;
            }
            set
            {
                this.logoutField = value;
            }
        }

        /// <summary>
        /// This object's session_id attribute is distinct from the root's &lt;session_id&gt;
        /// element, so a message may carry either, both or neither.
        /// </summary>
        public CSLUserStatus UserStatus
        {
            get
            {
                return this.userStatusField;
            }
            set
            {
                this.userStatusField = value;
            }
        }

        /// <summary>
        /// Only the element's attributes and text are kept; any child elements inside
        /// &lt;AccessMode&gt; are dropped during deserialization.
        /// </summary>
        public CSLAccessMode AccessMode
        {
            get
            {
                return this.accessModeField;
            }
            set
            {
                this.accessModeField = value;
            }
        }

        /// <summary>
        /// Its profile_id is a string, so it can be matched against ProfileList entries by plain
        /// string comparison.
        /// </summary>
        public CSLOperationProfile OperationProfile
        {
            get
            {
                return this.operationProfileField;
            }
            set
            {
                this.operationProfileField = value;
            }
        }


        /// <summary>
        /// Wrapped as &lt;ActiveEventList&gt;&lt;Event .../&gt;&lt;/ActiveEventList&gt;. Null
        /// entries are rejected because IsNullable is false.
        /// </summary>
        [XmlArrayItemAttribute("Event", IsNullable = false)]
        public CSLEvent[] ActiveEventList
        {
            get
            {
                return this.activeEventListField;
            }
            set
            {
                this.activeEventListField = value;
            }
        }

        /// <summary>
        /// Matches &lt;CurrentLocalTime&gt;. It is null when absent, so check it before building a
        /// date from its parts.
        /// </summary>
        public CSLCurrentLocalTime CurrentLocalTime
        {
            get
            {
                return this.currentLocalTimeField;
            }
            set
            {
                this.currentLocalTimeField = value;
            }
        }

        public CSLCurrentUTCTime CurrentUTCTime
        {
            get
            {
                return this.currentUTCTimeField;
            }
            set
            {
                this.currentUTCTimeField = value;
            }
        }

        /// <summary>
        /// Matches &lt;EventMode&gt;; only its raw attributes and text are available, through the
        /// shared reply members.
        /// </summary>
        public CSLEventMode EventMode
        {
            get
            {
                return this.eventModeField;
            }
            set
            {
                this.eventModeField = value;
            }
        }

        /// <summary>
        /// Unlike the arrays on this class, profiles come through a wrapper object, so reaching
        /// them takes two null checks: ProfileList itself and its Profile array.
        /// </summary>
        public CSLProfileList ProfileList
        {
            get
            {
                return this.profileListField;
            }
            set
            {
                this.profileListField = value;
            }
        }

        /// <summary>
        /// The item name is lower-case "capturepoint", and it must match the message exactly
        /// because XmlSerializer is case-sensitive.
        /// </summary>
        [XmlArrayItemAttribute("capturepoint", IsNullable = false)]
        public CSLCapturepoint[] CapturePointList
        {
            get
            {
                return this.capturePointListField;
            }
            set
            {
                this.capturePointListField = value;
            }
        }

        /// <summary>
        /// Collects the loose text directly inside the root element, so a message that is only
        /// text, such as a plain reply, is still readable here.
        /// </summary>
        [XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        /// <summary>
        /// Matches &lt;Access&gt;. Like the other reply elements, it exposes raw attributes in
        /// AnyAttr and text in Value.
        /// </summary>
        public CSLAccess Access
        {
            get
            {
                return this.accessField;
            }
            set
            {
                this.accessField = value;
            }
        }

        /// <summary>
        /// Holds the reader_id and desc attributes of a &lt;Reader&gt; element.
        /// </summary>
        public CSLReader Reader
        {
            get
            {
                return this.readerField;
            }
            set
            {
                this.readerField = value;
            }
        }

        /// <summary>
        /// Like tag, each &lt;Account&gt; element sits unwrapped under the root.
        /// </summary>
        [XmlElementAttribute("Account")]
        public CSLAccount[] Account
        {
            // Each <Account> element becomes one entry, in document order.
            get
            {
                return this.accountField;
            }
            set
            {
                this.accountField = value;
            }
        }

        /// <summary>
        /// Auto-properties without attributes are still serialized, as child elements &lt;Ack&gt;
        /// and &lt;session_id&gt;. An empty element gives an empty string; a missing one gives
        /// null.
        /// </summary>
        public string Ack { get; set; }


        /// <summary>
        /// Shares its name with CSLUserStatus.session_id, but this one is a child element of the
        /// root, not an attribute.
        /// </summary>
        public string session_id { get; set; }

        public string Command
        {
            get
            {
                return this.commandField;
            }
            set
            {
                this.commandField = value;
            }
        }

        /// <summary>
        /// Null unless the message carries an &lt;Error&gt; element.
        /// </summary>
        public CSLError Error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }

        /// <summary>
        /// Has its own XmlRoot, so it can be deserialized as a standalone message root as well as
        /// nested.
        /// </summary>
        [SerializableAttribute]
        [DesignerCategoryAttribute("code")]
        [XmlTypeAttribute(AnonymousType = true)]
        [XmlRootAttribute(Namespace = "", IsNullable = false)]
        public class FlashMemory
        {
            /// <summary>
            /// Total, Used and Free are child elements here rather than attributes, because their
            /// properties carry no XmlAttribute. They are read from &lt;Total&gt;, &lt;Used&gt; and
            /// &lt;Free&gt; as text.
            /// </summary>
            private uint totalField;

            private uint usedField;

            private uint freeField;

            /// <summary>
            /// A uint tops out at 4294967295, so a size above that fails to parse.
            /// </summary>
            public uint Total
            {
                get
                {
                    return this.totalField;
                }
                set
                {
                    this.totalField = value;
                }
            }

            /// <summary>
            /// Nothing ties Used plus Free to Total; the three values are taken as sent, even if
            /// they do not add up.
            /// </summary>
            public uint Used
            {
                get
                {
                    return this.usedField;
                }
                set
                {
                    this.usedField = value;
                }
            }

            public uint Free
            {
                get
                {
                    return this.freeField;
                }
                set
                {
                    this.freeField = value;
                }
            }
        }

        /// <summary>
        /// Same shape as FlashMemory, and deserializable on its own root element in the same way.
        /// </summary>
        [SerializableAttribute]
        [DesignerCategoryAttribute("code")]
        [XmlTypeAttribute(AnonymousType = true)]
        [XmlRootAttribute(Namespace = "", IsNullable = false)]
        public class SystemMemory
        {
            private uint totalField;

            private uint usedField;

            private uint freeField;

            /// <summary>
            /// Each value defaults to 0 when its element is missing, so an absent reading looks the
            /// same as a real 0.
            /// </summary>
            public uint Total
            {
                get
                {
                    return this.totalField;
                }
                set
                {
                    this.totalField = value;
                }
            }

            public uint Used
            {
                get
                {
                    return this.usedField;
                }
                set
                {
                    this.usedField = value;
                }
            }

            public uint Free
            {
                get
                {
                    return this.freeField;
                }
                set
                {
                    this.freeField = value;
                }
            }
        }
    }

    /// <summary>
    /// All values are XML attributes. A missing numeric attribute reads as 0, which cannot be told
    /// apart from a real 0.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLResult
    {

        /// <summary>
        /// Kept as text, so whatever date or time format the message uses passes through unparsed;
        /// converting it is left to the reader of this object.
        /// </summary>
        private string checkTimeField;

        /// <summary>
        /// Kept as raw text, as are modemController and rfidApp below, so no format is checked on
        /// any of them.
        /// </summary>
        private string edgeServerField;

        /// <summary>
        /// A uint cannot hold negative values, so a signed value in the message fails to parse.
        /// </summary>
        private uint freeRAMField;

        private string modemControllerField;

        private string rfidAppField;

        /// <summary>
        /// A ushort caps at 65535, so a larger uptime in the message makes deserialization throw.
        /// </summary>
        private ushort upTimeField;

        /// <summary>
        /// The attribute name is checkTime exactly. XmlSerializer matches attribute names
        /// case-sensitively, so checktime would be ignored and leave this null.
        /// </summary>
        [XmlAttributeAttribute()]
        public string checkTime
        {
            get
            {
                return this.checkTimeField;
            }
            set
            {
                this.checkTimeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string edgeServer
        {
            get
            {
                return this.edgeServerField;
            }
            set
            {
                this.edgeServerField = value;
            }
        }

        /// <summary>
        /// No unit is attached, so the number is whatever the message sends, up to 4294967295.
        /// </summary>
        [XmlAttributeAttribute()]
        public uint freeRAM
        {
            get
            {
                return this.freeRAMField;
            }
            set
            {
                this.freeRAMField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string modemController
        {
            get
            {
                return this.modemControllerField;
            }
            set
            {
                this.modemControllerField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string rfidApp
        {
            get
            {
                return this.rfidAppField;
            }
            set
            {
                this.rfidAppField = value;
            }
        }

        /// <summary>
        /// The failure is not local: upTime="70000" loses the whole &lt;CSL&gt; message, not only
        /// this attribute.
        /// </summary>
        [XmlAttributeAttribute()]
        public ushort upTime
        {
            get
            {
                return this.upTimeField;
            }
            set
            {
                this.upTimeField = value;
            }
        }
    }

    /// <summary>
    /// Attributes of &lt;NetworkConfig&gt;. Address values stay as strings, so parsing them, for
    /// example with IPAddress.Parse, and any validation happen outside this class.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLNetworkConfig
    {

        /// <summary>
        /// The attribute is "MAC" in capitals, taken from the property name and not from this
        /// field's spelling.
        /// </summary>
        private string mACField;

        /// <summary>
        /// Kept numeric, so the attribute must be an integer from 0 to 255, not a word.
        /// </summary>
        private byte dhcpmodeField;

        private string gatewayField;

        private string ipField;

        private string maskField;

        /// <summary>
        /// A ushort covers the whole TCP/UDP port range 0 to 65535.
        /// </summary>
        private ushort portField;

        [XmlAttributeAttribute()]
        public string MAC
        {
            get
            {
                return this.mACField;
            }
            set
            {
                this.mACField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte dhcpmode
        {
            get
            {
                return this.dhcpmodeField;
            }
            set
            {
                this.dhcpmodeField = value;
            }
        }

        /// <summary>
        /// Stored verbatim. An empty attribute gives an empty string, and a missing one gives null.
        /// </summary>
        [XmlAttributeAttribute()]
        public string gateway
        {
            get
            {
                return this.gatewayField;
            }
            set
            {
                this.gatewayField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string ip
        {
            get
            {
                return this.ipField;
            }
            set
            {
                this.ipField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string mask
        {
            get
            {
                return this.maskField;
            }
            set
            {
                this.maskField = value;
            }
        }

        /// <summary>
        /// A missing port reads as 0, so callers cannot tell an absent port apart from an explicit
        /// 0.
        /// </summary>
        [XmlAttributeAttribute()]
        public ushort port
        {
            get
            {
                return this.portField;
            }
            set
            {
                this.portField = value;
            }
        }
    }

    /// <summary>
    /// An entry of the unwrapped &lt;tag&gt; list. Here bank0 and index are bytes, while CSLTagEPC
    /// uses ulong and string for the same names, so the two classes cannot be swapped.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLTag
    {

        private byte bank0Field;

        /// <summary>
        /// Kept as text, so a memory bank dump of any length fits, in whatever notation the message
        /// uses; the same holds for bank3Field.
        /// </summary>
        private string bank2Field;

        private string bank3Field;

        private byte indexField;

        /// <summary>
        /// A ushort, so a value written in hex, such as "3000", parses as decimal, and a value with
        /// letters fails.
        /// </summary>
        private ushort pcField;

        /// <summary>
        /// Same name as CSLTagEPC.tag_id, but this class has no tagid alias, so only the attribute
        /// is read.
        /// </summary>
        private string tag_idField;

        [XmlAttributeAttribute()]
        public byte bank0
        {
            get
            {
                return this.bank0Field;
            }
            set
            {
                this.bank0Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public string bank2
        {
            get
            {
                return this.bank2Field;
            }
            set
            {
                this.bank2Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public string bank3
        {
            get
            {
                return this.bank3Field;
            }
            set
            {
                this.bank3Field = value;
            }
        }

        /// <summary>
        /// Limited to 0 to 255: index="256" throws and the whole message is lost.
        /// </summary>
        [XmlAttributeAttribute()]
        public byte index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort pc
        {
            get
            {
                return this.pcField;
            }
            set
            {
                this.pcField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string tag_id
        {
            get
            {
                return this.tag_idField;
            }
            set
            {
                this.tag_idField = value;
            }
        }
    }

    /// <summary>
    /// One tag read from &lt;TagList&gt;. It also serves as a list-row view model: the properties
    /// after time are display state and are not in the reader's attributes.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLTagEPC
    {

        /// <summary>
        /// Wider than CSLTag.bank0, so values up to 2^64-1 are accepted here.
        /// </summary>
        private ulong bank0Field;

        /// <summary>
        /// A string, so it can be compared directly with CSLCapturepoint.capturepoint_id from a
        /// &lt;CapturePointList&gt;.
        /// </summary>
        private string capturepoint_idField;

        private string capturepoint_nameField;

        /// <summary>
        /// Same type and name as CSLEvent.event_id, so a read can be related to an entry of
        /// ActiveEventList by string equality.
        /// </summary>
        private string event_idField;

        /// <summary>
        /// A ushort, so a value above 65535 fails. The unit is whatever the message sends.
        /// </summary>
        private ushort freqField;

        /// <summary>
        /// Kept as a string, unlike CSLTag.index, so non-numeric indexes still deserialize.
        /// </summary>
        private string indexField;

        /// <summary>
        /// Kept as text and not parsed as an address.
        /// </summary>
        private string reader_ipField;

        /// <summary>
        /// A signed byte, -128 to 127, so a negative RSSI such as -65 fits, but a value below -128
        /// throws.
        /// </summary>
        private sbyte rssiField;

        private string tag_idField;

        /// <summary>
        /// A uint, 0 to 4294967295, so a negative or 64-bit timestamp fails to parse.
        /// </summary>
        private uint timeField;

        /// <summary>
        /// Reads default to Epc unless a serialized &lt;TagType&gt; element overrides it.
        /// </summary>
        private TagType mTagType = TagType.Epc;

        /// <summary>
        /// A value such as bank0="18446744073709551615" still fits here, while the same attribute
        /// on a &lt;tag&gt; entry would throw.
        /// </summary>
        [XmlAttributeAttribute()]
        public ulong bank0
        {
            get
            {
                return this.bank0Field;
            }
            set
            {
                this.bank0Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public string capturepoint_id
        {
            get
            {
                return this.capturepoint_idField;
            }
            set
            {
                this.capturepoint_idField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string capturepoint_name
        {
            get
            {
                return this.capturepoint_nameField;
            }
            set
            {
                this.capturepoint_nameField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string event_id
        {
            get
            {
                return this.event_idField;
            }
            set
            {
                this.event_idField = value;
            }
        }

        [XmlAttributeAttribute()]
        public ushort freq
        {
            get
            {
                return this.freqField;
            }
            set
            {
                this.freqField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string reader_ip
        {
            get
            {
                return this.reader_ipField;
            }
            set
            {
                this.reader_ipField = value;
            }
        }

        /// <summary>
        /// Worked example: rssi="200" fails, because sbyte stops at 127, even though 200 would fit
        /// a byte.
        /// </summary>
        [XmlAttributeAttribute()]
        public sbyte rssi
        {
            get
            {
                return this.rssiField;
            }
            set
            {
                this.rssiField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string tag_id
        {
            get
            {
                return this.tag_idField;
            }
            set
            {
                this.tag_idField = value;
            }
        }

        /// <summary>
        /// Unrelated to CSL.time, which is a ulong; a timestamp that fits CSL.time may overflow
        /// here.
        /// </summary>
        [XmlAttributeAttribute()]
        public uint time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
            }
        }

        /// <summary>
        /// Has no XmlIgnore, so it round-trips as a &lt;TagType&gt; child element rather than an
        /// attribute.
        /// </summary>
        public TagType TagType { get => mTagType; set => mTagType = value; }
        /// <summary>
        /// An alias for tag_id with no field of its own. It is also serialized, as a &lt;tagid&gt;
        /// element, and since XmlSerializer reads elements after attributes, a &lt;tagid&gt;
        /// element overwrites the tag_id attribute.
        /// </summary>
        public string tagid { get => tag_id; set => tag_id = value; }
        /// <summary>
        /// A public read/write property, so it is written as a &lt;serialID&gt; element. It
        /// defaults to 0 when absent.
        /// </summary>
        public int serialID { get; set; }
        /// <summary>
        /// Must stay ignored: PackIcon is a WPF control and XmlSerializer cannot handle it. The
        /// getter builds a new icon on every call, so each bound row gets its own control instance,
        /// and the empty setter only exists to satisfy two-way binding.
        /// </summary>
        [XmlIgnore]
        public PackIcon Icon { get => new PackIcon() { Kind = PackIconKind.TagOutline }; set { } }
        /// <summary>
        /// Get-only, so XmlSerializer skips it. Every read shows black.
        /// </summary>
        public string Color { get { return "Black"; } }

        /// <summary>
        /// Display flag only; it is still serialized as a &lt;JustTaken&gt; element because it has
        /// a public setter.
        /// </summary>
        public bool JustTaken { get; set; }
    }

    /// <summary>
    /// Every version is a string, so comparing them is ordinal, not numeric. For example, "1.10"
    /// sorts before "1.9" because '1' is less than '9'. Parse them before ordering if numeric order
    /// matters.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLReaderVersion
    {

        private string dspField;

        private string edgeServerField;

        private string fpgaField;

        private string libMapiField;

        private string middlewareField;

        private string modemControllerField;

        private string versionField;

        [XmlAttributeAttribute()]
        public string dsp
        {
            get
            {
                return this.dspField;
            }
            set
            {
                this.dspField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string edgeServer
        {
            get
            {
                return this.edgeServerField;
            }
            set
            {
                this.edgeServerField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string fpga
        {
            get
            {
                return this.fpgaField;
            }
            set
            {
                this.fpgaField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string libMapi
        {
            get
            {
                return this.libMapiField;
            }
            set
            {
                this.libMapiField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string middleware
        {
            get
            {
                return this.middlewareField;
            }
            set
            {
                this.middlewareField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string modemController
        {
            get
            {
                return this.modemControllerField;
            }
            set
            {
                this.modemControllerField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <summary>
    /// Attributes of &lt;Timezone&gt;. The zone stays text, and daylight saving is a number whose
    /// meaning is left to the caller.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLTimezone
    {

        /// <summary>
        /// An integer rather than a bool, so the message may carry 0, 1 or other numbers. "true" or
        /// "false" would fail to parse.
        /// </summary>
        private int daylight_savingField;

        /// <summary>
        /// Any string is accepted. Looking it up as a time zone id can fail, and the caller must
        /// handle that.
        /// </summary>
        private string tzField;

        [XmlAttributeAttribute()]
        public int daylight_saving
        {
            get
            {
                return this.daylight_savingField;
            }
            set
            {
                this.daylight_savingField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string tz
        {
            get
            {
                return this.tzField;
            }
            set
            {
                this.tzField = value;
            }
        }
    }

    /// <summary>
    /// Attributes of &lt;Logout&gt;; time alone has no meaning without unit.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLLogout
    {

        /// <summary>
        /// A long allows negative values, and the meaning of the number depends on unit.
        /// </summary>
        private long timeField;

        /// <summary>
        /// Free text. No unit names are checked, so an unknown or missing unit leaves time without
        /// a defined meaning.
        /// </summary>
        private string unitField;

        [XmlAttributeAttribute()]
        public long time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }
    }

    /// <summary>
    /// Attributes describing a login session; none of them is checked for consistency with the
    /// others.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLUserStatus
    {

        /// <summary>
        /// Client and host addresses are text and are not parsed.
        /// </summary>
        private string client_ipField;

        private string host_ipField;

        /// <summary>
        /// A byte, so only levels from 0 to 255 parse.
        /// </summary>
        private byte levelField;

        /// <summary>
        /// A string, not a bool, so its value is whatever the message sends.
        /// </summary>
        private string login_statusField;

        private string session_idField;

        private string usernameField;

        [XmlAttributeAttribute()]
        public string client_ip
        {
            get
            {
                return this.client_ipField;
            }
            set
            {
                this.client_ipField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string host_ip
        {
            get
            {
                return this.host_ipField;
            }
            set
            {
                this.host_ipField = value;
            }
        }

        /// <summary>
        /// Worked example: level="3" gives 3, while level="300" or level="-1" throws and the whole
        /// message is lost.
        /// </summary>
        [XmlAttributeAttribute()]
        public byte level
        {
            get
            {
                return this.levelField;
            }
            set
            {
                this.levelField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string login_status
        {
            get
            {
                return this.login_statusField;
            }
            set
            {
                this.login_statusField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string session_id
        {
            get
            {
                return this.session_idField;
            }
            set
            {
                this.session_idField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }
    }

    /// <summary>
    /// Attributes of &lt;OperationProfile&gt;. captureMode, profile_id and triggerMethod share
    /// names and string types with CSLProfileListProfile, so the active profile can be found among
    /// the listed ones by string comparison.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLOperationProfile
    {

        /// <summary>
        /// A ushort here, while CSLProfileListProfile.antennaPort is an int, so negative values
        /// only parse in the profile.
        /// </summary>
        private ushort antennaPortField;

        private string captureModeField;

        private string profile_idField;

        private string triggerMethodField;

        [XmlAttributeAttribute()]
        public ushort antennaPort
        {
            get
            {
                return this.antennaPortField;
            }
            set
            {
                this.antennaPortField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string captureMode
        {
            get
            {
                return this.captureModeField;
            }
            set
            {
                this.captureModeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string profile_id
        {
            get
            {
                return this.profile_idField;
            }
            set
            {
                this.profile_idField = value;
            }
        }

        /// <summary>
        /// Text, so comparing it with a profile's triggerMethod using default string equality is
        /// case-sensitive.
        /// </summary>
        [XmlAttributeAttribute()]
        public string triggerMethod
        {
            get
            {
                return this.triggerMethodField;
            }
            set
            {
                this.triggerMethodField = value;
            }
        }
    }

    /// <summary>
    /// One &lt;Event&gt; inside &lt;ActiveEventList&gt;; both values are attributes.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLEvent
    {

        /// <summary>
        /// Free descriptive text, read verbatim.
        /// </summary>
        private string descField;

        private string event_idField;

        [XmlAttributeAttribute()]
        public string desc
        {
            get
            {
                return this.descField;
            }
            set
            {
                this.descField = value;
            }
        }

        /// <summary>
        /// Text, so event ids from tag reads match only by plain string equality, which is
        /// case-sensitive and does not trim spaces.
        /// </summary>
        [XmlAttributeAttribute()]
        public string event_id
        {
            get
            {
                return this.event_idField;
            }
            set
            {
                this.event_idField = value;
            }
        }
    }



    /// <summary>
    /// The parts are stored separately with no range check, so invalid combinations such as month
    /// 13 pass deserialization. Building a DateTime from them can throw.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLCurrentLocalTime
    {

        /// <summary>
        /// Worked example: day="31" month="2" parses here, and new DateTime(year, 2, 31, hour,
        /// minute, second) then throws ArgumentOutOfRangeException.
        /// </summary>
        private byte dayField;

        private byte hourField;

        private byte minuteField;

        private byte monthField;

        private byte secondField;

        /// <summary>
        /// A ushort holds full four-digit years; two-digit years are not widened.
        /// </summary>
        private ushort yearField;

        [XmlAttributeAttribute()]
        public byte day
        {
            get
            {
                return this.dayField;
            }
            set
            {
                this.dayField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte hour
        {
            get
            {
                return this.hourField;
            }
            set
            {
                this.hourField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte minute
        {
            get
            {
                return this.minuteField;
            }
            set
            {
                this.minuteField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte month
        {
            get
            {
                return this.monthField;
            }
            set
            {
                this.monthField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte second
        {
            get
            {
                return this.secondField;
            }
            set
            {
                this.secondField = value;
            }
        }

        /// <summary>
        /// A missing year reads as 0, which DateTime rejects, since its years start at 1.
        /// </summary>
        [XmlAttributeAttribute()]
        public ushort year
        {
            get
            {
                return this.yearField;
            }
            set
            {
                this.yearField = value;
            }
        }
    }

    /// <summary>
    /// Same layout as CSLCurrentLocalTime but for UTC. It is kept as a separate type so both can
    /// sit under the root with distinct element names.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLCurrentUTCTime
    {

        /// <summary>
        /// Mirrors CSLCurrentLocalTime with no shared base class, so a layout change has to be made
        /// in each type.
        /// </summary>
        private byte dayField;

        private byte hourField;

        private byte minuteField;

        private byte monthField;

        private byte secondField;

        private ushort yearField;

        [XmlAttributeAttribute()]
        public byte day
        {
            get
            {
                return this.dayField;
            }
            set
            {
                this.dayField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte hour
        {
            get
            {
                return this.hourField;
            }
            set
            {
                this.hourField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte minute
        {
            get
            {
                return this.minuteField;
            }
            set
            {
                this.minuteField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte month
        {
            get
            {
                return this.monthField;
            }
            set
            {
                this.monthField = value;
            }
        }

        [XmlAttributeAttribute()]
        public byte second
        {
            get
            {
                return this.secondField;
            }
            set
            {
                this.secondField = value;
            }
        }

        /// <summary>
        /// Same 0 default when missing as the local-time year, with the same DateTime failure.
        /// </summary>
        [XmlAttributeAttribute()]
        public ushort year
        {
            get
            {
                return this.yearField;
            }
            set
            {
                this.yearField = value;
            }
        }
    }

    /// <summary>
    /// Every setting is an attribute, and numeric or bool ones read as 0 or false when missing.
    /// Bools must be "true", "false", "1" or "0".
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLProfileListProfile
    {

        /// <summary>
        /// RxSensitivity and the four numbered RxSensitivityValue fields are independent ints;
        /// nothing keeps them in step with each other.
        /// </summary>
        private int rxSensitivityField;

        private int rxSensitivityValue1Field;

        private int rxSensitivityValue2Field;

        private int rxSensitivityValue3Field;

        private int rxSensitivityValue4Field;

        private bool activeField;

        private int antennaPortField;

        /// <summary>
        /// An int beside the bool antennaPortScheme; its value is not interpreted here.
        /// </summary>
        private int antennaPortEnabledField;

        private bool antennaPortSchemeField;

        private bool automaticSearchField;

        private string captureModeField;

        /// <summary>
        /// An int, so missing, 0 and negative values are all accepted without checks.
        /// </summary>
        private int duplicateEliminationTimeField;

        private bool enableField;

        /// <summary>
        /// An int with no range check, like populationEst and sessionNo below.
        /// </summary>
        private int estTagTimeField;

        private int inventorySearchModeField;

        private string memoryBankField;

        private string modulationProfileField;

        private int populationEstField;

        private string profile_idField;

        private int sessionNoField;

        private string tagModelField;

        /// <summary>
        /// XmlSerializer parses decimal with the invariant culture, so the message must use "." as
        /// the decimal separator, for example "30.5". "30,5" fails.
        /// </summary>
        private decimal transmitPowerField;

        /// <summary>
        /// The numbered powers follow the same invariant-culture rule as transmitPower. Decimal
        /// keeps the digits as sent, so "30.5" reads back and writes out as 30.5 with no binary
        /// rounding.
        /// </summary>
        private decimal transmitPower1Field;

        private decimal transmitPower2Field;

        private decimal transmitPower3Field;

        private decimal transmitPower4Field;

        private string triggerMethodField;

        /// <summary>
        /// The attribute name is RxSensitivity with a capital R. A lower-case rxSensitivity would
        /// be ignored as unknown and leave 0.
        /// </summary>
        [XmlAttributeAttribute()]
        public int RxSensitivity
        {
            get
            {
                return this.rxSensitivityField;
            }
            set
            {
                this.rxSensitivityField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int RxSensitivityValue1
        {
            get
            {
                return this.rxSensitivityValue1Field;
            }
            set
            {
                this.rxSensitivityValue1Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public int RxSensitivityValue2
        {
            get
            {
                return this.rxSensitivityValue2Field;
            }
            set
            {
                this.rxSensitivityValue2Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public int RxSensitivityValue3
        {
            get
            {
                return this.rxSensitivityValue3Field;
            }
            set
            {
                this.rxSensitivityValue3Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public int RxSensitivityValue4
        {
            get
            {
                return this.rxSensitivityValue4Field;
            }
            set
            {
                this.rxSensitivityValue4Field = value;
            }
        }

        /// <summary>
        /// Worked example: active="True" with a capital T fails, since only the lower-case words or
        /// the digits parse, and the whole message is lost.
        /// </summary>
        [XmlAttributeAttribute()]
        public bool active
        {
            get
            {
                return this.activeField;
            }
            set
            {
                this.activeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int antennaPort
        {
            get
            {
                return this.antennaPortField;
            }
            set
            {
                this.antennaPortField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int antennaPortEnabled
        {
            get
            {
                return this.antennaPortEnabledField;
            }
            set
            {
                this.antennaPortEnabledField = value;
            }
        }

        [XmlAttributeAttribute()]
        public bool antennaPortScheme
        {
            get
            {
                return this.antennaPortSchemeField;
            }
            set
            {
                this.antennaPortSchemeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public bool automaticSearch
        {
            get
            {
                return this.automaticSearchField;
            }
            set
            {
                this.automaticSearchField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string captureMode
        {
            get
            {
                return this.captureModeField;
            }
            set
            {
                this.captureModeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int duplicateEliminationTime
        {
            get
            {
                return this.duplicateEliminationTimeField;
            }
            set
            {
                this.duplicateEliminationTimeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public bool enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int estTagTime
        {
            get
            {
                return this.estTagTimeField;
            }
            set
            {
                this.estTagTimeField = value;
            }
        }

        /// <summary>
        /// An int code, not an enum, so any integer parses and its meaning is left to the caller.
        /// </summary>
        [XmlAttributeAttribute()]
        public int inventorySearchMode
        {
            get
            {
                return this.inventorySearchModeField;
            }
            set
            {
                this.inventorySearchModeField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string memoryBank
        {
            get
            {
                return this.memoryBankField;
            }
            set
            {
                this.memoryBankField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string modulationProfile
        {
            get
            {
                return this.modulationProfileField;
            }
            set
            {
                this.modulationProfileField = value;
            }
        }

        [XmlAttributeAttribute()]
        public int populationEst
        {
            get
            {
                return this.populationEstField;
            }
            set
            {
                this.populationEstField = value;
            }
        }

        [XmlAttributeAttribute()]
        public string profile_id
        {
            get
            {
                return this.profile_idField;
            }
            set
            {
                this.profile_idField = value;
            }
        }

        /// <summary>
        /// Any integer is accepted, including negatives; nothing limits it to a particular set of
        /// sessions.
        /// </summary>
        [XmlAttributeAttribute()]
        public int sessionNo
        {
            get
            {
                return this.sessionNoField;
            }
            set
            {
                this.sessionNoField = value;
            }
        }

        /// <summary>
        /// Text, not checked against any list of models.
        /// </summary>
        [XmlAttributeAttribute()]
        public string tagModel
        {
            get
            {
                return this.tagModelField;
            }
            set
            {
                this.tagModelField = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal transmitPower
        {
            get
            {
                return this.transmitPowerField;
            }
            set
            {
                this.transmitPowerField = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal transmitPower1
        {
            get
            {
                return this.transmitPower1Field;
            }
            set
            {
                this.transmitPower1Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal transmitPower2
        {
            get
            {
                return this.transmitPower2Field;
            }
            set
            {
                this.transmitPower2Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal transmitPower3
        {
            get
            {
                return this.transmitPower3Field;
            }
            set
            {
                this.transmitPower3Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public decimal transmitPower4
        {
            get
            {
                return this.transmitPower4Field;
            }
            set
            {
                this.transmitPower4Field = value;
            }
        }

        [XmlAttributeAttribute()]
        public string triggerMethod
        {
            get
            {
                return this.triggerMethodField;
            }
            set
            {
                this.triggerMethodField = value;
            }
        }
    }

    /// <summary>
    /// Attributes of one &lt;Reader&gt; element: an id and a description, both kept as text.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLReader
    {

        private string descField;

        private string reader_idField;

        /// <summary>
        /// Free descriptive text, read verbatim.
        /// </summary>
        [XmlAttributeAttribute()]
        public string desc
        {
            get
            {
                return this.descField;
            }
            set
            {
                this.descField = value;
            }
        }

        /// <summary>
        /// Text, so ids are compared as strings and leading zeros matter: "01" and "1" differ.
        /// </summary>
        [XmlAttributeAttribute()]
        public string reader_id
        {
            get
            {
                return this.reader_idField;
            }
            set
            {
                this.reader_idField = value;
            }
        }
    }

    /// <summary>
    /// Common part of the reply elements whose fields nothing reads: the element's attributes and
    /// text are kept as the reader sent them.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    public class CSLReplyElement
    {
        /// <summary>
        /// Collects every attribute that no other member maps. In CSLCapturepoint the two named
        /// attributes are bound to properties and so are left out of this array. For example,
        /// &lt;AccessMode level="2"&gt;x&lt;/AccessMode&gt; gives one XmlAttribute named level here
        /// and "x" in Value.
        /// </summary>
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr { get; set; }

        /// <summary>
        /// Text content only. Child elements inside the element are not captured, since there is no
        /// XmlAnyElement member.
        /// </summary>
        [XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>
    /// &lt;Model&gt;: the reader model is the element text. Converts to that text where a string is
    /// expected (the Readers table's DeviceName).
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLModel : CSLReplyElement
    {
        /// <summary>
        /// A null CSLModel, as when &lt;Model&gt; is absent, converts to null rather than throwing.
        /// Otherwise it returns Value unchanged, so &lt;Model&gt;abc&lt;/Model&gt; gives "abc".
        /// </summary>
        public static implicit operator string(CSLModel model) => model?.Value;
    }

    /// <summary>Reply to getAccessMode.</summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLAccessMode : CSLReplyElement
    {
    }

    /// <summary>Reply to getEventMode.</summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLEventMode : CSLReplyElement
    {
    }

    /// <summary>
    /// Reply wrapper for &lt;Access&gt;, with nothing beyond the shared attributes and text.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLAccess : CSLReplyElement
    {
    }

    /// <summary>
    /// &lt;ProfileList&gt;: one &lt;Profile&gt; child per operation profile.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLProfileList
    {
        /// <summary>
        /// No wrapper inside &lt;ProfileList&gt;: each &lt;Profile&gt; child becomes one entry in
        /// document order, and with none the array stays null rather than empty.
        /// </summary>
        [XmlElementAttribute("Profile")]
        public CSLProfileListProfile[] Profile { get; set; }
    }

    /// <summary>
    /// One &lt;capturepoint&gt; of &lt;CapturePointList&gt;, with the same id and name attributes
    /// that the tag reads carry.
    /// </summary>
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class CSLCapturepoint : CSLReplyElement
    {
        /// <summary>
        /// A mapped attribute, so it is excluded from AnyAttr. Being text, it matches
        /// CSLTagEPC.capturepoint_id by string equality.
        /// </summary>
        [XmlAttributeAttribute()]
        public string capturepoint_id { get; set; }

        /// <summary>
        /// Like the id, read verbatim and kept out of AnyAttr; a tag read carries the same name in
        /// its own capturepoint_name attribute.
        /// </summary>
        [XmlAttributeAttribute()]
        public string capturepoint_name { get; set; }
    }
}
