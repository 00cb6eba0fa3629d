/*
 * Filter entry for one TagType, holding a fixed English label, a checkbox state that defaults to
 * checked, and a live count of objects in the global list. The count is recomputed on every read.
 * RefreshObjectsCount only raises a change so bindings re-read it.
 */
using System.Linq;
using TetrFramework;

namespace RFCommon
{
   public class TagTypeStatus : BaseViewModel
    {
        public TagType TagType { get; set; }

        public string TagTypeText
        {  get
            {
                // Labels are fixed English strings matching the enum names and are not translated;
                // unlisted values give " --- ".
                switch (TagType)
                {
                    case TagType.Epc:
                        return "Epc";
                        
                    case TagType.BarcodeUnique:
                        return "BarcodeUnique";
                        
                    case TagType.Manual:
                        return "Manual";
                        
                    case TagType.NonTaggable:
                        return "NonTaggable";
                    
                    case TagType.NoTag:
                        return "NoTag";
                        
                    default:
                        return " --- ";
                }
            }  
                
        }

        bool isChecked = true;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        public int ObjectsCount
        {
            // An object with at least one tag counts under every tag type it carries. An object
            // with two tags, Epc and Manual, counts under both Epc and Manual. An object whose
            // TagsBox is null or empty counts only under NoTag.
            get { return GM.gm.__OBJECTS_INDIVIDUAL.Count(x=>(x.TagsBox?.Count()??0)> 0? x.TagsBox?.Where(t=>t.TagType==this.TagType).Count()>0: this.TagType == TagType.NoTag); }
        }

        public void RefreshObjectsCount()
        {
            RaisePropertyChanged(nameof(ObjectsCount));
        }
    }
}
