/*
 * Routes incoming UI-queue messages to handlers for login, room entry, match waiting and ISP
 * lookup, and runs connection tasks such as login, relogin and the Wi-Fi ISP lookup. Init
 * registers MessageHandler and creates the persistent account-switch and ISP objects, so it must
 * run before any message arrives. MessageHandler picks a group by main id, then each OnMsgs method
 * picks a handler by sub id. Those handlers change scenes, show dialogs or call ReLogin. They
 * share static state: the full-match waiting flag, the relogin counter, the ISP-lookup flag and
 * the cache of other users' room-entry messages.
 */
using System.Collections.Generic;
using UnityEngine;

using Eldeto.Common;
using JYFramework.Helper;
using TimerHandle = JYFramework.Helper.TimerHandle;

public static class GlobalController
{
    #region 游戏登录方式
    /// <summary>
    /// 登录方式_正常登录注册方式
    /// </summary>
    public static bool Is3rdLoginType
    {
        // Any non-empty login type from PlatformHelper counts as third-party login; a null or
        // empty type means the normal account login.
        get { return !string.IsNullOrEmpty( PlatformHelper.GetLoginType( ) ); }
    }

    /// <summary>
    /// 登录方式_移动wap方式
    /// </summary>
    public static bool Is3rdLoginType_YDJD
    {
        // An exact string comparison, so a null login type gives false.
        get { return PlatformHelper.GetLoginType( ) == "移动"; }
    }

    #endregion

    /// <summary>
    /// 是否为等待匹配中
    /// </summary>
    public static bool IsWaiting_FullMatch
    {
        // Set only by a NORMAL match push message; cleared by the login-return message, by
        // ReLogin, and by a successful login that reports no server id.
        get;
        set;
    }

    public static void Init( )
    {
        // Registering the handler first means messages are routed as soon as the comm module
        // queues them; the two objects are created to persist across scene loads under the names
        // in the constants below.
        CommModule.AddStaticUiMsgHandler( MessageHandler );
        GlobalUtils.InitObjDontDestry_with( typeof( AccountSwitcher ), OBJ_NAME_3RD_SWITCH_ACCOUNT );
        GlobalUtils.InitObjDontDestry_with( typeof( Isp ), OBJ_NAME_ISP );
    }

    /// <summary>
    /// 执行任务
    /// </summary>
    public static void DoTask( CONTROLLER_TASK_TYPE type )
    {
        // GetWifiIspId may defer the Login task through a timer; an unhandled task type is only
        // logged as an error.
        switch( type ) {
            case CONTROLLER_TASK_TYPE.Login:
                HintBox.Hide( );
                SceneManager.LoadAppScenes( "Connecting" );
                break;
            case CONTROLLER_TASK_TYPE.ReLogin:
                CommModule.ReLogin( );
                break;
            case CONTROLLER_TASK_TYPE.GetWifiIspId:
                DoTaskGetWifiIspId( );
                break;
            default:
                Debugger.LogTimeErr( "Can NOT DoTask( {0} ) !", type );
                break;
        }
    }

    #region 消息处理
    /// <summary>
    /// Every message is logged before dispatch; main ids other than 1, 2, 3, 7 and 8 fall through
    /// with no handler, yet the method returns true in every case.
    /// </summary>
    private static bool MessageHandler( MsgItem item )
    {
        UnityEngine.Debug.LogWarning( "<color=orange>>>> </color>" + item.ToString( ) );

        switch( item.idMain ) {
            case 1:
                OnMsgsPacker( item.idSub, item.msg );
                break;
            case 2:
                OnMsgsWCS( item.idSub, item.msg );
                break;
            case 3:
                OnMsgsWPS( item );
                break;
            case 8:
                OnMsgsWPS2( item.idSub, item.msg );
                break;
            case 7:
                OnMsgsMatch( item.idSub, item.msg );
                break;
        }
        return true;
    }

