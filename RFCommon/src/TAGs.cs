using RFCommon;
using System.Text.Json.Serialization;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// Equal to any ITag with the same tagid, whatever its TagType.
    /// </summary>
    public class NonTaggableTag : TagBase
    {
        public NonTaggableTag()
        {
            TagType = TagType.NonTaggable;
        }
        public override bool Equals(object obj)
        {
            var t = obj as ITag;
            if (t != null)
                return t.tagid == tagid;

            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = 0;
            // Starting from 0, the first step leaves just the tagid number. For example, 5
            // followed by type 2 gives 5*397 ^ 2 = 1987. Overflow wraps in an unchecked context.
            hashCode = (hashCode * 397) ^ this.tagid.GetCharCodeProduct();
            hashCode = (hashCode * 397) ^ (byte)this.TagType;

            return hashCode;
        }

      
    }

    public class ManualTag : TagBase
    {
        public ManualTag()
        {
            TagType = TagType.Manual;
        }
        public override bool Equals(object obj)
        {
            var t = obj as ITag;
            if (t != null)
                return t.tagid == tagid;

            return false;
        }

        public override int GetHashCode()
        {
            // Only tagid, which is all Equals compares: equal tags read with another rssi, serial
            // or TagType must hash alike for Union/Distinct to drop them.
            var hashCode = 0;
            hashCode = (hashCode * 397) ^ this.tagid.GetCharCodeProduct();

            return hashCode;
        }

      
    }

    public class BarcodeTag : TagBase
    {
        public BarcodeTag()
        {
            base.TagType = TagType.BarcodeUnique;
            TagType = TagType.BarcodeUnique;
        }

        /// <summary>
        /// Hides the base TagType. The constructor sets both so they agree, and code holding a
        /// TagBase reads the base one.
        /// </summary>
        public new TagType TagType { get; set; }


        /// <summary>
        /// This hides Equals rather than overriding it. Calls made through object or TagBase, as in
        /// collections, do not use it.
        /// </summary>
        public new bool Equals(object obj)
        {
            var t = obj as ITag;
            if (t != null)

                return t.tagid == tagid;

            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = 0;
            hashCode = (hashCode * 397) ^ this.serialID;
            hashCode = (hashCode * 397) ^ (int)this.rssi;
            hashCode = (hashCode * 397) ^ this.tagid.GetCharCodeProduct();
            hashCode = (hashCode * 397) ^ (byte)this.TagType;

            return hashCode;
        }

    }

    public class EPCTag : TagBase
    {
        private TagType mTagType;

        public EPCTag()
        {
            TagType = TagType.Epc;
        }
        public override bool Equals(object obj)
        {
            // Only another EPCTag can be equal, unlike the other tag types, which accept any ITag.
            var t = obj as EPCTag;
            if (t != null)

                return t.tagid == tagid;

            return false;
        }

        public override int GetHashCode()
        {
            // Only tagid, which is all Equals compares: equal tags read with another rssi, serial
            // or TagType must hash alike for Union/Distinct to drop them.
            var hashCode = 0;
            hashCode = (hashCode * 397) ^ this.tagid.GetCharCodeProduct();

            return hashCode;
        }

    }


}
