/*
 * Node of a position hierarchy linked by IDParent. Children is not stored: each read filters
 * GM.gm.__POSITIONS for entries whose IDParent equals this ID, so a position with a null IDParent
 * is nobody's child. TotalDescendants walks that same query recursively.
 */
using RFCommon;
using TetrFramework;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace RFCommon
{

    [DisplayClassAsAttribute("C_POSITION", "Positions", "", "__POSITIONS", 6)]
    public class Positions : INotifyPropertyChanged
    {
        public string mPositionName;
        private int mIDParent;

        public override string ToString()
        {
            return PositionName;
        }

        public int ID { get; set; }

        [DisplayAsAttribute("C_IDPARENT", true, "")]
        public int? IDParent { get; set; }

        [DisplayAsAttribute("C_POSITION_NAME", true)]
        public string PositionName { get { return mPositionName; }
            set
            {
                mPositionName = value;
                RaisePropertyChanged("PositionName");
            }
        }


        #region Virtuals
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        #endregion



        private ObservableCollection<Positions> mChildren;

        [DisplayAsAttribute("C_CHILDREN", true, null)]
        public ObservableCollection<Positions> Children
        {
            get
            {
                // Rebuilt on each read, so it follows the global list; the value passed to the
                // setter is kept in mChildren but never returned.
                return GM.gm.__POSITIONS
                    .Where(o => o.IDParent == ID)
                    .ToObservableCollection() ?? new ObservableCollection<Positions>();
            }
            set
            {
                mChildren = value;
                RaisePropertyChanged("Children");
            }
        }

        public int? TotalDescendants
        {
            get
            {
                // Null for a position with no children; otherwise the count of every descendant
                // below it.
                return Children.Count <= 0 ? null : GetTotalDescendants(this);

            }
        }

        [DisplayAsAttribute("C_TOTAL_DESCENDANCE", true)]
        private int? GetTotalDescendants(Positions position)
        {
            var count = 0;

            if (Children.Count == 0)
                return null;

            // Precedence makes this (1 + result) ?? 0, and a leaf's call returns 0, so each child
            // adds itself plus its own descendants. A root with two leaves gives 2, and a root
            // with one child that has one grandchild also gives 2. IDParent links must form a
            // tree; a loop recurses without end.
            if (position.Children != null)
                foreach (var Child in position.Children)
                    count += 1 + GetTotalDescendants(Child) ?? 0;


            return count;
        }

    }
}
