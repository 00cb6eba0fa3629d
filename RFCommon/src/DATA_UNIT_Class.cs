/*
 * Data record for a unit with a byte primary key, a plain name and a list of translated names.
 * Attributes on the class and its properties control how it is displayed and validated. ToString
 * shows the translated name and falls back to the plain name.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using TetrFramework;
using static RFCommon.GM;
namespace RFCommon
{
    [DisplayClassAs("C_UNIT", "Units", null, "__UNITS")]
    public class DATA_UNIT_Class : INotifyPropertyChanged
    {
        private byte mID;
        private List<XMLLangString> mUnitNameXML;
        /// <summary>
        /// Xlate's result wins, and UnitName is shown only when Xlate returns null.
        /// </summary>
        public override string ToString()
        {
            return UnitNameXML.Xlate() ?? UnitName;
        }

        [IsPrimaryKey(true)]
        public byte ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
                // Of the properties here, only ID notifies listeners; changes to the others raise
                // no PropertyChanged.
                RaisePropertyChanged();
            }
        }

        [DisplayAs("C_UNIT_NAME", true, "ICON_UNIT")]
        [IsRequiredToFill(true)]
        [FailedValidation(false)]
        public string UnitName { get; set; }

        [DisplayAs("C_UNIT_NAME_TRANSLATIONS", true, "")]
         [XMLLangListType(true, true)]
        public List<XMLLangString> UnitNameXML
        {
            get
            {
                // When no list has been set, the getter builds one from an empty string on first
                // read and keeps it, so later reads return that same instance.
                if (mUnitNameXML==null)
                {
                    mUnitNameXML = "".Tetr_XMLToListFromStringApp();
                }
                return mUnitNameXML;
            }
            set
            {
                mUnitNameXML = value;
            }
        }

        [DisplayAs("C_SERIAL_OK", true, "")]
        public bool? SerialOK { get; set; }

        [DisplayAs("C_IS_DEFAULT", true, "")]
        public bool? IsDefault { get; set; }

        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // Copying the delegate first stops a handler removed between the null check and the
            // call from causing a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
