// Stand-in for Firebase Cloud Messaging: a TokenReceived subscriber receives this install's
// registration token on a later frame (printed); no message is ever sent to this device.
using System;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string From { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public static class FirebaseMessaging
    {
        static readonly string token = "token-" + Guid.NewGuid();

        // No script unsubscribes.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                SdkLater.Run(() =>
                {
                    UnityEngine.Debug.Log("[Messaging] token " + token);
                    value(null, new TokenReceivedEventArgs(token));
                });
            }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { }
            remove { }
        }
    }
}
