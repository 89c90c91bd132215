// Stand-in for the Facebook SDK for Unity (a sign-in service): FB.Init succeeds; login succeeds as one
// local user whose id and name are the settings stubUserId and stubUserName (the host's --facebook;
// the token is "token-<id>|<name>", kept in persistentDataPath like the SDK's cached login); a picture
// request answers with a blank placeholder texture named "picture <id>". Answers come on a later frame.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string token)
        {
            TokenString = token;
            UserId = token.Substring(6, token.IndexOf('|') - 6);
        }
    }

    public static class FB
    {
        public static string stubUserId = "10001";
        public static string stubUserName = "Local Player";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static string TokenFile { get { return Path.Combine(Application.persistentDataPath, "facebook_token.txt"); } }

        public static void Init(InitDelegate onInitComplete)
        {
            SdkLater.Run(() =>
            {
                if (File.Exists(TokenFile))
                {
                    AccessToken.CurrentAccessToken = new AccessToken(File.ReadAllText(TokenFile));
                }
                IsInitialized = true;
                onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
        {
            SdkLater.Run(() =>
            {
                AccessToken.CurrentAccessToken = new AccessToken("token-" + stubUserId + "|" + stubUserName);
                File.WriteAllText(TokenFile, AccessToken.CurrentAccessToken.TokenString);
                callback(new Result());
            });
        }

        // The scripts ask only for pictures: "/<id>/picture?height=<n>".
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            SdkLater.Run(() =>
            {
                Match picture = Regex.Match(query, @"/(\w+)/picture\?height=(\d+)");
                int size = int.Parse(picture.Groups[2].Value);
                callback(new Result { Texture = new Texture2D(size, size) { name = "picture " + picture.Groups[1].Value } });
            });
        }
    }
}
