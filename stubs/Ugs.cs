// Stand-in for the Ugs sign-in and leaderboard plug-in, a sign-in service that is not rebuilt
// here: not signed in at first, SignIn signs in, ShowLeaderboard logs the id it is asked to show.
using UnityEngine;

public static class Ugs {
    public static class Client {
        public static bool IsConnected;

        public static void SignIn() {
            IsConnected = true;
            Debug.Log("signed in");
        }
    }

    public static class Game {
        public static string shownLeaderboard;

        public static void ShowLeaderboard(string id) {
            shownLeaderboard = id;
            Debug.Log("leaderboard " + id);
        }
    }
}
