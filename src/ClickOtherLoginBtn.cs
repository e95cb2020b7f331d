/*
 * Runs a third-party login screen. Start clears earlier session data and shows the logging-in
 * text. For three platform names it asks PlatformHelper to log in, with Send3rdLoginRequest named
 * as the callback; otherwise it reuses a token saved in PlayerPrefs. The token is kept in the
 * static SpecialInput and sent by SendLoginRequest through CommModule.Login_3rdParty. Server
 * replies reach UIHandleMessage, which Start registers. The Special, Common and Proxy replies and
 * a successful SCMLoginResult each set a flag, and DealWithMsg finishes the login only when all
 * four are in, in any order. Other branches handle hall login failure, online status, hints,
 * disconnects and a jump back into a game.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using LitJson;
using Eldeto.Common;
using UnityEngine;

public class ClickOtherLoginBtn : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance and must be assigned outside this class; when it
    /// is null, Start skips the text change and AdjustPosition.
    /// </summary>
    public static UISprite loginWordSprite;
    public UISprite loadingPic;
	private HallModule hall;
	private string errMsgStr;

    /// <summary>
    /// Values seen here: -1 means no login result yet, 0 means the server reported failure, and 1
    /// is set by DoAction. UIHandleMessage reads SCMLoginResult only while the value is -1, and
    /// Click3rdBtn resets it to -1 before logging in again.
    /// </summary>
    private int loginSuccess = -1;


    void Start()
    {
		// This must be set before SendLoginRequest and dealWithLoginMsg run, because both pass or
		// use it.
		common = CommModule.Singleton;
		common.RegUiMsgHandler(UIHandleMessage);
        DebugManager.Log(">>> loginType  " + (ushort)GlobalData.getChannelTypeIntValue(GlobalData.PlatformName));
        DebugManager.Log(">>> logining Start");

		// Clears queued messages, reconnect data and the entered-room flag before a new request
		// goes out, so items left from an earlier session are not handled as replies to this
		// attempt.
		CommModule.ClearMsgQueue();
        GlobalData.cutReturnData = null;
        GlobalData.has_enterroom = false;

        if (loginWordSprite != null)
        {
            loginWordSprite.spriteName = "logining_word";
            loginWordSprite.MakePixelPerfect();
            AdjustPosition();
        }

        // These platforms log in through their SDK, which calls Send3rdLoginRequest on this
        // GameObject by name. Other platforms send only when a token was saved under
        // "SpecialInput"; when none is saved, nothing is sent and the screen waits.
        if ("QQ".Equals(GlobalData.PlatformName) || "新浪微博".Equals(GlobalData.PlatformName) || "91_iOS".Equals(GlobalData.PlatformName))
        {
            DebugManager.Log(">>> CommonLogin ");
            PlatformHelper.CommonLogin(GlobalData.getChannelTypeIntValue(GlobalData.PlatformName), this.gameObject.name, "Send3rdLoginRequest", "0");
        }
        else
        {
            DebugManager.Log(">>> Login 3rd");
            string sIn = PlayerPrefs.GetString("SpecialInput", string.Empty);
            if (!sIn.Equals(string.Empty))
            {
                Send3rdLoginRequest(sIn);
            }
        }
    }

    /// <summary>
    /// 从protal收到第三方登陆请求
    /// </summary>
    /// <param name="data"></param>
    private void Send3rdLoginRequest(string data)
    {
        SpecialInput = null;
        DebugManager.Log("android callback Send3rdLoginRequest ");
        SpecialInput = data;
        // A null or empty token from the platform sends the user back to the Start scene instead
        // of sending a request.
        if (string.IsNullOrEmpty(SpecialInput))
        {
			GlobalData.LastScenes = "Start";
			SceneManager.BackScenes();
        }
        else
        {
            SendLoginRequest();
        }
    }
    /// <summary>
    /// 从protal收到第三方登陆请求
    /// </summary>
    /// <param name="data"></param>
    private void Send3rdLoginRequestSpecial(string data)
    {
        SpecialInput = null;
        DebugManager.Log("android callback Send3rdLoginRequestSpecial ");
        SpecialInput = data;
        if (string.IsNullOrEmpty(SpecialInput))
        {
            GlobalData.LastScenes = "Start";
            SceneManager.BackScenes();
        }
        else
        {
            // Unlike Send3rdLoginRequest, this sends empty username and password straight away and
            // skips SendLoginRequest's credential choice and the BaseConfig setup calls.
            CommModule.Login_3rdParty((emLoginType3rd)(getChannelType(PlatformHelper.GetThirdParameters())), string.Empty, string.Empty, GlobalData.VerifyCode, string.Empty, SpecialInput, string.Empty);
        }

    }
    /// <summary>
    /// Holds the latest platform token and is passed as the sixth argument of every Login_3rdParty
    /// call in this class.
    /// </summary>
    public static string SpecialInput = string.Empty;
    CommModule common;

    WPServer_3rdPartyData_Common commonResult;
    WPServer_3rdPartyData_Proxy proxyResult;
    SCMLoginResult loginResult;

    private int loginState = 0;
    WPServer_3rdPartyData_Special specialResult;
    /// <summary>
    /// Each flag is set by its branch in UIHandleMessage and is never cleared here, so it stays set
    /// for the life of this component.
    /// </summary>
    bool receivedSpecial = false,
        receivedCommon = false,
        receivedProxy = false,
        receivedLoginResult = false;

    /// <summary>
    /// 登陆中，调整loading字样和点的位置
    /// </summary>
    private void AdjustPosition()
    {
        // With the word centred on the parent origin, this puts the picture's right edge 20 units
        // left of the word. For example, a word 200 wide and a picture 40 wide give x = -100 - 20
        // - 20 = -140.
        loadingPic.gameObject.transform.localPosition = new Vector3(-loginWordSprite.width / 2 - loadingPic.width/2 - 20, loadingPic.gameObject.transform.localPosition.y, loadingPic.gameObject.transform.localPosition.z);
        loadingPic.MakePixelPerfect();
    }

    /// <summary>
    /// 发送登陆请求
    /// </summary>
    private void SendLoginRequest()
    {
        DebugManager.LogWarning("GameMain.Username " + SelfUserInfo.Username);
        DebugManager.LogWarning("GameMain.Password " + (string.IsNullOrEmpty(SelfUserInfo.Password) ? "empty" : "******"));
        DebugManager.LogWarning("GameMain.VerifyCode " + GlobalData.VerifyCode);
        // Password_Other, which dealWithLoginMsg fills from the proxy reply's PswMd5, wins over
        // the plain Password whenever it is set.
        string tempPassword = string.IsNullOrEmpty(SelfUserInfo.Password_Other) ? SelfUserInfo.Password : SelfUserInfo.Password_Other;
        // Comes from the payCode in the platform's parameter JSON, or 1 when there is none (see
        // getChannelType).
        ushort loginType = (ushort)getChannelType(PlatformHelper.GetThirdParameters());

        DebugManager.LogWarning("loginType  " + loginType);
        DebugManager.LogWarning("GlobalData.HasBindOtherAccount  " + GlobalData.HasBindOtherAccount);
        DebugManager.LogWarning("tempPassword  " + (string.IsNullOrEmpty(tempPassword) ? "empty" : "******"));
        // If no bound account is recorded, stored credentials are sent when both are present, and
        // empty ones otherwise. If an account is bound, credentials are sent only when the bound
        // platform differs from the current one. When the bound platform matches, empty ones are
        // sent. When credentials are missing, no request is sent at all.
        if (string.IsNullOrEmpty(GlobalData.HasBindOtherAccount))
        {
            if (!string.IsNullOrEmpty(tempPassword) && !string.IsNullOrEmpty(SelfUserInfo.Username))
            {
                // Both branches send identical arguments; a 32-character password only changes the
                // log tag.
                if (tempPassword.Length == 32)
                {
                    DebugManager.LogWarning("Login_3rdParty 1-0");
                    CommModule.Login_3rdParty((emLoginType3rd)loginType, SelfUserInfo.Username, tempPassword, GlobalData.VerifyCode, string.Empty, SpecialInput, string.Empty);
                }
                else
                {
                    DebugManager.LogWarning("Login_3rdParty 1-1");
                    CommModule.Login_3rdParty((emLoginType3rd)loginType, SelfUserInfo.Username, tempPassword, GlobalData.VerifyCode, string.Empty, SpecialInput, string.Empty);
                }
            }
            else
            {
                DebugManager.LogWarning("Login_3rdParty 2");
                CommModule.Login_3rdParty((emLoginType3rd)loginType, string.Empty, string.Empty, GlobalData.VerifyCode, string.Empty, SpecialInput, string.Empty);
            }
        }
        else
        {
            DebugManager.LogWarning("has bound  " + GlobalData.PlatformName);
            if (!string.IsNullOrEmpty(tempPassword) && !string.IsNullOrEmpty(SelfUserInfo.Username))
            {
                if (!GlobalData.HasBindOtherAccount.Equals(GlobalData.PlatformName))
                {
                    DebugManager.LogWarning("Login_3rdParty 1-0");
                    CommModule.Login_3rdParty((emLoginType3rd)loginType, SelfUserInfo.Username, tempPassword, GlobalData.VerifyCode, string.Empty, SpecialInput, string.Empty);
                }
                else
                {
                    DebugManager.LogWarning("Login_3rdParty 1-2");
                    CommModule.Login_3rdParty((emLoginType3rd)loginType, string.Empty, string.Empty, GlobalData.VerifyCode, string.Empty, SpecialInput, string.Empty);
                }
            }
        }
        // These run after every branch, including the one that sends no request.
        BaseConfig.Instance().InitWhenLogin(common);
		BaseConfig.Instance().MatchInitWhenLogin();
    }

    /// <summary>
    /// 取数据从special里取payCode
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private int getChannelType(string info)
    {
        // The JSON is parsed before the fallback checks run, so a non-null info that is not valid
        // JSON throws here rather than returning 1. For example, {"payCode":"12"} gives 12, and
        // null info gives 1.
        JsonData nomalMessage = info == null ? null : LitJson.JsonMapper.ToObject(info);
        if (info == null || info.Contains("payCode") == false || nomalMessage["payCode"] == null)
        {
            return 1;
            
        }
        int value = int.Parse(nomalMessage["payCode"].ToString());
        DebugManager.Log("info : --> {0}", info);
        return value;
    }



    /// <summary>
    /// OK loads the Start scene; cancel does nothing.
    /// </summary>
    public void ClickDialog(bool isOK)
    {
        if (isOK)
        {
			SceneManager.LoadAppScenes("Start");
        }
    }

	/// <summary>
	/// Returns true only for the Special, Common and Proxy replies and a successful login result;
	/// every other path returns false.
	/// </summary>
	private bool UIHandleMessage(MsgItem item)
	{
        DebugManager.Log(" item -0---------------- " + item.msg + "   loginSuccess = " + loginSuccess);
        // This block never returns, so a task result still goes through the if-chain below.
        if (item.msg is SCMTaskResult)
        {
            SCMTaskResult task = (SCMTaskResult)item.msg;

            if (task.TaskType == 192)
            {
                StatisticsUtil.addErrorCodeEvent("Connecting", "" + task.ErrorCode);
            }
            else if (task.TaskType == 1)
            {
                Dialog.showResult(TextManager.Get("dialog_prompt3"), ClickDialog, false);
            }
        }
        // The Special check must come before the Common check: Special derives from Common, so
        // if Common were tested first it would catch Special replies and receivedSpecial would
        // never be set.
        if (item.msg is WPServer_3rdPartyData_Special)
        {
            specialResult = (WPServer_3rdPartyData_Special)item.msg;
            DebugManager.Log(" WPServer_3rdPartyData_Special  result.byState=" + specialResult.byState);
            DebugManager.Log(" WPServer_3rdPartyData_Special  result.Info=" + specialResult.Info);
            DebugManager.Log("unity callback setLoginResponse " + specialResult.Info);
            // The login response is passed to the platform here when the reply arrives, and again
            // in dealWithLoginMsg once all four replies are in.
            PlatformHelper.setLoginResponse(specialResult.Info);
            receivedSpecial = true;
            this.DealWithMsg();
            return true;
        }        
        else if (item.msg is WPServer_3rdPartyData_Common)
        {
            commonResult = (WPServer_3rdPartyData_Common)item.msg;
            DebugManager.Log(" WPServer_3rdPartyData_Common  result.byState=" + commonResult.byState);
            DebugManager.Log(" WPServer_3rdPartyData_Common  result.Info=" + commonResult.Info);

            receivedCommon = true;
            this.DealWithMsg();
            return true;
        }
        else if (item.msg is WPServer_3rdPartyData_Proxy)
        {
            proxyResult = (WPServer_3rdPartyData_Proxy)item.msg;
            DebugManager.Log("WPServer_3rdPartyData_Proxy  result.byState=" + proxyResult.byState);
            DebugManager.Log("WPServer_3rdPartyData_Proxy  PswMd5=" + (string.IsNullOrEmpty(proxyResult.PswMd5) ? "empty" : "******") + "   name=" + proxyResult.Name);
            
            receivedProxy = true;
            this.DealWithMsg();
            return true;
        }        
        else if (item.msg is SCMLoginResult && loginSuccess == -1)
        {
            loginResult = (SCMLoginResult)item.msg;
            DebugManager.Log("result.Success XXX " + loginResult.Success);
            if (loginResult.Success)
            {
                receivedLoginResult = true;
                this.DealWithMsg();

                return true;
            }
            else
            {
                // On failure receivedLoginResult stays unset, so the other replies cannot complete
                // the login; the reason is shown by ShowErrorDialog.
                loginSuccess = 0;
               
                // The field must be set before the call below, because ShowErrorDialog reads
                // errMsgStr rather than its parameter.
                errMsgStr = loginResult.ErrorInfo;

                DebugManager.Log("login failed " + errMsgStr);
                StatisticsUtil.addErrorEvent("Connecting", "Other");
                ShowErrorDialog(errMsgStr);
                return false;
            }
        }
        else if (item.idMain == 8)
        {
        }
        else if (item.idMain == 3)
		{
			if(item.idSub == 37) // 登陆返回
			{
				WPServer_HallLogin_Ret ret = (WPServer_HallLogin_Ret)item.msg;
				// A non-zero result shows the failure text; its OK button returns the user to
				// Start through ClickBtn.
				if( ret.iRes != 0 )
				{
					Dialog.Show(ret.FailInfo, ClickBtn);
				}
				return false;
			}
			else if (item.idSub == 40)
			{
                Hashtable onLineData = ((Hashtable)item.msg);
                WPServer_Hall_UserData22_Node self;
                // The online table is keyed by user id. If the own entry shows no room or no
                // station, the client leaves the room, clears the break-return flag and opens
                // RoomChoose. If there is no own entry, nothing happens.
                if (onLineData.ContainsKey(HallLogic.m_selfinfo.dwUserID))
                {
                    self = (WPServer_Hall_UserData22_Node)(onLineData[HallLogic.m_selfinfo.dwUserID]);
                    if (self.roomID == 0 || self.roomStation == 0)
                    {
                        common.SendRoomLeft();
                        Global.bIsBreakReturn = false;

                        SceneManager.LoadAppScenes("RoomChoose");
                    }
                }
				
			}
			else if (item.idSub == 51)
			{
				BaseConfig.Instance().HandleCutUserReturn ((WP_WPServe_CutUser_Return)item.msg);
			}
			else if (item.idSub == 66) // 服务器提示浏览框
			{
                WP_WPServer_Hint_Msg ret = (WP_WPServer_Hint_Msg)(item.msg);
                StatisticsUtil.addErrorEvent("Connecting", "HINT_MSG " + ret.HintString);
                Dialog.Show(ret.HintString, ClickBtn);
			}
			else if (item.idSub == 50)
			{
                WP_WPServer_Hint_Msg_Ex ret = (WP_WPServer_Hint_Msg_Ex)item.msg;
                StatisticsUtil.addErrorEvent("Connecting", "HINT_MSG_EX " + ret.HintString);
                Dialog.Show(ret.HintString, ClickBtn);
			}
			else if (item.idSub == 144)
			{
                StatisticsUtil.addErrorEvent("Connecting", "SERVER_CUT 网络连接断开，请重新登录");
                Dialog.Show("网络连接断开，请重新登录！", ClickBtn);
			}
		}
		else if (item.idMain == 6 && item.idSub == 123)
		{
            // The mobile number is kept only when the reply is for the logged-in user; a reply for
            // any other id clears it.
            WPServer_Mobile_Bind_UserID ret = (WPServer_Mobile_Bind_UserID)item.msg;

            DebugManager.LogWarning("bind info ret.myUserID " + ret.myUserID);
            DebugManager.LogWarning("bind info ret.strMobile " + ret.strMobile);

            if (ret.myUserID == HallLogic.m_selfinfo.dwUserID)
            {
                GlobalData.bind_mobile_number=ret.strMobile;
            }
            else
            {
                GlobalData.bind_mobile_number = string.Empty;
            }
        }
        else if (item.idMain == 18)
        {
            if (item.idSub == 6)
            {
                // The whole message item is kept so the gaming scene can read it after loading;
                // Start resets this to null for each new login.
                GlobalData.cutReturnData = item;//必须这样做
                SceneManager.LoadAppScenes("gaming");
            }
        }
		else
		{
            DebugManager.Log("{0}--{1}, {2}", item.idMain, item.idSub, item.msg);
		}
        return false;
	}
	void GotoVerfify(bool isOK)
	{
	}
	
	/// <summary>
	/// OK returns to the Start scene; cancel leaves the current screen as it is.
	/// </summary>
	void ClickBtn(bool isOK)
	{
		if(isOK)
		{
			GlobalData.LastScenes="Start";
			SceneManager.BackScenes();
		}
	}



    /// <summary>
    /// 处理登陆时收到的4个消息
    /// </summary>
    /// <returns></returns>
    private bool DealWithMsg()
    {
        // Since each reply sets its own flag first, whichever of the four arrives last triggers
        // dealWithLoginMsg.
        if (receivedSpecial && receivedCommon && receivedProxy && receivedLoginResult)
        {

            dealWithLoginMsg();
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Needs specialResult, proxyResult and loginResult all set, which DealWithMsg guarantees; a
    /// null here means a flag was set without its field.
    /// </summary>
    private bool dealWithLoginMsg()
    {
        GlobalData.CurrentUser.LoginName = proxyResult.Name;
        Props.setData(Global.CurrentUserId_uint);
        DebugManager.Log("unity callback setLoginResponse " + specialResult.Info);
        PlatformHelper.setLoginResponse(specialResult.Info);

        DebugManager.LogWarning("login OK proxyResult.Name" + proxyResult.Name);
        SelfUserInfo.Username = proxyResult.Name;
        // This hash becomes tempPassword in the next SendLoginRequest.
        SelfUserInfo.Password_Other = proxyResult.PswMd5;
        common.SendBindInfo();
        BaseConfig.Instance().taskLoginTask(loginResult.UserData._userID, 2);//send 登陆
        DoAction(loginResult);
        return true;
    }

    /// <summary>
    /// OK applies the stored login result. Cancel re-arms loginSuccess and starts a new platform
    /// login with "1" as the last argument; here only two platform names use CommonLogin, and the
    /// rest use PlatformHelper.Login.
    /// </summary>
    private void Click3rdBtn(bool isOK)
    {
        if (isOK)
        {
            DoAction(loginResult);
        }
        else
        {
            loginSuccess = -1;

            if ("QQ".Equals(GlobalData.PlatformName) || "新浪微博".Equals(GlobalData.PlatformName))
            {
                PlatformHelper.CommonLogin(GlobalData.getChannelTypeIntValue(GlobalData.PlatformName), this.gameObject.name, "Send3rdLoginRequest", "1");
            }
            else
            {
                PlatformHelper.Login(this.gameObject.name, "Send3rdLoginRequest", "1");
            }
        }
    }

    private void DoAction(SCMLoginResult result)
    {
        // Recording the current platform as bound changes which branch SendLoginRequest takes on
        // the next login.
        GlobalData.HasBindOtherAccount = GlobalData.PlatformName;
        DebugManager.LogWarning("DoAction GlobalData.HasBindOtherAccount " + GlobalData.HasBindOtherAccount);
        SelfUserInfo.setUserInfo(result.UserData);
        loginSuccess = 1;
        GlobalData.CurrentUser.Coin = 0;
        SelfUserInfo.saveLocalUserInfo();
        // A non-zero serverID marks the session as a return to an interrupted game.
        if (result.UserData.serverID == 0)
        {
            Global.bIsBreakReturn = false;
        }
        else
        {
            Global.bIsBreakReturn = true;
        }
    }


    /// <summary>
    /// The str argument is overwritten, and only errMsgStr decides the text. Six digits in square
    /// brackets become round brackets, so "Error [123456]" shows as "Error (123456)", while
    /// "[12345]" stays unchanged. An empty message shows the generic prompt.
    /// </summary>
    private void ShowErrorDialog(string str)
	{
        DebugManager.Log("quick loging show error " + str + "<<--");
		if(!string.IsNullOrEmpty(errMsgStr))
		{
			str = Regex.Replace(errMsgStr, @"\[(\d{6})\]", "($1)");
            Dialog.Show(str, ClickBtn);
            StatisticsUtil.addErrorEvent("Connecting", "other " + str);

		}
		else
		{
			Dialog.Show(TextManager.Get("dialog_prompt3"), ClickBtn);
            StatisticsUtil.addErrorEvent("Connecting", "空错误信息");
		}
	}
	
}
