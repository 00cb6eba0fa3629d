/*
 * Stores one history entry as plain settable properties: the zone and the responsible party, each
 * by nullable id and by name, a comment with a comments-id string, the registration time, a tag
 * string, a nullable deleted flag and a serial number. No logic runs, and every value is kept as
 * assigned.
 */
using System;

namespace RFCommon
{
    public class HistoryRecord
    {
        public long ID
        {
            get; set;
        }
        public int? IDZone
        {
            get; set;
        }
        public string ZoneName
        {
            get; set;
        }
        public string CommentsIds
        {
            get; set;
        }
        public int? IDResponsible
        {
            get; set;
        }
        public string ResponsibleName
        {
            get; set;
        }
        public string Comment
        {
            get; set;
        }
        private DateTime mDateRegisterd;
        public DateTime DateRegistered
        {
            get { return mDateRegisterd; }
            set { mDateRegisterd = value; }
        }
        public string Tag
        {
            get; set;
        }

        public bool? IsDeleted
        {
            get; set;
        }
        public long IDSerial
        {
            get; set;
        }


    }
}
