// Stand-in for the Google Play Games plug-in: no sign-in service here. It keeps the progress
// reported per achievement, only while Social.localUser is signed in, and calls back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
                this.progress[achievementID] = progress;
            callback(Social.localUser.authenticated);
        }
    }
}
