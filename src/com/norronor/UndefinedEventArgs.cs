/*
 * Event arguments pairing a notice id with a raw JSON string; both are stored unchanged and
 * exposed read-only, with no parsing here.
 */
using System;
using UnityEngine;

namespace com.norronor
{
    public class UndefinedEventArgs : EventArgs
    {
        string _noticeID;
        string _json;

        public UndefinedEventArgs(string noticeID, string json)
        {
            _noticeID = noticeID;
            _json = json;
        }

        public string NoticeID
        {
            get { return _noticeID; }
        }

        public string Json
        {
            get { return _json; }
        }
    }
}
