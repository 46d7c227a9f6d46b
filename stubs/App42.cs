// Stand-in for the App42 cloud SDK's leaderboard, a game's server that is not rebuilt: an in-memory score board
// that lives for the process and is shared by every ServiceAPI, as one server is. Keys are not checked.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception e);
    }

    public class ServiceAPI
    {
        public ServiceAPI(string apiKey, string secretKey) { }

        public game.ScoreBoardService BuildScoreBoardService() { return new game.ScoreBoardService(); }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
    public class Game
    {
        readonly List<Score> scores;
        internal Game(IEnumerable<Score> scores) { this.scores = scores.ToList(); }
        public IList<Score> GetScoreList() { return scores; }

        public class Score
        {
            readonly string userName;
            readonly double value;
            internal Score(string userName, double value) { this.userName = userName; this.value = value; }
            public string GetUserName() { return userName; }
            public double GetValue() { return value; }
        }
    }

    public class ScoreBoardService
    {
        /// <summary>Each game's users with their best score.</summary>
        static readonly Dictionary<string, Dictionary<string, double>> boards = new Dictionary<string, Dictionary<string, double>>();

        public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack)
        {
            if (!boards.TryGetValue(gameName, out Dictionary<string, double> board)) boards[gameName] = board = new Dictionary<string, double>();
            board[userName] = board.TryGetValue(userName, out double best) ? Math.Max(best, gameScore) : gameScore;
            if (callBack != null) callBack.OnSuccess(new Game(new[] { new Game.Score(userName, gameScore) }));
        }

        /// <summary>Answers the best scores, highest first, at most max.</summary>
        public void GetTopNRankers(string gameName, int max, App42CallBack callBack)
        {
            boards.TryGetValue(gameName, out Dictionary<string, double> board);
            var top = (board ?? new Dictionary<string, double>()).OrderByDescending(p => p.Value).Take(max);
            callBack.OnSuccess(new Game(top.Select(p => new Game.Score(p.Key, p.Value))));
        }
    }
}
