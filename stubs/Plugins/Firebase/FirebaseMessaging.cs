// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): no messaging service is reached here, so the
// MessageReceived and TokenReceived events never fire.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseNotification
    {
        public string Title { get; internal set; }
        public string Body { get; internal set; }
    }

    public class FirebaseMessage
    {
        public string From { get; internal set; }
        public string MessageId { get; internal set; }
        public FirebaseNotification Notification { get; internal set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }

        public MessageReceivedEventArgs(FirebaseMessage msg)
        {
            Message = msg;
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
    }
}
