namespace BobbinsQuest
{
    /// <summary>
    /// The difficulty chosen on the title menu; its value (0, 1, 2) weighs damage and score.
    /// </summary>
    public enum GameDifficulty
    {
        Easy,
        Normal,
        Hard
    }
}
