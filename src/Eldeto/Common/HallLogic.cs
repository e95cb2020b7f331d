using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    /// <summary>
    /// The hall's state for the logged-in user: who they are, the rooms known, the room they are in.
    /// </summary>
    public static class HallLogic
    {
        public static SelfInfo m_selfinfo = new SelfInfo();
        public static UserDataExInfo UserDataEx = new UserDataExInfo();

        public static List<ServerRoom> raceserverlist = new List<ServerRoom>();
        public static Dictionary<int, ServerRoom> DictNormalRoom = new Dictionary<int, ServerRoom>();
        /// <summary>Box rooms by box number.</summary>
        public static Dictionary<int, ServerRoom> DictPrivateRoom = new Dictionary<int, ServerRoom>();
        /// <summary>Normal rooms by rule, then by level (level 1 at index 0).</summary>
        public static List<ServerRoom>[][] AllNormalRooms = NewRoomLists(4, 4);
        /// <summary>Box rooms by rule.</summary>
        public static List<ServerRoom>[] AllPrivateRooms = NewRoomLists(1, 4)[0];

        public static List<ST_Simple_TableUser_EX> table_users = new List<ST_Simple_TableUser_EX>();

        public static ServerRoom CurrentRoom;
        public static WPServer_EnterRoomResp MsgSelfEnterRoomResp;
        public static int CurrTable_1;
        public static int CurrChair_1;
        /// <summary>The user's chair, counted from 0.</summary>
        public static byte curr_station;
        public static bool IsCutUserReturn;

        public static bool IsBoundMachineNumber;
        public static bool MachineNumberIsNewbie;
        public static string MobileNumber = "";
        public static bool IsBoundMobile;
        public static bool ChangedAccount;
        public static bool ChangedNickName;
        public static bool ChangedPassword;
        public static bool ChangedSex;
        public static bool PswChanged;
        public static bool login_with_mobile;
        public static int _iGoldIngots;

        public static int HallPropertyEx_PrepareTimeOut;
        public static bool HallPropertyEx_IsPopMatchMsg;
        public static int HallPropertyEx_GameFee;

        public static int CurrentRoomId
        {
            get { return CurrentRoom == null ? 0 : CurrentRoom.server_id; }
        }

        private static List<ServerRoom>[][] NewRoomLists(int rows, int cols)
        {
            var lists = new List<ServerRoom>[rows][];
            for (int i = 0; i < rows; ++i)
            {
                lists[i] = new List<ServerRoom>[cols];
                for (int j = 0; j < cols; ++j)
                {
                    lists[i][j] = new List<ServerRoom>();
                }
            }
            return lists;
        }

        /// <summary>Forgets every room, so that a new server list fills the lists afresh.</summary>
        public static void ClearRooms()
        {
            raceserverlist.Clear();
            DictNormalRoom.Clear();
            DictPrivateRoom.Clear();
            foreach (var rule in AllNormalRooms)
            {
                foreach (var level in rule)
                {
                    level.Clear();
                }
            }
            foreach (var rule in AllPrivateRooms)
            {
                rule.Clear();
            }
        }

        /// <summary>Adds the room, or replaces the one with its server id.</summary>
        public static void SafeAddRoom(ServerRoom room)
        {
            DictNormalRoom[room.server_id] = room;
        }

        /// <summary>The normal or match room with this id, or null.</summary>
        public static ServerRoom GetRoomById(int id)
        {
            ServerRoom room;
            if (DictNormalRoom.TryGetValue(id, out room))
            {
                return room;
            }
            return raceserverlist.Find(r => r.server_id == id);
        }

        /// <summary>Makes the room current with the settings the enter-room reply gave it.</summary>
        public static void SetCurrentRoom(ServerRoom room, int readyTimeOut, byte popMatchMsg, int gameFee, EM_ROOM_TYPE roomType, int boxNumber)
        {
            CurrentRoom = room;
            if (room != null)
            {
                room.ReadyTimeOut = readyTimeOut;
                room.IsPopMatchMsg = popMatchMsg != 0;
                room.GameFee = gameFee;
                room.roomType = roomType;
                room.boxSn = boxNumber;
            }
        }

        // Rooms sort by users, most first, then by server id.
        private static int CompareRooms(ServerRoom a, ServerRoom b)
        {
            int c = b.users.CompareTo(a.users);
            return c != 0 ? c : a.server_id.CompareTo(b.server_id);
        }

        public static void SortLevelSvrLst()
        {
            foreach (var rule in AllNormalRooms)
            {
                foreach (var level in rule)
                {
                    level.Sort(CompareRooms);
                }
            }
        }

        public static void SortPrivateRoomLst()
        {
            foreach (var rule in AllPrivateRooms)
            {
                rule.Sort(CompareRooms);
            }
        }

        /// <summary>Gives each known room its score limits; ids of unknown rooms are skipped.</summary>
        public static void SetScoreLimits(List<WPServer_ScoreLimit_Node> items)
        {
            foreach (var item in items)
            {
                ServerRoom room = GetRoomById(item.iServerID);
                if (room != null)
                {
                    room.iMinScore = item.iMinScore;
                    room.iMaxScore = item.iMaxScore;
                }
            }
        }

        public static void PrintRoomsAvailable()
        {
            foreach (ServerRoom room in DictNormalRoom.Values)
            {
                UnityEngine.Debug.Log("room available: " + room);
            }
        }
    }
}
