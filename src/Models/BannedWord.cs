/*
 * Wraps a single banned word and saves it through DatabaseHelper as a field of fixed length 30.
 * Load reads it back using that same length.
 */
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models
{
    public class BannedWord
    {
        private const int BannedWordLength = 30;

        public string Word
        {
            get { return m_word; }
            set { m_word = value; }
        }

        private string m_word;

        public BannedWord()
        {
            
        }

        public BannedWord(string word) : this()
        {
            m_word = word;
        }

        public void Save(Stream stream)
        {
            DatabaseHelper.SaveString(stream, m_word, BannedWordLength);
        }

        public void Load(Stream stream)
        {
            m_word = DatabaseHelper.ReadString(stream, BannedWordLength);
            // Trailing '\0' characters left from the fixed-length field are removed. Spaces and
            // any other characters are kept.
            m_word = m_word.TrimEnd('\0');
        }

    }
}
