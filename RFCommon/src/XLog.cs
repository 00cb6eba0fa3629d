/*
 * Holds one logged operation on an entity: its date, document type, staff member, operation nature
 * and metadata. The user's ID and name are read through User, not stored separately.
 */
using System;
using System.Windows;
using TetrFramework;

namespace RFCommon
{
    public class XLog
    {
        public int IDRow { get; set; }

        public int IDEntity { get; set; }

        [DisplayAs("C_DATE", false, "")]
        [IsDate(true)]
        public DateTime Date { get; set; }

        public string ClassType { get; set; }

        public TetrDocTypes TetrDocType { get; set; }
        /// <summary>
        /// UserID and UserName read this object on each access, so replacing it changes both.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public TetrStaff User { get; set; }

        /// <summary>
        /// User must be set, or reading UserID or UserName throws NullReferenceException.
        /// </summary>
        public int UserID { get { return User.ID; } }

        public string UserName { get { return User.UserName; } }

        public OperationNature OperationNature { get; set; }

        public string MetaData { get; set; }


    }
}
