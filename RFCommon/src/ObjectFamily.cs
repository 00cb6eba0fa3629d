/*
 * View model for an object family, and the same type also serves as a category. ParentCategory
 * looks up an ObjectFamily by IDCategory in __CATEGORIES, and ChildrenCount counts families that
 * point at this ID. Stored properties keep a field and raise PropertyChanged. Category,
 * ParentCategory, ParentIcon, ChildrenCount, AllPrice and ObjQuantity are recomputed on read from
 * the __CATEGORIES, __OBJECT_FAMILIES and __OBJECTS_INDIVIDUAL collections, so those must be
 * filled before such reads. IndividualObjects is filtered once and cached.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using TetrFramework;
using static RFCommon.GM;
namespace RFCommon
{
    [DisplayClassAs("C_OBJECT_FAMILY", "ObjectFamilies", "", "__OBJECT_FAMILIES", 2)]
    public class ObjectFamily : BaseViewModel
    {
        /// <summary>
        /// Builds a short label from the ID padded to three digits, the first ten characters of
        /// Category, the name, and IDext in brackets when present. ID 7, Category "Electronics",
        /// name "Laptop" and IDext "A1" give "[007] Electronic... Laptop [A1]"; with no category or
        /// IDext the result is "[007] ... Laptop ". A whitespace-only Category is dropped, but a
        /// whitespace-only IDext still gets brackets.
        /// </summary>
        public override string ToString()
        {
            return "[" + $"{ID:000}" + "] " + ((!String.IsNullOrWhiteSpace(Category)) ? Category.Substring(0, Math.Min(Category.Length, 10)) : "") + "... " + ObjectFamilyName + " " + (!String.IsNullOrEmpty(IDext) ? "[" + IDext + "]" : "");
        }


        private int mID;
        [IsPrimaryKey(true)]
        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
                RaisePropertyChanged("ID");
                RaisePropertyChanged("IDParent");
                RaisePropertyChanged("Category");
            }
        }

        private string mIDExt;
        [DisplayAs("C_ID_EXT", true)]
        public string IDext
        {
            get
            {
                return mIDExt;
            }
            set
            {
                mIDExt = value;
                RaisePropertyChanged("IDext");
            }
        }

        private string mObjectFamilyName;
        [DisplayAs("C_OBJECT_FAMILY_NAME", true), IsRequiredToFill(true)]
        [ColumnColor("Black")]
        public string ObjectFamilyName
        {
            get
            {
                return mObjectFamilyName;
            }
            set
            {
                mObjectFamilyName = value;
                RaisePropertyChanged("ObjectFamilyName");
                RaisePropertyChanged("Category");
            }
        }

        private int mIDCategory;
        [DisplayAs("C_ID_CATEGORY", true)]
        public int IDCategory
        {
            get
            {
                return mIDCategory;
            }
            set
            {
                mIDCategory = value;
                // Only IDCategory itself is notified here, while Category and ParentCategory are
                // computed from it on each read.
                RaisePropertyChanged("IDCategory");
            }
        }

        [DisplayAs("C_CATEGORY", true)]
        public string Category
        {
            get
            {
                // The parent category's name, or null when there is no parent category.
                return ParentCategory?.ObjectFamilyName;
            }
        }

        [IgnoreRender(true)]
        public ObjectFamily ParentCategory
        {
            get
            {
                // Looked up anew on each read with FirstOrDefault, so the first match wins if IDs
                // repeat. A missing entry or a null __CATEGORIES gives null.
                return gm.__CATEGORIES?.FirstOrDefault(o => o.ID == IDCategory);
            }
        }

        private int mIDParent;
        [DisplayAs("C_IDPARENT", true, "")]
        public int IDParent
        {
            get
            {
                return mIDParent;
            }
            set
            {
                mIDParent = value;
                RaisePropertyChanged("IDParent");
                RaisePropertyChanged("Category");
            }
        }

        private bool mIsDeleted;
        [DisplayAs("C_IS_DEACTIVATED", true)]
        public bool IsDeleted
        {
            get
            {
                return mIsDeleted;
            }
            set
            {
                mIsDeleted = value;
                RaisePropertyChanged("IsDeleted");
            }
        }

        private bool? mIsCategory;
        [DisplayAs("C_IS_CATEGORY", true)]
        public bool? IsCategory
        {
            get
            {
                return mIsCategory;
            }
            set
            {
                mIsCategory = value;
                RaisePropertyChanged("IsCategory");
            }
        }

        private int mObjQuantity;
        [DisplayAs("C_OBJ_QUANTITY", true)]
        public int ObjQuantity
        {
            get
            {
                // The getter recounts IndividualObjects and overwrites the field, so a value set
                // through the setter is replaced on the next read. The count follows the cached
                // list, not the live collection.
                return mObjQuantity = IndividualObjects.Count();
            }
            set
            {
                mObjQuantity = value;
                RaisePropertyChanged("ObjQuantity");
            }
        }

        private List<IndividualObject> mIndividualObjects;
        [DisplayAs("C_INDIVIDUAL_OBJECT", true)]
        public List<IndividualObject> IndividualObjects
        {
            get
            {
                if (mIndividualObjects == null)
                {
                    // Filtered once from __OBJECTS_INDIVIDUAL by IDFamily equal to ID and then
                    // cached. ID must therefore be set before the first read, and later changes to
                    // ID do not refresh the list.
                    mIndividualObjects = gm.__OBJECTS_INDIVIDUAL.Where(io => io.IDFamily == ID).ToList();
                }
                return mIndividualObjects;
            }
            set
            {
                mIndividualObjects = value;
                RaisePropertyChanged("IndividualObjects");
            }
        }

        private bool mHasTag;
        [IgnoreRender(true)]
        public bool HasTag
        {
            get
            {
                return mHasTag;
            }
            set
            {
                mHasTag = value;
                RaisePropertyChanged("HasTag");
            }
        }

        private bool mNonTaggable;
        [IgnoreRender(true)]
        public bool NonTaggable
        {
            get
            {
                return mNonTaggable;
            }
            set
            {
                mNonTaggable = value;
                RaisePropertyChanged("NonTaggable");
            }
        }

        private bool mHasBarcode;
        [IgnoreRender(true)]
        public bool HasBarcode
        {
            get
            {
                return mHasBarcode;
            }
            set
            {
                mHasBarcode = value;
                RaisePropertyChanged("HasBarcode");
            }
        }

        /// <summary>
        /// Each instance gets its own image settings: ExWidth and SizeInPixels of 200, with
        /// auto-crop, ordinal number and color part turned off.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mImageClass = new CLASS_IMAGE_EDITABLE() { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false, ShowColorPart = false };
        [IgnoreRender(true)]
        public CLASS_IMAGE_EDITABLE ImageClass
        {
            get
            {
                return mImageClass;
            }
            set
            {
                mImageClass = value;
                RaisePropertyChanged("ImageClass");
            }
        }

        private MaterialDesignThemes.Wpf.PackIconKind mIcon;
        [IgnoreRender(true)]
        public MaterialDesignThemes.Wpf.PackIconKind Icon
        {
            get
            {
                return mIcon;
            }
            set
            {
                mIcon = value;
                RaisePropertyChanged("Icon");
            }
        }

        [IgnoreRender(true)]
        public PackIconKind ParentIcon
        {
            get
            {
                // Icon is a non-nullable enum, so ParentCategory?.Icon is nullable and falls back
                // to PackIconKind.None when there is no parent category.
                return ParentCategory?.Icon?? MaterialDesignThemes.Wpf.PackIconKind.None;
            }
        }

        /// <summary>
        /// A family's color is "Teal" until another is set.
        /// </summary>
        private String mColor = "Teal";
        [IgnoreRender(true)]
        public String Color
        {
            get
            {
                return mColor;
            }
            set
            {
                mColor = value;
                RaisePropertyChanged("Color");
            }
        }

        [DisplayAs("C_CHILDREN_COUNT", true)]
        public int ChildrenCount
        {
            get
            {
                // A non-category returns -1, and that includes IsCategory being null. For a
                // category with ID 5, the result is the number of __OBJECT_FAMILIES entries whose
                // IDCategory is 5.
                if (!IsCategory.GetValueOrDefault())
                {
                    return -1;
                }
                return gm.__OBJECT_FAMILIES.Count(o => o.IDCategory == ID);
            }
        }

        private int mQtyToAdd = 1;
        [IgnoreRender(true)]
        public int QtyToAdd
        {
            get
            {
                return mQtyToAdd;
            }
            set
            {
                mQtyToAdd = value;
                RaisePropertyChanged("QtyToAdd");
            }
        }

        private string mIDInventoryIfOnlyONe;
        [IgnoreRender(true)]
        public string IDInventoryIfOnlyONe
        {
            get
            {
                return mIDInventoryIfOnlyONe;
            }
            set
            {
                mIDInventoryIfOnlyONe = value;
                RaisePropertyChanged("IDInventoryIfOnlyONe");
            }
        }

        private bool mCanBeDeleted;
        [DisplayAs("C_CanBeDeleted", true)]
        public bool CanBeDeleted
        {
            get
            {
                return mCanBeDeleted;
            }
            set
            {
                mCanBeDeleted = value;
                RaisePropertyChanged("CanBeDeleted");
            }
        }

        private decimal mAllPrice;
        [DisplayAs("C_ALL_PRICE", true)]
        public decimal AllPrice
        {
            get
            {
                // Recomputed on each read by summing Price over the __OBJECTS_INDIVIDUAL entries
                // whose IDFamily equals ID. The live collection is used, not the cached
                // IndividualObjects, so three items priced 10, 20.5 and 0 give 30.5. The sum is
                // stored in the field, so an earlier set value does not survive a read.
                decimal value = 0;
                foreach (var obj in gm.__OBJECTS_INDIVIDUAL?.Where(obj => obj.IDFamily == ID))
                {
                    value += obj.Price;
                }
                mAllPrice = value; 
               
                            
                return mAllPrice;
            }
            set
            {
                mAllPrice = value;
                RaiseAllPropertiesChanged();
            }
        }

        private bool hasImage;
        [DisplayAs("C_HAS_IMAGE", true)]
        public bool HasImage
        {
            get
            {
                return hasImage;
            }
            set
            {
                hasImage = value;
                RaisePropertyChanged("HasImage");
            }
        }

        /// <summary>
        /// Starts true until it is cleared.
        /// </summary>
        private bool imageLoadingProcess = true;
        [IgnoreRender(true)]
        public bool ImageLoadingProcess
        {
            get
            {
                return imageLoadingProcess;
            }
            set
            {
                imageLoadingProcess = value;
                RaisePropertyChanged("ImageLoadingProcess");
            }
        }

    }

}
