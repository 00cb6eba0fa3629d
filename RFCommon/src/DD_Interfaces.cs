/*
 * Declares three interfaces. The first is a countable object that belongs to a family, a campaign
 * and an optional zone, and carries EPC tags. The second is an individual object that also raises
 * alerts and keeps found tags and barcodes. The third is a single tag read.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using TetrFramework;

namespace RFCommon
{
    public interface ISingularObject
    {
        int ID { get; set; }
        int IDFamily { get; set; }
        int IDCampaign { get; set; }
        int? IDZone { get; set; }
        string ObjectFamilyName { get; }
        string ZoneName { get; }
        int TotalQty { get; set; }
        List<CSLTagEPC> Tags { get; set; }
    }


    public interface IIndividualObject : ISingularObject, IAlert
    {
        UniqueList<ITag> TagsFound { get; set; }
        UniqueList<ITag> ItemWiseBarcodes { get; set; }
        UniqueList<ITag> UniqueBarcodes { get; set; }
    }

    public interface ITag
    {
        long IDRow { get; }
        TagType TagType { get; set; }
        string tagid { get; set; }
        int serialID { get; set; }
        /// <summary>
        /// rssi is an sbyte, so it can only hold values from -128 to 127.
        /// </summary>
        sbyte rssi { get; set; }
        string capturepoint_id { get; set; }
        PackIcon Icon { get; set; }
        string Color { get; }
        bool NotBusy { get; set; }
        string Remark { get; set; }
        bool IsDisabled { get; set; }
        bool JustTaken { get; set; }
        DateTime? Time { get; set; }
    }

    
    
}
