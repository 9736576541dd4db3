/*
 * Connects the GCM calls to the BasePushNotification interface. The constructor initializes GCM
 * and installs callbacks. Each callback shows a toast and writes a summary into _text. The message
 * callback also sets the shared static PushNotification.hasNotification and asks FloorUI to
 * recheck. Register asks GCM to register only when it reports no existing registration. Update
 * polls every frame until a registration id appears, then copies it into the static
 * PushNotification.DeviceToken.
 */
using System;
using System.Collections.Generic;
using DalbeNia;
using UnityEngine;
 
public class AndroidPushNotification : BasePushNotification {
    private string[] SENDER_IDS = new string[] { "YOUR_GCM_SENDER_ID", /* This is the Sender ID for Push Notification Authentication */ };
 
    private string _text;
    
	public AndroidPushNotification() : base() {
        GCM.Initialize();

        GCM.SetErrorCallback((string errorId) =>
        {
            GCM.ShowToast("Error!!!");
            _text = "Error: " + errorId;
            Debug.Log(_text);
        });

        GCM.SetMessageCallback((Dictionary<string, object> table) =>
        {
            PushNotification.hasNotification = true;
            // FloorUI may not exist when a message arrives; the static flag is set either way.
            if(FloorUI.Instance != null)
            {
                FloorUI.Instance.CheckPush();
            }
            GCM.ShowToast("Message!!!");
            _text = "Message: " + Environment.NewLine;
            // Builds one key=value line per payload entry.
            foreach(var key in table.Keys){
                _text += key + "=" + table[key] + Environment.NewLine;
            }
            Debug.Log(_text);
        });

        GCM.SetRegisteredCallback((string registrationId) =>
        {
            GCM.ShowToast("Registered!!!");
            _text = "Register: " + registrationId;
            Debug.Log("Register");
        });

        GCM.SetUnregisteredCallback((string registrationId) =>
        {
            GCM.ShowToast("Unregistered!!!");
            _text = "Unregister: " + registrationId;
            Debug.Log("Unregister");
        });

        GCM.SetDeleteMessagesCallback((int total) =>
        {
            GCM.ShowToast("DeleteMessaged!!!");
            _text = "DeleteMessages: " + total;
            Debug.Log(_text);
        });
	}
 
    public override void Register()
    {
        // Skips the request when a registration already exists, so repeated calls do not
        // re-register.
        if(!GCM.IsRegistered())
            GCM.Register(SENDER_IDS);
    }
    
    public override void UnRegister()
    {
        GCM.Unregister();
    }
 
    public override void Update() {
        // Once a token is stored, GCM is no longer queried for the registration id.
        if(string.IsNullOrEmpty(PushNotification.DeviceToken)){
            string token = GCM.GetRegistrationId();
            if(!string.IsNullOrEmpty(token)){
                PushNotification.DeviceToken = token;
                Debug.Log("token received");
            }
        }
    }
}
