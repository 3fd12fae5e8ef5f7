/*
 * Models keyword exception lists, where each SingleKeywordExceptionList has one keyword and the
 * KeywordException values attached to it. Both classes store strings through DatabaseHelper,
 * capped at KEYWORD_LENGTH. A list is written as its keyword, an Int32 count, then each value in
 * order. Clone copies deeply, so edits to a copy leave the source alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models
{
    public class SingleKeywordExceptionList
    {
        /// <summary>
        /// One cap shared by the keyword and by each exception value.
        /// </summary>
        public const int KEYWORD_LENGTH = 30;

        // Main attributes
        public String Keyword
        {
            get;
            set;
        }

        private List<KeywordException> m_keywordExceptions = new List<KeywordException>();

        public List<KeywordException> KeywordExceptions
        {
            get
            {
                return m_keywordExceptions;
            }
        }

        // Constructor
        public SingleKeywordExceptionList(String keyword)
        {
            Keyword = keyword;
        }

        public SingleKeywordExceptionList()
        {

        }

        // Database manipulation
        public SingleKeywordExceptionList Clone()
        {
            // Each entry is cloned, so the copy's list holds new KeywordException objects.
            SingleKeywordExceptionList clone = new SingleKeywordExceptionList();
            clone.Keyword = Keyword;

            foreach (KeywordException eachKeyword in m_keywordExceptions)
            {
                clone.m_keywordExceptions.Add(eachKeyword.Clone());
            }

            return clone;
        }

        internal void Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            Keyword = DatabaseHelper.ReadString(stream, KEYWORD_LENGTH);
            // Clearing first lets the same object be reloaded without keeping entries from an
            // earlier load. The count read next decides how many values follow; for example, 2
            // means two more capped strings.
            m_keywordExceptions.Clear();
            int keywordsCount = reader.ReadInt32();
            for (int i = 0; i < keywordsCount; i++)
            {
                KeywordException keywordException = new KeywordException();
                keywordException.Load(stream);
                m_keywordExceptions.Add(keywordException);
            }
        }

        internal void Save(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // Write the Category
            DatabaseHelper.SaveString(stream, Keyword, KEYWORD_LENGTH);
            writer.Write(m_keywordExceptions.Count);
            foreach (KeywordException keywordException in m_keywordExceptions)
            {
                keywordException.Save(stream);
            }
        }
    }

    public class KeywordException
    {
        public String Value
        {
            get;
            set;
        }

        internal void Save(Stream stream)
        {
            DatabaseHelper.SaveString(stream, Value, SingleKeywordExceptionList.KEYWORD_LENGTH);
        }

        /// <summary>
        /// Defaults to an empty string; the string constructor stores its argument as given.
        /// </summary>
        public KeywordException()
        {
            this.Value = String.Empty;
        }

        public KeywordException(String value)
        {
            this.Value = value;
        }

        public KeywordException Clone()
        {
            KeywordException clone = new KeywordException();
            clone.Value = Value;

            return clone;
        }

        internal void Load(Stream stream)
        {
            // Reads with the same cap Save uses, keeping records aligned.
            Value = DatabaseHelper.ReadString(stream, SingleKeywordExceptionList.KEYWORD_LENGTH);
        }
    }
}
