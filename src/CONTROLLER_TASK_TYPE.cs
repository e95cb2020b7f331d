/// <summary>Tasks GlobalController.DoTask runs.</summary>
public enum CONTROLLER_TASK_TYPE
{
    Login,
    ReLogin,
    GetWifiIspId,
}
