/*
 * Holds one category, made of an id, a name, banned words and site entries, and stores it in two
 * separate pieces. SaveIndex and LoadIndex handle a fixed 16-byte index entry that points at the
 * category body through CategoryOffset. Save and Load handle the body itself, which varies in
 * length. Save records the stream position into the offset, so an index entry is only correct if
 * Save ran on this object before SaveIndex. Load seeks to that offset, so LoadIndex, or an
 * assigned CategoryOffset, must come first.
 */
using System.Collections.Generic;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models
{
    public class DatabaseCategoryData
    {
        private long m_categoryOffset;
        private string m_categoryName;
        private int m_categoryId;
        private List<DatabaseSiteData> m_siteData = new List<DatabaseSiteData>();
        private List<BannedWord> m_bannedWords = new List<BannedWord>();

        public List<BannedWord> BannedWords
        {
            get { return m_bannedWords; }
            set { m_bannedWords = value; }
        }

        public DatabaseCategoryData()
        {
            
        }

        /// <summary>
        /// With deepCopy false, the copy shares the original's site and banned-word list instances,
        /// so adding or removing sites or words through either object shows in both.
        /// </summary>
        public DatabaseCategoryData(DatabaseCategoryData original, bool deepCopy)
        {
            m_categoryOffset = original.m_categoryOffset;
            m_categoryId = original.CategoryId;
            m_categoryName = original.m_categoryName;
            m_siteData = original.m_siteData;
            m_bannedWords = original.m_bannedWords;
            if (deepCopy)
            {
                m_bannedWords = new List<BannedWord>();
                foreach (var word in original.BannedWords)
                {
                    // Only the list is new. The BannedWord objects themselves are shared with the
                    // original, so editing a word's text changes it in both categories.
                    m_bannedWords.Add(word);
                }
                m_siteData = new List<DatabaseSiteData>();
                foreach (var site in original.m_siteData)
                {
                    // Each site goes through the DatabaseSiteData copy constructor, which gives
                    // the copy its own IP address list.
                    m_siteData.Add(new DatabaseSiteData(site));
                }
            }
        }

        /// <summary>
        /// Byte position of this category's body in the file. Save sets it and SaveIndex writes it
        /// out. LoadIndex reads it and Load seeks to it.
        /// </summary>
        internal long CategoryOffset
        {
            get { return m_categoryOffset; }
            set { m_categoryOffset = value; }
        }

        public string CategoryName
        {
            get { return m_categoryName; }
            set { m_categoryName = value; }
        }

        public int CategoryId {
            get { return m_categoryId; }
            set { m_categoryId = value; }
        }

        public List<DatabaseSiteData> SiteData
        {
            get { return m_siteData; }
        }

        /// <summary>
        /// Used to save the pointers while saving the entire database
        /// </summary>
        /// <param name="stream"></param>
        internal void SaveIndex(Stream stream)
        {
            // The entry is 16 bytes: a zero integer, the id and the 8-byte body offset. LoadIndex
            // reads the same three values in the same order.
            var writer = new BinaryWriter(stream);
            writer.Write(0);
            writer.Write(m_categoryId);
            writer.Write(m_categoryOffset);
        }

        /// <summary>
        /// Saves the content of the category
        /// </summary>
        /// <param name="stream"></param>
        internal void Save(Stream stream)
        {
            // The position is taken before anything is written, so the offset points at the
            // leading zero integer of this body.
            m_categoryOffset = stream.Position;
            var writer = new BinaryWriter(stream);

            // Load reads this placeholder integer and ignores it.
            writer.Write(0);

            writer.Write(m_categoryId);

            // The name uses a fixed length of 50, and Load reads it with the same length. The two
            // values must stay equal, or everything after the name is read out of place.
            DatabaseHelper.SaveString(stream, m_categoryName, 50);

            // Each count is written before its items because that count is the only way Load knows
            // how many words or sites follow.
            writer.Write(m_bannedWords.Count);
            foreach (var word in m_bannedWords)
            {
                word.Save(stream);
            }

            writer.Write(m_siteData.Count);
            foreach (var domain in m_siteData)
            {
                domain.Save(stream);
            }
        }

        internal void LoadIndex(Stream stream)
        {
            // Fields are read in exactly the order SaveIndex wrote them: the zero integer, the id,
            // then the offset.
            var reader = new BinaryReader(stream);
            reader.ReadInt32();
            m_categoryId = reader.ReadInt32();
            m_categoryOffset = reader.ReadInt64();
        }

        internal void Load(Stream stream)
        {
            // Because of this seek, bodies can be loaded in any order once their index entries are
            // read. The stream must support seeking.
            stream.Seek(m_categoryOffset, SeekOrigin.Begin);
            var reader = new BinaryReader(stream);

            // The body repeats the category id, and this value replaces the one LoadIndex read.
            reader.ReadInt32();
            m_categoryId = reader.ReadInt32();

            m_categoryName = DatabaseHelper.ReadString(stream, 50);

            var bannedWordsCount = reader.ReadInt32();
            m_bannedWords = new List<BannedWord>();
            for (int i = 0; i < bannedWordsCount; i++)
            {
                var word = new BannedWord();
                word.Load(stream);
                m_bannedWords.Add(word);
            }

            var domainsCount = reader.ReadInt32();
            m_siteData = new List<DatabaseSiteData>();
            for (int i = 0; i < domainsCount; i++)
            {
                var data = new DatabaseSiteData();
                data.Load(stream);
                m_siteData.Add(data);
            }

            // Trim only strips leading and trailing white space from the fixed-length name. Other
            // padding characters are left in place.
            m_categoryName = m_categoryName.Trim();
        }
    }
}
