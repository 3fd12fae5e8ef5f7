/*
 * Keeps one shared in-memory copy of the site database (a header, a list of categories and the
 * keyword exceptions) and reads or writes it as one binary file. Every step uses the single
 * m_fileStream field. LoadHeader or SaveHeader opens it, the other helpers do nothing unless it is
 * open, and CloseFileStream ends each run. The public Load and Save methods set the step order
 * that the file layout needs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using GoldLimiterShared.Models;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Controllers
{
    public class SiteDatabaseController
    {
        public const int DatabaseVersion = 1;

        // Main attributes
        private DatabaseHeader m_header = new DatabaseHeader();
        /// <summary>
        /// LoadCategoryIndex replaces this list with a new one, so a list obtained earlier from
        /// Categories goes stale after a load.
        /// </summary>
        private List<DatabaseCategoryData> m_categories = new List<DatabaseCategoryData>();
        private KeywordExceptions m_keywordExceptions = new KeywordExceptions();

        public KeywordExceptions KeywordExceptions
        {
            get
            {
                return m_keywordExceptions;
            }
        }

        public List<DatabaseCategoryData> Categories
        {
            get
            {
                return m_categories;
            }
        }

        // Used to write to the filestream
        private FileStream m_fileStream = null;

        // Singleton Instance
        private static SiteDatabaseController m_instance = null;

        // Loads and Saves to the FileStream
        private void LoadHeader(String fileName)
        {
            // It's going to be recreated
            if (m_fileStream != null)
            {
                CloseFileStream();
            }

            // Load it and create the seek pointer
            m_fileStream = FileHelper.OpenFileToRead(fileName);
            m_header.Load(m_fileStream);
        }

        private void LoadCategories()
        {
            if (m_fileStream != null)
            {
                foreach (DatabaseCategoryData category in m_categories)
                {
                    category.Load(m_fileStream);
                }
            }
        }

        private void LoadKeywordExceptions()
        {
            if (m_fileStream != null)
            {
                m_keywordExceptions.Load(m_fileStream);
            }
        }

        /// <summary>
        /// Discards the current list and reads CategoriesCount index records back to back. For
        /// example, a header count of 3 yields three new categories, whose data LoadCategories then
        /// reads in the same order.
        /// </summary>
        private void LoadCategoryIndex()
        {
            if (m_fileStream != null)
            {
                m_categories = new List<DatabaseCategoryData>();
                for (int i = 0; i < m_header.CategoriesCount; i++)
                {
                    DatabaseCategoryData category = new DatabaseCategoryData();
                    category.LoadIndex(m_fileStream);
                    m_categories.Add(category);
                }
            }
        }


        /// <summary>
        /// Sets the version, the current time in ticks and the category count just before writing.
        /// This keeps the stored count equal to the number of categories saved after it.
        /// </summary>
        private void SaveHeader(String fileName)
        {
            // It's going to be recreated
            if (m_fileStream != null)
            {
                CloseFileStream();
            }

            m_header.Version = DatabaseVersion;
            m_header.Timestamp = DateTime.Now.Ticks;
            m_header.CategoriesCount = m_categories.Count;

            // Load it and create the seek pointer
            m_fileStream = FileHelper.OpenFileToWrite(fileName);
            m_header.Save(m_fileStream);
        }

        /// <summary>
        /// The seek to just past the header puts both index writes at the same offset. Since the
        /// second write lands on the first, each index must take the same number of bytes both
        /// times, or it would run into category data.
        /// </summary>
        private void SaveCategoryIndex()
        {
            if (m_fileStream != null)
            {
                // This must stay here if not relative adjustments from the loaded file will be made!
                m_fileStream.Seek(DatabaseHeader.SizeOf(), SeekOrigin.Begin);

                // Save the category index
                foreach (DatabaseCategoryData category in m_categories)
                {
                    category.SaveIndex(m_fileStream);
                }
            }
        }

        private void SaveCategories()
        {
            if (m_fileStream != null)
            {
                // Save the actual data of each of the categories
                foreach (DatabaseCategoryData category in m_categories)
                {
                    category.Save(m_fileStream);
                }

                // Rewrites the index in place once every category's Save has run. The seek that
                // follows returns to the end, so keyword exceptions are written after the data.
                SaveCategoryIndex();

                // Be back at the end of the file after that!
                m_fileStream.Seek(0, SeekOrigin.End);
            }
        }

        private void SaveKeywordExceptions()
        {
            if (m_fileStream != null)
            {
                m_keywordExceptions.Save(m_fileStream);
            }
        }

        private void CloseFileStream()
        {
            // Close it
            if (m_fileStream != null)
            {
                m_fileStream.Flush();
                m_fileStream.Close();
                m_fileStream = null;
            }
        }

        // Actual Files
        public static SiteDatabaseController Instance
        {
            // Created on first use; no file is read until LoadDatabase runs.
            get
            {
                if (m_instance == null)
                {
                    m_instance = new SiteDatabaseController();
                }

                return m_instance;
            }
        }

        public void SaveDatabase(String fileName)
        {
            SaveHeader(fileName);
            SaveCategoryIndex();
            SaveCategories();
            SaveKeywordExceptions();
            
            CloseFileStream();
        }

        public void SaveDatabase()
        {
            SaveDatabase(FileHelper.SitesDatabaseLocation);
        }

        /// <summary>
        /// The old list is kept because LoadCategoryIndex replaces m_categories. On
        /// EndOfStreamException it is put back, so a short file leaves no partial list, though
        /// header fields already read stay as read. Other exceptions reach the caller after finally
        /// closes the stream.
        /// </summary>
        public void LoadDatabase(String fileName)
        {
            var categories = m_categories;
            try
            {
                LoadHeader(fileName);
                LoadCategoryIndex();
                LoadCategories();
                LoadKeywordExceptions();
            }
            catch (FileNotFoundException)
            {
                // File hasn't been initialized, just keep the default one
            }
            catch (EndOfStreamException)
            {
                // File hasn't been initialized or creates another error, just keep the default one
                m_categories = categories;
            }
            finally
            {
                CloseFileStream();
            }
        }

        public void LoadDatabase()
        {
            LoadDatabase(FileHelper.SitesDatabaseLocation);
        }

        /// <summary>
        /// Reads only the header of the default file, overwriting the in-memory header, and returns
        /// the ticks stamped by the last save. Exceptions reach the caller, but finally still
        /// closes the stream.
        /// </summary>
        public long LoadTimeStamp()
        {
            try
            {
                LoadHeader(FileHelper.SitesDatabaseLocation);
                return m_header.Timestamp;
            }
            finally
            {
                CloseFileStream();
            }
        }

    }
}
