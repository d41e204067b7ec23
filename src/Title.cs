/*
 * Holds one title row read from a SQLite reader and groups titles by alias: a title whose Alias
 * equals another title's ID is collected into that title's mAliasedTitles. UpdateAliasedTitles
 * must be rerun with the full list whenever aliases change. The author is not stored but fetched
 * through the current publisher.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace TrackerBox
{
    public class Title
    {
        private int mId = 0;
        private string mName;
        private int mAlias;
        private int mAuthorId;

        public List<Title> mAliasedTitles = new List<Title>();

        public Title()
        {

        }

        /// <summary>
        /// The reader must expose id, name, alias and authorid columns; a NULL in any of them makes
        /// its Get call throw.
        /// </summary>
        public Title(SQLiteDataReader dr)
        {
            mId = dr.GetInt32(dr.GetOrdinal("id"));
            mName = dr.GetString(dr.GetOrdinal("name"));
            mAlias = dr.GetInt32(dr.GetOrdinal("alias"));
            mAuthorId = dr.GetInt32(dr.GetOrdinal("authorid"));
        }

        public int ID
        {
            get { return mId; }
            set { mId = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int Alias
        {
            get { return mAlias; }
            set { mAlias = value; }
        }

        public int AuthorId
        {
            get { return mAuthorId; }
            set { mAuthorId = value; }
        }

        public bool IsSameTitle(Title t)
        {
            // Needs the same name and author, plus either a shared alias target or t pointing at
            // this title: with this ID 5 and Alias 0, a t with Alias 5 matches.
            if (mName == t.Name && (mAlias == t.Alias || mId == t.Alias) && mAuthorId == t.AuthorId) return true;
            return false;
        }

        public Author GetAuthor()
        {
            if (Program.CurPublisher != null)
            {
                return Program.CurPublisher.GetAuthor(mAuthorId);
            }
            return null;
        }

        public void UpdateAliasedTitles(List<Title> titles)
        {
            mAliasedTitles.Clear();
            // An ID of 0 yields an empty list; otherwise every title with Alias 0 would be
            // collected.
            if (mId == 0) return;

            foreach(Title t in titles)
            {
                if (t != this && t.Alias == mId)
                {
                    mAliasedTitles.Add(t);
                }
            }
        }
    }
}
