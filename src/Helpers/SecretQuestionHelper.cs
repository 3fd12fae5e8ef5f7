/*
 * Maps SecretQuestion values to and from their display texts in Strings, and exposes the six
 * questions in a fixed order so one can be chosen. Both directions must cover the same cases. A
 * new question therefore needs an entry in the array, in both methods and in Strings.
 */
using System;
using GoldLimiterShared.Controllers;

namespace GoldLimiterShared.Helpers
{
    public static class SecretQuestionHelper
    {
        /// <summary>
        /// This order is the order callers get from AllSecretQuestions. The property returns this
        /// same array, so a caller that modifies it changes it for every other caller.
        /// </summary>
        static SecretQuestion[] m_secretQuestions = new[] 
        {
            SecretQuestion.FavoriteBook,
            SecretQuestion.FavoriteHistoricalPerson,
            SecretQuestion.FavoriteMovie,
            SecretQuestion.FirstBestFriendName,
            SecretQuestion.FirstBossName,
            SecretQuestion.FirstPetName
        };

        public static SecretQuestion[] AllSecretQuestions
        {
            get { return m_secretQuestions; }
        }

        /// <summary>
        /// Both sides are trimmed and lowercased with the current culture before comparing, so
        /// surrounding spaces and letter case in the input are ignored. Null input throws on Trim.
        /// Text that matches no question throws NotImplementedException.
        /// </summary>
        public static SecretQuestion GetSecretQuestionType(string secretQuestion)
        {
            if (secretQuestion.Trim().ToLower() == Strings.SecretQuestionFavoriteMovie.Trim().ToLower())
            {
                return SecretQuestion.FavoriteMovie;
            }
            else if (secretQuestion.Trim().ToLower() == Strings.SecretQuestionFavoriteBook.Trim().ToLower())
            {
                return SecretQuestion.FavoriteBook;
            }
            else if (secretQuestion.Trim().ToLower() == Strings.SecretQuestionFavoriteHistoricalPerson.Trim().ToLower())
            {
                return SecretQuestion.FavoriteHistoricalPerson;
            }
            else if (secretQuestion.Trim().ToLower() == Strings.SecretQuestionFirstBestFriendName.Trim().ToLower())
            {
                return SecretQuestion.FirstBestFriendName;
            }
            else if (secretQuestion.Trim().ToLower() == Strings.SecretQuestionFirstBossName.Trim().ToLower())
            {
                return SecretQuestion.FirstBossName;
            }
            else if (secretQuestion.Trim().ToLower() == Strings.SecretQuestionFirstPetName.Trim().ToLower())
            {
                return SecretQuestion.FirstPetName;
            }

            throw new NotImplementedException();
        }

        public static string GetSecretQuestion(SecretQuestion secretQuestion)
        {
            switch (secretQuestion)
            {
                case SecretQuestion.FavoriteBook:
                    return Strings.SecretQuestionFavoriteBook;
                case SecretQuestion.FavoriteHistoricalPerson:
                    return Strings.SecretQuestionFavoriteHistoricalPerson;
                case SecretQuestion.FavoriteMovie:
                    return Strings.SecretQuestionFavoriteMovie;
                case SecretQuestion.FirstBestFriendName:
                    return Strings.SecretQuestionFirstBestFriendName;
                case SecretQuestion.FirstBossName:
                    return Strings.SecretQuestionFirstBossName;
                case SecretQuestion.FirstPetName:
                    return Strings.SecretQuestionFirstPetName;
                // Any value outside the six named cases, such as an out-of-range integer cast to
                // SecretQuestion, throws NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
