/*
 * Holds a mobile equipment item's id and name, plus two tag collections that WPF bindings can read
 * while other threads change them. The constructor creates each collection and registers it with
 * its own lock object. The add and remove methods take that same lock, so they can run off the UI
 * thread. Adds skip a tag whose id is already present, compared case-insensitively. Removing from
 * TagsBox first asks the user, then marks the matching TagsLog rows deleted, and drops the tag
 * from memory only if that update succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Serialization;
using TetrFramework;

namespace RFCommon
{
    public class MobileEquipment : INotifyPropertyChanged
    {
        /// <summary>
        /// Shows the equipment by its Name, which is null until a name is assigned.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        private int mID;
        [JsonPropertyName("ID")]
        public int ID
        {
            get { return mID; }
            set
            {
                mID = value;
                RaisePropertyChanged();
                RaisePropertyChanged("Children");
            }
        }


        private string mName;
        [JsonPropertyName("Name")]
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Tags kept for this item; AddToTagBox and RemoveFromTagsBox guard it with _itemsLockBox.
        /// </summary>
        private ObservableCollection<ITag> mTagsBox;
        [XmlIgnore]
        [JsonIgnore]
        public ObservableCollection<ITag> TagsBox
        {
            get { return mTagsBox; }
            set
            {
                mTagsBox = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Tags found but not yet kept; AddTempTag and RemoveFromTemp guard it with _itemsLock.
        /// </summary>
        private ObservableCollection<ITag> mTempTagsFound;
        [XmlIgnore]
        [JsonIgnore]
        public ObservableCollection<ITag> TempTagsFound
        {
            get { return mTempTagsFound; }
            set
            {
                mTempTagsFound = value;
                RaisePropertyChanged();
            }
        }



        object _itemsLock = new object();
        object _itemsLockBox = new object();
        public MobileEquipment()
        {
            // The lock objects from the field initializers are replaced here before registration,
            // so the objects passed to EnableCollectionSynchronization are the same ones the
            // methods lock later.
            _itemsLock = new object();
            TempTagsFound = new ObservableCollection<ITag>();
            BindingOperations.EnableCollectionSynchronization(TempTagsFound, _itemsLock);

            _itemsLockBox = new object();
            TagsBox = new ObservableCollection<ITag>();
            BindingOperations.EnableCollectionSynchronization(TagsBox, _itemsLockBox);

        }
        public void AddTempTag(ITag tempTag)
        {
            lock (_itemsLock)
            {
                // Ids are upper-cased on both sides, so "ab12" and "AB12" count as the same tag. A
                // null id is replaced by a different fixed string on each side, so a tag with a
                // null id is not matched to other null-id tags and gets added.
                if (!TempTagsFound.Select(o => o.tagid?.ToUpper() ?? "dsf$$@@@").Contains(tempTag.tagid?.ToUpper() ?? "$@@@YYY")) TempTagsFound.Add(tempTag);
            }
        }
        public void AddToTagBox(ITag tag)
        {
            lock (_itemsLockBox)
            {
                if (!TagsBox.Select(o => o.tagid?.ToUpper() ?? "#$%#$").Contains(tag.tagid?.ToUpper() ?? "df3qr!!!||")) {
                    // Only a newly added tag is flagged JustTaken; a duplicate is left untouched.
                    tag.JustTaken = true;
                    TagsBox.Add(tag);
                }
            }
        }
        public void RemoveFromTemp(ITag tag)
        {
            lock (_itemsLock)
            {
                TempTagsFound.Remove(tag);
            }
        }
        public void RemoveFromTagsBox(ITag tag)
        {
            lock (_itemsLockBox)
            {
                // The confirmation dialog, the database update and the removal all run inside the
                // lock, so a concurrent AddToTagBox waits until the dialogs close.
                var ans = MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "", MessageBoxButton.YesNo);
                if (ans == MessageBoxResult.Yes)
                {
                    // Matches rows with IDAction 254 and the tag's bytes. For an EPCTag, CONVERT
                    // style 2 reads the id as hex digits without a 0x prefix; for other tags,
                    // style 0 takes the string's characters as bytes. Single quotes are doubled so
                    // the id stays one SQL literal.
                    var deleteQuery = "UPDATE [" + GM._DB_ + "].[dbo].[TagsLog]  " +
                                                 "SET IsDeleted = 1 " +
                                                 "WHERE IDAction=254 " +
                                                 "AND TagHex=CONVERT(varbinary(max), '" + tag.tagid?.Replace("'", "''") + "', " + (tag is EPCTag ? "2" : "0") + ")";
                    // The tag leaves TagsBox only when PopulateNonQuery reports success; otherwise
                    // it stays and the cannot-delete message is shown.
                    if (Actions.PopulateNonQuery(deleteQuery))
                    {
                        TagsBox.Remove(tag);
                        MessageBox.Show(Application.Current.TryFindResource("C_DELETED") as string);
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.TryFindResource("C_CANNOT_DELETE") as string);
                    }

                }
            }
        }
        #region PROPERTY CHANGE
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills prop with the calling member's name, so setters call this with no
        /// argument.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion
    }
}
