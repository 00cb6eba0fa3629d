/*
 * Models one staff member as a bindable record whose attributes control how each property is
 * displayed, offered in combos, and mapped to SQL. The setters of ID, FullName, StuffImageClass
 * and NameXML raise PropertyChanged through RaisePropertyChanged, while the other auto-properties
 * change silently. Manager and Children are not stored: each read rescans GM.gm.StaffCollection,
 * so they follow whatever that shared collection holds at that moment. TetrUserRigths groups a
 * user's permission flags, and DummyAttachmentObject is an empty type that serves only as the type
 * of the attachment column.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TetrFramework;

namespace RFCommon
{
    [DisplayClassAsAttribute("C_STUFF", "axStuff", "", "StaffCollection")]
    public class TetrStaff : INotifyPropertyChanged
    {
        private int mID;
        [IsPrimaryKeyAttribute(true)]
        public int ID
        {
            get => mID;
            set
            {
                // The value is assigned and the event raised on every set, even when the new ID
                // equals the old one.
                mID = value;
                RaisePropertyChanged();
            }
        }

        [IgnoreRenderAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public TetrStaff Manager => GM.gm.StaffCollection.FirstOrDefault(o => o.ID == IDManager);
        
        /// <summary>
        /// Each instance starts with its own image settings object, a 200-pixel image without
        /// ordinal number or automatic colour change, until StuffImageClass is replaced.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mStuffImageClass = new CLASS_IMAGE_EDITABLE()
        {
            Title = "C_IMAGE",
            SizeInPixels = 200,
            ShowOrdinalNo = false,
            AutoChangeColor = false
        };

        [DisplayAsAttribute("C_LOCATION", true, "ICON_GEO")]
        [ComboAsAttribute("ID", "LocationName", "__LOCATIONS")]
        public short? IDDepartment { get; set; }


        private string mStuffName;

        [OrdinalNoAttribute(-1)]
        [DisplayAsAttribute("C_NAME", true, "ICON_PERSON")]
        [IsRequiredToFillAttribute(true)]
        [IsUniqueAttribute(true)]
        public string FullName
        {
            get => mStuffName;
            set
            {
                mStuffName = value;
                RaisePropertyChanged();
            }
        }

        [IconAndImageAttribute(false, false, true, 80, 60)]
        [DisplayAsAttribute("C_IMAGE", true, "")]
        public CLASS_IMAGE_EDITABLE StuffImageClass
        {
            get => mStuffImageClass;
            set
            {
                mStuffImageClass = value;
                RaisePropertyChanged();
            }
        }

        [DisplayAsAttribute("C_USERNAME", true, "ICON_PERSON")]
        [ShowButNotSaveAttribute(true)]
        public string UserName { get; set; }


        [DisplayAsAttribute("C_MANAGER", true, "ICON_PERSON")]
        [ComboAsAttribute("ID", "FullName", "StaffCollection")]
        public short? IDManager { get; set; }

        [DisplayAsAttribute("C_POSITION_NAME", true, "ICON_PERSON")]
        [ComboAsAttribute("ID", "PositionName", "PositionsCollection")]
        public short? IDPosition { get; set; }

        [ShowButNotSaveAttribute(true)]
        [FileAttachedAttribute(DocumentNature.Staff, "ID")]
        [DisplayAsAttribute("C_ATTACH_SYMBOL", true, "")]
        public DummyAttachmentObject HaveAttachments { get; set; }

        [IgnoreRenderAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public string pqhash { get; set; }


        [DisplayAsAttribute("C_IS_SELLER", true, "")]
        public bool? IsSeller { get; set; }
        [DisplayAsAttribute("C_IS_USER", true, "")]
        public bool? IsUser { get; set; }
        
        [DisplayAsAttribute("C_IS_SERVICE_PERSON", true, "")]
        public bool? IsServicePerson { get; set; }

        /// <summary>
        /// The property is named IsDeleted but is displayed under the deactivated caption, so both
        /// names refer to the same flag.
        /// </summary>
        [DisplayAsAttribute("C_IS_DEACTIVATED", true, "")]
        public bool? IsDeleted { get; set; }

        [DisplayAsAttribute("C_IS_ADMIN", true, "")]
        public bool? IsAdmin { get; set; }
        
        [IgnoreRenderAttribute(true)] 
        public bool? IsSuperAdmin { get; set; }

        [DisplayAsAttribute("C_IS_MANAGER", true, "")]
        public bool? IsManager { get; set; }

        [DisplayAsAttribute("C_IS_OWNER", true, "")]
        public bool? IsOwner { get; set; }

        [DisplayAsAttribute("C_SHOW_IN_WEB", true, "")]
        public bool? ShowOnWeb { get; set; }


        [DisplayAsAttribute("C_PHONE", true, "")]
        public string Phone { get; set; }


        [DisplayAsAttribute("C_EMAIL", true, "")]
        public string Email { get; set; }

        [DisplayAsAttribute("C_FIXED_SALARY", true, "")]
        public decimal? FixedSalary { get; set; }


        
        /// <summary>
        /// NameXML starts as the list produced by the helper rather than null, so the field already
        /// has a value before any setter runs.
        /// </summary>
        private List<XMLLangString> mNameXML = UsefulExtensions.Tetr_XMLToListFromString("");
        [DisplayAsAttribute("C_NAME_TRANSLATION", true, "")]
        public List<XMLLangString> NameXML
        {
            get => mNameXML;
            set
            {
                mNameXML = value;
                RaisePropertyChanged();
            }
        }


        [ShowButNotSaveAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public ObservableCollection<TetrStaff> Children => GM.gm.StaffCollection?.Where(p=>p.IDManager == ID).ToObservableCollection();

        [IgnoreRenderAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public List<CLASS_RIGHT_ELEMENT> UICONTROL_Rights { get; set; }       
        



        [IgnoreRenderAttribute(true)]
        public TetrUserRigths GeneralRights { get; set; }        


        [IgnoreRenderAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public int MessagesInQueue { get; set; }

        [IgnoreRenderAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public Dictionary<string, bool?> Rights { get; set; }

        [IgnoreRenderAttribute(true)]
        [NameInSqlTableAttribute(null)]
        public Dictionary<string, bool?> Preferences { get; set; }

        [IgnoreRenderAttribute(true)]
        public string Initials => StringExtensions.GetInitials(FullName);


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so a setter passes nothing. From
        /// FullName's setter the event carries "FullName".
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional invoke skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class DummyAttachmentObject 
    {

    }

    /// <summary>
    /// A plain permission set with no change notification; the bool flags default to false until
    /// assigned.
    /// </summary>
    public class TetrUserRigths
    {
        public List<CLASS_RIGHT_ELEMENT> UIMenuRights { get; set; }
        public bool CanEdit { get; set; }
        public bool CanEditInSameDay { get; set; }
        public bool CanDelete { get; set; }
        public bool CanAdd { get; set; }
        public bool CanPrint { get; set; }
    }
}
