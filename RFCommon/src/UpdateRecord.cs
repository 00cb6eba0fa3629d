/*
 * One entry of an update history: its ID, date, version, kind and localized description. The icon
 * and colour are derived from UpdateNature on every read, so changing UpdateNature changes both.
 * The class raises no change notifications, so bindings see only the values present when they
 * first read.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TetrFramework;

namespace RFCommon
{
    public class UpdateRecord
    {
        public int ID { get; set; }
        public DateTime Date { get; set; }
        public string UpdateInfo
        {
            get
            {
                // Passes null as the language instead of GM.Lang.
                return UpdateInfoXML.Xlate(null);
            }
            
        }
        public List<XMLLangString> UpdateInfoXML { get; set; }
        public PackIconKind PackIconKind
        {
            get
            {
                // NewFeature shows a star, BugFix a bug, and any other nature the generic update
                // icon.
                switch (UpdateNature)
                {
                    case UpdateNature.NewFeature:
                        return PackIconKind.Star;
                    case UpdateNature.BugFix:
                        return PackIconKind.Bug;
                    default:
                        return PackIconKind.Update;
                }
            }  
        }

        public string UpdateColor
        {
            get {
                // Returned as a colour string; for example, Colors.Blue.ToString() gives
                // "#FF0000FF", in the #AARRGGBB form that WPF bindings can convert back to a brush
                // or colour.
                switch (UpdateNature)
                {
                    case UpdateNature.NewFeature:
                        return Colors.Blue.ToString();
                    case UpdateNature.BugFix:
                        return Colors.Brown.ToString();  
                    default:
                        return Colors.DodgerBlue.ToString();  
                }
            }
        }
        public UpdateNature UpdateNature { get; set; }
        public string Version { get; set; }
    }
}
