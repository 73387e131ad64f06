namespace Assets.Code.Model.Configuration
{
    /// <summary>
    /// Names of the scenes loaded by name.
    /// </summary>
    public static class Constant
    {
        public const string MAIN_MENU_SCENE = "MainMenu";
        public const string GAME_CHOICE_SCENE = "GameChoice";
        public const string LOADING_SCENE = "LoadingScene";
        public const string GAME_SCENE = "Game";
    }
}
