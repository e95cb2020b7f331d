using System;

namespace Eldeto.Common
{
    public enum EM_ROOM_TYPE { NORMAL, BOX }

    /// <summary>Game rule of a room; box rooms carry the rule plus 10.</summary>
    public enum EM_NNRuleID { QiangZhuang = 0 }

    public enum EM_FIELD_TYPE { NOVICE = 0 }

    public enum EM_MONEY_TYPE { JETTON, SCORE, HONOUR, DASHIFENG, GOLDINGOT, GOLDPOINT }

    [Flags]
    public enum EM_BIND_TYPE { APPLY = 1, RESET = 2 }

    public enum EM_GAME_CLIENT_VER { LUA = 1 }

    /// <summary>How the enter-room reply says the player came in: 0 is a plain entry.</summary>
    public enum EM_LOSTCONNECT_RESULT { PLAYER_CUTGAME = 0, CUT_RETURN_SUCCESS = 1 }

    /// <summary>The lost-connection results under the name the lobby router reads them by.</summary>
    public static class EM_CUT_RETURN_TYPE
    {
        public const EM_LOSTCONNECT_RESULT EM_CUT_SUCCSS = EM_LOSTCONNECT_RESULT.CUT_RETURN_SUCCESS;
    }

    public enum EM_ERR_ENTER_ROOM { EM_FLAG_UNKNOWN, EM_FALG_FULL, EM_FLAG_NO_GOLD, EM_FLAG_EXIST, EM_FLAG_ELSE, EM_FLAG_NORULE }

    public enum EM_ERROR_FLAG { EF_NONE, EF_USER_NOTLOG }

    /// <summary>Third-party login type: the platform's channel number.</summary>
    public enum emLoginType3rd { Default = 1 }

    public enum eUiHintPush { NORMAL }
}
