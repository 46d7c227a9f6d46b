using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// App42 callback for the leaderboard: fills MainGUI's name and score lists in rank order.
    /// </summary>
    public class ScoreBoardResponse : App42CallBack
    {
        public void OnSuccess(object response)
        {
            foreach (Game.Score score in ((Game)response).GetScoreList())
            {
                MainGUI.Instance.nameLeader.Add(score.GetUserName());
                MainGUI.Instance.scoreLeader.Add((float)score.GetValue());
            }
        }

        public void OnException(Exception e)
        {
            MonoBehaviour.print(e);
        }
    }
}
