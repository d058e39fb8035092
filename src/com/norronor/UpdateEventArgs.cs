/*
 * Event arguments carrying a requested update pool number, stored at construction and exposed
 * read-only.
 */
using System;
using UnityEngine;

namespace com.norronor
{
    public class UpdateEventArgs : System.EventArgs
    {
        int _requestedUpdatePool;

        public UpdateEventArgs(int requestedUpdatePool)
        {
            _requestedUpdatePool = requestedUpdatePool;
        }

        public int RequestedUpdatePool
        {
            get { return _requestedUpdatePool; }
        }
    }
}
