/*
 * Handles the hall side of the client protocol and keeps the shared HallLogic state current.
 * HandleMessages sends each incoming message, keyed by a main id and a sub id, to a handler that
 * copies its fields into HallLogic, into the user data or into this module's login and server
 * fields. Public Send and request methods build outgoing messages and send them through the base
 * SendMsg or straight through the shared packer. Entering a game server runs in a fixed order:
 * EnterRoom or a server request sets LastRoom and sends a connect request. The next hall server
 * info message then triggers the hall login. The hall login reply confirms the server id, and the
 * enter-room reply fills in the current table, chair and player figures. Other parts of the
 * exchange arrive one piece at a time; for those, only the last piece counts as handled.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public  class HallModule : BaseModule
    {
        /// <summary>
        /// Each login type constant is a distinct single bit, from 1 up to 0x0400, so several can
        /// be combined with a bitwise OR into one UInt16 mask.
        /// </summary>
        private const UInt16 LOGIN_TYPE_VER29 = 1;
        private const UInt16 LOGIN_TYPE_PASSPOD = 2;
        private const UInt16 LOGIN_TYPE_MOBILE = 4;
        private const UInt16 LOGIN_TYPE_ID = 8;
        private const UInt16 LOGIN_TYPE_MD5 = 0x0010;
        private const UInt16 LOGIN_TYPE_NOLIST = 0x0020;
        private const UInt16 LOGIN_TYPE_VISITOR = 0x0040;
        private const UInt16 LOGIN_TYPE_CLIENTIP = 0x0080;
        private const UInt16 LOGIN_TYPE_ACS_PTID = 0x0100;
        private const UInt16 LOGIN_TYPE_ACS_USERID = 0x0200;
        private const UInt16 LOGIN_TYPE_MB_CK_CODE = 0x0400;     //手机验证码安全登录方式

        /// <summary>
        /// The login flags are also single bits (1, 2, 4) and can be combined in one UInt32 mask.
        /// </summary>
        private const UInt32 LOGIN_FLAG_MD5_PSW = 0x0001;     //Login make use md5 psw
        private const UInt32 LOGIN_FLAG_ACS_AUTHEN = 0x0002;     //Login make use ACS key
        private const UInt32 LOGIN_FLAG_NEED_REGISTER = 0x0004;     //If user not exits, create new user


        /// <summary>
        /// The only instance; the private constructor below keeps other code from creating a second
        /// one, so all handler state lives in this object.
        /// </summary>
        public  static readonly HallModule Singleton = new HallModule();
        /// <summary>
        /// The shared packer is used directly for the heartbeat and for the connect and
        /// respond-type messages; most other requests go through the base SendMsg with a second
        /// argument of 100.
        /// </summary>
        SyComPacker packer = SyComPacker.Singleton;

        /// <summary>
        /// Set by SendConnetGS and cleared by OnMsgHallServerInfo21. While it is set, the next hall
        /// server info message sends the game-server login, and only once.
        /// </summary>
        private bool mReqLoginGS = false;

        private HallModule()
        { }


        /// <summary>
        /// The base handler runs first on every message, then the ids are matched here. Handlers
        /// may replace obj through the reference; OnMsgHallUserData22 does. The method returns the
        /// inverse of isHandled, so an id with no case, or a case that leaves the flag false, gives
        /// true. Casts inside the cases throw InvalidCastException if obj is not the type the id
        /// implies.
        /// </summary>
        protected override bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
        {
            base.HandleMessages(ref idMain, ref idSub, ref obj);

            bool isHandled = false;
            if (idMain == 2)
            {
                switch (idSub)
                {
                    // Sub id 5 and sub id 10 leave isHandled false, so for those two the method
                    // returns true even though sub id 5 is processed.
                    case 11: OnMsgCenterIpList(obj); isHandled = true; break;
                    case 9: isHandled = true; break;
                    case 5: OnMsgRequestProxyRet(obj); break;
                    case 10: break;
                }
            }
            else if (idMain == 3)
            {
                switch (idSub)
                {
                    // In this group only some cases set isHandled. For example, 3/2, 3/7, 3/31 and
                    // 3/79 run their handler but still return true from this method.
                    case 2: OnMsgMainServerRet(obj); break;
                    case 4: OnMsgCheckHallVerionRet(obj); break;
                    case 6: OnMsgLoginRet(obj); isHandled = true; break;
                    case 7: OnMsgUserData(obj); break;
                    case 31: OnMsgConnectGSSimpleRet(obj); break;
                    case 33: OnMsgServerList(obj); break;
                    case 44: OnMsgHallServerInfoEx(obj); break;
                    case 37: OnMsgHallLoginRet(obj); isHandled = true; break;
                    case 38: OnMsgHallLock(obj); break;
                    case 39: OnMsgYourGameData22(obj); isHandled = true; break;
                    case 42: OnMsgHallServerInfo21(obj); isHandled = true; break;
                    case 40: { this.OnMsgHallUserData22(ref obj); isHandled = true;}break;
                    case 48: OnMsgHallRequestType(obj); break;
                    case 50: OnMsgHallHintMsgEx(obj); isHandled = true; break;
                    case 66: OnMsgHallHintMsg(obj); isHandled = true; break;
                    case 144: OnMsgServerCut(obj); isHandled = true; break;
                    case 79: OnMsgServerListEx(obj); break;
                    case 130: OnScoreLimitList(obj); break;
                    case 113: OnMsgModifyInfo(obj); isHandled = true; break;
                    case 9: isHandled = true; break;
                    case 119: OnHallPropertyEx(obj); break;
                    case 55: this.OnMsgUserLeft(obj); isHandled = true; break;

                    #region no value next
                    case 124/*WPServer_Hall::UPDATE_SPECIAL*/: this.onUpdateSpecial(obj); isHandled = true; break;
                    case 126/*WPServer_Hall::RESP_EXTRAINFO*/: this.onRespExtraInfo(obj); isHandled = true; break;
                    case 17/*WPServer_Hall::Bind_Mobile_Resp*/: this.OnBindMobileResp(obj); isHandled = true; break;
                    case 154/*WPServer_Hall::ChangeLogo_Resp*/: this.OnChangeLogoResp(obj); isHandled = true; break;
                    case 103/*WPServer_Hall::COMMONINFO_RES*/: this.OnUserCommonInfoRes(obj); isHandled = true; break;
                    case 152/*WPServer_Hall::USERDATA_RESP*/: this.OnUserDataExResp(obj); isHandled = true; break;
                    case 105/*WPServer_Hall::XML_USERINFO*/: this.OnGameCustomerInfoRes(obj); isHandled = true; break;
                    case 13/*WPServer_Hall::THIRDPARTYDATA_PROXY*/: this.On3rdPartyDataProxy(obj); isHandled = true; break;
                    case 161/*WPServer_Hall::RESP_LOGIN_PRISEINFO*/: this.OnLoginPriseInfo(obj); isHandled = true; break;
                    case 253/*WPServer_Hall::DASHIFEN_UPDATE*/: this.OnDashifenUpdate(obj); isHandled = true; break;
                    case 227/*WPServer_Hall::HALLQUENE_CONFIRM*/: this.OnHallQueneConfirm(obj); break;
                    case 111:/*WPServer_Hall::PSW_CHANGE*/ this.onPswChangeResp(obj); isHandled = true; break;
                    // Multi-part replies come as CHeadBodyTail objects. RefreshItems runs on every
                    // part, but isHandled takes the value of isTail, so the head and body parts
                    // return true and only the tail part returns false.
                    case 109: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 136: isHandled = true; break;
                    case 138: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 205: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 207: isHandled = true; break;
                    case 209: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 211: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 213: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 220: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 230: isHandled = true; break;
                    case 231: isHandled = true; break;
                    case 232: isHandled = true; break;
                    case 233: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 234: isHandled = true; break;
                    case 235: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 236: isHandled = true; break;
                    case 237: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 238: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 239: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 240: isHandled = true; break;
                    case 241: isHandled = true; break;
                    case 242: isHandled = true; break;
                    case 243: isHandled = true; break;
                    case 244/*WPServer_Hall::VIP_UPDATE*/: this.OnVIPUpdate(obj); isHandled = true; break;
                    case 128/*WPServer_Hall::OPEN_MONTHCARD*/: isHandled = true; break;
                    case 129/*WPServer_Hall::CLOSE_MONTHCARD*/: isHandled = true; break;
                    case 134/*WPServer_Hall::MONTHCARD_UPDATE*/: isHandled = true; break;
                    case 246/*WPServer_Hall::GOLDINGOTS_RESP*/: this.OnGoldIngotsResp(obj); isHandled = true; break;
                    case 248: isHandled = true; break;//WPServer_Hall::VIPGIFT_UPDATE
                    case 250: isHandled = true; break;//WPServer_Hall::VIPCARD_UPDATE
                    case 252:/*WPServer_Hall::VIPMODIFYNIKENAME_RESP*/ this.OnVipModifyNickNameResp(obj); isHandled = true; break;

                    // The per-server user counts are applied to the room lists, but isHandled
                    // stays false, as it does for 3/227 above.
                    case 142/*WPServer_Hall::GS_USER_RESP*/: this.OnGsUserResp(obj); break;

                    case 11: isHandled = true; break;
                    case 12: isHandled = true; break;
                    case 47: isHandled = true; break;
                    case 72: isHandled = true; break;
                    case 106: isHandled = true; break;
                    case 107: isHandled = true; break;
                    case 114: isHandled = true; break;
                    case 116: isHandled = true; break;
                    case 118: isHandled = true; break;
                    case 123: isHandled = true; break;
                    case 132: isHandled = true; break;
                    case 140: isHandled = true; break;
                    case 150: isHandled = true; break;
                    case 156: isHandled = true; break;
                    case 159: isHandled = true; break;
                    case 162: isHandled = true; break;
                    case 164: isHandled = true; break;
                    case 166: isHandled = true; break;
                    case 167: isHandled = true; break;
                    case 168: isHandled = true; break;
                    case 170: isHandled = true; break;
                    case 172: isHandled = true; break;
                    case 176: isHandled = true; break;
                    case 177: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 178: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 180: isHandled = true; break;
                    case 181: isHandled = true; break;
                    case 183: isHandled = true; break;
                    case 185: isHandled = true; break;
                    case 186: isHandled = true; break;
                    case 188: isHandled = true; break;
                    case 189: isHandled = true; break;
                    case 190: isHandled = true; break;
                    case 192: isHandled = true; break;
                    case 214: isHandled = true; break;
                    case 216: isHandled = true; break;
                    case 218: isHandled = true; break;
                    case 221: isHandled = true; break;
                    case 223: isHandled = true; break;
                    case 225: isHandled = true; break;
                    case 226: isHandled = true; break;
                    case 229: isHandled = true; break;
                    case 254: isHandled = true; break;
                    #endregion

                    default: break;
                }
            }
            else if (idMain == 8)
            {
                // This is the main id 8 group. Ids that share the first case list are multi-part
                // replies and follow the isTail rule. The long run of Link ids that ends in a bare
                // break is left unhandled on purpose.
                switch (idSub)
                {
                    case 2:
                    case 3:
                    case 29:
                    case 56:
                    case 83:
                    case 89: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;

                    case 23:
                    case 24:
                    case 25:
                    case 27: isHandled = true; break;

                    case 36: OnGetLoginInfoResp(obj); isHandled = true; break;
                    case 38: OnBindMacResp(obj); isHandled = true; break;
                    case 40: OnMsgModifyInfo(obj); isHandled = true; break;
                    case 44: isHandled = true; break;

                    case 46: OnNewBindMobileResp(obj); isHandled = true; break;

                    case 37://WPServer_Game::WPServer_HallNickNameChange			
                    case 39://WPServer_Game::WPServer_HallBankMoneyLink			
                    case 41://WPServer_Game::WPServer_HallModifyPasswdLink		
                    case 42://WPServer_Game::WPServer_HalllueneLink			
                    case 43://WPServer_Game::WPServer_HallConnectLink				
                    case 45://WPServer_Game::WPServer_HallLogoLink	
                    case 47://WPServer_Game::WPServer_HallUpLnkInfoLink		
                    case 50://WPServer_Game::WPServer_BankReturnResult		
                    case 53://WPServer_Game::WPServer_HallQuTypeLink		
                    case 55://WPServer_Game::WPServer_HallChildPasswdLink	
                    case 57://WPServer_Game::WPServerChange_MatchLink	
                    case 60://WPServer_Game::WPServer_HallRefreshUserData		
                    case 61://WPServer_Game::WPServer_HallCollectionLink		
                    case 63://WPServer_Game::WPServer_HallChillLink			
                    case 65://WPServer_Game::WPServer_HallConnectGsLink		
                    case 67://WPServer_Game::WPServer_HallRetLostConnectLink	
                    case 71://WPServer_Game::WPServer_HallLockLink			
                    case 72://WPServer_Game::WPServer_HallSearchMatchByID		
                    case 73://WPServer_Game::WPServer_HallCheckPswBoxLink		
                    case 82://WPServer_Game::WPServer_HallNextUserData		
                    case 84://WPServer_Game::WPServer_HallAchievementLink		
                    case 86://WPServer_Game::WPServer_HallBankLink			
                    case 88://WPServer_Game::WPServer_HallVipLink			
                    case 90://WPServer_Game::WPServer_HallVipPrizeLink		
                    case 92://WPServer_Game::WPServer_HallUpLinkLogLink		
                    case 94://WPServer_Game::WPServer_HallScoreLimitLink		
                    case 96://WPServer_Game::WPServer_HallDoubleMatchLink		
                    case 99://WPServer_Game::WPServer_HallEventMatchLink	
                        break;

                    case 64: OnUpdateTally(obj); isHandled = true; break;
                    case 81: OnMobileResetPswResp(obj); isHandled = true; break;
                    // The enter-room reply is stored in HallLogic before the handler runs; the
                    // handler stores the same object again and then, on success, copies its
                    // fields.
                    case 97: HallLogic.MsgSelfEnterRoomResp = ((WPServer_EnterRoomResp)obj);OnEnterRoomResp(obj); isHandled = true; break;
                    case 98: isHandled = true; break;
                    case 100: isHandled = true; break;
                    case 48: isHandled = true; break;//NOTICE EventEndNotify
                    case 49: OnRoomUserStatesChange(obj); isHandled = true; break;
                    case 51: isHandled = true; break;//NOTICE ChangeLogo
                    case 52: isHandled = true; break;//NOTICE LeaveGroup
                    case 54: isHandled = true; break;//NOTICE JetonModify
                    case 58:isHandled = true; //ScoreLimitList
                        break;

                    case 59:
                    case 62:
                    case 66:
                    case 68:
                    case 69:
                    case 70:
                    case 74:
                    case 75:
                    case 85:
                    case 87: isHandled = true; break;

                    case 91: isHandled = true; break;//WPServer_Game::WPServer_HallGroupLogoLink
                    case 93: isHandled = true; break;
                    case 95: isHandled = true; break;//WPServer_PrintMessageLink
                }
            }
            else if (idMain == 5)
            {
                // These are registration replies. Ids 18, 37, 40, 42, 44 and 46 break without
                // setting isHandled, so they return true.
                switch (idSub)
                {
                    case 2: OnMsgRegistResult(obj); isHandled = true; break;
                    case 17: isHandled = true; break;
                    case 4: OnMsgFastRegistResult(obj); isHandled = true; break;
                    case 6: isHandled = true; break;
                    case 10: isHandled = true; break;
                    case 18: break;//WP_Regist::REGISTER_JETTON
                    case 19: isHandled = true; break;//WP_Regist::REGISTER_SCORE
                    case 33: OnRegResp(obj); isHandled = true; break;
                    case 37: break;//WP_Regist::RESP_REGIST_SCORE_17173
                    case 39: OnGetRegInfoResp(obj); isHandled = true; break;

                    case 40: break;//WP_Regist::REQUEST_RESETPASSWORD
                    case 41: OnMobileResetPswResp_Reg(obj); isHandled = true; break;
                    case 42: break;//WP_Regist::COMMONUPGIFT_NOTIFY
                    case 43: isHandled = true; break;//WP_Regist::COMMONUPGIFT
                    case 44: break;//WP_Regist::CLIENTINFOMATION
                    case 45: isHandled = true; break;//WP_Regist::REGISTER_UNAME

                    case 46: break;//WP_Regist::MOBILE_BIND_RESULT
                    case 47: isHandled = true; break;//WP_Regist::CHECK_BIND_MOBILE_LIMIT_RESP

                    default: break;
                }
            }
            else if (idMain == 1)
            {
                // Every sub id under main id 1 counts as handled without looking at obj.
                isHandled = true;
            }
            else if (idMain == 7)
            {
                // This is the main id 7 group. Only sub id 42 runs a handler, and it starts a
                // game-server login. The multi-part ids here use the same isTail rule as in the
                // other groups.
                switch (idSub)
                {
                    case 33: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;

                    case 35: isHandled = true; break;//WPServer_Game_Switch::GSUPDATESWITCH_RESP
                    case 37: isHandled = true; break;//WPServer_Game_Switch::TIMEEVENT_LIST_RESP
                    case 38: isHandled = true; break;//WPServer_Game_Switch::GET_ACTIVITY_INFO_RESP
                    case 39: isHandled = true; break;//WPServer_Game_Switch::MATCH_INFO_RESP

                    case 41: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                 

                    case 42/*SvrNotify.对应WPServer_Match::ReqClientLogin_GS消息*/: this.onSvrReqClientLoginGS(obj); isHandled = true; break;

                    case 44: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 47: isHandled = true; break; //WPServer_Match::MATCHSERVERINFO_UPDATE
                    case 48: isHandled = true; break; //WPServer_Match_DataLink::OpenOrCloseMatch
                    case 49: isHandled = true; break; //WPServer_Game_DataLink::GameGateWayUpdate
                    case 50: isHandled = true; break; //WPServer_Match::ResultMatchExtraPrize
                    case 53: isHandled = true; break; //WPServer_Match::SendMatchInforNotice_Update
                    case 55: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break; //WPServer_Game_Switch::Resp_AddInfo
                    case 56: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;//WPServer_Match::AppligeListResultResp
                    case 58: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 59: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                    case 62: isHandled = true;
                        break;
                    case 64: isHandled = ((CHeadBodyTail)obj).isTail; ((CHeadBodyTail)obj).RefreshItems(); break;
                }
            }

            return !isHandled;
        }


        /// <summary>
        /// This applies only to the local user, and only when the message says the station changed.
        /// The server station is stored one lower; for example, byRoomStation 3 becomes
        /// curr_station 2.
        /// </summary>
        private void OnRoomUserStatesChange(object obj)
        {
            WP_WPServerRoomUserStatsChanged ncobj = (WP_WPServerRoomUserStatsChanged)obj;
            if (ncobj.dwUserid == HallLogic.UserDataEx.userData.dwUserId && ncobj.IsChangedRoomStation)
            {
                HallLogic.curr_station = (byte)(ncobj.byRoomStation - 1);
            }
        }

        /// <summary>
        /// The room is taken from BaseModule.LastRoom, which EnterRoom or onSvrReqClientLoginGS
        /// must have set before the reply arrives. The reply itself only adds timeout, fee, type
        /// and box number. Nothing is changed when Success is false.
        /// </summary>
        private void OnEnterRoomResp(object obj)
        {
            Debugger.LogTime(">>==--> OnEnterRoomResp, {0}", LastRoom);

            WPServer_EnterRoomResp resp = (WPServer_EnterRoomResp)obj;
            HallLogic.MsgSelfEnterRoomResp = resp;

            if (resp.Success)
            {
                HallLogic.SetCurrentRoom(BaseModule.LastRoom, resp.sReadyTimeOut, resp.bPopMatchMsg, resp.iTableGameFee, resp.RoomType, resp.BoxNumber);

                HallLogic.CurrTable_1       = resp.roomID;
                HallLogic.CurrChair_1       = resp.roomStation;
                // The station is kept one lower than the server value, as in
                // OnRoomUserStatesChange: roomStation 1 gives curr_station 0.
                HallLogic.curr_station       = (byte)(resp.roomStation - 1);

                // The confirmed server id is taken from the room HallLogic now holds as current,
                // not from the reply.
                this.m_GameSvrId_OK         = (uint)HallLogic.CurrentRoomId;

                HallLogic.UserDataEx.CommonInfo.iScore = resp.iScore;

                HallLogic.m_selfinfo.iScores = resp.iScore;
                HallLogic.m_selfinfo.iMoney = resp.eMoney;
                HallLogic.m_selfinfo.iBankMoney = resp.eBankValue;
                // The signed totals are cast to uint in the default unchecked context, so a
                // negative value becomes a large positive number.
                HallLogic.m_selfinfo.lTotal = (uint)resp.iTotal;
                HallLogic.m_selfinfo.lWin = (uint)resp.iWin;
                HallLogic.m_selfinfo.lLose = (uint)resp.iLose;
                HallLogic.m_selfinfo.bRunAway = resp.bRunAway;
                HallLogic.m_selfinfo.bCut = resp.Cut;
                HallLogic.m_selfinfo.lMinScore = (uint)resp.iMinScore;
                HallLogic.m_selfinfo.wDifScore = resp.wDifScore;
                HallLogic.m_selfinfo.bHasBankPsw = resp.bHasBankPsw;
                HallLogic.m_selfinfo.bMaxCut = resp.bMaxCut;
                HallLogic.m_selfinfo.bMaxRunAway = resp.bMaxRunAway;

                // IsCutUserReturn is only ever set to true here; it is not cleared when the player
                // simply cut the game, so an earlier true value stays.
                if (resp.CutReturnType != EM_LOSTCONNECT_RESULT.PLAYER_CUTGAME)
                {
                    HallLogic.IsCutUserReturn = true;
                }
            }
        }

        /// <summary>
        /// The match server asks the client to log in to a game server, which starts the same chain
        /// as EnterRoom. The server id is stored as both pending and confirmed, and LastRoom is
        /// looked up so that OnEnterRoomResp has a room later. SendConnetGS then sets the flag that
        /// makes the next hall server info message send the login.
        /// </summary>
        private void onSvrReqClientLoginGS(object obj)
        {
            var msgSvr = (MatchSvr_ReqClientLogin_GS)obj;

            this.m_GameSvrId = msgSvr.wServerid;
            this.m_GameSvrId_OK = this.m_GameSvrId;
            LastRoom = HallLogic.GetRoomById(msgSvr.wServerid);
            HallLogic.m_selfinfo.dwServerID = msgSvr.wServerid;
            SendConnetGS(msgSvr.dwIP, msgSvr.wPort, this.GameId);
        }

        /// <summary>
        /// The credentials are stored first, so SendLoginGS and ReLogin can use them later. The
        /// return value is true whatever DoTaskLogin does, and login_with_mobile is cleared only
        /// after the task has been started.
        /// </summary>
        public bool UserLogin(string username, string password, string bindcode = "", bool pswEncrypted = false)
        {
            this.m_username = username;
            this.m_password = password;
            this.m_bindcode = bindcode;

            DoTaskLogin(username, password, false, bindcode, pswEncrypted);
            HallLogic.login_with_mobile = false;
            return true;
        }


        /// <summary>
        /// On failure it logs and stops. On success it only formats the local IP through
        /// Utils.IpString.
        /// </summary>
        void OnMsgRequestProxyRet(object obj)
        {
            WCServer_Client_Request_Proxy_Ret ncobj = ((WCServer_Client_Request_Proxy_Ret)obj);
            if (!ncobj.Success)
            {
                this.Debugger.Log("请求代理时，网络异常!");
                return;
            }

            Utils.IpString(ncobj.localIP);
        }

        /// <summary>
        /// The centre address list arrives as one string; TIpPort.Create turns it into an item,
        /// which becomes the current address in Pub.
        /// </summary>
        void OnMsgCenterIpList(object obj)
        {
            WCServer_CenterIPList ncobj = ((WCServer_CenterIPList)obj);
            TIpPort item = TIpPort.Create(ncobj.IpListString);
            Pub.SetCurrentIpPort(item);
        }

        bool RequestMainServer()
        {
            return true;
        }

        void OnMsgMainServerRet(object obj)
        {
            WPServer_ProxyReg_Ret node = (WPServer_ProxyReg_Ret)obj;
        }

        bool SendHallVersion()
        {
            return true;
        }

        /// <summary>
        /// A nonzero iRes means the version check failed, and the only effect is a log line.
        /// </summary>
        void OnMsgCheckHallVerionRet(object obj)
        {
            WPServer_CheckHallVer_Ret msgRet = (WPServer_CheckHallVer_Ret)obj;
            if (msgRet.iRes != 0)
            {
                this.Debugger.Log("客户端版本校验失败!");
            }
        }

        bool SendLogin()
        {
            return true;
        }

        /// <summary>
        /// Result code 0 starts the heartbeat with a 15 * 1000 = 15000 argument. Any other code
        /// logs Success or Fail from ret.Success, and logs FailInfo when Success is false.
        /// </summary>
        void OnMsgLoginRet(object obj)
        {
            WPServer_Login_Ret ret = (WPServer_Login_Ret)obj;
            if (ret.iRes == 0)
            {
                this.packer.StartHeartBeat(15 * 1000);
            }
            else
            {
                Debugger.LogTime("login {0}", ret.Success ? "Success" : "Fail");
                if (!ret.Success)
                {
                    this.Debugger.Log(ret.FailInfo);
                }
            }
        }

        /// <summary>
        /// Two user ids come in: _userID is stored as the user id in both records, and userID is
        /// stored as the dynamic id that SendLoginGS later sends back. The server id is taken as
        /// both pending and confirmed.
        /// </summary>
        void OnMsgUserData(object obj)
        {

            WPServer_Login_UserData ret = (WPServer_Login_UserData)obj;
            Debugger.Log("userId = {0}/{1}", ret._userID, this.UserId);
            this.m_GameSvrId = ret.serverID;
            this.m_GameSvrId_OK = ret.serverID;

            // A server id above 0 means the account is already on a game server, so that room
            // becomes current; 0 leaves CurrentRoom as it was.
            if (ret.serverID > 0)
            {
                HallLogic.CurrentRoom = HallLogic.GetRoomById((int)ret.serverID);
            }

            HallLogic.m_selfinfo.dwUserID = ret._userID;
            HallLogic.UserDataEx.userData.dwUserId = ret._userID;
            HallLogic.m_selfinfo.dwDynamicUserID = ret.userID;

            HallLogic.m_selfinfo.byUserLogo = ret.userLogo;
            // Exactly 16 bytes are copied into the existing array; Array.Copy throws if either
            // array is shorter than 16.
            Array.Copy(ret.bySerialNumberJY, HallLogic.m_selfinfo.bySerialNumberJY, 16);
            HallLogic.m_selfinfo.wSort = ret.wSort;
            HallLogic.m_selfinfo.byType = ret.bType;
            HallLogic.m_selfinfo.bySex = ret.bSex;
            HallLogic.m_selfinfo.Nickname = ret.NickName;

            // The heartbeat is started here too, with the same 15000 argument as a successful
            // login reply.
            this.packer.StartHeartBeat(15 * 1000);
        }


        /// <summary>
        /// The rooms are cleared first, so each server list replaces the previous one. Only nodes
        /// for this module's GameId are kept. Match rooms go to raceserverlist and the rest through
        /// SafeAddRoom. Each one gets the QiangZhuang rule and the NOVICE field type, which
        /// OnMsgServerListEx later overwrites for normal rooms.
        /// </summary>
        void OnMsgServerList(object obj)
        {
            WPServer_ServerListRet ncobj = (WPServer_ServerListRet)obj;
            HallLogic.ClearRooms();
            foreach (ServerNode item in ncobj.Items)
            {
                if (item.wGameID == GameId)
                {
                    if (item.isMatchRoom)
                    {
                        HallLogic.raceserverlist.Add(new ServerRoom(
                            item.wActID, item.ServerName, item.wUsers, item.wMaxUsers,
                            item.GetMoneyType(item.wFlagId), item.dwIP, item.dwPort, EM_NNRuleID.QiangZhuang, EM_FIELD_TYPE.NOVICE));
                    }
                    else
                    {
                        HallLogic.SafeAddRoom(new ServerRoom(
                            item.wActID, item.ServerName, item.wUsers, item.wMaxUsers,
                            item.GetMoneyType(item.wFlagId), item.dwIP, item.dwPort, EM_NNRuleID.QiangZhuang, EM_FIELD_TYPE.NOVICE));
                    }

                }
            }
        }

        /// <summary>
        /// This refines rooms that are already in DictNormalRoom; nodes for servers missing from it
        /// are skipped, so it depends on OnMsgServerList having run first. Each room is placed in
        /// one bucket, chosen by rule and either box or level. Both bucket sets are sorted
        /// afterwards.
        /// </summary>
        void OnMsgServerListEx(object obj)
        {
            Debugger.Log("server list ex----------------------------");
            WPServer_ServerListEXRet ncobj = (WPServer_ServerListEXRet)obj;
            List<ServerNodeEX> lst = ncobj.Items;
            foreach(ServerNodeEX nodeEx in lst)
            {
                Debugger.Log("server list ex {0}==={1}, rule={2}, level={3}", nodeEx.wServerID, nodeEx.Level, nodeEx.NNRuleID, nodeEx.Level);
                
                if (HallLogic.DictNormalRoom.ContainsKey(nodeEx.wServerID))
                {
                    ServerRoom sr = HallLogic.DictNormalRoom[nodeEx.wServerID];
                    sr.FieldType = nodeEx.FieldType;
                    sr.nnRuleID = nodeEx.NNRuleID;

                    // The bucket index comes from nnRuleId, while the box check below tests
                    // NNRuleID.
                    int pos = nodeEx.nnRuleId;

                    // Box rules numbered from 10 share buckets with the low rules. For example, a
                    // rule value of 12 gives pos 12 - 10 = 2, so the room goes into
                    // AllPrivateRooms[2].
                    if (nodeEx.IsBox == true)
                    {
                        if ((int)nodeEx.NNRuleID >= 10)
                        {
                            pos -= 10;
                        }

                        sr.roomType = EM_ROOM_TYPE.BOX;
                        sr.boxSn = nodeEx.bBoxSn;

                        // The room is appended here; OnMsgServerList empties the lists when a new
                        // server list arrives, so each room of the latest list is in them once.
                        HallLogic.AllPrivateRooms[pos].Add(sr);

                        // The private room dictionary is keyed by box serial, so a second node
                        // with the same serial replaces the first entry instead of throwing.
                        if (HallLogic.DictPrivateRoom.ContainsKey(nodeEx.bBoxSn))
                        {
                            HallLogic.DictPrivateRoom[nodeEx.bBoxSn] = sr;
                        }
                        else
                        {
                            HallLogic.DictPrivateRoom.Add(nodeEx.bBoxSn, sr);
                        }
                    }
                    else
                    {
                        sr.roomType = EM_ROOM_TYPE.NORMAL;

                        // Levels start at 1, so Level 1 goes into AllNormalRooms[pos][0]. A Level
                        // of 0, or a pos or level past the bucket arrays, throws an index
                        // exception.
                        var normal = HallLogic.AllNormalRooms[pos][nodeEx.Level - 1];
                        normal.Add(sr);
                    }
                }
            }

            HallLogic.SortLevelSvrLst();
            HallLogic.SortPrivateRoomLst();
        }

        /// <summary>
        /// The command manager is stopped first, even when the server id is unknown and the method
        /// returns false. For a known room, LastRoom and the pending server id are set before the
        /// connect request, because the replies that follow read them.
        /// </summary>
        public bool EnterRoom(UInt16 serverid)
        {
            MsgCmdManager.Singleton.Stop();

            if (HallLogic.DictNormalRoom.ContainsKey(serverid))
            {
                ServerRoom sr = HallLogic.DictNormalRoom[serverid];
                LastRoom = sr;
                this.m_GameSvrId = serverid;
                HallLogic.m_selfinfo.dwServerID = serverid;
                return this.SendConnetGS(sr.dwIP, sr.dwPort, GameId);
            }

            return false;
        }

        /// <summary>
        /// The flag is set before the send and stays set even if SendMsg returns false. The next
        /// hall server info message then still sends the login.
        /// </summary>
        bool SendConnetGS(UInt32 ip, UInt32 port, UInt16 gameid)
        {
            Debugger.Log("sendConnetGS(...)");
            mReqLoginGS = true;
            WPServer_CONNECT_GS_SIMPLE ncobj = new WPServer_CONNECT_GS_SIMPLE(ip, port, gameid);
            return this.packer.SendMsg(ncobj);
        }

        void OnMsgConnectGSSimpleRet(object obj)
        {
            WPServer_CONNECT_GS_Simple_Ret ncobj = (WPServer_CONNECT_GS_Simple_Ret)obj;
        }

        /// <summary>
        /// This is called only from OnMsgHallServerInfo21 once a connect request is pending. The
        /// table user list is cleared so that it holds only users of the new server. The ids and
        /// serial number are the ones stored by OnMsgUserData and onSvrReqClientLoginGS.
        /// </summary>
        bool SendLoginGS()
        {
            HallLogic.table_users.Clear();
            var msgs = new WPServer_HallLogin();
            msgs._userID = HallLogic.m_selfinfo.dwUserID;
            msgs.serverID = HallLogic.m_selfinfo.dwServerID;
            msgs.userID = HallLogic.m_selfinfo.dwDynamicUserID;
            msgs.Name = this.m_username;
            // An empty MD5 string sends the plain password; any other value, including one from
            // On3rdPartyDataProxy or a mobile password reset, sends the MD5 instead. A null value
            // takes the MD5 branch here, while ReLogin treats null and empty alike.
            if (m_password_md5 == "")
            {
                msgs.Password = this.m_password;
            }
            else
            {
                msgs.PasswordMd5 = m_password_md5;
            }
            msgs.userLogo = HallLogic.m_selfinfo.byUserLogo;
            msgs.SerialNumberJY = HallLogic.m_selfinfo.bySerialNumberJY;
            msgs.byClientVer = (int)EM_GAME_CLIENT_VER.LUA;
            msgs.wSort = HallLogic.m_selfinfo.wSort;
            msgs.dwRight = HallLogic.m_selfinfo.byType;

            return this.SendMsg(msgs, 100);
        }

        /// <summary>
        /// Only a successful hall login promotes the pending server id to the confirmed one; a
        /// failure leaves the old confirmed id.
        /// </summary>
        void OnMsgHallLoginRet(object obj)
        {
            WPServer_HallLogin_Ret ret = (WPServer_HallLogin_Ret)obj;
            if (ret.Success)
            {
                this.m_GameSvrId_OK = this.m_GameSvrId;
            }
        }


        void OnMsgHallServerInfo21(object obj)
        {
            WPServer_Hall_ServerInfo21 msg = (WPServer_Hall_ServerInfo21)obj;

            // The flag is cleared before sending, so a repeated server info message does not send
            // a second login.
            if (this.mReqLoginGS)
            {
                this.Debugger.LogTime("ReqireLoginGS --> SendLoginGS()");
                mReqLoginGS = false;
                SendLoginGS();
            }
            
            
        }

        /// <summary>
        /// The list of users is turned into a Hashtable keyed by _userID and written back through
        /// the reference, so code that reads this message after this method sees the table instead
        /// of the message. A duplicate _userID makes Hashtable.Add throw.
        /// </summary>
        void OnMsgHallUserData22(ref object obj)
        {
            var ncobj = (WPServer_Hall_UserData22)obj;

            var items = ncobj.Items;

            Hashtable table = new Hashtable();
            foreach (var item in items)
            {
                table.Add(item._userID, item);
            }
            // The scenes read this message as the table of users by _userID.
            obj = table;

            // The first item is read without a count check, so an empty list throws here. When the
            // command manager is not running, a first item for the local user at room 0, station 0
            // only produces a log line.
            var node = items[0];
            if (!MsgCmdManager.Singleton.isRunning)
            {
                if ((node._userID == HallLogic.UserDataEx.userData.dwUserId) && (node.roomID == 0) && (node.roomStation == 0))
                {
                    Debugger.LogTime("<roomId==stationId==0>");
                }
            }
        }

        void OnMsgHallLock(object obj)
        {
        }

        /// <summary>
        /// Every score and experience field is copied over the stored self info. The signed totals
        /// are cast to UInt32 in the default unchecked context, so negative values become large
        /// positive ones.
        /// </summary>
        void OnMsgYourGameData22(object obj)
        {
            WPServer_YourGameData22 ncobj = ((WPServer_YourGameData22)obj);
            HallLogic.m_selfinfo.iScores = ncobj.lScore;
            HallLogic.m_selfinfo.iMoney = ncobj.eMoney;
            HallLogic.m_selfinfo.iBankMoney = ncobj.eBankValue;
            HallLogic.m_selfinfo.lTotal = (UInt32)ncobj.lTotal;
            HallLogic.m_selfinfo.lWin = (UInt32)ncobj.lWin;
            HallLogic.m_selfinfo.lLose = (UInt32)ncobj.lLose;
            HallLogic.m_selfinfo.bRunAway = ncobj.bRunAway;
            HallLogic.m_selfinfo.bLimitIP = ncobj.bLimitIP;
            HallLogic.m_selfinfo.bCut = ncobj.bCut;
            HallLogic.m_selfinfo.lMinScore = (UInt32)ncobj.lMinScore;
            HallLogic.m_selfinfo.wDifScore = ncobj.wDifScore;
            HallLogic.m_selfinfo.bHasBankPsw = ncobj.bHasBankPsw;
            HallLogic.m_selfinfo.bMaxCut = ncobj.bMaxCut;
            HallLogic.m_selfinfo.wMinNetSpeed = ncobj.wMinNetSpeed;
            HallLogic.m_selfinfo.bMaxRunAway = ncobj.bMaxRunAway;
            HallLogic.m_selfinfo.dwBeginExperience = ncobj.dwBeginExperience;
            HallLogic.m_selfinfo.dwDegreeID = ncobj.dwDegree;
            HallLogic.m_selfinfo.dwThisExperience = ncobj.wThisExperience;
            HallLogic.m_selfinfo.dwCurrExperience = ncobj.wCurrExperience;
            HallLogic.m_selfinfo.iCharms = ncobj.iCharms;
            HallLogic.m_selfinfo.iReliveTime = ncobj.iReliveTime;
        }

        void OnMsgHallServerInfoEx(object obj)
        {
            WPServer_Hal_ServerInfoEX ncobj = (WPServer_Hal_ServerInfoEX)obj;
        }

        
        /// <summary>
        /// The reply carries back the same iType the server asked for and goes straight through the
        /// packer.
        /// </summary>
        bool SendRepUserType(int iType)
        {
            var ncobj = new WPServer_Hal_RespondType();
            ncobj.iType = iType;
            return packer.SendMsg(ncobj);
        }
        void OnMsgHallRequestType(object obj)
        {
            WPServer_Hal_RequestType ncobj = (WPServer_Hal_RequestType)obj;
            this.SendRepUserType(ncobj.iType);
        }

        void OnMsgHallHintMsgEx(object obj)
        {
            WP_WPServer_Hint_Msg_Ex ncobj = (WP_WPServer_Hint_Msg_Ex)obj;
        }

        void OnMsgHallHintMsg(object obj)
        {
            WP_WPServer_Hint_Msg ncobj = (WP_WPServer_Hint_Msg)obj;
        }

        void OnMsgServerCut(object obj)
        {
            WP_Bank_Server_Cut ncobj = (WP_Bank_Server_Cut)obj;
        }

        /// <summary>
        /// Only the register server host and port are stored in Pub for later use, and the result
        /// is always true.
        /// </summary>
        public bool UserRegister(String loginname, String password, String nickname, byte bsex, String regSvr = "register.example", int regSvrPort = 5060)
        {
            Pub.REGISTER_SERVER_IP = regSvr;
            Pub.REGISTER_SERVER_PORT = regSvrPort;
            return true;
        }

        void OnMsgRegistResult(object obj)
        {
            
        }

        void OnMsgFastRegistResult(object obj)
        {
            
        	
        }

        /// <summary>
        /// The update is left to DoTaskModifyInfo in the base class; the true result only means the
        /// task was started.
        /// </summary>
        public bool ModifyInfo(UInt32 uid, byte sex, string loginname, string nickname, string password, string oldpassword)
        {
            DoTaskModifyInfo(uid, sex, loginname, nickname, password, oldpassword);
            return true;
        }

        void OnMsgModifyInfo(object obj)
        {
        }

        /// <summary>
        /// The new name is applied to self info only when the reply succeeds and a pending name
        /// exists. A failed reply clears the pending name, so a later success with no new request
        /// changes nothing.
        /// </summary>
        void OnVipModifyNickNameResp(object obj)
        {
            var node = (WPServer_VipModify_NickNameResp)obj;
            this.Debugger.Log("==>> VipModify info: {0}, {1}", node.iResult, this.m_newNickName_Vip);
            if (node.Success)
            {
                if (this.m_newNickName_Vip != "")
                {
                    HallLogic.m_selfinfo.Nickname = this.m_newNickName_Vip;
                }
            }
            else
            {
                this.m_newNickName_Vip = "";
            }
        }


        void OnMsgUserLeft(object obj)
        {
            WP_WPServer_UserLeft ncobj = (WP_WPServer_UserLeft)obj;
        }

        /// <summary>
        /// A single request byte asks the game server to cut the user; its values are set by the
        /// caller.
        /// </summary>
        public bool SendCutGameServer(byte byRequest)
        {
            var ncobj = new WP_WPServe_User_CutGameServer();
            ncobj.byRequest = byRequest;
            return SendMsg(ncobj, 100);
        }


        /// <summary>
        /// The request carries the stored user id and this module's GameId.
        /// </summary>
        public bool SendGetJettonMoney()
        {
            var ncobj = new WPServer_Get_JettonMoney();
            ncobj.dwUserID = HallLogic.m_selfinfo.dwUserID;
            ncobj.wGameID = GameId;
            return SendMsg(ncobj, 100);
        }


        /// <summary>
        /// The limits are stored in HallLogic first, because PrintRoomsAvailable prints from that
        /// stored data.
        /// </summary>
        void OnScoreLimitList(object obj)
        {
            WPServer_ScoreLimit xobj=(WPServer_ScoreLimit)obj;
            HallLogic.SetScoreLimits(xobj.Items);
            HallLogic.PrintRoomsAvailable();
        }

        /// <summary>
        /// The three values are cached in HallLogic for code that reads them after this message.
        /// </summary>
        void OnHallPropertyEx(object obj)
        {
            WPServer_Hall_PropertyEX ncobj = (WPServer_Hall_PropertyEX)obj;
            HallLogic.HallPropertyEx_PrepareTimeOut = ncobj.PrepareTimeOut;
            HallLogic.HallPropertyEx_IsPopMatchMsg = ncobj.IsPopMatchMsg;
            HallLogic.HallPropertyEx_GameFee = ncobj.GameFee;
        }

        /// <summary>
        /// UpdateItemsAll adds this part's items to the shared
        /// WPServer_RespLoginPriseInfoAll.Items, and the log shows that list's count, not this
        /// part's.
        /// </summary>
        void OnLoginPriseInfo(object obj)
        {
            WPServer_RespLoginPriseInfo ncobj = ((WPServer_RespLoginPriseInfo)obj);
            ncobj.UpdateItemsAll();
            this.Debugger.Log("WPServer_RespLoginPriseInfoAll <<< {0}", WPServer_RespLoginPriseInfoAll.Items.Count);
        }

        /// <summary>
        /// The heartbeat is stopped first, and the next successful login reply starts it again.
        /// When an MD5 password was stored, it is sent with pswEncrypted true; otherwise the plain
        /// password goes with false. The bind code is always sent empty.
        /// </summary>
        public void ReLogin()
        {
            this.m_packer.StopHeartBeat();
            if (string.IsNullOrEmpty(this.m_password_md5))
            {
                DoTaskLogin(m_username, m_password, false, "", false);
            }
            else
            {
                DoTaskLogin(m_username, m_password_md5, false, "", true);
            }
        }

        public bool SendGetGameUserNum()
        {
            WPServer_Req_GameUser_Num ncobj = new WPServer_Req_GameUser_Num();
            ncobj.wGameID = GameId;
            return SendMsg(ncobj, 100);
        }


        /// <summary>
        /// Reason and minimum money are always sent as 0; only the join or leave byte comes from
        /// the caller.
        /// </summary>
        public bool SendHallQueneJoin(byte isQuene)
        {
            WPServer_HallQueneJoin ncobj = new WPServer_HallQueneJoin();
            ncobj.bIsQuene = isQuene;
            ncobj.byReason = 0;
            ncobj.iMinMoney = 0;
            return SendMsg(ncobj, 100);
        }

        public bool SendHallQueneConfirm()
        {
            WPServer_HallQuene_Confirm ncobj = new WPServer_HallQuene_Confirm();
            ncobj.bAgree = 1;
            return SendMsg(ncobj, 100);
        }

        /// <summary>
        /// Every confirm request from the server is answered with agreement (bAgree 1) right away,
        /// without asking the user.
        /// </summary>
        internal void OnHallQueneConfirm(object obj)
        {
            this.SendHallQueneConfirm();
        }

        /// <summary>
        /// rankNum defaults to 10, and the game id is always this module's GameId.
        /// </summary>
        public bool SendMacthRank(int serverid, int rankNum = 10)
        {
            WPServer_MatchRankReq req = new WPServer_MatchRankReq();
            req.iGameID = this.GameId;
            req.iServerID = serverid;
            req.rankNum = rankNum;
            req.iReserved1 = 0;
            return this.SendMsg(req, 100);
        }

        public bool SendBindInfo()
        {
            WPServer_Get_BindInfo req = new WPServer_Get_BindInfo();
            req.dwReserved1 = 0;
            return this.SendMsg(req, 100);
        }

        /// <summary>
        /// The name and password MD5 from the proxy replace the stored ones. From then on
        /// SendLoginGS and ReLogin send the MD5 instead of the plain password.
        /// </summary>
        internal void On3rdPartyDataProxy(object obj)
        {
            var node = (WPServer_3rdPartyData_Proxy)obj;
            m_username = node.Name;
            m_password_md5 = node.PswMd5;
        }

        /// <summary>
        /// OperationType is tested as bit flags, so a reply with the APPLY or the RESET bit stores
        /// the number, marks the account bound (state 1) and asks for fresh user data. That data
        /// comes back through OnUserDataExResp. A failed reply, or one with neither bit set,
        /// changes nothing.
        /// </summary>
        void OnBindMobileResp(object obj)
        {
            WPServer_Bind_Mobile_Resp resp = (WPServer_Bind_Mobile_Resp)obj;
            if (resp.Success)
            {
                if ((resp.OperationType & (EM_BIND_TYPE.APPLY | EM_BIND_TYPE.RESET)) != 0)
                {
                    HallLogic.MobileNumber = resp.MobileNumber;

                    HallLogic.UserDataEx.userData.iMobileBindState = 1;
                    this.SendUserDataReq(this.UserId, 0);
                }
            }
        }
        /// <summary>
        /// IsBoundMobile is only ever set to true here, because the assignment runs only inside the
        /// success branch; a failed reply keeps the earlier value.
        /// </summary>
        void OnNewBindMobileResp(object obj)
        {
            WPServer_New_Bind_Mobile_Resp resp = (WPServer_New_Bind_Mobile_Resp)obj;
            if (resp.Success)
            {
                HallLogic.IsBoundMobile = resp.Success;
                this.SendUserDataReq(this.UserId, 0);
            }            
        }
        /// <summary>
        /// The bound state follows the reply, so a failed reply sets it to false.
        /// </summary>
        void OnBindMacResp(object obj)
        {
            WPServer_Mac_Bind_Uid_Resp resp = (WPServer_Mac_Bind_Uid_Resp)obj;
            HallLogic.IsBoundMachineNumber = resp.Success;
        }

        /// <summary>
        /// The 64-bit total is cast to int in the default unchecked context, so only totals within
        /// int range come through unchanged. An unknown money type is logged as an error and
        /// nothing is stored.
        /// </summary>
        void OnUpdateTally(object obj)
        {
            WPServer_Update_Tally resp = (WPServer_Update_Tally)obj;
            switch(resp.MoneyType)
            {
                case EM_MONEY_TYPE.JETTON:
                    {
                        HallLogic.UserDataEx.CommonInfo.iMoney = (int)resp.i64ResultNum;
                        break;
                    }
                case EM_MONEY_TYPE.SCORE:
                    {
                        HallLogic.UserDataEx.CommonInfo.iScore = (int)resp.i64ResultNum;
                        break;
                    }
                case EM_MONEY_TYPE.HONOUR:
                    {
                        HallLogic.m_selfinfo.mHonor = (int)resp.i64ResultNum;
                        break;
                    }
                case EM_MONEY_TYPE.DASHIFENG:
                    {
                        HallLogic.m_selfinfo.mDaShiFen = (int)resp.i64ResultNum;
                        break;
                    }
                case EM_MONEY_TYPE.GOLDINGOT:
                    {
                        HallLogic._iGoldIngots = (int)resp.i64ResultNum;
                        break;
                    }
                case EM_MONEY_TYPE.GOLDPOINT:
                    {
                        HallLogic.UserDataEx.userData.iGoldPoint = (int)resp.i64ResultNum;
                        break;
                    }
                default:
                    {
                        Debugger.LogTimeErr("UNKNOWN MONEY_TYPE: !!! {0} !!!", resp.MoneyType);
                        break;
                    }
            }
        }

        /// <summary>
        /// With compareUserId true, the flags are applied only when the reply is for the stored
        /// user. The user id from the reply is returned in every case, so callers can check it even
        /// when nothing was applied.
        /// </summary>
        UInt32 OnGetLoginInfoResp(object obj, bool compareUserId=true)
        {
            WPServer_GetLoginInfo_Resp resp = (WPServer_GetLoginInfo_Resp)obj;
            if(!compareUserId || resp.userId == HallLogic.m_selfinfo.dwUserID)
            {
                HallLogic.IsBoundMachineNumber = resp.IsBoundMachineNum;
                HallLogic.ChangedAccount = resp.ChangedAccount;
                HallLogic.ChangedNickName = resp.ChangedNickName;
                HallLogic.ChangedPassword = resp.ChangedPassword;
                HallLogic.ChangedSex = resp.ChangedSex;
                HallLogic.IsBoundMachineNumber = resp.IsBoundMachineNum;
                HallLogic.MobileNumber = resp.MobileNumber;

                HallLogic.UserDataEx.userData.dwUserId = resp.userId;
            }
            return resp.userId;
        }

        /// <summary>
        /// The user check is turned off, so the reply is always applied. A returned user id of 0,
        /// meaning no account on this machine, marks the machine as a newbie.
        /// </summary>
        void OnGetRegInfoResp(object obj)
        {
            HallLogic.MachineNumberIsNewbie = this.OnGetLoginInfoResp(obj, false) == 0;
        }

        /// <summary>
        /// On success the stored password MD5 is replaced, which makes SendLoginGS and ReLogin use
        /// it. The registration-side reply (5/41) is routed through the same handler by
        /// OnMobileResetPswResp_Reg.
        /// </summary>
        void OnMobileResetPswResp(object obj)
        {
            WPServer_Mobile_Reset_Psw_Resp resp = (WPServer_Mobile_Reset_Psw_Resp)obj;
            if (resp.Success)
            {
                m_password_md5 = resp.PswMD5;
            }
        }
        void OnMobileResetPswResp_Reg(object obj)
        {
            this.OnMobileResetPswResp(obj);
        }

        /// <summary>
        /// Only a successful change stores the new logo and then asks for the full user data again.
        /// </summary>
        void OnChangeLogoResp(object obj)
        {
            WPServer_ChangeLogo_Resp resp = (WPServer_ChangeLogo_Resp)obj;
            if (resp.Success)
            {
                HallLogic.UserDataEx.userData.iLogo = resp.iLogo;
                SendUserDataReq(this.UserId, 0);
            }
        }

        /// <summary>
        /// The stored common info object is replaced as a whole. OnEnterRoomResp and OnUpdateTally
        /// later write score and money into this same object.
        /// </summary>
        internal void OnUserCommonInfoRes(object obj)
        {
            WPServer_CommonInfo_Res resp = (WPServer_CommonInfo_Res)obj;
            HallLogic.UserDataEx.CommonInfo = resp;
        }

        /// <summary>
        /// A reply for the local user replaces the whole user data. A reply for another user only
        /// updates head index and VIP on the matching entries of table_users, which SendLoginGS
        /// clears on each game-server login.
        /// </summary>
        internal void OnUserDataExResp(object obj)
        {
            WPServer_UserData_Resp resp = (WPServer_UserData_Resp)obj;
            if (resp.UserData.dwUserId == this.UserId)
            {
                HallLogic.UserDataEx.userData = resp.UserData;
            }
            else
            {
                foreach (ST_Simple_TableUser_EX one in HallLogic.table_users)
                {
                    if (one.userID == resp.UserData.dwUserId)
                    {
                        one.HeadIndex = resp.UserData.iLogo;
                        one.IsVip = resp.UserData.IsVip;
                    }
                }
            }
        }

        internal void OnVIPUpdate(object obj)
        {
            WPServer_UserVipUpdate resp = (WPServer_UserVipUpdate)obj;
            HallLogic.UserDataEx.userData.iVip = resp.vipId;
            HallLogic.UserDataEx.userData.iVipExpired = resp.vipExpired;
        }

        /// <summary>
        /// UpdateItemsAll adds this part to the shared WPServer_GameCustomerInfo_Resp_All, and the
        /// XML stored is the one built there, not just this part.
        /// </summary>
        internal void OnGameCustomerInfoRes(object obj)
        {
            WPServer_GameCustomerInfo_Resp resp = (WPServer_GameCustomerInfo_Resp)obj;
            resp.UpdateItemsAll();
            HallLogic.UserDataEx.XmlInfo = WPServer_GameCustomerInfo_Resp_All.Xml;
        }

        /// <summary>
        /// Honour is set only for the local user, and the 64-bit value is cast to int.
        /// onRespExtraInfo writes the same field the same way.
        /// </summary>
        internal void onUpdateSpecial(object obj)
        {
            var node = (WP_WPServer_UpdateSpecial)obj;
            if (node.userID == HallLogic.m_selfinfo.dwUserID)
            {
                HallLogic.m_selfinfo.mHonor = ((int)node.i64Honour);
            }
        }

        internal void OnDashifenUpdate(object obj)
        {
            var node = (WPServer_Dashifeng_Update)obj;
            if (node.dwUserID == HallLogic.m_selfinfo.dwUserID)
            {
                HallLogic.m_selfinfo.mDaShiFen = node.dashifeng;
            }
        }

        internal void onRespExtraInfo(object obj)
        {
            var node = (WP_WPServer_RespExtraInfo)obj;
            if (node.userID == HallLogic.m_selfinfo.dwUserID)
            {
                HallLogic.m_selfinfo.mHonor = (int)node.i64Honour;
            }
        }

        /// <summary>
        /// The flag is stored only when the reply is for the local user.
        /// </summary>
        internal void onPswChangeResp(object obj)
        {
            WPServer_PSWChange_Resp node = (WPServer_PSWChange_Resp)obj;
            if (node.iUserID == HallLogic.m_selfinfo.dwUserID)
            {
                HallLogic.PswChanged = node.isChanged;
            }
        }

        /// <summary>
        /// Unlike the handlers around it, this one has no user id check; every reply sets the
        /// stored gold ingot count.
        /// </summary>
        internal void OnGoldIngotsResp(object obj)
        {
            WPServer_UserGoldIngotsResp node = (WPServer_UserGoldIngotsResp)obj;
            HallLogic._iGoldIngots = node.iGoldIngots;
        }

        /// <summary>
        /// The counts are put into a dictionary keyed by server id; a duplicate server id in the
        /// reply makes Add throw. The loops walk four rule buckets and four level buckets, matching
        /// the index ranges that OnMsgServerListEx fills. Rooms missing from the reply keep their
        /// old count. Both bucket sets are sorted again afterwards.
        /// </summary>
        internal void OnGsUserResp(object obj)
        {
            WPServer_GSUser_Resp node = (WPServer_GSUser_Resp)obj;
            Dictionary<int, int> dict = new Dictionary<int, int>();
            foreach(GS_NUM_NODE gsn in node.Items)
            {
                dict.Add(gsn.iServerID, gsn.iUserNum);
            }
            var level = HallLogic.AllNormalRooms;
            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    foreach(ServerRoom sr in level[i][j])
                    {
                        if(dict.ContainsKey(sr.server_id))
                        {
                            sr.users = dict[sr.server_id];
                        }
                    }
                }
            }
            HallLogic.SortLevelSvrLst();

            
            var privateRooms = HallLogic.AllPrivateRooms;
            for (int i = 0; i < 4; ++i)
            {
                foreach (ServerRoom sr in privateRooms[i])
                {
                    if (dict.ContainsKey(sr.server_id))
                    {
                        sr.users = dict[sr.server_id];
                    }
                }
            }
            HallLogic.SortPrivateRoomLst();
            
        }

        /// <summary>
        /// Only a successful registration updates the machine-bound flag; a failure leaves it as it
        /// was.
        /// </summary>
        private void OnRegResp(object obj)
        {
            WRServer_Reg_Resp resp = (WRServer_Reg_Resp)obj;
            if (resp.Success)
            {
                HallLogic.IsBoundMachineNumber = resp.IsBoundMachineNumber;
            }
        }
    }
}
