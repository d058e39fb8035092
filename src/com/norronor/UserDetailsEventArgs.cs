/*
 * Event arguments carrying a user's details, set at construction and exposed read-only.
 */
using System;
using UnityEngine;

namespace com.norronor
{
    public class UserDetailsEventArgs : System.EventArgs
    {
        UserDetails _userDetails;

        public UserDetailsEventArgs(UserDetails userDetails)
        {
            _userDetails = userDetails;
        }

        public UserDetails UserDetails
        {
            get { return _userDetails; }
        }

        public bool UserLoggedIn
        {
            // Null details count as logged out; any non-null value counts as logged in.
            get { return (_userDetails != null); }
        }
    }
}