    private static void OnMsgsPacker( byte idSub, object obj )
    {
        switch( idSub ) {
            case 255:
                ON_SCM_HEARTBEAT_MISSED( obj );
                break;
            case 4:
                ON_SCM_FAST_REGISTER_RESULT( obj );
                break;
            case 3:
                ON_SCM_REGISTER_RESULT( obj );
                break;
            case 2:
                ON_SCM_LOGIN_RESULT( obj );
                break;
            case 252:
                ON_SCM_TASK_RESULT( obj );
                break;
        }
    }

    private static void OnMsgsWCS( byte idSub, object obj )
    {
        switch( idSub ) {
            case 9:
                ON_WC_MSG_ID_ISP_QUERE_CMD( obj );
                break;
        }
    }

    /// <summary>
    /// Unlike the other groups, this one passes the whole MsgItem on, because the room-entry cache
    /// stores the item itself rather than its payload.
    /// </summary>
    private static void OnMsgsWPS( MsgItem item )
    {
        switch( item.idSub ) {
            case 136:
                break;
            case 94:
                On_Msg_UserComeInRoomEX( item );
                break;
            case 144:
                OnServerCut( item );
                break;
            case 50:
                OnHintMsgEx( item );
                break;
            case 6:
                OnLoginRet( item );
                break;
        }
    }

    private static void OnLoginRet( object obj )
    {
        // Any login-return message ends a pending full-match wait.
        IsWaiting_FullMatch = false;
    }

    private static void OnMsgsWPS2( byte idSub, object obj )
    {
        switch( idSub ) {
            case 97:
                On_Msg_EnterRoomResp( obj );
                break;
        }
    }

    private static void OnMsgsMatch( byte idSub, object obj )
    {
        switch( idSub ) {
            case 38:
                On_Msg_PushUIMsg( obj );
                break;
        }
    }

    #region 报名相关
    private static void On_Msg_PushUIMsg( object obj )
    {
        // The hard cast throws InvalidCastException if the payload is another type; hint types
        // other than NORMAL leave the flag unchanged.
        MatchSvr_MatchPushUIMsg msg = ( MatchSvr_MatchPushUIMsg )obj;
        if( msg.HintType == eUiHintPush.NORMAL ) {
            IsWaiting_FullMatch = true;
        }
    }
    #endregion
    #endregion

    #region 处理Action
    private static void ON_SCM_HEARTBEAT_MISSED( object obj )
    {
        // Only an error disconnect starts a relogin, and it starts as a silent retry under the
        // hint box until the retry limit is reached.
        if( ( ( SCMDisconnectOrHeartMissed )obj ).IsError ) {
            ReLogin( "网络异常, 正在重新登录...", false );
        }
    }

    private static void ON_WC_MSG_ID_ISP_QUERE_CMD( object obj )
    {
        WCServer_IspQueryCmd ispQueryCmd = ( WCServer_IspQueryCmd )obj;
        OnIspQueryCmd( ispQueryCmd );
    }

    private static void ON_SCM_FAST_REGISTER_RESULT( object obj )
    {

    }

    private static void ON_SCM_REGISTER_RESULT( object obj )
    {

    }

