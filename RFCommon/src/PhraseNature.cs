/*
 * Bindable record of one phrase: its standard text, a comment with its ID, the phrase ID, and a
 * level with its ID. Each setter stores the value and raises PropertyChanged under the property's
 * name, even when the value is unchanged.
 */
using System.ComponentModel;

namespace RFCommon
{
    public class PhraseNature : INotifyPropertyChanged
    {
        private string mStandardText;
        public string StandardText
        {
            get { return mStandardText; }
            set { mStandardText = value; RaisePropertyChanged(nameof(StandardText)); }
        }

        private string mComment;
        public string Comment
        {
            get { return mComment; }
            set { mComment = value; RaisePropertyChanged(nameof(Comment)); }
        }

        private int mCommentID;
        public int CommentID
        {
            get { return mCommentID; }
            set { mCommentID = value; RaisePropertyChanged(nameof(CommentID)); }
        }


        private int mID;
        public int ID
        {
            get { return mID; }
            set { mID = value; RaisePropertyChanged(nameof(ID)); }
        }

        private int mLVL;
        public int LVL
        {
            get { return mLVL; }
            set { mLVL = value; RaisePropertyChanged(nameof(LVL)); }
        }

        private int mLVL_ID;
        public int LVL_ID
        {
            get { return mLVL_ID; }
            set { mLVL_ID = value; RaisePropertyChanged(nameof(LVL_ID)); }
        }



        /// <summary>
        /// Raises only when at least one handler is attached. Without an argument, CallerMemberName
        /// fills in the calling member's name.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
