/*
 * Filter entry for one LifeCycle value, pairing it with display text, a checkbox state defaulting
 * to checked, and a live count of objects in that state. The text comes from the company's
 * SimpleMapPhrases, and the count from the global object list. RefreshObjectsCount raises a change
 * so bound views re-read the count.
 */
using System.Linq;
using TetrFramework;

namespace RFCommon
{
    public class LifeCycleStatus : BaseViewModel
    {
        public LifeCycle LifeCycle { get; set; }

        public string LifeCycleText
        {
            get
            {
                // The phrases are looked up on every read, so edited company phrases appear once
                // the property is read again; any other LifeCycle value shows " --- ".
                switch (LifeCycle)
                {
                    case LifeCycle.Using:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleUsing;
                    case LifeCycle.New:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleNew;
                    case LifeCycle.WriteOff:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleWroteOff;
                    case LifeCycle.MissingRecentLists:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleMissing;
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
            // Recounted over the whole global list on every read by comparing IDLifeCycle with
            // this entry's value.
            get { return GM.gm.__OBJECTS_INDIVIDUAL.Count(x=>x.IDLifeCycle == this.LifeCycle); }
        }

        public void RefreshObjectsCount()
        {
            RaisePropertyChanged(nameof(ObjectsCount));
        }
    }
}
