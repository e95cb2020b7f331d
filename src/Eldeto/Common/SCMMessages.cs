using System;

namespace Eldeto.Common
{
    /// <summary>1/2: how a login task ended, made by the client from the login reply and the user data.</summary>
    public class SCMLoginResult
    {
        public bool Success;
        public string FailInfo = string.Empty;
        public EM_ERROR_FLAG ErrorFlag;
        public WPServer_Login_Ret LoginRet;
        public WPServer_Login_UserData UserData;

        public string ErrorInfo { get { return FailInfo; } }

        public override string ToString()
        {
            return string.Format("SCMLoginResult: Success={0}, FailInfo={1}", Success, FailInfo);
        }
    }

    /// <summary>1/252: the end of a client task (192 connect failed, 170 quick register, 1 login lost).</summary>
    public class SCMTaskResult
    {
        public int TaskType;
        public int ErrorCode;
        public bool Success;
        public string Info;

        public SCMTaskResult(int taskType, int errorCode, bool success, string info)
        {
            TaskType = taskType;
            ErrorCode = errorCode;
            Success = success;
            Info = info;
        }

        public override string ToString()
        {
            return string.Format("SCMTaskResult: TaskType={0}, ErrorCode={1}, Success={2}, Info={3}", TaskType, ErrorCode, Success, Info);
        }
    }

    /// <summary>1/255: the connection ended, or a login's connect failed; IsError unless the client closed it.</summary>
    public class SCMDisconnectOrHeartMissed
    {
        public bool IsError;

        public SCMDisconnectOrHeartMissed(bool isError)
        {
            IsError = isError;
        }

        public override string ToString()
        {
            return "SCMDisconnectOrHeartMissed: IsError=" + IsError;
        }
    }
}
