/*
 * On Awake, fetches notification data from a web API in a coroutine. It pulls out the first item
 * holding both a notification and a redirect field by plain string searching, not a JSON parser.
 * That text goes to CampanaNotificacion as a click handler on the bell, and the bell is made
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

public class LecturaNotificaciones : MonoBehaviour{
    private string API_URL = "https://notificaciones.example/api/getNotifications";
    public CampanaNotificacion CampanaNotificacionScript;

    void Awake(){
        StartCoroutine(LeerNotificaciones());
    }
   IEnumerator LeerNotificaciones()
    {
        UnityWebRequest request = UnityWebRequest.Get(API_URL);

        // The coroutine resumes here once the request finishes, so Awake itself never blocks.
        yield return request.SendWebRequest();

        // On a connection or protocol error, the error is only logged and the bell is left
        // untouched.
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError("Error al conectarse a la API: " + request.error);
        }
        else
        {
            string data = request.downloadHandler.text;
            ExtraerData(data);
        }

        // Runs after both branches, so the request is released whether or not the read succeeded.
        request.Dispose();
    }

    void ExtraerData(string json)
    {
        // Splitting on '}' gives one chunk per JSON object, without its closing brace.
        string[] items = json.Split('}');

        foreach (string item in items)
        {
            if (item.Contains("\"notification\":\"") && item.Contains("\",\"redirect\":\""))
            {
                int notificationStart = item.IndexOf("\"notification\":\"");
                int redirectStart = item.IndexOf("\",\"redirect\":\"");
            
                if (notificationStart != -1 && redirectStart != -1)
                {
                    // Example: for the chunk [{"notification":"Hi","redirect":"u",
                    // notificationStart is 2 and the 16-character marker ends at 18. redirectStart
                    // is 20, so the substring is "Hi".
                    string notificationText = item.Substring(notificationStart + "\"notification\":\"".Length, redirectStart - (notificationStart + "\"notification\":\"".Length));

                    // Everything after the 14-character redirect marker is taken; in the example
                    // that is u", and removing quotes leaves u.
                    string redirectText = item.Substring(redirectStart + "\",\"redirect\":\"".Length);  
                    redirectText = redirectText.Replace("\"", ""); 

                    // MostrarNotificacion clears every listener on this button, including this
                    // one, before installing its show/hide toggle, so this handler fires only on
                    // the first click.
                    CampanaNotificacionScript.iconoCampana.GetComponent<Button>().onClick.AddListener(()=>CampanaNotificacionScript.MostrarNotificacion(notificationText, redirectText));
                    CampanaNotificacionScript.MostrarCampana();

                    // Only the first matching item is used; later items are ignored.
                    break;
                }
            }
        }
    }
}