    private static void ON_SCM_LOGIN_RESULT( object obj )
    {
        SCMLoginResult msg = ( SCMLoginResult )obj;
        // A failed login forces the dialog only when the flag is EF_USER_NOTLOG and the result is
        // either not-exist or a local server error with dwRetVal equal to 1; every other failure
        // retries silently while attempts remain.
        if( !msg.Success ) {
            ReLogin( msg.FailInfo, ( msg.ErrorFlag == EM_ERROR_FLAG.EF_USER_NOTLOG &&
                ( msg.LoginRet.Result == WPServer_Login_Ret._RES.RESULT_NOT_EXIST ||
                    ( msg.LoginRet.Result == WPServer_Login_Ret._RES.RESULT_LOCAL_SVR_ERR && msg.LoginRet.dwRetVal == 1u ) ) ) );
            return;
        }
        HintBox.Hide( );
        // Resetting the counter gives later failures the full MAX_CNT_RELOGIN silent retries
        // again.
        mCntReLogin = 0;
        CommModule.LogTime( "Hide HintBox !!!" );
        SelfUserInfo.setUserInfo( msg.UserData );

        SelfUserInfo.saveLocalUserInfo( );
        BaseConfig.Instance( ).LoginSuccess( Global.CurrentUserId_uint );

        // A non-zero serverID is re-entered as a room unless it counts as a match room; the cast
        // to ushort keeps only the low 16 bits. With no server id, a pending full-match wait is
        // just cleared and the scene stays put; otherwise RoomChoose is loaded.
        if( ( msg.UserData.serverID ) > 0 ) {
            if( !IsMatchRoom( msg.UserData.serverID ) ) {//不是匹配房间ID
                CommModule.EnterRoom( ( ushort )msg.UserData.serverID );
            }
        } else if( IsWaiting_FullMatch ) {
            IsWaiting_FullMatch = false;
        } else {
            SceneManager.LoadAppScenes( "RoomChoose" );
        }
    }

    private static bool IsMatchRoom( uint roomId )
    {
        // An id missing from HallLogic's room list counts as a match room. This includes the case
        // where the room list has not been received yet, so such a room is not entered.
        var room = HallLogic.GetRoomById( ( int )roomId );
        var isMatchRoom = room == null; //由于该房间信息第一次请求获取的房间列表还没有收到, 只能返回true;

        return isMatchRoom;
    }

    /// <summary>
    /// Counts consecutive silent relogin attempts. It is reset by a successful login and when the
    /// fallback dialog is dismissed.
    /// </summary>
    private static int mCntReLogin = 0;
    private static void On_Msg_EnterRoomResp( object obj )
    {
        WPServer_EnterRoomResp msg = ( WPServer_EnterRoomResp )obj;
        BaseConfig.Instance( ).HandleGlobalEnterRoomResp( msg );

        DebugManager.LogErr( "<color=red>On_Msg_EnterRoomResp</color> UserComeInRoomEXMsgCache.Clear" );
        // The cache is cleared between the two BaseConfig calls, so only the first one runs while
        // the cached entries still exist.
        UserComeInRoomEXMsgCache.Clear( );

        BaseConfig.Instance( ).OnEnterRoomResp( msg );

        if( msg.Success ) {
            // On success, a cut return that did not succeed while the Connecting scene is still
            // loaded sends a cut to the game server, clears the break-return state and goes to
            // RoomChoose. Only a successful cut return sets bIsBreakReturn. Any other success
            // changes nothing here.
            if( msg.CutReturnType != EM_CUT_RETURN_TYPE.EM_CUT_SUCCSS && Application.loadedLevelName == "Connecting" ) {
                CommModule.Singleton.SendCutGameServer( );
                Global.bIsBreakReturn = false;
                GlobalData.cutReturnData = null;
                SceneManager.LoadAppScenes( "RoomChoose" );
                return;
            } else if( msg.CutReturnType == EM_CUT_RETURN_TYPE.EM_CUT_SUCCSS ) {
                Global.bIsBreakReturn = true;
            }
            return;
        }

        // A positive iSvrID_InOtherGS takes precedence over FlagError: confirming the dialog
        // disconnects the hall and starts a silent relogin.
        if( msg.iSvrID_InOtherGS > 0 ) {
            Dialog.Show( msg.RetInfo, ( bool state ) => {
                HallModule.Singleton.Disconnect( );
                ReLogin( msg.RetInfo, false );
            }, true );
        } else {
            // A full room returns to RoomChoose, and the five listed errors return to the Start
            // scene; any other flag value shows no dialog.
            switch( msg.FlagError ) {
                // 房间满人 从第一级界面重新登录
                case EM_ERR_ENTER_ROOM.EM_FALG_FULL:
                    Dialog.Show( msg.RetInfo, delegate( bool _ ) {
                        SceneManager.LoadAppScenes( "RoomChoose" );
                    }, true );
                    break;
                // 其他错误 回登录信息
                case EM_ERR_ENTER_ROOM.EM_FLAG_UNKNOWN:      // 未知错误
                case EM_ERR_ENTER_ROOM.EM_FLAG_NO_GOLD:      // 金币不足
                case EM_ERR_ENTER_ROOM.EM_FLAG_EXIST:		// 已在房间中
                case EM_ERR_ENTER_ROOM.EM_FLAG_ELSE:			// 超出房间ID范围
                case EM_ERR_ENTER_ROOM.EM_FLAG_NORULE:
                    Dialog.Show( msg.RetInfo, BackToLogin, true );
                    break;
            }
        }
    }

