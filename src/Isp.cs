using UnityEngine;

/// <summary>Takes the ISP data of a Wi-Fi network and goes on with the login.</summary>
public class Isp : MonoBehaviour
{
    public static Isp Singleton;

    public HttpModel Data;

    void Awake()
    {
        Singleton = this;
    }

    public void OnAccessHttp(HttpModel model)
    {
        Data = model;
        Debug.Log("ISP " + model.IspName + " " + model.Url);
        GlobalController.DoTask(CONTROLLER_TASK_TYPE.Login);
    }
}
