/// <summary>
/// The game's leaderboard setting: the id that the rate button shows.
/// </summary>
public class Leaderboards {
    public static string leaderBoardId = "best-score-leaderboard";
}
