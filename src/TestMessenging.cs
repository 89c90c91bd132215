/*
 * Subscribes to Firebase Cloud Messaging token and message events on Start, and logs the
 * registration token and each incoming message's sender.
 */
using UnityEngine;
using Firebase.Messaging;

public class TestMessenging : MonoBehaviour
{

    public void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }
}
