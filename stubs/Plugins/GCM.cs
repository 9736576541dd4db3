// Stand-in for the GCM push plug-in (DalbeNia.GCM): registration kept in the data folder with an id
// made on this machine, the callbacks called a frame later as a service would, ShowToast printed,
// and Deliver for the host to hand a push message to the message callback.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DalbeNia
{
    public static class GCM
    {
        private static Action<string> s_OnError;
        private static Action<Dictionary<string, object>> s_OnMessage;
        private static Action<string> s_OnRegistered;
        private static Action<string> s_OnUnregistered;
        private static Action<int> s_OnDeleteMessages;

        private static string RegistrationFile { get { return Path.Combine(Application.persistentDataPath, "gcm_registration"); } }

        public static void Initialize() { }

        public static void SetErrorCallback(Action<string> callback) { s_OnError = callback; }

        public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { s_OnMessage = callback; }

        public static void SetRegisteredCallback(Action<string> callback) { s_OnRegistered = callback; }

        public static void SetUnregisteredCallback(Action<string> callback) { s_OnUnregistered = callback; }

        public static void SetDeleteMessagesCallback(Action<int> callback) { s_OnDeleteMessages = callback; }

        public static void ShowToast(string message) { Debug.Log("[Toast] " + message); }

        public static bool IsRegistered() { return File.Exists(RegistrationFile); }

        public static void Register(params string[] senderIds)
        {
            string id = "gcm-" + Guid.NewGuid().ToString("N");
            File.WriteAllText(RegistrationFile, id);
            Engine.Later(0f, () =>
            {
                if (s_OnRegistered != null)
                    s_OnRegistered(id);
            });
        }

        public static void Unregister()
        {
            string id = GetRegistrationId();
            File.Delete(RegistrationFile);
            Engine.Later(0f, () =>
            {
                if (s_OnUnregistered != null)
                    s_OnUnregistered(id);
            });
        }

        /// <summary>Empty until Register.</summary>
        public static string GetRegistrationId() { return IsRegistered() ? File.ReadAllText(RegistrationFile) : string.Empty; }

        /// <summary>A push message from the service; only a registered device receives it.</summary>
        public static void Deliver(Dictionary<string, object> message)
        {
            if (!IsRegistered() || s_OnMessage == null)
            {
                Debug.Log("[GCM] not registered, the message is not delivered");
                return;
            }
            s_OnMessage(message);
        }
    }
}
