namespace GoldLimiterShared.Controllers
{
    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void ActivateCompletedEventHandler(object sender, ActivateCompletedEventArgs e);

    public enum SecretQuestion
    {
        Unknown = 0,
        FirstBossName = 1,
        FavoriteMovie = 2,
        FirstPetName = 3,
        FavoriteBook = 4,
        FirstBestFriendName = 5,
        FavoriteHistoricalPerson = 6,
    }
}
