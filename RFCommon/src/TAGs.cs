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
            // Only tagid, which is all Equals compares, so it hashes like an equal tag of any type.
            var hashCode = 0;
            hashCode = (hashCode * 397) ^ this.tagid.GetCharCodeProduct();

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
        /// Overrides Equals, so collections and calls through object or TagBase use it too.
        /// </summary>
        public override bool Equals(object obj)
        {
            var t = obj as ITag;
            if (t != null)

                return t.tagid == tagid;

            return false;
        }

        public override int GetHashCode()
        {
            // Only tagid, which is all Equals compares.
            var hashCode = 0;
            hashCode = (hashCode * 397) ^ this.tagid.GetCharCodeProduct();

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
