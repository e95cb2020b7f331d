using System;
using Eldeto.Common;
using UnityEngine;

/// <summary>What the game keeps about the current login and the room it entered.</summary>
public class BaseConfig
{
    private static readonly BaseConfig instance = new BaseConfig();

    public CommModule Common;
    public UInt32 LoginUserId;
    public UInt32 LoginTaskUserId;
    public int LoginTaskType;
    public WPServer_EnterRoomResp LastEnterRoomResp;
    public WP_WPServe_CutUser_Return LastCutUserReturn;

    public static BaseConfig Instance()
    {
        return instance;
    }

    /// <summary>Keeps the module the logging-in screen talks through.</summary>
    public void InitWhenLogin(CommModule common)
    {
        Common = common;
    }

    /// <summary>A new login starts with no full-match wait.</summary>
    public void MatchInitWhenLogin()
    {
        GlobalController.IsWaiting_FullMatch = false;
    }

    /// <summary>Sends the login task: records which user logged in and how.</summary>
    public void taskLoginTask(UInt32 userId, int type)
    {
        LoginTaskUserId = userId;
        LoginTaskType = type;
        Debug.Log("login task " + userId + " type " + type);
    }

    public void LoginSuccess(UInt32 userId)
    {
        LoginUserId = userId;
        Debug.Log("login success " + userId);
    }

    public void HandleGlobalEnterRoomResp(WPServer_EnterRoomResp resp)
    {
        GlobalData.has_enterroom = resp.Success;
    }

    public void OnEnterRoomResp(WPServer_EnterRoomResp resp)
    {
        LastEnterRoomResp = resp;
    }

    public void HandleCutUserReturn(WP_WPServe_CutUser_Return msg)
    {
        LastCutUserReturn = msg;
    }
}
