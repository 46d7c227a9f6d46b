// Stand-in for the Facebook plug-in for Android, a sign-in service that is not rebuilt: the signed-in user is
// this machine's user, and dialogs are written as a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class Facebook
{
    public static Facebook instance = new Facebook();

    public void graphRequest(string graphPath, Action<string, object> completionHandler)
    {
        if (graphPath == "me?fields=name")
        {
            completionHandler(null, JsonSerializer.Serialize(new Dictionary<string, string> { { "name", Environment.UserName } }));
        }
    }
}

public static class FacebookAndroid
{
    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        Console.WriteLine("[facebook " + dialogType + "] " + string.Join(" | ", parameters.Select(p => p.Key + ": " + p.Value)));
    }
}
