/*
 * Holds keyword exception lists keyed by their keyword, and copies, loads and saves them. The
 * binary form is a keyword count followed by each list's own record. Load rebuilds the keys from
 * the Keyword that each list reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoldLimiterShared.Helpers;
using System.IO;

namespace GoldLimiterShared.Models
{
    public class KeywordExceptions
    {
        Dictionary<string, SingleKeywordExceptionList> m_keywordExceptions = new Dictionary<string, SingleKeywordExceptionList>();

        public Dictionary<string, SingleKeywordExceptionList> SingleKeywordExceptions
        {
            get { return m_keywordExceptions; }
        }

        public KeywordExceptions Clone()
        {
            var clone = new KeywordExceptions();
            CopyTo(clone);
            return clone;
        }

        public void CopyTo(KeywordExceptions clone)
        {
            // The target gets a fresh dictionary of cloned lists, so later edits on either side
            // are not shared. Its previous contents are dropped.
            clone.m_keywordExceptions = new Dictionary<string, SingleKeywordExceptionList>();
            foreach (var singleKeywordExceptionList in m_keywordExceptions.Values)
            {
                clone.m_keywordExceptions.Add(singleKeywordExceptionList.Keyword, singleKeywordExceptionList.Clone());
            }
        }

        internal void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var numberOfKeywords = reader.ReadInt32();
            // Cleared before reading, so a reload replaces entries rather than merging them. A
            // keyword that appears twice in the stream makes Add throw.
            m_keywordExceptions.Clear();
            for (int i = 0; i < numberOfKeywords; i++)
            {
                var singleKeywordExceptionList = new SingleKeywordExceptionList();

                singleKeywordExceptionList.Load(stream);

                m_keywordExceptions.Add(singleKeywordExceptionList.Keyword, singleKeywordExceptionList);
            }
        }

        internal void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(m_keywordExceptions.Count);
            foreach (var singleKeywordExceptionList in m_keywordExceptions.Values)
            {
                singleKeywordExceptionList.Save(stream);
            }
        }
    }
}