    /// <summary>
    /// The button state is ignored, so either button disconnects the hall and loads Start.
    /// </summary>
    public static void BackToLogin( bool isok )
    {
        HallModule.Singleton.Disconnect( );
        SceneManager.LoadAppScenes( "Start" );
    }

    public static List<MsgItem> UserComeInRoomEXMsgCache = new List<MsgItem>( );

    private static void On_Msg_UserComeInRoomEX( MsgItem item )
    {
        WP_WPServe_UserComeInRoomEX msg = ( WP_WPServe_UserComeInRoomEX )item.msg;
        Debugger.LogTime( "On_Msg_UserComeInRoomEX:" + msg );

        // The player's own entry drops every cached entry for other users; each other user's entry
        // adds one item until the next clear.
        if( msg.userID == HallLogic.m_selfinfo.dwUserID ) {
            Debugger.LogTime( "UserComeInRoomEXMsgCache.Clear" );
            UserComeInRoomEXMsgCache.Clear( );
        } else {
            Debugger.LogTime( "UserComeInRoomEXMsgCache.Add:" + msg );
            UserComeInRoomEXMsgCache.Add( item );
        }
    }

    private static void OnServerCut( MsgItem item )
    {
        Debugger.LogTimeErr( "OnServerCut" );
    }

    private static void OnHintMsgEx( MsgItem item )
    {
        WP_WPServer_Hint_Msg_Ex msg = ( WP_WPServer_Hint_Msg_Ex )item.msg;
        // Flags are compared for equality, not as bits, so a combined value such as 1025 falls
        // through to the short popup instead of the dialog.
        if( ( msg.flag == 1 ) ||  //1    重复登陆
                 ( msg.flag == 1024 ) ||  //1024 封号
                 ( msg.flag == 2048 ) )    //2048 登录过高
        {
            Dialog.Show( msg.HintString, ReLoginNow, true, false );
        } else {
            PopMessageUtil.showPopMessage( msg.HintString, 1 );
        }
    }

    private static void ON_SCM_TASK_RESULT( object obj )
    {

    }

    private static void ReLoginNow( bool isOk )
    {

        // Loads Start without disconnecting or resetting the relogin counter.
        SceneManager.LoadAppScenes( "Start" );
    }

    private static void ReLogin( string infoText, bool willShowDialog = false )
    {
        IsWaiting_FullMatch = false;
        CommModule.LogTime( "[{0}] Relogin for \"{1}\"", mCntReLogin, infoText );
        // Post-increment with MAX_CNT_RELOGIN at 5 means calls made while the counter is 0 to 4
        // retry silently, and the sixth call shows the dialog. The counter also increments when
        // willShowDialog is true, because the comparison is evaluated first.
        if( mCntReLogin++ < MAX_CNT_RELOGIN && !willShowDialog ) {
            CommModule.LogTime( "Show HintBox !!!" );
            HintBox.Show( infoText );
            DoTask( CONTROLLER_TASK_TYPE.ReLogin );
        } else {
            Dialog.Show( infoText, _1 => {
                Application.LoadLevel( "Start" );
                HintBox.Hide( );
                mCntReLogin = 0;
            }, true, true );
        }
    }
    #endregion

