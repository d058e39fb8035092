/*
 * Event arguments wrapping a Parameters object that is set at construction and exposed through a
 * read-only property.
 */
using System;
using UnityEngine;

namespace com.norronor
{
    public class ParametersEventArgs : EventArgs
    {
        Parameters _parameters;

        public ParametersEventArgs(Parameters parameters)
        {
            _parameters = parameters;
        }

        public Parameters Parameters
        {
            get { return _parameters; }
        }
    }
}
