/*
 * One entry of the room list, with ids, name, user counts, money and rule kinds, server address
 * and score limits. The constructor sets only the identity, count, kind and address fields;
 * roomType starts as NORMAL, and boxSn, the score limits, ready timeout, match flag and fee stay
 * zero or false until other code sets them.
 */
using System;

namespace Eldeto.Common
{
    public class ServerRoom
    {
        public int server_id;
        public string name;
        public int users;
        public int maxUsers;
        public EM_MONEY_TYPE moneyType;
        public UInt32 dwIP;
        public UInt32 dwPort;
        public EM_NNRuleID nnRuleID;
        public EM_FIELD_TYPE FieldType;
        public EM_ROOM_TYPE roomType = EM_ROOM_TYPE.NORMAL;
        public int boxSn;

        public int iMinScore;
        public int iMaxScore;

        public int ReadyTimeOut;
        public bool IsPopMatchMsg;
        public int GameFee;

        public ServerRoom(int id, string name, int users, int maxUsers, EM_MONEY_TYPE moneyType, UInt32 ip, UInt32 port, EM_NNRuleID rule, EM_FIELD_TYPE field)
        {
            server_id = id;
            this.name = name;
            this.users = users;
            this.maxUsers = maxUsers;
            this.moneyType = moneyType;
            dwIP = ip;
            dwPort = port;
            nnRuleID = rule;
            FieldType = field;
        }

        public override string ToString()
        {
            // Renders the address through Utils.IpString and shows users as a fraction and scores
            // as a range, so a room with 3 of 100 users and limits 100 and 5000 reads "3/100 ...
            // score=100..5000".
            return string.Format("ServerRoom {0} \"{1}\" {2}/{3} {4}:{5} {6} {7} {8} box={9} score={10}..{11}",
                server_id, name, users, maxUsers, Utils.IpString(dwIP), dwPort, moneyType, nnRuleID, roomType, boxSn, iMinScore, iMaxScore);
        }
    }
}