    /// <summary>
    /// 获取WIFIisp
    /// </summary>
    private static void DoTaskGetWifiIspId( )
    {
        HintBox.Show( "正在连接服务器, 请稍候..." );

        CommModule.LogTime( "-==- DoTaskGetWifiIspId: wifi?={0}",
                                        ( EM_NET_TYPE )( PlatformHelper.getNetWork( ) ) );

        // Network values of 1 or less reconnect and wait 1.5 s for an ISP query reply; if none
        // arrives, the timer goes on to Login anyway. Larger values skip straight to Login.
        if( PlatformHelper.getNetWork( ) <= 1 ) {
            // The flag is set before Reconnect so that a reply arriving during the reconnect is
            // accepted by OnIspQueryCmd.
            IsGettingWifiIspId = true;
            CommModule.Reconnect( );

            CommModule.LogTime( "-==- before wait" );
            // If the ISP reply arrives first, OnIspQueryCmd kills this timer by its flag, so this
            // callback's Login never runs.
            HelperTimer.Wait( 1.5f, ( ) => {
                CommModule.LogTime( "-==- after wait" );
                IsGettingWifiIspId = false;
                DoTask( CONTROLLER_TASK_TYPE.Login );
            }, TIMER_FLAG_GET_WIFI_ISP_ID );
        } else {
            CommModule.LogTime( "-==- NOT WIFI" );
            IsGettingWifiIspId = false;
            DoTask( CONTROLLER_TASK_TYPE.Login );
        }
    }

    /// <summary>
    /// Isp查询中
    /// </summary>
    private static bool IsGettingWifiIspId = false;

    /// <summary>
    /// 对象名称_账号切换
    /// </summary>
    public const string OBJ_NAME_3RD_SWITCH_ACCOUNT = "3rdSwitchAccount";

    /// <summary>
    /// 对象名称_ISP
    /// </summary>
    public const string OBJ_NAME_ISP = "ISP";

    /// <summary>
    /// Timer标记_Isp WiFi认证
    /// </summary>
    private const string TIMER_FLAG_GET_WIFI_ISP_ID = "TIMER_FLAG_GET_WIFI_ISP_ID";

    /// <summary>
    /// 最大的重新链接次数
    /// </summary>
    private const int MAX_CNT_RELOGIN = 5;

    /// <summary>
    /// 消费确定回调
    /// </summary>
    private static DialogXlch.ClickDelegate mConfirmCallback;

    /// <summary>
    /// 消费取消回调
    /// </summary>
    private static DialogXlch.ClickDelegate mCancelCallback;

    /// <summary>
    /// 收到Isp查询响应
    /// </summary>
    private static void OnIspQueryCmd( WCServer_IspQueryCmd msg )
    {
        // Replies outside a lookup are ignored, and clearing the flag first makes any second reply
        // a no-op. The timer is killed before the HTTP model is filled and handed to Isp.
        if( IsGettingWifiIspId ) {
            IsGettingWifiIspId = false;
            HelperTimer.KillByFlag( TIMER_FLAG_GET_WIFI_ISP_ID );

            HttpModel.Singleton.Url = msg.HttpCmd;
            // The four Wi-Fi ids are stored in the fixed order mobile, unicom, telcom, tiecom, as
            // they appear in the message.
            HttpModel.Singleton.WifiIds =
                        new int[] { msg.iWifiMobile, msg.iWifiUnicom, msg.iWifiTelcom, msg.iWifiTiecom };
            HttpModel.Singleton.IspName = msg.IspIDName;
            Isp.Singleton.OnAccessHttp( HttpModel.Singleton );
        }
    }

    /// <summary>
    /// 定时器对象Id
    /// </summary>
    private static TimerHandle mTimerHandle;
}
